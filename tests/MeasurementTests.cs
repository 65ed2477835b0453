/*
 * Drives the running program through a shared fixture and checks measuring, its settings, saving
 * and controller failure. The tests read and set private fields by reflection and make the
 * controller appear or disappear by moving or rewriting the readings file. The program instance
 * and its settings carry over from test to test, so each test that changes a combo box, check box,
 * stored file or readings file puts it back in a finally block. Tests that unplug the controller
 * end by waiting for it to reconnect, so the next test starts connected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FENTEDOR.Tests
{
    /// <summary>Jobs 1 to 6 and 16: start, measuring, its settings, saving and failure.</summary>
    [Collection("App")]
    public class MeasurementTests
    {
        /// <summary>
        /// The fixture is injected by xUnit for the "App" collection, so every test here works on
        /// the same running form.
        /// </summary>
        readonly AppFixture App;

        public MeasurementTests(AppFixture app)
        {
            App = app;
        }

        /// <summary>
        /// Formats a value the way the readings are shown: right-aligned in nine characters with
        /// two decimals, then trimmed, so 1.0 gives "1.00" and -75000 gives "-75000.00".
        /// </summary>
        static string Shown(double value)
        {
            return string.Format("{0,9:####0.00}", value).Trim();
        }

        [Fact]
        public void StartShowsTheStoredLanguageAndFollowsTheController()
        {
            AppMenuStrip menu = App.Part<AppMenuStrip>();
            Assert.Equal("&Файл", App.Ui(() => menu.Items[0].Text));
            Assert.Equal(Language.Bulgarian, AppMainForm.AppLanguage);
            // The connection is noticed asynchronously, so the private flag is read only after
            // waiting for it.
            App.WaitConnected();
            Assert.True(App.Ui(() => (bool)AppFixture.Field(menu, "IsDeviceConnected")));

            string unplugged = App.Readings + ".out";
            // Moving the readings file away makes the controller look unplugged; the finally block
            // moves it back whatever the assertions do.
            File.Move(App.Readings, unplugged);
            try
            {
                App.WaitUntil(() => !App.StartStop.Enabled, "the controller to be seen as gone");
                Assert.False(App.Ui(() => (bool)AppFixture.Field(menu, "IsDeviceConnected")));
            }
            finally
            {
                File.Move(unplugged, App.Readings);
            }
            App.WaitConnected();
        }

        [Fact]
        public void ContinuousRunDrawsCentredTracesAndLocksControlsUntilSpaceStopsIt()
        {
            App.Prepare("RbNormal", "RbContinuous");
            PanelGraphics field = App.Part<PanelGraphics>();
            PanelTemperature temperature = App.Part<PanelTemperature>();

            // Space toggles the run; the second press below stops it.
            App.Press(Keys.Space);
            App.WaitUntil(() => App.Status == AppStrings.StatusBarStartText, "the run to start");
            // DataX can still be null before the first reading arrives, hence the empty-array
            // fallback.
            App.WaitUntil(() => ((double[])AppFixture.Field(field, "DataX") ?? new double[0]).Length >= 3, "three readings");
            // While a run is going, the mode radio buttons, the sampling combo box and File > Open
            // must all be disabled.
            Assert.False(App.Ui(() => App.Radio("RbNormal").Enabled || App.Combo("0.1 s").Enabled || App.MenuItem("miFileOpen").Enabled));
            string[] values = App.Values;
            // Either of two values is accepted because the reading on screen can come from either
            // line of the readings file.
            Assert.Contains(values[(int)DataIndices.X], new[] { "1.00", "5.00" });
            Assert.Contains(values[(int)DataIndices.Ta], new[] { "26.00", "28.00" });

            App.Press(Keys.Space);
            App.WaitUntil(() => App.Status == AppStrings.StatusBarStopText, "the run to stop");
            Assert.True(App.Ui(() => App.Radio("RbNormal").Enabled && App.Combo("0.1 s").Enabled && App.MenuItem("miFileOpen").Enabled));
            Assert.Equal("Start", App.Ui(() => (string)App.StartStop.Tag));

            // The field traces are centred on their means; the temperature grid follows the data.
            double[] x = App.Ui(() => (double[])AppFixture.Field(field, "DataX"));
            // A zero sum shows the trace is centred on its mean; a spread of 4, that is 5 minus 1,
            // shows the values are shifted but not scaled.
            Assert.Equal(0.0, x.Sum(), 6);
            Assert.Equal(4.0, x.Max() - x.Min(), 6);
            string[] grid = App.Ui(() => (string[])AppFixture.Field(temperature, "GridStringsV"));
            // The labels step by 2 from 32 down to 24, bracketing the 26 and 28 readings.
            Assert.Equal(new[] { "32", "30", "28", "26", "24" }, grid.Select(s => s.Trim()));
        }

        [Fact]
        public void SingleAcquisitionTakesOneReading()
        {
            App.MeasureOnce("RbOffset");
            double[] x = App.Ui(() => (double[])AppFixture.Field(App.Part<PanelGraphics>(), "DataX"));
            // One acquisition leaves exactly one point in the trace.
            Assert.Single(x);
        }

        [Fact]
        public void SamplingPeriodSetsTheWindowAndTheTimeAxis()
        {
            PanelGraphics field = App.Part<PanelGraphics>();
            // Combo boxes are found by their first item's text; index 7 matches row 7 of the table
            // in the next test, a 1800-reading window.
            App.Ui(() => App.Combo("0.1 s").SelectedIndex = 7);
            Assert.Equal(1800, App.Ui(() => (int)AppFixture.Field(App.SignalManager, "MaxDataLength")));
            // The eleventh horizontal grid label marks the end of the time axis.
            Assert.Equal("10", App.Ui(() => ((string[])AppFixture.Field(field, "GridStringsH"))[10]));
            Assert.Equal(AppStrings.PanelGraphicsXaxisText[7], App.Ui(() => (string)AppFixture.Field(field, "TextH")));
        }

        [Fact]
        public void SamplingIndexMapsToPointsCyclesAndWindowLength()
        {
            // Each row holds points, cycles and window length for one sampling index; index 6, for
            // example, gives 99 points, 2 cycles and 1800 readings.
            var expected = new[] { new[] { 1, 1, 2000 }, new[] { 3, 1, 2000 }, new[] { 9, 1, 1800 }, new[] { 19, 1, 1800 }, new[] { 39, 1, 1800 },
                                   new[] { 99, 1, 1800 }, new[] { 99, 2, 1800 }, new[] { 99, 4, 1800 }, new[] { 99, 6, 1800 }, new[] { 99, 12, 1800 } };
            AppSignalManager manager = App.SignalManager;
            IoManager io = (IoManager)AppFixture.Field(manager, "IoManager");
            // IoPoints is boxed as a byte, so it is unboxed as byte before widening; a direct int
            // cast would throw InvalidCastException.
            Func<int[]> actual = () => App.Ui(() => new[] { (int)(byte)AppFixture.Field(io, "IoPoints"), (int)AppFixture.Field(io, "IoCycles"), (int)AppFixture.Field(manager, "MaxDataLength") });
            for (int i = 0; i < expected.Length; i++)
            {
                App.Ui(() => App.Combo("0.1 s").SelectedIndex = i);
                Assert.Equal(expected[i], actual());
            }
            // An index outside the list leaves the controller's settings as they were.
            App.Ui(() => io.SetIoPointsAndCycles(10));
            // Index 9 was the last one set in the loop, so its row is what must remain.
            Assert.Equal(expected[9], actual());
        }

        [Fact]
        public void MagnitudeRangeSetsTheFieldScaleAndLabels()
        {
            PanelGraphics field = App.Part<PanelGraphics>();
            // Index 8 selects the ±500 range.
            App.Ui(() => App.Combo("±1 nT").SelectedIndex = 8);
            Assert.Equal(500.0, App.Ui(() => (double)AppFixture.Field(field, "MaxValueV")));
            string[] labels = App.Ui(() => (string[])AppFixture.Field(field, "GridStringsV"));
            // Eleven labels run from the maximum at index 0 down to its negative at index 10.
            Assert.Equal("500", labels[0]);
            Assert.Equal("-500", labels[10]);
            // Index 3 is put back for the tests that follow.
            App.Ui(() => App.Combo("±1 nT").SelectedIndex = 3);
        }

        [Fact]
        public void CheckBoxesShowAndHideTheTraces()
        {
            PanelGraphics field = App.Part<PanelGraphics>();
            PanelTemperature temperature = App.Part<PanelTemperature>();
            // X and Ts are hidden and B shown; Ta is left alone and must stay visible.
            App.Ui(() => App.Visibility(DataIndices.X).Checked = false);
            App.Ui(() => App.Visibility(DataIndices.B).Checked = true);
            App.Ui(() => App.Visibility(DataIndices.Ts).Checked = false);
            Assert.False(App.Ui(() => (bool)AppFixture.Field(field, "IsVisibleX")));
            Assert.True(App.Ui(() => (bool)AppFixture.Field(field, "IsVisibleB")));
            Assert.False(App.Ui(() => (bool)AppFixture.Field(temperature, "IsVisibleTs")));
            Assert.True(App.Ui(() => (bool)AppFixture.Field(temperature, "IsVisibleTa")));
            // Restores X and Ts as shown and B as hidden.
            App.Ui(() => App.Visibility(DataIndices.X).Checked = true);
            App.Ui(() => App.Visibility(DataIndices.B).Checked = false);
            App.Ui(() => App.Visibility(DataIndices.Ts).Checked = true);
        }

        [Fact]
        public void SaveAppendsEveryReadingToTheDaysFileWhileChecked()
        {
            string file = AppFixture.DayFile();
            // Deleting the day's file first makes the line counts below start from zero.
            File.Delete(file);
            // The save check box is picked out as the only check box whose Tag is null.
            CheckBox save = App.Ui(() => AppFixture.Find<CheckBox>(App.Form, c => c.Tag == null));
            // One point per save writes each reading as it arrives.
            App.Ui(() => App.Combo("1").SelectedIndex = (int)SavePoints.Pts1);
            try
            {
                App.Prepare("RbCalibration", "RbContinuous");
                App.Ui(() => App.StartStop.PerformClick());
                App.WaitUntil(() => App.Status == AppStrings.StatusBarSaveText && File.Exists(file) && File.ReadAllLines(file).Length >= 2, "two saved readings");
                App.Ui(() => App.StartStop.PerformClick());
                App.WaitUntil(() => App.Status == AppStrings.StatusBarStopText, "the run to stop");

                string[] lines = File.ReadAllLines(file);
                // The first 14 characters of each line hold X, parsed with the current culture,
                // and it must be one of the two values the readings give.
                Assert.All(lines, l => Assert.Contains(Convert.ToDouble(l.Substring(0, 14)), new[] { 1.0, 5.0 }));

                App.Ui(() => save.Checked = false);
                App.MeasureOnce("RbCalibration");
                // With saving unchecked a single acquisition must add no line.
                Assert.Equal(lines.Length, File.ReadAllLines(file).Length);

                // A day's file that can't be written gives the save error, not the saved status.
                App.Ui(() => save.Checked = true);
                // Opening the file with FileShare.None locks it, so the program's write fails
                // while this stream is open.
                using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    App.Ui(() => App.StartStop.PerformClick());
                    // Answer dismisses the message box with OK and returns its text.
                    Assert.Equal(AppStrings.SignalManagerSaveErrorText, App.Answer(DialogResult.OK));
                    App.WaitUntil(() => App.Status == AppStrings.StatusBarStopText, "the run to stop");
                }

                // The readings still in the buffer when a run ends are saved too.
                App.Ui(() => App.Combo("1").SelectedIndex = (int)SavePoints.Pts10);
                // With ten points per save one reading never fills the buffer, so the extra line
                // can only come from the save at the end of the run.
                App.MeasureOnce("RbCalibration");
                Assert.Equal(lines.Length + 1, File.ReadAllLines(file).Length);
            }
            finally
            {
                // Saving checked and ten points per save are what the other tests expect.
                App.Ui(() => save.Checked = true);
                App.Ui(() => App.Combo("1").SelectedIndex = (int)SavePoints.Pts10);
            }
        }

        [Fact]
        public void ReadingsOutsideTheLimitsAreClamped()
        {
            // One reading line with values beyond the limits in the first, second, fifth and sixth
            // positions.
            File.WriteAllText(App.Readings, "80000 -80000 0 0 100 -60\n");
            try
            {
                App.MeasureOnce("RbCalibration");
                // The first two clamp to ±75000, the fifth to 80 and the sixth to -50; the zeros
                // pass unchanged.
                Assert.Equal(new[] { "75000.00", "-75000.00", "0.00", "0.00", "80.00", "-50.00" }, App.Values);
            }
            finally
            {
                File.WriteAllText(App.Readings, AppFixture.Lines);
            }
        }

        [Fact]
        public void ControllerMissingAtStartOrGoneDuringARunEndsItWithAnError()
        {
            string unplugged = App.Readings + ".out";
            App.Prepare("RbNormal", "RbContinuous");
            try
            {
                Button start = App.StartStop;
                // Unplugging and clicking in one UI call lets the program see no controller only
                // when Start is pressed, which gives the device error.
                App.Ui(() => { File.Move(App.Readings, unplugged); start.PerformClick(); });
                Assert.Equal(AppStrings.IoManagerDeviceErrorText, App.Answer(DialogResult.OK));
                App.WaitUntil(() => App.Status == AppStrings.StatusBarFailText, "the fail status");
                File.Move(unplugged, App.Readings);

                App.WaitConnected();
                App.Ui(() => start.PerformClick());
                // Waiting for a reading proves the run is going before the controller is pulled,
                // which gives the USB error.
                App.WaitUntil(() => App.Values[0] != "", "a reading");
                File.Move(App.Readings, unplugged);
                Assert.Equal(AppStrings.IoManagerUsbErrorText, App.Answer(DialogResult.OK));
                App.WaitUntil(() => App.Status == AppStrings.StatusBarFailText, "the fail status");
                // A failed run must leave the button set to Start and the controls unlocked.
                Assert.True(App.Ui(() => (string)start.Tag == "Start" && App.Radio("RbNormal").Enabled && App.Combo("0.1 s").Enabled));
            }
            finally
            {
                // The file is only still away if an assertion failed before it was moved back.
                if (File.Exists(unplugged)) File.Move(unplugged, App.Readings);
            }
            App.WaitConnected();
        }

        [Fact]
        public void TheWindowGrowsThenDropsTheOldestReading()
        {
            AppSignalManager manager = App.SignalManager;
            IoManager io = (IoManager)AppFixture.Field(manager, "IoManager");
            var lengths = new List<int>();
            SignalPacket last = null;
            MeasurementDataEventHandler capture = (s, e) => { lengths.Add(e.Packet.DataX.Length); last = e.Packet; };
            App.Ui(() =>
            {
                // A three-reading window with a current length of 1 lets the growth to the limit
                // be seen within five readings.
                AppFixture.SetField(manager, "MaxDataLength", 3);
                AppFixture.SetField(manager, "CurrentLength", 1);
                EventManager.SignalManagerMeasurementData += capture;
                for (int v = 1; v <= 5; v++)
                {
                    var packet = new DataPacket(new double[] { v, v, v, v, v, v });
                    // The private receive handler is called directly with made-up packets, so the
                    // readings need no controller.
                    typeof(IoManager).GetMethod("OnIoDataReceived", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(io, new object[] { new IoDataReceivedEventArgs(packet) });
                }
                EventManager.SignalManagerMeasurementData -= capture;
                // Selecting index 0 gives the window its 2000-reading length again.
                App.Combo("0.1 s").SelectedIndex = 0;
            });
            // The length grows 1, 2, 3 and then holds at the window size.
            Assert.Equal(new[] { 1, 2, 3, 3, 3 }, lengths);
            // Readings 1 and 2 have been dropped, oldest first.
            Assert.Equal(new double[] { 3, 4, 5 }, last.DataX);
            Assert.Equal(new double[] { 3, 4, 5 }, last.DataTa);
            Assert.Equal(3, last.MaxLength);
        }
    }
}

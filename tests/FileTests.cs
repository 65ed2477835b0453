/*
 * Drives the open and save paths of the shared main form and checks what they produce. Opening
 * goes through the menu or the panel's Open button and the file dialog. OpenFromPanel catches the
 * packet that EventManager publishes, or gives null when a message box appears instead. The
 * saved-file test makes two single readings that append to the day's file, then opens that file
 * and a cut-down copy of it. The screen test compares the PNG's size with the form's bounds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FENTEDOR.Tests
{
    /// <summary>Jobs 7 and 8: opening a saved file and saving the screen.</summary>
    [Collection("App")]
    public class FileTests
    {
        readonly AppFixture App;

        public FileTests(AppFixture app)
        {
            App = app;
        }

        /// <summary>Opens a file through the panel's Open button and gives the packet that it draws.</summary>
        SignalPacket OpenFromPanel(string path)
        {
            SignalPacket opened = null;
            // The handler is attached only around this call, so packets from other tests are not
            // captured.
            MeasurementDataEventHandler capture = (s, e) => opened = e.Packet;
            EventManager.SignalManagerMeasurementData += capture;
            try
            {
                App.WaitConnected();
                App.Click(App.PanelButton(0));
                App.ChooseFile(path);
                // Waits for whichever comes first, the packet or an error box; on error opened
                // stays null.
                App.WaitUntil(() => opened != null || App.MessageBoxShown(), "the file to be read");
            }
            finally
            {
                EventManager.SignalManagerMeasurementData -= capture;
            }
            return opened;
        }

        [Fact]
        public void OpenDrawsTheFileAndShowsItsPath()
        {
            string path = Path.Combine(Environment.CurrentDirectory, "opened.txt");
            File.WriteAllLines(path, new[]
            {
                " 1.0000000e+00  2.0000000e+00  3.0000000e+00  4.0000000e+00  2.50000e+01  2.60000e+01 13-Dec-26 10:00:00.00",
                " 5.0000000e+00  6.0000000e+00  7.0000000e+00  8.0000000e+00  2.70000e+01  2.80000e+01 13-Dec-26 10:00:01.00",
            });
            App.WaitConnected();
            App.Click(App.MenuItem("miFileOpen"));
            App.ChooseFile(path);

            // Both the title and the status bar show the opened path.
            App.WaitUntil(() => App.Form.Text == AppMainForm.AppName + " - " + path, "the title to show the path");
            Assert.Equal(path, App.Status);
            Assert.Equal(new double[] { 25, 27 }, App.Ui(() => (double[])AppFixture.Field(App.Part<PanelTemperature>(), "DataTs")));
            Assert.Equal(new double[] { -2, 2 }, App.Ui(() => (double[])AppFixture.Field(App.Part<PanelGraphics>(), "DataX")));
            Assert.Equal(AppStrings.PanelGraphicsTimeText, App.Ui(() => (string)AppFixture.Field(App.Part<PanelGraphics>(), "TextH")));
        }

        [Fact]
        public void ASavedFileReadsBackColumnByColumnAndAShortLineIsAnError()
        {
            // The day's file is deleted first so it holds only this test's two readings.
            string file = AppFixture.DayFile();
            File.Delete(file);
            // The save-points combo is set to its Pts1 entry for the two readings and set back to
            // Pts10 in finally.
            App.Ui(() => App.Combo("1").SelectedIndex = (int)SavePoints.Pts1);
            try
            {
                // Calibration mode leaves the values uncalibrated, so they match the readings file
                // as written.
                App.MeasureOnce("RbCalibration");
                App.MeasureOnce("RbCalibration");
            }
            finally
            {
                App.Ui(() => App.Combo("1").SelectedIndex = (int)SavePoints.Pts10);
            }

            SignalPacket packet = OpenFromPanel(file);
            Assert.Equal(2, packet.MaxLength);
            // The two readings are the readings file's two lines, in either order.
            Assert.Equal(6.0, packet.DataX[0] + packet.DataX[1]);
            for (int i = 0; i < 2; i++)
                Assert.Equal(packet.DataX[i] == 1 ? new double[] { 1, 2, 3, 4, 25, 26 } : new double[] { 5, 6, 7, 8, 27, 28 },
                             new[] { packet.DataX[i], packet.DataY[i], packet.DataZ[i], packet.DataB[i], packet.DataTs[i], packet.DataTa[i] });

            string shortFile = Path.Combine(Environment.CurrentDirectory, "short.txt");
            // Only the first 80 characters of the first line are kept, which the open path rejects
            // with the file-open error box instead of a packet.
            File.WriteAllText(shortFile, File.ReadAllLines(file)[0].Substring(0, 80) + "\n");
            Assert.Null(OpenFromPanel(shortFile));
            Assert.Equal(AppStrings.MenuStripFileOpenErrorText, App.Answer(DialogResult.OK));
        }

        [Fact]
        public void SaveScreenWritesTheWindowToAPng()
        {
            // Kept out of the working folder that the file dialogs show: Mono's dialog makes
            // thumbnails of the pictures in its folder on a thread that can deadlock its closing.
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "screen")).FullName, "screen.png");
            App.Click(App.MenuItem("miFileSaveScreen"));
            App.ChooseFile(path);
            App.WaitUntil(() => File.Exists(path) && new FileInfo(path).Length > 0 || App.MessageBoxShown(), "the picture");
            Assert.False(App.MessageBoxShown());
            // The picture must have the same size as the window's bounds.
            Size size = App.Ui(() => App.Form.Bounds.Size);
            using (Image image = Image.FromFile(path))
            {
                Assert.Equal(size, image.Size);
            }
        }
    }
}

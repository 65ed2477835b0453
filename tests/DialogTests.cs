/*
 * Opens the PID, calibration and About dialogs from the menu and checks what reaches the
 * controller by reading values back. Read clears the boxes, clicks the read button and waits until
 * all of them are filled again. A write's success shows as a message box that Answer closes and
 * returns. Each test closes its dialog in finally, so the shared form is left without open
 * dialogs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FENTEDOR.Tests
{
    /// <summary>Jobs 11 to 13: the PID and calibration dialogs and the About box.</summary>
    [Collection("App")]
    public class DialogTests
    {
        readonly AppFixture App;

        public DialogTests(AppFixture app)
        {
            App = app;
        }

        TextBox[] Boxes(Form dialog)
        {
            // Matrix group first, then bias group, each sorted by row and then column: M00 M01 M02
            // M10 M11 M12 M20 M21 M22 bias0 bias1 bias2, which is not the order of the dialog's
            // own array.
            return App.Ui(() => dialog.Controls.OfType<GroupBox>().OrderBy(g => g.Left)
                .SelectMany(g => g.Controls.OfType<TextBox>().OrderBy(t => t.Top).ThenBy(t => t.Left)).ToArray());
        }

        Button Button(Form dialog, string text)
        {
            return App.Ui(() => AppFixture.Find<Button>(dialog, b => b.Text == text));
        }

        void Type(TextBox[] boxes, params string[] values)
        {
            App.Ui(() => { for (int i = 0; i < boxes.Length; i++) boxes[i].Text = values[i]; });
        }

        float[] Read(TextBox[] boxes, Button read)
        {
            App.Ui(() => { foreach (TextBox box in boxes) box.Text = ""; });
            App.Click(read);
            // Clearing first makes a filled box proof of a fresh read rather than leftover text.
            App.WaitUntil(() => boxes.All(b => b.Text != ""), "the values read from the controller");
            return App.Ui(() => boxes.Select(b => Convert.ToSingle(b.Text)).ToArray());
        }

        [Fact]
        public void PidWritesAndReadsBackItsCoefficients()
        {
            App.WaitConnected();
            AppPID dialog = App.OpenDialog<AppPID>("miToolsPID");
            try
            {
                TextBox[] boxes = Boxes(dialog);
                Button read = Button(dialog, AppStrings.PidBoxButtonReadText);
                Button write = Button(dialog, AppStrings.PidBoxButtonWriteText);
                CheckBox eeprom = App.Ui(() => AppFixture.Find<CheckBox>(dialog, c => true));

                Action<string[]> typeAndWrite = values => { Type(boxes, values); App.Click(write); };

                // Values exactly representable as float, so reading them back can be compared for
                // equality.
                typeAndWrite(new[] { "1.5", "2.25", "0.125" });
                Assert.Equal(AppStrings.PidBoxWriteOkText, App.Answer(DialogResult.OK));
                Assert.Equal(new[] { 1.5f, 2.25f, 0.125f }, Read(boxes, read));

                // A value that is not a number, or an EEPROM write that is not confirmed, sends nothing.
                typeAndWrite(new[] { "7", "abc", "9" });
                // The parse error box appears instead of the success text, and the read that
                // follows shows that the earlier values are unchanged.
                Assert.NotEqual(AppStrings.PidBoxWriteOkText, App.Answer(DialogResult.OK));
                App.Ui(() => eeprom.Checked = true);
                typeAndWrite(new[] { "7", "8", "9" });
                // Cancelling the EEPROM warning ends the write before anything is sent.
                Assert.Equal(AppStrings.PidBoxEepromText, App.Answer(DialogResult.Cancel));
                Assert.Equal(new[] { 1.5f, 2.25f, 0.125f }, Read(boxes, read));

                typeAndWrite(new[] { "7", "8", "9" });
                Assert.Equal(AppStrings.PidBoxEepromText, App.Answer(DialogResult.OK));
                // After the warning is confirmed, the write still reports success, so two boxes
                // are answered in turn.
                Assert.Equal(AppStrings.PidBoxWriteOkText, App.Answer(DialogResult.OK));
                Assert.Equal(new[] { 7f, 8f, 9f }, Read(boxes, read));
            }
            finally
            {
                App.CloseDialog(dialog);
            }
        }

        void WriteCalibration(AppCalibrator dialog, params string[] values)
        {
            Type(Boxes(dialog), values);
            App.Click(Button(dialog, AppStrings.CalibrationBoxButtonWriteText));
            Assert.Equal(AppStrings.CalibrationBoxWriteOkText, App.Answer(DialogResult.OK));
        }

        [Fact]
        public void CalibrationWritesReadsBackAndIsAppliedToNormalMeasurements()
        {
            App.WaitConnected();
            string[] identity = { "1", "0", "0", "0", "1", "0", "0", "0", "1", "0", "0", "0" };
            AppCalibrator dialog = App.OpenDialog<AppCalibrator>("miToolsCalibration");
            try
            {
                // Matrix rows then the bias column: x' = 2x + 10, y' = y, z' = z.
                TextBox[] boxes = Boxes(dialog);
                Assert.Equal(12, boxes.Length);
                // Matrix [[2,0,0],[0,1,0],[0,0,1]] with bias (10,0,0) in Boxes order.
                WriteCalibration(dialog, "2", "0", "0", "0", "1", "0", "0", "0", "1", "10", "0", "0");
                Button read = Button(dialog, AppStrings.CalibrationBoxButtonReadText);
                Assert.Equal(new float[] { 2, 0, 0, 0, 1, 0, 0, 0, 1, 10, 0, 0 }, Read(boxes, read));

                // "one" in the ninth box fails parsing, so the coefficients read back afterwards
                // are still the ones written above.
                Type(boxes, "2", "0", "0", "0", "1", "0", "0", "0", "one", "10", "0", "0");
                App.Click(Button(dialog, AppStrings.CalibrationBoxButtonWriteText));
                Assert.NotEqual(AppStrings.CalibrationBoxWriteOkText, App.Answer(DialogResult.OK));
                Assert.Equal(new float[] { 2, 0, 0, 0, 1, 0, 0, 0, 1, 10, 0, 0 }, Read(boxes, read));
                App.CloseDialog(dialog);

                // Each readings line has y = x + 1: Normal applies the calibration, Calibration mode does not.
                App.MeasureOnce("RbNormal");
                double[] values = App.Values.Select(v => Convert.ToDouble(v)).ToArray();
                // With x' = 2x + 10 and y = x + 1, x' = 2y + 8: the first line gives x' = 12, y =
                // 2; the second gives x' = 20, y = 6.
                Assert.Equal(2 * values[(int)DataIndices.Y] + 8, values[(int)DataIndices.X]);
                App.MeasureOnce("RbCalibration");
                values = App.Values.Select(v => Convert.ToDouble(v)).ToArray();
                // Uncalibrated values keep x = y - 1 from the readings file, for example 1 and 2.
                Assert.Equal(values[(int)DataIndices.Y] - 1, values[(int)DataIndices.X]);
            }
            finally
            {
                if (App.Ui(() => dialog.Visible)) App.CloseDialog(dialog);
                // The identity is written back so later Normal measurements in the shared fixture
                // see raw values.
                dialog = App.OpenDialog<AppCalibrator>("miToolsCalibration");
                WriteCalibration(dialog, identity);
                App.CloseDialog(dialog);
            }
        }

        [Fact]
        public void AboutShowsTheControllersNumber()
        {
            App.WaitConnected();
            AppAbout about = App.OpenDialog<AppAbout>("miHelpAbout");
            try
            {
                App.Click(Button(about, AppStrings.AboutBoxIdText));
                // The expected label is HID's DeviceNumber, 0x4D47000100020003, written as four
                // dash-separated groups of hex digits.
                App.WaitUntil(() => AppFixture.Find<Label>(about, l => l.Text == "4D47-0001-0002-0003") != null, "the controller's number");
            }
            finally
            {
                App.CloseDialog(about);
            }
        }
    }
}

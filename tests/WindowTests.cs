/*
 * Checks exit, language switching, help and panel collapsing on the shared running form. Closing
 * handlers cancel every close so the form stays open for later tests, and count the closings to
 * prove that a close was asked for. The language stored on disk and the static AppLanguage are
 * reset to Bulgarian in finally blocks, since other tests expect them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FENTEDOR.Tests
{
    /// <summary>Jobs 9, 10, 14 and 15: exit, language, help and the panels.</summary>
    [Collection("App")]
    public class WindowTests
    {
        /// <summary>
        /// The running form is shared by every test in the "App" collection.
        /// </summary>
        readonly AppFixture App;

        public WindowTests(AppFixture app)
        {
            App = app;
        }

        /// <summary>Stops a restart before it starts a new process: the test host is not the program.</summary>
        class RestartStopped : Exception
        {
        }

        [Fact]
        public void ExitAsksOnEscapeAndClosingStoresTheLanguage()
        {
            int closings = 0;
            // Cancelling keeps the shared form open while the counter records that a close was
            // asked for.
            CancelEventHandler keepOpen = (s, e) => { closings++; e.Cancel = true; };
            App.Ui(() => App.Form.Closing += keepOpen);
            try
            {
                App.Press(Keys.Escape);
                Assert.Equal("Application exit!", App.Answer(DialogResult.Cancel));
                // Cancelling the exit prompt must not close the form.
                Assert.Equal(0, closings);
                App.Press(Keys.Escape);
                App.Answer(DialogResult.OK);
                App.WaitUntil(() => closings == 1, "the exit to close the form");

                // Storing English first shows that the closing writes back the current language,
                // Bulgarian.
                AppFixture.SetStoredLanguage("English");
                App.Click(App.MenuItem("miFileExit"));
                // The count rising from 1 to 3 shows File > Exit raises Closing twice.
                App.WaitUntil(() => closings == 3, "File > Exit to close the form and exit");
                Assert.Equal("Bulgarian", AppFixture.StoredLanguage());
            }
            finally
            {
                App.Ui(() => App.Form.Closing -= keepOpen);
                AppFixture.SetStoredLanguage("Bulgarian");
            }
        }

        [Fact]
        public void LanguageSwitchAsksInTheNewLanguageAndStoresIt()
        {
            ToolStripMenuItem english = App.MenuItem("miSettingsLanguageEnglish");
            int closings = 0;
            CancelEventHandler keepOpen = (s, e) =>
            {
                e.Cancel = true;
                // Throwing on the second closing stops the restart that a language change
                // triggers.
                if (++closings == 2) throw new RestartStopped();
            };
            App.Ui(() => App.Form.Closing += keepOpen);
            try
            {
                App.Click(App.MenuItem("miSettingsLanguageBulgarian"));
                // The pause gives a message box time to show; choosing the language already in use
                // must show none.
                Thread.Sleep(300);
                Assert.False(App.MessageBoxShown());

                App.Click(english);
                Assert.StartsWith("Do you want StudioMG", App.Answer(DialogResult.Cancel));
                Assert.Equal(Language.Bulgarian, AppMainForm.AppLanguage);

                // Posting the click lets this thread answer the modal prompt; the catch swallows
                // RestartStopped thrown from inside the closing.
                App.Post(() => { try { english.PerformClick(); } catch (RestartStopped) { } });
                App.Answer(DialogResult.OK);
                App.WaitUntil(() => closings == 2, "the form to close and the program to exit");
                Assert.Equal(Language.English, AppMainForm.AppLanguage);
                Assert.Equal("English", AppFixture.StoredLanguage());
            }
            finally
            {
                App.Ui(() => App.Form.Closing -= keepOpen);
                // The static language changed to English above, so it is set back here as well as
                // on disk.
                AppMainForm.AppLanguage = Language.Bulgarian;
                AppFixture.SetStoredLanguage("Bulgarian");
            }
        }

        [Fact]
        public void HelpWithoutTheManualSaysFileNotFound()
        {
            // The manual is moved out of the working directory and renamed back in finally.
            string manual = Path.Combine(Environment.CurrentDirectory, "mg-user-manual-bg.pdf");
            File.Move(manual, manual + ".away");
            try
            {
                App.Click(App.PanelButton(1));
                Assert.Equal("File not found.", App.Answer(DialogResult.OK));
            }
            finally
            {
                File.Move(manual + ".away", manual);
            }
        }

        [Fact]
        public void F9AndF10CollapseAndRestoreThePanels()
        {
            Control control = App.Part<PanelControl>();
            Control temperature = App.Part<PanelTemperature>();
            Control field = App.Part<PanelGraphics>();
            // The field panel's height is recorded so its full restore can be checked at the end.
            int fieldHeight = App.Ui(() => field.Height);

            App.Press(Keys.F9);
            // Collapsing the control panel moves the field panel to the left edge at 4.
            App.WaitUntil(() => control.Width == 0 && field.Left == 4, "the control panel to collapse");
            App.Press(Keys.F10);
            App.WaitUntil(() => temperature.Height == 0 && field.Height > fieldHeight, "the temperature panel to collapse");
            App.Press(Keys.F9);
            App.Press(Keys.F10);
            // After a second F9 and F10 the panels return to width 312 and height 200 and the
            // field panel to its starting height.
            App.WaitUntil(() => control.Width == 312 && temperature.Height == 200 && field.Height == fieldHeight, "both panels back");
        }
    }
}

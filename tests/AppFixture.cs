/*
 * Builds the main form once for all tests in the "App" collection, on its own STA thread, in a
 * fresh temporary folder whose readings file makes HID.CheckHidDevice report a device. Tests reach
 * the form only through Ui, which uses Invoke, and Post, which uses BeginInvoke, and wait on
 * conditions with WaitUntil. The Find helpers walk the control tree to locate parts by type, tag,
 * text or name. Dialog helpers detect message boxes and file dialogs by their form type names and
 * answer them. Prepare and MeasureOnce chain these into a single reading that is finished when the
 * status bar and the Start button say so.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FENTEDOR.Tests
{
    /// <summary>
    /// Builds the main form once, on a UI thread of its own, in a working folder of its own, with
    /// the controller stand-in plugged in to a readings file, and drives it as a user does.
    /// </summary>
    public class AppFixture : IDisposable
    {
        /// <summary>
        /// Two readings lines, each x y z |B| Ts Ta, with y = x + 1 on both; HID answers them in
        /// turn, wrapping around.
        /// </summary>
        public const string Lines = "1 2 3 4 25 26\n5 6 7 8 27 28\n";

        public AppMainForm Form { get; private set; }
        public readonly string Readings;
        /// <summary>
        /// The registry language found before the tests, put back on Dispose.
        /// </summary>
        readonly string storedBefore;

        public AppFixture()
        {
            // A GUID in the folder name keeps runs apart; the user manuals are copied so the new
            // working folder holds them too.
            string folder = Path.Combine(Path.GetTempPath(), "StudioMG.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string manual in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "mg-user-manual-*.pdf"))
                File.Copy(manual, Path.Combine(folder, Path.GetFileName(manual)));
            // Relative paths such as the save folder resolve against this folder from now on.
            Environment.CurrentDirectory = folder;
            Readings = Path.Combine(folder, "readings.txt");
            File.WriteAllText(Readings, Lines);
            // While this variable names an existing file, HID opens successfully and reads
            // measurements from it.
            Environment.SetEnvironmentVariable("MG_DEVICE_READINGS", Readings);

            // The program starts in the language that the registry holds.
            storedBefore = StoredLanguage();
            // Bulgarian is stored so the form starts in it.
            SetStoredLanguage("Bulgarian");

            // The constructor blocks until Shown fires, up to 30 s, so every test starts with a
            // visible form and a running message loop.
            var ready = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                Form = new AppMainForm();
                Form.Shown += (s, e) => ready.Set();
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the test process alive if ExitThread never runs.
            ui.IsBackground = true;
            ui.Start();
            Assert.True(ready.Wait(30000), "the main form did not show");
        }

        public void Dispose()
        {
            // Posted, because Dispose runs on the test thread and the message loop must be ended
            // on the UI thread.
            Post(() => Application.ExitThread());
            SetStoredLanguage(storedBefore ?? "English");
        }

        public static void SetStoredLanguage(string language)
        {
            // CreateSubKey opens the key or creates it if it does not exist.
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\StudioMG");
            key.SetValue("Language", language);
            key.Close();
        }

        public static string StoredLanguage()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\StudioMG");
            // A missing key gives null, which Dispose then replaces with "English".
            if (key == null) return null;
            string language = (string)key.GetValue("Language");
            key.Close();
            return language;
        }

        // ---- the UI thread ----

        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        /// <summary>
        /// Invoke blocks until the action has run on the UI thread and rethrows its exceptions.
        /// </summary>
        public void Ui(Action a) { Form.Invoke(a); }
        /// <summary>For an action that opens a modal dialog and so returns only once it is closed.</summary>
        public void Post(Action a) { Form.BeginInvoke(a); }

        public void WaitUntil(Func<bool> condition, string what, int milliseconds = 15000)
        {
            // Polls the condition on the UI thread every 50 ms and fails the test once the
            // deadline passes; the default is 15 s.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!Ui(condition))
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>A key as the main form receives it, through its command-key processing.</summary>
        public void Press(Keys keyData)
        {
            Post(() =>
            {
                // Builds a key-down message for the key code alone, without modifier bits, and
                // passes the full keyData to ProcessCmdKey through reflection because that method
                // is protected; posting keeps a modal dialog it opens from blocking the test.
                Message msg = Message.Create(Form.Handle, 0x0100, (IntPtr)(keyData & Keys.KeyCode), IntPtr.Zero);
                typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { msg, keyData });
            });
        }

        /// <summary>
        /// Both Click overloads post, so a click that opens a modal dialog returns at once.
        /// </summary>
        public void Click(ToolStripMenuItem item) { Post(() => item.PerformClick()); }
        public void Click(Button button) { Post(() => button.PerformClick()); }

        // ---- dialogs ----

        public Form WaitForForm(Func<Form, bool> match, string what)
        {
            Form found = null;
            // Excludes the main form and hidden forms; found is assigned inside the lambda so the
            // match is returned after the wait.
            WaitUntil(() => (found = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Visible && match(f))) != null, what);
            return found;
        }

        public bool MessageBoxShown()
        {
            // Message boxes are recognised by their form's type name, not by a public type.
            return Ui(() => Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "MessageBoxForm"));
        }

        /// <summary>Waits for a message box, answers it and gives its text.</summary>
        public string Answer(DialogResult result)
        {
            Form box = WaitForForm(f => f.GetType().Name == "MessageBoxForm", "a message box");
            // The text comes from the box's private field, then setting DialogResult closes the
            // box as a button press would.
            string text = Ui(() => (string)Field(box, "msgbox_text"));
            Ui(() => box.DialogResult = result);
            WaitUntil(() => !box.Visible, "the message box to close");
            return text;
        }

        /// <summary>Types a path into the open file dialog and confirms it.</summary>
        public void ChooseFile(string path)
        {
            Form dialog = WaitForForm(f => f.GetType().Name == "DialogForm", "a file dialog");
            Ui(() =>
            {
                // The file name field is the only plain ComboBox in DropDown style, and the
                // confirm button is labelled Open or Save depending on the dialog.
                Find<ComboBox>(dialog, c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Find<Button>(dialog, b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
            WaitUntil(() => !dialog.Visible, "the file dialog to close");
        }

        public T OpenDialog<T>(string menuItem) where T : Form
        {
            Click(MenuItem(menuItem));
            return (T)WaitForForm(f => f is T, typeof(T).Name);
        }

        public void CloseDialog(Form dialog)
        {
            // Dialogs close through their button labelled OK.
            Ui(() => Find<Button>(dialog, b => b.Text == "OK").PerformClick());
            WaitUntil(() => !dialog.Visible, "the dialog to close");
        }

        // ---- the program's parts ----

        public static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            // Depth first: a child is tested before its own children, so the first match in
            // control order wins.
            foreach (Control c in root.Controls)
            {
                T t = c as T;
                if (t != null && match(t)) return t;
                T inner = Find(c, match);
                if (inner != null) return inner;
            }
            return null;
        }

        public T Part<T>() where T : Control
        {
            // The first control of type T anywhere on the main form.
            return Ui(() => Find<T>(Form, c => true));
        }

        public ToolStripMenuItem MenuItem(string name)
        {
            return Ui(() => Find(Part<AppMenuStrip>().Items, name));
        }

        static ToolStripMenuItem Find(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                // Menu items are matched by Name, searching each submenu before moving to the next
                // sibling.
                ToolStripMenuItem found = item.Name == name ? item : Find(item.DropDownItems, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// The Start/Stop button is the first button whose Tag is a string; MeasureOnce reads that
        /// Tag to tell "Start" from the running state.
        /// </summary>
        public Button StartStop { get { return Ui(() => Find<Button>(Form, b => b.Tag is string)); } }

        /// <summary>The control panel's picture buttons beside Start: Open, then Help.</summary>
        public Button PanelButton(int order)
        {
            // Picture buttons have empty text; ordering them by Left gives index 0 for Open and 1
            // for Help.
            return Ui(() => Part<PanelControl>().Controls.OfType<Button>().Where(b => b.Text == "").OrderBy(b => b.Left).ElementAt(order));
        }

        public ComboBox Combo(string firstItem)
        {
            // Combo boxes are told apart by their first item, for example "0.1 s" for the period
            // and "1" for the save points.
            return Ui(() => Find<ComboBox>(Form, c => c.Items.Count > 0 && (string)c.Items[0] == firstItem));
        }

        public RadioButton Radio(string name)
        {
            return Ui(() => Find<RadioButton>(Form, r => r.Name == name));
        }

        public CheckBox Visibility(DataIndices index)
        {
            // Visibility boxes carry their DataIndices value as an int Tag.
            return Ui(() => Find<CheckBox>(Form, c => c.Tag is int && (int)c.Tag == (int)index));
        }

        public string Status { get { return Ui(() => Find<Label>(Part<AppStatusBar>(), l => true).Text); } }

        /// <summary>The six value boxes of the control panel, in DataIndices order, trimmed.</summary>
        public string[] Values
        {
            get
            {
                // Only the bordered labels hold values; sorting by Top gives DataIndices order
                // because they are stacked vertically.
                return Ui(() => Find<GroupBox>(Form, g => g.Text == AppStrings.PanelControlValuesText).Controls.OfType<Label>()
                    .Where(l => l.BorderStyle == BorderStyle.FixedSingle).OrderBy(l => l.Top).Select(l => l.Text.Trim()).ToArray());
            }
        }

        public AppSignalManager SignalManager
        {
            get
            {
                // Reads the private static delegate behind EventManager's start/stop event and
                // returns its one AppSignalManager subscriber; Single throws if there is none or
                // more than one.
                var handlers = (Delegate)typeof(EventManager).GetField("PanelControlStartStopClick", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                return handlers.GetInvocationList().Select(d => d.Target).OfType<AppSignalManager>().Single();
            }
        }

        public static object Field(object owner, string name)
        {
            // Reads a private instance field declared on the object's own runtime type.
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
        }

        // ---- measuring ----

        public void WaitConnected()
        {
            // The Start/Stop button is enabled only once a device is connected.
            WaitUntil(() => StartStop.Enabled, "the controller to be connected");
        }

        /// <summary>Sets up a run as a user would: 0.1 s period, the given mode and acquisition.</summary>
        public void Prepare(string mode, string acquisition)
        {
            WaitConnected();
            Ui(() =>
            {
                // Index 0 of the combo whose first item is "0.1 s" selects the 0.1 s period.
                Combo("0.1 s").SelectedIndex = 0;
                Radio(mode).Checked = true;
                Radio(acquisition).Checked = true;
            });
        }

        /// <summary>The day's file that saving appends to, named as the controller's packets name it.</summary>
        public static string DayFile()
        {
            DateTime now = DateTime.UtcNow;
            // The en-US culture gives English month abbreviations, and UTC matches the day that
            // names the file: SavePath\yyyy\MMM\ddMMMyyyy.txt under the working folder.
            return Path.Combine(Environment.CurrentDirectory, string.Format(new CultureInfo("en-US"), AppMainForm.SavePath + "\\{0:yyyy}\\{0:MMM}\\{0:ddMMMyyyy}.txt", now));
        }

        /// <summary>One reading in Single acquisition; waits for the run to end by itself.</summary>
        public void MeasureOnce(string mode)
        {
            Prepare(mode, "RbSingle");
            Button start = StartStop;
            Ui(() => start.PerformClick());
            // A single reading is finished once the status bar shows the stop text and the
            // button's Tag is back to "Start".
            WaitUntil(() => Status == AppStrings.StatusBarStopText && (string)StartStop.Tag == "Start", "the single reading");
        }
    }

    /// <summary>
    /// As a collection fixture, one AppFixture is shared by every class in the "App" collection,
    /// and those classes do not run in parallel with each other.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}

/*
 * Builds the main window. It loads the interface language from the current user's registry and
 * sets the maximized window options. It creates the signal manager, menu, main panel, status bar
 * and the calibration, PID and about dialogs, and publishes the form, signal manager and menu
 * through EventManager's static members. Menu clicks arrive through EventManager events and are
 * dispatched on the clicked item's Name, so a renamed item no longer reaches its case. F9, F10 and
 * Space are re-raised as KeyCommand, and Escape asks before exiting. The language is written back
 * to the registry on close, and the title follows measurement-start and file-open events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace FENTEDOR
{
    /// <summary>
    /// Saving and loading depend on the member names: AppInitialization matches the strings that
    /// ToString produces, so renaming a member resets stored choices to English.
    /// </summary>
    public enum Language { English = 0, Bulgarian = 1 };

    //
    // StudioMG
    //
    public class AppMainForm : Form
    {
        //
        // Variables
        //
        // Application name
        public static string AppName { get { return "StudioMG"; } }

        // Save path
        public static string SavePath { get { return @"C:\MG_Data"; } }

        // UI colors
        public static Color AppBlue { get { return Color.FromArgb(25, 106, 240); } }
        /// <summary>
        /// ColorTs repeats ColorX's RGB values, so these two channels share one color wherever both
        /// appear.
        /// </summary>
        public static Color ColorX { get { return Color.FromArgb(20, 90, 250); } }
        public static Color ColorY { get { return Color.Red; } }
        public static Color ColorZ { get { return Color.FromArgb(0, 180, 0); } }
        public static Color ColorB { get { return Color.FromArgb(0x99, 0x4C, 0x00); } }
        public static Color ColorTs { get { return Color.FromArgb(20, 90, 250); } }
        public static Color ColorTa { get { return Color.FromArgb(240, 0, 200); } }
        public static Color ColorGrid { get { return Color.FromArgb(30, 141, 255); } }

        // Language
        private static Language appLanguage;
        /// <summary>
        /// The field is static, so every form and control reads the same language.
        /// AppInitialization sets it before any child control is built, and OnClosing saves it.
        /// </summary>
        public static Language AppLanguage { get { return appLanguage; } set { appLanguage = value; } }

        // Calibration form
        AppCalibrator Calibrator;

        // PID form
        AppPID PIDor;

        // About form
        AppAbout AboutBox;

        //
        // Constructor
        //
		public AppMainForm()
		{
            // Application initialization
            AppInitialization();
            
			// Form parameters
			this.Text = AppName;
			WindowState = FormWindowState.Maximized;
			MinimumSize = new Size(800, 600);
			StartPosition = FormStartPosition.CenterScreen;
			
			// Key events
			KeyPreview = true;
			
			// Icon
            Icon = new Icon(typeof(AppMainForm), "Pictures.Compass.ico");

			// Handle events
			EventManager.MainMenuFileClick += EventManager_MainMenuFileClick;
			EventManager.MainMenuToolsClick += EventManager_MainMenuToolsClick;
            EventManager.MainMenuHelpClick += EventManager_MainMenuHelpClick;
            EventManager.SignalManagerMeasurementStart += new EventHandler(EventManager_SignalManagerMeasurementStart);
            EventManager.SignalManagerFileOpen += new FileOpenEventHandler(EventManager_SignalManagerFileOpen);
			
			// Create the user interface
			AppSignalManager SignalManager = new AppSignalManager();
			AppMenuStrip MainMenu = new AppMenuStrip();
			AppMainPanel MainPanel = new AppMainPanel();
			AppStatusBar StatusBar = new AppStatusBar();
            // The dialogs are built once and reused by each menu click; ShowDialog hides rather
            // than disposes a form when it closes, so the same instance can be shown again.
            Calibrator = new AppCalibrator();
            PIDor = new AppPID();
            AboutBox = new AppAbout();

            // Create references to singletons
			EventManager.MainForm = this;
			EventManager.SignalManager = SignalManager;
			EventManager.MainMenu = MainMenu;
			
			// Add controls to form
			this.Controls.Add(MainPanel);
			this.Controls.Add(StatusBar);
			this.Controls.Add(MainMenu);
		}

        //
        // Events
        //
        public event KeyEventHandler KeyCommand;
				
        /// <summary>
        /// keyData includes modifier bits, so only the bare keys match; Shift+F9 or Ctrl+Space fall
        /// through to the base handling. Returning true marks the key as handled, so Space, for
        /// example, does not also press a focused button.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch(keyData)
            {
                // Change working mode
                case Keys.F9:
                case Keys.F10:
                case Keys.Space:
                    OnKeyCommand(new KeyEventArgs(keyData));
                    return true;

                // Exit
                case Keys.Escape:
                    // Cancel leaves the application running; either way the key is consumed.
                    DialogResult dr =MessageBox.Show("Application exit!", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if(dr == DialogResult.OK)
                    {
                        Application.Exit();
                    }

                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Runs after the base handling, whether or not a handler cancelled the close. The subkey
        /// is opened writable and created if absent, and any registry exception is swallowed so it
        /// never interrupts closing.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Save AppLanguage to Registry
            try
            {
                // Open SubKey under Software
                RegistryKey SubKey = Registry.CurrentUser.OpenSubKey("Software\\StudioMG", true);

                // If the project key does not exist, it creates the key
                if (SubKey == null)
                {
                    SubKey = Registry.CurrentUser.CreateSubKey("Software\\StudioMG");
                }

                // Write values
                SubKey.SetValue("Language", AppLanguage.ToString());

                // Close the SubKey
                SubKey.Close();
            }
            catch(Exception)
            {

            }
        }
        
        private void OnKeyCommand(KeyEventArgs e)
        {
            if (KeyCommand != null)
            {
                KeyCommand(this, e);
            }
        }
        
        /// <summary>
        /// Any exception, for example from a missing Language value whose GetValue returns null,
        /// lands in the catch and leaves the language English; an unrecognized stored string also
        /// maps to English.
        /// </summary>
        private void AppInitialization()
        {
            // Load AppLanguage from Registry
            try
            {
                // Open SubKey under Software
                RegistryKey SubKey = Registry.CurrentUser.OpenSubKey("Software\\StudioMG");

                // If the project key does not exist, return default values
                if (SubKey == null)
                {
                    AppLanguage = Language.English;
                }
                else
                {
                    // Load values
                    switch(SubKey.GetValue("Language").ToString())
                    {
                        case "English":
                            AppLanguage = Language.English;
                            break;

                        case "Bulgarian":
                            AppLanguage = Language.Bulgarian;
                            break;

                        default:
                            AppLanguage = Language.English;
                            break;
                    }
                }
                
                SubKey.Close();
            }
            catch(Exception)
            {
                AppLanguage = Language.English;
            }
        }

        private void EventManager_MainMenuFileClick(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if(menuItem != null)
			{
				switch(menuItem.Name)
				{
					// Save screen click
					case "miFileSaveScreen":
                        try
                        {
                            // Create a save dialog.
                            SaveFileDialog saveFile = new SaveFileDialog();

                            // Set the default extension.
                            saveFile.DefaultExt = "png";

                            // Set a filter and index.
                            saveFile.Filter = "Image file (*.png)|*.png|All files (*.*)|*.*";

                            // Set the title.
                            saveFile.Title = "Save screen";

                            // Check the result
                            if (saveFile.ShowDialog() == DialogResult.OK)
                            {
                                // Take a snapshot of the screen
                                Rectangle bounds = this.Bounds;
                                Bitmap bm = new Bitmap(bounds.Width, bounds.Height);
                                Graphics g = Graphics.FromImage(bm);

                                this.Refresh();

                                g.CopyFromScreen(new Point(bounds.X, bounds.Y), Point.Empty, bounds.Size);

                                // Save the snapshot
                                bm.Save(saveFile.FileName, System.Drawing.Imaging.ImageFormat.Png);
                                g.Dispose();
                                bm.Dispose();
                            }
                            saveFile.Dispose();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("File cannot be saved!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        break;

							
					// Exit app click
					case "miFileExit":
						// Close runs OnClosing, which stores the language, before Application.Exit
						// ends the message loop.
						Close();
                        Application.Exit();
						break;
						
					default:
						break;
				}
			}
		}

        private void EventManager_MainMenuToolsClick(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if(menuItem != null)
			{
				switch(menuItem.Name)
				{
					// Calibration click
					case "miToolsCalibration":
                        // Both dialogs are modal, so the main window takes no input until they
                        // close.
                        Calibrator.ShowDialog();
						break;
						
					// PID click
					case "miToolsPID":
						PIDor.ShowDialog();
						break;
						
					default:
						break;
				}
			}
		}

        private void EventManager_MainMenuHelpClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                switch (menuItem.Name)
                {
                    // Help/About click
                    case "miHelpHelp":
                        try
                        {
                            // Open the user manual.
                            switch (AppLanguage)
                            {
                                case Language.English:
                                    System.Diagnostics.Process.Start("mg-user-manual-en.pdf");
                                    break;

                                case Language.Bulgarian:
                                    System.Diagnostics.Process.Start("mg-user-manual-bg.pdf");
                                    break;

                                default:
                                    System.Diagnostics.Process.Start("mg-user-manual-en.pdf");
                                    break;
                            }
                        }
                        catch
                        {
                            MessageBox.Show("File not found.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        break;

                    case "miHelpAbout":
                        AboutBox.ShowDialog();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A new measurement drops the file path that a file open added to the title.
        /// </summary>
        private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
        {
            this.Text = AppName;
        }

        private void EventManager_SignalManagerFileOpen(object sender, FileOpenEventArgs e)
        {
            this.Text = AppName + " - " + e.Path;
        }
	}
}

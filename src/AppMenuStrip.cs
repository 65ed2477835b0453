/*
 * Builds the application's top menu bar with File, Tools, Settings and Help menus, passes item
 * clicks on to subscribers through three events, and switches the UI language by restarting the
 * program. The items of each of File, Tools and Help share one handler, which raises FileClick,
 * ToolsClick or HelpClick with the clicked item as sender, so subscribers tell items apart by that
 * sender. Static EventManager notifications disable File Open during a measurement, trigger Open
 * or Help from a control panel, and track the connection state. OnPaint shows that state as red
 * text at the right end of the strip. A companion colour table maps the professional renderer's
 * gradients to system colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FENTEDOR
{
    public class AppMenuStrip : MenuStrip
    {
        /// <summary>
        /// Last known connection state; each device-change notification is compared against it, so
        /// the strip repaints only when the state flips.
        /// </summary>
        private bool IsDeviceConnected;
        /// <summary>
        /// Read once in the constructor, so the text stays in the language that was active when the
        /// strip was created.
        /// </summary>
        private string DeviceStatusText;

        private ToolStripMenuItem miFileOpen;
        private ToolStripMenuItem miFileSaveScreen;
        private ToolStripMenuItem miFileExit;

        private ToolStripMenuItem miToolsCalibration;
        private ToolStripMenuItem miToolsPID;

        private ToolStripMenuItem miSettingsLanguageEnglish;
        private ToolStripMenuItem miSettingsLanguageBulgarian;

        private ToolStripMenuItem miHelpHelp;
        private ToolStripMenuItem miHelpAbout;

        /// <summary>
        /// Points at the item for the current language, so choosing it again does nothing. It stays
        /// null if the current language is neither English nor Bulgarian, and then either item
        /// shows the prompt.
        /// </summary>
        private ToolStripMenuItem miCheckLanguage;

        /// <summary>
        /// Raised with the clicked ToolStripMenuItem as sender; subscribers can tell Open, Save
        /// Screen and Exit apart by the Name set below.
        /// </summary>
        public event EventHandler FileClick;
        public event EventHandler ToolsClick;
        public event EventHandler HelpClick;

        public AppMenuStrip()
        {
            IsDeviceConnected = false;
            DeviceStatusText = AppStrings.MenuStripDeviceStatusText;

            // Initialize File menu items and event handlers
            EventHandler fileMenuEventHandler = new EventHandler(FileOnClick);

            miFileOpen = new ToolStripMenuItem(AppStrings.MenuStripFileOpenText,
                                               null,
                                               fileMenuEventHandler,
                                               Keys.Control | Keys.O);
            miFileOpen.Name = "miFileOpen";
            miFileOpen.ToolTipText = AppStrings.MenuStripFileOpenTtText;

            miFileSaveScreen = new ToolStripMenuItem(AppStrings.MenuStripFileSaveScreenText,
                                                     null,
                                                     fileMenuEventHandler,
                                                     Keys.Control | Keys.G);
            miFileSaveScreen.Name = "miFileSaveScreen";
            miFileSaveScreen.ToolTipText = AppStrings.MenuStripFileSaveScreenTtText;

            miFileExit = new ToolStripMenuItem(AppStrings.MenuStripFileExitText,
                                               null,
                                               fileMenuEventHandler);
            miFileExit.Name = "miFileExit";
            miFileExit.ToolTipText = AppStrings.MenuStripFileExitTtText;

            ToolStripMenuItem FileMenu = new ToolStripMenuItem(AppStrings.MenuStripFileText);
            FileMenu.DropDownItems.Add(miFileOpen);
            FileMenu.DropDownItems.Add(miFileSaveScreen);
            FileMenu.DropDownItems.Add(new ToolStripSeparator());
            FileMenu.DropDownItems.Add(miFileExit);

            // Initialize Tools menu items and event handlers
            EventHandler toolsMenuEventHandler = new EventHandler(ToolsOnClick);

            miToolsCalibration = new ToolStripMenuItem(AppStrings.MenuStripToolsCalibrationText,
                                                       null,
                                                       toolsMenuEventHandler);
            miToolsCalibration.Name = "miToolsCalibration";
            miToolsCalibration.ToolTipText = AppStrings.MenuStripToolsCalibrationTtText;

            miToolsPID = new ToolStripMenuItem(AppStrings.MenuStripToolsPidText,
                                               null,
                                               toolsMenuEventHandler);
            miToolsPID.Name = "miToolsPID";
            miToolsPID.ToolTipText = AppStrings.MenuStripToolsPidTtText;

            ToolStripMenuItem ToolsMenu = new ToolStripMenuItem(AppStrings.MenuStripToolsText);
            ToolsMenu.DropDownItems.Add(miToolsCalibration);
            ToolsMenu.DropDownItems.Add(miToolsPID);

            // Initialize Settings menu items and event handlers
            EventHandler settingsMenuEventHandler = new EventHandler(SettingsLanguageOnClick);

            miSettingsLanguageEnglish = new ToolStripMenuItem("English",
                                                              null,
                                                              settingsMenuEventHandler);
            miSettingsLanguageEnglish.Name = "miSettingsLanguageEnglish";
            // Only the item for the language currently set on AppMainForm is checked; Checked is
            // never changed afterwards, because a successful change restarts the program.
            if (AppMainForm.AppLanguage == Language.English)
            {
                miSettingsLanguageEnglish.Checked = true;
                miCheckLanguage = miSettingsLanguageEnglish;
            }
            // The language names are literal text, not AppStrings entries, so each shows in its
            // own language whichever language is active.
            miSettingsLanguageBulgarian = new ToolStripMenuItem("Български",
                                                                null,
                                                                settingsMenuEventHandler);
            miSettingsLanguageBulgarian.Name = "miSettingsLanguageBulgarian";
            
            if (AppMainForm.AppLanguage == Language.Bulgarian)
            {
                miSettingsLanguageBulgarian.Checked = true;
                miCheckLanguage = miSettingsLanguageBulgarian;
            }

            ToolStripMenuItem LanguageSetting = new ToolStripMenuItem(
                                                        AppStrings.MenuStripSettingsLanguageText);
            LanguageSetting.DropDownItems.Add(miSettingsLanguageEnglish);
            LanguageSetting.DropDownItems.Add(miSettingsLanguageBulgarian);

            ToolStripMenuItem SettingsMenu = new ToolStripMenuItem(AppStrings.MenuStripSettingsText);
            SettingsMenu.DropDownItems.Add(LanguageSetting);

            // Initialize the Help menu
            EventHandler helpMenuEventHandler = new EventHandler(HelpOnClick);

            // F1 reaches this item through the same Help handler as the About item.
            miHelpHelp = new ToolStripMenuItem(AppStrings.MenuStripHelpUserManualText,
                                               null,
                                               helpMenuEventHandler,
                                               Keys.F1);
            miHelpHelp.Name = "miHelpHelp";

            miHelpAbout = new ToolStripMenuItem(AppStrings.MenuStripHelpAboutText,
                                                null,
                                                helpMenuEventHandler);
            miHelpAbout.Name = "miHelpAbout";

            ToolStripMenuItem HelpMenu = new ToolStripMenuItem(AppStrings.MenuStripHelpText);
            HelpMenu.DropDownItems.Add(miHelpHelp);
            HelpMenu.DropDownItems.Add(new ToolStripSeparator());
            HelpMenu.DropDownItems.Add(miHelpAbout);

            // Initialize the MenuStrip control
            ToolStripManager.Renderer = new ToolStripProfessionalRenderer(
                                                                new AppProfessionalColors());
            Dock = DockStyle.Top;
            AllowMerge = true;
            Items.Add(FileMenu);
            Items.Add(ToolsMenu);
            Items.Add(SettingsMenu);
            Items.Add(HelpMenu);

            // Connect to events
            EventManager.SignalManagerMeasurementStart += new EventHandler(
                                            EventManager_SignalManagerMeasurementStart);
            EventManager.SignalManagerMeasurementStop += new EventHandler(
                                            EventManager_SignalManagerMeasurementStop);
            EventManager.SignalManagerMeasurementFail += new EventHandler(
                                            EventManager_SignalManagerMeasurementFail);
            EventManager.SignalManagerDeviceChanged += new DeviceChangedEventHandler(
                                            EventManager_SignalManagerDeviceChanged);
            EventManager.PanelControlOpenClick += new EventHandler(
                                            EventManager_PanelControlOpenClick);
            EventManager.PanelControlHelpClick += new EventHandler(
                                            EventManager_PanelControlHelpClick);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            // The status text is drawn after the base paint, so it lies over the strip, aligned
            // right with a 10-pixel margin: the text width in the strip's Font plus 10 is
            // subtracted from the client width. For a 400-pixel strip and text 90 pixels wide,
            // drawing starts at x = 300. Nothing is drawn while a device is connected.
            if (IsDeviceConnected == false)
            {
                float width = g.MeasureString(DeviceStatusText, Font).Width + 10f;
                using (Font font = new Font("MS Sans Serif", 8, FontStyle.Bold))
                    g.DrawString(DeviceStatusText, font,
                                 Brushes.Red, ClientSize.Width - width, 5f);
            }
        }

        #region Event Handlers

        private void FileOnClick(object sender, EventArgs e)
        {
            // Raise event to notify others
            if (FileClick != null)
            {
                FileClick(sender, e);
            }
        }

        private void ToolsOnClick(object sender, EventArgs e)
        {
            // Raise event to notify others
            if (ToolsClick != null)
            {
                ToolsClick(sender, e);
            }
        }

        private void HelpOnClick(object sender, EventArgs e)
        {
            // Raise event to notify others
            if (HelpClick != null)
            {
                HelpClick(sender, e);
            }
        }

        private void SettingsLanguageOnClick(object sender, EventArgs e)
        {
            var SelectedMenu = sender as ToolStripMenuItem;

            if (SelectedMenu != null)
            {
                // Choosing the language that is already active returns without a prompt.
                if (SelectedMenu == miCheckLanguage)
                {
                    return;
                }
                // Show message to user that app will close and reopen automatically after
                // changing the language settings
                string str;
                // The prompt is written in the language being selected; any other item name falls
                // back to English.
                switch (SelectedMenu.Name)
                {
                    case "miSettingsLanguageEnglish":
                        str = "Do you want " + AppMainForm.AppName +
                              " to close and reopen automatically with the new language settings?";
                        break;
                    case "miSettingsLanguageBulgarian":
                        str = "Искате ли " + AppMainForm.AppName +
                              " да се затвори и рестартира автоматично с новите езикови настройки?";
                        break;
                    default:
                        str = "Do you want " + AppMainForm.AppName +
                              " to close and reopen automatically with the new language settings?";
                        break;
                }
                // Only an OK answer changes anything; Cancel leaves the language and the running
                // program as they are. The item Name then picks the new language, and unknown
                // names set English, as in the prompt fallback above.
                if (MessageBox.Show(str, AppMainForm.AppName, MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Set the app language to the selected language from the menu
                    switch (SelectedMenu.Name)
                    {
                        case "miSettingsLanguageEnglish":
                            AppMainForm.AppLanguage = Language.English;
                            break;
                        case "miSettingsLanguageBulgarian":
                            AppMainForm.AppLanguage = Language.Bulgarian;
                            break;
                        default:
                            AppMainForm.AppLanguage = Language.English;
                            break;
                    }

                    // Close and relaunch the calling form
                    Form callingForm = (Form)this.Parent;
                    // The parent is cast directly to Form, so the strip must sit on a Form or have
                    // no parent for this branch to run without an exception. Closing the form
                    // raises its closing events before the application exits.
                    if (callingForm != null)
                    {
                        callingForm.Close();
                    }
                    // The executable path is read first; Application.Exit asks all message loops
                    // to end and closes the forms but still returns, so the next line runs and
                    // starts a new instance of the program.
                    var appPath = Application.ExecutablePath;
                    Application.Exit();
                    System.Diagnostics.Process.Start(appPath);
                }
            }
        }

        #endregion

        #region Event Receivers

        private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
        {
            // Open is disabled while a measurement runs and enabled again when it stops or fails.
            miFileOpen.Enabled = false;
        }

        private void EventManager_SignalManagerMeasurementStop(object sender, EventArgs e)
        {
            miFileOpen.Enabled = true;
        }

        private void EventManager_SignalManagerMeasurementFail(object sender, EventArgs e)
        {
            miFileOpen.Enabled = true;
        }

        private void EventManager_SignalManagerDeviceChanged(object sender, DeviceChangedEventArgs e)
        {
            // The strip repaints only on a real change, so repeated notifications with the same
            // state do nothing; Refresh redraws at once, so the status text appears or disappears
            // immediately.
            if (e.IsConnected != IsDeviceConnected)
            {
                IsDeviceConnected = e.IsConnected;
                this.Refresh();
            }
        }

        private void EventManager_PanelControlOpenClick(object sender, EventArgs e)
        {
            // PerformClick goes through FileOnClick with miFileOpen as sender, so FileClick
            // subscribers handle a control-panel request just as they handle a menu click.
            this.miFileOpen.PerformClick();
        }

        private void EventManager_PanelControlHelpClick(object sender, EventArgs e)
        {
            // Takes the same route through HelpOnClick, so HelpClick is raised as if F1 or the
            // Help item had been used.
            this.miHelpHelp.PerformClick();
        }

        #endregion
    }

    //****************************************************************************************

    public class AppProfessionalColors : ProfessionalColorTable
    {
        /// <summary>
        /// Each override returns a system colour, so the strips, panels and overflow button follow
        /// the current Windows colour scheme. Tool strip gradients run from light to dark, and menu
        /// and status strips run from Control to ControlLightLight.
        /// </summary>
        public override Color ToolStripPanelGradientBegin
        {
            get { return SystemColors.Control; }
        }

        public override Color ToolStripPanelGradientEnd
        {
            get { return SystemColors.ControlLightLight; }
        }

        public override Color ToolStripGradientBegin
        {
            get { return SystemColors.ControlLightLight; }
        }

        public override Color ToolStripGradientMiddle
        {
            get { return SystemColors.ControlLight; }
        }

        public override Color ToolStripGradientEnd
        {
            get { return SystemColors.ControlDark; }
        }

        public override Color OverflowButtonGradientBegin
        {
            get { return SystemColors.ControlLight; }
        }

        public override Color OverflowButtonGradientMiddle
        {
            get { return SystemColors.Control; }
        }

        public override Color OverflowButtonGradientEnd
        {
            get { return SystemColors.ControlDarkDark; }
        }

        public override Color StatusStripGradientBegin
        {
            get { return SystemColors.Control; }
        }

        public override Color StatusStripGradientEnd
        {
            get { return SystemColors.ControlLightLight; }
        }

        public override Color MenuStripGradientBegin
        {
            get { return SystemColors.Control; }
        }

        public override Color MenuStripGradientEnd
        {
            get { return SystemColors.ControlLightLight; }
        }

        public override Color MenuBorder
        {
            get { return SystemColors.ControlDark; }
        }
    }
}

/*
 * Builds a fixed side panel of WinForms controls for choosing working mode, acquisition mode,
 * sampling period, magnitude range, plotted channels and save options, and turns each user change
 * into a typed event raised by this panel. The constructor registers the panel with the static
 * EventManager and subscribes to its signals. Measurement start, stop and failure lock and unlock
 * settings and switch the start/stop button. Data packets refresh six readouts from their last
 * sample, device changes enable the start button, and a save signal spins a small animated
 * indicator. The start/stop button keeps its state in its Tag string, and Space presses relayed
 * from the main form click it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FENTEDOR
{
    public class PanelControl : Panel
    {
        /// <summary>
        /// Mode radio buttons; their Name strings, not their captions, are what
        /// RbMode_CheckedChanged switches on, so renaming them changes which WorkingMode is
        /// reported.
        /// </summary>
        private RadioButton RbNormal, RbCalibration, RbOffset;
        private RadioButton RbContinuous, RbSingle;
        private ComboBox CbSamplingRate;
        /// <summary>
        /// Six read-only value boxes in the row order Bx, By, Bz, |B|, Ts, Ta; the handlers index
        /// this array and ChbVisibility with DataIndices values, so those values have to fall on
        /// rows 0 to 5 in that order.
        /// </summary>
        private Label[] LabelValues;
        private CheckBox[] ChbVisibility;
        private ComboBox CbSavePoints;
        /// <summary>
        /// Small spinner shown next to the save path, started by the manager's save signal.
        /// </summary>
        private SaveIndicator Indicator;

        private Button ButtonStartStop, ButtonOpen, ButtonHelp;

        /// <summary>
        /// Both images are kept so the start/stop button can be swapped back and forth without
        /// reloading them.
        /// </summary>
        private Bitmap BmpStart, BmpStop;

        /// <summary>
        /// Creates every control, lays it out with absolute pixel positions and wires handlers.
        /// Each group box is placed 8 px below the previous one's Bottom: Task 24–72, Acquisition
        /// 80–128, Range 136–230, Values 238–414, Save 422–540. The buttons go 16 px lower, at 556.
        /// </summary>
        public PanelControl()
        {
            GroupBox GrbTask = new GroupBox();
            GroupBox GrbAcquisition = new GroupBox();
            GroupBox GrbRange = new GroupBox();
            GroupBox GrbValues = new GroupBox();
            GroupBox GrbSave = new GroupBox();

            RbNormal = new RadioButton();
            RbCalibration = new RadioButton();
            RbOffset = new RadioButton();
            RbContinuous = new RadioButton();
            RbSingle = new RadioButton();
            Label LblRate = new Label();
            Label LblRange = new Label();
            Label LblPoints = new Label();
            Label LblPath = new Label();
            Label LblValPath = new Label();
            CbSamplingRate = new ComboBox();
            ComboBox CbRange = new ComboBox();
            CbSavePoints = new ComboBox();
            CheckBox ChbSave = new CheckBox();
            ChbVisibility = new CheckBox[6];
            Label[] LabelNames = new Label[6];
            Label[] LabelUnits = new Label[6];
            PictureBox[] BoxSquare = new PictureBox[6];
            LabelValues = new Label[6];
            Indicator = new SaveIndicator();

            ButtonStartStop = new Button();
            ButtonOpen = new Button();
            ButtonHelp = new Button();

            ToolTip toolTip = new ToolTip();

            // The Bitmap(Type, string) overload loads an embedded manifest resource whose name is
            // resolved against PanelControl's namespace, so the images must stay embedded under
            // that prefix.
            BmpStart = new Bitmap(typeof(PanelControl), @"Pictures.Start.png");
            BmpStop = new Bitmap(typeof(PanelControl), @"Pictures.Stop.png");

            // The panel registers itself before subscribing to any EventManager signal.
            EventManager.PanelControl = this;

            /*  GroupBox 'GrbTask'
             */
            GrbTask.ForeColor = AppMainForm.AppBlue;
            GrbTask.Text = AppStrings.PanelControlModeText;
            GrbTask.Size = new Size(290, 48);
            GrbTask.Location = new Point(10, 24);
            GrbTask.Controls.Add(RbNormal);
            GrbTask.Controls.Add(RbCalibration);
            GrbTask.Controls.Add(RbOffset);

            RbNormal.Name = "RbNormal";
            RbNormal.Text = AppStrings.PanelControlModeNormalText;
            RbNormal.ForeColor = SystemColors.ControlText;
            RbNormal.AutoSize = true;
            // Checked is set before the handler is attached two lines below, so the default Normal
            // mode raises no ModeChanged.
            RbNormal.Checked = true;
            RbNormal.Location = new Point(28, 24);
            RbNormal.CheckedChanged += new EventHandler(RbMode_CheckedChanged);

            RbCalibration.Name = "RbCalibration";
            RbCalibration.Text = AppStrings.PanelControlModeCalibrationText;
            RbCalibration.ForeColor = SystemColors.ControlText;
            RbCalibration.AutoSize = true;
            RbCalibration.Location = new Point(124, 24);
            RbCalibration.CheckedChanged += new EventHandler(RbMode_CheckedChanged);

            RbOffset.Name = "RbOffset";
            RbOffset.Text = AppStrings.PanelControlModeOffsetText;
            RbOffset.ForeColor = SystemColors.ControlText;
            RbOffset.AutoSize = true;
            RbOffset.Location = new Point(220, 24);
            RbOffset.CheckedChanged += new EventHandler(RbMode_CheckedChanged);

            /*  GroupBox 'GrbAcquisition'
             */
            GrbAcquisition.ForeColor = AppMainForm.AppBlue;
            GrbAcquisition.Text = AppStrings.PanelControlAcquisitionText;
            GrbAcquisition.Size = new Size(290, 48);
            GrbAcquisition.Location = new Point(10, GrbTask.Bottom + 8);
            GrbAcquisition.Controls.Add(RbContinuous);
            GrbAcquisition.Controls.Add(RbSingle);

            RbContinuous.Name = "RbContinuous";
            RbContinuous.Text = AppStrings.PanelControlAcquisitionContinuousText;
            RbContinuous.ForeColor = SystemColors.ControlText;
            RbContinuous.AutoSize = true;
            // As with the mode buttons, the default is set before the CheckedChanged handler is
            // attached, so no AcquisitionChanged is raised for it.
            RbContinuous.Checked = true;
            RbContinuous.Location = new Point(28, 24);
            RbContinuous.CheckedChanged += new EventHandler(RbAcquisition_CheckedChanged);

            RbSingle.Name = "RbSingle";
            RbSingle.Text = AppStrings.PanelControlAcquisitionSingleText;
            RbSingle.ForeColor = SystemColors.ControlText;
            RbSingle.AutoSize = true;
            RbSingle.Location = new Point(124, 24);
            RbSingle.CheckedChanged += new EventHandler(RbAcquisition_CheckedChanged);

            /*  GroupBox 'GrbRange'
             */
            GrbRange.ForeColor = AppMainForm.AppBlue;
            GrbRange.Text = AppStrings.PanelControlRangesText;
            GrbRange.Size = new Size(290, 94);
            GrbRange.Location = new Point(10, GrbAcquisition.Bottom + 8);
            GrbRange.Controls.Add(LblRate);
            GrbRange.Controls.Add(LblRange);
            GrbRange.Controls.Add(CbSamplingRate);
            GrbRange.Controls.Add(CbRange);

            LblRate.ForeColor = SystemColors.ControlText;
            LblRate.Text = AppStrings.PanelControlRangesPeriodText;
            LblRate.AutoSize = true;
            LblRate.Location = new Point(20, 28);

            LblRange.ForeColor = SystemColors.ControlText;
            LblRange.Text = AppStrings.PanelControlRangesMagnitudeText;
            LblRange.AutoSize = true;
            LblRange.Location = new Point(20, 62);

            CbSamplingRate.Items.AddRange(new string[]
            {
                "0.1 s", "0.2 s", "0.5 s",
                "1 s", "2 s", "5 s",
                "10 s", "20 s", "30 s",
                "60 s"
            });
            CbSamplingRate.DropDownStyle = ComboBoxStyle.DropDownList;
            // Index 3 is "1 s". It is set before the handler is attached, so the default raises no
            // SamplingChanged.
            CbSamplingRate.SelectedIndex = 3;
            CbSamplingRate.Size = new Size(118, 24);
            CbSamplingRate.Location = new Point(160, 24);
            CbSamplingRate.SelectedIndexChanged += new EventHandler(CbSamplingRate_SelectedIndexChanged);

            CbRange.Items.AddRange(new string[]
            {
                "±1 nT", "±2 nT", "±5 nT",
                "±10 nT", "±20 nT", "±50 nT",
                "±100 nT", "±200 nT", "±500 nT",
                "±1000 nT", "±2000 nT", "±5000 nT",
                "±10000 nT", "±20000 nT", "±50000 nT",
                "±100000 nT"
            });
            CbRange.DropDownStyle = ComboBoxStyle.DropDownList;
            // Index 3 is "±10 nT". Subscribers receive only the raw index, so they must map it in
            // this same item order.
            CbRange.SelectedIndex = 3;
            CbRange.Size = new Size(118, 24);
            CbRange.Location = new Point(160, 58);
            // The handler sends only the SelectedIndex, so these sixteen entries, ±1 up to ±100000
            // nT, define the meaning of indices 0 to 15.
            CbRange.SelectedIndexChanged += new EventHandler(cbMagnitude_SelectedIndexChanged);

            /*  GroupBox 'GrbValues'
             */
            GrbValues.ForeColor = AppMainForm.AppBlue;
            GrbValues.Text = AppStrings.PanelControlValuesText;
            GrbValues.Size = new Size(290, 176);
            GrbValues.Location = new Point(10, GrbRange.Bottom + 8);

            // Builds one row per channel: checkbox, name, value box, unit and colour square.
            for (int i = 0; i < ChbVisibility.Length; i++)
            {
                // Rows 4 and 5, the two temperatures, are pushed down 8 px to set them apart from
                // the field rows. For example, row 4 lands at 22·4+29+8 = 125.
                int offset = (i > 3 ? 8 : 0);

                ChbVisibility[i] = new CheckBox();
                ChbVisibility[i].ForeColor = SystemColors.ControlText;
                // Tag holds the row index, but ChbVisibility_CheckedChanged reports all six states
                // rather than reading it.
                ChbVisibility[i].Tag = i;
                ChbVisibility[i].AutoSize = true;
                ChbVisibility[i].Location = new Point(26, 22 * i + 29 + offset);
                ChbVisibility[i].CheckedChanged += new EventHandler(ChbVisibility_CheckedChanged);

                LabelNames[i] = new Label();
                LabelNames[i].ForeColor = SystemColors.ControlText;
                LabelNames[i].AutoSize = true;
                LabelNames[i].Location = new Point(50, 22 * i + 29 + offset);

                LabelValues[i] = new Label();
                LabelValues[i].BackColor = SystemColors.Window;
                LabelValues[i].BorderStyle = BorderStyle.FixedSingle;
                LabelValues[i].Font = new Font("Lucida Console", 9, FontStyle.Bold);
                LabelValues[i].Text = "0.00";
                LabelValues[i].TextAlign = ContentAlignment.BottomRight;
                LabelValues[i].Size = new Size(130, 20);
                // The value box starts 3 px higher than the text rows (26 rather than 29) and is
                // 20 px tall, which lines up its text with the labels.
                LabelValues[i].Location = new Point(98, 22 * i + 26 + offset);

                LabelUnits[i] = new Label();
                LabelUnits[i].ForeColor = SystemColors.ControlText;
                LabelUnits[i].AutoSize = true;
                LabelUnits[i].Location = new Point(230, 22 * i + 29 + offset);

                BoxSquare[i] = new PictureBox();
                BoxSquare[i].Size = new Size(10, 10);
                // The 10 px colour square sits at +31 so it is vertically centred on the row text.
                BoxSquare[i].Location = new Point(262, 22 * i + 31 + offset);
            }

            // The loop has already attached the CheckedChanged handler, so each of these runs
            // ChbVisibility_CheckedChanged, unlike the radio and combo defaults. |B| at index 3 is
            // left unchecked, so it starts hidden.
            ChbVisibility[0].Checked = true; // Bx
            ChbVisibility[1].Checked = true; // By
            ChbVisibility[2].Checked = true; // Bz
            ChbVisibility[4].Checked = true; // Ts
            ChbVisibility[5].Checked = true; // Ta

            LabelNames[0].Text = "Bx:";
            LabelNames[1].Text = "By:";
            LabelNames[2].Text = "Bz:";
            LabelNames[3].Text = "|B|:";
            LabelNames[4].Text = "Ts:";
            LabelNames[5].Text = "Ta:";

            LabelUnits[0].Text = "nT";
            LabelUnits[1].Text = "nT";
            LabelUnits[2].Text = "nT";
            LabelUnits[3].Text = "nT";
            LabelUnits[4].Text = "°C";
            LabelUnits[5].Text = "°C";

            BoxSquare[0].BackColor = AppMainForm.ColorX;
            BoxSquare[1].BackColor = AppMainForm.ColorY;
            BoxSquare[2].BackColor = AppMainForm.ColorZ;
            BoxSquare[3].BackColor = AppMainForm.ColorB;
            BoxSquare[4].BackColor = AppMainForm.ColorTs;
            BoxSquare[5].BackColor = AppMainForm.ColorTa;

            GrbValues.Controls.AddRange(ChbVisibility);
            GrbValues.Controls.AddRange(LabelNames);
            GrbValues.Controls.AddRange(LabelValues);
            GrbValues.Controls.AddRange(LabelUnits);
            GrbValues.Controls.AddRange(BoxSquare);

            /*  GroupBox 'GrbSave'
             */
            GrbSave.ForeColor = AppMainForm.AppBlue;
            GrbSave.Text = AppStrings.PanelControlSaveText;
            GrbSave.Size = new Size(290, 118);
            GrbSave.Location = new Point(10, GrbValues.Bottom + 8);
            GrbSave.Controls.Add(LblPoints);
            GrbSave.Controls.Add(LblPath);
            GrbSave.Controls.Add(CbSavePoints);
            GrbSave.Controls.Add(ChbSave);
            GrbSave.Controls.Add(LblValPath);
            GrbSave.Controls.Add(Indicator);

            LblPoints.ForeColor = SystemColors.ControlText;
            LblPoints.Text = AppStrings.PanelControlPointsText;
            LblPoints.AutoSize = true;
            LblPoints.Location = new Point(20, 28);

            LblPath.ForeColor = SystemColors.ControlText;
            LblPath.Text = AppStrings.PanelControlPathText;
            LblPath.AutoSize = true;
            LblPath.Location = new Point(20, 62);

            // The item order has to match the SavePoints enum. The default index and the handler
            // both convert between enum values and positions in this list.
            CbSavePoints.Items.AddRange(new string[] { "1", "10", "100", "1000" });
            CbSavePoints.DropDownStyle = ComboBoxStyle.DropDownList;
            // Selects the item whose position equals SavePoints.Pts10. The handler is attached
            // afterwards, so this raises no SavePointsChanged.
            CbSavePoints.SelectedIndex = (int)SavePoints.Pts10;
            CbSavePoints.Size = new Size(78, 24);
            CbSavePoints.Location = new Point(200, 24);
            CbSavePoints.SelectedIndexChanged += new EventHandler(CbSavePoints_SelectedIndexChanged);

            ChbSave.ForeColor = SystemColors.ControlText;
            // Saving starts enabled. The handler is attached afterwards, so this initial state is
            // not announced.
            ChbSave.Checked = true;
            ChbSave.AutoSize = true;
            ChbSave.Location = new Point(26, 90);
            ChbSave.CheckedChanged += new EventHandler(chbSave_CheckedChanged);

            // The path text is read once, here. Nothing in this class updates it later.
            LblValPath.Text = AppMainForm.SavePath;
            LblValPath.ForeColor = SystemColors.ControlText;
            LblValPath.BorderStyle = BorderStyle.FixedSingle;
            LblValPath.TextAlign = ContentAlignment.MiddleLeft;
            LblValPath.Size = new Size(206, 20);
            LblValPath.Location = new Point(54, 86);

            Indicator.Location = new Point(263, 86);

            /*  Button 'ButtonStartStop'
             */
            ButtonStartStop.Text = AppStrings.PanelControlButtonStartText;
            // The Tag string "Start" or "Stop" is the button's state, read by
            // ButtonStartStop_Click and reset by the stop and fail handlers.
            ButtonStartStop.Tag = "Start";
            ButtonStartStop.Image = BmpStart;
            ButtonStartStop.ImageAlign = ContentAlignment.MiddleLeft;
            // The button stays disabled until EventManager_SignalManagerDeviceChanged reports a
            // connected device.
            ButtonStartStop.Enabled = false;
            ButtonStartStop.Size = new Size(186, 40);
            ButtonStartStop.Location = new Point(12, GrbSave.Bottom + 16);
            ButtonStartStop.Font = new Font("Verdana", 12, FontStyle.Bold);
            ButtonStartStop.Click += new EventHandler(ButtonStartStop_Click);
            // The tooltip text is set when the mouse enters and cleared when it leaves, so it
            // appears only while the pointer is over the button.
            ButtonStartStop.MouseEnter += (sender, e) => toolTip.SetToolTip(ButtonStartStop, AppStrings.PanelControlButtonStartStopTtText);
            ButtonStartStop.MouseLeave += (sender, e) => toolTip.SetToolTip(ButtonStartStop, null);

            /*  Button 'ButtonOpen'
            */
            ButtonOpen.Image = new Bitmap(typeof(PanelControl), @"Pictures.Open.png");
            ButtonOpen.ImageAlign = ContentAlignment.MiddleCenter;
            ButtonOpen.Size = new Size(40, 40);
            // The Open button is placed at x = 12 + 186 + 16 = 214, and Help 4 px further on, at
            // 258.
            ButtonOpen.Location = new Point(ButtonStartStop.Right + 16, ButtonStartStop.Top);
            ButtonOpen.Click += new EventHandler(ButtonOpen_Click);
            ButtonOpen.MouseEnter += (sender, e) => toolTip.SetToolTip(ButtonOpen, AppStrings.MenuStripFileOpenTtText);
            ButtonOpen.MouseLeave += (sender, e) => toolTip.SetToolTip(ButtonOpen, null);

            /*  Button 'ButtonHelp'
            */
            ButtonHelp.Image = new Bitmap(typeof(PanelControl), @"Pictures.Help.png");
            ButtonHelp.ImageAlign = ContentAlignment.MiddleCenter;
            ButtonHelp.Size = new Size(40, 40);
            ButtonHelp.Location = new Point(ButtonOpen.Right + 4, ButtonStartStop.Top);
            ButtonHelp.Click += new EventHandler(ButtonHelp_Click);
            ButtonHelp.MouseEnter += (sender, e) => toolTip.SetToolTip(ButtonHelp, AppStrings.PanelControlHelpTtText);
            ButtonHelp.MouseLeave += (sender, e) => toolTip.SetToolTip(ButtonHelp, null);

            /*  Setting 'this'
            */
            this.BorderStyle = BorderStyle.FixedSingle;
            this.DoubleBuffered = true;
            // AutoScroll lets the whole panel, about 600 px tall, scroll when its host is shorter.
            this.AutoScroll = true;
            // Signals from the measurement side drive the button states and readouts; the handlers
            // are in the Event Handlers region.
            EventManager.SignalManagerMeasurementStart += new EventHandler(EventManager_SignalManagerMeasurementStart);
            EventManager.SignalManagerMeasurementStop += new EventHandler(EventManager_SignalManagerMeasurementStop);
            EventManager.SignalManagerMeasurementFail += new EventHandler(EventManager_SignalManagerMeasurementFail);
            EventManager.SignalManagerMeasurementSave += new EventHandler(EventManager_SignalManagerMeasurementSave);
            EventManager.SignalManagerMeasurementData += new MeasurementDataEventHandler(EventManager_SignalManagerMeasurementData);
            EventManager.SignalManagerDeviceChanged += new DeviceChangedEventHandler(EventManager_SignalManagerDeviceChanged);
            EventManager.SignalManagerFileOpen += new FileOpenEventHandler(EventManager_SignalManagerFileOpen);
            // Key commands forwarded by the main form; only Space is acted on.
            EventManager.MainFormKeyCommand += new KeyEventHandler(EventManager_MainFormKeyCommand);
            this.Controls.Add(GrbTask);
            this.Controls.Add(GrbAcquisition);
            this.Controls.Add(GrbRange);
            this.Controls.Add(GrbValues);
            this.Controls.Add(GrbSave);
            this.Controls.Add(ButtonStartStop);
            this.Controls.Add(ButtonOpen);
            this.Controls.Add(ButtonHelp);
        }



        #region Event Methods

        /// <summary>
        /// Each event is raised only through its On* helper below. The sender is this panel, except
        /// for OpenClick and HelpClick, which pass the clicked button.
        /// </summary>
        public event StartStopClickEventHandler StartStopClick;
        public event ModeChangedEventHandler ModeChanged;
        public event AcquisitionChangedEventHandler AcquisitionChanged;
        public event SamplingChangedEventHandler SamplingChanged;
        public event MagnitudeChangedEventHandler MagnitudeChanged;
        public event VisibilityChangedEventHandler VisibilityChanged;
        public event SavePointsChangedEventHandler SavePointsChanged;
        public event SaveChangedEventHandler SaveChanged;
        public event EventHandler OpenClick;
        public event EventHandler HelpClick;

        /// <summary>
        /// Like every On* helper here, this raises the event only when it has subscribers; with
        /// none attached, the user action goes nowhere.
        /// </summary>
        private void OnStartStopClick(StartStopClickEventArgs e)
        {
            if (StartStopClick != null)
            {
                StartStopClick(this, e);
            }
        }

        private void OnModeChanged(ModeChangedEventArgs e)
        {
            if (ModeChanged != null)
            {
                ModeChanged(this, e);
            }
        }

        private void OnAcquisitionChanged(AcquisitionChangedEventArgs e)
        {
            if (AcquisitionChanged != null)
            {
                AcquisitionChanged(this, e);
            }
        }

        private void OnSamplingChanged(SamplingChangedEventArgs e)
        {
            if (SamplingChanged != null)
            {
                SamplingChanged(this, e);
            }
        }

        private void OnMagnitudeChanged(MagnitudeChangedEventArgs e)
        {
            if (MagnitudeChanged != null)
            {
                MagnitudeChanged(this, e);
            }
        }

        private void OnVisibilityChanged(VisibilityChangedEventArgs e)
        {
            if (VisibilityChanged != null)
            {
                VisibilityChanged(this, e);
            }
        }

        private void OnSavePointsChanged(SavePointsChangedEventArgs e)
        {
            if (SavePointsChanged != null)
            {
                SavePointsChanged(this, e);
            }
        }

        private void OnSaveChanged(SaveChangedEventArgs e)
        {
            if (SaveChanged != null)
            {
                SaveChanged(this, e);
            }
        }

        /// <summary>
        /// The sender is ButtonOpen rather than the panel, and the arguments are always an empty
        /// EventArgs.
        /// </summary>
        private void OnOpenClick()
        {
            if (OpenClick != null)
            {
                OpenClick(ButtonOpen, new EventArgs());
            }
        }

        private void OnHelpClick()
        {
            if (HelpClick != null)
            {
                HelpClick(ButtonHelp, new EventArgs());
            }
        }
        #endregion Event Methods



        #region Event Handlers
        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both the one being unchecked and the
        /// one being checked. Acting only on the checked one gives exactly one ModeChanged per
        /// switch. An unknown Name falls back to Normal.
        /// </summary>
        private void RbMode_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null && rb.Checked)
            {
                WorkingMode mode;
                switch (rb.Name)
                {
                    case "RbNormal": mode = WorkingMode.Normal; break;
                    case "RbCalibration": mode = WorkingMode.Calibration; break;
                    case "RbOffset": mode = WorkingMode.Offset; break;
                    default: mode = WorkingMode.Normal; break;
                }
                OnModeChanged(new ModeChangedEventArgs(mode));
            }
        }

        /// <summary>
        /// Follows the same rule as RbMode_CheckedChanged: only the button becoming checked
        /// reports, and an unrecognised Name falls back to Continuous.
        /// </summary>
        private void RbAcquisition_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null && rb.Checked)
            {
                AcquisitionMode mode;
                switch (rb.Name)
                {
                    case "RbContinuous": mode = AcquisitionMode.Continuous; break;
                    case "RbSingle": mode = AcquisitionMode.Single; break;
                    default: mode = AcquisitionMode.Continuous; break;
                }
                OnAcquisitionChanged(new AcquisitionChangedEventArgs(mode));
            }
        }

        /// <summary>
        /// Passes the raw index 0–9 ("0.1 s" to "60 s"). For example, choosing "5 s" sends 5.
        /// </summary>
        private void CbSamplingRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                OnSamplingChanged(new SamplingChangedEventArgs(cb.SelectedIndex));
            }
        }

        /// <summary>
        /// Passes the raw index 0–15 of the range list. For example, "±1000 nT" sends 9.
        /// </summary>
        private void cbMagnitude_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                OnMagnitudeChanged(new MagnitudeChangedEventArgs(cb.SelectedIndex));
            }
        }

        /// <summary>
        /// Any single toggle reports all six states together. With the defaults, unchecking By
        /// sends X=true, Y=false, Z=true, B=false, Ts=true, Ta=true.
        /// </summary>
        private void ChbVisibility_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                OnVisibilityChanged(new VisibilityChangedEventArgs(
                    ChbVisibility[(int)DataIndices.X].Checked, ChbVisibility[(int)DataIndices.Y].Checked,
                    ChbVisibility[(int)DataIndices.Z].Checked, ChbVisibility[(int)DataIndices.B].Checked,
                    ChbVisibility[(int)DataIndices.Ts].Checked, ChbVisibility[(int)DataIndices.Ta].Checked));
            }
        }

        /// <summary>
        /// Turns the selected position back into a point count through the SavePoints values. For
        /// example, selecting the Pts1000 position sends 1000. Any index outside the four enum
        /// values falls back to 100.
        /// </summary>
        private void CbSavePoints_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                int value;
                switch (cb.SelectedIndex)
                {
                    case (int)SavePoints.Pts1: { value = 1; break; }
                    case (int)SavePoints.Pts10: { value = 10; break; }
                    case (int)SavePoints.Pts100: { value = 100; break; }
                    case (int)SavePoints.Pts1000: { value = 1000; break; }
                    default: { value = 100; break; }
                }
                OnSavePointsChanged(new SavePointsChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Reports the new checked state of the save checkbox; the checkbox has no caption of its
        /// own and sits beside the path box.
        /// </summary>
        private void chbSave_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chb = sender as CheckBox;
            if (chb != null)
            {
                OnSaveChanged(new SaveChangedEventArgs(chb.Checked));
            }
        }

        /// <summary>
        /// On "Start", the button switches to its Stop look before StartStopClick is raised and
        /// reports isStart true. On "Stop", it reports false and keeps its Stop look. Only the
        /// manager's stop or fail signal puts it back to Start. Any other Tag string is handled
        /// like "Start".
        /// </summary>
        private void ButtonStartStop_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                bool isStart;
                switch ((string)btn.Tag)
                {
                    case "Start":
                        {
                            isStart = true;
                            ButtonStartStop.Text = AppStrings.PanelControlButtonStopText;
                            ButtonStartStop.Tag = "Stop";
                            ButtonStartStop.Image = BmpStop;
                            break;
                        }
                    case "Stop":
                        {
                            isStart = false;
                            break;
                        }

                    default:
                        {
                            isStart = true;
                            ButtonStartStop.Text = AppStrings.PanelControlButtonStopText;
                            ButtonStartStop.Tag = "Stop";
                            ButtonStartStop.Image = BmpStop;
                            break;
                        }
                }
                // Subscribers see the button already relabelled when a start is requested.
                OnStartStopClick(new StartStopClickEventArgs(isStart));
            }
        }

        private void ButtonOpen_Click(object sender, EventArgs e)
        {
            OnOpenClick();
        }

        private void ButtonHelp_Click(object sender, EventArgs e)
        {
            OnHelpClick();
        }

        /// <summary>
        /// Locks mode, sampling period, save points and Open while measuring. Acquisition mode,
        /// range, channel visibility and the save checkbox stay usable. Readouts are blanked until
        /// the first data packet arrives.
        /// </summary>
        private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
        {
            RbNormal.Enabled = false;
            RbCalibration.Enabled = false;
            RbOffset.Enabled = false;
            CbSamplingRate.Enabled = false;
            CbSavePoints.Enabled = false;
            ButtonOpen.Enabled = false;

            for (int i = 0; i < LabelValues.Length; i++)
            {
                LabelValues[i].Text = "";
            }
        }

        /// <summary>
        /// Unlocks the controls locked at start and resets the button to its Start text, Tag and
        /// image, completing the cycle that ButtonStartStop_Click began.
        /// </summary>
        private void EventManager_SignalManagerMeasurementStop(object sender, EventArgs e)
        {
            RbNormal.Enabled = true;
            RbCalibration.Enabled = true;
            RbOffset.Enabled = true;
            CbSamplingRate.Enabled = true;
            CbSavePoints.Enabled = true;
            ButtonStartStop.Text = AppStrings.PanelControlButtonStartText;
            ButtonStartStop.Tag = "Start";
            ButtonStartStop.Image = BmpStart;
            ButtonOpen.Enabled = true;
        }

        /// <summary>
        /// A failed run gets the same reset as a normal stop, so the button does not stay in its
        /// Stop state when no measurement is running.
        /// </summary>
        private void EventManager_SignalManagerMeasurementFail(object sender, EventArgs e)
        {
            RbNormal.Enabled = true;
            RbCalibration.Enabled = true;
            RbOffset.Enabled = true;
            CbSamplingRate.Enabled = true;
            CbSavePoints.Enabled = true;
            ButtonStartStop.Text = AppStrings.PanelControlButtonStartText;
            ButtonStartStop.Tag = "Start";
            ButtonStartStop.Image = BmpStart;
            ButtonOpen.Enabled = true;
        }

        /// <summary>
        /// Start ignores the call while an animation is already running, so quick repeated saves
        /// produce one spin.
        /// </summary>
        private void EventManager_SignalManagerMeasurementSave(object sender, EventArgs e)
        {
            Indicator.Start();
        }

        /// <summary>
        /// Shows only the newest sample of each channel. The last index is taken from DataX and
        /// used for every array, so each array needs at least as many elements as DataX; an empty
        /// DataX gives -1 and the indexing throws.
        /// </summary>
        private void EventManager_SignalManagerMeasurementData(object sender, MeasurementDataEventArgs e)
        {
            int last = e.Packet.DataX.Length - 1;
            // Right-aligns in 9 characters with two decimals in the current culture. For example,
            // 12345.678 gives " 12345.68" and -3.1 gives "    -3.10".
            LabelValues[(int)DataIndices.X].Text = string.Format("{0,9:####0.00}", e.Packet.DataX[last]);
            LabelValues[(int)DataIndices.Y].Text = string.Format("{0,9:####0.00}", e.Packet.DataY[last]);
            LabelValues[(int)DataIndices.Z].Text = string.Format("{0,9:####0.00}", e.Packet.DataZ[last]);
            LabelValues[(int)DataIndices.B].Text = string.Format("{0,9:####0.00}", e.Packet.DataB[last]);
            LabelValues[(int)DataIndices.Ts].Text = string.Format("{0,9:####0.00}", e.Packet.DataTs[last]);
            LabelValues[(int)DataIndices.Ta].Text = string.Format("{0,9:####0.00}", e.Packet.DataTa[last]);
        }

        /// <summary>
        /// Start/stop is usable only while a device is reported connected. The button's Tag and
        /// text are left unchanged.
        /// </summary>
        private void EventManager_SignalManagerDeviceChanged(object sender, DeviceChangedEventArgs e)
        {
            ButtonStartStop.Enabled = e.IsConnected;
        }

        /// <summary>
        /// Opening a file resets every readout to the same "0.00" the constructor shows.
        /// </summary>
        private void EventManager_SignalManagerFileOpen(object sender, FileOpenEventArgs e)
        {
            for (int i = 0; i < LabelValues.Length; i++)
            {
                LabelValues[i].Text = "0.00";
            }
        }

        private void EventManager_MainFormKeyCommand(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space)
            {
                // PerformClick raises Click only when the button can be selected, so Space does
                // nothing while the button is disabled, for example with no device.
                ButtonStartStop.PerformClick();
            }
        }
        #endregion Event Handlers



        /// <summary>
        /// A 20×20 transparent panel that draws a gradient dot and, once started, swings it around
        /// its centre for one full turn.
        /// </summary>
        private class SaveIndicator : Panel
        {
            /// <summary>
            /// IsRunning is true while the timer is spinning the dot; Start checks it so a new call
            /// does not restart a turn already in progress.
            /// </summary>
            bool IsRunning;
            /// <summary>
            /// Counter is the number of 9° steps the dot is currently rotated.
            /// </summary>
            int Counter;

            Timer TimerAnime;

            public SaveIndicator()
            {
                IsRunning = false;
                Counter = 0;

                // This is a Windows Forms timer, so Tick runs on the UI thread and may call
                // Refresh directly.
                TimerAnime = new Timer();
                TimerAnime.Interval = 25;
                TimerAnime.Tick += new EventHandler(TimerAnime_Tick);

                this.BackColor = Color.Transparent;
                this.DoubleBuffered = true;
                this.Size = new Size(20, 20);
            }

            public void Start()
            {
                // A call while spinning is ignored; otherwise the rotation restarts from 0°.
                if (IsRunning == false)
                {
                    IsRunning = true;
                    Counter = 0;
                    TimerAnime.Start();
                }
            }

            /// <summary>
            /// Moves the origin to the panel centre (9.5, 9.5) and rotates 9° per Counter step. The
            /// 8×8 ellipse centred at (1, 5) relative to the origin therefore circles about 5 px
            /// from the middle.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                Graphics g = e.Graphics;

                g.SmoothingMode = SmoothingMode.HighQuality;

                LinearGradientBrush lgb = new LinearGradientBrush(new PointF(-5, 3), new PointF(+3, +9.5f), Color.LightBlue, AppMainForm.AppBlue);

                g.TranslateTransform(9.5f, 9.5f);
                g.RotateTransform(9.0f * Counter);
                g.FillEllipse(lgb, -3, +1, 8, 8);
                // The transform is reset and the brush disposed on every paint, so nothing carries
                // over to the next frame.
                g.ResetTransform();
                lgb.Dispose();
            }

            /// <summary>
            /// Trace from Start: ticks 1 to 40 raise Counter from 1 to 40 (9° to 360°). Tick 41
            /// sees 40, stops the timer and zeroes Counter, and the increment below leaves it at 1.
            /// The idle dot therefore rests at 9°, and one spin takes about 41 × 25 ms.
            /// </summary>
            private void TimerAnime_Tick(object sender, EventArgs e)
            {
                if (Counter == 40)
                {
                    IsRunning = false;
                    Counter = 0;
                    TimerAnime.Stop();
                }
                Counter++;
                // Refresh repaints immediately instead of waiting for a queued invalidation, so
                // each tick's angle is drawn.
                this.Refresh();
            }
        }
    }
}

/*
 * Shows an about dialog with a picture, the product name, a link, and a button that asks the
 * connected device for its identifier. Clicking the button puts a private IoManager into device-ID
 * mode and starts it. The number in the received packet is written into the label beside the
 * button, and a cancellation reports any error and allows another request. Broadcasts from the
 * static EventManager keep the button disabled while a measurement runs or no device is connected,
 * and clear the label when the device goes away.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

namespace FENTEDOR
{
    public class AppAbout : Form
    {
        /// <summary>
        /// Stops a second ID request from starting while one is in progress; the button click sets
        /// it, and a cancellation or closing the dialog clears it.
        /// </summary>
        private bool IsRunning;
        private Button ButtonID;
        private Label LabelID;

        private IoManager IoManager;

        public AppAbout()
        {
            IsRunning = false;

            // Initialize the form controls
            PictureBox aboutPicture = new PictureBox();
            // Loads an embedded resource found relative to the namespace of AppAbout; the Bitmap
            // constructor throws if no resource has this exact name.
            aboutPicture.Image = new Bitmap(typeof(AppAbout), "Pictures.Compass96.png");
            aboutPicture.ClientSize = new Size(96, 96);
            aboutPicture.Location = new Point(20, 16);

            LinkLabel myLinkLabel = new LinkLabel();
            myLinkLabel.Text = "www.instruments.example";
            myLinkLabel.Location = new Point(15, 150);
            myLinkLabel.AutoSize = true;
            myLinkLabel.TabIndex = 2;
            myLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel_LinkClicked);

            ButtonID = new Button();
            ButtonID.Text = AppStrings.AboutBoxIdText;
            // Stays disabled until an EventManager notification reports a stopped or failed
            // measurement or a connected device.
            ButtonID.Enabled = false;
            ButtonID.Size = new Size(70, 24);
            ButtonID.Location = new Point(24, 186);
            ButtonID.Click += new EventHandler(ButtonID_Click);

            LabelID = new Label();
            LabelID.Text = "";
            LabelID.AutoSize = true;
            // Sits just right of the button and 6 pixels lower, so its text lines up with the
            // button caption.
            LabelID.Location = new Point(ButtonID.Right + 8, ButtonID.Top + 6);

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Size = new Size(70, 24);
            okButton.Location = new Point(256, 186);
            okButton.TabIndex = 0;
            // Setting DialogResult closes the dialog when it is shown with ShowDialog;
            // AcceptButton below also maps Enter to this button.
            okButton.DialogResult = DialogResult.OK;

            // Initialize the form
            this.Text = AppStrings.AboutBoxText;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(350, 220);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.AcceptButton = okButton;

            // Connect to events
            this.IoManager = new IoManager();
            this.IoManager.IoDataReceived += new IoDataReceivedEventHandler(IoManager_IoDataReceived);
            this.IoManager.IoCancelled += new IoCancelledEventHandler(IoManager_IoCancelled);
            EventManager.SignalManagerMeasurementStart += new EventHandler(
                                            EventManager_SignalManagerMeasurementStart);
            EventManager.SignalManagerMeasurementStop += new EventHandler(
                                            EventManager_SignalManagerMeasurementStop);
            EventManager.SignalManagerMeasurementFail += new EventHandler(
                                            EventManager_SignalManagerMeasurementFail);
            EventManager.SignalManagerDeviceChanged += new DeviceChangedEventHandler(
                                            EventManager_SignalManagerDeviceChanged);

            // Add controls to the form
            Controls.Add(aboutPicture);
            Controls.Add(myLinkLabel);
            Controls.Add(ButtonID);
            Controls.Add(LabelID);
            Controls.Add(okButton);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Font font = new Font("MS Sans Serif", 8, FontStyle.Bold);
            Font fontName = new Font("MS Sans Serif", 12, FontStyle.Bold);
            Brush brush = SystemBrushes.ControlText;

            g.DrawString(AppMainForm.AppName + "™",
                         fontName, brush, 156, 30);
            g.DrawString(AppStrings.AboutBoxVersionText + " 1.3", font, brush, 170, 70);
            g.DrawString("Copyright © 2025 " + AppStrings.AboutBoxCopyrightText, Font, brush, 15, 130);
            // Two one-pixel lines, dark over light, draw an etched separator above the row with
            // the ID button.
            g.DrawLine(SystemPens.ControlDark, 15, 173, 335, 173);
            g.DrawLine(SystemPens.ControlLightLight, 15, 174, 335, 174);
            fontName.Dispose();
            font.Dispose();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            IsRunning = false;
        }

        private void IoManager_IoDataReceived(object sender, IoDataReceivedEventArgs e)
        {
            // Update the device's number
            if (e.Packet.DeviceNumber != 0)
            {
                ulong num = e.Packet.DeviceNumber;
                LabelID.Text = String.Format("{0:X4}-{1:X4}-{2:X4}-{3:X4}",
                                (ushort)(num >> 48), (ushort)(num >> 32), (ushort)(num >> 16), (ushort)num);
            }
            else
            {
                LabelID.Text = "";
            }
        }

        private void IoManager_IoCancelled(object sender, IoCancelledEventArgs e)
        {
            // Error is null for a plain cancellation, so only a failure shows a message box; in
            // both cases the guard is cleared and the button works again.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, AppMainForm.AppName, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            IsRunning = false;
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var myLinkLabel = sender as LinkLabel;
            if (myLinkLabel != null)
            {
                try
                {
                    myLinkLabel.LinkVisited = true;
                    // Opens the link text through the shell; any exception from the launch is
                    // caught and ignored, so the dialog stays open.
                    System.Diagnostics.Process.Start(myLinkLabel.Text);
                }
                catch (Exception)
                {
                }
            }
        }

        private void ButtonID_Click(object sender, EventArgs e)
        {
            // A click while a request is running is ignored, so the IoManager is not started
            // twice.
            if (IsRunning == true)
            {
                return;
            }

            IsRunning = true;
            this.IoManager.SetIoWorkingMode(WorkingMode.DeviceID);
            this.IoManager.IoStart();
        }

        #region Event Receivers 

        private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
        {
            ButtonID.Enabled = false;
        }

        private void EventManager_SignalManagerMeasurementStop(object sender, EventArgs e)
        {
            ButtonID.Enabled = true;
        }

        private void EventManager_SignalManagerMeasurementFail(object sender, EventArgs e)
        {
            ButtonID.Enabled = true;
        }

        private void EventManager_SignalManagerDeviceChanged(object sender, DeviceChangedEventArgs e)
        {
            // The button follows the connection state; on disconnect the last identifier is
            // cleared, so no stale ID stays on screen.
            ButtonID.Enabled = e.IsConnected;
            if (e.IsConnected == false)
            {
                LabelID.Text = "";
            }
        }

        #endregion
    }
}

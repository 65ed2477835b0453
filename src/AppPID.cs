/*
 * Dialog that reads and writes three controller coefficients (SP, Kp, Ki) through an IoManager
 * instance it creates for itself. A read sets the I/O mode to GetPID and starts I/O, and the
 * packet that comes back fills the three text boxes. A write parses the boxes into a three-element
 * float array and hands it to the IoManager with an EEPROM flag. It then starts I/O in SetPID mode
 * and reports the reply's status in a message box. Static EventManager signals lock the controls
 * while a measurement runs, and the buttons are enabled only once a device is reported connected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FENTEDOR
{
	public class AppPID : Form
	{
		/// <summary>
		/// Set when a read or write starts and cleared only by IoManager_IoCancelled or OnClosed.
		/// Until the IoManager reports the end of the previous operation, clicks on either button
		/// are ignored.
		/// </summary>
		private bool IsRunning;

		private TextBox TbSP;
		private TextBox TbKp;
		private TextBox TbKi;
		private CheckBox ChbWrite;

		private Button ButtonRead;
		private Button ButtonWrite;

		private IoManager IoManager;
		/// <summary>
		/// Decides how IoManager_IoDataReceived reads a reply. It starts as GetCalibration, which
		/// has no case there, so packets that arrive before the first read or write change nothing.
		/// </summary>
		private WorkingMode Mode;



		public AppPID()
		{
			IsRunning = false;

			GroupBox GroupBoxCoefficients = new GroupBox();
			Label LabelSP = new Label();
			Label LabelKp = new Label();
			Label LabelKi = new Label();
			TbSP = new TextBox();
			TbKp = new TextBox();
			TbKi = new TextBox();

			ChbWrite = new CheckBox();
			Label LabelWrite = new Label();
			ButtonRead = new Button();
			ButtonWrite = new Button();

			Button CancelButton = new Button();
			Mode = WorkingMode.GetCalibration;


			// PID replies come back through this instance's events, not through the IoManager that
			// AppSignalManager creates.
			this.IoManager = new IoManager();
			this.IoManager.IoDataReceived += new IoDataReceivedEventHandler(IoManager_IoDataReceived);
			this.IoManager.IoCancelled += new IoCancelledEventHandler(IoManager_IoCancelled);


			GroupBoxCoefficients.ForeColor = AppMainForm.AppBlue;
			GroupBoxCoefficients.Text = AppStrings.PidBoxCoefficientsText;
			GroupBoxCoefficients.Size = new Size(352, 103);
			GroupBoxCoefficients.Location = new Point(12, 12);

			GroupBoxCoefficients.Controls.Add(TbSP);
			GroupBoxCoefficients.Controls.Add(TbKp);
			GroupBoxCoefficients.Controls.Add(TbKi);
			GroupBoxCoefficients.Controls.Add(LabelSP);
			GroupBoxCoefficients.Controls.Add(LabelKp);
			GroupBoxCoefficients.Controls.Add(LabelKi);

			LabelSP.Text = AppStrings.PidBoxSpText;
			LabelSP.ForeColor = System.Drawing.SystemColors.ControlText;
			LabelSP.AutoSize = true;
			LabelSP.Location = new Point(12, 29);

			LabelKp.Text = AppStrings.PidBoxKpText;
			LabelKp.ForeColor = System.Drawing.SystemColors.ControlText;
			LabelKp.AutoSize = true;
			// Each row is placed from the previous control's Bottom, so the labels stack down from
			// y = 29 with 5-pixel gaps and the boxes from y = 26 with 2-pixel gaps.
			LabelKp.Location = new Point(12, LabelSP.Bottom + 5);

			LabelKi.Text = AppStrings.PidBoxKiText;
			LabelKi.ForeColor = System.Drawing.SystemColors.ControlText;
			LabelKi.AutoSize = true;
			LabelKi.Location = new Point(12, LabelKp.Bottom + 5);

			TbSP.Text = "";
			TbSP.AutoSize = false;
			TbSP.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			TbSP.BackColor = System.Drawing.SystemColors.Window;
			TbSP.BorderStyle = BorderStyle.FixedSingle;
			TbSP.Size = new System.Drawing.Size(120, 20);
			TbSP.Location = new Point(220, 26);

			TbKp.Text = "";
			TbKp.AutoSize = false;
			TbKp.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			TbKp.BackColor = System.Drawing.SystemColors.Window;
			TbKp.BorderStyle = BorderStyle.FixedSingle;
			TbKp.Size = new System.Drawing.Size(120, 20);
			TbKp.Location = new Point(220, TbSP.Bottom + 2);

			TbKi.Text = "";
			TbKi.AutoSize = false;
			TbKi.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			TbKi.BackColor = System.Drawing.SystemColors.Window;
			TbKi.BorderStyle = BorderStyle.FixedSingle;
			TbKi.Size = new System.Drawing.Size(120, 20);
			TbKi.Location = new Point(220, TbKp.Bottom + 2);

			LabelWrite.Text = AppStrings.PidBoxLabelWriteText;
			LabelWrite.AutoSize = true;
			LabelWrite.Location = new Point(30, GroupBoxCoefficients.Bottom + 14);

			ChbWrite.Checked = false;
			ChbWrite.AutoSize = true;
			ChbWrite.Location = new Point(LabelWrite.Right + 10, GroupBoxCoefficients.Bottom + 13);

			ButtonRead.Text = AppStrings.PidBoxButtonReadText;
			ButtonRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// Both buttons start disabled until EventManager_SignalManagerDeviceChanged reports a
			// connected device.
			ButtonRead.Enabled = false;
			ButtonRead.Size = new Size(126, 24);
			ButtonRead.Location = new Point(16, GroupBoxCoefficients.Bottom + 36);
			ButtonRead.Click += new EventHandler(ButtonRead_Click);

			ButtonWrite.Text = AppStrings.PidBoxButtonWriteText;
			ButtonWrite.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			ButtonWrite.Enabled = false;
			ButtonWrite.Size = new Size(126, 24);
			ButtonWrite.Location = new Point(ButtonRead.Right + 8, GroupBoxCoefficients.Bottom + 36);
			ButtonWrite.Click += new EventHandler(ButtonWrite_Click);

			CancelButton.Text = "OK";
			CancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			CancelButton.TabIndex = 0;
			// When the form is shown modally, clicking this button closes it with DialogResult.OK,
			// and so does pressing Enter, since it is also the AcceptButton.
			CancelButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			CancelButton.Size = new Size(64, 24);
			CancelButton.Location = new Point(296, GroupBoxCoefficients.Bottom + 36);


			this.Text = "PID";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.AcceptButton = CancelButton;
			this.Size = new Size(382, 216);


			EventManager.SignalManagerMeasurementStart += new System.EventHandler(EventManager_SignalManagerMeasurementStart);
			EventManager.SignalManagerMeasurementStop += new System.EventHandler(EventManager_SignalManagerMeasurementStop);
			EventManager.SignalManagerMeasurementFail += new System.EventHandler(EventManager_SignalManagerMeasurementFail);
			EventManager.SignalManagerDeviceChanged += new DeviceChangedEventHandler(EventManager_SignalManagerDeviceChanged);


			this.Controls.Add(GroupBoxCoefficients);
			this.Controls.Add(ChbWrite);
			this.Controls.Add(LabelWrite);
			this.Controls.Add(ButtonRead);
			this.Controls.Add(ButtonWrite);
			this.Controls.Add(CancelButton);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Also unchecks the EEPROM box, so if the same form is shown again, a write starts
			// with IsWriteEEPROM false until the box is ticked anew.
			this.IsRunning = false;
			this.ChbWrite.Checked = false;
		}



		private void IoManager_IoDataReceived(object sender, IoDataReceivedEventArgs e)
		{
			switch (this.Mode)
			{
				case WorkingMode.GetPID:
				{
					// VectorData[0..2] are SP, Kp and Ki, the same order ButtonWrite_Click builds.
					// Each is right-aligned in 15 characters in exponent form with eight decimals,
					// so 1.5 shows as 1.50000000e+00. Convert.ToSingle accepts the leading padding
					// when the text is written back.
					this.TbSP.Text = $"{e.Packet.VectorData[0],15:0.00000000e+00}";
					this.TbKp.Text = $"{e.Packet.VectorData[1],15:0.00000000e+00}";
					this.TbKi.Text = $"{e.Packet.VectorData[2],15:0.00000000e+00}";
					break;
				}
				case WorkingMode.SetPID:
				{
					// Only a Status of 0 counts as success; any other value shows the failure
					// message.
					if (e.Packet.Status == 0)
					{
						MessageBox.Show(AppStrings.PidBoxWriteOkText, "Write", MessageBoxButtons.OK, MessageBoxIcon.None);
					}
					else
					{
						MessageBox.Show(AppStrings.PidBoxWriteFailText, "Write", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					break;
				}
			}
		}

		private void IoManager_IoCancelled(object sender, IoCancelledEventArgs e)
		{
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message, AppMainForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			this.IsRunning = false;
		}

		private void ButtonRead_Click(object sender, EventArgs e)
		{
			if(this.IsRunning) return;
			this.IsRunning = true;

			// The mode goes to the IoManager before IoStart so the started operation is a PID
			// read. It is also kept in Mode so the reply is routed to the GetPID case.
			this.Mode = WorkingMode.GetPID;
			this.IoManager.SetIoWorkingMode(this.Mode);
			this.IoManager.IoStart();
		}

		private void ButtonWrite_Click(object sender, EventArgs e)
		{
			if(this.IsRunning) return;

			float[] vectorPID = new float[3];
			try
			{
				// Convert.ToSingle parses with the current culture. An empty or malformed box
				// throws, so the message is shown and nothing is sent, with IsRunning still false.
				vectorPID[0] = Convert.ToSingle(this.TbSP.Text);
				vectorPID[1] = Convert.ToSingle(this.TbKp.Text);
				vectorPID[2] = Convert.ToSingle(this.TbKi.Text);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			bool isWriteEEPROM = this.ChbWrite.Checked;
			// With the EEPROM box ticked, the user must confirm first; Cancel returns without
			// changing Mode or starting I/O.
			if (isWriteEEPROM)
			{
				var Result = MessageBox.Show(AppStrings.PidBoxEepromText, "EEPROM Write", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
				if (Result == DialogResult.OK)
				{
					this.Mode = WorkingMode.SetPID;
					this.IoManager.SetIoWorkingMode(this.Mode);
					// VectorPID and IsWriteEEPROM are assigned before IoStart so the started
					// operation carries these values.
					this.IoManager.VectorPID = vectorPID;
					this.IoManager.IsWriteEEPROM = true;
					this.IsRunning = true;
					this.IoManager.IoStart();
				}
			}
			else
			{
				this.Mode = WorkingMode.SetPID;
				this.IoManager.SetIoWorkingMode(this.Mode);
				this.IoManager.VectorPID = vectorPID;
				this.IoManager.IsWriteEEPROM = false;
				this.IsRunning = true;
				this.IoManager.IoStart();
			}
		}

		private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
		{
			// While a measurement runs, the boxes are read-only and both buttons disabled, so no
			// PID operation can start during it.
			this.TbSP.ReadOnly = true;
			this.TbKp.ReadOnly = true;
			this.TbKi.ReadOnly = true;
			this.ButtonRead.Enabled = false;
			this.ButtonWrite.Enabled = false;
		}

		private void EventManager_SignalManagerMeasurementStop(object sender, EventArgs e)
		{
			// Restores editing and enables both buttons; the fail handler below does the same.
			this.TbSP.ReadOnly = false;
			this.TbKp.ReadOnly = false;
			this.TbKi.ReadOnly = false;
			this.ButtonRead.Enabled = true;
			this.ButtonWrite.Enabled = true;
		}

		private void EventManager_SignalManagerMeasurementFail(object sender, EventArgs e)
		{
			this.TbSP.ReadOnly = false;
			this.TbKp.ReadOnly = false;
			this.TbKi.ReadOnly = false;
			this.ButtonRead.Enabled = true;
			this.ButtonWrite.Enabled = true;
		}

		private void EventManager_SignalManagerDeviceChanged(object sender, DeviceChangedEventArgs e)
		{
			// Only the buttons follow the connection state; the text boxes stay editable either
			// way.
			this.ButtonRead.Enabled = e.IsConnected;
			this.ButtonWrite.Enabled = e.IsConnected;
		}
	}
}

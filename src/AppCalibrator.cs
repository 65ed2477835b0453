/*
 * Reads or writes twelve calibration coefficients from a modal dialog over one IoManager that the
 * dialog creates and keeps. A button click validates input, sets Mode, hands the values and EEPROM
 * flag to IoManager and calls IoStart. The answer arrives in IoDataReceived, which uses the same
 * Mode to fill the boxes or report the write status. IoCancelled reports errors and clears
 * IsRunning. Measurement start, stop and failure events lock and unlock the controls through
 * SetLocked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FENTEDOR
{
	/// <summary>
	/// Dialog that reads or writes the calibration matrix and bias vector through its own
	/// IoManager. The twelve boxes follow the controller's order M00 M01 M02 bias0 M10 M11 M12
	/// bias1 M20 M21 M22 bias2. Both buttons stay disabled until a DeviceChanged event reports a
	/// connection, and they are disabled again during a measurement run.
	/// </summary>
	public class AppCalibrator : Form
	{
		/// <summary>
		/// Blocks a second read or write while one is pending. Only the click handlers set it, and
		/// only IoCancelled and OnClosed clear it.
		/// </summary>
		private bool IsRunning;

		/// <summary>
		/// Box i sits in row i / 4 and column i % 4; column 3 holds the row's bias, so the array
		/// matches the order that HID applies as C[4r]*x + C[4r+1]*y + C[4r+2]*z + C[4r+3].
		/// </summary>
		private TextBox[] TbValues;
		private CheckBox ChbWrite;

		private Button ButtonRead;
		private Button ButtonWrite;

		private IoManager IoManager;
		/// <summary>
		/// Shared by the click handlers and IoDataReceived: each click sets it before IoStart so
		/// the reply is read the right way.
		/// </summary>
		private WorkingMode Mode;



		public AppCalibrator()
		{
			IsRunning = false;

			GroupBox GroupBoxMatrix = new GroupBox();
			GroupBox GroupBoxBias = new GroupBox();
			TbValues = new TextBox[12];

			ChbWrite = new CheckBox();
			Label LabelWrite = new Label();
			ButtonRead = new Button();
			ButtonWrite = new Button();

			Button CancelButton = new Button();
			// IoManager_IoDataReceived does not handle GetPID, so any data that arrives before the
			// first read or write changes nothing.
			Mode = WorkingMode.GetPID;


			// Both handlers are attached once for the dialog's lifetime, and every read and write
			// reuses this one IoManager.
			this.IoManager = new IoManager();
			this.IoManager.IoDataReceived += new IoDataReceivedEventHandler(IoManager_IoDataReceived);
			this.IoManager.IoCancelled += new IoCancelledEventHandler(IoManager_IoCancelled);


			GroupBoxMatrix.ForeColor = AppMainForm.AppBlue;
			GroupBoxMatrix.Text = AppStrings.CalibrationBoxMatrixText;
			GroupBoxMatrix.Size = new Size(388, 103);
			GroupBoxMatrix.Location = new Point(12, 12);

			GroupBoxBias.ForeColor = AppMainForm.AppBlue;
			GroupBoxBias.Text = AppStrings.CalibrationBoxBiasText;
			GroupBoxBias.Size = new Size(144, 103);
			// The bias box starts 8 px to the right of the matrix box, so the three bias boxes
			// line up with the matrix rows.
			GroupBoxBias.Location = new Point(GroupBoxMatrix.Right + 8, 12);

			for (int i = 0; i < TbValues.Length; i++)
			{
				// Every fourth value is the row's bias; the other three are the row's matrix terms.
				int row = i / 4;
				int column = i % 4;

				TbValues[i] = new TextBox();
				TbValues[i].Text = "";
				TbValues[i].AutoSize = false;
				TbValues[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				TbValues[i].BackColor = System.Drawing.SystemColors.Window;
				TbValues[i].BorderStyle = BorderStyle.FixedSingle;
				TbValues[i].Size = new System.Drawing.Size(120, 20);

				if (column < 3)
				{
					// For example, i = 5 gives row 1 and column 1, which places the box at (12 +
					// 124, 26 + 22) = (136, 48) in the matrix group.
					TbValues[i].Location = new Point(12 + 124 * column, 26 + 22 * row);
					GroupBoxMatrix.Controls.Add(TbValues[i]);
				}
				else
				{
					// For example, i = 7 gives row 1 and column 3, which places the box at (12,
					// 48) in the bias group.
					TbValues[i].Location = new Point(12, 26 + 22 * row);
					GroupBoxBias.Controls.Add(TbValues[i]);
				}
			}

			LabelWrite.Text = AppStrings.CalibrationBoxLabelWriteText;
			LabelWrite.AutoSize = true;
			LabelWrite.Location = new Point(30, GroupBoxMatrix.Bottom + 14);

			ChbWrite.Checked = false;
			ChbWrite.AutoSize = true;
			ChbWrite.Location = new Point(LabelWrite.Right + 10, GroupBoxMatrix.Bottom + 13);

			ButtonRead.Text = AppStrings.CalibrationBoxButtonReadText;
			ButtonRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			ButtonRead.Enabled = false;
			ButtonRead.Size = new Size(126, 24);
			ButtonRead.Location = new Point(16, GroupBoxMatrix.Bottom + 36);
			ButtonRead.Click += new EventHandler(ButtonRead_Click);

			ButtonWrite.Text = AppStrings.CalibrationBoxButtonWriteText;
			ButtonWrite.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			ButtonWrite.Enabled = false;
			ButtonWrite.Size = new Size(126, 24);
			ButtonWrite.Location = new Point(ButtonRead.Right + 8, GroupBoxMatrix.Bottom + 36);
			ButtonWrite.Click += new EventHandler(ButtonWrite_Click);

			// Despite its name this button closes the dialog with DialogResult.OK, and
			// AcceptButton makes Enter press it as well.
			CancelButton.Text = "OK";
			CancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			CancelButton.TabIndex = 0;
			CancelButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			CancelButton.Size = new Size(64, 24);
			CancelButton.Location = new Point(GroupBoxBias.Right - 64, GroupBoxMatrix.Bottom + 36);


			this.Text = AppStrings.CalibrationBoxText;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.AcceptButton = CancelButton;
			this.Size = new Size(590, 216);


			// During a run the boxes become read-only and both buttons are disabled; stop and
			// failure undo both.
			EventManager.SignalManagerMeasurementStart += new System.EventHandler(EventManager_SignalManagerMeasurementStart);
			EventManager.SignalManagerMeasurementStop += new System.EventHandler(EventManager_SignalManagerMeasurementStop);
			EventManager.SignalManagerMeasurementFail += new System.EventHandler(EventManager_SignalManagerMeasurementFail);
			EventManager.SignalManagerDeviceChanged += new DeviceChangedEventHandler(EventManager_SignalManagerDeviceChanged);


			this.Controls.Add(GroupBoxMatrix);
			this.Controls.Add(GroupBoxBias);
			this.Controls.Add(ChbWrite);
			this.Controls.Add(LabelWrite);
			this.Controls.Add(ButtonRead);
			this.Controls.Add(ButtonWrite);
			this.Controls.Add(CancelButton);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Clearing these on close lets the dialog start idle when it is opened again, with no
			// EEPROM write selected.
			this.IsRunning = false;
			this.ChbWrite.Checked = false;
		}



		private void IoManager_IoDataReceived(object sender, IoDataReceivedEventArgs e)
		{
			switch (this.Mode)
			{
				case WorkingMode.GetCalibration:
				{
					for (int i = 0; i < TbValues.Length; i++)
					{
						// Width 15 and a fixed eight-digit mantissa: a value of 2 becomes "
						// 2.00000000e+00", which Convert.ToSingle reads back in the same culture.
						this.TbValues[i].Text = $"{e.Packet.VectorData[i],15:0.00000000e+00}";
					}
					break;
				}
				case WorkingMode.SetCalibration:
				{
					// Status 0 means the controller accepted the write; any other value shows the
					// failure box with the hand icon.
					if (e.Packet.Status == 0)
					{
						MessageBox.Show(AppStrings.CalibrationBoxWriteOkText, AppStrings.CalibrationBoxText, MessageBoxButtons.OK, MessageBoxIcon.None);
					}
					else
					{
						MessageBox.Show(AppStrings.CalibrationBoxWriteFailText, AppStrings.CalibrationBoxText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					break;
				}
			}
		}

		private void IoManager_IoCancelled(object sender, IoCancelledEventArgs e)
		{
			// A null Error ends quietly. In both cases IsRunning is cleared so the buttons respond
			// again.
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message, AppMainForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			this.IsRunning = false;
		}

		private void ButtonRead_Click(object sender, EventArgs e)
		{
			// Clicks that arrive while a run is pending are ignored.
			if(this.IsRunning) return;
			this.IsRunning = true;

			this.Mode = WorkingMode.GetCalibration;
			// The mode has to reach IoManager before IoStart so the request is built as a
			// calibration read.
			this.IoManager.SetIoWorkingMode(this.Mode);
			this.IoManager.IoStart();
		}

		private void ButtonWrite_Click(object sender, EventArgs e)
		{
			if(this.IsRunning) return;

			// All twelve values are parsed before any state changes, so one bad field leaves the
			// mode and IoManager untouched. Parsing uses the current culture.
			float[] vectorCalibration = new float[12];
			try
			{
				for (int i = 0; i < vectorCalibration.Length; i++)
				{
					vectorCalibration[i] = Convert.ToSingle(this.TbValues[i].Text);
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, AppStrings.CalibrationBoxText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Read once so the confirmation prompt and IoManager see the same value.
			bool isWriteEEPROM = this.ChbWrite.Checked;
			// The && means the warning appears only when the box is checked, and anything but OK
			// returns before any state changes.
			if (isWriteEEPROM && MessageBox.Show(AppStrings.CalibrationBoxEepromText, AppStrings.CalibrationBoxText, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
			{
				return;
			}

			// The mode, coefficients and EEPROM flag must be set on IoManager before IoStart.
			this.Mode = WorkingMode.SetCalibration;
			this.IoManager.SetIoWorkingMode(this.Mode);
			this.IoManager.VectorCalibration = vectorCalibration;
			this.IoManager.IsWriteEEPROM = isWriteEEPROM;
			// Set only after parsing and confirmation succeed, so a rejected write leaves the
			// dialog free for another try.
			this.IsRunning = true;
			this.IoManager.IoStart();
		}

		private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
		{
			SetLocked(true);
		}

		private void EventManager_SignalManagerMeasurementStop(object sender, EventArgs e)
		{
			SetLocked(false);
		}

		private void EventManager_SignalManagerMeasurementFail(object sender, EventArgs e)
		{
			SetLocked(false);
		}

		/// <summary>
		/// Locking makes the boxes read-only rather than disabled, so the values stay readable
		/// during a run.
		/// </summary>
		private void SetLocked(bool isLocked)
		{
			for (int i = 0; i < TbValues.Length; i++)
			{
				this.TbValues[i].ReadOnly = isLocked;
			}
			this.ButtonRead.Enabled = !isLocked;
			this.ButtonWrite.Enabled = !isLocked;
		}

		/// <summary>
		/// Both buttons follow the connection state directly, enabled when IsConnected is true and
		/// disabled when it is false.
		/// </summary>
		private void EventManager_SignalManagerDeviceChanged(object sender, DeviceChangedEventArgs e)
		{
			this.ButtonRead.Enabled = e.IsConnected;
			this.ButtonWrite.Enabled = e.IsConnected;
		}
	}
}

/*
 * Runs the measurement side. It polls the device once a second, starts and cancels acquisition on
 * EventManager requests, and keeps six channels of readings in arrays that first grow and then
 * slide. Each received packet is republished as a SignalPacket through MeasurementData. When
 * saving is on, the packet also goes into DataBuffer, which WriteData flushes when full and
 * IoManager_IoCancelled flushes when the run ends. Device polling pauses from start until the
 * IoManager reports the run over. Opening a saved file parses it back into the same six columns.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FENTEDOR
{
	public class AppSignalManager
	{
		/// <summary>
		/// When true, each received packet is also queued in DataBuffer for writing.
		/// </summary>
		private bool IsSave;
		/// <summary>
		/// The last connection state the timer saw. DeviceChanged fires only when a poll differs
		/// from it, so the first poll that finds a device raises the event.
		/// </summary>
		private bool IsDeviceConnected;

		/// <summary>
		/// Next free slot in DataBuffer, which is also the count of packets waiting to be written.
		/// </summary>
		private int WriteCounter;
		/// <summary>
		/// The length the channel arrays will have after the next packet. It starts at 1 and stops
		/// growing at MaxDataLength + 1, after which the arrays slide.
		/// </summary>
		private int CurrentLength;
		private int MaxDataLength;
		/// <summary>
		/// Number of packets gathered before a write; it also sizes each DataBuffer allocated after
		/// a flush or at start.
		/// </summary>
		private int BufferLength;

		/// <summary>
		/// Oldest reading first. Each packet replaces these arrays with new ones instead of editing
		/// them, so a SignalPacket already published keeps the arrays it was given.
		/// </summary>
		private double[] DataX;
		private double[] DataY;
		private double[] DataZ;
		private double[] DataB;
		private double[] DataTa;
		private double[] DataTs;

		private DataPacket[] DataBuffer;
		private IoManager IoManager;
		private Timer TimerDevice;


		public event EventHandler MeasurementStart;
		public event EventHandler MeasurementStop;
		public event EventHandler MeasurementFail;
		public event EventHandler MeasurementSave;
		public event MeasurementDataEventHandler MeasurementData;
		public event FileOpenEventHandler FileOpen;
		public event DeviceChangedEventHandler DeviceChanged;



		public AppSignalManager()
		{
			this.IsSave = true;
			this.IsDeviceConnected = false;

			this.WriteCounter = 0;
			this.CurrentLength = 1;
			this.MaxDataLength = 1800;
			this.BufferLength = 10;

			this.DataX = new double[1];
			this.DataY = new double[1];
			this.DataZ = new double[1];
			this.DataB = new double[1];
			this.DataTa = new double[1];
			this.DataTs = new double[1];

			this.DataBuffer = new DataPacket[this.BufferLength];


			this.IoManager = new IoManager();
			this.IoManager.IoDataReceived += new IoDataReceivedEventHandler(IoManager_IoDataReceived);
			this.IoManager.IoCancelled += new IoCancelledEventHandler(IoManager_IoCancelled);


			// A WinForms timer, so polls run on the UI thread.
			this.TimerDevice = new Timer();
			this.TimerDevice.Interval = 1000; // ms
			this.TimerDevice.Tick += new EventHandler(TimerDevice_Tick);
			this.TimerDevice.Start();


			EventManager.MainMenuFileClick += new System.EventHandler(EventManager_MainMenuFileClick);
			EventManager.PanelControlStartStopClick += new StartStopClickEventHandler(EventManager_PanelControlStartStopClick);
			EventManager.PanelControlModeChanged += new ModeChangedEventHandler(EventManager_PanelControlModeChanged);
			EventManager.PanelControlAcquisitionChanged += new AcquisitionChangedEventHandler(EventManager_PanelControlAcquisitionChanged);
			EventManager.PanelControlSamplingChanged += new SamplingChangedEventHandler(EventManager_PanelControlSamplingChanged);
			EventManager.PanelControlMagnitudeChanged += new MagnitudeChangedEventHandler(EventManager_PanelControlMagnitudeChanged);
			EventManager.PanelControlSavePointsChanged += new SavePointsChangedEventHandler(EventManager_PanelControlSavePointsChanged);
			EventManager.PanelControlSaveChanged += new SaveChangedEventHandler(EventManager_PanelControlSaveChanged);
		}



		private void OnMeasurementStart()
		{
			// Each raiser checks for subscribers first, since invoking a null event delegate
			// throws.
			if (MeasurementStart != null)
				MeasurementStart(this, new EventArgs());
		}

		private void OnMeasurementStop()
		{
			if(MeasurementStop != null)
				MeasurementStop(this, new EventArgs());
		}

		private void OnMeasurementFail()
		{
			if(MeasurementFail != null)
				MeasurementFail(this, new EventArgs());
		}

		private void OnMeasurementSave()
		{
			if(MeasurementSave != null)
				MeasurementSave(this, new EventArgs());
		}

		private void OnMeasurementData(MeasurementDataEventArgs e)
		{
			if(MeasurementData != null)
				MeasurementData(this, e);
		}

		private void OnFileOpen(FileOpenEventArgs e)
		{
			if(FileOpen != null)
				FileOpen(this, e);
		}

		private void OnDeviceChanged(DeviceChangedEventArgs e)
		{
			if(DeviceChanged != null)
				DeviceChanged(this, e);
		}



		private void TimerDevice_Tick(object sender, EventArgs e)
		{
			// Only a change of state is reported, so a device seen connected on ten ticks in a row
			// raises DeviceChanged once.
			var isDeviceConnected = this.IoManager.CheckDeviceStatus();
			if (isDeviceConnected != this.IsDeviceConnected)
			{
				this.IsDeviceConnected = isDeviceConnected;
				OnDeviceChanged(new DeviceChangedEventArgs(this.IsDeviceConnected));
			}
		}

		private void IoManager_IoDataReceived(object sender, IoDataReceivedEventArgs e)
		{
			// Growing phase: with CurrentLength n, the arrays are rebuilt at length n, the n-1 old
			// values are copied, and the packet goes last. On the first packet after a start n is
			// 1, so the copy loop runs zero times and the arrays the start handler nulled are
			// never read.
			if (this.CurrentLength <= this.MaxDataLength)
			{
				double[] dataX = new double[this.CurrentLength];
				double[] dataY = new double[this.CurrentLength];
				double[] dataZ = new double[this.CurrentLength];
				double[] dataB = new double[this.CurrentLength];
				double[] dataTs = new double[this.CurrentLength];
				double[] dataTa = new double[this.CurrentLength];

				for (int i = 0; i < dataX.Length-1; i++)
				{
					dataX[i]  = this.DataX[i];
					dataY[i]  = this.DataY[i];
					dataZ[i]  = this.DataZ[i];
					dataB[i]  = this.DataB[i];
					dataTs[i] = this.DataTs[i];
					dataTa[i] = this.DataTa[i];
				}

				// VectorData indices 0 to 5 map to X, Y, Z, B, Ts and Ta, the same column order
				// WriteData writes and the file parser reads back.
				dataX[this.CurrentLength-1]  = e.Packet.VectorData[0];
				dataY[this.CurrentLength-1]  = e.Packet.VectorData[1];
				dataZ[this.CurrentLength-1]  = e.Packet.VectorData[2];
				dataB[this.CurrentLength-1]  = e.Packet.VectorData[3];
				dataTs[this.CurrentLength-1] = e.Packet.VectorData[4];
				dataTa[this.CurrentLength-1] = e.Packet.VectorData[5];

				this.DataX = dataX;
				this.DataY = dataY;
				this.DataZ = dataZ;
				this.DataB = dataB;
				this.DataTs = dataTs;
				this.DataTa = dataTa;

				this.CurrentLength++;
			}
			else
			{
				// Sliding phase: new arrays of MaxDataLength take the old elements shifted down by
				// one, dropping the oldest. With 1800, packets 1 to 1800 grow the arrays and
				// packet 1801 drops the first reading.
				double[] dataX = new double[this.MaxDataLength];
				double[] dataY = new double[this.MaxDataLength];
				double[] dataZ = new double[this.MaxDataLength];
				double[] dataB = new double[this.MaxDataLength];
				double[] dataTs = new double[this.MaxDataLength];
				double[] dataTa = new double[this.MaxDataLength];

				for (int i = 0; i < dataX.Length-1; i++)
				{
					dataX[i]  = this.DataX[i+1];
					dataY[i]  = this.DataY[i+1];
					dataZ[i]  = this.DataZ[i+1];
					dataB[i]  = this.DataB[i+1];
					dataTs[i] = this.DataTs[i+1];
					dataTa[i] = this.DataTa[i+1];
				}

				dataX[this.MaxDataLength-1]  = e.Packet.VectorData[0];
				dataY[this.MaxDataLength-1]  = e.Packet.VectorData[1];
				dataZ[this.MaxDataLength-1]  = e.Packet.VectorData[2];
				dataB[this.MaxDataLength-1]  = e.Packet.VectorData[3];
				dataTs[this.MaxDataLength-1] = e.Packet.VectorData[4];
				dataTa[this.MaxDataLength-1] = e.Packet.VectorData[5];

				this.DataX = dataX;
				this.DataY = dataY;
				this.DataZ = dataZ;
				this.DataB = dataB;
				this.DataTs = dataTs;
				this.DataTa = dataTa;
			}

			// MaxLength is the window size, not the current array length, so during the growing
			// phase the arrays are shorter than it.
			SignalPacket Packet = new SignalPacket(this.MaxDataLength, this.DataX, this.DataY, this.DataZ, this.DataB, this.DataTs, this.DataTa, e.Packet.UtcDT);
			OnMeasurementData(new MeasurementDataEventArgs(Packet));

			if (this.IsSave)
			{
				// The raw packet is stored, so files keep every reading after the window has slid
				// past it.
				this.DataBuffer[this.WriteCounter++] = e.Packet;

				// With BufferLength 10, packets fill slots 0 to 9; the tenth makes WriteCounter 10
				// and all ten are written in one call.
				if (this.WriteCounter == this.BufferLength)
				{
					bool isWritten = WriteData(this.DataBuffer);
					this.WriteCounter = 0;
					this.DataBuffer = new DataPacket[this.BufferLength];
					if (isWritten)
						OnMeasurementSave();
				}
			}
		}

		private void IoManager_IoCancelled(object sender, IoCancelledEventArgs e)
		{
			// Packets still in the save buffer when the run ends are written too, so a stop, a
			// single reading or a failure loses none of them.
			if (this.WriteCounter > 0)
			{
				DataPacket[] dataBuffer = this.DataBuffer;
				// Trimming to WriteCounter drops the empty slots, since WriteData reads the last
				// element's FileName. Three pending packets give a three-element array.
				Array.Resize(ref dataBuffer, this.WriteCounter);
				this.WriteCounter = 0;
				if (WriteData(dataBuffer))
					OnMeasurementSave();
			}
			// An error raises MeasurementFail and a plain cancel raises MeasurementStop. If
			// neither is set, no stop or fail event is raised and only the timer restarts.
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message, AppMainForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				OnMeasurementFail();
			}
			else if (e.Cancelled)
			{
				OnMeasurementStop();
			}
			this.TimerDevice.Start();
		}



		private void EventManager_MainMenuFileClick(object sender, System.EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;

			if(mi != null)
			{
				// Only the item named miFileOpen is handled; any other sender is ignored.
				if(mi.Name == "miFileOpen")
				{
					OpenFileDialog OpenFileDialog1 = new OpenFileDialog();

					OpenFileDialog1.InitialDirectory = AppMainForm.SavePath;
					OpenFileDialog1.Filter = "Text Files (*.txt)|*.txt";

					if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
					{
						try
						{
							// The file is read twice: once to count lines so the six arrays can be
							// sized, then again to parse them.
							int lineCount = 0;
							using (StreamReader sr = new StreamReader(File.Open(OpenFileDialog1.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
							{
								while (sr.ReadLine() != null)
									lineCount++;
							}

							double[] X = new double[lineCount];
							double[] Y = new double[lineCount];
							double[] Z = new double[lineCount];
							double[] I = new double[lineCount];
							double[] Ts = new double[lineCount];
							double[] Ta = new double[lineCount];

							using (StreamReader sr = new StreamReader(File.Open(OpenFileDialog1.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
							{
								for (int i = 0; i < lineCount; i++)
								{
									var s = sr.ReadLine();

									// The fixed offsets follow WriteData's format: four
									// 14-character fields at 0, 15, 30 and 45, and two
									// 12-character fields at 60 and 73. The timestamp column is
									// not read. A short line or an unparsable value throws, and
									// the catch shows one error for the whole file.
									X[i]  = Convert.ToDouble(s.Substring(0,  14));
									Y[i]  = Convert.ToDouble(s.Substring(15, 14));
									Z[i]  = Convert.ToDouble(s.Substring(30, 14));
									I[i]  = Convert.ToDouble(s.Substring(45, 14));
									Ts[i] = Convert.ToDouble(s.Substring(60, 12));
									Ta[i] = Convert.ToDouble(s.Substring(73, 12));
								}
							}

							// Because stored timestamps are not parsed, the time used is the
							// moment of opening and MaxLength is the line count. An empty file
							// yields zero-length arrays.
							SignalPacket Packet = new SignalPacket(lineCount, X, Y, Z, I, Ts, Ta, DateTime.UtcNow);
							OnMeasurementData(new MeasurementDataEventArgs(Packet));
							OnFileOpen(new FileOpenEventArgs(OpenFileDialog1.FileName));
						}
						catch(Exception)
						{
							MessageBox.Show(AppStrings.MenuStripFileOpenErrorText, AppMainForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
				}
			}
		}

		private void EventManager_PanelControlStartStopClick(object sender, StartStopClickEventArgs e)
		{
			// A start resets the window to its growing phase, allocates a DataBuffer of the
			// current BufferLength and stops polling, then raises MeasurementStart once I/O has
			// started. A stop only calls IoCancel, and the flush and stop event follow in
			// IoManager_IoCancelled.
			if (e.IsStarted)
			{
				this.CurrentLength = 1;
				this.WriteCounter = 0;
				this.DataBuffer = new DataPacket[BufferLength];
				this.DataX = null;
				this.DataY = null;
				this.DataZ = null;
				this.DataB = null;
				this.DataTa = null;
				this.DataTs = null;
				this.TimerDevice.Stop();
				this.IoManager.IoStart();
				OnMeasurementStart();
			}
			else
				this.IoManager.IoCancel();
		}

		private void EventManager_PanelControlModeChanged(object sender, ModeChangedEventArgs e)
		{
			this.IoManager.SetIoWorkingMode(e.Mode);
		}

		private void EventManager_PanelControlAcquisitionChanged(object sender, AcquisitionChangedEventArgs e)
		{
			this.IoManager.SetIoAcquisitionMode(e.Mode);
		}

		private void EventManager_PanelControlSamplingChanged(object sender, SamplingChangedEventArgs e)
		{
			// Sampling index 0 or 1 gives a 2000-sample window; any higher index gives 1800.
			this.MaxDataLength = (e.Index > 1) ? 1800 : 2000;
			this.IoManager.SetIoPointsAndCycles(e.Index);
		}

		private void EventManager_PanelControlMagnitudeChanged(object sender, MagnitudeChangedEventArgs e)
		{
		}

		private void EventManager_PanelControlSavePointsChanged(object sender, SavePointsChangedEventArgs e)
		{
			this.BufferLength = e.Points;
		}

		private void EventManager_PanelControlSaveChanged(object sender, SaveChangedEventArgs e)
		{
			this.IsSave = e.IsSave;
		}



		private bool WriteData(DataPacket[] vDataPacket)
		{
			// An I/O failure shows the save-error message and returns false. The caller still
			// clears the buffer, but raises MeasurementSave only when the packets were written.
			try
			{
				var stringFormat = "{0,14:0.0000000e+00} {1,14:0.0000000e+00} {2,14:0.0000000e+00} {3,14:0.0000000e+00} {4,12:0.00000e+00} {5,12:0.00000e+00} {6,15:dd-MMM-yy HH:mm:ss.ff}";

				for (int i = 0; i < vDataPacket.Length; i++)
				{
					// Every packet's folder is created, since a batch can span two months;
					// CreateDirectory does nothing for a folder that exists.
					Directory.CreateDirectory(vDataPacket[i].DirectoryPath);
				}

				// если буффер 10 элементов, то на одних UTC+0 а на других UTC+1 например.
				if (vDataPacket[0].FileName != vDataPacket[vDataPacket.Length - 1].FileName)
				{
					// index is the first packet whose FileName differs from the one before.
					// Earlier packets go to the first packet's file and the rest to the last
					// packet's file, so ten packets split seven and three give index 7.
					int index = 0;
					for (int i = 0; i < vDataPacket.Length - 1; i++)
					{
						if (vDataPacket[i].FileName != vDataPacket[i + 1].FileName)
						{
							index = i + 1;
							break;
						}
					}

					using (StreamWriter Writer1 = new StreamWriter(File.Open(vDataPacket[0].FileName, FileMode.Append, FileAccess.Write)))
					{
						for (int i = 0; i < index; i++)
						{
							Writer1.WriteLine(stringFormat,
											vDataPacket[i].VectorData[0],
											vDataPacket[i].VectorData[1],
											vDataPacket[i].VectorData[2],
											vDataPacket[i].VectorData[3],
											vDataPacket[i].VectorData[4],
											vDataPacket[i].VectorData[5],
											vDataPacket[i].UtcDT);
						}
					}

					using (StreamWriter Writer2 = new StreamWriter(File.Open(vDataPacket[vDataPacket.Length - 1].FileName, FileMode.Append, FileAccess.Write)))
					{
						for (int i = index; i < vDataPacket.Length; i++)
						{
							Writer2.WriteLine(stringFormat,
											vDataPacket[i].VectorData[0],
											vDataPacket[i].VectorData[1],
											vDataPacket[i].VectorData[2],
											vDataPacket[i].VectorData[3],
											vDataPacket[i].VectorData[4],
											vDataPacket[i].VectorData[5],
											vDataPacket[i].UtcDT);
						}
					}

					return true;
				}

				// The whole batch shares one file and is appended in a single open.
				using (StreamWriter Writer = new StreamWriter(File.Open(vDataPacket[0].FileName, FileMode.Append, FileAccess.Write)))
				{
					for (int i = 0; i < vDataPacket.Length; i++)
					{
						Writer.WriteLine(stringFormat,
										 vDataPacket[i].VectorData[0],
										 vDataPacket[i].VectorData[1],
										 vDataPacket[i].VectorData[2],
										 vDataPacket[i].VectorData[3],
										 vDataPacket[i].VectorData[4],
										 vDataPacket[i].VectorData[5],
										 vDataPacket[i].UtcDT);
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show(AppStrings.SignalManagerSaveErrorText, AppMainForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			return true;
		}
	}
}

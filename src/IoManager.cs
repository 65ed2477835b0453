using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

namespace FENTEDOR
{
	/// <summary>
	/// Класс описывает объект-обработчик запросов к контроллеру магнитометра.
	/// </summary>
	public class IoManager
	{
		public IoManager()
		{
			IsRunning = false;
			IsWriteEEPROM = false;
			IoPoints = 19;
			IoCycles = 1;
			workingMode = WorkingMode.Normal;
			acquisitionMode = AcquisitionMode.Continuous;
			backWorker = new BackgroundWorker();
			waitHandle = new AutoResetEvent(false);
			// The three elements map to parameter numbers 32, 33 and 34 in SetPID.
			VectorPID = new float[] { 40.0f, 10.0f, 3e-3f };
			// These defaults form three rows of three matrix terms plus one offset each: an
			// identity matrix with zero offsets, in the order GetCalibration reads them.
			VectorCalibration = new float[] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f };
			backWorker.WorkerReportsProgress = true;
			backWorker.WorkerSupportsCancellation = true;
			backWorker.DoWork += new DoWorkEventHandler(backWorker_DoWork);
			backWorker.ProgressChanged += new ProgressChangedEventHandler(backWorker_ProgressChanged);
			backWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backWorker_RunWorkerCompleted);
		}
		
		// **************************************************
		// Свойства, определяемые извне.
		// **************************************************
		/// <summary>
		/// Свойство устанавливает режим записи параметров в память контроллера магнитометра.
		/// </summary>
		/// <value>true, если параметры необходимо записать в память контроллера; false - в противном случае.</value>
		public bool IsWriteEEPROM
		{
			private get { return isWriteEEPROM; }
			set { isWriteEEPROM = value; }
		}
		/// <summary>
		/// Свойство устанавливает параметры ПИД регуляторов магнитометра.
		/// </summary>
		public float[] VectorPID
		{
			private get { return vPID; }
			set { vPID = value; }
		}
		/// <summary>
		/// Свойство устанавливает параметры калибровки магнитометра.
		/// </summary>
		public float[] VectorCalibration
		{
			private get { return vCalibration; }
			set { vCalibration = value; }
		}
		
		// **************************************************
		// Методы, определяемые извне.
		// **************************************************
		
		/// <summary>
		/// Событие возникает при получении данных из USB порта.
		/// </summary>
		public event IoDataReceivedEventHandler IoDataReceived;
		/// <summary>
		/// Событие возникает при завершении процесса получения данных из USB порта.
		/// </summary>
		public event IoCancelledEventHandler IoCancelled;
		
		/// <summary>
		/// Метод запускает процесс получения данных из USB порта.
		/// </summary>
		public void IoStart()
		{
			// A start request made while the worker is busy is ignored. Current modes are read
			// only when the new run begins.
			if (!backWorker.IsBusy)
			{
				IsRunning = true;
				backWorker.RunWorkerAsync();
			}
		}
		/// <summary>
		/// Метод останавливает процесс получения данных из USB порта.
		/// </summary>
		public void IoCancel()
		{
			// Cancellation is cooperative. It is seen between cycles of an averaging read, or at
			// the top of the acquisition loop.
			backWorker.CancelAsync();
		}
		/// <summary>
		/// Метод устанавливает режим обработки запросов.
		/// </summary>
		/// <param name="mode">Режим обработки запросов.</param>
		public void SetIoWorkingMode(WorkingMode mode)
		{
			workingMode = mode;
		}
		/// <summary>
		/// Метод устанавливает режим накопления данных.
		/// </summary>
		/// <param name="mode">Режим накопления данных.</param>
		public void SetIoAcquisitionMode(AcquisitionMode mode)
		{
			acquisitionMode = mode;
		}
		/// <summary>
		/// Метод устанавливает парамеры сглаживания данных в режимах нормального измерения, калибровки, измерения смещения.
		/// </summary>
		/// <param name="index">Парамеры сглаживания данных.</param>
		public void SetIoPointsAndCycles(int index)
		{
			// Indices outside 0 to 9 leave the current settings unchanged. Example: index 7 asks
			// the device for 99 points per read and averages 4 reads on the host.
			lock (IoSettingsLock)
			{
				switch (index)
				{
					case 0: IoPoints = 1; IoCycles = 1; break;
					case 1: IoPoints = 3; IoCycles = 1; break;
					case 2: IoPoints = 9; IoCycles = 1; break;
					case 3: IoPoints = 19; IoCycles = 1; break;
					case 4: IoPoints = 39; IoCycles = 1; break;
					case 5: IoPoints = 99; IoCycles = 1; break;
					// From index 6 on, the point count stays at 99 and only the host cycle count
					// grows.
					case 6: IoPoints = 99; IoCycles = 2; break;
					case 7: IoPoints = 99; IoCycles = 4; break;
					case 8: IoPoints = 99; IoCycles = 6; break;
					case 9: IoPoints = 99; IoCycles = 12; break;
					default: return;
				}
			}
		}
		/// <summary>
		/// Метод возвращает текущее состояние контроллера магнитометра.
		/// </summary>
		/// <returns>true, если контроллер магнитометра используется для получения данных; false, если контроллер не используется для получения данных.</returns>
		public bool CheckDeviceStatus()
		{
			// While the worker is running, the device is held open by it, so the flag is reported
			// without probing the device.
			if (IsRunning == true)
			{
				return true;
			}
			return HID.CheckHidDevice(VID, PID);
		}
		
		/// <summary>
		/// Константы, описывающие код контроллера магнитометра.
		/// </summary>
		private const ushort VID = (ushort)0x10c4;
		private const ushort PID = (ushort)0x8c1d;
		/// <summary>
		/// Константы, описывающие длину пакета при работе с порта. 
		/// </summary>
		private const uint BYTES_TO_WRITE = 9;
		/// <summary>
		/// Replies are 33 bytes: a report byte followed by 32 data bytes, which is room for eight
		/// floats.
		/// </summary>
		private const uint BYTES_TO_READ = 33;
		/// <summary>
		/// Константы, описывающие тип пакета при работе с портом. 
		/// </summary>
		private const byte HID_OUT_REPORT = 1;
		/// <summary>
		/// Константа, описывающая подтверждение записи в EEPROM. 
		/// </summary>
		private const byte EEPROM_WRITE_CONST = 0x55;
		/// <summary>
		/// Константы, описывающие режимы работы с контроллером магнитометра. 
		/// </summary>
		private const byte NORMAL_REQUEST = 0x00;
		private const byte CALIBRATION_REQUEST = 0x01;
		private const byte OFFSET_REQUEST = 0x02;
		private const byte SET_PID_REQUEST = 0x03;
		private const byte GET_PID_REQUEST = 0x04;
		private const byte SET_CALIBRATION_REQUEST = 0x05;
		private const byte GET_CALIBRATION_REQUEST = 0x06;
		private const byte DEVICE_NUMBER_REQUEST = 0x07;
		private const byte AUTHENTICATION_REQUEST = 0xFF;
		/// <summary>
		/// Переменная булева типа, описывающая запись параметров ПИД регуляторов и калибровки в память контроллера. 
		/// </summary>
		private bool isWriteEEPROM;
		/// <summary>
		/// Переменная перечисления AcquisitionMode типа, описывающая режим получения данных.
		/// </summary>
		private AcquisitionMode acquisitionMode;
		/// <summary>
		/// Переменная перечисления WorkingMode типа, описывающая состояние контроллера магнитометра для обработки запроса.
		/// </summary>
		private WorkingMode workingMode;
		/// <summary>
		/// Объект AutoResetEvent типа, описывающий асинхронную обработку запросов к контроллеру магнитометра.
		/// </summary>
		private AutoResetEvent waitHandle;
		/// <summary>
		/// Объект BackgroundWorker типа, описывающий запросы к контроллеру магнитометра.
		/// </summary>
		private BackgroundWorker backWorker;
		/// <summary>
		/// Переменная byte типа, описывающая количество отсчетов при сглаживании значений в режиме нормального измерения.
		/// </summary>
		private byte IoPoints;
		/// <summary>
		/// Переменная int типа, описывающая количество повторений цикла сглаживания значений в режиме нормального измерения.
		/// </summary>
		private int IoCycles;
		/// <summary>
		/// Guards IoPoints and IoCycles, which the interface thread sets and the worker reads as a pair.
		/// </summary>
		private readonly object IoSettingsLock = new object();
		/// <summary>
		/// Переменная булева типа, описывающая состоянии процесса запросов к контроллеру магнитометра.
		/// </summary>
		private bool IsRunning;
		/// <summary>
		/// Переменная float[] типа, описывающая параметры ПИД регуляторов магнитометра.
		/// </summary>
		private float[] vPID;
		/// <summary>
		/// Переменная float[] типа, описывающая параметры калибровки магнитометра.
		/// </summary>
		private float[] vCalibration;
		
		// **************************************************
		// Методы, обрабатывающие события.
		// **************************************************

		/// <summary>
		/// Метод обрабатывает событие OnIoDataReceived(IoDataReceivedEventArgs).
		/// </summary>
		private void OnIoDataReceived(IoDataReceivedEventArgs e)
		{
			// Производит уведомление подписчиков о получении пакета даннных.
			if (IoDataReceived != null)
			{
				IoDataReceived(this, e);
			}
		}
		/// <summary>
		/// Метод обрабатывает событие OnIoCancelled(IoCancelledEventArgs).
		/// </summary>
		private void OnIoCancelled(IoCancelledEventArgs e)
		{
			// Производит уведомление подписчиков завершения запроса к контроллеру магнитометра.
			if (IoCancelled != null)
			{
				IoCancelled(this, e);
			}
		}
		
		// **************************************************
		// Методы, работающие с контроллером магнитометра.
		// **************************************************
		
		/// <summary>
		/// Метод передает данные в режиме нормального измерения.
		/// </summary>
		private DataPacket DataTransferNormal(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				byte tempIoPoints;
				int tempIoCycles;
				lock (IoSettingsLock)
				{
					tempIoPoints = IoPoints;
					tempIoCycles = IoCycles;
				}
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = NORMAL_REQUEST;
				// The point count travels as a single byte. Every value SetIoPointsAndCycles sets
				// is 99 or less.
				bufferOUT[2] = (byte)tempIoPoints;	// Задает скорость обмена и линию.
				
				// Выполняет peричитавание в течение заданного количества циклов.
				double[] localMean = new double[6];
				// tempIoCycles is at least 1 for every value SetIoPointsAndCycles can set, so the
				// division below never divides by zero.
				for (int i = 0; i < tempIoCycles; i++)
				{
					STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
					STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
					// Only the read status is checked, and a failed read ends the whole run
					// through the exception.
					if (STATUS != 0)
					{
						throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
					}
					// Конвертирует байты в числа и аккумулирует данные в формате float по каждой координате:
					localMean[00] += BitConverter.ToSingle(bufferIN, 1); // x1
					localMean[01] += BitConverter.ToSingle(bufferIN, 5); // y1
					localMean[02] += BitConverter.ToSingle(bufferIN, 9); // z1
					localMean[03] += BitConverter.ToSingle(bufferIN, 13); // x2
					localMean[04] += BitConverter.ToSingle(bufferIN, 17); // y2
					localMean[05] += BitConverter.ToSingle(bufferIN, 21); // z2
					// Проверяет, требуется ли прекратить выполнение перечитывания.
					if (backWorker.CancellationPending == true)
					{
						// Cancellation mid-average returns null instead of a partial mean.
						// ReportProgress then passes null, no IoDataReceived event fires, and the
						// handle is still released.
						return null;
					}
				}
				
				// Вычисляет среднее.
				double[] vData = new double[6];
				for (int i = 0; i < vData.Length; i++)
				{
					// This is the host-side mean over cycles; the device is asked for IoPoints
					// samples on every request. Example: 4 cycles reading 100, 102, 98 and 100
					// give 400 / 4 = 100.
					vData[i] = localMean[i] / tempIoCycles;
				}
				// Если обнаружены аномалии, производит корректировку.
				if (Double.IsInfinity(vData[0]) == true || Double.IsNaN(vData[0]) == true)
				{
					vData[0] = 0.0;
				}
				if (Double.IsInfinity(vData[1]) == true || Double.IsNaN(vData[1]) == true)
				{
					vData[1] = 0.0;
				}
				if (Double.IsInfinity(vData[2]) == true || Double.IsNaN(vData[2]) == true)
				{
					vData[2] = 0.0;
				}
				if (Double.IsInfinity(vData[3]) == true || Double.IsNaN(vData[3]) == true)
				{
					vData[3] = 0.0;
				}
				if (Double.IsInfinity(vData[4]) == true || Double.IsNaN(vData[4]) == true)
				{
					vData[4] = 0.0;
				}
				if (Double.IsInfinity(vData[5]) == true || Double.IsNaN(vData[5]) == true)
				{
					vData[5] = 0.0;
				}
				// Если обнаружены выбросы, корректирует до максимально допустимых значений.
				if (vData[0] < -75000.0) vData[0] = -75000.0;
				if (vData[0] > +75000.0) vData[0] = +75000.0;
				if (vData[1] < -75000.0) vData[1] = -75000.0;
				if (vData[1] > +75000.0) vData[1] = +75000.0;
				if (vData[2] < -75000.0) vData[2] = -75000.0;
				if (vData[2] > +75000.0) vData[2] = +75000.0;
				if (vData[3] < -75000.0) vData[3] = -75000.0;
				if (vData[3] > +75000.0) vData[3] = +75000.0;
				if (vData[4] < -40.0) vData[4] = -40.0;
				if (vData[4] > +80.0) vData[4] = +80.0;
				if (vData[5] < -50.0) vData[5] = -50.0;
				if(vData[5] >  +70.0) vData[5] = +70.0;
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(vData);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод передает данные в режиме калибровки.
		/// </summary>
		private DataPacket DataTransferCalibration(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				byte tempIoPoints;
				int tempIoCycles;
				lock (IoSettingsLock)
				{
					tempIoPoints = IoPoints;
					tempIoCycles = IoCycles;
				}
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = CALIBRATION_REQUEST;
				bufferOUT[2] = (byte)tempIoPoints;	// Задает скорость обмена и линию.
				
				// Выполняет peричитавание в течение заданного количества циклов.
				double[] localMean = new double[6];
				for (int i = 0; i < tempIoCycles; i++)
				{
					STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
					STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
					if (STATUS != 0)
					{
						throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
					}
					// Конвертирует байты в числа и аккумулирует данные в формате float по каждой координате:
					localMean[00] += BitConverter.ToSingle(bufferIN, 1); // x1
					localMean[01] += BitConverter.ToSingle(bufferIN, 5); // y1
					localMean[02] += BitConverter.ToSingle(bufferIN, 9); // z1
					localMean[03] += BitConverter.ToSingle(bufferIN, 13); // x2
					localMean[04] += BitConverter.ToSingle(bufferIN, 17); // y2
					localMean[05] += BitConverter.ToSingle(bufferIN, 21); // z2
					// Проверяет, требуется ли прекратить выполнение перечитывания.
					if (backWorker.CancellationPending == true)
					{
						return null;
					}
				}
				
				// Вычисляет среднее.
				double[] vData = new double[6];
				for (int i = 0; i < vData.Length; i++)
				{
					vData[i] = localMean[i] / tempIoCycles;
				}
				// Если обнаружены аномалии, производит корректировку.
				if (Double.IsInfinity(vData[0]) == true || Double.IsNaN(vData[0]) == true)
				{
					vData[0] = 0.0;
				}
				if (Double.IsInfinity(vData[1]) == true || Double.IsNaN(vData[1]) == true)
				{
					vData[1] = 0.0;
				}
				if (Double.IsInfinity(vData[2]) == true || Double.IsNaN(vData[2]) == true)
				{
					vData[2] = 0.0;
				}
				if (Double.IsInfinity(vData[3]) == true || Double.IsNaN(vData[3]) == true)
				{
					vData[3] = 0.0;
				}
				if (Double.IsInfinity(vData[4]) == true || Double.IsNaN(vData[4]) == true)
				{
					vData[4] = 0.0;
				}
				if (Double.IsInfinity(vData[5]) == true || Double.IsNaN(vData[5]) == true)
				{
					vData[5] = 0.0;
				}
				// Если обнаружены выбросы, корректирует до максимально допустимых значений.
				if (vData[0] < -75000.0) vData[0] = -75000.0;
				if (vData[0] > +75000.0) vData[0] = +75000.0;
				if (vData[1] < -75000.0) vData[1] = -75000.0;
				if (vData[1] > +75000.0) vData[1] = +75000.0;
				if (vData[2] < -75000.0) vData[2] = -75000.0;
				if (vData[2] > +75000.0) vData[2] = +75000.0;
				if (vData[3] < -75000.0) vData[3] = -75000.0;
				if (vData[3] > +75000.0) vData[3] = +75000.0;
				if (vData[4] < -40.0) vData[4] = -40.0;
				if (vData[4] > +80.0) vData[4] = +80.0;
				if (vData[5] < -50.0) vData[5] = -50.0;
				if(vData[5] >  +70.0) vData[5] = +70.0;
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(vData);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод передает данные в режиме вывода смещений.
		/// </summary>
		private DataPacket DataTransferOffset(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				byte tempIoPoints;
				int tempIoCycles;
				lock (IoSettingsLock)
				{
					tempIoPoints = IoPoints;
					tempIoCycles = IoCycles;
				}
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = OFFSET_REQUEST;
				bufferOUT[2] = (byte)tempIoPoints;	// Задает скорость обмена и линию.
				
				// Выполняет peричитавание в течение заданного количества циклов.
				double[] localMean = new double[6];
				for (int i = 0; i < tempIoCycles; i++)
				{
					STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
					STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
					if (STATUS != 0)
					{
						throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
					}
					// Конвертирует байты в числа и аккумулирует данные в формате float по каждой координате:
					localMean[00] += (double)BitConverter.ToSingle(bufferIN, 1); // x1
					localMean[01] += (double)BitConverter.ToSingle(bufferIN, 5); // y1
					localMean[02] += (double)BitConverter.ToSingle(bufferIN, 9); // z1
					localMean[03] += (double)BitConverter.ToSingle(bufferIN, 13); // x2
					localMean[04] += (double)BitConverter.ToSingle(bufferIN, 17); // y2
					localMean[05] += (double)BitConverter.ToSingle(bufferIN, 21); // z2
					// Проверяет, требуется ли прекратить выполнение перечитывания.
					if (backWorker.CancellationPending == true)
					{
						return null;
					}
				}
				
				// Вычисляет среднее.
				double[] vData = new double[6];
				for (int i = 0; i < vData.Length; i++)
				{
					vData[i] = localMean[i] / tempIoCycles;
				}
				// Если обнаружены аномалии, производит корректировку.
				if (Double.IsInfinity(vData[0]) == true || Double.IsNaN(vData[0]) == true)
				{
					vData[0] = 0.0;
				}
				if (Double.IsInfinity(vData[1]) == true || Double.IsNaN(vData[1]) == true)
				{
					vData[1] = 0.0;
				}
				if (Double.IsInfinity(vData[2]) == true || Double.IsNaN(vData[2]) == true)
				{
					vData[2] = 0.0;
				}
				if (Double.IsInfinity(vData[3]) == true || Double.IsNaN(vData[3]) == true)
				{
					vData[3] = 0.0;
				}
				if (Double.IsInfinity(vData[4]) == true || Double.IsNaN(vData[4]) == true)
				{
					vData[4] = 0.0;
				}
				if (Double.IsInfinity(vData[5]) == true || Double.IsNaN(vData[5]) == true)
				{
					vData[5] = 0.0;
				}
				// Если обнаружены выбросы, корректирует до максимально допустимых значений.
				if (vData[0] < -75000.0) vData[0] = -75000.0;
				if (vData[0] > +75000.0) vData[0] = +75000.0;
				if (vData[1] < -75000.0) vData[1] = -75000.0;
				if (vData[1] > +75000.0) vData[1] = +75000.0;
				if (vData[2] < -75000.0) vData[2] = -75000.0;
				if (vData[2] > +75000.0) vData[2] = +75000.0;
				if (vData[3] < -75000.0) vData[3] = -75000.0;
				if (vData[3] > +75000.0) vData[3] = +75000.0;
				if (vData[4] < -40.0) vData[4] = -40.0;
				if (vData[4] > +80.0) vData[4] = +80.0;
				if (vData[5] < -50.0) vData[5] = -50.0;
				if(vData[5] >  +70.0) vData[5] = +70.0;
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(vData);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод задает параметры ПИД регуляторов магнитометра.
		/// </summary>
		private DataPacket SetPID(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = SET_PID_REQUEST;
				bufferOUT[3] = 0x00;
				for (int i = 0; i < VectorPID.Length; i++)
				{
					// PID parameters go out one per request, numbered 32, 33 and 34 for the three
					// elements.
					bufferOUT[2] = (byte)(32 + i);	// Задает номер записываемого параметра.
					// Преобразует параметр в последовательность байтов.
					byte[] vBytes = BitConverter.GetBytes(VectorPID[i]);
					bufferOUT[5] = vBytes[0];
					bufferOUT[6] = vBytes[1];
					bufferOUT[7] = vBytes[2];
					bufferOUT[8] = vBytes[3];
					STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
					STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
					if (STATUS != 0)
					{
						throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
					}
				}
				// STATUS is always 0 here because any other value has already thrown. So the
				// packet status is 0 unless the memory-write reply below overwrites bufferIN[1].
				bufferIN[1] = (byte)STATUS;
				if (IsWriteEEPROM == true)
				{
					// The memory-write request is one-shot. The flag is cleared before the
					// request, so each store must be asked for again.
					IsWriteEEPROM = false;
					bufferOUT[0] = HID_OUT_REPORT;
					bufferOUT[1] = SET_PID_REQUEST;
					// This request reuses the parameter number and value bytes left from the last
					// loop pass. Only byte 3 changes, to 0x55.
					bufferOUT[3] = EEPROM_WRITE_CONST;
					STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
					STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
					if (STATUS != 0)
					{
						throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
					}
				}
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(bufferIN[1]);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод возвращает параметры ПИД регуляторов магнитометра.
		/// </summary>
		private DataPacket GetPID(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				double[] vData = new double[3];
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = GET_PID_REQUEST;
				STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
				STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
				if (STATUS != 0)
				{
					throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
				}
				// Конвертирует байты в числа.
				vData[0] = BitConverter.ToSingle(bufferIN, 1); // P
				vData[1] = BitConverter.ToSingle(bufferIN, 5); // I
				vData[2] = BitConverter.ToSingle(bufferIN, 9); // D
				// Если обнаружены аномалии, производит корректировку.
				for (int i = 0; i < vData.Length; i++)
				{
					if (Double.IsInfinity(vData[i]) == true || Double.IsNaN(vData[i]) == true)
					{
						vData[i] = 0.0;
					}
				}
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(vData);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод задает параметры калибровки магнитометра.
		/// </summary>
		private DataPacket SetCalibration(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = SET_CALIBRATION_REQUEST;
				bufferOUT[3] = 0x00;
				for (int i = 0; i < VectorCalibration.Length; i++)
				{
					// Calibration parameters are numbered 48 to 59 for the twelve elements, in the
					// same row order that GetCalibration returns.
					bufferOUT[2] = (byte)(48 + i);	// Задает номер записываемого параметра.
					// Преобразует параметр в последовательность байтов.
					byte[] vBytes = BitConverter.GetBytes(VectorCalibration[i]);
					bufferOUT[5] = vBytes[0];
					bufferOUT[6] = vBytes[1];
					bufferOUT[7] = vBytes[2];
					bufferOUT[8] = vBytes[3];
					STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
					STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
					if (STATUS != 0)
					{
						throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
					}
				}
				// As in SetPID, this is 0 unless the memory-write reply replaces bufferIN[1].
				bufferIN[1] = (byte)STATUS;
				if (IsWriteEEPROM == true)
				{
					IsWriteEEPROM = false;
					bufferOUT[0] = HID_OUT_REPORT;
					bufferOUT[1] = SET_CALIBRATION_REQUEST;
					bufferOUT[3] = EEPROM_WRITE_CONST;
					STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
					STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
					if (STATUS != 0)
					{
						throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
					}
				}
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(bufferIN[1]);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод возвращает параметры калибровки магнитометра.
		/// </summary>
		private DataPacket GetCalibration(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				double[] vData = new double[12];
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = GET_CALIBRATION_REQUEST;
				// Calibration is read in two pages. Page 1 fills 8 floats from bytes 1 to 32 of
				// the 33-byte reply, and page 2 fills the remaining 4.
				bufferOUT[2] = 0x01;
				STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
				STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
				if (STATUS != 0)
				{
					throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
				}
				// Конвертирует байты в числа.
				vData[00] = BitConverter.ToSingle(bufferIN, 1); // M00
				vData[01] = BitConverter.ToSingle(bufferIN, 5); // M01
				vData[02] = BitConverter.ToSingle(bufferIN, 9); // M02
				vData[03] = BitConverter.ToSingle(bufferIN, 13); // [0]
				vData[04] = BitConverter.ToSingle(bufferIN, 17); // M10
				vData[05] = BitConverter.ToSingle(bufferIN, 21); // M11
				vData[06] = BitConverter.ToSingle(bufferIN, 25); // M12
				vData[07] = BitConverter.ToSingle(bufferIN, 29); // [1]
				// Only byte 2 changes for the second request; the rest of bufferOUT is reused as
				// it stands.
				bufferOUT[2] = 0x02;
				STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
				STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
				if (STATUS != 0)
				{
					throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
				}
				vData[8] = BitConverter.ToSingle(bufferIN, 1); // M20
				vData[9] = BitConverter.ToSingle(bufferIN, 5); // M21
				vData[10] = BitConverter.ToSingle(bufferIN, 9); // M22
				vData[11] = BitConverter.ToSingle(bufferIN, 13); // [2]
				// Если обнаружены аномалии, производит корректировку.
				for (int i = 0; i < vData.Length; i++)
				{
					if (Double.IsInfinity(vData[i]) == true || Double.IsNaN(vData[i]) == true)
					{
						vData[i] = 0.0;
					}
				}
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(vData);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод возвращает номер контроллера.
		/// </summary>
		private DataPacket GetDeviceNumber(IntPtr hidHandle)
		{
			try
			{
				int STATUS = 0;
				UInt32 bytesWritten = 0;
				UInt32 bytesRead = 0;
				byte[] bufferIN = new byte[BYTES_TO_READ];
				byte[] bufferOUT = new byte[BYTES_TO_WRITE];
				
				bufferOUT[0] = HID_OUT_REPORT;
				bufferOUT[1] = DEVICE_NUMBER_REQUEST;
				STATUS = HID.WriteHidDevice(hidHandle, bufferOUT, BYTES_TO_WRITE, ref bytesWritten);
				STATUS = HID.ReadHidDevice(hidHandle, bufferIN, BYTES_TO_READ, ref bytesRead);
				if (STATUS != 0)
				{
					throw new HID_StatusException(AppStrings.IoManagerUsbErrorText);
				}
				// Конвертирует байты в число.
				UInt64 uInt64Value;
				// The number is assembled little-endian from bytes 1 to 8. Example: byte 1 = 0x01,
				// byte 2 = 0x02 and the rest zero give 0x0201 = 513.
				uInt64Value = (UInt64)bufferIN[1] + ((UInt64)bufferIN[2] << 8) + ((UInt64)bufferIN[3] << 16) + ((UInt64)bufferIN[4] << 24) + ((UInt64)bufferIN[5] << 32) + ((UInt64)bufferIN[6] << 40) + ((UInt64)bufferIN[7] << 48) + ((UInt64)bufferIN[8] << 56);
				// Создает и возвращает новый объект data, содержащий полученные данные.
				return new DataPacket(uInt64Value);
			}
			catch
			{ 
				throw;
			}
		}
		/// <summary>
		/// Метод производит процедуру аутентификации при подключении контроллера.
		/// </summary>
		private void GetAuthentication(IntPtr hidHandle)
		{
		}
		
		// **************************************************
		// Методы, рестриктивно используемые.
		// **************************************************
		
		/// <summary>
		/// Метод обрабатывает событие BackgroundWorker.DoWork.
		/// </summary>
		private void backWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			int STATUS = 0;
			IntPtr hidHandle = IntPtr.Zero;
			// Устанавливает культуру по умолчанию.
			Application.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			// Подключает контроллер магнитометра.
			try
			{
				// Any nonzero status from the open is turned into an exception. BackgroundWorker
				// hands that exception to RunWorkerCompleted as e.Error.
				STATUS = HID.OpenHidDevice(ref hidHandle, VID, PID);
				if (STATUS != 0)
				{
					// Некорректно подключен контролллер магнитометра.
					throw new HID_StatusException(AppStrings.IoManagerDeviceErrorText);
				}
			
				// Выполняет обмен с контроллером.
				switch (workingMode)
				{
					case WorkingMode.Normal: // Текущее считывание.
						do
						{
							// Проверяет, требуется ли прекратить получения данных.
							if (backWorker.CancellationPending == true)
							{
								e.Cancel = true;
								break;
							}
							// Получает данные и уведомляет клиентов.
							backWorker.ReportProgress(0, DataTransferNormal(hidHandle));
							// The worker blocks here until backWorker_ProgressChanged has run on
							// the interface thread and called Set, so a new read never starts
							// before subscribers have handled the previous packet. Removing this
							// lets reads pile up faster than the interface can consume them.
							waitHandle.WaitOne();
							Thread.Sleep(1);
						}
						while (acquisitionMode != AcquisitionMode.Single);
						// Cancel is set on every exit path, so RunWorkerCompleted reports
						// Cancelled as true even after a normal finish. Only a thrown exception is
						// told apart, through Error.
						e.Cancel = true;
						break;
					case WorkingMode.Calibration: // Текущее считывание.
						do
						{
							// Проверяет, требуется ли прекратить получения данных.
							if (backWorker.CancellationPending == true)
							{
								e.Cancel = true;
								break;
							}
							// Получает данные и уведомляет клиентов.
							backWorker.ReportProgress(0, DataTransferCalibration(hidHandle));
							waitHandle.WaitOne();
							Thread.Sleep(1);
						}
						while (acquisitionMode != AcquisitionMode.Single);
						e.Cancel = true;
						break;
					case WorkingMode.Offset: // Текущее считывание.
						do
						{
							// Проверяет, требуется ли прекратить получения данных.
							if (backWorker.CancellationPending == true)
							{
								e.Cancel = true;
								break;
							}
							// Получает данные и уведомляет клиентов.
							backWorker.ReportProgress(0, DataTransferOffset(hidHandle));
							waitHandle.WaitOne();
							Thread.Sleep(1);
						}
						while (acquisitionMode != AcquisitionMode.Single);
						e.Cancel = true;
						break;
					case WorkingMode.SetPID:
						// Устанавливает ПИД параметры.
						backWorker.ReportProgress(0, SetPID(hidHandle));
						e.Cancel = true;
						break;
					case WorkingMode.GetPID:
						// Возвращает ПИД параметры.
						backWorker.ReportProgress(0, GetPID(hidHandle));
						e.Cancel = true;
						break;
					case WorkingMode.SetCalibration:
						// Устанавливает параметры калибровки.
						backWorker.ReportProgress(0, SetCalibration(hidHandle));
						e.Cancel = true;
						break;
					case WorkingMode.GetCalibration:
						// Возвращает параметры калибровки.
						backWorker.ReportProgress(0, GetCalibration(hidHandle));
						e.Cancel = true;
						break;
					case WorkingMode.DeviceID:
						// Возвращает номер контроллера.
						backWorker.ReportProgress(0, GetDeviceNumber(hidHandle));
						e.Cancel = true;
						break;
					case WorkingMode.Authentication:
						// Производит аутентификацию.
						GetAuthentication(hidHandle);
						e.Cancel = true;
						break;
				}
			}
			finally
			{
				// Освобождает контроллер магнитометра.
				HID.CloseHidDevice(hidHandle);
			}
		}
		/// <summary>
		/// Метод обрабатывает событие BackgroundWorker.ProgressChanged.
		/// </summary>
		private void backWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Уведомляет клиентов о получении данных.
			DataPacket data = e.UserState as DataPacket;
			// Packets are forwarded only when not null. The null from a cancelled read is dropped
			// here.
			if (data != null)
			{
				OnIoDataReceived(new IoDataReceivedEventArgs(data));
			}
			// Set runs for every progress report, including null packets from a cancelled read.
			// Without it the worker would stay blocked in WaitOne for good.
			waitHandle.Set();
		}
		/// <summary>
		/// Метод обрабатывает событие BackgroundWorker.RunWorkerCompleted.
		/// </summary>
		private void backWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The flag is cleared before subscribers are notified, so a handler calling
			// CheckDeviceStatus sees the worker as stopped.
			IsRunning = false;
			// Уведомляет клиентов о завершении получения данных.
			OnIoCancelled(new IoCancelledEventArgs(e.Cancelled, e.Error));
		}
	}
	/// <summary>
	/// Класс описывает объект-аргумент для события IoDataReceivedEvent.
	/// </summary>
	public class IoDataReceivedEventArgs : EventArgs
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="packet">Объект DataPacket типа, описывающий данные, получаемые при измерениях.</param>
		public IoDataReceivedEventArgs(DataPacket packet)
		{
			this.Packet = packet;
		}
		/// <summary>
		/// Поле только для чтения. Объект DataPacket типа.
		/// </summary>
		public readonly DataPacket Packet;
	}
	/// <summary>
	/// Класс описывает объект-аргумент для события IoCancelledEvent.
	/// </summary>
	public class IoCancelledEventArgs : EventArgs
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="cancelled">Переменная bool типа, описывающая состояние процесса.</param>
		/// <param name="error">Переменная Exception типа, описывающая исключение в процессе.</param>
		public IoCancelledEventArgs(bool cancelled, Exception error)
		{
			this.Cancelled = cancelled;
			this.Error = error;
		}
		/// <summary>
		/// Поле только для чтения. Объект bool типа.
		/// </summary>
		public readonly bool Cancelled;
		/// <summary>
		/// Поле только для чтения. Объект Exception типа.
		/// </summary>
		public readonly Exception Error;
	}
	
	/// <summary>
	/// Класс описывает носитель данных, получаемых при измерениях.
	/// </summary>
	public class DataPacket
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="devnumb">Переменная ulong типа, описывающая номер контроллера.</param>
		public DataPacket(ulong devnumb)
		{
			// A device-number packet still carries six zeros, so consumers can index VectorData
			// without a null check.
			this.VectorData = new double[6];
			this.Status = 0;
			this.DeviceNumber = devnumb;
			this.UtcDT = DateTime.UtcNow;
			// The path is built from SavePath, then a year folder, then a month-name folder taken
			// from the UTC time of creation.
			this.DirectoryPath = string.Format(AppMainForm.SavePath + "\\{0:yyyy}\\{1:MMM}\\", UtcDT, UtcDT);
			// The file name is day, month name and year from the same UTC moment, so all packets
			// of one UTC day share one file.
			this.FileName = DirectoryPath + string.Format("{0:ddMMMyyyy}.txt", UtcDT);
		}
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="status">Переменная int типа, описывающая код исключения.</param>
		public DataPacket(int status)
		{
			// A status packet also carries six zeros in VectorData.
			this.VectorData = new double[6];
			this.Status = status;
			this.DeviceNumber = 0;
			this.UtcDT = DateTime.UtcNow;
			this.DirectoryPath = string.Format(AppMainForm.SavePath + "\\{0:yyyy}\\{1:MMM}\\", UtcDT, UtcDT);
			this.FileName = DirectoryPath + string.Format("{0:ddMMMyyyy}.txt", UtcDT);
		}
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="vData">Переменная double[] типа, описывающая данные получаемые при измерениях.</param>
		public DataPacket(double[] vData)
		{
			// The array is stored as given, holding 6, 3 or 12 elements depending on the request
			// that produced it.
			this.VectorData = vData;
			this.Status = 0;
			this.DeviceNumber = 0;
			this.UtcDT = DateTime.UtcNow;
			this.DirectoryPath = string.Format(AppMainForm.SavePath + "\\{0:yyyy}\\{1:MMM}\\", UtcDT, UtcDT);
			this.FileName = DirectoryPath + string.Format("{0:ddMMMyyyy}.txt", UtcDT);
		}
		public readonly int Status;
		public readonly ulong DeviceNumber;
		public readonly double[] VectorData;
		public readonly System.DateTime UtcDT;
		public readonly string DirectoryPath;
		public readonly string FileName;
	}
	/// <summary>
	/// Класс описывает исключение, возникающее при ошибке обмена с контроллером магнитометра.
	/// </summary>
	public class HID_StatusException : Exception
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="message">Переменная string типа, описывающая сообщение об ошибке.</param>
		public HID_StatusException(string message) : base(message)
		{
		}
	}
}

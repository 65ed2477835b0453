// Stand-in for the magnetometer controller on USB and its HID driver, which these machines don't
// have. The device is plugged in while the environment variable MG_DEVICE_READINGS names a file
// that exists. Each line of that file holds x, y, z, |B|, Ts and Ta; a measurement request answers
// the next line. PID and calibration coefficients are kept in memory for the life of the process.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace FENTEDOR
{
	public static class HID
	{
		private static readonly object Sync = new object();
		private static readonly float[] VectorPID = new float[3];
		private static readonly float[] VectorCalibration = { 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f };
		private const ulong DeviceNumber = 0x4D47000100020003;
		private static int NextLine;

		// The request last written by this thread; each IoManager writes and reads on its own worker.
		[ThreadStatic]
		private static byte[] Request;

		public static bool CheckHidDevice(ushort vid, ushort pid)
		{
			string path = Environment.GetEnvironmentVariable("MG_DEVICE_READINGS");
			return !string.IsNullOrEmpty(path) && File.Exists(path);
		}

		public static int OpenHidDevice(ref IntPtr handle, ushort vid, ushort pid)
		{
			if (!CheckHidDevice(vid, pid))
			{
				return 1;
			}
			handle = new IntPtr(1);
			return 0;
		}

		public static int CloseHidDevice(IntPtr handle)
		{
			return 0;
		}

		public static int WriteHidDevice(IntPtr handle, byte[] buffer, uint count, ref uint written)
		{
			Request = new byte[count];
			Array.Copy(buffer, Request, count);
			written = count;
			return 0;
		}

		public static int ReadHidDevice(IntPtr handle, byte[] buffer, uint count, ref uint read)
		{
			byte code = Request[1];
			if (code <= 0x02)
			{
				// The controller averages the requested number of points, 50 ms each, plus one.
				Thread.Sleep((Request[2] + 1) * 50);
			}
			if (!CheckHidDevice(0, 0))
			{
				return 1;
			}
			Array.Clear(buffer, 0, (int)count);
			buffer[0] = Request[0];
			lock (Sync)
			{
				switch (code)
				{
					case 0x00:
					case 0x01:
					case 0x02:
						float[] values = NextReading();
						if (code == 0x00)
						{
							float x = values[0], y = values[1], z = values[2];
							for (int r = 0; r < 3; r++)
							{
								values[r] = VectorCalibration[4 * r] * x + VectorCalibration[4 * r + 1] * y + VectorCalibration[4 * r + 2] * z + VectorCalibration[4 * r + 3];
							}
						}
						PutFloats(buffer, values, 0, 6);
						break;
					case 0x03:
						Store(VectorPID, Request[2] - 32);
						break;
					case 0x04:
						PutFloats(buffer, VectorPID, 0, 3);
						break;
					case 0x05:
						Store(VectorCalibration, Request[2] - 48);
						break;
					case 0x06:
						if (Request[2] == 1)
							PutFloats(buffer, VectorCalibration, 0, 8);
						else
							PutFloats(buffer, VectorCalibration, 8, 4);
						break;
					case 0x07:
						BitConverter.GetBytes(DeviceNumber).CopyTo(buffer, 1);
						break;
				}
			}
			read = count;
			return 0;
		}

		// A set request with 0x55 at byte 3 only commits to EEPROM, answering status 0 at byte 1.
		private static void Store(float[] vector, int index)
		{
			if (Request[3] != 0x55)
			{
				vector[index] = BitConverter.ToSingle(Request, 5);
			}
		}

		private static void PutFloats(byte[] buffer, float[] values, int first, int length)
		{
			for (int i = 0; i < length; i++)
			{
				BitConverter.GetBytes(values[first + i]).CopyTo(buffer, 1 + 4 * i);
			}
		}

		// The six numbers of the next line; anything after the sixth, such as a saved file's time, is ignored.
		private static float[] NextReading()
		{
			string[] lines = File.ReadAllLines(Environment.GetEnvironmentVariable("MG_DEVICE_READINGS"));
			string[] fields = lines[NextLine++ % lines.Length].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float[] values = new float[6];
			for (int i = 0; i < 6; i++)
			{
				values[i] = float.Parse(fields[i], CultureInfo.InvariantCulture);
			}
			return values;
		}
	}
}

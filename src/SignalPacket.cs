/*
 * Carries data from the signal manager to its listeners. SignalPacket holds six channel arrays, a
 * window length and a UTC time, and derives a save path from that time; three small EventArgs
 * types wrap a packet, a file path and a connection flag.
 */
using System;

namespace FENTEDOR
{
	public class SignalPacket
	{
		public readonly int MaxLength;
		public readonly double[] DataX;
		public readonly double[] DataY;
		public readonly double[] DataZ;
		public readonly double[] DataB;
		public readonly double[] DataTs;
		public readonly double[] DataTa;
		public readonly DateTime UtcDT;
		public readonly string DirectoryPath;
		public readonly string FileName;

		public SignalPacket(int maxLength, double[] dataX, double[] dataY, double[] dataZ, double[] dataB, double[] dataTs, double[] dataTa, DateTime utcDT)
		{
			this.MaxLength = maxLength;
			this.DataX = dataX;
			this.DataY = dataY;
			this.DataZ = dataZ;
			this.DataB = dataB;
			this.DataTs = dataTs;
			this.DataTa = dataTa;
			this.UtcDT = utcDT;
			// Folders are per year and abbreviated month name, files per day, all from the UTC
			// time, so packets from one UTC day share a file.
			this.DirectoryPath = $@"D:\MG_Data\{utcDT:yyyy}\{utcDT:MMM}\";
			this.FileName = DirectoryPath + $"{utcDT:ddMMMyyyy}.txt";
		}
	}

	public class MeasurementDataEventArgs : EventArgs
	{
		public readonly SignalPacket Packet;
		public MeasurementDataEventArgs(SignalPacket packet) : base()
		{
			this.Packet = packet;
		}
	}

	public class FileOpenEventArgs : EventArgs
	{
		public readonly string Path;
		public FileOpenEventArgs(string path) : base()
		{
			this.Path = path;
		}
	}

	public class DeviceChangedEventArgs : EventArgs
	{
		public readonly bool IsConnected;
		public DeviceChangedEventArgs(bool isConnected) : base()
		{
			this.IsConnected = isConnected;
		}
	}
}

/*
 * Event-argument classes, each carrying one fixed snapshot of a user choice: start/stop state,
 * working or acquisition mode, a sampling or magnitude list index, per-channel visibility, a
 * save-point count, or the save flag. Every value is a public readonly field set once in the
 * constructor, so a handler can read it but cannot change what other subscribers of the same event
 * see.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace FENTEDOR
{
    public class StartStopClickEventArgs : EventArgs
    {
        public readonly bool IsStarted;
        public StartStopClickEventArgs(bool isStarted)
        {
            IsStarted = isStarted;
        }
    }

    public class ModeChangedEventArgs : EventArgs
    {
        public readonly WorkingMode Mode;
        public ModeChangedEventArgs(WorkingMode mode)
        {
            Mode = mode;
        }
    }

    public class AcquisitionChangedEventArgs : EventArgs
    {
        public readonly AcquisitionMode Mode;
        public AcquisitionChangedEventArgs(AcquisitionMode mode)
        {
            Mode = mode;
        }
    }

    public class SamplingChangedEventArgs : EventArgs
    {
        public readonly int Index;
        /// <summary>
        /// Index passes through unchanged as a list position; PanelTemperature maps values above 1
        /// to 1800 points and 0 or 1 to 2000.
        /// </summary>
        public SamplingChangedEventArgs(int index)
        {
            Index = index;
        }
    }

    public class MagnitudeChangedEventArgs : EventArgs
    {
        public readonly int Index;
        public MagnitudeChangedEventArgs(int index)
        {
            Index = index;
        }
    }

    public class VisibilityChangedEventArgs : EventArgs
    {
        public readonly bool IsVisibleX;
        public readonly bool IsVisibleY;
        public readonly bool IsVisibleZ;
        public readonly bool IsVisibleB;
        public readonly bool IsVisibleTs;
        public readonly bool IsVisibleTa;
        /// <summary>
        /// There is one flag per plotted channel, in the same order as DataIndices;
        /// PanelTemperature reads only the Ts and Ta flags.
        /// </summary>
        public VisibilityChangedEventArgs(bool isVisibleX, bool isVisibleY, bool isVisibleZ, bool isVisibleB, bool isVisibleTs, bool isVisibleTa)
        {
            IsVisibleX = isVisibleX;
            IsVisibleY = isVisibleY;
            IsVisibleZ = isVisibleZ;
            IsVisibleB = isVisibleB;
            IsVisibleTs = isVisibleTs;
            IsVisibleTa = isVisibleTa;
        }
    }

    public class SavePointsChangedEventArgs : EventArgs
    {
        public readonly int Points;
        public SavePointsChangedEventArgs(int points)
        {
            Points = points;
        }
    }

    public class SaveChangedEventArgs : EventArgs
    {
        public readonly bool IsSave;
        public SaveChangedEventArgs(bool isSave)
        {
            IsSave = isSave;
        }
    }
}

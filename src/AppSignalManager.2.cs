/*
 * Shared enumerations and event delegate types. They define the device's working and acquisition
 * modes, the index order of the save-point list and of the six data channels, and one delegate per
 * event-argument class so that each handler receives its specific arguments. Nothing here holds
 * state or runs logic.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace FENTEDOR
{
    // 
    // Device enumerations
    //
    public enum WorkingMode
    {
        /// <summary>
        /// Explicit values fix each member's integer, so a cast such as (WorkingMode)3 yields
        /// SetPID regardless of declaration order.
        /// </summary>
        Normal = 0,
        Calibration = 1,
        Offset = 2,
        SetPID = 3,
        GetPID = 4,
        SetCalibration = 5,
        GetCalibration = 6,
        DeviceID = 7,
        Authentication = 8
    }

    public enum AcquisitionMode
    {
        Continuous = 0,
        Single = 1
    }

    //
    // Panel enumerations
    //
    /// <summary>
    /// Indices of the save-points list "1", "10", "100", "1000".
    /// </summary>
    public enum SavePoints
    {
        Pts1 = 0,
        Pts10 = 1,
        Pts100 = 2,
        Pts1000 = 3
    }

    /// <summary>
    /// Order of the six value rows and visibility check boxes.
    /// </summary>
    public enum DataIndices
    {
        /// <summary>
        /// X through Ta follow the field order of VisibilityChangedEventArgs.
        /// </summary>
        X = 0,
        Y = 1,
        Z = 2,
        B = 3,
        Ts = 4,
        Ta = 5
    }

    //
    // Delegates
    //
    public delegate void StartStopClickEventHandler(object sender, StartStopClickEventArgs e);
    public delegate void ModeChangedEventHandler(object sender, ModeChangedEventArgs e);
    public delegate void AcquisitionChangedEventHandler(object sender, AcquisitionChangedEventArgs e);
    public delegate void SamplingChangedEventHandler(object sender, SamplingChangedEventArgs e);
    public delegate void MagnitudeChangedEventHandler(object sender, MagnitudeChangedEventArgs e);
    public delegate void VisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);
    public delegate void SavePointsChangedEventHandler(object sender, SavePointsChangedEventArgs e);
    public delegate void SaveChangedEventHandler(object sender, SaveChangedEventArgs e);

    public delegate void IoDataReceivedEventHandler(object sender, IoDataReceivedEventArgs e);
    public delegate void IoCancelledEventHandler(object sender, IoCancelledEventArgs e);
    public delegate void DeviceChangedEventHandler(object sender, DeviceChangedEventArgs e);
    public delegate void MeasurementDataEventHandler(object sender, MeasurementDataEventArgs e);
    public delegate void FileOpenEventHandler(object sender, FileOpenEventArgs e);
}

/*
 * Acts as a static relay between UI and measurement components and the rest of the program. Each
 * component is handed over through a write-only property, whose setter subscribes private
 * forwarding methods to that component's events; nothing is stored, so the component cannot be
 * read back. When a component raises an event, its forwarder raises the matching public static
 * event with the same sender and arguments, so consumers can subscribe here without a reference to
 * the component. Consumers may subscribe before or after a component is assigned, because the
 * static events exist independently of the wiring.
 */
using System;
using System.Windows.Forms;


namespace FENTEDOR
{
	// event manager //

	public static class EventManager
	{
		// events //

		// signal manager
		public static AppSignalManager SignalManager
		{
			// Assigning null throws NullReferenceException at the first subscription. Assigning
			// the same instance again adds a second set of handlers, so each of its events then
			// reaches consumers twice.
			set
			{
				// No setter ever unsubscribes, so these static forwarders stay attached for as
				// long as the source object raises events.
				value.MeasurementStart += SignalManager_MeasurementStart;
				value.MeasurementStop += SignalManager_MeasurementStop;
				value.MeasurementFail += SignalManager_MeasurementFail;
				value.MeasurementSave += SignalManager_MeasurementSave;
				value.MeasurementData += SignalManager_MeasurementData;
				value.DeviceChanged += SignalManager_DeviceChanged;
				value.FileOpen += SignalManager_FileOpen;
			}
		}
		/// <summary>
		/// Each public event below uses the same delegate type as its source event, so arguments
		/// pass through without conversion. Only the last three carry specialized argument types.
		/// </summary>
		public static event EventHandler SignalManagerMeasurementStart;
		public static event EventHandler SignalManagerMeasurementStop;
		public static event EventHandler SignalManagerMeasurementFail;
		public static event EventHandler SignalManagerMeasurementSave;
		public static event MeasurementDataEventHandler SignalManagerMeasurementData;
		public static event DeviceChangedEventHandler SignalManagerDeviceChanged;
		public static event FileOpenEventHandler SignalManagerFileOpen;

		// main window
		public static AppMainForm MainForm
		{
			set
			{
				// Key commands reach consumers with the original KeyEventArgs object, so a
				// subscriber that changes it changes the object the form passed in.
				value.KeyCommand += MainForm_KeyCommand;
			}
		}
		public static event KeyEventHandler MainFormKeyCommand;

		// main menu
		public static AppMenuStrip MainMenu
		{
			set
			{
				// Three menu clicks are relayed, each to the public event of matching name.
				value.FileClick += MainMenu_FileClick;
				value.ToolsClick += MainMenu_ToolsClick;
				value.HelpClick += MainMenu_HelpClick;
			}
		}
		public static event EventHandler MainMenuFileClick;
		public static event EventHandler MainMenuToolsClick;
		public static event EventHandler MainMenuHelpClick;

		// main control panel
		public static PanelControl PanelControl
		{
			set
			{
				// Ten control-panel events are wired here. Each forwarder's name is the source
				// event's name prefixed with PanelControl_.
				value.StartStopClick += PanelControl_StartStopClick;
				value.ModeChanged += PanelControl_ModeChanged;
				value.AcquisitionChanged += PanelControl_AcquisitionChanged;
				value.SamplingChanged += PanelControl_SamplingChanged;
				value.MagnitudeChanged += PanelControl_MagnitudeChanged;
				value.VisibilityChanged += PanelControl_VisibilityChanged;
				value.SavePointsChanged += PanelControl_SavePointsChanged;
				value.SaveChanged += PanelControl_SaveChanged;
				value.OpenClick += PanelControl_OpenClick;
				value.HelpClick += PanelControl_HelpClick;
			}
		}
		/// <summary>
		/// Re-raised control-panel events, so consumers react to user input here rather than on the
		/// panel itself.
		/// </summary>
		public static event StartStopClickEventHandler PanelControlStartStopClick;
		public static event ModeChangedEventHandler PanelControlModeChanged;
		public static event AcquisitionChangedEventHandler PanelControlAcquisitionChanged;
		public static event SamplingChangedEventHandler PanelControlSamplingChanged;
		public static event MagnitudeChangedEventHandler PanelControlMagnitudeChanged;
		public static event VisibilityChangedEventHandler PanelControlVisibilityChanged;
		public static event SavePointsChangedEventHandler PanelControlSavePointsChanged;
		public static event SaveChangedEventHandler PanelControlSaveChanged;
		public static event EventHandler PanelControlOpenClick;
		public static event EventHandler PanelControlHelpClick;

		// graphics panel
		public static PanelGraphics PanelGraphics
		{
			set
			{
			}
		}

		// temperature panel
		public static PanelTemperature PanelTemperature
		{
			set
			{
			}
		}


		// event forwards (signal handlers) //

		// signal manager
		private static void SignalManager_MeasurementStart(object sender, EventArgs e)
		{
			// An event with no subscribers is null, and invoking it would throw
			// NullReferenceException. With this check, a source event fired before anyone
			// subscribes is dropped without error.
			if (EventManager.SignalManagerMeasurementStart != null)
				EventManager.SignalManagerMeasurementStart(sender, e);
		}
		private static void SignalManager_MeasurementStop(object sender, EventArgs e)
		{
			if (EventManager.SignalManagerMeasurementStop != null)
				EventManager.SignalManagerMeasurementStop(sender, e);
		}
		private static void SignalManager_MeasurementFail(object sender, EventArgs e)
		{
			if (EventManager.SignalManagerMeasurementFail != null)
				EventManager.SignalManagerMeasurementFail(sender, e);
		}
		private static void SignalManager_MeasurementSave(object sender, EventArgs e)
		{
			if (EventManager.SignalManagerMeasurementSave != null)
				EventManager.SignalManagerMeasurementSave(sender, e);
		}
		private static void SignalManager_MeasurementData(object sender, MeasurementDataEventArgs e)
		{
			// Measurement data goes out as the same MeasurementDataEventArgs instance, so every
			// subscriber, in subscription order, sees the one object.
			if (EventManager.SignalManagerMeasurementData != null)
				EventManager.SignalManagerMeasurementData(sender, e);
		}
		private static void SignalManager_DeviceChanged(object sender, DeviceChangedEventArgs e)
		{
			if (EventManager.SignalManagerDeviceChanged != null)
				EventManager.SignalManagerDeviceChanged(sender, e);
		}
		private static void SignalManager_FileOpen(object sender, FileOpenEventArgs e)
		{
			if (EventManager.SignalManagerFileOpen != null)
				EventManager.SignalManagerFileOpen(sender, e);
		}

		// main window
		private static void MainForm_KeyCommand(object sender, KeyEventArgs e)
		{
			// The sender stays the main form rather than anything from this class, so subscribers
			// can still tell which component raised the key command.
			if (EventManager.MainFormKeyCommand != null)
				EventManager.MainFormKeyCommand(sender, e);
		}

		// main menu
		private static void MainMenu_FileClick(object sender, EventArgs e)
		{
			if (EventManager.MainMenuFileClick != null)
				EventManager.MainMenuFileClick(sender, e);
		}
		private static void MainMenu_ToolsClick(object sender, EventArgs e)
		{
			if (EventManager.MainMenuToolsClick != null)
				EventManager.MainMenuToolsClick(sender, e);
		}
		private static void MainMenu_HelpClick(object sender, EventArgs e)
		{
			if (EventManager.MainMenuHelpClick != null)
				EventManager.MainMenuHelpClick(sender, e);
		}

		// control panel
		private static void PanelControl_StartStopClick(object sender, StartStopClickEventArgs e)
		{
			// Subscribers run synchronously inside the panel's own event call, so a slow
			// subscriber delays the panel's click handling until it returns.
			if (EventManager.PanelControlStartStopClick != null)
				EventManager.PanelControlStartStopClick(sender, e);
		}
		private static void PanelControl_ModeChanged(object sender, ModeChangedEventArgs e)
		{
			if (EventManager.PanelControlModeChanged != null)
				EventManager.PanelControlModeChanged(sender, e);
		}
		private static void PanelControl_AcquisitionChanged(object sender, AcquisitionChangedEventArgs e)
		{
			if (EventManager.PanelControlAcquisitionChanged != null)
				EventManager.PanelControlAcquisitionChanged(sender, e);
		}
		private static void PanelControl_SamplingChanged(object sender, SamplingChangedEventArgs e)
		{
			if (EventManager.PanelControlSamplingChanged != null)
				EventManager.PanelControlSamplingChanged(sender, e);
		}
		private static void PanelControl_MagnitudeChanged(object sender, MagnitudeChangedEventArgs e)
		{
			if (EventManager.PanelControlMagnitudeChanged != null)
				EventManager.PanelControlMagnitudeChanged(sender, e);
		}
		private static void PanelControl_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{
			if (EventManager.PanelControlVisibilityChanged != null)
				EventManager.PanelControlVisibilityChanged(sender, e);
		}
		private static void PanelControl_SavePointsChanged(object sender, SavePointsChangedEventArgs e)
		{
			if (EventManager.PanelControlSavePointsChanged != null)
				EventManager.PanelControlSavePointsChanged(sender, e);
		}
		private static void PanelControl_SaveChanged(object sender, SaveChangedEventArgs e)
		{
			if (EventManager.PanelControlSaveChanged != null)
				EventManager.PanelControlSaveChanged(sender, e);
		}
		private static void PanelControl_OpenClick(object sender, EventArgs e)
		{
			if (EventManager.PanelControlOpenClick != null)
				EventManager.PanelControlOpenClick(sender, e);
		}
		private static void PanelControl_HelpClick(object sender, EventArgs e)
		{
			// Follows the same pattern as every forwarder above: check for subscribers, then
			// invoke with the original sender and arguments.
			if (EventManager.PanelControlHelpClick != null)
				EventManager.PanelControlHelpClick(sender, e);
		}
	}
}

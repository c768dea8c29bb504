using System;
using DM32SDKBase;
using IDMGaugeLib;
using rCloud.Model;
using rCloud.Displayable;
using rCloud.TestClasses;

namespace rCloud
{
	/// <summary>
	/// Request a refresh of the tests state.
	/// If there are any tests to be loaded then they should be loaded.
	/// </summary>
	public class LoadOfflineTestsMessage : GalaSoft.MvvmLight.Messaging.MessageBase
	{
        public LoadOfflineTestsMessage() { }
    }
    /// <summary>
    /// Gauge simulation state changed.
    /// </summary>
    public class GaugeSimulateStateMessage : GalaSoft.MvvmLight.Messaging.MessageBase
	{
		public bool Simulating { get; set; }
		public SimulatedDM32Gauge Gauge { get; set; }

        /// <summary>
        /// Unlike the connection message, nothing ties the gauge to the state here, so a Simulating
        /// message may still have a null Gauge.
        /// </summary>
        public GaugeSimulateStateMessage(bool simulating, SimulatedDM32Gauge gauge = null)
		{
			Simulating = simulating;
			Gauge = gauge;
		}
    }
    /// <summary>
    /// Rx gauge status changed messages.
    /// </summary>
    public class GaugeConnectionStateChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public DM32ClientConnectionState ConnectionState { get; set; }
        public IDMGauge Gauge { get; set; }

        public GaugeConnectionStateChangedMessage(DM32ClientConnectionState connectionState, IDMGauge gauge = null)
        {
            // Reconnecting and Connected must name the gauge they refer to; any other state may
            // carry a null gauge. The check runs before any property is set, so no half-built
            // message escapes.
            if ((connectionState == DM32ClientConnectionState.Reconnecting || connectionState == DM32ClientConnectionState.Connected) && gauge == null)
            {
                throw new ArgumentException("Must supply gauge parameter if connectionState is Reconnecting or Connected.");
            }

            ConnectionState = connectionState;
            Gauge = gauge;
        }

        public override string ToString()
        {
            // show null for Gauge if we don't have an instance
            String GaugeSN = Gauge != null ? Gauge.SerialNumber : "(null)";

            // Doubled braces are literal braces in String.Format, giving for example
            // "{ConnectionState:Connected, Gauge:<serial>}", or "Gauge:(null)" when there is no
            // gauge.
            return String.Format("{{ConnectionState:{0}, Gauge:{1}}}", this.ConnectionState, GaugeSN);
        }
    }
    /// <summary>
    /// Send if the DM32 is ready or the Mobile Gauge is ready 
    /// </summary>
	public class AutoTestReadyMessage : GalaSoft.MvvmLight.Messaging.MessageBase
	{
		/// <summary>
		/// Private setter: readiness is fixed when the message is built.
		/// </summary>
		public bool IsReady { get; private set; }

        public AutoTestReadyMessage(bool ready)
		{
			IsReady = ready;
		}
	}
    /// <summary>
    /// Online status changed. Send messages using this when <see cref="GlobalDataAccess.NetworkHelper.IsOnline"/>
    /// changes.
    /// </summary>
    public class OnlineStatusMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public bool IsOnline { get; set; }

        public OnlineStatusMessage(bool online)
        {
            IsOnline = online;
        }
    }
    /// <summary>
    /// Announce updates to the Favorite Addresses collection.
    /// </summary>
    public class UserSettingsAddressesUpdatedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
	{
        public SavedDataChangeType ChangeType { get; set; }

        public UserSettingsAddressesUpdatedMessage(SavedDataChangeType changeType)
		{
            ChangeType = changeType;
		}
    }

    public class SavedDoorFansChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public DisplayableDoorFan DoorFan { get; private set; }
        public SavedDataChangeType ChangeType { get; set; }

        /// <summary>
        /// Leaves DoorFan null and ChangeType at its default. DoorFan has a private setter, so this
        /// form can never carry a fan.
        /// </summary>
        public SavedDoorFansChangedMessage() { }

        public SavedDoorFansChangedMessage(DisplayableDoorFan changedFan, SavedDataChangeType changeType)
        {
            DoorFan = changedFan;

            ChangeType = changeType;
        }
    }

    /// <summary>
    /// Announce that the selected range has changed. ONLY send this message
    /// from the SelectedRange class.
    /// </summary>
    public class SelectedRangeChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public SelectedRangeChangedMessage() { }
    }

    /// <summary>
    /// Announce that the AutoTest template has changed. This probably means a new auto test
    /// or a random new auto test was selected by the user. Updates the display of the
    /// template on PageAutoTestDefine.
    /// </summary>
    public class AutoTestTemplateChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public RcloudTestTemplate Template { get; set; }

        public AutoTestTemplateChangedMessage(RcloudTestTemplate template)
        {
            Template = template;
        }
    }

    public class UpdatePasswordMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public string Password { get; set; }

        public UpdatePasswordMessage(string password)
        {
            Password = password;
        }
    }

    /// <summary>
    /// Tells StatusViewModels and UserViewModels that the
    /// user has transitioned between forms of login, for
    /// example, once Azure is able to log in as a user we
    /// should update views.
    /// </summary>
    public class LoginStatusMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
            public string LoginStatusText { get; set; }

            public LoginStatusMessage(string loginStatus)
            {
                LoginStatusText = loginStatus;
            }
    }

    /// <summary>
    /// The contents of the MyDoorFans global collection have changed
    /// (i.e. the user has picked a new set of fans to use).
    /// </summary>
    public class MyDoorFansCollectionChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public MyDoorFansCollectionChangedMessage() { }
    }

    /// <summary>
    /// Carries no data; the message type alone is the signal.
    /// </summary>
    public class FoundLocationsCollectionChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public FoundLocationsCollectionChangedMessage() { }
    }

    /// <summary>
    /// Sent to request that the active page display an in-app notification.
    /// </summary>
    public class InAppNotificationMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        /// <summary>
        /// Get-only, so text and timeout are fixed once a constructor has run.
        /// </summary>
        public string MessageText { get; }
        public TimeSpan Timeout { get; }

        public InAppNotificationMessage(string message, TimeSpan timeout)
        {
            MessageText = message;
            Timeout = timeout;
        }

        /// <summary>
        /// Passes the sender to MessageBase so recipients can read it from Sender.
        /// </summary>
        public InAppNotificationMessage(object sender, string message, TimeSpan timeout) : base(sender)
        {
            MessageText = message;
            Timeout = timeout;
        }

        /// <summary>
        /// Also sets MessageBase.Target, which recipients can check to see who the message is meant
        /// for.
        /// </summary>
        public InAppNotificationMessage(object sender, object target, string message, TimeSpan timeout) : base(sender, target)
        {
            MessageText = message;
            Timeout = timeout;
        }
    }

}

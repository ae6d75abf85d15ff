/*
 * Models one device identified by a 32-bit MAC address and derives its model from fixed prefix
 * bits of that address. A BeaconInformation object created at construction and an optional
 * BeaconConfig both forward their change events through OnChangedHandler to this object's own
 * ChangedEvent, as do the setters and state updates here. Pending user actions are kept as a
 * bitmask, and the lowest-numbered pending action is reported. Static helpers compare a firmware
 * version against per-model thresholds, some chosen by the Setup.Element2Supported flag, and build
 * display IDs and colon-separated MAC strings. Every constructor runs InitBeacon, so Information
 * is never null on a constructed instance.
 */
using System;

namespace TaldaLia.Device
{
    public class Beacon
    {
        #region Constants

        /// <summary>
        /// Pulse thresholds returned by GetRequiredOutdatedFirmware, which CheckOutdated compares a
        /// device version against.
        /// </summary>
        public const int PulseConfigurationRequiredMajorVersion = 4;
        public const int PulseConfigurationRequiredMinorVersion = 20;
        public const int PulseConfigurationRequiredBuildVersion = 1111;

        public const int ElementConfigurationRequiredMajorVersion = 1;
        public const int ElementConfigurationRequiredMinorVersion = 0;
        public const int ElementConfigurationRequiredBuildVersion = 805;

        public const int Element2ConfigurationRequiredMajorVersion = 2;
        public const int Element2ConfigurationRequiredMinorVersion = 0;
        public const int Element2ConfigurationRequiredBuildVersion = 0;

        /// <summary>
        /// The golden-device test checks only major and minor, so there is no build constant here.
        /// </summary>
        public const int GoldenDeviceFunctionTestRequiredMajorVersion = 3;
        public const int GoldenDeviceFunctionTestRequiredMinorVersion = 0;

        public const int PulseFunctionTestRequiredMajorVersion = 4;
        public const int PulseFunctionTestRequiredMinorVersion = 20;
        public const int PulseFunctionTestRequiredBuildVersion = 1111;

        public const int ElementFunctionTestRequiredMajorVersion = 1;
        public const int ElementFunctionTestRequiredMinorVersion = 0;
        public const int ElementFunctionTestRequiredBuildVersion = 805;

        public const int Element2FunctionTestRequiredMajorVersion = 2;
        public const int Element2FunctionTestRequiredMinorVersion = 0;
        public const int Element2FunctionTestRequiredBuildVersion = 0;

        /// <summary>
        /// Minimum Pulse firmware for CheckActivateWlinkBroadcast; Element devices pass that check
        /// regardless of version.
        /// </summary>
        public const int PulseActivateWlinkBroadcastMajorVersion = 2;
        public const int PulseActivateWlinkBroadcastMinorVersion = 1;

        /// <summary>
        /// Private thresholds used only by CheckDataDeviceRxTime and CheckDataDeviceMode for Pulse
        /// devices.
        /// </summary>
        private const int PulseDataDeviceRxTimeRequiredMajorVersion = 2;
        private const int PulseDataDeviceRxTimeRequiredMinorVersion = 9;

        private const int PulseDataDeviceModeMajorVersion = 2;
        private const int PulseDataDeviceModeMinorVersion = 9;

        #endregion Constants

        #region Member variables

        private bool isVirtual;
        /// <summary>
        /// Bit i set means RequiredUserActions value i is pending; set and cleared by
        /// RequiredUserActionUpdate and zeroed by Reset.
        /// </summary>
        private uint requiredUserActions;
        private BeaconConfig configuration;
        private BeaconInformation information;
        private TaldaLia.Scheduling.Tasks.TaskBeaconReadInformation taskReadInformation;
        private TaldaLia.Scheduling.Tasks.TaskBeaconActivateWLink taskActivateWLink;
        private LastActivities lastActivity = LastActivities.Nothing;
        private DateTime lastBeaconInfoUpdateTime = DateTime.MinValue;
        /// <summary>
        /// Holds the OnChangedHandler delegate created in InitBeacon, so the Configuration setter
        /// can remove the same delegate from an old configuration that it added earlier.
        /// </summary>
        private DeviceConfig.ChangedDelegate changedDelegate;

        #endregion Member variables

        #region Events

        public delegate void ChangedDelegate(Beacon beacon);

        /// <summary>
        /// Raised by TriggerChanged, both for changes made on this object and for changes forwarded
        /// from Information or Configuration.
        /// </summary>
        public event ChangedDelegate ChangedEvent;

        #endregion Events

        #region Properties

        /// <summary>
        /// The parameterless constructor leaves this at 0, which MacToModel maps to
        /// DeviceModel.Unknown.
        /// </summary>
        public uint MacAddr { get; private set; }

        public DeviceModel Model
        {
            get
            {
                return MacToModel(MacAddr);
            }
        }

        /// <summary>
        /// InitBeacon sets this to -1; nothing else in this class changes it.
        /// </summary>
        public int Index { get; set; }

        public bool HasConfiguration
        {
            get
            {
                return (Model == DeviceModel.Pulse);
            }
        }

        public bool IsVirtual
        {
            get
            {
                return isVirtual;
            }
            set
            {
                isVirtual = value;
            }
        }

        public string MacAddrString
        {
            get
            {
                return MacAddressToString(this.MacAddr);
            }
        }

        public string BeaconID
        {
            get
            {
                // Prefers inventory number, then serial number, then the formatted MAC; see
                // BuildBeaconId.
                return BuildBeaconId(MacAddr, Information.SerialNumber, Information.InventoryNumber);
            }
        }

        public LastActivities LastActivity
        {
            get
            {
                return lastActivity;
            }
            set
            {
                // Raises ChangedEvent on every assignment, even when the value is unchanged.
                lastActivity = value;
                TriggerChanged();
            }
        }

        public DateTime LastBeaconInfoUpdateTime
        {
            get
            {
                return lastBeaconInfoUpdateTime;
            }
            set
            {
                lastBeaconInfoUpdateTime = value;
                TriggerChanged();
            }
        }

        public BeaconConfig Configuration
        {
            set
            {
                // Unsubscribe the old configuration first, otherwise it would keep raising this
                // beacon's event after being replaced.
                if (configuration != null)
                {
                    configuration.ChangedEvent -= changedDelegate;
                }

                configuration = value;

                if (configuration != null)
                {
                    configuration.ChangedEvent += changedDelegate;
                }

                // Fires even when the new value is null, so clearing the configuration is also
                // reported.
                TriggerChanged();
            }
            get
            {
                return configuration;
            }
        }

        public BeaconInformation Information
        {
            get
            {
                return information;
            }
        }

        public TaldaLia.Scheduling.Tasks.TaskBeaconReadInformation TaskReadInformation
        {
            set
            {
                taskReadInformation = value;
            }
            get
            {
                return taskReadInformation;
            }
        }

        public TaldaLia.Scheduling.Tasks.TaskBeaconActivateWLink TaskActivateWLink
        {
            set
            {
                taskActivateWLink = value;
            }
            get
            {
                return taskActivateWLink;
            }
        }

        public RequiredUserActions RequiredUserAction
        {
            get
            {
                int i;
                // Scans bits from 0 upward, so the lowest-numbered pending action wins; e.g. mask
                // 0xA0 (bits 5 and 7) returns Service, not ConfigureLanguage. A zero mask falls
                // through to None.
                for (i = 0; i < (uint)RequiredUserActions.RequiredUserActionNumber; i++)
                {
                    if ((requiredUserActions & (1 << i)) != 0)
                    {
                        return (RequiredUserActions)i;
                    }
                }

                return RequiredUserActions.None;
            }
        }


        public bool Sending
        {
            get
            {
                // True only for the four transmit modes.
                return ((information.Mode == BeaconInformation.Modes.TransmitNormal)
                        || (information.Mode == BeaconInformation.Modes.TransmitAfterAvalancheShort)
                        || (information.Mode == BeaconInformation.Modes.TransmitAfterAvalancheLong)
                        || (information.Mode == BeaconInformation.Modes.TransmitRescue));
            }
        }

        public bool ServiceWarning
        {
            get
            {
                try
                {
                    // Truncating to midnight makes the comparison depend on the date only, not on
                    // the time of day.
                    DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    TimeSpan nextServiceTimeSpan = Information.NextServiceDate - today;

                    int serviceWarningMonth;
                    // The warning window in months comes from the setup configuration and defaults
                    // to 3 when the key cannot be read.
                    if (!Setup.Configuration.GetInt("/Configuration/Test/NextService/WarningMonth", out serviceWarningMonth))
                    {
                        serviceWarningMonth = 3;
                    }
                    // Example with the default: today March 10 plus 3 months gives June 10, so a
                    // service date of June 1 warns. An overdue date also warns, as long as the
                    // window is not negative.
                    return (today.AddMonths(serviceWarningMonth) >= Information.NextServiceDate);
                }
                catch (Exception)
                {
                    // Do nothing
                }

                // Reached only when something above throws, for instance AddMonths going past
                // DateTime's range, so any failure reads as no warning.
                return false;
            }
        }

        public bool ServiceAlert
        {
            get
            {
                try
                {
                    DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

                    // Alerts on the due date itself and on every later day.
                    return (today >= Information.NextServiceDate);
                }
                catch (Exception)
                {
                    // Do nothing
                }

                return false;
            }
        }

        #endregion Properties

        #region Constructor
        /// <summary>
        /// A MAC-only construction is always a non-virtual beacon.
        /// </summary>
        public Beacon(uint macAddr)
        {
            this.isVirtual = false;
            this.MacAddr = macAddr;

            InitBeacon();
        }

        public Beacon(uint macAddr, bool isVirtual)
        {
            this.isVirtual = isVirtual;
            this.MacAddr = macAddr;

            InitBeacon();
        }

        /// <summary>
        /// Creates a virtual beacon whose MacAddr stays 0, so its Model is Unknown.
        /// </summary>
        public Beacon()
        {
            this.isVirtual = true;

            InitBeacon();
        }
        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Returns the state to that of a fresh beacon but keeps MacAddr, Index, IsVirtual and the
        /// task references. The Information object is invalidated in place, so its subscription
        /// from InitBeacon stays valid.
        /// </summary>
        public void Reset()
        {
            information.Invalidate();
            // Goes through the setter so the old configuration's event subscription is removed;
            // the setter also raises ChangedEvent, so listeners see it again from the final
            // TriggerChanged.
            this.Configuration = null;
            this.requiredUserActions = 0;
            this.lastActivity = LastActivities.Nothing;
            this.lastBeaconInfoUpdateTime = DateTime.MinValue;
            TriggerChanged();
        }

        /// <summary>
        /// Update a beacon required user action state.
        /// </summary>
        public void RequiredUserActionUpdate(RequiredUserActions action, bool required)
        {
            // The enum value is the bit position; e.g. UpdateFirmware (4) gives mask 0x10. None
            // (11) would set a bit that the RequiredUserAction getter never scans, since it stops
            // at RequiredUserActionNumber (10).
            uint actionMask = ((uint)1 << (int)action);

            if (required)
            {
                // ChangedEvent fires only when the bit actually flips, so repeated identical
                // updates stay silent.
                if ((requiredUserActions & actionMask) == 0)
                {
                    requiredUserActions |= actionMask;
                    TriggerChanged();
                }
            }
            else
            {
                if ((requiredUserActions & actionMask) != 0)
                {
                    requiredUserActions &= ~actionMask;
                    TriggerChanged();
                } // endif
            } // endif
        }

        public static DeviceModel MacToModel(uint macAddr)
        {
            // The top 12 bits pick the model; e.g. 0x4D123456 masked gives 0x4D100000, which is
            // Element, while 0x4D0ABCDE gives Pulse. Anything else is Unknown.
            if ((macAddr & 0xFFF00000) == 0x4D000000)
            {
                return DeviceModel.Pulse;
            }
            else if ((macAddr & 0xFFF00000) == 0x4D100000)
            {
                return DeviceModel.Element;
            }
            return DeviceModel.Unknown;
        }

        /// <summary>
        /// Returns true when the version does not satisfy the model's configuration threshold. A
        /// null version or a model with no threshold counts as not outdated.
        /// </summary>
        public static bool CheckOutdated(DeviceModel model, SwVersion swVersion)
        {
            if (swVersion == null)
            {
                return false;
            }

            SwVersion requiredSwVersion = GetRequiredOutdatedFirmware(model);
            if (requiredSwVersion == null)
            {
                return false;
            }

            // the check will return false if the required version is newer than the current version !
            return !swVersion.Check(requiredSwVersion.Major, requiredSwVersion.Minor, requiredSwVersion.Build);
        }

        /// <summary>
        /// True when the version meets the model's function-test minimum; null version or unknown
        /// model gives false.
        /// </summary>
        public static bool CheckFunctionTest(DeviceModel model, SwVersion swVersion)
        {
            if (swVersion == null)
            {
                return false;
            }

            SwVersion requiredSwVersion = GetRequiredFunctionTestFirmware(model);
            if (requiredSwVersion == null)
            {
                return false;
            }

            return swVersion.Check(requiredSwVersion.Major, requiredSwVersion.Minor, requiredSwVersion.Build);
        }

        /// <summary>
        /// Only Pulse has a golden-device requirement; Element and unknown models always return
        /// false.
        /// </summary>
        public static bool CheckFunctionTestGoldenDevice(DeviceModel model, SwVersion swVersion)
        {
            if (swVersion == null)
            {
                return false;
            }

            switch (model)
            {
                case DeviceModel.Pulse:
                    {
                        return swVersion.Check(GoldenDeviceFunctionTestRequiredMajorVersion, GoldenDeviceFunctionTestRequiredMinorVersion);
                    }

                case DeviceModel.Element:
                    {
                        return false; // Not defined / Not supported so far!
                    }
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Check if the device supports the "activate WLINK broadcast" test function.
        /// </summary>
        public static bool CheckActivateWlinkBroadcast(DeviceModel model, SwVersion swVersion)
        {
            if (swVersion == null)
            {
                return false;
            }

            switch (model)
            {
                case DeviceModel.Pulse:
                    {
                        return (swVersion.Check(PulseActivateWlinkBroadcastMajorVersion, PulseActivateWlinkBroadcastMinorVersion));
                    }

                case DeviceModel.Element:
                    {
                        return true;
                    }
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Pulse needs at least the RxTime threshold, Element always qualifies, and other models
        /// and null versions return false.
        /// </summary>
        public static bool CheckDataDeviceRxTime(DeviceModel model, SwVersion swVersion)
        {
            if (swVersion == null)
            {
                return false;
            }

            switch (model)
            {
                case DeviceModel.Pulse:
                    {
                        return (swVersion.Check(PulseDataDeviceRxTimeRequiredMajorVersion, PulseDataDeviceRxTimeRequiredMinorVersion));
                    }
                case DeviceModel.Element:
                    {
                        return true;
                    }
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Same pattern as CheckDataDeviceRxTime, using the mode thresholds.
        /// </summary>
        public static bool CheckDataDeviceMode(DeviceModel model, SwVersion swVersion)
        {
            if (swVersion == null)
            {
                return false;
            }

            switch (model)
            {
                case DeviceModel.Pulse:
                    {
                        return (swVersion.Check(PulseDataDeviceModeMajorVersion, PulseDataDeviceModeMinorVersion));
                    }
                case DeviceModel.Element:
                    {
                        return true;
                    }
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// For Element the result depends on the global Setup.Element2Supported flag, so the same
        /// model can yield different thresholds. A new SwVersion is built on each call; unknown
        /// models get null.
        /// </summary>
        public static SwVersion GetRequiredFunctionTestFirmware(DeviceModel model)
        {
            switch (model)
            {
                case DeviceModel.Pulse:
                    {
                        return new SwVersion(PulseFunctionTestRequiredMajorVersion, PulseFunctionTestRequiredMinorVersion, PulseFunctionTestRequiredBuildVersion);
                    }

                case DeviceModel.Element:
                    {
                        if (Setup.Element2Supported)
                        {
                            return new SwVersion(Element2FunctionTestRequiredMajorVersion, Element2FunctionTestRequiredMinorVersion, Element2FunctionTestRequiredBuildVersion);
                        }

                        return new SwVersion(ElementFunctionTestRequiredMajorVersion, ElementFunctionTestRequiredMinorVersion, ElementFunctionTestRequiredBuildVersion);
                    }

                default:
                    {
                        break;
                    }
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetRequiredFunctionTestFirmware with the configuration thresholds; a null result
        /// makes CheckOutdated return false.
        /// </summary>
        public static SwVersion GetRequiredOutdatedFirmware(DeviceModel model)
        {
            switch (model)
            {
                case DeviceModel.Pulse:
                    {
                        return new SwVersion(PulseConfigurationRequiredMajorVersion, PulseConfigurationRequiredMinorVersion, PulseConfigurationRequiredBuildVersion);
                    }

                case DeviceModel.Element:
                    {
                        if (Setup.Element2Supported)
                        {
                            return new SwVersion(Element2ConfigurationRequiredMajorVersion, Element2ConfigurationRequiredMinorVersion, Element2ConfigurationRequiredBuildVersion);
                        }

                        return new SwVersion(ElementConfigurationRequiredMajorVersion, ElementConfigurationRequiredMinorVersion, ElementConfigurationRequiredBuildVersion);
                    }

                default:
                    {
                        break;
                    }
            }

            return null;
        }

        public override string ToString()
        {
            return "Beacon '" + BeaconID + "'";
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Subscribes to the fresh Information object once, for the lifetime of the beacon. The
        /// configuration field is set directly, not via the property, so no change event fires
        /// during construction.
        /// </summary>
        private void InitBeacon()
        {
            this.Index = -1;
            this.taskReadInformation = null;
            this.taskActivateWLink = null;

            this.information = new BeaconInformation();
            this.information.ChangedEvent += OnChangedHandler;

            this.configuration = null;
            this.changedDelegate = OnChangedHandler;
        }

        /// <summary>
        /// A no-op when nobody has subscribed.
        /// </summary>
        private void TriggerChanged()
        {
            if (ChangedEvent != null)
            {
                ChangedEvent(this);
            }
        }

        public enum LastActivities : int
        {
            ReadInformationError,
            WriteInformationSuccess,
            WriteInformationFailed,
            ReadConfigurationFailed,
            WriteConfigurationSuccess,
            WriteConfigurationFailed,
            PictureResetSuccess,
            PictureResetFailed,
            PictureDownloadSuccess,
            PictureDownloadFailed,
            UpdateSuccess,
            UpdateFailed,
            Nothing,
            Unknown
        }

        /* NOTE: This order actually matters, as required user actions are
         * checked in this order. */
        public enum RequiredUserActions : int
        {
            /// <summary>
            /// Each value is also a bit position in requiredUserActions. RequiredUserActionNumber
            /// bounds the scan in RequiredUserAction, and None lies past it as the no-action
            /// result.
            /// </summary>
            ProductionWarning = 0,
            RestartUpdate,
            RestartCommunication,
            RestartSettings,
            UpdateFirmware,
            Service,
            SwitchToSend,
            ConfigureLanguage,
            ReplaceBatteries,
            CalibrateCompass,
            RequiredUserActionNumber,
            None
        }
        #endregion Private methods

        #region Public static helper functions
        /// <summary>
        /// Null and empty strings are treated alike, so an empty inventory number falls back to the
        /// serial number and then to the MAC.
        /// </summary>
        public static string BuildBeaconId(UInt32 macAddress, string serialNumber, string inventoryNumber)
        {
            string id = "";

            if (!String.IsNullOrEmpty(inventoryNumber))
            {
                id = inventoryNumber;
            }
            else if (!String.IsNullOrEmpty(serialNumber))
            {
                id = serialNumber;
            }
            else
            {
                id = MacAddressToString(macAddress);
            }

            return id;
        }

        public static string MacAddressToString(UInt32 macAddress)
        {
            // Uppercase hex without padding; e.g. 0x1A gives "1A".
            string s = macAddress.ToString("X");

            try
            {
                // Left-pads to 8 digits, e.g. "1A" becomes "0000001A"; a uint never exceeds 8 hex
                // digits.
                s = "00000000".Substring(0, 8 - s.Length) + s;
                // Colons are inserted from the right so earlier insertions don't shift later
                // positions: "4D123456" becomes "4D1234:56", then "4D12:34:56", then
                // "4D:12:34:56".
                s = s.Insert(s.Length - 2, ":");
                s = s.Insert(s.Length - 5, ":");
                s = s.Insert(s.Length - 8, ":");
            }
            catch
            {
            }

            return s;
        }

        #endregion Public static helper functions

        #region Event handlers

        /// <summary>
        /// Shared handler for Information and Configuration change events, re-raised as this
        /// beacon's ChangedEvent.
        /// </summary>
        private void OnChangedHandler()
        {
            TriggerChanged();
        }
        #endregion Event handlers
    }
}

/*
 * Keeps the host-side record of one beacon's reported information and tracks which parts of it are
 * known. Each field has its own bit in a 32-bit selection mask. Its setter stores the value, sets
 * that bit in validatedData through DataValidate and raises ChangedEvent. UpdateData turns the
 * mask into the set of fields still to request, and Invalidate clears bits so those fields are
 * requested again. Update copies chosen fields from another instance through the same setters.
 * BeaconHwVersion is a small read-only wrapper for the hardware version index stored here.
 */
using System;
using System.Collections.Generic;

namespace TaldaLia.Device
{
    /// <summary>
    /// Read-only after construction: the index is fixed in the constructor and exposed only through
    /// a getter.
    /// </summary>
    public class BeaconHwVersion
    {
        private int hwIndex;
        public int HwIndex
        {
            get { return hwIndex; }
        }

        public BeaconHwVersion( int hwIndex )
        {
            this.hwIndex = hwIndex;
        }

        /// <summary>
        /// Prints the index as a plain decimal number, so an index of 3 gives "3".
        /// </summary>
        public override string ToString()
        {
            return hwIndex.ToString();
        }
    }

    /// <summary>
    /// Holds field values plus a validity mask; another instance of this same class is the source
    /// object passed to Update.
    /// </summary>
    public class BeaconInformation
    {
        /// <summary>
        /// Takes no parameters, so subscribers learn that something changed but not which field;
        /// they must check IsValid or the properties afterwards.
        /// </summary>
        public delegate void ChangedDelegate();

        /// <summary>
        /// Each constant is a distinct bit for one field. These values are the masks accepted by
        /// Invalidate, Update and IsValid and the bits returned by UpdateData. A new field needs an
        /// unused bit, a setter that calls DataValidate with it, and a branch in Update.
        /// </summary>
        public const uint DataSelectionSelftest = 0x00000001;
        public const uint DataSelectionBattery = 0x00000002;
        public const uint DataSelectionMode = 0x00000004;
        public const uint DataSelectionSwVersion = 0x00000008;
        public const uint DataSelectionHwVersion = 0x00000010;
        public const uint DataSelectionManufacturingDate = 0x00000020;
        public const uint DataSelectionWarrantyDate = 0x00000040;
        public const uint DataSelectionNextServiceDate = 0x00000080;
	    public const uint DataSelectionInventoryNumber = 0x00000100;
        public const uint DataSelectionSerialNumber = 0x00000200;
	    public const uint DataSelectionDeviceRegion = 0x00000400;
        public const uint DataSelectionServiceLogList = 0x00000800;
        public const uint DataSelectionVitalDataLogList = 0x00001000;
        public const uint DataSelectionCompassState = 0x00002000;
        public const uint DataSelectionDeviceLifeTime = 0x00004000;
        public const uint DataSelectionDeviceRxTime = 0x00008000;
        public const uint DataSelectionDeviceCrashDumpList = 0x00010000;
        public const uint DataSelectionBootloaderVersion = 0x00020000;
        public const uint DataSelectionControllerChip = 0x00040000;
        public const uint DataSelectionBatteryType = 0x00080000;
        // Not a field: a write selection only (MeltafenControl), sent by no command.
        public const uint DataSelectionSwitchToConfigured = 0x00100000;

        // Die "Set-Masken" müssen angepasst werden, wenn neue Felder dazu kommen!!
        public const uint DataSelectionSetSearch = DataSelectionBattery | DataSelectionSwVersion;
        /// <summary>
        /// The fields UpdateData requests on every call, even when already valid: battery, mode and
        /// compass state (0x2 | 0x4 | 0x2000 = 0x2006).
        /// </summary>
        public const uint DataSelectionSetDynamic = DataSelectionBattery | DataSelectionMode | DataSelectionCompassState;
        /// <summary>
        /// All 32 bits set; Invalidate() passes it to clear the whole mask at once.
        /// </summary>
        public const uint DataSelectionSetComplete = 0xFFFFFFFF;

	    /// <summary>
	    /// Sentinel that the BatteryLevel setter accepts besides 0 to 100; it is also the field's
	    /// starting value.
	    /// </summary>
	    public const int BatteryLevelUnknown = -1;
	    /// <summary>
	    /// Maximum string lengths enforced by the InventoryNumber and SerialNumber setters;
	    /// anything longer throws.
	    /// </summary>
	    public const int InventoryNumberLenght = 10;
        public const int SerialNumberLenght = 10;

        /// <summary>
        /// Byte-sized mode codes as reported by the beacon; Mode holds Unknown (0) until a value is
        /// set.
        /// </summary>
        public enum Modes
        {
	        Unknown 					= 0x00,	
	        Post						= 0x01,	
	        Startup						= 0x02,	
	        TransmitNormal				= 0x03,	
	        TransmitAfterAvalancheShort	= 0x04,
	        TransmitAfterAvalancheLong	= 0x05,
	        ReceivePrimarySearch		= 0x06,
	        ReceiveSecondarySearch		= 0x07,	
	        ReceiveFineSearch			= 0x08, 	
	        GroupTest					= 0x09, 	
	        LocalConfig					= 0x0A,	
	        RemoteConfig				= 0x0B,	
	        BootLoader					= 0x0C,	
	        EmuSearch					= 0x0D,	
	        ManufAndTest				= 0x0E,	
	        Shutdown					= 0x0F,
	        TransmitRescue				= 0x10,
	        Reseved						= 0xFF
        };

        public enum CompassStates
        {
		    CalibrationStateInvalid	= 0x00,	// no cal,1...N
		    CalibrationStateValid	= 0x01,	//all cal
		    CalibrationStateUnknown	= 0xFF
        };

        /// <summary>
        /// Raised after every successful property set, including each field copied by Update, so
        /// one Update call can fire it many times. Handlers run synchronously on the thread that
        /// called the setter.
        /// </summary>
        public event ChangedDelegate ChangedEvent;

        /// <summary>
        /// Bit set of fields that have received a value since their last invalidation; only
        /// DataValidate and DataInvalidate change it.
        /// </summary>
        private uint validatedData;
        private BeaconSelfTestResult selfTestResult;
	    private int batteryLevel = BatteryLevelUnknown;
        private BatteryType batteryType = BatteryType.Unknown;
	    private Modes mode;
        private BootloaderVersion bootloaderVersion;
        private ControllerChip controllerChip;
	    private SwVersion swVersion;
	    private BeaconHwVersion hwVersion;
	    private DateTime manufacturingDate = DateTime.MinValue;
	    private DateTime warrantyDate = DateTime.MinValue;
	    private DateTime nextServiceDate = DateTime.MinValue;
	    private string inventoryNumber = "";
	    private string serialNumber = "";
	    private DeviceType type;
        /// <summary>
        /// The three list fields start as empty instances, so their getters do not return null
        /// before a value is set; the setters do accept null.
        /// </summary>
        private BeaconServiceLogList beaconServiceLogList = new BeaconServiceLogList();
        private BeaconVitalLogList beaconVitalLogList = new BeaconVitalLogList();
        private CompassStates compassState;
        private uint deviceLifeTime;
        private uint deviceRxTime;
        private BeaconCrashDumpList crashDumpList = new BeaconCrashDumpList();

        /// <summary>
        /// All bits start cleared, so UpdateData at first reports every field as needed.
        /// compassState starts as CalibrationStateValid even though its bit is not marked valid.
        /// </summary>
        public BeaconInformation()
        {
            validatedData = 0;

            selfTestResult = null;
            bootloaderVersion = null;
            controllerChip = ControllerChip.Unkown;
            swVersion = null;
            hwVersion = null;
            compassState = CompassStates.CalibrationStateValid;
        }

        public BeaconSelfTestResult SelfTestResult
        {
            get
            {
                return selfTestResult;
            }
            set
            {
                // A null value is stored and still marked valid; SelfTestResultString then yields
                // Unknown.
                selfTestResult = value;
                DataValidate ( DataSelectionSelftest );
                TriggerChanged();
            }
        }

        /// <summary>
        /// Builds a localized summary: Passed, or Failed followed by the failed checks in
        /// parentheses. Each check appends its text with a " / " separator, and the last separator
        /// is cut off before closing. Example: battery low plus flash failure gives "Failed (" +
        /// "Battery low / " + "Flash memory / ", trimmed to "Failed (Battery low / Flash memory)".
        /// </summary>
        public string SelfTestResultString
        {
            get
            {
                string selfTestResultString = "";

                try
                {
                    if ( true == SelfTestResult.IsSelfTestPassed() )
                    {
                        selfTestResultString = MultiLang.ml.ml_string(149, "Passed");
                    }
                    else
                    {
                        selfTestResultString = MultiLang.ml.ml_string(150, "Failed") + " (";

                        if (true == SelfTestResult.IsBatteryLow())
                            selfTestResultString += MultiLang.ml.ml_string(151, "Battery low") + " / ";
                        if (true == SelfTestResult.IsBatteryEmpty())
                            selfTestResultString += MultiLang.ml.ml_string(152, "Battery empty") + " / ";
                        if (true == SelfTestResult.IsX_TxFailed())
                            selfTestResultString += MultiLang.ml.ml_string(631, "Ant X Tx / ");
                        if (true == SelfTestResult.IsX_RxFailed())
                            selfTestResultString += MultiLang.ml.ml_string(632, "Ant X Rx / ");
                        if (true == SelfTestResult.IsY_RxFailed())
                            selfTestResultString += MultiLang.ml.ml_string(633, "Ant Y Rx / ");
                        if (true == SelfTestResult.IsZ_RxFailed())
                            selfTestResultString += MultiLang.ml.ml_string(634, "Ant Z Rx / ");
                        if (true == SelfTestResult.IsWLinkFailed())
                            selfTestResultString += MultiLang.ml.ml_string(785, "W-Link ") + " / ";
                        if (true == SelfTestResult.IsAccelFailed())
                            selfTestResultString += MultiLang.ml.ml_string(154, "Acceleration") + " / ";
                        if (true == SelfTestResult.IsCompassFailed())
                            selfTestResultString += MultiLang.ml.ml_string(155, "Compass") + " / ";
                        if (true == SelfTestResult.IsFlashFailed())
                            selfTestResultString += MultiLang.ml.ml_string(156, "Flash memory") + " / ";

                        // remove last '/'
                        selfTestResultString = selfTestResultString.Remove(selfTestResultString.Length - 3, 3);

                        selfTestResultString += ")";
                    }
                }
                catch
                {
                    // Also reached when SelfTestResult is null, because the first call on it
                    // throws.
                    selfTestResultString = MultiLang.ml.ml_string(163, "Unknown");
                }

                return selfTestResultString;
            }
        }

        public int BatteryLevel
        {
            get
            {
                return batteryLevel;
            }
            set
            {
                // Values outside 0 to 100, other than -1, are dropped silently: the old level
                // stays, the battery bit is not set and no event fires. For example, 150 leaves
                // everything unchanged.
                if ( ( ( value >= 0 ) && ( value <= 100 ) ) || ( value == BatteryLevelUnknown ) )
                {
                    batteryLevel = value;
                    DataValidate ( DataSelectionBattery );
                    TriggerChanged();
                }
            }
        }

        public BatteryType BatteryType
        {
            get
            {
                return batteryType;
            }
            set
            {
                batteryType = value;
                DataValidate ( DataSelectionBatteryType );
                TriggerChanged();
            }
        }

        public Modes Mode
        {
            get
            {
                return mode;
            }
            set
            {
                // Like every setter here, this one does not compare against the old value, so
                // assigning the same mode again still raises ChangedEvent.
                mode = value;
                DataValidate ( DataSelectionMode );
                TriggerChanged();
            }
        }

        public BootloaderVersion BootloaderVersion
        {
            get
            {
                return bootloaderVersion;
            }
            set
            {
                bootloaderVersion = value;
                DataValidate( DataSelectionBootloaderVersion );
                TriggerChanged();
            }
        }

        public ControllerChip ControllerChip
        {
            get
            {
                return controllerChip;
            }
            set
            {
                controllerChip = value;
                DataValidate( DataSelectionControllerChip );
                TriggerChanged();
            }
        }

        public SwVersion SwVersion
        {
            get
            {
                return swVersion;
            }
            set
            {
                swVersion = value;
                DataValidate ( DataSelectionSwVersion );
                TriggerChanged();
            }
        }

        public BeaconHwVersion HwVersion
        {
            get
            {
                return hwVersion;
            }
            set
            {
                hwVersion = value;
                DataValidate ( DataSelectionHwVersion );
                TriggerChanged();
            }
        }

        public DateTime ManufacturingDate
        {
            get
            {
                return manufacturingDate;
            }
            set
            {
                manufacturingDate = value;
                DataValidate ( DataSelectionManufacturingDate );
                TriggerChanged();
            }
        }

        public DateTime WarrantyDate
        {
            get
            {
                return warrantyDate;
            }
            set
            {
                warrantyDate = value;
                DataValidate ( DataSelectionWarrantyDate );
                TriggerChanged();
            }
        }

        public DateTime NextServiceDate
        {
            get
            {
                return nextServiceDate;
            }
            set
            {
                nextServiceDate = value;
                DataValidate ( DataSelectionNextServiceDate );
                TriggerChanged();
            }
        }

        public string InventoryNumber
        {
            get
            {
                return inventoryNumber;
            }
            set
            {
                // A null value throws from value.Length before anything is stored. A 10-character
                // string is accepted; 11 characters throw.
                if ( value.Length <= InventoryNumberLenght )
                {
                    inventoryNumber = value;
                    DataValidate ( DataSelectionInventoryNumber );
                    TriggerChanged();
                }
                else
                {
                    throw new Exception( "InventoryNumber.Length > inventoryNumberLenght Beacon.cs" );
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                // Same rule as InventoryNumber, with SerialNumberLenght as the limit.
                if ( value.Length <= SerialNumberLenght )
                {
                    serialNumber = value;
                    DataValidate ( DataSelectionSerialNumber );
                    TriggerChanged();
                }
                else
                {
                    throw new Exception( "SerialNumber.Length > serialNumberLenght Beacon.cs" );
                }
            }
        }

        public DeviceType Type
        {
            get
            {
                return type;
            }
            set
            {
                // The Type property is tracked under the DeviceRegion bit, so Update, Invalidate
                // and IsValid use DataSelectionDeviceRegion for it.
                type = value;
                DataValidate ( DataSelectionDeviceRegion );
                TriggerChanged();
            }
        }

        public BeaconServiceLogList BeaconServiceLogList
        {
            get
            {
                return beaconServiceLogList;
            }
            set
            {
                // Replaces the list reference itself; no items are copied into the previous list.
                beaconServiceLogList = value;
                DataValidate ( DataSelectionServiceLogList );
                TriggerChanged();
            }
        }

        public BeaconVitalLogList BeaconVitalLogList
        {
            get
            {
                return beaconVitalLogList;
            }
            set
            {
                beaconVitalLogList = value;
                DataValidate ( DataSelectionVitalDataLogList );
                TriggerChanged();
            }
        }

        public CompassStates CompassState
        {
            get
            {
                return compassState;
            }
            set
            {
                compassState = value;
                DataValidate ( DataSelectionCompassState );
                TriggerChanged();
            }
        }

        public uint DeviceLifeTime
        {
            get
            {
                return deviceLifeTime;
            }
            set
            {
                deviceLifeTime = value;
                DataValidate ( DataSelectionDeviceLifeTime );
                TriggerChanged();
            }
        }

        public uint DeviceRxTime
        {
            get
            {
                return deviceRxTime;
            }
            set
            {
                deviceRxTime = value;
                DataValidate ( DataSelectionDeviceRxTime );
                TriggerChanged();
            }
        }

        public BeaconCrashDumpList CrashDumpList
        {
            get
            {
                return crashDumpList;
            }
            set
            {
                crashDumpList = value;
                DataValidate ( DataSelectionDeviceCrashDumpList );
                TriggerChanged();
            }
        }

        /// <summary>
        /// Read-only view of the mask; it changes only through the setters and Invalidate.
        /// </summary>
        public uint ValidatedData
        {
            get
            {
                return validatedData;
            }
        }

        /// <summary>
        /// Returns the mask of fields to fetch next: every bit not yet validated, plus the dynamic
        /// set. Example: if only battery (0x2) and software version (0x8) are valid, ~0xA is
        /// 0xFFFFFFF5, and OR 0x2006 gives 0xFFFFFFF7. Battery is then requested again but software
        /// version is not. Bits that no setter validates, such as 0x00100000 and everything above
        /// it, are always included.
        /// </summary>
        public uint UpdateData
        {
            get
            {
                uint updateData = 0;

                // Bildet die Maske der noch nicht ermittelten Werte
                updateData |= ~validatedData;

                // Muss immer aktualisiert werden
                updateData |= DataSelectionSetDynamic;
                if ( CompassState != CompassStates.CalibrationStateValid )
                {
                    // wird benötigt, um ggf. die Kompassanzeige zu aktualisieren
                    updateData |= DataSelectionCompassState;
                }

                return updateData;
            }
        }

        /// <summary>
        /// Clears every bit, so the next UpdateData asks for all fields; stored values stay and no
        /// event is raised.
        /// </summary>
        public void Invalidate()
        {
            DataInvalidate (
                DataSelectionSetComplete );
        }

        /// <summary>
        /// Clears only the given bits, and all other bits keep their state; passing 0 changes
        /// nothing.
        /// </summary>
        public void Invalidate( uint dataSelection )
        {
            DataInvalidate ( dataSelection );
        }

        /// <summary>
        /// Copies each field whose bit is in dataSelection from information, going through the
        /// setters, so each copied field is validated here and fires ChangedEvent once. It does not
        /// check the source's own validity bits, so an unread source field copies its default
        /// value. Reference-type values such as the log lists end up shared by both objects.
        /// </summary>
        public void Update( BeaconInformation information, uint dataSelection )
        {
            // Each test requires that field's single bit to be present; other bits in
            // dataSelection do not affect it.
            if ((DataSelectionSelftest & dataSelection) == DataSelectionSelftest)
            {
                SelfTestResult = information.SelfTestResult;
            }

            if ((DataSelectionBattery & dataSelection) == DataSelectionBattery)
            {
                // The source's level has already passed that instance's own range check or is the
                // -1 default, so this setter accepts it.
                BatteryLevel = information.BatteryLevel;
            }


            if ((DataSelectionBatteryType & dataSelection) == DataSelectionBatteryType)
            {
                BatteryType = information.BatteryType;
            }

            if ((DataSelectionMode & dataSelection) == DataSelectionMode)
            {
                Mode = information.Mode;
            }

            if ((DataSelectionBootloaderVersion & dataSelection) == DataSelectionBootloaderVersion)
            {
                BootloaderVersion = information.BootloaderVersion;
            }

            if ((DataSelectionControllerChip & dataSelection) == DataSelectionControllerChip)
            {
                ControllerChip = information.ControllerChip;
            }

            if ((DataSelectionSwVersion & dataSelection) == DataSelectionSwVersion)
            {
                SwVersion = information.SwVersion;
            }

            if ((DataSelectionHwVersion & dataSelection) == DataSelectionHwVersion)
            {
                HwVersion = information.HwVersion;
            }

            if ((DataSelectionManufacturingDate & dataSelection) == DataSelectionManufacturingDate)
            {
                ManufacturingDate = information.ManufacturingDate;
            }

            if ((DataSelectionWarrantyDate & dataSelection) == DataSelectionWarrantyDate)
            {
                WarrantyDate = information.WarrantyDate;
            }

            if ((DataSelectionNextServiceDate & dataSelection) == DataSelectionNextServiceDate)
            {
                NextServiceDate = information.NextServiceDate;
            }

            if ((DataSelectionInventoryNumber & dataSelection) == DataSelectionInventoryNumber)
            {
                InventoryNumber = information.InventoryNumber;
            }

            if ((DataSelectionSerialNumber & dataSelection) == DataSelectionSerialNumber)
            {
                SerialNumber = information.SerialNumber;
            }

            if ((DataSelectionDeviceRegion & dataSelection) == DataSelectionDeviceRegion)
            {
                Type = information.Type;
            }

            if ((DataSelectionServiceLogList & dataSelection) == DataSelectionServiceLogList)
            {
                BeaconServiceLogList = information.BeaconServiceLogList;
            }

            if ((DataSelectionVitalDataLogList & dataSelection) == DataSelectionVitalDataLogList)
            {
                BeaconVitalLogList = information.BeaconVitalLogList;
            }

            if ((DataSelectionCompassState & dataSelection) == DataSelectionCompassState)
            {
                CompassState = information.CompassState;
            }

            if ((DataSelectionDeviceLifeTime & dataSelection) == DataSelectionDeviceLifeTime)
            {
                DeviceLifeTime = information.DeviceLifeTime;
            }

            if ((DataSelectionDeviceRxTime & dataSelection) == DataSelectionDeviceRxTime)
            {
                DeviceRxTime = information.DeviceRxTime;
            }

            if ((DataSelectionDeviceCrashDumpList & dataSelection) == DataSelectionDeviceCrashDumpList)
            {
                CrashDumpList = information.CrashDumpList;
            }
        }

        /// <summary>
        /// Returns true only if every bit in dataSelection is validated; a mask of 0 returns true.
        /// A mask that contains bits no setter ever sets, such as DataSelectionSetComplete, always
        /// returns false.
        /// </summary>
        public bool IsValid( uint dataSelection )
        {
            return ( ( validatedData & dataSelection ) == dataSelection );
        }

        /// <summary>
        /// Static text helper: the four ARM revisions get readable names, and any other value,
        /// including the Unkown default, falls back to the enum member name.
        /// </summary>
        public static string BuildControllerInfo( ControllerChip controllerChip )
        {
            string info = "";
            switch (controllerChip)
            {
                case ControllerChip.ARM_A:
                    info += "ARM Rev.A";
                    break;

                case ControllerChip.ARM_B:
                    info += "ARM Rev.B";
                    break;

                case ControllerChip.ARM_C:
                    info += "ARM Rev.C";
                    break;

                case ControllerChip.ARM_D:
                    info += "ARM Rev.D";
                    break;

                default:
                    info += controllerChip.ToString();
                    break;
            }

            return info;
        }

        private void DataValidate( uint dataSelection )
        {
            // The OR keeps bits that are already set, so validating the same field twice has no
            // further effect.
            validatedData |= dataSelection;
        }

        private void DataInvalidate( uint dataSelection )
        {
            // Clears exactly the given bits by ANDing with their complement.
            validatedData &= ~dataSelection;
        }

        /// <summary>
        /// Checks for subscribers first, because invoking an event with no handlers attached would
        /// throw.
        /// </summary>
        private void TriggerChanged()
        {
            if ( ChangedEvent != null )
            {
                ChangedEvent.Invoke();
            }
        }

        private void OnChangedHandler()
        {
            TriggerChanged();
        }
    }
}

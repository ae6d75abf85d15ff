/*
 * Holds a dongle's radio settings on top of DeviceConfig: operating mode, link power, MAC region,
 * frequency and channel, plus a golden device serial number. The constructor gives every field a
 * default, so a new instance needs no further setup. The DataSelection constants are bit flags
 * that are combined into a uint mask to pick settings.
 */
namespace TaldaLia.Device
{
    public class DongleConfig : DeviceConfig
    {
        #region Enumerations

        /// <summary>
        /// Modes start at 1, so default(Modes) is 0, which is not a named member; the constructor
        /// sets Normal explicitly for that reason.
        /// </summary>
        public enum Modes : int { Normal = 1, Sniffer = 2 }
        public enum WlinkFrequencies : int { MHz_11_882 = 0, MHz_4_113 = 1 }
        public enum WlinkPowers : int { Low = 0, High = 1 }
        /// <summary>
        /// These members carry the raw values 6 and 468 rather than indices, so casting one to int
        /// yields that number.
        /// </summary>
        public enum WlinkChannels : int { RegionEuNormal = 6, RegionUsUpdate = 468 }
        /// <summary>
        /// MonoRegion has no explicit value, so it takes 2, one more than RegionUs.
        /// </summary>
        public enum WlinkMacs : int { RegionEu = 0, RegionUs = 1, MonoRegion }

        #endregion

        #region Member Variables

        private Modes mode;
        private WlinkPowers wlinkPower;
        private WlinkMacs wlinkMac;
        private WlinkFrequencies wlinkFrequency;
        private WlinkChannels wlinkChannel;

        #endregion

        public DongleConfig()
        {
            mode = Modes.Normal;
            wlinkPower = WlinkPowers.High;
            wlinkMac = WlinkMacs.RegionEu;
            wlinkFrequency = WlinkFrequencies.MHz_4_113;
            wlinkChannel = WlinkChannels.RegionEuNormal;
            // Assigned to the field rather than the property, so construction does not call
            // TriggerChanged.
            goldenDeviceSerialNb = "";
        }

        #region Properties

        public Modes Mode { get { return mode; } set { mode = value; } }
        public WlinkPowers WlinkPower { get { return wlinkPower; } set { wlinkPower = value; } }
        public WlinkMacs WlinkMac { get { return wlinkMac; } set { wlinkMac = value; } }
        public WlinkFrequencies WlinkFrequency { get { return wlinkFrequency; } set { wlinkFrequency = value; } }
        public WlinkChannels WlinkChannel { get { return wlinkChannel; } set { wlinkChannel = value; } }

        private string goldenDeviceSerialNb;
        /// <summary>
        /// Unlike the other properties, this setter calls TriggerChanged after storing the value,
        /// even when the value is unchanged.
        /// </summary>
        public string GoldenDeviceSerialNb { get => goldenDeviceSerialNb; set { goldenDeviceSerialNb = value; TriggerChanged(); } }

        public enum WlinkFastMode : int { Disabled = 0, Enabled = 1 }

        #endregion

        #region Data Selection Bits

        /// <summary>
        /// Each value sets a distinct single bit, so they can be OR-ed together; for example, Mode
        /// with WLinkChannel gives 0x09.
        /// </summary>
        public const uint DataSelectionMode = 0x00000001;
        public const uint DataSelectionWLinkPower = 0x00000002;
        public const uint DataSelectionWLinkMac = 0x00000004;
        public const uint DataSelectionWLinkChannel = 0x00000008;
        public const uint DataSelectionGoldenDeviceSerialNb = 0x00000010;
        // Tested against a beacon write-configuration selection (MeltafenControl), so they take the top
        // bits, free here and in BeaconConfig. No command sends them.
        public const uint DataSelectionNormalMode = 0x40000000;
        public const uint DataSelectionSentMode = 0x80000000;
        /// <summary>
        /// All 32 bits are set, so this selects every field, including both top-bit constants.
        /// </summary>
        public const uint DataSelectionSetComplete = 0xFFFFFFFF;

        #endregion
    }
}

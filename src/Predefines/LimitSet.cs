using System;
using TaldaLia.Device;

namespace TaldaLia.Predefines
{
    /// <summary>
    /// Representation of the BeaconLimits.xml file
    /// </summary>
    public class LimitSet
    {
        /// <summary>
        /// Hardware model of the beacon device
        /// </summary>
        public DeviceModel Model { get; set; }

        /// <summary>
        /// Model of the Tester (BEACON_TEST or BOARD_TEST)
        /// </summary>
        public TesterModel TesterModel { get; set; }

        /// <summary>
        /// Beacon software version
        /// </summary>
        public SwVersion SwVersion { get; set; }

        /// <summary>
        /// Beacon hardware version
        /// </summary>
        public BeaconHwVersion HwVersion { get; set; }

        /// <summary>
        /// Number of measured values required between device service for sender test
        /// </summary>
        public int DeviceServiceInterval { get; set; }

        /// <summary>
        /// Every Max limit defaults to the largest value of its type and every Min limit to the
        /// smallest, so a limit that is never assigned accepts any reading of that type.
        /// </summary>
        private ushort environmentValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the Enviroment ADC sensor
        /// </summary>
        public ushort EnvironmentValueMax
        {
            get { return this.environmentValueMax; }
            set { this.environmentValueMax = value; }
        }
        /// <summary>
        /// 0 is the lowest ushort, so this bound rejects nothing until it is set.
        /// </summary>
        private ushort environmentValueMin = 0;
        /// <summary>
        /// Minimum limit for the Enviroment ADC sensor
        /// </summary>
        public ushort EnvironmentValueMin
        {
            get { return this.environmentValueMin; }
            set { this.environmentValueMin = value; }
        }

        private ushort currentValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the current ADC sensor
        /// </summary>
        public ushort CurrentValueMax
        {
            get { return currentValueMax; }
            set { currentValueMax = value; }
        }

        private ushort currentValueMin = 0;
        /// <summary>
        /// Minimum limit for the current ADC sensor
        /// </summary>
        public ushort CurrentValueMin
        {
            get { return currentValueMin; }
            set { currentValueMin = value; }
        }

        /// <summary>
        /// The 1-coil voltage limits are signed, unlike the 3-coil x-antenna limits below, so their
        /// range can reach below zero. By default they span -32768 to 32767.
        /// </summary>
        private short minVoltageValueMax = Int16.MaxValue;
        /// <summary>
        /// Maximum limit for the 1 * COIL TX minVoltage ADC sensor
        /// </summary>
        public short MinVoltageValueMax
        {
            get { return minVoltageValueMax; }
            set { minVoltageValueMax = value; }
        }

        private short minVoltageValueMin = Int16.MinValue;
        /// <summary>
        /// Minimum limit for the 1 * COIL TX minVoltage ADC sensor
        /// </summary>
        public short MinVoltageValueMin
        {
            get { return minVoltageValueMin; }
            set { minVoltageValueMin = value; }
        }

        /// <summary>
        /// The 3-coil x-antenna limits are unsigned, so neither bound can be set below 0, unlike
        /// the signed 1-coil limits above.
        /// </summary>
        private ushort minVoltageXAntTxValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the 3 * COIL TX (x-antenna) minVoltage ADC sensor
        /// </summary>
        public ushort MinVoltageXAntTxValueMax
        {
            get { return minVoltageXAntTxValueMax; }
            set { minVoltageXAntTxValueMax = value; }
        }

        private ushort minVoltageXAntTxValueMin = 0;
        /// <summary>
        /// Minimum limit for the 3 * COIL TX (x-antenna) minVoltage ADC sensor
        /// </summary>
        public ushort MinVoltageXAntTxValueMin
        {
            get { return minVoltageXAntTxValueMin; }
            set { minVoltageXAntTxValueMin = value; }
        }

        private short maxVoltageValueMax = Int16.MaxValue;
        /// <summary>
        /// Maximum limit for the 1 * COIL TX maxVoltage ADC sensor
        /// </summary>
        public short MaxVoltageValueMax
        {
            get { return maxVoltageValueMax; }
            set { maxVoltageValueMax = value; }
        }

        private short maxVoltageValueMin = Int16.MinValue;
        /// <summary>
        /// Minimum limit for the 1 * COIL TX maxVoltage ADC sensor
        /// </summary>
        public short MaxVoltageValueMin
        {
            get { return maxVoltageValueMin; }
            set { maxVoltageValueMin = value; }
        }

        private ushort maxVoltageXAntTxValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the 3 * COIL TX (x-antenna) maxVoltage ADC sensor
        /// </summary>
        public ushort MaxVoltageXAntTxValueMax
        {
            get { return maxVoltageXAntTxValueMax; }
            set { maxVoltageXAntTxValueMax = value; }
        }
        private ushort maxVoltageXAntTxValueMin = 0;
        /// <summary>
        /// Minimum limit for the 3 * COIL TX (x-antenna) maxVoltage ADC sensor
        /// </summary>
        public ushort MaxVoltageXAntTxValueMin
        {
            get { return maxVoltageXAntTxValueMin; }
            set { maxVoltageXAntTxValueMin = value; }
        }

        private ushort antennaXAntRxValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the X-Antenna RX-Coil ADC sensor
        /// </summary>
        public ushort AntennaXAntRxValueMax
        {
            get { return antennaXAntRxValueMax; }
            set { antennaXAntRxValueMax = value; }
        }
        private ushort antennaXAntRxValueMin = 0;
        /// <summary>
        /// Minimum limit for the X-Antenna RX-Coil ADC sensor
        /// </summary>
        public ushort AntennaXAntRxValueMin
        {
            get { return antennaXAntRxValueMin; }
            set { antennaXAntRxValueMin = value; }
        }

        private ushort antennaYAntRxValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the Y-Antenna RX-Coil ADC sensor
        /// </summary>
        public ushort AntennaYAntRxValueMax
        {
            get { return antennaYAntRxValueMax; }
            set { antennaYAntRxValueMax = value; }
        }
        private ushort antennaYAntRxValueMin = 0;
        /// <summary>
        /// Minimum limit for the Y-Antenna RX-Coil ADC sensor
        /// </summary>
        public ushort AntennaYAntRxValueMin
        {
            get { return antennaYAntRxValueMin; }
            set { antennaYAntRxValueMin = value; }
        }

        private ushort antennaZAntRxValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the Z-Antenna RX-Coil ADC sensor
        /// </summary>
        public ushort AntennaZAntRxValueMax
        {
            get { return antennaZAntRxValueMax; }
            set { antennaZAntRxValueMax = value; }
        }
        private ushort antennaZAntRxValueMin = 0;
        /// <summary>
        /// Minimum limit for the Z-Antenna RX-Coil ADC sensor
        /// </summary>
        public ushort AntennaZAntRxValueMin
        {
            get { return antennaZAntRxValueMin; }
            set { antennaZAntRxValueMin = value; }
        }

        /// <summary>
        /// The frequency limits are uint, so the default range is 0 to 4294967295.
        /// </summary>
        private uint frequencyValueMax = UInt32.MaxValue;
        /// <summary>
        /// Maximum limit for the detected frequency
        /// </summary>
        public uint FrequencyValueMax
        {
            get { return frequencyValueMax; }
            set { frequencyValueMax = value; }
        }
        private uint frequencyValueMin = 0;
        /// <summary>
        /// Minimum limit for the detected frequency
        /// </summary>
        public uint FrequencyValueMin
        {
            get { return frequencyValueMin; }
            set { frequencyValueMin = value; }
        }

        private ushort backlightOffValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the Backlight off ADC sensor
        /// </summary>
        public ushort BacklightOffValueMax
        {
            get { return backlightOffValueMax; }
            set { backlightOffValueMax = value; }
        }
        private ushort backlightOffValueMin = 0;
        /// <summary>
        /// Minimum limit for the Backlight off ADC sensor
        /// </summary>
        public ushort BacklightOffValueMin
        {
            get { return backlightOffValueMin; }
            set { backlightOffValueMin = value; }
        }

        /// <summary>
        /// The delta limits are ushort, so the allowed on/off difference can never be given a
        /// negative bound.
        /// </summary>
        private ushort backlightDeltaValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the difference between Backlight on and off ADC sensors
        /// </summary>
        public ushort BacklightDeltaValueMax
        {
            get { return backlightDeltaValueMax; }
            set { backlightDeltaValueMax = value; }
        }
        private ushort backlightDeltaValueMin = 0;
        /// <summary>
        /// Minimum limit for the difference between Backlight on and off ADC sensors
        /// </summary>
        public ushort BacklightDeltaValueMin
        {
            get { return backlightDeltaValueMin; }
            set { backlightDeltaValueMin = value; }
        }

        private ushort lightSensorEnvironmentValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the Light sensor measured in environment light
        /// </summary>
        public ushort LightSensorEnvironmentValueMax
        {
            get { return lightSensorEnvironmentValueMax; }
            set { lightSensorEnvironmentValueMax = value; }
        }

        private ushort lightSensorEnvironmentValueMin = 0;
        /// <summary>
        /// Minimum limit for the Light sensor measured in environment light
        /// </summary>
        public ushort LightSensorEnvironmentValueMin
        {
            get { return lightSensorEnvironmentValueMin; }
            set { lightSensorEnvironmentValueMin = value; }
        }

        private ushort lightSensorDeltaValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the difference between Light sensor on and off measurements
        /// </summary>
        public ushort LightSensorDeltaValueMax
        {
            get { return lightSensorDeltaValueMax; }
            set { lightSensorDeltaValueMax = value; }
        }
        private ushort lightSensorDeltaValueMin = 0;
        /// <summary>
        /// Minimum limit for the difference between Light sensor on and off measurements
        /// </summary>
        public ushort LightSensorDeltaValueMin
        {
            get { return lightSensorDeltaValueMin; }
            set { lightSensorDeltaValueMin = value; }
        }

        private ushort senderLedOffValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the Sender LED off asic ADC sensor
        /// </summary>
        public ushort SenderLedOffValueMax
        {
            get { return senderLedOffValueMax; }
            set { senderLedOffValueMax = value; }
        }
        private ushort senderLedOffValueMin = 0;
        /// <summary>
        /// Minimum limit for the Sender LED off asic ADC sensor
        /// </summary>
        public ushort SenderLedOffValueMin
        {
            get { return senderLedOffValueMin; }
            set { senderLedOffValueMin = value; }
        }

        private ushort senderLedDeltaValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the difference between Sender LED off and on asic ADC sensor
        /// </summary>
        public ushort SenderLedDeltaValueMax
        {
            get { return senderLedDeltaValueMax; }
            set { senderLedDeltaValueMax = value; }
        }
        private ushort senderLedDeltaValueMin = 0;
        /// <summary>
        /// Minimum limit for the difference between Sender LED off and on asic ADC sensor
        /// </summary>
        public ushort SenderLedDeltaValueMin
        {
            get { return senderLedDeltaValueMin; }
            set { senderLedDeltaValueMin = value; }
        }

        private ushort speakerValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the Speaker ADC sensor
        /// </summary>
        public ushort SpeakerValueMax
        {
            get { return speakerValueMax; }
            set { speakerValueMax = value; }
        }
        private ushort speakerValueMin = 0;
        /// <summary>
        /// Minimum limit for the Speaker ADC sensor
        /// </summary>
        public ushort SpeakerValueMin
        {
            get { return speakerValueMin; }
            set { speakerValueMin = value; }
        }

        private ushort earPhoneValueMax = ushort.MaxValue;
        /// <summary>
        /// Maximum limit for the EarPhone ADC sensor
        /// </summary>
        public ushort EarPhoneValueMax
        {
            get { return earPhoneValueMax; }
            set { earPhoneValueMax = value; }
        }
        private ushort earPhoneValueMin = 0;
        /// <summary>
        /// Minimum limit for the EarPhone ADC sensor
        /// </summary>
        public ushort EarPhoneValueMin
        {
            get { return earPhoneValueMin; }
            set { earPhoneValueMin = value; }
        }

        /// <summary>
        /// The acceleration differences are signed, so both bounds of an axis may lie below zero
        /// when motion reads lower than idle.
        /// </summary>
        private short accelerationXdiffValueMax = Int16.MaxValue;
        /// <summary>
        /// Maximum limit for the difference between AccelerationX sensor measured during motion and idle
        /// </summary>
        public short AccelerationXdiffValueMax
        {
            get { return accelerationXdiffValueMax; }
            set
            {
                accelerationXdiffValueMax = value;
            }
        }
        private short accelerationXdiffValueMin = Int16.MinValue;
        /// <summary>
        /// Minimum limit for the difference between AccelerationX sensor measured during motion and idle
        /// </summary>
        public short AccelerationXdiffValueMin
        {
            get { return accelerationXdiffValueMin; }
            set { accelerationXdiffValueMin = value; }
        }

        private short accelerationYdiffValueMax = Int16.MaxValue;
        /// <summary>
        /// Maximum limit for the difference between AccelerationY sensor measured during motion and idle
        /// </summary>
        public short AccelerationYdiffValueMax
        {
            get { return accelerationYdiffValueMax; }
            set { accelerationYdiffValueMax = value; }
        }
        private short accelerationYdiffValueMin = Int16.MinValue;
        /// <summary>
        /// Minimum limit for the difference between AccelerationY sensor measured during motion and idle
        /// </summary>
        public short AccelerationYdiffValueMin
        {
            get { return accelerationYdiffValueMin; }
            set { accelerationYdiffValueMin = value; }
        }

        private short accelerationZdiffValueMax = Int16.MaxValue;
        /// <summary>
        /// Maximum limit for the difference between AccelerationZ sensor measured during motion and idle
        /// </summary>
        public short AccelerationZdiffValueMax
        {
            get { return accelerationZdiffValueMax; }
            set { accelerationZdiffValueMax = value; }
        }
        private short accelerationZdiffValueMin = Int16.MinValue;
        /// <summary>
        /// Minimum limit for the difference between AccelerationZ sensor measured during motion and idle
        /// </summary>
        public short AccelerationZdiffValueMin
        {
            get { return accelerationZdiffValueMin; }
            set { accelerationZdiffValueMin = value; }
        }

        /// <summary>
        /// The battery limits are signed like the 1-coil voltages, with a default range of -32768
        /// to 32767.
        /// </summary>
        private short batteriesValueMax = Int16.MaxValue;
        /// <summary>
        /// Maximum limit for the Batteries clean ADC sensor between measuring high or low battery load
        /// </summary>
        public short BatteriesValueMax
        {
            get { return batteriesValueMax; }
            set { batteriesValueMax = value; }
        }

        private short batteriesValueMin = Int16.MinValue;
        /// <summary>
        /// Minimum limit for the Batteries clean ADC sensor between measuring high or low battery load
        /// </summary>
        public short BatteriesValueMin
        {
            get { return batteriesValueMin; }
            set { batteriesValueMin = value; }
        }

        /// <summary>
        /// Unlike the limits above, the timing values have no initializer, so they default to 0
        /// when not assigned.
        /// </summary>
        private ushort testerPowerCycleTime;
        /// <summary>
        /// Power cycle time for the Tester circuit
        /// </summary>
        public ushort TesterPowerCycleTime
        {
            get { return testerPowerCycleTime; }
            set { testerPowerCycleTime = value; }
        }
        private ushort environmentMeasureTime;

        public ushort EnvironmentMeasureTime
        {
            get { return environmentMeasureTime; }
            set { environmentMeasureTime = value; }
        }

        private ushort frequencyMeasureTime;

        public ushort FrequencyMeasureTime
        {
            get { return frequencyMeasureTime; }
            set { frequencyMeasureTime = value; }
        }

        private ushort buttonTimeoutTime;

        public ushort ButtonTimeoutTime
        {
            get { return buttonTimeoutTime; }
            set { buttonTimeoutTime = value; }
        }

        private ushort speakerMeasureTime;

        public ushort SpeakerMeasureTime
        {
            get { return speakerMeasureTime; }
            set { speakerMeasureTime = value; }
        }

        private ushort earPhoneMeasureTime;

        public ushort EarPhoneMeasureTime
        {
            get { return earPhoneMeasureTime; }
            set { earPhoneMeasureTime = value; }
        }

        private ushort wlinkSwitchTime;
        /// <summary>
        /// Time to hold the WLinkSwitch line high after measure has been performed
        /// </summary>
        public ushort WlinkSwitchTime
        {
            get { return wlinkSwitchTime; }
            set { wlinkSwitchTime = value; }
        }

        /// <summary>
        /// Construcor for LimitSet
        /// </summary>
        public LimitSet()
        {
            DeviceServiceInterval = 0;      // default, nothing
        }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>All Limit information as a string</returns>
        public override string ToString()
        {
            // Minor is zero-padded to two digits and the model name is upper-cased. For example,
            // Major 2 and Minor 5 print as "SW 2.05".
            return ""
                + Model.ToString().ToUpper()
                + " HW " + HwVersion.ToString()
                + " SW " + SwVersion.Major + "." + SwVersion.Minor.ToString("D2")
                + " " + TesterModel.ToString();
        }

    }

}

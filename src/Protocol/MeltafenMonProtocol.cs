/*
 * Builds and decodes fixed 23-byte test-command frames (length byte, command byte, 20 parameter
 * bytes, XOR LRC) and routes them by destination address. Send packs one frame and passes it to
 * UsartProtocol for the dongle or the tester, or to LlcProtocol for any other address. Three
 * handlers take incoming frames from the radio link, the dongle and the tester. They copy each
 * frame into a zero-padded 20-byte parameter array and raise ReceiveMeltafenMonCommandEvent. Only
 * the tester path also raises the hardware error event. Callers use Instance(), because every
 * constructed object adds its own set of subscriptions to the lower layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLia.FTDI;
using log4net;
using System.Reflection;

namespace TaldaLia.Protocol
{
    /// <summary>
    /// Protocol to Test the hardware of the Tresor. The general sytnax for the commands is
    ///	<LEN> <COMMAND> <DATA[0..LEN]> <LRC>
    ///
    /// where LEN is the length of add up from DATA[0] until LRC (not included)
    /// </summary>
    public class MeltafenMonProtocol
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the object Instance() hands out; it stays null until the first call.
        /// </summary>
        private static MeltafenMonProtocol uniqueInstance = null;

        /// <summary>
        /// Frame layout by byte index: [0] parameter count, [1] command, [2..21] parameter bytes
        /// padded with zeros, [22] LRC, 23 bytes in all. HEADER_SIZE covers the length and command
        /// bytes.
        /// </summary>
        const byte HEADER_SIZE = 2;
        const byte LENGTH_POSITION = 0;
        const byte LENGTH_SIZE = 1;
        const byte COMMAND_POSITION = (LENGTH_POSITION + LENGTH_SIZE);
        const byte COMMAND_SIZE = 1;
        const byte DATA_POSITION = (COMMAND_POSITION + COMMAND_SIZE);
        /// <summary>
        /// Every frame reserves 20 parameter bytes whatever the real count, and every receive path
        /// drops a length byte above 20.
        /// </summary>
        const byte DATA_SIZE = 20;
        const byte LRC_START = 0;
        /// <summary>
        /// Works out to 22, so the LRC sits right after the last parameter slot and covers bytes 0
        /// through 21.
        /// </summary>
        const byte LRC_POSITION = (HEADER_SIZE + DATA_SIZE);
        const byte LRC_SIZE = 1;

        /// <summary>
        /// Send switches on these values: the dongle and tester addresses take the UsartProtocol
        /// path, and every other value, broadcast included, goes to LlcProtocol. Frames from the
        /// dongle are raised with macAddr 0, which equals MacAddressDongle.
        /// </summary>
        public const uint MacAddressDongle = 0x00000000;
        public const uint MacAddressTester = 0xAFAFAFAF;
        public const uint MacAddressBroadcast = 0xffffffff;

        /// <summary>
        /// Raised for every decoded frame. parameter is a newly allocated 20-byte array, zero past
        /// parameterLength, so subscribers may keep it.
        /// </summary>
        public delegate void ReceiveMeltafenMonCommandDelegate(uint timeStamp, uint macAddr, NBVMON_COMMAND command, byte[] parameter, byte parameterLength);
        public event ReceiveMeltafenMonCommandDelegate ReceiveMeltafenMonCommandEvent;

        /// <summary>
        /// Raised only from the tester path, after ReceiveMeltafenMonCommandEvent, when the command
        /// is TC_HW_ERROR. It receives the same parameter array as that event.
        /// </summary>
        public delegate void ReceiveMeltafenMonTesterHWErrorDelegate(uint timeStamp, uint macAddr, NBVMON_COMMAND command, byte[] parameter, byte parameterLength);
        public event ReceiveMeltafenMonTesterHWErrorDelegate ReceiveMeltafenMonTesterHWErrorEvent;

        /// <summary>
        /// Creates the object on the first call and returns that same object afterwards, so the
        /// handlers are subscribed once.
        /// </summary>
        public static MeltafenMonProtocol Instance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new MeltafenMonProtocol();
            }

            return uniqueInstance;
        }

        /// <summary>
        /// Subscribes to LLC radio frames, LLC tester frames and dongle frames from UsartProtocol.
        /// A second construction adds a second set of handlers, so each incoming frame would then
        /// raise events on both objects.
        /// </summary>
        public MeltafenMonProtocol()
        {
            TaldaLia.Protocol.LlcProtocol.Instance().ReceiveLlcEvent += new LlcProtocol.ReceiveLlcEventDelegate(this.OnReceiveLlcHandler);
            LlcProtocol.Instance().ReceiveLlcEventTester += new LlcProtocol.ReceiveLlcEventDelegate(this.OnReceiveTesterHandler);
            UsartProtocol.Instance().ReceiveMeltafenMonCommandEvent += new UsartProtocol.ReceivedMeltafenMonCommandDelegate(this.OnReceiveMeltafenMonHandler);
        }

        /// <summary>
        /// Command byte found at index 1 of a frame. Received bytes are cast straight to this type,
        /// so a byte with no member is passed on as its numeric value and logs as that number.
        /// </summary>
        public enum NBVMON_COMMAND
        {
            TC_RESET = 0x00,
            TC_FLASH_READ = 0x01,
            TC_FLASH_WRITE = 0x02,
            TC_MEMORY_READ = 0x03,
            TC_MEMORY_WRITE = 0x04,
            TC_SEND_CONTINUOUS = 0x05,
            TC_TRANSMIT_MODE = 0x06,
            TC_KEY_LEFT = 0x07,
            TC_KEY_RIGHT = 0x08,
            TC_KEY_RX = 0x09,
            TC_KEY_HS_SENS = 0x0A,
            TC_RECEIVE_X = 0x0B,
            TC_RECEIVE_Y = 0x0C,
            TC_RECEIVE_Z = 0x0D,
            TC_RECEIVE = 0x0E,
            TC_NORMAL_OPERATION = 0x0F,
            TC_READ_SERIAL_NUMBER = 0x10,
            TC_WRITE_SERIAL_NUMBER = 0x11,
            TC_READ_ADC_VALUE = 0x12,
            TC_READ_PORT_BITS = 0x13,
            TC_SWITCH_LCD_ILLUMINATION = 0x14,
            TC_MAKE_TONE = 0x15,
            TC_EVENT_SEND = 0x16,
            TC_TX_LED = 0x17,
            TC_TUNE_ANTENNA = 0x18,
            TC_CRASH_DUMP = 0x19,
            TC_TRACE_ENABLE = 0x1A,
            TC_TRACE_DISABLE = 0x1B,
            TC_CAPACITORS_X = 0x1C,
            TC_CAPACITORS_Y = 0x1D,
            TC_CAPACITORS_Z = 0x1E,
            TC_SEND_ATUNE = 0x1F,
            TC_RECEIVE_0 = 0x20,
            TC_BAUD_RATE = 0x21,
            TC_CODE_READ = 0x22,
            TC_AMB_ON = 0x23,
            TC_KEY_TX = 0x24,
            TC_TUNE_REPORT = 0x25,
            TC_READ_MAGNITUDE = 0x26,
            TC_RECEIVER_GAIN = 0x27,
            TC_TUNE_TRANSMIT = 0x28,
            TC_WLINK_TRANSMIT = 0x29,
            TC_DISPLAY_TEST = 0x2A,
            TC_STOP = 0x2B,
            TC_CONTROL_LAYER = 0x2C,
            TC_RECEIVE_AGC = 0x2D,
            TC_PARAMETER_READ = 0x2E,
            TC_PARAMETER_WRITE = 0x2F,
            TC_CALIBRATE_TEMPERATURE = 0x30,
            TC_CALIBRATE_VOLTAGE = 0x31,
            TC_READ_TEMPERATURE = 0x32,
            TC_READ_VOLTAGE = 0x33,
            TC_VALUES_READ = 0x34,
            TC_VALUES_WRITE = 0x35,
            TC_ANTENNA_TEST = 0x36,
            TC_READ_RATIOS = 0x37,
            TC_WRITE_RATIOS = 0x38,
            TC_CONTROL_COMMAND = 0x39,
            TC_READ_FLOOR = 0x3A,
            TC_TRANSMIT_POWER = 0x3B,
            TC_GET_SPECTRUM = 0x3D,
            TC_GET_MELTAFEN_VERSION = 0x3E,
            TC_GET_BOOTLOADER_VERSION = 0x3F,
            TC_TEST_COMPASS = 0x40,
            TC_TEST_G_SENSOR = 0x41,
            TC_RESET_FLASH_DATA = 0x42,
            TC_PRINT_SERVICE_LOG = 0x43,
            TC_ADD_SERVICE_LOG = 0x44,
            TC_PRINT_VITAL_LOG = 0x45,
            TC_GET_HEADSET = 0x46,
            TC_ACTIVATE_WLINK = 0x47,
            TC_SELF_TEST = 0x48,
            TC_CALIBRATE_COMPASS = 0x49,
            TC_RX_LED = 0x49,
            TC_STARTUP_COMPLETED = 0x4a,
            TC_WLINK_MODE = 0x4B,
            TC_RESET_BDB = 0x4C,

            // Boot Command IDs
            TC_DEVICE_INFO = 0xC8,
            TC_BOOT_CONFIGURATION = 0xD8,
            TC_BOOT_START = 0xD9,
            TC_BOOT_DATA = 0xDA,
            TC_BOOT_END = 0xDB,
            TC_BOOT_ABORT = 0xDC,
            TC_BOOT_FINISHED = 0xDD,
            TC_BOOT_PARAMETER = 0xDE,

            //Dongle Commands
            TC_DONGLE_MODE = 0xE0,
            TC_SET_DUT_VOLTAGE = 0xE1,
            TC_GET_FREQUENCY = 0xE2,
            TC_CODEC_SOURCE = 0xE3,
            TC_CODEC_ON = 0xE4,
            TC_GET_DONGLE_VERSION = 0xE5,
            TC_SET_DEVICE_TYPE = 0xE6,

            /// <summary>
            /// The tester receive path raises ReceiveMeltafenMonTesterHWErrorEvent for this
            /// command, in addition to the general event.
            /// </summary>
            TC_HW_ERROR = 0xE8,

            TC_BEACON_CMP = 0xF4,
            TC_MERGE_WEIGHTS = 0xF5,
            TC_WLINK_RX_HEADER_OUT = 0xF6,
            TC_WLINK_TX_HEADER_OUT = 0xF7,
            TC_BEACONDB = 0xF8,
            TC_WLINK_RX_OUT = 0xF9,
            TC_WLINK_TX_OUT = 0xFA,
            TC_EDGE_OUT = 0xFB,
            TC_MEMORY_OUT = 0xFC,
            TC_TRACE_OUT = 0xFD,
            TC_DATA_OUT = 0xFE,
            TC_ERROR = 0xFF
        };

        /// <summary>
        /// Parameter identifiers, grouped in blocks by their upper byte. Values run past 0xFF, so
        /// each one needs two bytes wherever it is carried.
        /// </summary>
        public enum READ_WRITE_PARAMETER
        {
            SERIAL_NB = 0x0001,
            DEVICE_NB = 0x0002,
            MAC_ADDRESS = 0x0003,
            DEVICE_TYPE = 0x0004,
            MANUFACTURING_DATE = 0x0005,
            DEVICE_REGION = 0x0006,
            BATMAN_PARAMETERS_BATTERY_TYPE = 0x0100,
            BATMAN_PARAMETERS_LITHIUM_THRESHOLD = 0x0101,
            BATMAN_PARAMETERS_TICKS_OFFSET = 0x0102,
            BATMAN_PARAMETERS_TEMPERATURE_OFFSET = 0x0103,
            BATMAN_PARAMETERS_TEMPERATURE_DELTA = 0x0104,
            BATMAN_PARAMETERS_LOW_PERCENTAGE = 0x0105,
            BATMAN_PARAMETERS_VOLTAGE_SCALE = 0x0106,

            TESTIF_HARDWARE_INDEX = 0x0107,
            TESTIF_STARTUP_CHANNEL = 0x0108,

            BATMAN_PARAMETERS_ALKALINE_TEMP_FACTOR = 0x0110,
            BATMAN_PARAMETERS_ALKALINE_FULL_VOLTAGE = 0x0111,
            BATMAN_PARAMETERS_ALKALINE_EMPTY_VOLTAGE_TX = 0x0112,
            BATMAN_PARAMETERS_ALKALINE_EMPTY_VOLTAGE_TX2 = 0x0113,
            BATMAN_PARAMETERS_LITHIUM_TEMP_FACTOR = 0x0118,
            BATMAN_PARAMETERS_LITHIUM_FULL_VOLTAGE = 0x0119,
            BATMAN_PARAMETERS_LITHIUM_EMPTY_VOLTAGE_TX = 0x011A,
            BATMAN_PARAMETERS_LITHIUM_EMPTY_VOLTAGE_TX2 = 0x011B,
            DSP_PARAMETERS_ANTENNA_X_Y_RATIO = 0x0120,
            DSP_PARAMETERS_ANTENNA_X_Z_RATIO = 0x0121,
            DSP_PARAMETERS_ANTENNA_Y_ANGLE_OFFSET = 0x0122,
            DSP_PARAMETERS_ANTENNA_Y_GROUP_DELAY = 0x0123,
            DSP_PARAMETERS_ANTENNA_X_TX_CAP_OFFSET = 0x0124,
            DSP_PARAMETERS_ANTENNA_ANGLE_ROTATION = 0x0125,    // reserved
            DSP_PARAMETERS_ANTENNA_TUNE_DWORD = 0x0126,    // reserved
            DSP_PARAMETERS_ANTENNA_X_RX_CAP_OFFSET = 0x0127,
            DSP_PARAMETERS_TX_PULSE_INTERVAL = 0x0128,
            DSP_PARAMETERS_TX_LED_DURATION = 0x0129,
            DSP_PARAMETERS_TX_FULL_POWER = 0x012A,
            DSP_PARAMETERS_TX_REDUCED_POWER = 0x012B,
            DSP_PARAMETERS_ANTENNA_Y_RX_CAP_OFFSET = 0x012C,
            DSP_PARAMETERS_ANTENNA_Z_RX_CAP_OFFSET = 0x012D,

            DSP_PARAMETERS_DETECTION_MIN_LO_FREQUENCY = 0x0130,
            DSP_PARAMETERS_DETECTION_MAX_LO_FREQUENCY = 0x0131,
            DSP_PARAMETERS_DETECTION_DOWN_TO_UP_RATIO = 0x0132,
            DSP_PARAMETERS_DETECTION_REFERENCE_MARGIN = 0x0133,
            DSP_PARAMETERS_DETECTION_SIGNAL_FACTOR = 0x0134,
            DSP_PARAMETERS_DETECTION_Y_LIMIT = 0x0135,    // reserved
            DSP_PARAMETERS_DETECTION_MIN_FILTER_BW = 0x0136,
            DSP_PARAMETERS_DETECTION_Z_ANTENNA_GAIN = 0x0137,    // reserved
            DSP_PARAMETERS_DETECTION_RX_HIGH_GAIN = 0x0138,

            DSP_PARAMETERS_GROUP_CHECK = 0x0140,
            DSP_PARAMETERS_FFT = 0x0144,
            DSP_PARAMETERS_AGC = 0x0148,
            DSP_PARAMETERS_AGC_MAX_FLOOR = 0x0149,
            DSP_PARAMETERS_ANTEST = 0x014C,
            DSP_PARAMETERS_HEADSET = 0x0150,
            DSP_PARAMETERS_LCD_ILLUMINATION = 0x0154,
            DSP_PARAMETERS_AUDIO = 0x0158,

            ACMAIN_PARAMETERS = 0x0159,    // reserved

            CPMAIN_PARAMETERS = 0x0160,
            DSP_PARAMETERS_AUDIO_NOISE = 0x0161,    // reserved

            BOOTLOADER_SETTINGS_WLINK_MAC_TYPE = 0x0200,
            BOOTLOADER_SETTINGS_START_MODE = 0x201,    // reserved

            WARRANTY_EXP_DATE = 0x0210,
            NEXT_SERVICE_DATE = 0x0211,
            RELEASE_TYPE = 0x0212,    // reserved

            CTLTOP_PARAMETERS_TEST_MODE_ENABLED = 0x0220,
            CTLTOP_PARAMETERS_DEVICE_LIFE_TIME = 0x0221,
            CTLTOP_PARAMETERS_DEVICE_RX_TIME = 0x0223,

            GROUP_TEST_TYPE = 0x0224,

            MULTI_PARAMETERS_CFG_MIN_PERIOD = 0x0230,
            MULTI_PARAMETERS_CFG_MAX_PERIOD = 0x0231,

            MMI_SETTINGS_TEST_MENUE_SUPPORTED_B = 0x0240,
            MMI_SETTINGS_STARTUP_IMAGE = 0x0241,

            // 2.3ed
            SHOW_MENU_SETTINGS_B = 0x0300,
            SHOW_MENU_RESET_B = 0x0301,
            SHOW_MENU_VITAL_SENSOR_TEST_B = 0x0302,
            SHOW_MENU_COMPASS_CALIBRATION_B = 0x0303,
            SHOW_MENU_SERVICE_B = 0x0304,
            SHOW_MENU_GROUP_TEST_B = 0x0305,

            // 2.3ed Settings
            SHOW_MENU_MANUAL_GAIN_B = 0x0320,
            MANUAL_GAIN_B = 0x0321,
            SHOW_MENU_VITAL_B = 0x0322,
            SHOW_MENU_VITAL_EXTENDED_B = 0x0323,
            VITAL_INFO = 0x0324,
            SHOW_MENU_REVERT_TIMEOUT_B = 0x0325,
            REVERT_TIMEOUT = 0x0326,
            SHOW_MENU_MOTION_NO_REVERT_B = 0x0327,
            MOTION_NO_REVERT_B = 0x0328,
            SHOW_MENU_GROUP_TEST_MODE_B = 0x0329,
            GROUP_TEST_MODE = 0x032A,
            SHOW_MENU_PINPOINT_LOOK_B = 0x032B,
            PINPOINT_LOOK = 0x032C,
            SHOW_MENU_PINPOINT_AUDIO_B = 0x032D,
            PINPOINT_AUDIO_B = 0x032E,
            SHOW_MENU_LANGUAGE_B = 0x032F,
            LANGUAGE = 0x0330,
            SHOW_MENU_WLINK_B = 0x0332,
            WLINK_MODE = 0x0333,
            SHOW_MENU_SEARCH_MODE_B = 0x0334,
            SEARCH_MODE = 0x0335,
            SHOW_MENU_ANALOG_MODE_EXTENDED_B = 0x0336,
            SHOW_MENU_PROFILE_B = 0x0337,
            PROFILE = 0x0338,
            SHOW_MENU_ANALOG_TONE_B = 0x0339,
            ANALOG_TONE_B = 0x033A,
            SHOW_MENU_GROUP_TEST_TYPE_B = 0x033B,
            SHOW_MENU_CONTRAST_B = 0x033C,
            CONTRAST = 0x033D,
            SHOW_MENU_DIRECTION_TONE_B = 0x033E,
            DIRECTION_TONE = 0x033F,
            DARK_MODE_B = 0x0340,
            SILENT_MODE_B = 0x0341,

            SHOW_MENU_OWNER_B = 0x0350,
            OWNER0_S = 0x0351,
            OWNER1_S = 0x0352,
            OWNER2_S = 0x0353,
            OWNER3_S = 0x0354,
            OWNER4_S = 0x0355,

            INVENTAR_NB = 0x0361,

            DONGLE_SETTINGS_DONGLE_TYPE = 0x0A00,
            DONGLE_SETTINGS_GOLDEN_DEVICE = 0x0A01,

            COMPASS_STATE,    // no id is given anywhere in the code (README): numbered on from the member above, 0x0A02

        };

        /// <summary>
        /// Hardware error codes numbered from 1; no member stands for 0.
        /// </summary>
        public enum HW_ERRORS
        {
            HW_ERROR_X_RX = 1,
            HW_ERROR_Y_RX = 2,
            HW_ERROR_Z_RX = 3,
            HW_ERROR_V_REF = 4,
            HW_ERROR_V_USB = 5,
            HW_ERROR_V_DUT_LOW = 6,
            HW_ERROR_V_DUT_HIGH = 7,
            HW_ERROR_I_DUT = 8,
            HW_ERROR_ACCEL = 9,
            HW_ERROR_QUARZ = 10,
            HW_ERROR_SHORT = 11
        };

        /// <summary>
        /// Packs command and data into one frame, sets its LRC and returns the result of the
        /// lower-layer send. data may be null for a command without parameters. It should hold at
        /// most 20 bytes: receivers drop a length above 20, and more than 21 bytes makes CopyTo
        /// throw, because only 21 bytes follow DATA_POSITION.
        /// </summary>
        public bool Send(FtdiDriver driver, uint macAdr, NBVMON_COMMAND command, byte[] data)
        {
            bool retVal = false;
            // tempTestIfData is the bare frame. testIfData is the same frame shifted by one behind
            // a leading 1; it is used only for the tester, and its last byte stays 0.
            byte[] tempTestIfData = new byte[HEADER_SIZE + DATA_SIZE + LRC_SIZE];
            byte[] testIfData = new byte[HEADER_SIZE + DATA_SIZE + LRC_SIZE + 2];

            tempTestIfData[COMMAND_POSITION] = (byte)command;
            
            if (data != null)
            {
                // The length byte is the real parameter count, not the 20-byte slot; unused slots
                // keep the 0 they got when the array was created.
                tempTestIfData[LENGTH_POSITION] = (byte)data.GetLength(0);
                data.CopyTo(tempTestIfData, DATA_POSITION);
            }
            else
            {
                tempTestIfData[LENGTH_POSITION] = 0;
            }

            byte lrc = 0;

            // XOR of bytes 0 through 21, padding included. Example: length 1, command
            // TC_READ_SERIAL_NUMBER (0x10), data {0x05} gives 0x01 ^ 0x10 ^ 0x05 = 0x14, stored at
            // index 22. The zero slots do not change the result.
            for (int i = 0; i < (HEADER_SIZE + DATA_SIZE); i++)
            {
                lrc ^= tempTestIfData[i];
            }
            
            tempTestIfData[LRC_POSITION] = lrc;
            // The leading 1 goes in front of the frame for the tester, which fills 24 of the 25
            // bytes.
            testIfData[0] = 1;
            tempTestIfData.CopyTo(testIfData, 1);

            if (macAdr == MacAddressDongle)
            {
                log.Info("->   DONGLE    Command:" + command.ToString());
                // Only the first 22 bytes go into the USART frame, so the dongle never gets the
                // LRC; this matches the dongle receive path, which checks no LRC.
                retVal = UsartProtocol.Instance().Send(ref driver, UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_NBVMON, tempTestIfData, HEADER_SIZE + DATA_SIZE, false);
            }
            else if (macAdr == MacAddressTester)
            {
                log.Info("->   DONGLE    Command:" + command.ToString());
                // On the tester path UsartProtocol writes the whole 25-byte testIfData buffer
                // unframed; the length argument does not limit it there.
                retVal = UsartProtocol.Instance().Send(ref driver, UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_NBVMON, testIfData, HEADER_SIZE + DATA_SIZE, true);
            }
            else
            {
                log.Info("-> " + macAdr.ToString("X") + " Command:" + command.ToString());
                // Any other address, broadcast included, goes over LLC as a MeltafenMonInput
                // message carrying all 23 bytes, LRC included.
                retVal = TaldaLia.Protocol.LlcProtocol.Instance().Send(driver, macAdr, TaldaLia.Protocol.LlcProtocol.LlcMessageTypes.MeltafenMonInput, tempTestIfData, (HEADER_SIZE + DATA_SIZE + LRC_SIZE), false);
            }
            return retVal;
        }

        /// <summary>
        /// Decodes only MeltafenMonOutput messages from the radio link and ignores other types. It
        /// reads 23 bytes from offset whatever length says, so data must hold a full frame there. A
        /// frame with a wrong LRC or a length byte above 20 is dropped without a log entry.
        /// </summary>
        private void OnReceiveLlcHandler(uint timeStamp, uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            byte lrc;
            byte[] parameter = new byte[DATA_SIZE];

            if (messageType == LlcProtocol.LlcMessageTypes.MeltafenMonOutput)
            {
                // Check LRC
                lrc = 0;
                // Same XOR over bytes 0..21 as Send, counted from offset; for an intact frame it
                // equals the byte at offset + 22.
                for (int i = 0; i < (HEADER_SIZE + DATA_SIZE); i++)
                {
                    lrc ^= data[i+offset];
                }

                if (data[LRC_POSITION+offset] == lrc && data[LENGTH_POSITION + offset] <= DATA_SIZE)
                {
                    NBVMON_COMMAND command = (NBVMON_COMMAND)data[COMMAND_POSITION+offset];
                    // Copies only the announced parameter bytes; the rest of parameter stays 0.
                    for (int i = 0; i < data[LENGTH_POSITION+offset]; i++)
                    {
                        parameter[i] = data[DATA_POSITION + i + offset];
                    }
                    // The logged length is the LLC message length, not the parameter count.
                    log.Info("<-  Command:" + command.ToString() + " Length:" + length.ToString());
                    if (ReceiveMeltafenMonCommandEvent != null)
                    {
                        ReceiveMeltafenMonCommandEvent(timeStamp, macAddr, command, parameter, data[LENGTH_POSITION + offset]);
                    }
                }
            }
        }
        



        //from dongle - without lrc
        private void OnReceiveMeltafenMonHandler(uint timeStamp, byte[] data, byte offset, byte length)
        {
            // UsartProtocol calls this with its receive buffer and offset 8, so command and length
            // are read relative to the USART payload. macAddr stays 0, equal to MacAddressDongle,
            // so subscribers can tell dongle frames from radio frames.
            uint macAddr = 0;
            byte[] parameter = new byte[DATA_SIZE];
            // Read before the length check so that the warning can name the command.
            NBVMON_COMMAND command = (NBVMON_COMMAND)data[COMMAND_POSITION + offset];

            // A length above 20 would overrun parameter, so the frame is logged and dropped.
            if (data[LENGTH_POSITION + offset] > DATA_SIZE)
            {
                log.Warn("<-  Dongle TestIf Command:" + command.ToString() + " invalid parameter length:" + data[LENGTH_POSITION + offset].ToString());
                return;
            }
            
                // The copy must happen here: UsartProtocol shifts its receive buffer as soon as
                // this handler returns, so data cannot be kept.
                for (int i = 0; i < data[LENGTH_POSITION + offset]; i++)
                {
                    parameter[i] = data[DATA_POSITION + i + offset];
                }
            // The logged length is the USART size byte, not the parameter count.
            log.Info("<-  Dongle TestIf Command:" + command.ToString() + " Length:" + length.ToString());

            if (ReceiveMeltafenMonCommandEvent != null)
            {
                ReceiveMeltafenMonCommandEvent(timeStamp, macAddr, command, parameter, data[LENGTH_POSITION + offset]);
            }

        }

        //for receiving tester data
        private void OnReceiveTesterHandler(uint timeStamp, uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            // Reads the tester frame at fixed positions, one byte past the plain layout: length at
            // data[1], command at data[2], parameters from data[3], whatever offset is.
            // messageType is not consulted and no LRC is checked.
            byte[] parameter = new byte[DATA_SIZE];
            NBVMON_COMMAND command = (NBVMON_COMMAND)data[MeltafenMonProtocol.COMMAND_POSITION + 1];

            // data[1] sets the copy count and data[offset] is reported as the parameter length.
            // Both are checked against 20, so neither can exceed the parameter array.
            if (data[MeltafenMonProtocol.LENGTH_POSITION + 1] > DATA_SIZE || data[MeltafenMonProtocol.LENGTH_POSITION + offset] > DATA_SIZE)
            {
                log.Warn("<-  Command:" + command.ToString() + " invalid parameter length:" + data[MeltafenMonProtocol.LENGTH_POSITION + 1].ToString());
                return;
            }

                for (int i = 0; i < data[MeltafenMonProtocol.LENGTH_POSITION + 1]; i++)
                {
                    parameter[i] = data[MeltafenMonProtocol.DATA_POSITION + 1 + i];
                }
                log.Info("<-  Command:" + command.ToString() + " Length:" + length.ToString());
                if (ReceiveMeltafenMonCommandEvent != null)
                {
                    // Reports data[offset] as the parameter length; it matches the copy count when
                    // offset is 1.
                    ReceiveMeltafenMonCommandEvent(timeStamp, macAddr, command, parameter, data[MeltafenMonProtocol.LENGTH_POSITION + offset]);
                }
            // TC_HW_ERROR frames raise the hardware error event second, with the same parameter
            // array the general event received.
            if (command == NBVMON_COMMAND.TC_HW_ERROR)
            {
                if (ReceiveMeltafenMonTesterHWErrorEvent != null)
                {
                    ReceiveMeltafenMonTesterHWErrorEvent(timeStamp, macAddr, command, parameter, data[MeltafenMonProtocol.LENGTH_POSITION + offset]);
                }
            }
        }
    }

    
}

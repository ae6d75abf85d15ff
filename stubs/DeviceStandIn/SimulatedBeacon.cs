// Stand-in for a beacon (not attached here) in the simulated dongle's radio range: it answers the
// NBVMON frames the program sends it over LLC from the state it keeps (parameters, versions,
// battery, self test, mode, service and vital logs), its bootloader takes firmware updates and
// start pictures, and on the tester's adapter it answers the function test's hardware commands.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    internal class SimulatedBeacon
    {
        private const byte TypeMonitorOutput = 0x00;
        private const byte TypeMonitorInput = 0x01;
        private const byte TypeUpgradeStart = 0xE2;
        private const byte TypeUpgradeData = 0xE4;
        private const byte TypeUpgradeFinished = 0xE6;
        private const byte TypeUpgradeAbort = 0xE8;
        private const byte TypeBinaryStart = 0xE9;
        private const byte TypeBinaryData = 0xEB;
        private const byte TypeBinaryFinished = 0xED;
        private const byte TypeBinaryAbort = 0xEF;

        /// <summary>
        /// Answer codes of the bootloader's acknowledgements.
        /// </summary>
        private const byte LoaderOk = 0x00;
        private const byte LoaderRefused = 0x01;
        private const byte LoaderCrcError = 0x0E;

        private const int PacketDataLength = 22;
        private const byte StartupImage = 0;
        private const int PictureMaxLength = 2048;

        /// <summary>
        /// Written 1 before a restart, the beacon starts in its bootloader.
        /// </summary>
        private const uint UpdateOnRestartParameter = 513;
        public const byte ModeBootLoader = 0x0C;

        private const byte Reset = 0x00;
        private const byte MemoryRead = 0x03;
        private const byte SendContinuous = 0x05;
        private const byte TransmitMode = 0x06;
        private const byte ReceiveX = 0x0B;
        private const byte ReceiveZ = 0x0D;
        private const byte NormalOperation = 0x0F;
        private const byte ReadAdc = 0x12;
        private const byte ReadPortBits = 0x13;
        private const byte LcdIllumination = 0x14;
        private const byte MakeTone = 0x15;
        private const byte TxLed = 0x17;
        private const byte CrashDump = 0x19;
        private const byte AmbientLightDetector = 0x23;
        private const byte ReadMagnitude = 0x26;
        private const byte DisplayTest = 0x2A;
        private const byte ReadVoltage = 0x33;
        private const byte AntennaTest = 0x36;
        private const byte ControlCommand = 0x39;
        private const byte GetVersion = 0x3E;
        private const byte GetBootloaderVersion = 0x3F;
        private const byte TestGSensor = 0x41;
        private const byte ResetFlashData = 0x42;
        private const byte PrintServiceLog = 0x43;
        private const byte AddServiceLog = 0x44;
        private const byte PrintVitalLog = 0x45;
        private const byte ActivateWlink = 0x47;
        private const byte SelfTest = 0x48;
        private const byte CalibrateCompass = 0x49;
        private const byte StartupCompleted = 0x4A;
        private const byte WlinkMode = 0x4B;

        private const uint ControlSelfTestResult = 0xDF01;
        private const uint ControlGetMode = 0xDF05;
        private const uint ControlSoftReset = 0xDEA0;
        private const uint ControlAccelerationTraceOff = 0xC200;
        private const uint ControlAccelerationTraceOn = 0xC201;
        private const uint ControllerChipAddress = 0xFFFFF240;

        private const byte FlashVitalLog = 1;
        private const byte FlashServiceLog = 2;
        private const byte FlashSettings = 16;

        private const byte AdcBatteryVoltage = 1;
        private const byte AdcAmbientBrightness = 6;

        /// <summary>
        /// Self-test bits the beacon sets from its battery: low below 10 %, empty below 5 %.
        /// </summary>
        private const uint SelfTestBatteryLow = 1;
        private const uint SelfTestBatteryEmpty = 2;

        /// <summary>
        /// Input port bits (1 = released, switch contact open, earphone out): left and right
        /// button, the switch's TX contact, the earphone sense, the switch's RX contact.
        /// </summary>
        public const byte PortIdle = 0x1F;
        public const byte PortLeftPressed = 0x1E;
        public const byte PortRightPressed = 0x1D;
        public const byte PortSearch = 0x1B;
        public const byte PortEarphonePlugged = 0x17;

        private const uint TestModeParameter = 544;
        private const uint CompassStateParameter = 0x0A02;
        private const int ToneLengthMs = 300;

        public const byte ModeTransmitNormal = 3;

        /// <summary>
        /// Ids of the show-menu switches (1 = shown) and the settings with their factory values.
        /// </summary>
        private static readonly uint[] menuParameters = { 768, 769, 770, 771, 772, 773, 800, 802, 803, 805, 807, 809, 811, 813, 815, 818, 820, 822, 823, 825, 827, 828, 830, 848 };
        private static readonly Dictionary<uint, byte> settingParameters = new Dictionary<uint, byte>
        {
            { 548, 0 },   // group test type Digital3D
            { 801, 0 },   // analog mode Auto
            { 804, 1 },   // vital info On
            { 806, 1 },   // revert timeout 4 min
            { 808, 0 },   // no revert in motion Off
            { 810, 0 },   // group test mode Tour
            { 812, 1 },   // pinpoint look Arrow
            { 814, 1 },   // pinpoint audio On
            { 816, 1 },   // language English
            { 819, 1 },   // W-Link Europe
            { 821, 1 },   // search mode Standard
            { 824, 1 },   // profile Basic
            { 826, 0 },   // tone Distance
            { 829, 5 },   // contrast
            { 831, 0 },   // direction tone
            { 832, 0 },   // dark mode Off
            { 833, 0 },   // silent mode Off
        };
        private const uint FirstOwnerParameter = 0x0351;
        private const int OwnerLines = 5;
        private const int OwnerLineLength = 16;

        public readonly uint MacAddress;
        public readonly string SerialNumber;
        public readonly bool IsPulse;
        public byte Mode = ModeTransmitNormal;

        /// <summary>
        /// The main switch: on (SEND or SEARCH) or off.
        /// </summary>
        public bool SwitchedOn = true;
        /// <summary>
        /// On the tester's adapter the batteries are out and the tester supplies the beacon.
        /// </summary>
        public bool OnAdapter;
        private int supplyMillivolts;
        /// <summary>
        /// What the inputs read: buttons, switch, earphone plug (PortIdle = released, SEND, out).
        /// </summary>
        public byte PortBits = PortIdle;
        public bool SensorCovered;

        private readonly Devices devices;
        private readonly uint hardwareFaults;
        private bool lcdIllumination;
        private bool txLed;
        private bool displayPattern;
        private bool sendContinuous;
        private bool transmitting;
        private int receiveAxis = -1;
        private bool lightDetector;
        private DateTime toneStart = DateTime.MinValue;

        private readonly ParameterTable parameters = new ParameterTable();
        private readonly List<byte[]> serviceLog = new List<byte[]>();
        private readonly List<byte[]> vitalLog = new List<byte[]>();
        private readonly int hardwareIndex = 1;
        private int major;
        private int minor;
        private int build;
        private readonly byte bootloaderMajor = 3;
        private readonly byte bootloaderMinor = 4;
        private readonly byte controllerChip = 0x41;
        private int batteryPercent;
        private bool accelerationTrace;
        private bool inBootloader;
        private Transfer upgradeImage;
        private Transfer pictureImage;
        private byte[] startupPicture;

        /// <summary>
        /// A beacon made on the given day, switched on, in transmit mode, with a few service and
        /// vital log entries since then.
        /// </summary>
        public SimulatedBeacon(Devices devices, uint macAddress, string serialNumber, string owner, int major, int minor, int build, DateTime made, int batteryPercent, uint hardwareFaults)
        {
            this.devices = devices;
            this.hardwareFaults = hardwareFaults;
            MacAddress = macAddress;
            IsPulse = (macAddress & 0xFFF00000) == 0x4D000000;
            SerialNumber = serialNumber;
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.batteryPercent = batteryPercent;

            parameters[1] = Bytes.Ascii(serialNumber, 10);
            parameters[2] = Bytes.Ascii("N" + serialNumber.Substring(1), 10);
            parameters[4] = new byte[] { 0 };   // region Europe
            parameters[5] = Bytes.Date(made);
            parameters[0x0100] = new byte[] { 0, (byte)(macAddress & 1) };   // battery type: alkaline or lithium
            parameters[0x0210] = Bytes.Date(made.AddYears(3));
            parameters[0x0211] = Bytes.Date(made.AddYears(3));
            parameters[0x0221] = Bytes.UInt32BigEndian((uint)(DateTime.Today - made).TotalDays * 90);
            parameters[0x0223] = Bytes.UInt32BigEndian((uint)(DateTime.Today - made).TotalDays * 4);
            parameters[881] = Bytes.Ascii("INV" + serialNumber.Substring(serialNumber.Length - 4), 10);
            parameters[CompassStateParameter] = new byte[] { 1 };   // compass calibrated
            SetFactorySettings();
            parameters[FirstOwnerParameter] = Bytes.Ascii(owner, OwnerLineLength);

            for (int year = 0; made.AddYears(year) < DateTime.Today; year++)
            {
                AddServiceLogEntry(made.AddYears(year), 0, (ushort)(year * 5000 + 120), (ushort)(year * 3 + 1));
                vitalLog.Add(Bytes.Concat(Bytes.UInt32LittleEndian((uint)(year * 900 + 60)),
                    Bytes.Concat(Bytes.UInt32LittleEndian((uint)(year * 40 + 2)), Bytes.UInt32LittleEndian((uint)(31 + year)))));
            }
        }

        /// <summary>
        /// Whether the beacon runs: on the adapter while the tester supplies it, else while it
        /// is switched on and its batteries are not flat.
        /// </summary>
        public bool PoweredOn
        {
            get { return OnAdapter ? (supplyMillivolts > 0) : (SwitchedOn && (batteryPercent > 0)); }
        }

        /// <summary>
        /// The voltage the beacon runs on: the tester's supply, or its batteries (3.0 V empty to
        /// 3.6 V full).
        /// </summary>
        public int SupplyMillivolts
        {
            get { return OnAdapter ? supplyMillivolts : 3000 + 6 * batteryPercent; }
        }

        /// <summary>
        /// Battery percentage as the beacon measures it; on the adapter from the tester's supply.
        /// </summary>
        private int BatteryPercent
        {
            get { return OnAdapter ? Math.Max(0, Math.Min(100, (supplyMillivolts - 2200) / 10)) : batteryPercent; }
        }

        /// <summary>
        /// The self-test word: the beacon's hardware faults, and on batteries its battery state.
        /// </summary>
        private uint SelfTestValue
        {
            get
            {
                uint value = hardwareFaults;
                if (!OnAdapter && (batteryPercent < 10))
                {
                    value |= SelfTestBatteryLow;
                }
                if (!OnAdapter && (batteryPercent < 5))
                {
                    value |= SelfTestBatteryEmpty;
                }
                return value;
            }
        }

        /// <summary>
        /// Current drawn from the tester, in mA: the beacon itself and what is switched on.
        /// </summary>
        public int SupplyCurrent
        {
            get
            {
                if (!PoweredOn)
                {
                    return 0;
                }
                return 6 + (lcdIllumination ? 12 : 0) + (txLed ? 4 : 0) + (displayPattern ? 1 : 0) + (sendContinuous ? 9 : 0) + ((receiveAxis >= 0) ? 3 : 0);
            }
        }

        /// <summary>
        /// The 457 kHz carrier in Hz while the beacon sends, else 0.
        /// </summary>
        public int TransmitFrequency
        {
            get { return (PoweredOn && !inBootloader && (transmitting || sendContinuous || (Mode == ModeTransmitNormal))) ? 456990 + (int)(MacAddress % 7) : 0; }
        }

        /// <summary>
        /// True while a tone made with TC_MAKE_TONE sounds.
        /// </summary>
        public bool ToneSounding(DateTime now)
        {
            return now < toneStart.AddMilliseconds(ToneLengthMs);
        }

        public bool ToneStartedSince(DateTime time)
        {
            return toneStart > time;
        }

        public bool EarphonePlugged
        {
            get { return (PortBits & 0x08) == 0; }
        }

        /// <summary>
        /// The tester sets the voltage it supplies on the adapter; a beacon that gets power
        /// starts.
        /// </summary>
        public void Supply(int millivolts)
        {
            bool was = PoweredOn;
            supplyMillivolts = millivolts;
            PowerChanged(was);
        }

        public void PlaceOnAdapter(int millivolts)
        {
            bool was = PoweredOn;
            OnAdapter = true;
            supplyMillivolts = millivolts;
            PowerChanged(was);
        }

        /// <summary>
        /// Takes the beacon off the adapter; with batteries it runs on them (new ones are full).
        /// </summary>
        public void RemoveFromAdapter(bool newBatteries)
        {
            bool was = PoweredOn;
            OnAdapter = false;
            supplyMillivolts = 0;
            if (newBatteries)
            {
                batteryPercent = 100;
            }
            PowerChanged(was);
        }

        public void SwitchTo(bool on)
        {
            bool was = PoweredOn;
            SwitchedOn = on;
            PowerChanged(was);
        }

        /// <summary>
        /// A beacon that loses power forgets its test settings; one that gets power starts up and
        /// reports that it has started.
        /// </summary>
        private void PowerChanged(bool wasPowered)
        {
            if (wasPowered && !PoweredOn)
            {
                lcdIllumination = false;
                txLed = false;
                displayPattern = false;
                sendContinuous = false;
                transmitting = false;
                receiveAxis = -1;
                lightDetector = false;
            }
            else if (!wasPowered && PoweredOn)
            {
                Restart();
                devices.Dongle.Started(this, new Message(StartupCompleted).ToFrame(true));
            }
        }

        /// <summary>
        /// One LLC frame for this beacon: type and the 23 bytes after the address. Returns the
        /// answers, each as type followed by 23 bytes. In its bootloader the beacon answers only the
        /// firmware upgrade messages.
        /// </summary>
        public List<byte[]> Receive(byte type, byte[] data)
        {
            List<byte[]> replies = new List<byte[]>();
            if (inBootloader)
            {
                Upgrade(type, data, replies);
            }
            else if (type == TypeMonitorInput)
            {
                Message request = (Bytes.Lrc(data, 0, 22) == data[22]) ? Message.Parse(data, 0) : null;
                if (request != null)
                {
                    foreach (Message reply in Monitor(request))
                    {
                        replies.Add(Bytes.Concat(new byte[] { TypeMonitorOutput }, reply.ToFrame(true)));
                    }
                }
            }
            else
            {
                Picture(type, data, replies);
            }
            return replies;
        }

        /// <summary>
        /// The bootloader: start (answered with the running version and the hardware index), data
        /// packets of 22 bytes by sequence number, finish with the CRC-16 over every packet
        /// received and the code size. A good image is started: the beacon then runs the version
        /// the image names in its first eight bytes ("MMmm" and the build, ASCII digits).
        /// </summary>
        private void Upgrade(byte type, byte[] data, List<byte[]> replies)
        {
            switch (type)
            {
                case TypeUpgradeStart:
                    upgradeImage = new Transfer(int.MaxValue);
                    byte[] version = Bytes.Ascii(major.ToString("00") + minor.ToString("00"), 4);
                    replies.Add(Loader(type + 1, data[0], LoaderOk, version[0], version[1], version[2], version[3], 0, (byte)hardwareIndex));
                    break;
                case TypeUpgradeData:
                    TakePacket(ref upgradeImage, type, TypeUpgradeAbort, data, replies);
                    break;
                case TypeUpgradeFinished:
                    if (upgradeImage == null)
                    {
                        return;
                    }
                    byte[] image = upgradeImage.Data.ToArray();
                    uint size = Bytes.ReadUInt32BigEndian(data, 4);
                    if ((Bytes.Crc16(image, image.Length) != ((data[1] << 8) | data[2])) || (size > image.Length))
                    {
                        replies.Add(Loader(type + 1, data[0], LoaderCrcError));
                    }
                    else if (!StartFirmware(image))
                    {
                        replies.Add(Loader(type + 1, data[0], LoaderRefused));
                    }
                    else
                    {
                        replies.Add(Loader(type + 1, data[0], LoaderOk));
                    }
                    upgradeImage = null;
                    break;
                case TypeUpgradeAbort:
                    upgradeImage = null;
                    break;
            }
        }

        /// <summary>
        /// Takes the version record at the start of a received image and leaves the bootloader;
        /// false when the image carries none.
        /// </summary>
        private bool StartFirmware(byte[] image)
        {
            int[] digits = new int[8];
            for (int i = 0; i < digits.Length; i++)
            {
                if ((image.Length <= i) || (image[i] < '0') || (image[i] > '9'))
                {
                    return false;
                }
                digits[i] = image[i] - '0';
            }
            major = digits[0] * 10 + digits[1];
            minor = digits[2] * 10 + digits[3];
            build = digits[4] * 1000 + digits[5] * 100 + digits[6] * 10 + digits[7];
            inBootloader = false;
            Mode = ModeTransmitNormal;
            return true;
        }

        /// <summary>
        /// The start picture: start with type and length, data packets of 22 bytes by sequence
        /// number, finish with the CRC-16 over the picture's bytes. The beacon keeps the picture.
        /// </summary>
        private void Picture(byte type, byte[] data, List<byte[]> replies)
        {
            switch (type)
            {
                case TypeBinaryStart:
                    int length = (int)Bytes.ReadUInt32BigEndian(data, 3);
                    bool accepted = (data[1] == StartupImage) && (length > 0) && (length <= PictureMaxLength);
                    pictureImage = accepted ? new Transfer(length) : null;
                    replies.Add(Loader(type + 1, data[0], accepted ? LoaderOk : LoaderRefused));
                    break;
                case TypeBinaryData:
                    TakePacket(ref pictureImage, type, TypeBinaryAbort, data, replies);
                    break;
                case TypeBinaryFinished:
                    if (pictureImage == null)
                    {
                        return;
                    }
                    byte[] picture = pictureImage.Data.ToArray();
                    bool good = (picture.Length == pictureImage.Length) && (Bytes.Crc16(picture, picture.Length) == ((data[1] << 8) | data[2]));
                    if (good)
                    {
                        startupPicture = picture;
                    }
                    replies.Add(Loader(type + 1, data[0], good ? LoaderOk : LoaderCrcError));
                    pictureImage = null;
                    break;
                case TypeBinaryAbort:
                    pictureImage = null;
                    break;
            }
        }

        /// <summary>
        /// Data received in packets of 22 bytes numbered by a sequence byte, up to a length.
        /// </summary>
        private class Transfer
        {
            public readonly List<byte> Data = new List<byte>();
            public readonly int Length;
            private byte sequence;

            public Transfer(int length)
            {
                Length = length;
            }

            /// <summary>
            /// Takes a packet [sequence][22 bytes]; the last packet again is taken as a repeat;
            /// false for any other sequence number.
            /// </summary>
            public bool Take(byte[] packet)
            {
                if (packet[0] == sequence)
                {
                    for (int i = 1; (i <= PacketDataLength) && (Data.Count < Length); i++)
                    {
                        Data.Add(packet[i]);
                    }
                    sequence++;
                    return true;
                }
                return packet[0] == (byte)(sequence - 1);
            }
        }

        /// <summary>
        /// A data packet of a transfer under way is acknowledged with its sequence number; one out
        /// of sequence ends the transfer with an abort.
        /// </summary>
        private static void TakePacket(ref Transfer transfer, byte type, byte abortType, byte[] data, List<byte[]> replies)
        {
            if (transfer == null)
            {
                return;
            }
            if (transfer.Take(data))
            {
                replies.Add(Loader(type + 1, 0, data[0]));
            }
            else
            {
                transfer = null;
                replies.Add(Loader(abortType, 1, 0x0F));
            }
        }

        /// <summary>
        /// A bootloader message: type, then its bytes, zero padded to 23.
        /// </summary>
        private static byte[] Loader(int type, params byte[] data)
        {
            byte[] message = new byte[24];
            message[0] = (byte)type;
            data.CopyTo(message, 1);
            return message;
        }

        private List<Message> Monitor(Message request)
        {
            List<Message> replies = new List<Message>();
            byte[] p = request.Parameters;
            switch (request.Command)
            {
                case Message.ParameterRead:
                    replies.Add(parameters.Read(request));
                    break;
                case Message.ParameterWrite:
                    replies.Add(parameters.Write(request));
                    break;
                case ControlCommand:
                    replies.Add(Control(request));
                    break;
                case GetVersion:
                    replies.Add(new Message(GetVersion, Bytes.Version(hardwareIndex, major, minor, build)));
                    break;
                case GetBootloaderVersion:
                    replies.Add(new Message(GetBootloaderVersion, 0, 0, 0, 0, bootloaderMajor, bootloaderMinor));
                    break;
                case MemoryRead:
                    if ((request.ParameterId == ControllerChipAddress) && (p.Length >= 5) && (p[4] == 1))
                    {
                        replies.Add(new Message(MemoryRead, p[0], p[1], p[2], p[3], controllerChip));
                    }
                    else
                    {
                        replies.Add(new Message(Message.Error, request.Command));
                    }
                    break;
                case ReadVoltage:
                    replies.Add(new Message(ReadVoltage, (byte)SupplyMillivolts, (byte)(SupplyMillivolts >> 8), 0, 0, 0, 0, (byte)BatteryPercent));
                    break;
                case ReadAdc:
                    replies.Add(Adc(request));
                    break;
                case ResetFlashData:
                    replies.Add(ClearFlash(request));
                    break;
                case PrintServiceLog:
                    for (int i = 0; i < serviceLog.Count; i++)
                    {
                        replies.Add(new Message(PrintServiceLog, Bytes.Concat(Bytes.UInt32LittleEndian((uint)i), serviceLog[i])));
                    }
                    replies.Add(new Message(PrintServiceLog));
                    break;
                case PrintVitalLog:
                    for (int i = 0; i < vitalLog.Count; i++)
                    {
                        replies.Add(new Message(PrintVitalLog, Bytes.Concat(Bytes.UInt32LittleEndian((uint)i), vitalLog[i])));
                    }
                    replies.Add(new Message(PrintVitalLog));
                    break;
                case ActivateWlink:
                    // Asked to switch the device off at the end of a function test, the operator
                    // has done so: nothing answers.
                    if (devices.Tester.SwitchOffAsked(this))
                    {
                        SwitchTo(false);
                        break;
                    }
                    replies.Add(new Message(request.Command, p));
                    break;
                case WlinkMode:
                case NormalOperation:
                case SendContinuous:
                case TransmitMode:
                case LcdIllumination:
                case TxLed:
                case DisplayTest:
                case AmbientLightDetector:
                case MakeTone:
                case AddServiceLog:
                    replies.Add(Hardware(request));
                    break;
                case ReceiveX:
                case ReceiveX + 1:
                case ReceiveZ:
                    receiveAxis = request.Command - ReceiveX;
                    replies.Add(new Message(request.Command, p));
                    break;
                case ReadMagnitude:
                    // The environment's noise on the receiving antenna, none when not receiving.
                    int noise = (receiveAxis < 0) ? 0 : 28 + 3 * receiveAxis;
                    replies.Add(new Message(ReadMagnitude, 0, 0, 0, 0, (byte)(noise - 4), 0, (byte)noise, 0));
                    break;
                case ReadPortBits:
                    devices.Tester.PortWatched(this);
                    replies.Add(new Message(ReadPortBits, 0, 0, 0, 0, PortBits));
                    break;
                case SelfTest:
                    replies.Add(new Message(SelfTest, Bytes.Concat(new byte[4], Bytes.UInt32LittleEndian(SelfTestValue))));
                    break;
                case AntennaTest:
                    // Receive levels of the three antennas, and the X antenna's transmit level,
                    // which follows the supply voltage.
                    int transmitLevel = SupplyMillivolts / 4;
                    replies.Add(new Message(AntennaTest, 0, 0, 0, 0, 0xB0, 0x04, 0x9C, 0x04, 0x7E, 0x04, (byte)transmitLevel, (byte)(transmitLevel >> 8)));
                    break;
                case TestGSensor:
                    // Lying in the adapter: gravity on Z (256 = 1 g), small offsets on X and Y.
                    replies.Add(new Message(TestGSensor, 0, 0, 0, 0, 3, 0, 0xFE, 0xFF, 2, 1));
                    break;
                case CalibrateCompass:
                    // Started, and done once the operator has turned the device round.
                    replies.Add(new Message(CalibrateCompass, 0, 0, 0, 0, (byte)'1', (byte)'1'));
                    parameters[CompassStateParameter] = new byte[] { 1 };
                    replies.Add(new Message(CalibrateCompass, 0, 0, 0, 0, (byte)'0', (byte)'2'));
                    break;
                case CrashDump:
                    // No crash recorded: only the closing entry of type 0.
                    replies.Add(new Message(CrashDump, new byte[20]));
                    break;
                case Reset:
                    Restart();
                    break;
                default:
                    replies.Add(new Message(Message.Error, request.Command));
                    break;
            }
            return replies;
        }

        /// <summary>
        /// TC_CONTROL_COMMAND: the sub-command is the u32 little-endian at the start.
        /// </summary>
        private Message Control(Message request)
        {
            switch (request.ParameterId)
            {
                case ControlSelfTestResult:
                    return new Message(ControlCommand, Bytes.UInt32LittleEndian(SelfTestValue));
                case ControlGetMode:
                    return new Message(ControlCommand, Bytes.UInt32LittleEndian(Mode));
                case ControlSoftReset:
                    Restart();
                    return new Message(ControlCommand, Bytes.UInt32LittleEndian(0x0D));
                case ControlAccelerationTraceOn:
                case ControlAccelerationTraceOff:
                    accelerationTrace = (request.ParameterId == ControlAccelerationTraceOn);
                    return new Message(ControlCommand, Bytes.UInt32LittleEndian(request.ParameterId));
            }
            return new Message(Message.Error, request.Command);
        }

        private Message Adc(Message request)
        {
            byte source = (request.Parameters.Length >= 5) ? request.Parameters[4] : (byte)0;
            int value;
            if (source == AdcBatteryVoltage)
            {
                // The converter sees half the battery voltage against a 3.675 V reference.
                value = (int)(SupplyMillivolts * 4096L / 7350);
            }
            else if (source == AdcAmbientBrightness)
            {
                // The room's light on the sensor, little when it is covered, none when it is off.
                value = !lightDetector ? 0 : (SensorCovered ? 35 : devices.Tester.RoomLight + 200);
            }
            else
            {
                return new Message(Message.Error, request.Command);
            }
            return new Message(ReadAdc, 0, 0, 0, 0, (byte)value, (byte)(value >> 8));
        }

        /// <summary>
        /// The switches the function test sets (the state is the last parameter byte, '0' or
        /// '1'), tones, and entries it adds to the service log; each is echoed.
        /// </summary>
        private Message Hardware(Message request)
        {
            byte[] p = request.Parameters;
            bool on = (p.Length >= 5) && (p[4] == '1');
            switch (request.Command)
            {
                case NormalOperation:
                    sendContinuous = false;
                    transmitting = false;
                    receiveAxis = -1;
                    break;
                case SendContinuous:
                    sendContinuous = true;
                    break;
                case TransmitMode:
                    transmitting = true;
                    break;
                case LcdIllumination:
                    lcdIllumination = on;
                    break;
                case TxLed:
                    txLed = on;
                    break;
                case DisplayTest:
                    displayPattern = (p.Length >= 5) && (p[4] == '2');
                    break;
                case AmbientLightDetector:
                    lightDetector = on;
                    if (on)
                    {
                        devices.Tester.LightSensorWatched(this);
                    }
                    break;
                case MakeTone:
                    toneStart = DateTime.Now;
                    break;
                case AddServiceLog:
                    if (p.Length >= 20)
                    {
                        byte[] entry = new byte[16];
                        Array.Copy(p, 4, entry, 0, 16);
                        serviceLog.Add(entry);
                    }
                    break;
            }
            return new Message(request.Command, p);
        }

        public bool TestModeDisabled
        {
            get
            {
                byte[] testMode;
                return parameters.TryGetValue(TestModeParameter, out testMode) && (testMode.Length > 0) && (testMode[0] == 0);
            }
        }

        private Message ClearFlash(Message request)
        {
            byte area = (request.Parameters.Length >= 5) ? request.Parameters[4] : (byte)0;
            switch (area)
            {
                case FlashVitalLog:
                    vitalLog.Clear();
                    break;
                case FlashServiceLog:
                    serviceLog.Clear();
                    break;
                case FlashSettings:
                    SetFactorySettings();
                    break;
                default:
                    return new Message(Message.Error, request.Command);
            }
            return new Message(ResetFlashData, request.Parameters);
        }

        private void SetFactorySettings()
        {
            foreach (uint id in menuParameters)
            {
                parameters[id] = new byte[] { 1 };
            }
            foreach (KeyValuePair<uint, byte> setting in settingParameters)
            {
                parameters[setting.Key] = new byte[] { setting.Value };
            }
            for (uint line = 0; line < OwnerLines; line++)
            {
                parameters[FirstOwnerParameter + line] = new byte[OwnerLineLength];
            }
        }

        /// <summary>
        /// A service log entry: date "DDMMYYYY", self test u32, working minutes and resets u16, all
        /// little-endian.
        /// </summary>
        private void AddServiceLogEntry(DateTime date, uint selfTestValue, ushort minutes, ushort resets)
        {
            byte[] entry = new byte[16];
            Bytes.Date(date).CopyTo(entry, 0);
            Bytes.UInt32LittleEndian(selfTestValue).CopyTo(entry, 8);
            entry[12] = (byte)minutes;
            entry[13] = (byte)(minutes >> 8);
            entry[14] = (byte)resets;
            entry[15] = (byte)(resets >> 8);
            serviceLog.Add(entry);
        }

        /// <summary>
        /// A restart ends in transmit mode again, or in the bootloader when an update on restart
        /// was asked for.
        /// </summary>
        private void Restart()
        {
            byte[] updateOnRestart;
            accelerationTrace = false;
            Mode = ModeTransmitNormal;
            if (parameters.TryGetValue(UpdateOnRestartParameter, out updateOnRestart) && (updateOnRestart.Length > 0) && (updateOnRestart[0] == 1))
            {
                parameters[UpdateOnRestartParameter] = new byte[] { 0 };
                inBootloader = true;
                Mode = ModeBootLoader;
            }
        }
    }
}

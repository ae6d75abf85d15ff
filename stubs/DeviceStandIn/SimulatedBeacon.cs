// Stand-in for a beacon (not attached here) in the simulated dongle's radio range: it answers the
// NBVMON frames the program sends it over LLC from the state it keeps (parameters, versions,
// battery, self test, mode, service and vital logs).
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    internal class SimulatedBeacon
    {
        private const byte TypeMonitorOutput = 0x00;
        private const byte TypeMonitorInput = 0x01;

        private const byte Reset = 0x00;
        private const byte MemoryRead = 0x03;
        private const byte ReadAdc = 0x12;
        private const byte ReadVoltage = 0x33;
        private const byte ControlCommand = 0x39;
        private const byte GetVersion = 0x3E;
        private const byte GetBootloaderVersion = 0x3F;
        private const byte ResetFlashData = 0x42;
        private const byte PrintServiceLog = 0x43;
        private const byte PrintVitalLog = 0x45;
        private const byte ActivateWlink = 0x47;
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
        public bool PoweredOn = true;
        public byte Mode = ModeTransmitNormal;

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
        private uint selfTest;
        private int batteryPercent;
        private int batteryMillivolts;
        private bool accelerationTrace;

        /// <summary>
        /// A beacon made on the given day, switched on, in transmit mode, with a few service and
        /// vital log entries since then.
        /// </summary>
        public SimulatedBeacon(uint macAddress, string serialNumber, string owner, int major, int minor, int build, DateTime made, int batteryPercent)
        {
            MacAddress = macAddress;
            SerialNumber = serialNumber;
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.batteryPercent = batteryPercent;
            batteryMillivolts = 3000 + 6 * batteryPercent;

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
            parameters[0x0A02] = new byte[] { 1 };   // compass calibrated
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
        /// One LLC frame for this beacon: type and the 23 bytes after the address. Returns the
        /// answers, each as type followed by 23 bytes.
        /// </summary>
        public List<byte[]> Receive(byte type, byte[] data)
        {
            List<byte[]> replies = new List<byte[]>();
            if ((type == TypeMonitorInput) && (Bytes.Lrc(data, 0, 22) == data[22]))
            {
                Message request = Message.Parse(data, 0);
                if (request != null)
                {
                    foreach (Message reply in Monitor(request))
                    {
                        replies.Add(Bytes.Concat(new byte[] { TypeMonitorOutput }, reply.ToFrame(true)));
                    }
                }
            }
            return replies;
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
                    replies.Add(new Message(ReadVoltage, (byte)batteryMillivolts, (byte)(batteryMillivolts >> 8), 0, 0, 0, 0, (byte)batteryPercent));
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
                case WlinkMode:
                    replies.Add(new Message(request.Command, p));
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
                    return new Message(ControlCommand, Bytes.UInt32LittleEndian(selfTest));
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
            if ((request.Parameters.Length >= 5) && (request.Parameters[4] == AdcBatteryVoltage))
            {
                // The converter sees half the battery voltage against a 3.675 V reference.
                int value = (int)(batteryMillivolts * 4096L / 7350);
                return new Message(ReadAdc, 0, 0, 0, 0, (byte)value, (byte)(value >> 8));
            }
            return new Message(Message.Error, request.Command);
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
        /// A restart ends in transmit mode again.
        /// </summary>
        private void Restart()
        {
            accelerationTrace = false;
            Mode = ModeTransmitNormal;
        }
    }
}

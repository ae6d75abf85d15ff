// Stand-in for the USB radio dongle (not attached here): it answers its own commands (DC protocol
// and NBVMON at MAC 0) from the state it keeps, and carries LLC frames over the radio to the
// simulated beacons in its range and their answers back.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    internal class SimulatedDongle
    {
        private const byte UsartStart = 0xAA;
        private const byte ProtocolMonitor = 0x0A;
        private const byte ProtocolDongle = 0x0B;
        private const byte ProtocolLlc = 0x0C;

        private const byte DcError = 0x00;
        private const byte DcMode = 0x01;
        private const byte DcWlinkPower = 0x03;
        private const byte DcGetStatus = 0x04;
        private const byte DcWlinkMac = 0x05;
        private const byte DcWlinkChannel = 0x06;
        private const byte DcAddIndication = 0x07;
        private const byte DcModeConfig = 0x09;
        private const byte DcModeRequest = 0x0A;
        private const byte DcModeIndication = 0x0B;
        private const byte DcUpdateFast = 0x0D;

        private const byte ResetDeviceDatabase = 0x4C;
        private const byte WlinkMode = 0x4B;
        private const byte GetDongleVersion = 0xE5;

        private const uint BroadcastAddress = 0xFFFFFFFF;
        private const uint LicenceParameter = 0x0A00;

        /// <summary>
        /// The licence this dongle holds: the code the program knows as no licence. Licence writes
        /// are acknowledged and change nothing.
        /// </summary>
        private const uint UnknownLicence = 0xDEADBEEF;

        public readonly Port Port;

        private readonly Devices devices;
        private readonly ParameterTable parameters = new ParameterTable();
        /// <summary>
        /// The beacons the dongle has announced since its device list was last reset.
        /// </summary>
        private readonly HashSet<uint> deviceDatabase = new HashSet<uint>();
        private readonly int startTicks = Environment.TickCount;
        /// <summary>
        /// After its device list is reset the dongle hears each beacon again with the beacon's
        /// next W-Link frame, about a second later.
        /// </summary>
        private const int WlinkFrameIntervalMs = 1500;
        private readonly System.Threading.Timer announceTimer;

        /// <summary>
        /// The one-byte settings by the DC command that sets them: mode, W-Link power and MAC
        /// (region), mode configuration, fast update.
        /// </summary>
        private readonly Dictionary<byte, byte> settings = new Dictionary<byte, byte>
        {
            { DcMode, 1 }, { DcWlinkPower, 1 }, { DcWlinkMac, 0 }, { DcModeConfig, 0 }, { DcUpdateFast, 0 }
        };
        private uint wlinkChannel = 6;
        private byte wlinkFrequency = 1;

        public SimulatedDongle(Devices devices, string serialNumber, string goldenDeviceSerialNumber)
        {
            this.devices = devices;
            Port = new Port(Receive);
            announceTimer = new System.Threading.Timer(state => { lock (devices) { AnnounceBeacons(); } });
            parameters[1] = Bytes.Ascii(serialNumber, 10);
            parameters[4] = new byte[] { 0 };   // region Europe
            parameters[0x0211] = Bytes.Date(new DateTime(2027, 9, 1));
            parameters[LicenceParameter] = Bytes.UInt32BigEndian(UnknownLicence);
            parameters[0x0A01] = Bytes.Ascii(goldenDeviceSerialNumber, 10);
        }

        /// <summary>
        /// One write of the program: a USART frame [AA][size][protocol][0][timestamp x4][payload].
        /// </summary>
        private void Receive(byte[] buffer)
        {
            lock (devices)
            {
                if ((buffer.Length < 8) || (buffer[0] != UsartStart) || (buffer.Length < 8 + buffer[1]))
                {
                    return;
                }
                byte[] payload = new byte[buffer[1]];
                Array.Copy(buffer, 8, payload, 0, payload.Length);
                switch (buffer[2])
                {
                    case ProtocolDongle:
                        ReceiveDongleCommand(payload);
                        break;
                    case ProtocolMonitor:
                        ReceiveMonitor(payload);
                        break;
                    case ProtocolLlc:
                        ReceiveLlc(payload);
                        break;
                }
            }
        }

        private void ReceiveDongleCommand(byte[] payload)
        {
            if (payload.Length == 0)
            {
                return;
            }
            byte command = payload[0];
            byte first = (payload.Length > 1) ? payload[1] : (byte)0;
            switch (command)
            {
                case DcMode:
                case DcWlinkPower:
                case DcWlinkMac:
                case DcModeConfig:
                case DcUpdateFast:
                    settings[command] = first;
                    SendDongleCommand(command, first);
                    break;
                case DcWlinkChannel:
                    wlinkChannel = Bytes.ReadUInt32LittleEndian(payload, 1);
                    SendChannel();
                    break;
                case DcGetStatus:
                    SendDongleCommand(DcMode, settings[DcMode]);
                    SendDongleCommand(DcWlinkPower, settings[DcWlinkPower]);
                    SendDongleCommand(DcWlinkMac, settings[DcWlinkMac]);
                    SendChannel();
                    break;
                case DcModeRequest:
                    // Out of range or switched off: no answer.
                    SimulatedBeacon beacon = Find(Bytes.ReadUInt32LittleEndian(payload, 1));
                    if (beacon != null)
                    {
                        SendDongleCommand(DcModeIndication, Bytes.Concat(Bytes.UInt32LittleEndian(beacon.MacAddress), new byte[] { beacon.Mode }));
                    }
                    break;
                default:
                    SendDongleCommand(DcError, command);
                    break;
            }
        }

        private void SendChannel()
        {
            SendDongleCommand(DcWlinkChannel, Bytes.Concat(Bytes.UInt32LittleEndian(wlinkChannel), new byte[] { wlinkFrequency }));
        }

        /// <summary>
        /// NBVMON to the dongle itself: [LEN][CMD][20 data], no LRC.
        /// </summary>
        private void ReceiveMonitor(byte[] payload)
        {
            Message request = Message.Parse(payload, 0);
            if (request == null)
            {
                return;
            }
            switch (request.Command)
            {
                case Message.ParameterRead:
                    SendMonitor(parameters.Read(request));
                    break;
                case Message.ParameterWrite:
                    if (request.ParameterId == LicenceParameter)
                    {
                        SendMonitor(new Message(Message.ParameterWrite, Bytes.UInt32LittleEndian(LicenceParameter)));
                    }
                    else
                    {
                        SendMonitor(parameters.Write(request));
                    }
                    break;
                case GetDongleVersion:
                    SendMonitor(new Message(GetDongleVersion, Bytes.Version(1, 1, 52, 42)));
                    break;
                case ResetDeviceDatabase:
                    deviceDatabase.Clear();
                    SendMonitor(new Message(ResetDeviceDatabase, request.Parameters));
                    announceTimer.Change(WlinkFrameIntervalMs, System.Threading.Timeout.Infinite);
                    break;
                case WlinkMode:
                    // The region used for a while, as a beacon's W-Link mode: acknowledged.
                    SendMonitor(new Message(WlinkMode, request.Parameters));
                    break;
                default:
                    SendMonitor(new Message(Message.Error, request.Command));
                    break;
            }
        }

        /// <summary>
        /// LLC: [type][MAC big-endian x4][23 bytes]. A frame to a beacon that is switched off or
        /// not in range gets no answer; a broadcast reaches every beacon and is not answered.
        /// </summary>
        private void ReceiveLlc(byte[] payload)
        {
            if (payload.Length < 28)
            {
                return;
            }
            uint macAddress = Bytes.ReadUInt32BigEndian(payload, 1);
            byte[] data = new byte[23];
            Array.Copy(payload, 5, data, 0, data.Length);
            if (macAddress == BroadcastAddress)
            {
                foreach (SimulatedBeacon beacon in devices.Beacons)
                {
                    if (beacon.PoweredOn)
                    {
                        beacon.Receive(payload[0], data);
                    }
                }
                // Beacons woken by the broadcast register with the dongle.
                AnnounceBeacons();
                return;
            }
            SimulatedBeacon target = Find(macAddress);
            if (target != null)
            {
                foreach (byte[] reply in target.Receive(payload[0], data))
                {
                    SendLlc(macAddress, reply);
                }
            }
        }

        /// <summary>
        /// A beacon that has started sends TC_STARTUP_COMPLETED (the frame given) and registers
        /// with the dongle.
        /// </summary>
        public void Started(SimulatedBeacon beacon, byte[] startupCompleted)
        {
            SendLlc(beacon.MacAddress, Bytes.Concat(new byte[] { 0x00 }, startupCompleted));
            if (deviceDatabase.Add(beacon.MacAddress))
            {
                SendDongleCommand(DcAddIndication, Bytes.UInt32LittleEndian(beacon.MacAddress));
            }
        }

        /// <summary>
        /// An LLC frame from a beacon: its type, the address, the 23 bytes after the type.
        /// </summary>
        private void SendLlc(uint macAddress, byte[] message)
        {
            byte[] frame = new byte[28];
            frame[0] = message[0];
            Bytes.UInt32BigEndian(macAddress).CopyTo(frame, 1);
            Array.Copy(message, 1, frame, 5, 23);
            SendUsart(ProtocolLlc, frame);
        }

        /// <summary>
        /// DC_MELTAFEN_ADD_IND for each beacon in range that the device list does not hold yet.
        /// </summary>
        private void AnnounceBeacons()
        {
            foreach (SimulatedBeacon beacon in devices.Beacons)
            {
                if (beacon.PoweredOn && deviceDatabase.Add(beacon.MacAddress))
                {
                    SendDongleCommand(DcAddIndication, Bytes.UInt32LittleEndian(beacon.MacAddress));
                }
            }
        }

        private SimulatedBeacon Find(uint macAddress)
        {
            return devices.Beacons.Find(beacon => beacon.PoweredOn && (beacon.MacAddress == macAddress));
        }

        private void SendDongleCommand(byte command, params byte[] parameters)
        {
            SendUsart(ProtocolDongle, Bytes.Concat(new byte[] { command }, parameters));
        }

        private void SendMonitor(Message reply)
        {
            SendUsart(ProtocolMonitor, reply.ToFrame(false));
        }

        private void SendUsart(byte protocol, byte[] payload)
        {
            byte[] packet = new byte[8 + payload.Length];
            packet[0] = UsartStart;
            packet[1] = (byte)payload.Length;
            packet[2] = protocol;
            Bytes.UInt32LittleEndian((uint)(Environment.TickCount - startTicks)).CopyTo(packet, 4);
            payload.CopyTo(packet, 8);
            Port.Send(packet);
        }
    }
}

// Stand-in for the tester (not attached here): the test station with the adapter a beacon is put
// on for a function test. It answers its own frames (supply, measurements, codec, frequency
// counter, acceleration, self test) from the state it keeps, and stands in for the operator who
// does what the function test asks: put the device on the adapter, cover its light sensor, press
// its buttons, move its switch, plug the earphone in and out, take it off the adapter with new
// batteries, switch it off.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    internal class SimulatedTester
    {
        /// <summary>
        /// Serial number or MAC address (hexadecimal) of the beacon the operator puts on the
        /// adapter; without it, the first Pulse.
        /// </summary>
        public const string AdapterVariable = "DEVICE_STANDIN_ADAPTER";

        private const byte FrameStart = 0x01;

        private const byte ReadAdc = 0x12;
        private const byte TxLed = 0x17;
        private const byte ReadMagnitude = 0x26;
        private const byte GetVersion = 0x3E;
        private const byte TestGSensor = 0x41;
        private const byte SelfTest = 0x48;
        private const byte RxLed = 0x49;
        private const byte SetDutVoltage = 0xE1;
        private const byte GetFrequency = 0xE2;
        private const byte CodecSource = 0xE3;
        private const byte CodecOn = 0xE4;
        private const byte SetDeviceType = 0xE6;

        private const byte AdcAmbientBrightness = 2;
        private const byte AdcDutCurrent = 9;

        private const byte SourceHeadset = 1;
        private const byte SourceMicrophone = 2;

        /// <summary>
        /// The counter's time base runs 24 ppm fast at 457 kHz: it counts 24 Hz short.
        /// </summary>
        private const int CounterOffset = -24;

        /// <summary>
        /// The room's light as the tester's own sensor reads it.
        /// </summary>
        public readonly int RoomLight = 700;

        public readonly Port Port;

        private readonly Devices devices;
        private readonly ParameterTable parameters = new ParameterTable();
        private byte dutVoltageLevel;
        private bool txLed;
        private bool rxLed;
        private bool codecOn;
        private byte codecSource;
        private DateTime lastMagnitudeRead = DateTime.MinValue;

        /// <summary>
        /// The operator's session: the device being tested, how far the port actions have come,
        /// how often its light sensor was switched on.
        /// </summary>
        private SimulatedBeacon deviceUnderTest;
        private int portStep;
        private int lightSessions;

        public SimulatedTester(Devices devices)
        {
            this.devices = devices;
            Port = new Port(Receive);
            parameters[1] = Bytes.Ascii("T20417", 10);
        }

        /// <summary>
        /// The supply on the adapter: level 1 to 16 gives 2.1 V to 3.6 V, 0 is off.
        /// </summary>
        private int DutMillivolts
        {
            get { return (dutVoltageLevel == 0) ? 0 : 2000 + 100 * dutVoltageLevel; }
        }

        /// <summary>
        /// One write of the program: [01][LEN][CMD][20 data][LRC][0][0].
        /// </summary>
        private void Receive(byte[] buffer)
        {
            lock (devices)
            {
                if ((buffer.Length < 24) || (buffer[0] != FrameStart) || (Bytes.Lrc(buffer, 1, 22) != buffer[23]))
                {
                    return;
                }
                Message request = Message.Parse(buffer, 1);
                if (request != null)
                {
                    Send(Answer(request));
                }
            }
        }

        private Message Answer(Message request)
        {
            byte[] p = request.Parameters;
            byte value = (p.Length >= 5) ? p[4] : (byte)0;
            switch (request.Command)
            {
                case GetVersion:
                    return new Message(GetVersion, Bytes.Version(2, 2, 3, 7));
                case Message.ParameterRead:
                    return parameters.Read(request);
                case SelfTest:
                    // Passed (0) and finished.
                    return new Message(SelfTest, 0, 0, 0, 0, 0, 0);
                case TxLed:
                    txLed = (value == '1');
                    if (!txLed && (dutVoltageLevel == 0))
                    {
                        EndSession();
                    }
                    return new Message(request.Command, p);
                case RxLed:
                    rxLed = (value == '1');
                    return new Message(request.Command, p);
                case SetDeviceType:
                    return new Message(request.Command, p);
                case SetDutVoltage:
                    SupplyAdapter(value);
                    return new Message(request.Command, p);
                case CodecOn:
                    codecOn = (value == 1);
                    return new Message(request.Command, p);
                case CodecSource:
                    codecSource = value;
                    return new Message(request.Command, p);
                case ReadAdc:
                    return Adc(request, value);
                case GetFrequency:
                    int frequency = (codecOn && (codecSource == 0) && (deviceUnderTest != null) && deviceUnderTest.OnAdapter) ? deviceUnderTest.TransmitFrequency : 0;
                    return new Message(GetFrequency, Bytes.Concat(new byte[4], Bytes.UInt32LittleEndian((uint)Math.Max(0, frequency + ((frequency > 0) ? CounterOffset : 0)))));
                case ReadMagnitude:
                    return Magnitude();
                case TestGSensor:
                    // Standing level: 1 g (1024) downwards on Z, small offsets on X and Y.
                    return new Message(TestGSensor, 0, 0, 0, 0, 8, 0, 0xFC, 0xFF, 0x00, 0xFC);
            }
            return new Message(Message.Error, request.Command);
        }

        private Message Adc(Message request, byte source)
        {
            int value;
            if (source == AdcDutCurrent)
            {
                // The current of the device on the adapter through 11 ohm, 2.5 V over 4096 steps.
                int current = ((deviceUnderTest != null) && deviceUnderTest.OnAdapter) ? deviceUnderTest.SupplyCurrent : 0;
                if ((current > 0) && (portStep >= PortSteps(deviceUnderTest).Length))
                {
                    // Done with the device's controls, the operator takes it off the adapter and
                    // puts new batteries in.
                    deviceUnderTest.RemoveFromAdapter(true);
                    current = 0;
                }
                value = current * 11 * 4096 / 2500;
            }
            else if (source == AdcAmbientBrightness)
            {
                value = RoomLight + (txLed ? 150 : 0) + (rxLed ? 150 : 0);
            }
            else
            {
                return new Message(Message.Error, request.Command);
            }
            return new Message(ReadAdc, 0, 0, 0, 0, (byte)value, (byte)(value >> 8));
        }

        /// <summary>
        /// The codec's level on the chosen input: the device's loudspeaker on the microphone
        /// (silent while an earphone is plugged in), its earphone on the headset input; the
        /// maximum covers every tone since the last reading.
        /// </summary>
        private Message Magnitude()
        {
            DateTime now = DateTime.Now;
            int level = 0;
            int peak = 0;
            SimulatedBeacon device = deviceUnderTest;
            if (codecOn && (device != null) && device.OnAdapter && device.PoweredOn)
            {
                int toneLevel = 0;
                if ((codecSource == SourceMicrophone) && !device.EarphonePlugged)
                {
                    toneLevel = 2400;
                }
                else if ((codecSource == SourceHeadset) && device.EarphonePlugged)
                {
                    toneLevel = 1800;
                }
                level = device.ToneSounding(now) ? toneLevel : 0;
                peak = device.ToneStartedSince(lastMagnitudeRead) ? toneLevel : level;
            }
            int noise = codecOn ? 40 : 0;
            level = Math.Max(level, noise);
            peak = Math.Max(peak, noise);
            lastMagnitudeRead = now;
            return new Message(ReadMagnitude, 0, 0, 0, 0, (byte)level, (byte)(level >> 8), (byte)peak, (byte)(peak >> 8));
        }

        /// <summary>
        /// Supplying the adapter the first time in a session, the operator has put the device
        /// on it.
        /// </summary>
        private void SupplyAdapter(byte level)
        {
            dutVoltageLevel = level;
            if ((deviceUnderTest == null) && (level > 0))
            {
                deviceUnderTest = DeviceForAdapter();
                if (deviceUnderTest != null)
                {
                    deviceUnderTest.PlaceOnAdapter(DutMillivolts);
                }
            }
            else if ((deviceUnderTest != null) && deviceUnderTest.OnAdapter)
            {
                deviceUnderTest.Supply(DutMillivolts);
            }
        }

        private SimulatedBeacon DeviceForAdapter()
        {
            string wanted = Environment.GetEnvironmentVariable(AdapterVariable);
            foreach (SimulatedBeacon beacon in devices.Beacons)
            {
                if (string.IsNullOrEmpty(wanted) ? beacon.IsPulse : ((beacon.SerialNumber == wanted) || (beacon.MacAddress.ToString("X8") == wanted.ToUpperInvariant())))
                {
                    return beacon;
                }
            }
            return null;
        }

        /// <summary>
        /// What the operator does, one step per reading of the device's inputs, as the function
        /// test asks it: press and release the left and the right button, switch to SEARCH and
        /// back to SEND, plug the earphone in and out (an Element has no left button and no
        /// earphone).
        /// </summary>
        private static readonly byte[] pulsePortSteps = { SimulatedBeacon.PortIdle, SimulatedBeacon.PortLeftPressed, SimulatedBeacon.PortIdle,
            SimulatedBeacon.PortIdle, SimulatedBeacon.PortRightPressed, SimulatedBeacon.PortIdle,
            SimulatedBeacon.PortSearch, SimulatedBeacon.PortIdle, SimulatedBeacon.PortEarphonePlugged, SimulatedBeacon.PortIdle };
        private static readonly byte[] elementPortSteps = { SimulatedBeacon.PortIdle, SimulatedBeacon.PortRightPressed, SimulatedBeacon.PortIdle,
            SimulatedBeacon.PortSearch, SimulatedBeacon.PortIdle };

        private static byte[] PortSteps(SimulatedBeacon beacon)
        {
            return beacon.IsPulse ? pulsePortSteps : elementPortSteps;
        }

        /// <summary>
        /// The program reads the inputs of a device: for the device under test the operator takes
        /// the next step.
        /// </summary>
        public void PortWatched(SimulatedBeacon beacon)
        {
            byte[] steps;
            if ((beacon == deviceUnderTest) && (portStep < (steps = PortSteps(beacon)).Length))
            {
                beacon.PortBits = steps[portStep++];
            }
        }

        /// <summary>
        /// The device's light sensor is switched on: the first time it measures the room, the
        /// second time the operator has covered it as asked.
        /// </summary>
        public void LightSensorWatched(SimulatedBeacon beacon)
        {
            if (beacon == deviceUnderTest)
            {
                lightSessions++;
                beacon.SensorCovered = (lightSessions == 2);
            }
        }

        /// <summary>
        /// True when the function test, done with the device (off the adapter, test mode left),
        /// has asked the operator to switch it off.
        /// </summary>
        public bool SwitchOffAsked(SimulatedBeacon beacon)
        {
            return (beacon == deviceUnderTest) && !beacon.OnAdapter && beacon.TestModeDisabled;
        }

        /// <summary>
        /// The tester goes idle (adapter off, LED off): the operator hands the device back
        /// switched on, on its batteries.
        /// </summary>
        private void EndSession()
        {
            if (deviceUnderTest != null)
            {
                deviceUnderTest.SensorCovered = false;
                deviceUnderTest.PortBits = SimulatedBeacon.PortIdle;
                if (deviceUnderTest.OnAdapter)
                {
                    deviceUnderTest.RemoveFromAdapter(false);
                }
                deviceUnderTest.SwitchTo(true);
            }
            deviceUnderTest = null;
            portStep = 0;
            lightSessions = 0;
        }

        /// <summary>
        /// A frame to the program: [01][LEN][CMD][20 parameters], then padding to 8 + LEN bytes.
        /// The program takes parameter 10 as the length it hands on, so answers keep it at 0.
        /// </summary>
        private void Send(Message reply)
        {
            byte[] frame = new byte[28];
            frame[0] = FrameStart;
            frame[1] = 20;
            frame[2] = reply.Command;
            Array.Copy(reply.Parameters, 0, frame, 3, Math.Min(20, reply.Parameters.Length));
            Port.Send(frame);
        }
    }
}

using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using TaldaLia.Device;
using TaldaLia.HID;
using TaldaLia.Protocol;
using TaldaLia.Scheduling.Commands;
using Xunit;

namespace TaldaLia.Tests
{
    /// <summary>
    /// Replies go in where the HID receive thread hands its reads on (HidWrapper.DataReceived),
    /// while a command waits in Execute. With no device to send to, each command stands in for
    /// the device: its Send hands in the reply instead of writing the request. The receive path is
    /// shared with the device tests, so they do not run side by side.
    /// </summary>
    [Collection(TestSetup.Collection)]
    public class ProtocolTests
    {
        private const uint beaconMac = 0x4D012345;

        private static void FromDriver(params byte[][] reads)
        {
            FieldInfo field = typeof(HidWrapper).GetField("DataReceived", BindingFlags.Instance | BindingFlags.NonPublic);
            HidWrapper.dataReceivedEvent received = (HidWrapper.dataReceivedEvent)field.GetValue(HidWrapper.Instance());
            foreach (byte[] read in reads)
            {
                // Byte 0 is the HID report id, which the receive thread skips.
                byte[] report = new byte[read.Length + 1];
                read.CopyTo(report, 1);
                received(report, 1, (byte)read.Length);
            }
        }

        /// <summary>SOH 0xAA, size, protocol, pad, 4-byte timestamp, payload.</summary>
        private static byte[] Usart(UsartProtocol.USART_PROTOCOL protocol, params byte[] payload)
        {
            byte[] frame = new byte[UsartProtocol.USART_HEADER_SIZE + payload.Length];
            frame[0] = 0xAA;
            frame[1] = (byte)payload.Length;
            frame[2] = (byte)protocol;
            payload.CopyTo(frame, UsartProtocol.USART_HEADER_SIZE);
            return frame;
        }

        /// <summary>
        /// LLC header (message type, MAC big endian), then LEN, COMMAND, 20 data bytes and the LRC,
        /// the XOR of the 22 bytes before it.
        /// </summary>
        private static byte[] FromBeacon(uint mac, MeltafenMonProtocol.NBVMON_COMMAND command, params byte[] data)
        {
            byte[] llc = new byte[LlcProtocol.LLC_HEADER_SIZE + LlcProtocol.LLC_DATA_SIZE];
            llc[0] = (byte)LlcProtocol.LlcMessageTypes.MeltafenMonOutput;
            llc[1] = (byte)(mac >> 24);
            llc[2] = (byte)(mac >> 16);
            llc[3] = (byte)(mac >> 8);
            llc[4] = (byte)mac;
            llc[5] = (byte)data.Length;
            llc[6] = (byte)command;
            data.CopyTo(llc, 7);
            for (int i = 5; i < 27; i++)
            {
                llc[27] ^= llc[i];
            }
            return Usart(UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_LLC, llc);
        }

        /// <summary>The tester's frame: 0x01, LEN, COMMAND, data, 8 + LEN bytes in all.</summary>
        private static byte[] FromTester(MeltafenMonProtocol.NBVMON_COMMAND command, params byte[] data)
        {
            byte[] frame = new byte[UsartProtocol.USART_HEADER_SIZE + data.Length];
            frame[0] = 0x01;
            frame[1] = (byte)data.Length;
            frame[2] = (byte)command;
            data.CopyTo(frame, 3);
            return frame;
        }

        private class AnsweredDongleStatus : CommandDCGetStatus
        {
            private readonly byte[][] reads;
            public AnsweredDongleStatus(params byte[][] reads) { this.reads = reads; }
            protected override Result Send() { FromDriver(reads); return Result.Success; }
        }

        private class AnsweredDeviceType : CommandMeltafenMonGetDeviceType
        {
            private readonly byte[] reply;
            public AnsweredDeviceType(byte[] reply) : base(beaconMac) { this.reply = reply; }
            protected override Result Send() { FromDriver(reply); return Result.Success; }
        }

        private class AnsweredTesterSelfTest : CommandMeltafenMonSelfTestTester
        {
            private readonly byte[] reply;
            public Result RealSendResult { get; private set; }
            public AnsweredTesterSelfTest(byte[] reply) : base(MeltafenMonProtocol.MacAddressTester, false) { this.reply = reply; }
            protected override Result Send()
            {
                // The real send takes its route, then fails: no tester is attached.
                RealSendResult = base.Send();
                FromDriver(reply);
                return Result.Success;
            }
        }

        [Fact]
        public void DongleStatusRepliesReachTheCommand()
        {
            byte[] stream = Usart(UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_DONGLE, (byte)DongleCommandProtocol.DC_COMMAND.DC_MODE, (byte)DongleConfig.Modes.Sniffer)
                .Concat(Usart(UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_DONGLE, (byte)DongleCommandProtocol.DC_COMMAND.DC_WLINK_POWER, (byte)DongleConfig.WlinkPowers.High))
                .Concat(Usart(UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_DONGLE, (byte)DongleCommandProtocol.DC_COMMAND.DC_WLINK_MAC, (byte)DongleConfig.WlinkMacs.RegionUs))
                .Concat(Usart(UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_DONGLE, (byte)DongleCommandProtocol.DC_COMMAND.DC_WLINK_CHANNEL, 0xD4, 0x01, 0x00, 0x00, (byte)DongleConfig.WlinkFrequencies.MHz_4_113))
                .ToArray();
            // Two reads that split a packet: the tail of the first is kept for the second.
            AnsweredDongleStatus command = new AnsweredDongleStatus(stream.Take(13).ToArray(), stream.Skip(13).ToArray());

            Assert.Equal(Result.Success, command.Execute(1000, 0));
            Assert.Equal(DongleConfig.Modes.Sniffer, command.Mode);
            Assert.Equal(DongleConfig.WlinkPowers.High, command.WlinkPower);
            Assert.Equal(DongleConfig.WlinkMacs.RegionUs, command.WlinkMac);
            Assert.Equal(DongleConfig.WlinkChannels.RegionUsUpdate, command.WlinkChannel);
            Assert.Equal(DongleConfig.WlinkFrequencies.MHz_4_113, command.WlinkFrequency);

            AnsweredDongleStatus refused = new AnsweredDongleStatus(Usart(UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_DONGLE, (byte)DongleCommandProtocol.DC_COMMAND.DC_ERROR));
            Assert.Equal(Result.ErrorResponse, refused.Execute(1000, 0));
        }

        [Fact]
        public void BeaconParameterReplyReachesTheCommandOnlyWithItsLrc()
        {
            byte[] reply = FromBeacon(beaconMac, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ,
                                      (byte)MeltafenMonProtocol.READ_WRITE_PARAMETER.DEVICE_TYPE, 0x00, 0x00, 0x00, (byte)DeviceType.Usa);
            AnsweredDeviceType command = new AnsweredDeviceType(reply);
            Assert.Equal(Result.Success, command.Execute(1000, 0));
            Assert.Equal(DeviceType.Usa, command.Type);

            byte[] damaged = (byte[])reply.Clone();
            damaged[damaged.Length - 1] ^= 0x01;
            Assert.Equal(Result.ErrorTimeout, new AnsweredDeviceType(damaged).Execute(0, 0));
        }

        [Fact]
        public void TesterCommandGoesToTheTesterAndTakesItsReply()
        {
            Logger logger = (Logger)LogManager.GetLogger(typeof(MeltafenMonProtocol).Assembly, typeof(MeltafenMonProtocol)).Logger;
            MemoryAppender appender = new MemoryAppender();
            logger.Hierarchy.Configured = true;
            logger.AddAppender(appender);
            AnsweredTesterSelfTest command = new AnsweredTesterSelfTest(FromTester(MeltafenMonProtocol.NBVMON_COMMAND.TC_SELF_TEST, 0, 0, 0, 0, 0x05, 0));
            try
            {
                Assert.Equal(Result.Success, command.Execute(1000, 0));
            }
            finally
            {
                logger.RemoveAppender(appender);
            }

            // The tester shares the dongle's USB route; the radio (LLC) route logs the MAC instead.
            string[] sent = appender.GetEvents().Select(e => e.RenderedMessage).Where(m => m.StartsWith("->")).ToArray();
            Assert.Equal(new[] { "->   DONGLE    Command:TC_SELF_TEST" }, sent);
            Assert.Equal(Result.ErrorClosed, command.RealSendResult);
            Assert.Equal(5u, command.TesterSelfTestResult.SelfTestResult);
            Assert.True(command.TesterSelfTestResult.SelfTestFinished());
        }
    }
}

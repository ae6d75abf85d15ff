/*
 * Asks a beacon over the monitor protocol to run its G-sensor test and keeps the three
 * acceleration readings from the reply. Send builds a fixed request, and ReceiveMeltafenMonCommand
 * later fills gSensorValue and commandResult when the matching reply or an error reply arrives.
 * GSensorValue therefore holds readings only after a Success result.
 */
namespace TaldaLia.Scheduling.Commands
{
    using Auxiliary;
    using Protocol;

    /// <summary>
    /// Command that runs the G-sensor test on a beacon and reads the acceleration values.
    /// </summary>
    public class CommandMeltafenMonTestGSensor : CommandMeltafenMon
    {
        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAdr">Mac address of beacon to connect.</param>
        public CommandMeltafenMonTestGSensor(uint macAdr)
            : base(macAdr)
        {
        }

        #endregion

        #region Commands

        /// <summary>
        /// Plain value holder for the three 16-bit readings; being a struct, it is copied whenever
        /// it is returned or assigned.
        /// </summary>
        public struct GSensorValues
        {
            public GSensorValues(ushort accelerationX, ushort accelerationY, ushort accelerationZ)
            {
                this.accelerationX = accelerationX;
                this.accelerationY = accelerationY;
                this.accelerationZ = accelerationZ;
            }
            public ushort accelerationX;
            public ushort accelerationY;
            public ushort accelerationZ;
        }

        /// <summary>
        /// Stays at its default, with all three readings zero, until a TC_TEST_G_SENSOR reply is
        /// handled.
        /// </summary>
        private GSensorValues gSensorValue;
        public GSensorValues GSensorValue
        {
            get { return gSensorValue; }
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send a 'test G-sensor' command.
        /// </summary>
        protected override Result Send()
        {
            // Five-byte request of four zero bytes followed by 0x30, identical on every call.
            byte[] parameter = new byte[5]{0,0,0,0,0x30};

            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_TEST_G_SENSOR, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            // Any other command type is not this command's reply, so false reports that no
            // response was taken.
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_TEST_G_SENSOR)
            {
                return false;
            }

            // The readings start after a 4-byte prefix, at offsets 4, 6 and 8, so the reply must
            // carry at least 10 bytes; bytes 0 to 3 are not read.
            ushort accelerationX = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 4);
            ushort accelerationY = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 6);
            ushort accelerationZ = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 8);
            gSensorValue = new GSensorValues(accelerationX, accelerationY, accelerationZ);

            commandResult = Result.Success;

            return true;
        }

        #endregion
    }
}

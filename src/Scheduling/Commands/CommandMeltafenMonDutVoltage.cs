using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to control the voltage level of the DUT.
    /// </summary>
    public class CommandMeltafenMonDutVoltage : CommandMeltafenMon
    {
        //parameter
        VoltageLevels voltageLevel;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        /// <param name="voltageLevel">Level of voltage</param>
        public CommandMeltafenMonDutVoltage(UInt32 macAdr, VoltageLevels voltageLevel)
            : base(macAdr)
        {
            this.voltageLevel = voltageLevel;
        }

        protected override Result Send()
        {
            // Bytes 0..3 are zero placeholders, and the level sits in byte 4.
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)(0);
            parameter[1] = (byte)(0);
            parameter[2] = (byte)(0);
            parameter[3] = (byte)(0);

            // The level goes out as a raw byte, not an ASCII digit, so Level_10 is sent as 16.
            parameter[4] = (byte)(this.voltageLevel);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_SET_DUT_VOLTAGE, parameter);
        }

        /// <summary>
        /// Constants of possible voltage levels.
        /// </summary>
        public enum VoltageLevels
        {
            /// <summary>
            /// PowerOff is 0, and the levels run 1..16. The suffixes are the hex form of the value.
            /// </summary>
            PowerOff = 0,
            Level_01 = 1,
            Level_02 = 2,
            Level_03 = 3,
            Level_04 = 4,
            Level_05 = 5,
            Level_06 = 6,
            Level_07 = 7,
            Level_08 = 8,
            Level_09 = 9,
            Level_0A = 10,
            Level_0B = 11,
            Level_0C = 12,
            Level_0D = 13,
            Level_0E = 14,
            Level_0F = 15,
            Level_10 = 16
        }

        /// <summary>
        /// Evaluates the received response.
        /// </summary>
        /// <param name="meltafenMonCommand">Type of response command</param>
        /// <param name="parameter">Byte array containing the raw parameters</param>
        /// <param name="parameterLength">Length of the parameters</param>
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // The reply is matched by command type only. The level actually set is not read back.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_SET_DUT_VOLTAGE)
            {
                commandResult = Result.Success;
                return true;
            }

            else return false;
        }
    }

}

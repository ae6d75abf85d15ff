/*
 * Reads the analog output mode through a generic TC_PARAMETER_READ request that names the wanted
 * parameter by id. Send writes the id into the request. ReceiveMeltafenMonCommand accepts only a
 * reply that echoes that id, then takes the mode from the following byte and exposes it through
 * AnalogMode.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to read the analog output mode from the BNG.
    /// </summary>
    public class CommandMeltafenMonGetAnalogMode : CommandMeltafenMon
    {
        /// <summary>
        /// Parameter id written little-endian into bytes 0..3. 801 is 0x0321, so it is sent as
        /// 0x21, 0x03, 0x00, 0x00.
        /// </summary>
        private const UInt32 parameterConst = 801;

        // result
        private BeaconConfig.AnalogModes analogMode;

        /// <summary>
        /// Analog mode.
        /// </summary>
        public BeaconConfig.AnalogModes AnalogMode
        {
            get { return analogMode; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonGetAnalogMode(UInt32 macAdr)
            : base(macAdr)
        {
        }
        
        protected override Result Send()
        {
            byte[] parameter = new byte[4];

            ByteArrayHelper.WriteUInt32LittleEndian(parameterConst, parameter, 0);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
            {
                // A reply for another parameter id returns false with commandResult untouched. The
                // mode sits at index 4, so a matching reply needs at least five bytes. The byte is
                // cast without a range check, so a value with no AnalogModes member is kept as it
                // is.
                if (parameter.Length >= 4 && ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) == parameterConst)
                {
                    this.analogMode = (BeaconConfig.AnalogModes)parameter[4];
                    commandResult = Result.Success;
                    return true;
                }
                return false;
            }

            else return false;
        }
    }
}

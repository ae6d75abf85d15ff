/*
 * Sets a device's revert timeout with a parameter-write request and waits for the device to
 * confirm it. Send encodes the ID low byte first in bytes 0–1, zeros in 2–3 and the timeout value
 * in byte 4. It passes the payload to SendMeltafenMon for the base class's receiver address.
 * ReceiveMeltafenMonCommand returns true after setting commandResult for an error or a matching
 * echo, and false for all other replies.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetRevertTimeout : CommandMeltafenMon
    {
        BeaconConfig.RevertTimes revertTime;

        public CommandMeltafenMonSetRevertTimeout(UInt32 macAdr, BeaconConfig.RevertTimes revertTime)
            : base(macAdr)
        {
            this.revertTime = revertTime;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 806;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 806 is 0x0326, so byte 0 is 0x26 and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            parameterData[4] = (byte)this.revertTime;

            return this.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, parameterData);
        }

        // wenn von usb empfangen(ReceiveMeltafenMonCommand) und dieses commandobjekt hängt
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            // es kam das was erwartet wurde aus dem beacon?
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.REVERT_TIMEOUT;
            // Only the first two reply bytes are checked, in the same order the request writes
            // them.
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}

/*
 * Sends DC_MACADR with no parameters and turns the reply into MacAddrArray, keeping only entries
 * that pass a prefix check.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandDCMacAddr : CommandDC
    {
        #region Properties

        private uint[] macAddrArray;
        public uint[] MacAddrArray
        {
            get { return macAddrArray; }
        }

        #endregion


        public CommandDCMacAddr()
            : base()
        {
        }

        protected override Result Send()
        {
            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_MACADR, null, 0);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_MACADR)
            {
                return false;
            }

            // The reply is packed as 4-byte entries. A parameterLength of 10 gives 2 entries, and
            // the last 2 bytes are ignored.
            uint[] tempArray = new uint[parameterLength / 4];
            int count = 0;
            byte byteLength = (byte)(parameterLength / 4);

            for (int i = 0; i < byteLength; i++)
            {
                // Checks if the address is a valid CS002(Manufacturing Address for Beacon)-prefixed address
                if (parameter[(i * 4) + 3] == 0x4D && ((parameter[(i * 4) + 2] & 0xF0) == 0))
                {
                    // BitConverter uses host byte order, so on a little-endian host the bytes 01
                    // 02 03 4D become 0x4D030201. The bytes 01 02 13 4D are dropped because 0x13 &
                    // 0xF0 is not zero.
                    tempArray[count] = BitConverter.ToUInt32(parameter, i * 4);
                    count++;
                }
            }


            // Copies resulting-array to small-sized array to eliminate surplus space
            macAddrArray = new uint[count];
            Array.Copy(tempArray, macAddrArray, count);

            // Success even when no entry passes, which leaves an empty array.
            commandResult = Result.Success;
            return true;
        }
    }
}

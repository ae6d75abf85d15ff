/*
 * Stores a licence type in the device at address 0 through a parameter write, first translating
 * the licence enum to a fixed 32-bit code. The constructor refuses any other address. Send builds
 * an eight-byte payload from a little-endian parameter ID and the big-endian code from
 * Licence2DongleType. ReceiveMeltafenMonCommand finishes the command on an error reply, or on a
 * write reply whose first four bytes hold the same ID.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Auxiliary;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetLicence : CommandMeltafenMon
    {
        /// <summary>
        /// Starts as LicenceUnknown and is replaced by the constructor's argument once the address
        /// check passes.
        /// </summary>
        Dongle.LicenceTypes licence = Dongle.LicenceTypes.LicenceUnknown;
        
        public CommandMeltafenMonSetLicence(UInt32 macAdr, Dongle.LicenceTypes licence)
            : base(macAdr) 
        {
            // Any non-zero address throws here, before the licence is stored, so no command for
            // another address is ever built.
            if (macAdr != 0) // is only for dongles not beacons
            {
                throw new Exception("licence is only available in dongles not an beacon!");
            }
            this.licence = licence;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 4]; // ID of licence + size of licencedongletesttype
            // 2560 is 0x00000A00, so bytes 0–3 become 00 0A 00 00; the code in bytes 4–7 is
            // written in the opposite byte order.
            ByteArrayHelper.WriteUInt32LittleEndian(2560u, parameterData, 0); // ID of licence
            ByteArrayHelper.WriteUInt32BigEndian(Licence2DongleType(licence), parameterData, 4);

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

            // es kam das was erwartet wurde aus dem beacon? -> ist in den ersten 4 byte die id des parameters
            UInt32 parameterId = 2560u;
            // Unlike the other parameter writes, this compares all four ID bytes and first checks
            // that at least four are present.
            if (parameter.Length < 4 || ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterId)
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }

        /// <summary>
        /// Maps each listed licence type to its own 32-bit code; LicenceUnknown and any value not
        /// listed return the same fallback code.
        /// </summary>
        private static UInt32 Licence2DongleType(Dongle.LicenceTypes licence)
        {
            switch (licence)
            {
                case Dongle.LicenceTypes.DealerDongle: return 0x5189a6b1;
                case Dongle.LicenceTypes.DealerTestSystem: return 0x43746ce1;
                case Dongle.LicenceTypes.OrganizationDongle: return 0x41f17090;
                case Dongle.LicenceTypes.OrganizationTestSystem: return 0x363fcd12;
                case Dongle.LicenceTypes.OrganizationPlusDongle: return 0x37efd219;
                case Dongle.LicenceTypes.OrganizationPlusTestSystem: return 0x29bcdf43;
                case Dongle.LicenceTypes.ServiceDongle: return 0xad71f9c7;
                case Dongle.LicenceTypes.ServiceTestSystem: return 0x7823cd83;
                case Dongle.LicenceTypes.ProductionDongle: return 0x9fa47cd1;
                case Dongle.LicenceTypes.ProductionTestSystem: return 0xab12652c;
                case Dongle.LicenceTypes.DevelopmentDongle: return 0x35a61f09;
                case Dongle.LicenceTypes.DevelopmentTestSystem: return 0x734fa612;
                case Dongle.LicenceTypes.LicenceUnknown:    return 0xdeadbeef;
                default:
                    return 0xdeadbeef; // unknown in eeprom
            }
        }
    }
}

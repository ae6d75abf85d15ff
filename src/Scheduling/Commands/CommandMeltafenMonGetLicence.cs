/*
 * Reads the licence type of a dongle. The constructor accepts only MAC address 0, so the command
 * cannot be aimed at a beacon. Send requests DONGLE_SETTINGS_DONGLE_TYPE.
 * ReceiveMeltafenMonCommand reads a 32-bit big-endian code after the echoed id and turns it into a
 * LicenceTypes value through DongleType2Licence. Licence stays LicenceUnknown until a reply with a
 * matching id arrives, and it also ends as LicenceUnknown for codes the table does not list.
 */
using TaldaLia.Auxiliary;
using static TaldaLia.Device.Dongle;
using TaldaLia.HID;
using TaldaLia.Protocol;
using System;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetLicence : CommandMeltafenMon
    {
        public LicenceTypes Licence
        {
            get
            {
                return licence;
            }
        }

        /// <summary>
        /// Holds LicenceUnknown when no reply, an error reply or an unlisted code is received.
        /// </summary>
        private LicenceTypes licence = LicenceTypes.LicenceUnknown;

        public CommandMeltafenMonGetLicence(uint macAdr) : base(macAdr)
        {
            // Address 0 is the only one accepted; any other value throws at construction, before
            // anything is sent.
            if (macAdr != 0)
            {
                throw new System.Exception("licence is only available in dongles not an beacon!");
            }

        }

        protected override Result Send()
        {
            byte[] parameter = new byte[4];
            // The dongle type id is sent as the whole little-endian payload.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.DONGLE_SETTINGS_DONGLE_TYPE, parameter, 0);

            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Used only on the TC_PARAMETER_READ path; the other paths never read it.
            uint dongleType = 0;

            switch (meltafenMonCommand)
            {
                case MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR:

                    commandResult = Result.ErrorResponse;
                    break;

                case MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ:

                    // The reply must repeat this id at offset 0.
                    uint parameterItem = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.DONGLE_SETTINGS_DONGLE_TYPE;

                    /* check received parameter */
                    if ((parameter.Length < 4) || (ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterItem))
                    {
                        return false;
                    }

                    /* read data */
                    dongleType = ByteArrayHelper.ReadUInt32BigEndian(parameter, 4);

                    // The code is mapped right away, so only the resulting licence is stored.
                    licence = DongleType2Licence(dongleType);

                    commandResult = Result.Success;

                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Maps an exact 32-bit code to a licence through a fixed table; each listed code gives one
        /// licence, except for one code whose result depends on HID state.
        /// </summary>
        private LicenceTypes DongleType2Licence(uint dongleType)
        {
            switch (dongleType)
            {
                case 0x5189A6B1: // Dealer Dongle
                    return LicenceTypes.DealerDongle;

                case 0x43746CE1: // Dealer Testsystem
                    return LicenceTypes.DealerTestSystem;

                case 0x41F17090: // Organization Dongle
                    return LicenceTypes.OrganizationDongle;

                case 0x363FCD12: // Organization Testssystem
                    return LicenceTypes.OrganizationTestSystem;

                case 0x37EFD219: // Organization Plus Dongle
                    return LicenceTypes.OrganizationPlusDongle;

                case 0x29BCDF43: // Organization Plus Testssystem
                    return LicenceTypes.OrganizationPlusTestSystem;

                case 0xAD71F9C7: // Service Dongle
                    return LicenceTypes.ServiceDongle;

                case 0x7823CD83: // Service Testsystem
                    return LicenceTypes.ServiceTestSystem;

                case 0x9FA47CD1: // Production Dongle
                    return LicenceTypes.ProductionDongle;

                case 0xAB12652C: // Production Testsystem
                    return LicenceTypes.ProductionTestSystem;

                // For this code the result depends on the HID wrapper: with a device connected it
                // gives DealerDongle, otherwise DevelopmentDongle, so the same reply can be mapped
                // differently from one moment to the next.
                case 0x35A61F09:
                    {
                        if (HidWrapper.Instance().DeviceConnected)
                        {
                            return LicenceTypes.DealerDongle;
                        }
                        else
                        {
                            return LicenceTypes.DevelopmentDongle;
                        }
                    }

                case 0x734FA612: // Development Testsystem
                    return LicenceTypes.DevelopmentTestSystem;

                // This case has no body of its own and falls into default, so it gives
                // LicenceUnknown like any code that is not listed.
                case 0xDEADBEEF:

                default:
                    return LicenceTypes.LicenceUnknown;
            }


        }
    }
}

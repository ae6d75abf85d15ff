/*
 * Builds a parameter-write request that shows or hides one device menu, and recognises the
 * device's reply to it. The constructor stores the target address, the menu and the flag. Send
 * looks up the menu's numeric parameter id, packs it with the flag into a five-byte payload and
 * passes it to SendMeltafenMon. ReceiveMeltafenMonCommand is then offered incoming replies and
 * sets commandResult from an error reply, or from a parameter-write reply that echoes the same id.
 * Menu2Parameter is used on both paths, so the request and the expected echo always carry the same
 * id.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetShowMenu : CommandMeltafenMon
    {
        private Device.BeaconConfig.Menus menu;
        private bool show;

        public CommandMeltafenMonSetShowMenu(uint macAdr, TaldaLia.Device.BeaconConfig.Menus menu, bool show)
          : base(macAdr)
        {
            this.menu = menu;
            this.show = show;
        }

        protected override Result Send()
        {
            // Payload layout: bytes 0-1 hold the parameter id with the low byte in data[0], bytes
            // 2-3 stay zero, and byte 4 holds the value.
            byte[] data = new byte[5];

            
            UInt16 menuId = Menu2Parameter(menu);

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // For ShowMenuGroupTest the id 773 is 0x0305, so data[1] becomes 0x03 and data[0]
            // becomes 0x05.
            data[1] = (byte)(menuId >> 8);
            data[0] = (byte)menuId;
            // The flag goes out as 1 for show and 0 for hide.
            if (show)
            {
                data[4] = 1;
            }
            else
            {
                data[4] = 0;
            }
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult. Any other reply, including a
        /// parameter-write echo with a different id, returns false and leaves commandResult
        /// untouched.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                UInt16 menuId = Menu2Parameter(menu);
                // Only the two id bytes are compared, in the same low-byte-first order used by
                // Send; the echoed value byte is not checked.
                if (parameter[0] == (byte)menuId && parameter[1] == (byte)(menuId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each supported menu to its parameter id. Any enum value without a case throws, and
        /// because Send calls this before SendMeltafenMon, nothing is sent for such a menu.
        /// </summary>
        private UInt16 Menu2Parameter(TaldaLia.Device.BeaconConfig.Menus menu)
        {
            switch (menu)
            {
                case Menus.ShowMenuGroupTest:
                    return 773;
                case Menus.ShowMenuProfile:
                    return 823;
                case Menus.ShowMenuContrast:
                    return 828;
                case Menus.ShowMenuVitalSensorTest:
                    return 770;
                case Menus.ShowMenuSettings:
                    return 768;
                case Menus.ShowMenuLanguage:
                    return 815;
                case Menus.ShowMenuSearchMode:
                    return 820;
                case Menus.ShowMenuAnalogMode:
                    return 800;
                case Menus.ShowMenuAnalogModeExtended:
                    return 822;
                case Menus.ShowMenuAnalogTone:
                    return 825;
                case Menus.ShowMenuPinPointAudio:
                    return 813;
                case Menus.ShowMenuPinPointView:
                    return 811;
                case Menus.ShowMenuRevertTime:
                    return 805;
                case Menus.ShowMenuNoAutoRevertInMotion:
                    return 807;
                case Menus.ShowMenuGroupTestMode:
                    return 809;
                case Menus.ShowMenuGroupTestType:
                    return 827;
                case Menus.ShowMenuVitalInfo:
                    return 802;
                case Menus.ShowMenuVitalInfoExtended:
                    return 803;
                case Menus.ShowMenuOwner:
                    return 848;
                case Menus.ShowMenuWLinkMode:
                    return 818;
                case Menus.ShowMenuCompassCalibration:
                    return 771;
                case Menus.ShowMenuService:
                    return 772;
                case Menus.ShowMenuDeviceReset:
                    return 769;
            }
            throw new System.Exception("Unexpected menu");
        }
    }
}

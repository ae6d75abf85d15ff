/*
 * Asks a MeltafenMon device whether a given menu entry is shown on its display. Menu2Parameter
 * turns the menu chosen in the constructor into a numeric parameter id. Send writes that id as a
 * 4-byte little-endian TC_PARAMETER_READ request. ReceiveMeltafenMonCommand recomputes the same id
 * to match the reply, then reads one flag byte after it into Show. Show starts false, so it reads
 * false both before a reply and when the device reports the entry as hidden.
 */
using System;

using TaldaLia.Device;
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetShowMenu : CommandMeltafenMon
    {
        
        /// <summary>
        /// Fixed at construction; Send and the reply check both derive the parameter id from it.
        /// </summary>
        private BeaconConfig.Menus menu;

        // TRUE := Auf Meltafen wird dieser Menuepunkt angezeigt.
        private bool show;
        public  bool Show
        {
            get { return show; }
        }
         
 
        // Konstruktoren
        // -------------

        public CommandMeltafenMonGetShowMenu(uint macAdr, BeaconConfig.Menus menu) : base(macAdr)
        {
            // An unmapped menu is not rejected here; Menu2Parameter throws later, when Send or the
            // reply check runs.
            this.menu = menu;
            show = false;
        }


        // !!! PROTECTED !!!
        // -----------------

        protected override Result Send()
        {
            
            // Parameter aufbereiten
            byte[] parameter = new byte[4];

            // Parameter-Id eintragen
            ByteArrayHelper.WriteUInt32LittleEndian(Menu2Parameter(this.menu), parameter, 0);
     
            // Parameter lesen
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
            
        }

 
              
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                // Error replies are claimed whatever parameter id they carry.
                commandResult = Result.ErrorResponse;
                return true;
            }

            
            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
            return false;

            // Derived again from the same menu, so it equals the id Send wrote.
            uint parameterId = Menu2Parameter(this.menu);
            
            // A reply for a different menu parameter returns false and leaves Show untouched.
            if (parameter.Length < 4 ||
                ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterId) return false;
            
 
            // Only the value 1 in the byte after the id counts as shown; 0 and every other value
            // give false.
            if(parameter[4] == 0x1)
            {
                show = true;
            }
            else
            {
                show = false;
            }

            
            

            // Success is set only after Show has been updated, for either flag value.
            commandResult = Result.Success;
            return true;
        }  

        /// <summary>
        /// Maps each supported menu to its device parameter id, in the range 768 to 848. The ushort
        /// is widened to uint when written, so ShowMenuGroupTest gives 773, which goes out as the
        /// bytes 0x05, 0x03, 0x00, 0x00.
        /// </summary>
        private ushort Menu2Parameter(BeaconConfig.Menus menu)
        {
            switch (menu)	
            {
                case BeaconConfig.Menus.ShowMenuGroupTest:
                    return 773;


                case BeaconConfig.Menus.ShowMenuProfile:
                    return 823;
                    
                    
                case BeaconConfig.Menus.ShowMenuContrast:
                    return 828;

                    
                case BeaconConfig.Menus.ShowMenuVitalSensorTest:
                    return 770;
                                        
                case BeaconConfig.Menus.ShowMenuSettings:
                    return 768;

                        
                case BeaconConfig.Menus.ShowMenuLanguage:
                    return 815;
                    
                    
                case BeaconConfig.Menus.ShowMenuSearchMode:
                    return 820;
                    
                    
                case BeaconConfig.Menus.ShowMenuAnalogMode:
                    return 800;
                    
                    
                case BeaconConfig.Menus.ShowMenuAnalogModeExtended:
                    return 822;
                      
                     
                case BeaconConfig.Menus.ShowMenuAnalogTone:
                    return 825;
                    
                    
                case BeaconConfig.Menus.ShowMenuPinPointAudio:
                    return 813;
                         
                              
                case BeaconConfig.Menus.ShowMenuPinPointView:
                    return 811;
                         
                              
                case BeaconConfig.Menus.ShowMenuRevertTime:
                    return 805;
                    
    
                case BeaconConfig.Menus.ShowMenuNoAutoRevertInMotion:
                    return 807;
                    
                              
                case BeaconConfig.Menus.ShowMenuGroupTestMode:
                    return 809;
                    
                    
                case BeaconConfig.Menus.ShowMenuGroupTestType:
                    return 827;
                    
                    
                case BeaconConfig.Menus.ShowMenuVitalInfo:
                    return 802;
                    
                    
                case BeaconConfig.Menus.ShowMenuVitalInfoExtended:
                    return 803;
                    
                    
                case BeaconConfig.Menus.ShowMenuOwner:
                    return 848;
                    
                               
                case BeaconConfig.Menus.ShowMenuWLinkMode:
                    return 818;
                    
                    
                case BeaconConfig.Menus.ShowMenuCompassCalibration:
                    return 771;
                    
                    
                case BeaconConfig.Menus.ShowMenuService:
                    return 772;
                    
                              
                case BeaconConfig.Menus.ShowMenuDeviceReset:
                    return 769;
                default:
                    {
                        // Menus without an id land here, so an unmapped value fails during Send or
                        // reply handling, not at construction.
                        throw new Exception("Unexpected menu");
                    }
            }
        }
    }
}

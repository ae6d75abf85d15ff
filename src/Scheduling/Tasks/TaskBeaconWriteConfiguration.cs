/*
 * Writes a selected subset of a beacon's configuration to the device, sending one command per
 * setting in a fixed order. The dataSelection bit mask decides what is sent. Each block tests its
 * bit, builds a command for Target.MacAddr from the matching BeaconConfig value and runs it
 * through ExecuteCommand. The first non-success result is returned, and settings already sent stay
 * written. After the single settings, a loop over the menu enum sends each menu's show state,
 * gated by CheckDataSelection, which maps menus onto the same bits. The two-argument constructor
 * selects every bit.
 */
using System;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconWriteConfiguration : TaskBeacon
    {
        private const int ShowMenuGroupTestRequiredMajorVersion = 2;
        private const int ShowMenuGroupTestRequiredMinorVersion = 30;
        
        /// <summary>
        /// Read by the task but not modified by it.
        /// </summary>
        private BeaconConfig configuration;
        /// <summary>
        /// Bit mask of BeaconConfig.DataSelection flags. A setting or menu state is written only
        /// when its flag is set, except ShowMenuSettings, which CheckDataSelection always accepts.
        /// </summary>
        private uint dataSelection;

        public BeaconConfig Configuration
        {
            get { return configuration; }
        }
        public uint DataSelection
        {
            get { return dataSelection; }
        }
        
        public TaskBeaconWriteConfiguration(Beacon target, BeaconConfig configuration) : base(target)
        {
            this.configuration = configuration;
            // All 32 bits are set, so every DataSelection test passes and the full configuration
            // plus every menu state in the loop is written.
            this.dataSelection = UInt32.MaxValue;
            this.Priority = TaskPriorities.Medium;
        }

        /// <summary>
        /// Writes only the flagged parts. With a mask of 0, no setting block runs, and only the
        /// menu that CheckDataSelection always accepts (ShowMenuSettings) can still be sent.
        /// Priority is not assigned here, unlike in the other constructor.
        /// </summary>
        public TaskBeaconWriteConfiguration(Beacon target, BeaconConfig configuration, uint dataSelection) : base(target)
        {
            this.configuration = configuration;
            this.dataSelection = dataSelection;
        }
        
        protected override Result ExecuteTask()
        {
            Result result;

            if((dataSelection & BeaconConfig.DataSelectionOwner) != 0)
            {
                CommandMeltafenMonSetOwner.OWNERS owner;

                // Owner text is split into 16-character chunks, one per owner slot. The slot's
                // integer value picks the chunk, which starts at 16 * (int)owner.
                for(owner = CommandMeltafenMonSetOwner.OWNERS.Owner0; owner <= CommandMeltafenMonSetOwner.OWNERS.Owner4; owner++)
                {
                    string text;
                    try
                    {
                        // Example with a 40-character Owner: a slot casting to 2 starts at 32 and
                        // takes Min(16, 8) = 8 characters. A slot casting to 3 starts at 48, past
                        // the end, so Substring throws. When the start equals the length,
                        // Substring returns an empty string without throwing.
                        text = configuration.Owner.Substring(16 * (int)owner, Math.Min(16, configuration.Owner.Length - 16 * (int)owner));
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // Out-of-range slots still get a command with empty text, so every slot
                        // from Owner0 to Owner4 is written even for a short owner string. Only
                        // ArgumentOutOfRangeException is caught here, so a null Owner fails on
                        // Length and is not handled.
                        text = "";
                    }
                    var command = new CommandMeltafenMonSetOwner(Target.MacAddr, owner, text);
                    result = ExecuteCommand(command);
                    if (result != Result.Success) return result;
                }
            }

            if((dataSelection & BeaconConfig.DataSelectionLanguage) != 0)
            {
                var command = new CommandMeltafenMonSetLanguage(Target.MacAddr, configuration.Language);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionProfile) != 0)
            {
                var command = new CommandMeltafenMonSetProfile(Target.MacAddr, configuration.Profile);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionSearchMode) != 0)
            {
                var command = new CommandMeltafenMonSetSearchMode(Target.MacAddr, configuration.SearchMode);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionAnalogMode) != 0)
            {
                var command = new CommandMeltafenMonSetAnalogMode(Target.MacAddr, configuration.AnalogMode);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionTone) != 0)
            {
                var command = new CommandMeltafenMonSetAnalogTone(Target.MacAddr, configuration.Tone);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionPinPointAudio) != 0)
            {
                var command = new CommandMeltafenMonSetPinPointAudio(Target.MacAddr, configuration.PinPointAudio);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionPinPointLook) != 0)
            {
                var command = new CommandMeltafenMonSetPinPointLook(Target.MacAddr, configuration.PinPointLook);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionRevertTime) != 0)
            {
                var command = new CommandMeltafenMonSetRevertTimeout(Target.MacAddr, configuration.RevertTime);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionNoAutoRevertInMotion) != 0)
            {
                var command = new CommandMeltafenMonSetNoRevertInMotion(Target.MacAddr, configuration.NoAutoRevertInMotion);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionVitalInfo) != 0)
            {
                var command = new CommandMeltafenMonSetVitalInfo(Target.MacAddr, configuration.VitalInfo);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionSilentMode) != 0)
            {
                var command = new CommandMeltafenMonSetSilentMode(Target.MacAddr, configuration.SilentMode);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionDarkMode) != 0)
            {
                var command = new CommandMeltafenMonSetDarkMode(Target.MacAddr, configuration.DarkMode);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionGroupTestMode) != 0)
            {
                var command = new CommandMeltafenMonSetGroupTestMode(Target.MacAddr, configuration.GroupTestMode);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionGroupTestType) != 0)
            {
                var command = new CommandMeltafenMonSetGroupTestType(Target.MacAddr, configuration.GroupTestType);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconConfig.DataSelectionWLinkMode) != 0)
            {
                var command = new CommandMeltafenMonSetWLinkMode(Target.MacAddr, configuration.WLinkMode);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            // Menu show states are sent after all settings. The loop steps the enum by increment
            // from ShowMenuGroupTest to ShowMenuDeviceReset, so any value in that range without a
            // case in CheckDataSelection makes the task throw.
            BeaconConfig.Menus menu;
            for(menu = BeaconConfig.Menus.ShowMenuGroupTest; menu <= BeaconConfig.Menus.ShowMenuDeviceReset; menu++)
            {
                if (CheckDataSelection(menu))
                {
                    // GetShowMenu supplies this menu's show value from the same configuration
                    // object that the settings came from.
                    var command = new CommandMeltafenMonSetShowMenu(Target.MacAddr, menu, configuration.GetShowMenu(menu));
                    result = ExecuteCommand(command);
                    if (result != Result.Success) return result;
                }
            }

            return Result.Success;
        }
        
        public override string ToString()
        {
            // Display text: the label looked up under id 479 (with the given text passed
            // alongside), then the beacon's ID in single quotes.
            return MultiLang.ml.ml_string(479, "Write settings to Barryvox")+" '" + Target.BeaconID + "'";
        }


        // Return true, if the menu is selected in the data selection.
        // Else return false, which prevents writing this setting.
        private bool CheckDataSelection(BeaconConfig.Menus menu)
        {
            // Several menus reuse a setting's bit, so DataSelectionProfile, for example, sends
            // both the profile and its menu state. Bits such as DataSelectionGroupTest,
            // DataSelectionContrast, DataSelectionVitalSensorTest,
            // DataSelectionCompassCalibration, DataSelectionService and DataSelectionDeviceReset
            // are tested only here.
            switch (menu)
            {
                case BeaconConfig.Menus.ShowMenuGroupTest:
                    return (dataSelection & BeaconConfig.DataSelectionGroupTest) != 0;
                case BeaconConfig.Menus.ShowMenuProfile:
                    return (dataSelection & BeaconConfig.DataSelectionProfile) != 0;
                case BeaconConfig.Menus.ShowMenuContrast:
                    return (dataSelection & BeaconConfig.DataSelectionContrast) != 0;
                case BeaconConfig.Menus.ShowMenuVitalSensorTest:
                    return (dataSelection & BeaconConfig.DataSelectionVitalSensorTest) != 0;
                case BeaconConfig.Menus.ShowMenuSettings:
                    // Always true: the Settings menu state is sent on every run, whatever the mask
                    // holds.
                    return true;
                case BeaconConfig.Menus.ShowMenuLanguage:
                    return (dataSelection & BeaconConfig.DataSelectionLanguage) != 0;
                case BeaconConfig.Menus.ShowMenuSearchMode:
                    return (dataSelection & BeaconConfig.DataSelectionSearchMode) != 0;
                case BeaconConfig.Menus.ShowMenuAnalogMode:
                    return (dataSelection & BeaconConfig.DataSelectionAnalogMode) != 0;
                case BeaconConfig.Menus.ShowMenuAnalogModeExtended:
                    return (dataSelection & BeaconConfig.DataSelectionAnalogMode) != 0; // same as ShowMenuAnalogMode
                case BeaconConfig.Menus.ShowMenuAnalogTone:
                    return (dataSelection & BeaconConfig.DataSelectionTone) != 0;
                case BeaconConfig.Menus.ShowMenuPinPointAudio:
                    return (dataSelection & BeaconConfig.DataSelectionPinPointAudio) != 0;
                case BeaconConfig.Menus.ShowMenuPinPointView:
                    return (dataSelection & BeaconConfig.DataSelectionPinPointLook) != 0;
                case BeaconConfig.Menus.ShowMenuRevertTime:
                    return (dataSelection & BeaconConfig.DataSelectionRevertTime) != 0;
                case BeaconConfig.Menus.ShowMenuNoAutoRevertInMotion:
                    return (dataSelection & BeaconConfig.DataSelectionNoAutoRevertInMotion) != 0;
                case BeaconConfig.Menus.ShowMenuGroupTestMode:
                    return (dataSelection & BeaconConfig.DataSelectionGroupTestMode) != 0;
                case BeaconConfig.Menus.ShowMenuGroupTestType:
                    return (dataSelection & BeaconConfig.DataSelectionGroupTestType) != 0;
                case BeaconConfig.Menus.ShowMenuVitalInfo:
                    return (dataSelection & BeaconConfig.DataSelectionVitalInfo) != 0;
                case BeaconConfig.Menus.ShowMenuVitalInfoExtended:
                    return (dataSelection & BeaconConfig.DataSelectionVitalInfo) != 0; // same as ShowMenuVitalInfo
                case BeaconConfig.Menus.ShowMenuOwner:
                    return (dataSelection & BeaconConfig.DataSelectionOwner) != 0;
                case BeaconConfig.Menus.ShowMenuWLinkMode:
                    return (dataSelection & BeaconConfig.DataSelectionWLinkMode) != 0;
                case BeaconConfig.Menus.ShowMenuCompassCalibration:
                    return (dataSelection & BeaconConfig.DataSelectionCompassCalibration) != 0;
                case BeaconConfig.Menus.ShowMenuService:
                    return (dataSelection & BeaconConfig.DataSelectionService) != 0;
                case BeaconConfig.Menus.ShowMenuDeviceReset:
                    return (dataSelection & BeaconConfig.DataSelectionDeviceReset) != 0;
                default:
                    // Reached for a menu value with no case above. The exception leaves
                    // ExecuteTask without returning any Result.
                    throw new Exception("unexpected menu");
            }
        }

        // Check, if the device has the requested software version or a higher one. 
        // - Return false if the check fails.
        private bool CheckVersion(int major, int minor)
        {
            try
            {
                return Target.Information.SwVersion.Check(major, minor);
            }
            catch (Exception) { }
            return false;
        }
    }
}

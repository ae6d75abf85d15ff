/*
 * Reads a beacon's complete settings into a new BeaconConfig, one query command per setting, in a
 * fixed order. Each command is executed and, on Success, its result property is copied into the
 * matching field; the first failing command ends the task with that command's result. Because the
 * configuration object is created at the start of each run, a failed run leaves Configuration
 * holding only the fields read before the failure, and a successful run replaces any earlier
 * result.
 */
using System;
using System.Windows.Forms;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconReadConfiguration : TaskBeacon
    {
        /// <summary>
        /// Null until the task first runs; replaced by a fresh object on every run.
        /// </summary>
        private BeaconConfig configuration;
        public BeaconConfig Configuration { get { return configuration; } }


        public TaskBeaconReadConfiguration(Beacon target)
            : base(target)
        {
            this.Priority = TaskPriorities.Low;
            configuration = null;
        }

        protected override Result ExecuteTask()
        {
            // Created before any command runs so that each step can fill its field directly; it is
            // not discarded when a later step fails.
            configuration = new BeaconConfig();
            Result r;
            // Starts empty so the three owner pieces can be appended in order.
            string owner = "";

            // Get owner
            for (CommandMeltafenMonGetOwner.OWNERS i = CommandMeltafenMonGetOwner.OWNERS.Owner0; i <= CommandMeltafenMonGetOwner.OWNERS.Owner2; i++)
            {
                // The owner text is read in three parts, Owner0 through Owner2, and joined in that
                // order; the loop steps through the enum's underlying values, so it relies on
                // those three members being consecutive.
                CommandMeltafenMonGetOwner cmd = new CommandMeltafenMonGetOwner(Target.MacAddr, i);

                r = ExecuteCommand(cmd);
                if (r != Result.Success)
                    return r;

                owner += cmd.Owner;
            }
            // Assigned only after all three parts arrived; a failure on any part returns before
            // Owner is set.
            configuration.Owner = owner;

            // Get Profile
            CommandMeltafenMonGetProfile cmdGetProfile = new CommandMeltafenMonGetProfile(Target.MacAddr);
            // Each following block has the same shape: build the query for this beacon's MAC
            // address, execute it, return its result unless Success, then copy the value read into
            // the configuration.
            r = ExecuteCommand(cmdGetProfile);
            if (r != Result.Success)
                return r;
            configuration.Profile = cmdGetProfile.Profile;

            // Get Language
            CommandMeltafenMonGetLanguage cmdGetLanguage = new CommandMeltafenMonGetLanguage(Target.MacAddr);
            r = ExecuteCommand(cmdGetLanguage);
            if (r != Result.Success)
                return r;
            configuration.Language = cmdGetLanguage.Language;

            // Get Search Mode
            CommandMeltafenMonGetSearchMode cmdGetSearchMode = new CommandMeltafenMonGetSearchMode(Target.MacAddr);
            r = ExecuteCommand(cmdGetSearchMode);
            if (r != Result.Success)
                return r;
            configuration.SearchMode = cmdGetSearchMode.SearchMode;

            // Get Analog Mode
            CommandMeltafenMonGetAnalogMode cmdGetAnalogMode = new CommandMeltafenMonGetAnalogMode(Target.MacAddr);
            r = ExecuteCommand(cmdGetAnalogMode);
            if (r != Result.Success)
                return r;
            configuration.AnalogMode = cmdGetAnalogMode.AnalogMode;

            // Get Tone
            CommandMeltafenMonGetAnalogTone cmdGetAnalogTone = new CommandMeltafenMonGetAnalogTone(Target.MacAddr);
            r = ExecuteCommand(cmdGetAnalogTone);
            if (r != Result.Success)
                return r;
            configuration.Tone = cmdGetAnalogTone.Tone;

            // Get PinPoint Audio
            CommandMeltafenMonGetPinPointAudio cmdGetPinPointAudio = new CommandMeltafenMonGetPinPointAudio(Target.MacAddr);
            r = ExecuteCommand(cmdGetPinPointAudio);
            if (r != Result.Success)
                return r;
            configuration.PinPointAudio = cmdGetPinPointAudio.PinPointAudio;

            // Get PinPoint Look
            CommandMeltafenMonGetPinPointLook cmdGetPinPointLook = new CommandMeltafenMonGetPinPointLook(Target.MacAddr);
            r = ExecuteCommand(cmdGetPinPointLook);
            if (r != Result.Success)
                return r;
            configuration.PinPointLook = cmdGetPinPointLook.PinPointLook;

            // Get Revert Timeout
            CommandMeltafenMonGetRevertTimeout cmdGetRevertTimeout = new CommandMeltafenMonGetRevertTimeout(Target.MacAddr);
            r = ExecuteCommand(cmdGetRevertTimeout);
            if (r != Result.Success)
                return r;
            configuration.RevertTime = cmdGetRevertTimeout.RevertTime;

            // Get No Revert in Motion Setting
            CommandMeltafenMonGetNoRevertInMotion CmdGetNoRevertInMotion = new CommandMeltafenMonGetNoRevertInMotion(Target.MacAddr);
            r = ExecuteCommand(CmdGetNoRevertInMotion);
            if (r != Result.Success)
                return r;
            configuration.NoAutoRevertInMotion = CmdGetNoRevertInMotion.NoAutoRevertInMotion;

            // Get Vital Info
            CommandMeltafenMonGetVitalInfo cmdGetVitalInfo = new CommandMeltafenMonGetVitalInfo(Target.MacAddr);
            r = ExecuteCommand(cmdGetVitalInfo);
            if (r != Result.Success)
                return r;
            configuration.VitalInfo = cmdGetVitalInfo.VitalInfo;

            // Get Silent Mode
            CommandMeltafenMonGetSilentMode cmdGetSilentMode = new CommandMeltafenMonGetSilentMode(Target.MacAddr);
            r = ExecuteCommand(cmdGetSilentMode);
            if (r != Result.Success)
                return r;
            configuration.SilentMode = cmdGetSilentMode.SilentMode;

            // Get dark mode
            CommandMeltafenMonGetDarkMode cmdGetDarkMode = new CommandMeltafenMonGetDarkMode(Target.MacAddr);
            r = ExecuteCommand(cmdGetDarkMode);
            if (r != Result.Success)
                return r;
            configuration.DarkMode = cmdGetDarkMode.DarkMode;

            // Get Group Test Mode
            CommandMeltafenMonGetGroupTestMode GetGroupTestMode = new CommandMeltafenMonGetGroupTestMode(Target.MacAddr);
            r = ExecuteCommand(GetGroupTestMode);
            if (r != Result.Success)
                return r;
            configuration.GroupTestMode = GetGroupTestMode.GroupTestMode;

            // Get Group Test Type
            CommandMeltafenMonGetGroupTestType GetGroupTestType = new CommandMeltafenMonGetGroupTestType(Target.MacAddr);
            r = ExecuteCommand(GetGroupTestType);
            if (r != Result.Success)
                return r;
            configuration.GroupTestType = GetGroupTestType.GroupTestType;

            // Get Wear-Link Mode
            CommandMeltafenMonGetWLinkMode cmdGetWLinkMode = new CommandMeltafenMonGetWLinkMode(Target.MacAddr);
            r = ExecuteCommand(cmdGetWLinkMode);
            if (r != Result.Success)
                return r;
            configuration.WLinkMode = cmdGetWLinkMode.WLinkMode;



            // Get menu settings
            for (BeaconConfig.Menus menu = BeaconConfig.Menus.ShowMenuGroupTest; menu <= BeaconConfig.Menus.ShowMenuVitalInfo; menu++)
            {
                // The menu loop walks every enum value from ShowMenuGroupTest to ShowMenuVitalInfo
                // inclusive, so each menu flag declared in that range is queried once; a flag
                // declared outside it is not read.
                CommandMeltafenMonGetShowMenu cmd = new CommandMeltafenMonGetShowMenu(Target.MacAddr, menu);
                r = ExecuteCommand(cmd);
                if (r != Result.Success)
                    return r;

                // Stores visibility per menu through SetShowMenu rather than through a separate
                // field for each menu.
                configuration.SetShowMenu(menu, cmd.Show);
            }

            // Reached only when every command above succeeded, so Configuration is then complete.
            return Result.Success;
        }

        public override string ToString()
        {
            // Display text is the localised string 475, given with its English default, plus the
            // beacon ID in quotes; unlike the download task it shows no progress.
            return MultiLang.ml.ml_string(475, "Read the Barryvox settings") + " '" + Target.BeaconID + "'";
        }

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

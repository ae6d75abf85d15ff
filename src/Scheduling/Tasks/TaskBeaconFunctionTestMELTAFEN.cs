/*
 * Runs one step of a beacon functional test per task instance. The constructor fixes which Parts
 * value to perform, and ExecuteTask sends control to the matching private Test method. Each step
 * sends commands through ExecuteCommand, some addressed to Target.MacAddr and some to address 0.
 * Each step also writes readings or flags into the BeaconFunctionTestResult it was given, and
 * reads its limits and wait times from that object's actualLimits. Several steps repeat a
 * measurement up to five times until it falls inside those limits, then store the last reading, so
 * a stored value can still lie outside them. Polling steps run until their condition is met or
 * Abort sets the flag that ExecuteTask clears at the start of every run, and only DetectDut
 * listens to protocol events, whose handlers record the detected beacon in the result object.
 */
using System;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconFunctionTestMELTAFEN : TaskBeacon
    {
        /// <summary>
        /// The steps a task instance can run, one per instance. ExecuteTask maps every named value
        /// to its own Test method, and any value outside this list falls to the default branch and
        /// succeeds without sending anything.
        /// </summary>
        public enum Parts
        {
            Init,
            DutOnAdapter,
            DetectDut,
            PowerUp,
            ReadInformation,
            ReadConfiguration,
            Setup,
            Environment,
            Selftest,
            Current,
            MinVoltage,
            MaxVoltage,
            Antenna,
            Frequency,
            DisplayPatternStart,
            DisplayPatternStop,
            Backlight,
            AmbientBright,
            AmbientDark,
            SendLed,
            ButtonLeft,
            ButtonRight,
            SwitchSearch,
            SwitchSend,
            Loudspeaker,
            EarphonePlug,
            Earphone,
            EarphoneUnplug,
            Acceleration,
            Wlink,
            FinishPart1,
            RemoveDut,
            Startup,
            Battery,
            Compass,
            FinishPart2,
            UpdateServiceList,
            UpdateNextService,
            SwitchOff,
            Cleanup
        }
        /// <summary>
        /// Timeout argument that most steps pass to ExecuteCommand. Steps that need longer pass
        /// their own values, such as 3000 for continuous receive and self-test, or 65000 for
        /// compass calibration.
        /// </summary>
        protected const Int32 commandFunctionTestTimeout = 800;
        /// <summary>
        /// Retry count paired with the timeout above. Loops that expect failures pass smaller
        /// counts instead: 1 in TestStartup and 0 in TestSwitchOff.
        /// </summary>
        protected const Int32 commandFunctionTestRetry = 8;
        /// <summary>
        /// Threshold for the AD_CON_MAG_X reading at address 0. A reading at or above it counts as
        /// the beacon being on the adapter, and a reading below it counts as removed. With 32, a
        /// reading of 31 counts as absent and 32 as present.
        /// </summary>
        protected const Int32 adcDutOnAdapterLevel = 32; 

        /// <summary>
        /// Fixed at construction; every ExecuteTask call on this instance runs this same step.
        /// </summary>
        Parts part;
        public TaskBeaconFunctionTestMELTAFEN.Parts Part { get { return part; } }
        /// <summary>
        /// Supplied by the caller and shared by whatever steps are handed it. Steps write readings
        /// into it and read limits and timings from actualLimits, so values from one step, such as
        /// SelfTestValue, are there for later ones.
        /// </summary>
        BeaconFunctionTestResult functionTestResult;
        public BeaconFunctionTestResult FunctionTestResult { get { return functionTestResult; }
        }

        /// <summary>
        /// Set by Abort and cleared at the start of ExecuteTask. Only the polling loops check it,
        /// so single commands and bounded retry loops always finish before an abort can take
        /// effect.
        /// </summary>
        Boolean abortTest;

        /// <summary>
        /// Stores the step and the result object and sets medium priority; nothing is sent to the
        /// device until ExecuteTask runs.
        /// </summary>
        public TaskBeaconFunctionTestMELTAFEN(Beacon target, Parts part, BeaconFunctionTestResult functionTestResult)
            : base(target)
        {
            this.part = part;
            this.functionTestResult = functionTestResult;
            this.Priority = TaskPriorities.Medium;
        }
        /// <summary>
        /// Sends control to the Test method for part and returns its Result unchanged. abortTest is
        /// reset first, so an Abort call made before execution starts has no effect on this run.
        /// </summary>
        protected override Result ExecuteTask()
        {
            abortTest = false;
            switch (part)
            {
                case Parts.Init:
                    return TestInit();

                case Parts.DutOnAdapter:
                    return TestDutOnAdapter();

                case Parts.DetectDut:
                    // Both handlers are attached before TestDetectDut starts powering and polling,
                    // so a startup or add notification that arrives during power-up still reaches
                    // them.
                    MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent += new
                        MeltafenMonProtocol.ReceiveMeltafenMonCommandDelegate(TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent);
                    DongleCommandProtocol.Instance().ReceiveDcCommandEvent += new
                        DongleCommandProtocol.ReceiveDcCommandDelegate(TaskBeaconFunctionTest_ReceiveDcCommandEvent);
                    Result ret = TestDetectDut();
                    // Detaching works with newly created delegates because delegates built on the
                    // same method and instance compare equal.
                    DongleCommandProtocol.Instance().ReceiveDcCommandEvent -= new
                        DongleCommandProtocol.ReceiveDcCommandDelegate(TaskBeaconFunctionTest_ReceiveDcCommandEvent);
                    MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent -= new
                        MeltafenMonProtocol.ReceiveMeltafenMonCommandDelegate(TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent);
                    return ret;

                case Parts.PowerUp:
                    return TestPowerUp();

                case Parts.ReadInformation:
                    return TestReadInformation();

                case Parts.ReadConfiguration:
                    return TestReadConfiguration();

                case Parts.Setup:
                    return TestSetup();

                case Parts.Environment:
                    return TestEnvironment();

                case Parts.Selftest:
                    return TestSelftest();

                case Parts.Current:
                    return TestCurrent();

                case Parts.MinVoltage:
                    return TestMinVoltage();

                case Parts.MaxVoltage:
                    return TestMaxVoltage();

                case Parts.Antenna:
                    return TestAntenna();

                case Parts.Frequency:
                    return TestFrequency();

                case Parts.DisplayPatternStart:
                    return TestDisplayPatternStart();

                case Parts.DisplayPatternStop:
                    return TestDisplayPatternStop();

                case Parts.Backlight:
                    return TestBacklight();

                case Parts.AmbientBright:
                    return TestAmbientBright();

                case Parts.AmbientDark:
                    return TestAmbientDark();

                case Parts.SendLed:
                    return TestSendLed();

                case Parts.ButtonLeft:
                    return TestButtonLeft();

                case Parts.ButtonRight:
                    return TestButtonRight();

                case Parts.SwitchSearch:
                    return TestSwitchSearch();

                case Parts.SwitchSend:
                    return TestSwitchSend();

                case Parts.Loudspeaker:
                    return TestLoudspeaker();

                case Parts.EarphonePlug:
                    return TestEarphonePlug();

                case Parts.Earphone:
                    return TestEarphone();

                case Parts.EarphoneUnplug:
                    return TestEarphoneUnplug();

                case Parts.Acceleration:
                    return TestAcceleration();

                case Parts.Wlink:
                    return TestWlink();

                case Parts.FinishPart1:
                    return TestFinishPart1();

                case Parts.RemoveDut:
                    return TestRemoveDut();

                case Parts.Startup:
                    return TestStartup();

                case Parts.Battery:
                    return TestBattery();

                case Parts.Compass:
                    return TestCompass();

                case Parts.FinishPart2:
                    return TestFinishPart2();

                case Parts.UpdateServiceList:
                    return TestUpdateServiceList();

                case Parts.UpdateNextService:
                    return TestUpdateNextService();

                case Parts.SwitchOff:
                    return TestSwitchOff();

                case Parts.Cleanup:
                    return TestCleanup();

                // Reached only for values not named in Parts, such as an integer cast to the enum;
                // treated as a successful step that does nothing.
                default:
                    return Result.Success;
            }
        }
        /// <summary>
        /// Only sets the flag. The running step notices it at its next check inside a polling loop
        /// and returns ErrorAbort. A call made before ExecuteTask starts is lost, because
        /// ExecuteTask clears the flag.
        /// </summary>
        public void Abort()
        {
            this.abortTest = true;
        }
        /// <summary>
        /// Builds a display name from MultiLang strings, each looked up by a numeric id together
        /// with an English text. The target's BeaconID is appended in single quotes when a target
        /// is set, and the shorter text is used otherwise.
        /// </summary>
        public override string ToString()
        {
            if (Target != null)
            {
                return MultiLang.ml.ml_string(472, "Functional test of Barryvox") + " '" + Target.BeaconID + "'";
            }
            return MultiLang.ml.ml_string(473, "Functional test");
        }

        /// <summary>
        /// Sends PowerOff through the DutVoltage command at address 0, the same command later steps
        /// use before powering up with Level_0E, so a run starts with the supply off.
        /// </summary>
        private Result TestInit()
        {
            Result result;
            Command command = null;
            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Powers up with Level_0E and samples AD_CON_MAG_X about every 100 ms for up to 30 s,
        /// until a reading reaches adcDutOnAdapterLevel. It then powers off again whether or not a
        /// reading did. Running out of time is not an error: the method returns Success and only
        /// BeaconOnAdapter tells the outcome.
        /// </summary>
        private Result TestDutOnAdapter()
        {
            Result result;
            Command command = null;
            // Cleared first so that a true value left from an earlier run cannot end the loop
            // before any reading is taken.
            functionTestResult.BeaconOnAdapter = false;
            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            // The deadline and each comparison use UTC, so a local clock change such as a daylight
            // saving switch does not stretch or shorten the 30 s window.
            DateTime dtimeEnd = DateTime.Now.ToUniversalTime().AddSeconds(30);
            while (!functionTestResult.BeaconOnAdapter && DateTime.Now.ToUniversalTime() < dtimeEnd)
            {
                // Checked before each reading. An abort returns with the supply still at Level_0E,
                // because the power-off below is skipped.
                if (abortTest) return Result.ErrorAbort;
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (((CommandMeltafenMonReadADCNBV)command).AdcResult >= adcDutOnAdapterLevel)
                {
                    functionTestResult.BeaconOnAdapter = true;
                }
                // Also sleeps after a hit; the loop condition then exits on its next check.
                System.Threading.Thread.Sleep(100);
            }
            // Reached after both a hit and a timeout, so the beacon is always left unpowered when
            // this step succeeds.
            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Resets with ResetBDB at address 0, then makes at most two attempts. Each attempt powers
        /// up with Level_0E, waits without a time limit for the adapter reading to reach the
        /// threshold, then gives the event handlers about 4 s to record a beacon. If none arrives,
        /// the supply is switched off for 300 ms and the next attempt starts. After two failed
        /// attempts the method still returns Success with ActualBeacon null, so that field, not the
        /// return value, shows whether a beacon was found.
        /// </summary>
        private Result TestDetectDut()
        {
            Result result;
            Command command = null;
            Int32 retries = 0;
            Boolean foundDut;

            CommandMeltafenMonResetBDB monCmd = new CommandMeltafenMonResetBDB(0);
            // Uses the overload without timeout and retry arguments, so ExecuteCommand's own
            // defaults apply to the reset.
            result = ExecuteCommand(monCmd);
            if (result != Result.Success) return result;
            System.Threading.Thread.Sleep(300);
            // A beacon found in either attempt returns Success at once, with the supply left at
            // Level_0E.
            for (retries = 0; retries < 2; retries++)
            {
                command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                foundDut = false;
                // No deadline here: only a reading at or above adcDutOnAdapterLevel, an abort or a
                // failing command ends this loop.
                while (!foundDut)
                {
                    if (abortTest) return Result.ErrorAbort;
                    command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                    result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success) return result;
                    if (((CommandMeltafenMonReadADCNBV)command).AdcResult >= adcDutOnAdapterLevel)
                    {
                        foundDut = true;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                // Polls ActualBeacon, which only the event handlers set. i counts elapsed
                // milliseconds in steps of 100, so the wait ends after 40 sleeps (4000 ms) or
                // sooner once a handler records a beacon.
                for (int i = 0; functionTestResult.ActualBeacon == null && i < 4 * 1000; i += 100)
                {
                    System.Threading.Thread.Sleep(100);
                }
                if (functionTestResult.ActualBeacon != null)
                {
                    return Result.Success;
                }
                else
                {
                    // Power off and pause 300 ms before the next attempt powers up again. After
                    // the second attempt this leaves the supply off.
                    command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
                    result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success) return result;
                    System.Threading.Thread.Sleep(300);
                }
            }

            return Result.Success;
        }
        /// <summary>
        /// Handler active only while DetectDut runs. It accepts TC_STARTUP_COMPLETED from a nonzero
        /// address and records a Beacon built from that address, together with tester model 1.0.
        /// The ActualBeacon check means only the first accepted event from either handler counts,
        /// and later ones are ignored.
        /// </summary>
        void TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent(UInt32 timeStamp, UInt32 macAddr, MeltafenMonProtocol.NBVMON_COMMAND command, byte[] parameter, byte parameterLength)
        {
            if (macAddr != 0 && command == MeltafenMonProtocol.NBVMON_COMMAND.TC_STARTUP_COMPLETED && functionTestResult.ActualBeacon == null)
            {
                functionTestResult.SetTesterModel(TesterModel.Tester_1_0);
                functionTestResult.SetBeacon(new Beacon(macAddr));
            }
        }
        /// <summary>
        /// Second route to the same result: a DC_MELTAFEN_ADD_IND event whose parameter begins with
        /// the beacon address. BitConverter reads the first four bytes as UInt32 in the machine's
        /// byte order, and it throws if parameter holds fewer than four bytes from index 0.
        /// </summary>
        void TaskBeaconFunctionTest_ReceiveDcCommandEvent(UInt32 timeStamp, DongleCommandProtocol.DC_COMMAND command, byte[] parameter, byte parameterLength)
        {
            if (command == DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_ADD_IND && functionTestResult.ActualBeacon == null)
            {
                functionTestResult.SetTesterModel(TesterModel.Tester_1_0);
                functionTestResult.SetBeacon(new Beacon(BitConverter.ToUInt32(parameter, 0)));
            }
        }
        /// <summary>
        /// Applies Level_0E, the level that the other steps restore after they change or cut the
        /// supply.
        /// </summary>
        private Result TestPowerUp()
        {
            Result result;
            Command command = null;
            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Reads identity, date, usage and crash dump data from the beacon one command at a time,
        /// copying each into functionTestResult as soon as it arrives. The first failing command
        /// ends the method with its result. Fields read before the failure are already overwritten,
        /// and fields for the commands after it keep their previous values.
        /// </summary>
        private Result TestReadInformation()
        {
            Result result;
            Command command = null;
            command = new CommandMeltafenMonVersion(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            // Version and hardware data come from the same response, so both fields are updated
            // together.
            functionTestResult.BeaconSwVersion = ((CommandMeltafenMonVersion)command).SwVersion;
            functionTestResult.BeaconHwVersion = ((CommandMeltafenMonVersion)command).HwVersion;
            SwVersion swVersion = ((CommandMeltafenMonVersion)command).SwVersion;          

            command = new CommandMeltafenMonGetSerialNb(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconSerialNumber = ((CommandMeltafenMonGetSerialNb)command).SerialNb;

            command = new CommandMeltafenMonGetDeviceNb(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconDeviceNumber = ((CommandMeltafenMonGetDeviceNb)command).DeviceNb;

            command = new CommandMeltafenMonGetDeviceType(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconDeviceType = ((CommandMeltafenMonGetDeviceType)command).Type;

            command = new CommandMeltafenMonGetInventoryNb(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconInventoryNumber = ((CommandMeltafenMonGetInventoryNb)command).InventoryNb;

            command = new CommandMeltafenMonBatteryType(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconBatteryType = ((CommandMeltafenMonBatteryType)command).BatteryType;

            command = new CommandMeltafenMonGetManufactoringDate(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconManufactoringDate = ((CommandMeltafenMonGetManufactoringDate)command).BeaconManufactoringDate;

            command = new CommandMeltafenMonGetWarrantyDate(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconWarrantyDate = ((CommandMeltafenMonGetWarrantyDate)command).BeaconWarrantyDate;

            command = new CommandMeltafenMonGetNextServiceDate(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconNextServiceDate = ((CommandMeltafenMonGetNextServiceDate)command).BeaconNextServiceDate;

            command = new CommandMeltafenMonGetDeviceLifeTime(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconLifeTime = ((CommandMeltafenMonGetDeviceLifeTime)command).DeviceLifeTime;

            command = new CommandMeltafenMonGetDeviceRxTime(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconRxTime = ((CommandMeltafenMonGetDeviceRxTime)command).DeviceRxTime;

            command = new CommandMeltafenMonCrashDump(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BeaconCrashDumpList = ((CommandMeltafenMonCrashDump)command).CrashDumpList;

            return Result.Success;
        }
        /// <summary>
        /// Element models skip this step and keep whatever BeaconConfiguration already holds. Other
        /// models run a TaskBeaconReadConfiguration as a nested task, with this task as the first
        /// argument to Execute, and its Configuration is stored only when that task succeeds.
        /// </summary>
        private Result TestReadConfiguration()
        {
            if (Target.Model != DeviceModel.Element)
            {
                Result result;
                TaskBeaconReadConfiguration readConfigTask = new TaskBeaconReadConfiguration(Target);
                result = readConfigTask.Execute(this, null);
                if (result != Result.Success) return result;
                functionTestResult.BeaconConfiguration = readConfigTask.Configuration;
            }
            return Result.Success;
        }
        /// <summary>
        /// Sets permanent W-Link activity, enables test mode and selects W-Link as the startup
        /// channel, all while the beacon is still powered. It then cycles the supply: off, wait
        /// TesterPowerCycleTime, back on at Level_0E. Any failing command returns at once, so the
        /// settings sent before it stay applied.
        /// </summary>
        private Result TestSetup()
        {
            Result result;
            Command command = null;
            command = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.ActivePermanent);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            command = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            command = new CommandMeltafenMonSetStartupChannel(Target.MacAddr, CommandMeltafenMonSetStartupChannel.StartupChannels.WLink);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            // The limit is cast to int for Thread.Sleep, so it is taken as milliseconds.
            System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.TesterPowerCycleTime);
            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Measures each antenna axis in turn. For each axis it starts continuous reception at
        /// Gain5, waits EnvironmentMeasureTime and reads MaxMagnitude into EnvironmentValueX, Y or
        /// Z. It then returns the beacon to normal operation before moving to the next axis. If a
        /// command fails, the method returns with the beacon still in continuous receive, because
        /// that axis's NormalOperation command is not reached.
        /// </summary>
        private Result TestEnvironment()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonReceiveContinuous(Target.MacAddr, CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaX, CommandMeltafenMonReceiveContinuous.RxGains.Gain5);
            // Entering continuous receive gets a timeout of 3000 with 2 retries instead of the
            // usual 800 and 8.
            result = ExecuteCommand(command, 3000, 2);
            if (result != Result.Success) return result;
            System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);
            command = new CommandMeltafenMonReadMagnitude(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            // Stores MaxMagnitude; the loudspeaker and earphone steps read Magnitude instead.
            functionTestResult.EnvironmentValueX = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;
            command = new CommandMeltafenMonNormalOperation(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            command = new CommandMeltafenMonReceiveContinuous(Target.MacAddr, CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaY, CommandMeltafenMonReceiveContinuous.RxGains.Gain5);
            result = ExecuteCommand(command, 3000, 2);
            if (result != Result.Success) return result;
            System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);
            command = new CommandMeltafenMonReadMagnitude(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.EnvironmentValueY = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;
            command = new CommandMeltafenMonNormalOperation(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            command = new CommandMeltafenMonReceiveContinuous(Target.MacAddr, CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaZ, CommandMeltafenMonReceiveContinuous.RxGains.Gain5);
            result = ExecuteCommand(command, 3000, 2);
            if (result != Result.Success) return result;
            System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);
            command = new CommandMeltafenMonReadMagnitude(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.EnvironmentValueZ = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;
            command = new CommandMeltafenMonNormalOperation(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Runs the beacon self-test with a timeout of 3000 and 2 retries and stores its result.
        /// TestUpdateServiceList later writes SelfTestValue into the beacon's service log.
        /// </summary>
        private Result TestSelftest()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonSelfTest(Target.MacAddr);
            result = ExecuteCommand(command, 3000, 2);
            if (result != Result.Success) return result;
            functionTestResult.SelfTestValue = ((CommandMeltafenMonSelfTest)command).BeaconSelfTestResult;

            return Result.Success;
        }
        /// <summary>
        /// Turns the ambient light detector off, then turns on the LCD illumination (except on
        /// Element), the Tx LED, the checkerboard display and continuous send. It reads
        /// AD_CON_MAG_X at address 0 every 400 ms, up to five times, until the reading lies within
        /// CurrentValueMin..CurrentValueMax. The last reading is stored either way, then each
        /// output is switched off and normal operation is restored.
        /// </summary>
        private Result TestCurrent()
        {
            Result result;
            Command command = null;
            UInt16 adcResult;
            UInt32 retryCounter = 0;

            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            if (Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.On);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
            }
            command = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.On);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.CheckerboardPattern);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonSendContinuous(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            do
            {
                // The 400 ms wait comes before each reading, so the first sample is taken only
                // after the outputs have been on for that long.
                System.Threading.Thread.Sleep(400);
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResult = ((CommandMeltafenMonReadADCNBV)command).AdcResult;
                retryCounter++;
            } while (retryCounter < 5 && (adcResult < functionTestResult.actualLimits.CurrentValueMin || adcResult > functionTestResult.actualLimits.CurrentValueMax));

            functionTestResult.CurrentValue = adcResult;

            // The switch-off below mirrors the setup above. A failing command returns at once and
            // leaves the remaining outputs in their on state.
            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            if (Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
            }
            command = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonNormalOperation(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Drops the supply to Level_03, then reads the battery level and the X antenna transmit
        /// value at that level. It restores Level_0E at the end, and a failure before that returns
        /// with the supply still at Level_03.
        /// </summary>
        private Result TestMinVoltage()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_03);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonBatteryLevel(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            // BatteryLevel is cast to short before it is stored.
            functionTestResult.MinVoltageValue = (short)((CommandMeltafenMonBatteryLevel)command).BatteryLevel;
            command = new CommandMeltafenMonAntennaTest(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.MinVoltageXAntTxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.xAntennaTx;
            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Same measurements as TestMinVoltage, stored into the Max fields. The supply is set to
        /// Level_0E both before and after the measurements.
        /// </summary>
        private Result TestMaxVoltage()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonBatteryLevel(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.MaxVoltageValue = (short)((CommandMeltafenMonBatteryLevel)command).BatteryLevel;
            command = new CommandMeltafenMonAntennaTest(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.MaxVoltageXAntTxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.xAntennaTx;
            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// One antenna test response supplies all three receive values, which are copied into the
        /// X, Y and Z result fields.
        /// </summary>
        private Result TestAntenna()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonAntennaTest(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.AntennaXAntRxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.xAntennaRx;
            functionTestResult.AntennaYAntRxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.yAntennaRx;
            functionTestResult.AntennaZAntRxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.zAntennaRx;

            return Result.Success;
        }
        /// <summary>
        /// Each pass starts continuous send, waits FrequencyMeasureTime, reads the counter at
        /// address 0 and returns the beacon to normal operation, so the beacon is not left sending
        /// between passes. It makes up to five passes until FreqCounted lies within
        /// FrequencyValueMin..FrequencyValueMax, and the last count is stored in any case.
        /// </summary>
        private Result TestFrequency()
        {
            Result result;
            Command command = null;
            UInt32 freqCountValue;
            UInt32 retryCounter = 0;

            do
            {
                command = new CommandMeltafenMonSendContinuous(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.FrequencyMeasureTime);
                command = new CommandMeltafenMonFrequencyCounter(0);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                freqCountValue = ((CommandMeltafenMonFrequencyCounter)command).FreqCounted;
                command = new CommandMeltafenMonNormalOperation(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                retryCounter++;
            } while (retryCounter < 5 && (freqCountValue < functionTestResult.actualLimits.FrequencyValueMin || freqCountValue > functionTestResult.actualLimits.FrequencyValueMax));
            functionTestResult.FrequencyValue = freqCountValue;

            return Result.Success;
        }
        /// <summary>
        /// Shows the checkerboard pattern and returns at once; the DisplayPatternStop step sets the
        /// Idle screen.
        /// </summary>
        private Result TestDisplayPatternStart()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.CheckerboardPattern);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Sets the Idle screen, ending the pattern shown by DisplayPatternStart.
        /// </summary>
        private Result TestDisplayPatternStop()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.Idle);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Turns off the ambient detector, the Tx LED and the display. Each pass then takes an
        /// AD_CON_MAG_X reading at address 0 with the LCD illumination off and another with it on,
        /// each 500 ms after the switch. It repeats up to five times until the off reading is
        /// within the BacklightOff limits and the on-minus-off delta is within the BacklightDelta
        /// limits. Both last readings are stored and the illumination is switched off. On Element
        /// models no illumination command is sent, so both readings of a pass are taken in the same
        /// state.
        /// </summary>
        private Result TestBacklight()
        {
            Result result;
            Command command = null;
            UInt16 adcResultOff, adcResultOn;
            UInt32 retryCounter = 0;

            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            do
            {
                if (Target.Model != DeviceModel.Element)
                {
                    command = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
                    result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success) return result;
                }
                System.Threading.Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResultOff = ((CommandMeltafenMonReadADCNBV)command).AdcResult;
                if (Target.Model != DeviceModel.Element)
                {
                    command = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.On);
                    result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success) return result;
                }
                System.Threading.Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResultOn = ((CommandMeltafenMonReadADCNBV)command).AdcResult;
                retryCounter++;
            } while (retryCounter < 5 &&
                    (adcResultOff < functionTestResult.actualLimits.BacklightOffValueMin || adcResultOff > functionTestResult.actualLimits.BacklightOffValueMax ||
                     adcResultOn - adcResultOff < functionTestResult.actualLimits.BacklightDeltaValueMin || adcResultOn - adcResultOff > functionTestResult.actualLimits.BacklightDeltaValueMax));

            functionTestResult.BacklightOffValue = adcResultOff;
            functionTestResult.BacklightOnValue = adcResultOn;

            if (Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
            }

            return Result.Success;
        }
        /// <summary>
        /// Takes 30 AD_CON_AMB_BRIGHT readings at address 0 with no delay between them and stores
        /// the highest as LightSensorEnvironmentValue. It then switches the beacon's ambient light
        /// detector on and takes 30 readings addressed to the beacon. Finally it switches the
        /// detector off and stores the highest of those as LightSensorFreeValue, which is not
        /// written if the switch-off fails.
        /// </summary>
        private Result TestAmbientBright()
        {
            Result result;
            Command command = null;
            // The running maxima start at 0, and since UInt16 readings are never negative the
            // first reading always becomes the value kept.
            UInt16 adcResultMax = 0, adcResultMin;

            for (Int32 cnt = 0; cnt < 30; cnt++)
            {
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_AMB_BRIGHT);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResultMax = Math.Max(adcResultMax, ((CommandMeltafenMonReadADCNBV)command).AdcResult);
            }
            functionTestResult.LightSensorEnvironmentValue = adcResultMax;
            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.On);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            adcResultMin = 0;
            for (Int32 cnt = 0; cnt < 30; cnt++)
            {
                command = new CommandMeltafenMonReadADCNBV(Target.MacAddr, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_AMB_BRIGHT);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResultMin = Math.Max(adcResultMin, ((CommandMeltafenMonReadADCNBV)command).AdcResult);
            }
            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.LightSensorFreeValue = adcResultMin;

            return Result.Success;
        }
        /// <summary>
        /// Same detector-on sampling as the second half of TestAmbientBright, storing the highest
        /// of 30 readings as LightSensorCoveredValue. Here the value is stored before the detector
        /// is switched off.
        /// </summary>
        private Result TestAmbientDark()
        {
            Result result;
            Command command = null;
            UInt16 adcResultMax = 0;

            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.On);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            for (Int32 cnt = 0; cnt < 30; cnt++)
            {
                command = new CommandMeltafenMonReadADCNBV(Target.MacAddr, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_AMB_BRIGHT);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResultMax = Math.Max(adcResultMax, ((CommandMeltafenMonReadADCNBV)command).AdcResult);
            }
            functionTestResult.LightSensorCoveredValue = adcResultMax;
            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Same pattern as TestBacklight, with the Tx LED as the switched output. The detector, the
        /// LCD illumination (not on Element) and the display are turned off first. Each pass reads
        /// AD_CON_MAG_X at address 0 with the LED off and then on, each 500 ms after the switch. It
        /// makes up to five passes until the off value and the int-valued on-minus-off delta fall
        /// within the SenderLed limits, stores the last pair and leaves the LED off.
        /// </summary>
        private Result TestSendLed()
        {
            Result result;
            Command command = null;
            UInt16 adcResultOff, adcResultOn;
            UInt32 retryCounter = 0;

            command = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            if (Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
            }
            command = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            do
            {
                command = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                System.Threading.Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResultOff = ((CommandMeltafenMonReadADCNBV)command).AdcResult;
                command = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.On);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                System.Threading.Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                adcResultOn = ((CommandMeltafenMonReadADCNBV)command).AdcResult;
                retryCounter++;
            } while (retryCounter < 5 &&
                    (adcResultOff < functionTestResult.actualLimits.SenderLedOffValueMin || adcResultOff > functionTestResult.actualLimits.SenderLedOffValueMax ||
                     adcResultOn - adcResultOff < functionTestResult.actualLimits.SenderLedDeltaValueMin || adcResultOn - adcResultOff > functionTestResult.actualLimits.SenderLedDeltaValueMax));

            functionTestResult.SenderLedOffValue = adcResultOff;
            functionTestResult.SenderLedOnValue = adcResultOn;

            command = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Needs a full press cycle: wait until the left button is released, then until it is
        /// pressed, then until it is released again, so a button already held at the start does not
        /// count. Each wait reads the port back to back and ends only on the state change, an abort
        /// or a failing command.
        /// </summary>
        private Result TestButtonLeft()
        {
            Result result;
            Command command = null;

            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (abortTest) return Result.ErrorAbort;
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonLeftPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (abortTest) return Result.ErrorAbort;
            } while (!((CommandMeltafenMonReadPortMELTAFEN)command).ButtonLeftPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (abortTest) return Result.ErrorAbort;
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonLeftPressed);
            // Only ever set to true. An abort or a command error returns before this line and
            // leaves the earlier value in place.
            functionTestResult.KeyBoardLeftValue = true;

            return Result.Success;
        }
        /// <summary>
        /// Same release, press, release sequence as TestButtonLeft, applied to ButtonRightPressed
        /// and stored in KeyBoardRightValue.
        /// </summary>
        private Result TestButtonRight()
        {
            Result result;
            Command command = null;

            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (abortTest) return Result.ErrorAbort;
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonRightPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (abortTest) return Result.ErrorAbort;
            } while (!((CommandMeltafenMonReadPortMELTAFEN)command).ButtonRightPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (abortTest) return Result.ErrorAbort;
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonRightPressed);
            functionTestResult.KeyBoardRightValue = true;

            return Result.Success;
        }
        /// <summary>
        /// Reads the port back to back until the search position is reported, then stores the value
        /// just tested. There is no time limit; only an abort or a failing command ends the wait
        /// otherwise.
        /// </summary>
        private Result TestSwitchSearch()
        {
            Result result;
            Command command = null;

            while (!abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSearch)
                {
                    functionTestResult.KeyBoardSearchValue = ((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSearch;
                    return Result.Success;
                }
            }

            return Result.ErrorAbort;
        }
        /// <summary>
        /// Same wait as TestSwitchSearch for the send position, stored in KeyBoardSendValue.
        /// </summary>
        private Result TestSwitchSend()
        {
            Result result;
            Command command = null;

            while (!abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSend)
                {
                    functionTestResult.KeyBoardSendValue = ((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSend;
                    return Result.Success;
                }
            }

            return Result.ErrorAbort;
        }
        /// <summary>
        /// Waits 1 s, then runs each pass as follows. It pauses 500 ms, turns the codec on at
        /// address 0, has the beacon play one BTYPE_TEST tone at BVOL_4 and selects Microphone as
        /// the codec source. It then waits SpeakerMeasureTime, reads Magnitude at address 0 and
        /// turns the codec off. Up to five passes run until the magnitude is within the Speaker
        /// limits, and the last one is stored.
        /// </summary>
        private Result TestLoudspeaker()
        {
            Result result;
            Command command = null;
            UInt16 loudspeakerMagnitude;
            UInt32 retryCounter = 0;

            System.Threading.Thread.Sleep(1000);
            do
            {
                System.Threading.Thread.Sleep(500);
                command = new CommandMeltafenMonCodecOnMELTAFEN(0, BeaconConfig.Switchs.On);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                command = new CommandMeltafenMonMakeTone(Target.MacAddr, CommandMeltafenMonMakeTone.ToneTypes.BTYPE_TEST, CommandMeltafenMonMakeTone.ToneVolumes.BVOL_4, 1);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                command = new CommandMeltafenMonCodecSourceMELTAFEN(0, CommandMeltafenMonCodecSourceMELTAFEN.CodecSources.Microphone);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.SpeakerMeasureTime);
                command = new CommandMeltafenMonReadMagnitude(0);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                loudspeakerMagnitude = ((CommandMeltafenMonReadMagnitude)command).Magnitude;
                command = new CommandMeltafenMonCodecOnMELTAFEN(0, BeaconConfig.Switchs.Off);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                retryCounter++;
            } while (retryCounter < 5 && (loudspeakerMagnitude < functionTestResult.actualLimits.SpeakerValueMin || loudspeakerMagnitude > functionTestResult.actualLimits.SpeakerValueMax));
            functionTestResult.SpeakerValue = loudspeakerMagnitude;
            // Pads the time after the final measurement. The measure wait plus this sleep comes to
            // 1000 ms, so SpeakerMeasureTime 600 adds 400 ms, and 1000 or more adds nothing.
            if (functionTestResult.actualLimits.SpeakerMeasureTime < 1000)
            {
                System.Threading.Thread.Sleep(1000 - (int)functionTestResult.actualLimits.SpeakerMeasureTime);
            }

            return Result.Success;
        }
        /// <summary>
        /// Reads the port back to back until it reports the earphone plugged in; an abort ends the
        /// wait with ErrorAbort.
        /// </summary>
        private Result TestEarphonePlug()
        {
            Result result;
            Command command = null;

            while (!abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (((CommandMeltafenMonReadPortMELTAFEN)command).EarphonePluged)
                {
                    return Result.Success;
                }
            }

            return Result.ErrorAbort;
        }
        /// <summary>
        /// Same cycle as TestLoudspeaker, with HeadsetPlug as the codec source and the EarPhone
        /// measure time and limits. The result goes to EarPhoneValue, and there is no padding sleep
        /// afterwards.
        /// </summary>
        private Result TestEarphone()
        {
            Result result;
            Command command = null;
            UInt16 earphoneMagnitude;
            UInt32 retryCounter = 0;

            System.Threading.Thread.Sleep(1000);
            do
            {
                System.Threading.Thread.Sleep(500);
                command = new CommandMeltafenMonCodecOnMELTAFEN(0, BeaconConfig.Switchs.On);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                command = new CommandMeltafenMonMakeTone(Target.MacAddr, CommandMeltafenMonMakeTone.ToneTypes.BTYPE_TEST, CommandMeltafenMonMakeTone.ToneVolumes.BVOL_4, 1);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                command = new CommandMeltafenMonCodecSourceMELTAFEN(0, CommandMeltafenMonCodecSourceMELTAFEN.CodecSources.HeadsetPlug);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EarPhoneMeasureTime);
                command = new CommandMeltafenMonReadMagnitude(0);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                earphoneMagnitude = ((CommandMeltafenMonReadMagnitude)command).Magnitude;
                command = new CommandMeltafenMonCodecOnMELTAFEN(0, BeaconConfig.Switchs.Off);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                retryCounter++;
            } while (retryCounter < 5 && (earphoneMagnitude < functionTestResult.actualLimits.EarPhoneValueMin || earphoneMagnitude > functionTestResult.actualLimits.EarPhoneValueMax));
            functionTestResult.EarPhoneValue = earphoneMagnitude;

            return Result.Success;
        }
        /// <summary>
        /// Counterpart to TestEarphonePlug: returns Success once EarphonePluged reads false.
        /// </summary>
        private Result TestEarphoneUnplug()
        {
            Result result;
            Command command = null;

            while (!abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(Target.MacAddr);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (!((CommandMeltafenMonReadPortMELTAFEN)command).EarphonePluged)
                {
                    return Result.Success;
                }
            }

            return Result.ErrorAbort;
        }
        /// <summary>
        /// Waits 500 ms, then each pass waits 250 ms and reads the G sensor of the beacon and of
        /// address 0. It forms per-axis differences as the address 0 value minus the beacon value.
        /// Up to five passes run until all three differences lie within their limits, and the last
        /// differences are stored.
        /// </summary>
        private Result TestAcceleration()
        {
            Result result;
            UInt32 retryCounter = 0;

            System.Threading.Thread.Sleep(500);
            Int16 gsensorDiffX, gsensorDiffY, gsensorDiffZ;
            do
            {
                System.Threading.Thread.Sleep(250);
                CommandMeltafenMonTestGSensor command1 = new
                    CommandMeltafenMonTestGSensor(Target.MacAddr);
                // Both G sensor reads use ExecuteCommand's default timeout and retries.
                result = ExecuteCommand(command1);
                if (result != Result.Success) return result;
                CommandMeltafenMonTestGSensor command2 = new
                    CommandMeltafenMonTestGSensor(0);
                result = ExecuteCommand(command2);
                if (result != Result.Success) return result;
                // The difference is computed first and then cast to Int16. For example, 100 from
                // the beacon and 130 from address 0 store an X difference of 30.
                gsensorDiffX = (Int16)(command2.GSensorValue.accelerationX - command1.GSensorValue.accelerationX);
                gsensorDiffY = (Int16)(command2.GSensorValue.accelerationY - command1.GSensorValue.accelerationY);
                gsensorDiffZ = (Int16)(command2.GSensorValue.accelerationZ - command1.GSensorValue.accelerationZ);
                retryCounter++;
            } while (retryCounter < 5 &&
                    (gsensorDiffX < functionTestResult.actualLimits.AccelerationXdiffValueMin || gsensorDiffX > functionTestResult.actualLimits.AccelerationXdiffValueMax ||
                    gsensorDiffY < functionTestResult.actualLimits.AccelerationYdiffValueMin || gsensorDiffY > functionTestResult.actualLimits.AccelerationYdiffValueMax ||
                    gsensorDiffZ < functionTestResult.actualLimits.AccelerationZdiffValueMin || gsensorDiffZ > functionTestResult.actualLimits.AccelerationZdiffValueMax));
            functionTestResult.AccelerationXdiffValue = gsensorDiffX;
            functionTestResult.AccelerationYdiffValue = gsensorDiffY;
            functionTestResult.AccelerationZdiffValue = gsensorDiffZ;

            return Result.Success;
        }
        /// <summary>
        /// Reads the beacon's W-Link mode and picks the other of RegionEu and RegionUs; any other
        /// mode ends the step with ErrorResponse before anything is changed. It then switches the
        /// beacon and then address 0 to that temporary mode, checking after each switch with a
        /// Version request whether the beacon still answers. Finally it restores the stored mode on
        /// both and checks once more. A failed Version request only makes WLinkValue false, while a
        /// failed mode command returns at once and can leave the temporary mode set.
        /// </summary>
        private Result TestWlink()
        {
            Result result;
            Boolean success = true;
            BeaconConfig.WLinkModes wLinkStore;
            BeaconConfig.WLinkModes tempWLink;
            Command command = null;

            command = new CommandMeltafenMonGetWLinkMode(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            wLinkStore = ((CommandMeltafenMonGetWLinkMode)command).WLinkMode;
            if (wLinkStore == BeaconConfig.WLinkModes.RegionEu)
            {
                tempWLink = BeaconConfig.WLinkModes.RegionUs;
            }
            else if (wLinkStore == BeaconConfig.WLinkModes.RegionUs)
            {
                tempWLink = BeaconConfig.WLinkModes.RegionEu;
            }
            else
            {
                return Result.ErrorResponse;
            }

            command = new CommandMeltafenMonWLinkModeTemporary(Target.MacAddr, tempWLink);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            // Each switch is followed by WlinkSwitchTime milliseconds before the beacon is
            // queried.
            System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);
            command = new CommandMeltafenMonVersion(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                success = false;
            }
            // The second switch sends the same temporary mode to address 0 before the next Version
            // check.
            command = new CommandMeltafenMonWLinkModeTemporary(0, tempWLink);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);
            command = new CommandMeltafenMonVersion(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                success = false;
            }
            // The stored mode is restored on the beacon first and then on address 0, with a single
            // wait after both.
            command = new CommandMeltafenMonWLinkModeTemporary(Target.MacAddr, wLinkStore);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonWLinkModeTemporary(0, wLinkStore);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);
            command = new CommandMeltafenMonVersion(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                success = false;
            }
            // True only if all three Version requests succeeded.
            functionTestResult.WLinkValue = success;

            return Result.Success;
        }
        /// <summary>
        /// Sends the same test mode enable command that TestSetup sends.
        /// </summary>
        private Result TestFinishPart1()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Reads AD_CON_MAG_X at address 0 back to back until the reading drops below
        /// adcDutOnAdapterLevel, then powers off and succeeds. An abort returns ErrorAbort without
        /// changing the supply.
        /// </summary>
        private Result TestRemoveDut()
        {
            Result result;
            Command command = null;

            while (!abortTest)
            {
                command = new CommandMeltafenMonReadADCNBV(0, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_MAG_X);
                result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success) return result;
                if (((CommandMeltafenMonReadADCNBV)command).AdcResult < adcDutOnAdapterLevel)
                {
                    command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
                    result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success) return result;
                    return Result.Success;
                }
            }

            return Result.ErrorAbort;
        }
        /// <summary>
        /// Repeats a permanent W-Link activation until the beacon accepts it, treating every failed
        /// attempt as a reason to try again, then enables test mode. Only an abort ends the wait
        /// without success.
        /// </summary>
        private Result TestStartup()
        {
            Result result;
            Command command = null;

            while (!abortTest)
            {
                command = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.ActivePermanent);
                // A retry count of 1 keeps each failed attempt short before the loop tries again.
                result = ExecuteCommand(command, commandFunctionTestTimeout, 1);
                if (result == Result.Success)
                {
                    command = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
                    result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success) return result;
                    return Result.Success;
                }
            }

            return Result.ErrorAbort;
        }
        /// <summary>
        /// Reads the battery level without changing the supply and stores it as short in
        /// BatteriesValue.
        /// </summary>
        private Result TestBattery()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonBatteryLevel(Target.MacAddr);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            functionTestResult.BatteriesValue = (short)((CommandMeltafenMonBatteryLevel)command).BatteryLevel;

            return Result.Success;
        }
        /// <summary>
        /// Sends calibration with a timeout of 65000 and no retries, then reads the state with
        /// ExecuteCommand's defaults. CompassValue is true only when that state equals
        /// CalibrationStateValid.
        /// </summary>
        private Result TestCompass()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonCalibrateCompass(Target.MacAddr);
            result = ExecuteCommand(command, 65000, 0);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonGetCompassState(Target.MacAddr);
            result = ExecuteCommand(command);
            if (result != Result.Success) return result;
            functionTestResult.CompassValue = ((CommandMeltafenMonGetCompassState)command).CompassState == BeaconInformation.CompassStates.CalibrationStateValid;

            return Result.Success;
        }
        /// <summary>
        /// Reverses two of TestSetup's settings: test mode is disabled and the startup channel is
        /// set back to Serial.
        /// </summary>
        private Result TestFinishPart2()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Disable);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;
            command = new CommandMeltafenMonSetStartupChannel(Target.MacAddr, CommandMeltafenMonSetStartupChannel.StartupChannels.Serial);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Switches the supply at address 0 off, as TestInit does.
        /// </summary>
        private Result TestCleanup()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonDutVoltage(0, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success) return result;

            return Result.Success;
        }
        /// <summary>
        /// Adds a service log entry on the beacon carrying ActualServiceDateTime and SelfTestValue
        /// from the result object, with 0 for both trailing arguments. If no Selftest step has run
        /// on this result object, whatever SelfTestValue currently holds is written.
        /// </summary>
        private Result TestUpdateServiceList()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonAddServiceLog(Target.MacAddr, functionTestResult.ActualServiceDateTime, functionTestResult.SelfTestValue, 0, 0);
            result = ExecuteCommand(command);
            if (result != Result.Success) return result;

            return Result.Success;
        }
	/// <summary>
	/// Writes NextServiceDateTime from the result object to the beacon, using ExecuteCommand's
	/// default timeout and retries.
	/// </summary>
	private Result TestUpdateNextService()
        {
            Result result;
            Command command = null;

            command = new CommandMeltafenMonSetNextServiceDate(Target.MacAddr, functionTestResult.NextServiceDateTime);
            result = ExecuteCommand(command);
            if (result != Result.Success) return result;
	    
            return Result.Success;
        }
        /// <summary>
        /// Waits for the beacon to stop answering. It sends an Active8Min W-Link activation with 0
        /// retries in a loop and treats the first ErrorTimeout as the beacon having switched off.
        /// Every other result, success or another error, repeats the loop, so only a timeout or an
        /// abort ends it.
        /// </summary>
        private Result TestSwitchOff()
        {
            Command command=null;
            while (!abortTest)
            {
                command = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.Active8Min);
                if(ExecuteCommand(command, commandFunctionTestTimeout, 0) ==Result.ErrorTimeout)
                {
                    functionTestResult.SwitchoffValue = true;
                    return Result.Success;
                }
            }

            return Result.ErrorAbort;
        }
        /// <summary>
        /// Delegates to SwVersion.Check on the target's stored information. Any exception raised on
        /// the way is caught and yields false.
        /// </summary>
        private Boolean CheckVersion(Int32 major, Int32 minor)
        {
            try
            {
                return Target.Information.SwVersion.Check(major, minor);
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}

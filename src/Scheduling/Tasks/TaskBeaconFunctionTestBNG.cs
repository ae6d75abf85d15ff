/*
 * Runs a single step of a beacon functional test on a tester, with the step chosen by the Parts
 * value given to the constructor. ExecuteTask sends the step to one private Test method. That
 * method sends a series of commands through the inherited ExecuteCommand and returns at the first
 * result that is not Success. Some commands go to the tester at
 * MeltafenMonProtocol.MacAddressTester, which handles DUT supply voltage, ADC, codec, LEDs and the
 * frequency counter. Others go to the beacon at Target.MacAddr. Limits come from the shared
 * BeaconFunctionTestResult, and measurements are written back into it. Measurement steps retry
 * until their values are within limits but return Success even when they are not, and
 * operator-driven steps poll until their condition is met or Abort is called.
 */
using System;
using System.Linq;
using System.Threading;

using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Tasks
{
    /// <summary>
    /// Target, Priority and the ExecuteCommand overloads come from TaskBeacon; this class only adds
    /// the step logic, the abort flag and the shared result object.
    /// </summary>
    public class TaskBeaconFunctionTestBNG : TaskBeacon
    {
        #region Constants
        /// <summary>
        /// Default timeout and retry count passed to ExecuteCommand by most steps. The exceptions
        /// are the tester LED and self-test commands (300 and 1), receive-continuous and beacon
        /// self-test (3000 and 2), compass calibration (65 * 1000 and 0), the Startup and SwitchOff
        /// probes with their own retry counts, and calls that use the overload without a timeout
        /// argument.
        /// </summary>
        protected const int commandFunctionTestTimeout = 800;
        protected const int commandFunctionTestRetry = 8;

        /// <summary>
        /// Threshold on the tester's HW_ADC_I_DUT reading. A value of 32 or more counts as a DUT on
        /// the adapter in DutOnAdapter and DetectDut, and RemoveDut waits for a value below 32.
        /// </summary>
        protected const int adcDutOnAdapterLevel = 32;
        #endregion

        #region Fields
        /// <summary>
        /// Selects the single step ExecuteTask runs; it is fixed at construction and exposed
        /// read-only through Part.
        /// </summary>
        private Parts part;
        /// <summary>
        /// Shared result object. Every step reads its limits from actualLimits and writes its
        /// measurements here, and the DetectDut event handlers record the detected beacon here.
        /// </summary>
        private BeaconFunctionTestResult functionTestResult;
        /// <summary>
        /// Written by Abort and cleared at the start of ExecuteTask. It is polled only by the
        /// waiting loops (adapter detection, buttons, switches, earphone, RemoveDut, Startup and
        /// SwitchOff), so the fixed-try measurement loops run to completion regardless.
        /// </summary>
        private bool abortTest;
        #endregion

        #region get and set
        public Parts Part
        {
            get
            {
                return this.part;
            }
        }

        public BeaconFunctionTestResult FunctionTestResult
        {
            get
            {
                return this.functionTestResult;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the step and the result object without validating either, and queues the task at
        /// medium priority. Steps that use Target.MacAddr need a non-null target, while Init,
        /// DutOnAdapter, DetectDut, PowerUp and Cleanup address only the tester.
        /// </summary>
        public TaskBeaconFunctionTestBNG(Beacon target, Parts part, BeaconFunctionTestResult functionTestResult)
            : base(target)
        {
            this.part = part;
            this.functionTestResult = functionTestResult;
            Priority = TaskPriorities.Medium;
        }
        #endregion

        /// <summary>
        /// Runs the step selected by part and passes its Result straight back. Each Test method
        /// returns the first failing command result, ErrorAbort, or a step-specific error such as
        /// ErrorTesterSelftest.
        /// </summary>
        protected override Result ExecuteTask()
        {
            // Because the flag is cleared here, an Abort call made before the task starts is
            // discarded; only an Abort during the running step takes effect.
            abortTest = false;

            switch (part)
            {
                case Parts.Init:
                    return TestInit();
                case Parts.DutOnAdapter:
                    return TestDutOnAdapter();
                case Parts.DetectDut:
                    // Only the DetectDut step listens to protocol events. The two handlers fill
                    // functionTestResult.ActualBeacon while TestDetectDut polls for it, and they
                    // stay attached only for the duration of that call.
                    MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent += TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent;
                    DongleCommandProtocol.Instance().ReceiveDcCommandEvent += TaskBeaconFunctionTest_ReceiveDcCommandEvent;
                    Result resultDetect = TestDetectDut();
                    // Detaching after TestDetectDut returns keeps later startup or add indications
                    // from replacing the detected beacon during other steps.
                    DongleCommandProtocol.Instance().ReceiveDcCommandEvent -= TaskBeaconFunctionTest_ReceiveDcCommandEvent;
                    MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent -= TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent;
                    return resultDetect;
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
                default:
                    break;
            }

            // Reached only for a value outside the listed cases, which is treated as a step with
            // nothing to do.
            return Result.Success;
        }

        /// <summary>
        /// Identifies the individual steps of the functional test. The steps share state on the
        /// beacon and in the result object: for example, Setup sets the startup channel to WLink
        /// and FinishPart2 sets it to Serial, and UpdateServiceList sends the SelfTestValue stored
        /// by Selftest.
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
        /// Only sets the flag; a waiting loop notices it on its next pass, which comes after the
        /// command currently in progress has finished or failed.
        /// </summary>
        public void Abort()
        {
            this.abortTest = true;
        }

        /// <summary>
        /// Uses MultiLang.ml.ml_string for the caption and appends the target's BeaconID in single
        /// quotes when a target is set.
        /// </summary>
        public override string ToString()
        {
            if (this.Target != null)
            {
                return MultiLang.ml.ml_string(472, "Functional test of Barryvox") + " '" + this.Target.BeaconID + "'";
            }
            else
            {
                return MultiLang.ml.ml_string(473, "Functional test");
            }
        }

        /// <summary>
        /// Prepares the tester before a DUT is involved. It sets two tester LEDs, runs and checks
        /// the tester's own self-test, selects the MELTAFEN device type, and leaves the DUT supply
        /// switched off.
        /// </summary>
        private Result TestInit()
        {
            Result result;
            ICommand command = null;

            //Self test results may be old -> execute selftest again
            command = new CommandMeltafenMonSetTesterLED(MeltafenMonProtocol.MacAddressTester, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
            // The tester LED and self-test commands use a short timeout and a single retry, unlike
            // the device-type and voltage commands later in this method.
            result = this.ExecuteCommand(command, 300, 1);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetTesterLED(MeltafenMonProtocol.MacAddressTester, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_CALIBRATE_COMPASS);
            result = this.ExecuteCommand(command, 300, 1);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSelfTestTester(MeltafenMonProtocol.MacAddressTester, true);
            result = this.ExecuteCommand(command, 300, 1);
            if (result != Result.Success)
            {
                return result;
            }
            // If the tester reports the self-test as still running, the method waits 10 seconds
            // and sends the same command object again. The second response then decides pass or
            // fail, and there is no third attempt.
            if (!((CommandMeltafenMonSelfTestTester)command).TesterSelfTestResult.SelfTestFinished())
            {
                Thread.Sleep(10000);
                result = this.ExecuteCommand(command, 300, 1);
                if (result != Result.Success)
                {
                    return result;
                }
            }
            // An unfinished self-test after the second query also ends up here. It fails with
            // ErrorTesterSelftest whenever IsSelfTestPassed is false.
            if (!((CommandMeltafenMonSelfTestTester)command).TesterSelfTestResult.IsSelfTestPassed())
            {
                return Result.ErrorTesterSelftest;
            }

            command = new CommandMeltafenMonTesterSetDeviceType(MeltafenMonProtocol.MacAddressTester, BeaconConfig.DevType.MELTAFEN);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // Ending with the supply off means the DutOnAdapter and DetectDut steps start by
            // switching the DUT on themselves.
            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Powers the DUT socket at Level_0E and polls the DUT ADC for up to 30 seconds until the
        /// reading reaches adcDutOnAdapterLevel. It then switches the supply off again and returns
        /// Success. Whether a DUT was seen is reported only through
        /// functionTestResult.BeaconOnAdapter, not through the Result.
        /// </summary>
        private Result TestDutOnAdapter()
        {
            Result result;
            ICommand command = null;

            // Clearing the flag first ensures that a stale true value from an earlier run cannot
            // end the loop immediately or be reported after a timeout.
            functionTestResult.BeaconOnAdapter = false;

            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            DateTime maxTimeTestEnd;
            // The deadline and the loop check both use UTC, so a local clock change such as a
            // daylight-saving shift does not stretch or cut the 30-second window.
            DateTime now = DateTime.Now;
            now = now.ToUniversalTime();
            maxTimeTestEnd = now.AddSeconds(30.0);
            while (!functionTestResult.BeaconOnAdapter && DateTime.Now.ToUniversalTime() < maxTimeTestEnd)
            {
                if (abortTest)
                {
                    return Result.ErrorAbort;
                }
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                // A single reading at or above the threshold is enough; the loop condition then
                // ends polling after the 100 ms pause below.
                if (((CommandMeltafenMonReadADCBNG)command).AdcResult >= adcDutOnAdapterLevel)
                {
                    functionTestResult.BeaconOnAdapter = true;
                }
                Thread.Sleep(100);
            }

            // The supply is switched off whether or not a DUT was found, so this step never leaves
            // the DUT powered.
            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Identifies the beacon on the adapter. It powers the socket, waits without a deadline for
        /// the DUT current to cross the threshold, then waits up to about 4 seconds for one of the
        /// event handlers to set ActualBeacon. If none arrives, it power-cycles and tries once
        /// more.
        /// </summary>
        private Result TestDetectDut()
        {
            Result result;
            ICommand command = null;

            // Sent through the overload without timeout arguments. The 300 ms pause after it comes
            // before the first power-up.
            command = new CommandMeltafenMonResetBDB(0);
            result = this.ExecuteCommand(command);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep(300);

            // With detectionTryMax at 1, the loop body runs for detectionTry 0 and 1, which gives
            // at most two power-up attempts.
            int detectionTryMax = 1;
            for (int detectionTry = 0; detectionTry <= detectionTryMax; detectionTry++)
            {
                command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                bool dutOnAdapter = false;
                // This wait has no time limit. It ends only when the DUT current reaches the
                // threshold, when a command fails, or when Abort is called.
                while (!dutOnAdapter)
                {
                    if (abortTest)
                    {
                        return Result.ErrorAbort;
                    }
                    command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                    result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success)
                    {
                        return result;
                    }

                    if (((CommandMeltafenMonReadADCBNG)command).AdcResult >= adcDutOnAdapterLevel)
                    {
                        dutOnAdapter = true;
                    }
                    Thread.Sleep(100);
                }

                //Wait for NBVMON_COMMAND_TC_STARTUP_COMPLETED for max 4 sec
                for (int ii = 0; functionTestResult.ActualBeacon == null && ii < 40 * 100; ii += 100)
                {
                    // The loop condition rechecks ActualBeacon after every 100 ms pause. Up to 40
                    // pauses (ii 0 to 3900 in steps of 100) are made, and the loop stops as soon
                    // as a handler on another thread sets the beacon.
                    Thread.Sleep(100);
                }

                //Was detection successfull?
                if (functionTestResult.ActualBeacon != null)
                {
                    // On success the DUT is left powered at Level_0E for the following steps.
                    break;
                }

                //If not, power cycle the Beacon
                command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                // After the second failed attempt the loop ends with the DUT switched off.
                Thread.Sleep(300);
            }

            // Success here only means every command was acknowledged. Callers learn whether a
            // beacon was found from functionTestResult.ActualBeacon.
            return Result.Success;
        }

        /// <summary>
        /// Handles tester protocol events while DetectDut runs. Only a TC_STARTUP_COMPLETED from a
        /// non-zero address is used, and that address becomes the beacon's MAC address in a new
        /// Beacon.
        /// </summary>
        private void TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent(uint timeStamp, uint macAddr, MeltafenMonProtocol.NBVMON_COMMAND command, byte[] parameter, byte parameterLength)
        {
            if (macAddr != 0)
            {
                // The null check means the first report wins. Later startup or add indications
                // during the same detection cannot replace the beacon.
                if (command == MeltafenMonProtocol.NBVMON_COMMAND.TC_STARTUP_COMPLETED && functionTestResult.ActualBeacon == null)
                {
                    functionTestResult.SetTesterModel(TesterModel.Tester_2_0);
                    functionTestResult.SetBeacon(new Beacon(macAddr));
                }
            }
        }

        /// <summary>
        /// Handles dongle protocol events while DetectDut runs. A DC_MELTAFEN_ADD_IND supplies the
        /// beacon address in its parameter bytes and, like the other handler, fills ActualBeacon
        /// only when it is still empty.
        /// </summary>
        private void TaskBeaconFunctionTest_ReceiveDcCommandEvent(uint timeStamp, DongleCommandProtocol.DC_COMMAND command, byte[] parameter, byte parameterLength)
        {
            if (command == DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_ADD_IND && functionTestResult.ActualBeacon == null)
            {
                functionTestResult.SetTesterModel(TesterModel.Tester_2_0);
                // BitConverter.ToUInt32 reads the first four bytes of parameter in the machine's
                // byte order and throws if fewer than four bytes are available from index 0.
                functionTestResult.SetBeacon(new Beacon(BitConverter.ToUInt32(parameter, 0)));
            }
        }

        /// <summary>
        /// Only switches the DUT supply to Level_0E, the same level used for detection and normal
        /// measurements.
        /// </summary>
        private Result TestPowerUp()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Queries the beacon's identity, dates, usage times and crash dump one at a time and
        /// copies each answer into the result. On the first failure it returns, leaving the fields
        /// already read filled and the rest unchanged.
        /// </summary>
        private Result TestReadInformation()
        {
            Result result;
            ICommand command = null;

            // From here on, commands are addressed to Target.MacAddr rather than to the tester, so
            // Target must refer to the detected beacon.
            command = new CommandMeltafenMonVersion(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconSwVersion = ((CommandMeltafenMonVersion)command).SwVersion;
            this.functionTestResult.BeaconHwVersion = ((CommandMeltafenMonVersion)command).HwVersion;

            command = new CommandMeltafenMonGetSerialNb(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconSerialNumber = ((CommandMeltafenMonGetSerialNb)command).SerialNb;

            command = new CommandMeltafenMonGetDeviceNb(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconDeviceNumber = ((CommandMeltafenMonGetDeviceNb)command).DeviceNb;

            command = new CommandMeltafenMonGetDeviceType(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconDeviceType = ((CommandMeltafenMonGetDeviceType)command).Type;

            command = new CommandMeltafenMonGetInventoryNb(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconInventoryNumber = ((CommandMeltafenMonGetInventoryNb)command).InventoryNb;

            command = new CommandMeltafenMonBatteryType(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconBatteryType = ((CommandMeltafenMonBatteryType)command).BatteryType;

            command = new CommandMeltafenMonGetManufactoringDate(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconManufactoringDate = ((CommandMeltafenMonGetManufactoringDate)command).BeaconManufactoringDate;

            command = new CommandMeltafenMonGetWarrantyDate(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconWarrantyDate = ((CommandMeltafenMonGetWarrantyDate)command).BeaconWarrantyDate;

            command = new CommandMeltafenMonGetNextServiceDate(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconNextServiceDate = ((CommandMeltafenMonGetNextServiceDate)command).BeaconNextServiceDate;

            command = new CommandMeltafenMonGetDeviceLifeTime(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconLifeTime = ((CommandMeltafenMonGetDeviceLifeTime)command).DeviceLifeTime;

            command = new CommandMeltafenMonGetDeviceRxTime(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconRxTime = ((CommandMeltafenMonGetDeviceRxTime)command).DeviceRxTime;

            command = new CommandMeltafenMonCrashDump(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            this.functionTestResult.BeaconCrashDumpList = ((CommandMeltafenMonCrashDump)command).CrashDumpList;

            return Result.Success;
        }

        /// <summary>
        /// For the Element model nothing is read: the step returns Success and BeaconConfiguration
        /// keeps its previous value.
        /// </summary>
        private Result TestReadConfiguration()
        {
            if (this.Target.Model != DeviceModel.Element)
            {
                Result result;
                TaskBeaconReadConfiguration taskRead = new TaskBeaconReadConfiguration(this.Target);
                // Runs a nested read-configuration task for the same target and copies its
                // Configuration only after that task reports Success.
                result = taskRead.Execute(this, null);
                if (result != Result.Success)
                {
                    return result;
                }
                this.functionTestResult.BeaconConfiguration = taskRead.Configuration;
            }
            return Result.Success;
        }

        /// <summary>
        /// Puts the beacon into test mode with WLink as the startup channel, then power-cycles it
        /// through the tester. The WLink activation is sent again once power is back.
        /// </summary>
        private Result TestSetup()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonActivateWLink(this.Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.ActivePermanent);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetTestModeEnable(this.Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetStartupChannel(this.Target.MacAddr, CommandMeltafenMonSetStartupChannel.StartupChannels.WLink);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // The pause after switching off and the pause after switching on are both taken from
            // actualLimits.TesterPowerCycleTime, so that one limit controls the whole power cycle.
            Thread.Sleep((int)functionTestResult.actualLimits.TesterPowerCycleTime);

            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep((int)functionTestResult.actualLimits.TesterPowerCycleTime);

            // The same ActivatePermanent command as the first step, repeated after the power
            // cycle.
            command = new CommandMeltafenMonActivateWLink(this.Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.ActivePermanent);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Measures received background level on each of the beacon's three antennas in turn. For
        /// each axis it starts continuous reception at Gain5, waits EnvironmentMeasureTime, reads
        /// the maximum magnitude and then returns the beacon to normal operation.
        /// </summary>
        private Result TestEnvironment()
        {
            Result result;
            ICommand command = null;

           
            //X-Antenna
            command = new CommandMeltafenMonReceiveContinuous(this.Target.MacAddr, CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaX, CommandMeltafenMonReceiveContinuous.RxGains.Gain5);
            // Starting continuous reception is given a timeout of 3000 with 2 retries instead of
            // the defaults.
            result = this.ExecuteCommand(command, 3000, 2);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

            command = new CommandMeltafenMonReadMagnitude(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.EnvironmentValueX = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;

            // Normal operation has to be restored before the next axis can start continuous
            // reception. A failure here returns before the Y and Z values are measured.
            command = new CommandMeltafenMonNormalOperation(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }


            //Y-Antenna
            command = new CommandMeltafenMonReceiveContinuous(this.Target.MacAddr, CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaY, CommandMeltafenMonReceiveContinuous.RxGains.Gain5);
            result = this.ExecuteCommand(command, 3000, 2);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

            command = new CommandMeltafenMonReadMagnitude(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.EnvironmentValueY = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;

            command = new CommandMeltafenMonNormalOperation(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }


            //Z-Antenna
            command = new CommandMeltafenMonReceiveContinuous(this.Target.MacAddr, CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaZ, CommandMeltafenMonReceiveContinuous.RxGains.Gain5);
            result = this.ExecuteCommand(command, 3000, 2);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);
            
            command = new CommandMeltafenMonReadMagnitude(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.EnvironmentValueZ = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;

            command = new CommandMeltafenMonNormalOperation(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }
        
        /// <summary>
        /// Runs the beacon's own self-test with a longer timeout than usual and stores the raw
        /// result object.
        /// </summary>
        private Result TestSelftest()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonSelfTest(this.Target.MacAddr);
            result = this.ExecuteCommand(command, 3000, 2);
            if (result != Result.Success)
            {
                return result;
            }

            // UpdateServiceList later writes this value into the beacon's service log, so Selftest
            // must run before it for the log entry to reflect this test.
            this.functionTestResult.SelfTestValue = ((CommandMeltafenMonSelfTest)command).BeaconSelfTestResult;

            return Result.Success;
        }

        /// <summary>
        /// Puts the beacon into a high-load state (ambient detector off, LCD illumination on except
        /// on Element, TX LED on, checkerboard display, continuous sending). It then reads the DUT
        /// current from the tester ADC and finally switches all of those loads back off.
        /// </summary>
        private Result TestCurrent()
        {
            Result result;
            ICommand command = null;


            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            if (this.Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(this.Target.MacAddr, BeaconConfig.Switchs.On);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            command = new CommandMeltafenMonSwitchTxLed(this.Target.MacAddr, BeaconConfig.Switchs.On);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonDisplayTest(this.Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.CheckerboardPattern);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSendContinuous(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            ushort currentValue;
            uint currentTryCnt = 0;
            // Takes up to five readings with a 400 ms wait before each one. It stops early once a
            // raw reading lies between CurrentValueMin and CurrentValueMax. After five tries the
            // last reading is kept even if it is out of range.
            do
            {
                Thread.Sleep(400);
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                currentValue = ((CommandMeltafenMonReadADCBNG)command).AdcResult;
                currentTryCnt++;
            } while (currentTryCnt < 5 && (currentValue < functionTestResult.actualLimits.CurrentValueMin || currentValue > functionTestResult.actualLimits.CurrentValueMax));
            // The range check above uses the raw ADC value, but the stored value is scaled with
            // integer arithmetic. For example, a raw reading of 1800 gives 1800 * 2500 = 4500000,
            // then / 4096 = 1098, then / 11 = 99.
            currentValue = (ushort)((currentValue * 2500 / 4096) / 11);
            this.functionTestResult.CurrentValue = currentValue;

            // Restores the loads in the reverse role, ending with normal operation. A failure
            // partway through returns and leaves the remaining loads in their test state.
            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            if (this.Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(this.Target.MacAddr, BeaconConfig.Switchs.Off);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            command = new CommandMeltafenMonSwitchTxLed(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonDisplayTest(this.Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonNormalOperation(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Drops the DUT supply to Level_03, reads the battery level and the X-antenna transmit
        /// value at that supply, then returns the supply to Level_0E. An early return on a failed
        /// command skips that final restore.
        /// </summary>
        private Result TestMinVoltage()
        {
            Result result;
            ICommand command = null;

            //Power up with low voltage
            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_03);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonBatteryLevel(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // BatteryLevel is narrowed to short for storage, and the same cast is used in
            // MaxVoltage and Battery.
            this.functionTestResult.MinVoltageValue = (short)((CommandMeltafenMonBatteryLevel)command).BatteryLevel;


            command = new CommandMeltafenMonAntennaTest(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.MinVoltageXAntTxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.xAntennaTx;


            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Same sequence as MinVoltage, but the supply is set to Level_0E both before and after.
        /// Its results go to the MaxVoltage fields.
        /// </summary>
        private Result TestMaxVoltage()
        {
            Result result;
            ICommand command = null;

            //Power up with maximum voltage
            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonBatteryLevel(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.MaxVoltageValue = (short)((CommandMeltafenMonBatteryLevel)command).BatteryLevel;

            command = new CommandMeltafenMonAntennaTest(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.MaxVoltageXAntTxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.xAntennaTx;

            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// One antenna test command supplies all three receive values. Transmit values from the
        /// same command are used only by the voltage steps.
        /// </summary>
        private Result TestAntenna()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonAntennaTest(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.AntennaXAntRxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.xAntennaRx;
            this.functionTestResult.AntennaYAntRxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.yAntennaRx;
            this.functionTestResult.AntennaZAntRxValue = ((CommandMeltafenMonAntennaTest)command).AntennaValue.zAntennaRx;

            return Result.Success;
        }

        /// <summary>
        /// Puts the beacon into transmit mode, routes the tester codec to its IF source, and reads
        /// the tester's frequency counter up to five times until the corrected value is within
        /// limits. It then returns the beacon to normal operation.
        /// </summary>
        private Result TestFrequency()
        {
            Result result;
            ICommand command = null;
            
            uint frequencyValue = 0;
            UInt32 frequencyTryCnt = 0;

            // Short pauses separate the mode changes sent to the beacon, and 50 ms pauses follow
            // each codec command on the tester.
            Thread.Sleep(20);
            command = new CommandMeltafenMonNormalOperation(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep(20);
            command = new CommandMeltafenMonTransmitMode(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // The codec is switched off before its source is changed and switched on afterwards,
            // in the same order used by Loudspeaker and Earphone.
            command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            Thread.Sleep(50);

            command = new CommandMeltafenMonCodecSourceBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonCodecSourceBNG.CodecSources.IF);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            Thread.Sleep(50);

            command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.On);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            Thread.Sleep(50);
            
            //Try up to five times
            do
            {
                // Each try waits FrequencyMeasureTime before reading the counter, so even the
                // first reading comes after a full measuring period.
                Thread.Sleep((int)functionTestResult.actualLimits.FrequencyMeasureTime);

                command = new CommandMeltafenMonFrequencyCounter(MeltafenMonProtocol.MacAddressTester);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                frequencyValue = ((CommandMeltafenMonFrequencyCounter)command).FreqCounted;
                // The offset is added before the range check, so both the retry decision and the
                // stored value include it. For example, a count of 1000 is compared and stored as
                // 1024.
                frequencyValue += 24; //Quarz tuning
                frequencyTryCnt++;
            } while (frequencyTryCnt < 5 && (frequencyValue < functionTestResult.actualLimits.FrequencyValueMin || frequencyValue > functionTestResult.actualLimits.FrequencyValueMax));
            
            //Switch back to normal operation
            command = new CommandMeltafenMonNormalOperation(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // The frequency is stored only after normal operation has been restored successfully.
            // If that command fails, FrequencyValue keeps its old value.
            functionTestResult.FrequencyValue = frequencyValue;
            
            return Result.Success;
        }

        /// <summary>
        /// Leaves the checkerboard pattern on the display, with no measurement taken.
        /// DisplayPatternStop sets it back to Idle.
        /// </summary>
        private Result TestDisplayPatternStart()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonDisplayTest(this.Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.CheckerboardPattern);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        private Result TestDisplayPatternStop()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonDisplayTest(this.Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.Idle);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Measures how much the DUT current rises when LCD illumination is switched on. Ambient
        /// detector, TX LED and display are switched off first so they do not affect the two
        /// readings.
        /// </summary>
        private Result TestBacklight()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSwitchTxLed(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonDisplayTest(this.Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            ushort backlightOffValue;
            ushort backlightOnValue;
            uint backlightTryCnt = 0;
            // Each try takes an off reading and an on reading, each after a 500 ms settling pause,
            // and repeats up to five times until the difference is within the backlight limits.
            do
            {
                // On the Element model no illumination command is sent, so both readings in a try
                // are taken under identical conditions.
                if (this.Target.Model != DeviceModel.Element)
                {
                    command = new CommandMeltafenMonSwitchLcdIllumination(this.Target.MacAddr, BeaconConfig.Switchs.Off);
                    result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success)
                    {
                        return result;
                    }
                }

                Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                backlightOffValue = ((CommandMeltafenMonReadADCBNG)command).AdcResult;
                // Scaled in the same way as in Current. For example, raw 1000 gives 2500000 / 4096
                // = 610, then / 11 = 55.
                backlightOffValue = (ushort)((backlightOffValue * 2500 / 4096) / 11);

                if (this.Target.Model != DeviceModel.Element)
                {
                    command = new CommandMeltafenMonSwitchLcdIllumination(this.Target.MacAddr, BeaconConfig.Switchs.On);
                    result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success)
                    {
                        return result;
                    }
                }

                Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                backlightOnValue = ((CommandMeltafenMonReadADCBNG)command).AdcResult;
                backlightOnValue = (ushort)((backlightOnValue * 2500 / 4096) / 11);

                // The on minus off difference is computed in int, so a negative delta stays
                // negative rather than wrapping. For example, on 83 and off 55 give a delta of 28,
                // which is then checked against BacklightDeltaValueMin and Max.
                backlightTryCnt++;
            } while (backlightTryCnt < 5 && (backlightOnValue - backlightOffValue < functionTestResult.actualLimits.BacklightDeltaValueMin || backlightOnValue - backlightOffValue > functionTestResult.actualLimits.BacklightDeltaValueMax));

            this.functionTestResult.BacklightOffValue = backlightOffValue;
            this.functionTestResult.BacklightOnValue = backlightOnValue;

            // Illumination is switched off on exit, so the step does not leave the LCD lit after
            // the last on reading.
            if (this.Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(this.Target.MacAddr, BeaconConfig.Switchs.Off);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Takes the maximum of 30 tester ADC readings on AD_CON_TEMP1 as the environment
        /// reference. With the beacon's ambient light detector enabled, it then takes the maximum
        /// of 30 beacon readings on AD_CON_AMB_BRIGHT as the uncovered value.
        /// </summary>
        private Result TestAmbientBright()
        {
            Result result;
            ICommand command = null;

            //Defined conditions for lightsensor measurement
            command = new CommandMeltafenMonSetTesterLED(MeltafenMonProtocol.MacAddressTester, 0, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
            // Sets both tester LEDs to 0; AmbientDark sets them back to 1 at its end.
            result = this.ExecuteCommand(command, 300, 1);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetTesterLED(MeltafenMonProtocol.MacAddressTester, 0, MeltafenMonProtocol.NBVMON_COMMAND.TC_CALIBRATE_COMPASS);
            result = this.ExecuteCommand(command, 300, 1);
            if (result != Result.Success)
            {
                return result;
            }

            //first measure reference
            ushort lightSensorEnvironmentValue = 0;
            // Starting from 0 and keeping the maximum means the stored value is the highest of the
            // 30 readings, with no pauses between reads.
            for (int ii = 0; ii < 30; ii++)
            {
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.AD_CON_TEMP1);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                lightSensorEnvironmentValue = Math.Max(lightSensorEnvironmentValue, ((CommandMeltafenMonReadADCBNG)command).AdcResult);
            }
            this.functionTestResult.LightSensorEnvironmentValue = lightSensorEnvironmentValue;

            //second measure freelight
            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.On);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }


            // Same 30-read maximum, but taken from the beacon's ADC via Target.MacAddr instead of
            // from the tester.
            ushort lightSensorFreeValue = 0;
            for (int ii = 0; ii < 30; ii++)
            {
                command = new CommandMeltafenMonReadADCNBV(this.Target.MacAddr, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_AMB_BRIGHT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                lightSensorFreeValue = Math.Max(lightSensorFreeValue, ((CommandMeltafenMonReadADCNBV)command).AdcResult);
            }

            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // Stored only after the detector has been switched off, so a failure of that command
            // loses the free value while the reference value is already saved.
            this.functionTestResult.LightSensorFreeValue = lightSensorFreeValue;
            
            return Result.Success;
        }

        /// <summary>
        /// Intended to run while the beacon's light sensor is covered. It takes the maximum of 30
        /// beacon AD_CON_AMB_BRIGHT readings, switches the detector off and restores the tester
        /// LEDs that AmbientBright set to 0.
        /// </summary>
        private Result TestAmbientDark()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.On);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            ushort lightSensorCoveredValue = 0;
            for (int ii = 0; ii < 30; ii++)
            {
                command = new CommandMeltafenMonReadADCNBV(this.Target.MacAddr, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_AMB_BRIGHT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                lightSensorCoveredValue = Math.Max(lightSensorCoveredValue, ((CommandMeltafenMonReadADCNBV)command).AdcResult);
            }

            this.functionTestResult.LightSensorCoveredValue = lightSensorCoveredValue;

            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetTesterLED(MeltafenMonProtocol.MacAddressTester, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
            result = this.ExecuteCommand(command, 300, 1);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetTesterLED(MeltafenMonProtocol.MacAddressTester, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_CALIBRATE_COMPASS);
            result = this.ExecuteCommand(command, 300, 1);
            if (result != Result.Success)
            {
                return result;
            }
            return Result.Success;
        }

        /// <summary>
        /// Measures the rise in DUT current when the beacon's TX LED is switched on. The other
        /// light sources are switched off first, and the try loop follows the same pattern as
        /// Backlight.
        /// </summary>
        private Result TestSendLed()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonAmbientLightDetectorControl(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            if (this.Target.Model != DeviceModel.Element)
            {
                command = new CommandMeltafenMonSwitchLcdIllumination(this.Target.MacAddr, BeaconConfig.Switchs.Off);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            command = new CommandMeltafenMonDisplayTest(this.Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            ushort senderLedOffValue;
            ushort senderLedOnValue;
            uint senderLedTryCnt = 0;
            // Each try switches the LED off, waits 500 ms and reads, then switches it on, waits
            // 500 ms and reads, for up to five tries until the on minus off delta falls within the
            // SenderLedDelta limits.
            do
            {
                command = new CommandMeltafenMonSwitchTxLed(this.Target.MacAddr, BeaconConfig.Switchs.Off);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                senderLedOffValue = ((CommandMeltafenMonReadADCBNG)command).AdcResult;
                senderLedOffValue = (ushort)((senderLedOffValue * 2500 / 4096) / 11);

                command = new CommandMeltafenMonSwitchTxLed(this.Target.MacAddr, BeaconConfig.Switchs.On);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                Thread.Sleep(500);
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                senderLedOnValue = ((CommandMeltafenMonReadADCBNG)command).AdcResult;
                senderLedOnValue = (ushort)((senderLedOnValue * 2500 / 4096) / 11);

                senderLedTryCnt++;
            } while (senderLedTryCnt < 5 && (senderLedOnValue - senderLedOffValue < functionTestResult.actualLimits.SenderLedDeltaValueMin || senderLedOnValue - senderLedOffValue > functionTestResult.actualLimits.SenderLedDeltaValueMax));

            this.functionTestResult.SenderLedOffValue = senderLedOffValue;
            this.functionTestResult.SenderLedOnValue = senderLedOnValue;

            // The LED is switched off at the end. The stored on value was taken before this point,
            // so the final state does not affect the result.
            command = new CommandMeltafenMonSwitchTxLed(this.Target.MacAddr, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Waits for an operator to press and release the left button. The three polls require the
        /// button to be released, then pressed, then released again, so a button already held at
        /// the start has to be let go first.
        /// </summary>
        private Result TestButtonLeft()
        {
            Result result;
            ICommand command = null;
            // There is no pause between port reads, so the polling rate is set by the command's
            // round trip. Abort is checked only after a successful read.
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (abortTest == true)
                {
                    return Result.ErrorAbort;
                }
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonLeftPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (abortTest == true)
                {
                    return Result.ErrorAbort;
                }
            } while (!((CommandMeltafenMonReadPortMELTAFEN)command).ButtonLeftPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (abortTest == true)
                {
                    return Result.ErrorAbort;
                }
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonLeftPressed);

            // Always true when reached. The step has no failing outcome other than a command error
            // or an abort.
            this.functionTestResult.KeyBoardLeftValue = true;

            return Result.Success;
        }

        /// <summary>
        /// Same three-phase release, press and release wait as ButtonLeft, but reading
        /// ButtonRightPressed.
        /// </summary>
        private Result TestButtonRight()
        {
            Result result;
            ICommand command = null;
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (abortTest == true)
                {
                    return Result.ErrorAbort;
                }
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonRightPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (abortTest == true)
                {
                    return Result.ErrorAbort;
                }
            } while (!((CommandMeltafenMonReadPortMELTAFEN)command).ButtonRightPressed);
            do
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (abortTest == true)
                {
                    return Result.ErrorAbort;
                }
            } while (((CommandMeltafenMonReadPortMELTAFEN)command).ButtonRightPressed);

            this.functionTestResult.KeyBoardRightValue = true;

            return Result.Success;
        }

        /// <summary>
        /// Polls the beacon port until the switch reports the search position. Without Abort it
        /// waits indefinitely and has no timeout.
        /// </summary>
        private Result TestSwitchSearch()
        {
            Result result;
            ICommand command = null;
            while (!this.abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSearch)
                {
                    // The stored value is the flag that ended the loop, so it is always true here.
                    this.functionTestResult.KeyBoardSearchValue = ((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSearch;
                    return Result.Success;
                }
            }
            return Result.ErrorAbort;
        }

        /// <summary>
        /// Same polling as SwitchSearch, but waiting for the send position.
        /// </summary>
        private Result TestSwitchSend()
        {
            Result result;
            ICommand command = null;
            while (!this.abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSend)
                {
                    this.functionTestResult.KeyBoardSendValue = ((CommandMeltafenMonReadPortMELTAFEN)command).SwitchPositionSend;
                    return Result.Success;
                }
            }
            return Result.ErrorAbort;
        }

        /// <summary>
        /// Routes the tester codec to its microphone source and has the beacon play a test tone at
        /// volume BVOL_4. The tester's maximum magnitude is taken as the speaker value, retried up
        /// to five times until within limits, and then a further magnitude read is stored as the
        /// ambient value.
        /// </summary>
        private Result TestLoudspeaker()
        {
            Result result;
            ICommand command = null;

            ushort speakerValue;
            uint speakerTryCnt = 0;
            ushort speakerAmbientValue;

            command = new CommandMeltafenMonNormalOperation(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // The beacon is returned to normal operation and given two pauses, totalling 1500 ms,
            // before the codec is reconfigured.
            Thread.Sleep(1000);

            Thread.Sleep(500);
            command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            Thread.Sleep(50);
            command = new CommandMeltafenMonCodecSourceBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonCodecSourceBNG.CodecSources.MIC);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            Thread.Sleep(50);
            command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.On);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep((int)functionTestResult.actualLimits.SpeakerMeasureTime);
            
            // Each try reads the tester magnitude, starts one test tone, waits SpeakerMeasureTime
            // and reads MaxMagnitude again. Only that second reading is compared against
            // SpeakerValueMin and Max.
            do
            {
                command = new CommandMeltafenMonReadMagnitude(MeltafenMonProtocol.MacAddressTester);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                command = new CommandMeltafenMonMakeTone(this.Target.MacAddr, CommandMeltafenMonMakeTone.ToneTypes.BTYPE_TEST, CommandMeltafenMonMakeTone.ToneVolumes.BVOL_4, 1);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                Thread.Sleep((int)functionTestResult.actualLimits.SpeakerMeasureTime);
                command = new CommandMeltafenMonReadMagnitude(MeltafenMonProtocol.MacAddressTester);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                speakerValue = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;
                speakerTryCnt++;
            } while (speakerTryCnt < 5 && (speakerValue < functionTestResult.actualLimits.SpeakerValueMin || speakerValue > functionTestResult.actualLimits.SpeakerValueMax));
            functionTestResult.SpeakerValue = speakerValue;

            // The ambient reading comes one more SpeakerMeasureTime after the last tone reading
            // and is stored without a range check.
            Thread.Sleep((int)functionTestResult.actualLimits.SpeakerMeasureTime);

            command = new CommandMeltafenMonReadMagnitude(MeltafenMonProtocol.MacAddressTester);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            speakerAmbientValue = ((CommandMeltafenMonReadMagnitude)command).MaxMagnitude;
            functionTestResult.SpeakerAmbientValue = speakerAmbientValue;

            command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.Off);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            //To guarantee alarm volume
            if (functionTestResult.actualLimits.SpeakerMeasureTime < 1000)
            {
                // Pads the end of the step to at least 1000 from the ambient wait. For example, a
                // SpeakerMeasureTime of 300 adds a 700 sleep, while values of 1000 or more add
                // nothing.
                Thread.Sleep(1000 - functionTestResult.actualLimits.SpeakerMeasureTime);
            }

            return Result.Success;
        }

        /// <summary>
        /// Waits for the beacon port to report an earphone plugged in, with no pause between reads
        /// and no timeout other than Abort.
        /// </summary>
        private Result TestEarphonePlug()
        {
            Result result;
            ICommand command = null;
            while (!this.abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (((CommandMeltafenMonReadPortMELTAFEN)command).EarphonePluged)
                {
                    return Result.Success;
                }
            }
            return Result.ErrorAbort;
        }

        /// <summary>
        /// With the earphone plugged in, routes the tester codec to its HEADSET source, plays a
        /// test tone and reads the magnitude. This is repeated up to five times until the value is
        /// within the EarPhone limits.
        /// </summary>
        private Result TestEarphone()
        {
            Result result;
            ICommand command = null;

            ushort earphoneValue;
            uint earPhoneTryCnt = 0;

            // One initial 1000 pause before the first try, then a further 500 at the start of
            // every try.
            Thread.Sleep(1000);

            do
            {
                Thread.Sleep(500);
                command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.Off);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                Thread.Sleep(50);
                command = new CommandMeltafenMonCodecSourceBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonCodecSourceBNG.CodecSources.HEADSET);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                Thread.Sleep(50);
                command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.On);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                command = new CommandMeltafenMonMakeTone(this.Target.MacAddr, CommandMeltafenMonMakeTone.ToneTypes.BTYPE_TEST, CommandMeltafenMonMakeTone.ToneVolumes.BVOL_4, 1);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                Thread.Sleep((int)functionTestResult.actualLimits.EarPhoneMeasureTime);

                command = new CommandMeltafenMonReadMagnitude(MeltafenMonProtocol.MacAddressTester);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                // Unlike Loudspeaker, which uses MaxMagnitude, this step stores the Magnitude
                // field.
                earphoneValue = ((CommandMeltafenMonReadMagnitude)command).Magnitude;

                // The codec is switched off at the end of each try, so the step always leaves it
                // off.
                command = new CommandMeltafenMonCodecOnBNG(MeltafenMonProtocol.MacAddressTester, BeaconConfig.Switchs.Off);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                earPhoneTryCnt++;
            } while (earPhoneTryCnt < 5 && (earphoneValue < functionTestResult.actualLimits.EarPhoneValueMin || earphoneValue > functionTestResult.actualLimits.EarPhoneValueMax));
            functionTestResult.EarPhoneValue = earphoneValue;

            return Result.Success;
        }

        /// <summary>
        /// The mirror of EarphonePlug. It succeeds as soon as the port no longer reports an
        /// earphone.
        /// </summary>
        private Result TestEarphoneUnplug()
        {
            Result result;
            ICommand command = null;
            while (!this.abortTest)
            {
                command = new CommandMeltafenMonReadPortMELTAFEN(this.Target.MacAddr);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }
                if (!((CommandMeltafenMonReadPortMELTAFEN)command).EarphonePluged)
                {
                    return Result.Success;
                }
            }
            return Result.ErrorAbort;
        }

        /// <summary>
        /// Compares the beacon's g-sensor with the tester's g-sensor. Up to five tries are made
        /// until the X, Y and Z differences are all within their limits, and the last differences
        /// are stored whether or not they passed.
        /// </summary>
        private Result TestAcceleration()
        {
            Result result;
            uint accelerationTryCnt = 0;

            // A 500 pause before the loop, plus 250 at the start of each try.
            Thread.Sleep(500);

            short gSensorX, gSensorY, gSensorZ;
            do
            {
                Thread.Sleep(250);

                // The beacon reading comes first, then the tester reading from the tester
                // address; the diffs below subtract the beacon value from the normalised tester
                // value.
                CommandMeltafenMonTestGSensor command = new CommandMeltafenMonTestGSensor(this.Target.MacAddr);
                // Both g-sensor reads use the ExecuteCommand overload without timeout or retry
                // arguments.
                result = ExecuteCommand(command);
                if (result != Result.Success)
                {
                    return result;
                }
                CommandMeltafenMonTestGSensor commandT = new CommandMeltafenMonTestGSensor(MeltafenMonProtocol.MacAddressTester);
                result = ExecuteCommand(commandT);
                if (result != Result.Success)
                {
                    return result;
                }

                // Tester values are divided by 4 with truncation toward zero, and Z is negated
                // first. For example, tester Z 400 becomes (0 - 400) / 4 = -100; a beacon Z of -97
                // then gives a difference of -100 - (-97) = -3.
                short valXnorm = (short)(((short)commandT.GSensorValue.accelerationX) / 4);
                short valYnorm = (short)(((short)commandT.GSensorValue.accelerationY) / 4);
                short valZnorm = (short)((0 - (short)commandT.GSensorValue.accelerationZ) / 4);
                // A difference is the normalised tester value minus the beacon value. For example,
                // tester X 400 gives 100, and beacon X 95 gives a difference of 5.
                gSensorX = (short)(valXnorm - (short)command.GSensorValue.accelerationX);
                gSensorY = (short)(valYnorm - (short)command.GSensorValue.accelerationY);
                gSensorZ = (short)(valZnorm - (short)command.GSensorValue.accelerationZ);
                accelerationTryCnt++;
            } while (accelerationTryCnt < 5 && (gSensorX < functionTestResult.actualLimits.AccelerationXdiffValueMin || gSensorX > functionTestResult.actualLimits.AccelerationXdiffValueMax ||
                gSensorY < functionTestResult.actualLimits.AccelerationYdiffValueMin || gSensorY > functionTestResult.actualLimits.AccelerationYdiffValueMax ||
                gSensorZ < functionTestResult.actualLimits.AccelerationZdiffValueMin || gSensorZ > functionTestResult.actualLimits.AccelerationZdiffValueMax));

            this.functionTestResult.AccelerationXdiffValue = gSensorX;
            this.functionTestResult.AccelerationYdiffValue = gSensorY;
            this.functionTestResult.AccelerationZdiffValue = gSensorZ;

            return Result.Success;
        }
        
        /// <summary>
        /// Switches the beacon's WLink region temporarily from EU to US or from US to EU and back
        /// again. A version query after each switch checks that the beacon still answers.
        /// WLinkValue is true only if all three queries succeed.
        /// </summary>
        private Result TestWlink()
        {
            Result result;
            bool wlinkStatus = true;
            BeaconConfig.WLinkModes tempMode, actMode;
            ICommand command = null;

            //Get actual
            command = new CommandMeltafenMonGetWLinkMode(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            actMode = ((CommandMeltafenMonGetWLinkMode)command).WLinkMode;

            // Only RegionEu and RegionUs are handled. Any other mode returns ErrorResponse before
            // any region is changed.
            if (actMode == BeaconConfig.WLinkModes.RegionEu)
            {
                tempMode = BeaconConfig.WLinkModes.RegionUs;
            }
            else if (actMode == BeaconConfig.WLinkModes.RegionUs)
            {
                tempMode = BeaconConfig.WLinkModes.RegionEu;
            }
            else
            {
                //May be Regionless
                return Result.ErrorResponse;
            }

            //Change temporarily to region first
            command = new CommandMeltafenMonWLinkModeTemporary(this.Target.MacAddr, tempMode);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            // Each region change is followed by WlinkSwitchTime before the beacon is queried.
            Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);

            command = new CommandMeltafenMonVersion(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                // A failed query only clears wlinkStatus and does not return, so the region is
                // still switched back afterwards.
                wlinkStatus = false;
            }

            // The same temporary mode is sent again, this time addressed to 0 rather than to the
            // beacon. A beacon query follows it as well.
            command = new CommandMeltafenMonWLinkModeTemporary(0, tempMode);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);
            
            command = new CommandMeltafenMonVersion(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                wlinkStatus = false;
            }

            //Change authentication back to actual region
            command = new CommandMeltafenMonWLinkModeTemporary(this.Target.MacAddr, actMode);
            // Restores actMode with the same two-step order, first to the beacon's address and
            // then to address 0. A failed restore command returns that error immediately.
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }
            //Change temporary back to actual region
            command = new CommandMeltafenMonWLinkModeTemporary(0, actMode);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);
            
            command = new CommandMeltafenMonVersion(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                wlinkStatus = false;
            }

            // The step returns Success even when WLinkValue is false; only a failing mode command
            // returns an error.
            functionTestResult.WLinkValue = wlinkStatus;

            return Result.Success;
        }

        /// <summary>
        /// Sends only the test-mode enable, the same command Setup and Startup use.
        /// </summary>
        private Result TestFinishPart1()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonSetTestModeEnable(this.Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Polls the DUT current until it drops below adcDutOnAdapterLevel, then switches the
        /// supply off. There is no pause between reads, and the wait ends early only on Abort.
        /// </summary>
        private Result TestRemoveDut()
        {
            Result result;
            ICommand command = null;
            while (!this.abortTest)
            {
                command = new CommandMeltafenMonReadADCBNG(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonReadADCBNG.AdcSources.HW_ADC_I_DUT);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                if (result != Result.Success)
                {
                    return result;
                }

                if (((CommandMeltafenMonReadADCBNG)command).AdcResult < adcDutOnAdapterLevel)
                {
                    //On Adapter pin is removed -> switch the Beacon off and proceed
                    command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
                    result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success)
                    {
                        return result;
                    }

                    return Result.Success;
                }
            }
            return Result.ErrorAbort;
        }

        /// <summary>
        /// Keeps sending WLink ActivatePermanent with a single retry until the beacon acknowledges,
        /// then enables test mode on it. Failed activations are retried in the loop rather than
        /// returned, so only Abort ends an unanswered wait.
        /// </summary>
        private Result TestStartup()
        {
            Result result;
            ICommand command = null;

            while (!this.abortTest)
            {
                command = new CommandMeltafenMonActivateWLink(this.Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.ActivePermanent);
                result = this.ExecuteCommand(command, commandFunctionTestTimeout, 1);
                if (result == Result.Success)
                {
                    command = new CommandMeltafenMonSetTestModeEnable(this.Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
                    result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
                    if (result != Result.Success)
                    {
                        return result;
                    }
                    return Result.Success;
                }
            }
            return Result.ErrorAbort;
        }

        /// <summary>
        /// Reads one battery level with no retry loop and no limit check.
        /// </summary>
        private Result TestBattery()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonBatteryLevel(this.Target.MacAddr);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            this.functionTestResult.BatteriesValue = (short)((CommandMeltafenMonBatteryLevel)command).BatteryLevel;

            return Result.Success;
        }

        /// <summary>
        /// Starts compass calibration with a timeout of 65 * 1000 and no retries. It then reads the
        /// compass state and sets CompassValue to true only when the state is
        /// CalibrationStateValid, returning Success in either case.
        /// </summary>
        private Result TestCompass()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonCalibrateCompass(this.Target.MacAddr);
            result = this.ExecuteCommand(command, 65 * 1000, 0);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonGetCompassState(this.Target.MacAddr);
            result = this.ExecuteCommand(command);
            if (result != Result.Success)
            {
                return result;
            }

            functionTestResult.CompassValue = ((CommandMeltafenMonGetCompassState)command).CompassState == BeaconInformation.CompassStates.CalibrationStateValid;

            return Result.Success;
        }

        /// <summary>
        /// Reverses the test setup: test mode is disabled and the startup channel is set to Serial
        /// instead of the WLink value chosen in Setup.
        /// </summary>
        private Result TestFinishPart2()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonSetTestModeEnable(this.Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Disable);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetStartupChannel(this.Target.MacAddr, CommandMeltafenMonSetStartupChannel.StartupChannels.Serial);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Switches the DUT supply off and sets the tester's TC_TX_LED to 0 with the default
        /// timeout and retries.
        /// </summary>
        private Result TestCleanup()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonDutVoltage(MeltafenMonProtocol.MacAddressTester, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            command = new CommandMeltafenMonSetTesterLED(MeltafenMonProtocol.MacAddressTester, 0, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
            result = this.ExecuteCommand(command, commandFunctionTestTimeout, commandFunctionTestRetry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Writes a service log entry using the result's ActualServiceDateTime and the
        /// SelfTestValue stored by Selftest, sent with the overload without timeout arguments.
        /// </summary>
        private Result TestUpdateServiceList()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonAddServiceLog(this.Target.MacAddr, functionTestResult.ActualServiceDateTime,
                functionTestResult.SelfTestValue, 0, 0);
            result = this.ExecuteCommand(command);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Writes the result's NextServiceDateTime to the beacon as its next service date.
        /// </summary>
        private Result TestUpdateNextService()
        {
            Result result;
            ICommand command = null;

            command = new CommandMeltafenMonSetNextServiceDate(this.Target.MacAddr, functionTestResult.NextServiceDateTime);
            result = this.ExecuteCommand(command);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        /// <summary>
        /// Checks that the beacon has been switched off by repeatedly sending WLink Active8Min with
        /// no retries. Only an ErrorTimeout, meaning the beacon no longer answers, ends the loop
        /// with SwitchoffValue set; an acknowledgement or any other error simply sends again until
        /// Abort.
        /// </summary>
        private Result TestSwitchOff()
        {
            ICommand command = null;
            while (!this.abortTest)
            {
                command = new CommandMeltafenMonActivateWLink(this.Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.Active8Min);
                if (ExecuteCommand(command, commandFunctionTestTimeout, 0) == Result.ErrorTimeout)
                {
                    this.functionTestResult.SwitchoffValue = true;
                    return Result.Success;
                }
            }
            return Result.ErrorAbort;
        }

        private bool CheckVersion(int major, int minor)
        {
            try
            {
                return this.Target.Information.SwVersion.Check(major, minor);
            }
            catch (Exception)
            {
                //Do nothing, version is undefined
            }
            return false;
        }
    }
}

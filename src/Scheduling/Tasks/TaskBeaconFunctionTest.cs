/*
 * Runs one step of a device function test, chosen by the Parts value given to the constructor.
 * ExecuteTask switches on that value and calls one private Test method, which sends a sequence of
 * MeltafenMon commands through ExecuteCommand, addressed either to Target.MacAddr or to the
 * constant 2947526575, and in most steps stops at the first command that does not return Success.
 * Readings, device data and the detected beacon go into the BeaconFunctionTestResult passed in,
 * which also supplies the limits and wait times (actualLimits) the steps use. Steps depend on each
 * other only through that object and the device state they leave: Setup hides the registration
 * dialog and records it so FinishPart2 can restore it, and AmbientBright switches indicator LEDs
 * off that AmbientDark switches back on. Abort sets a flag that the polling loops check, and most
 * measurements retry up to five times until a reading lies within its limits.
 */
using System;
using log4net;
using System.Threading;

using CsvHelper;

using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Tasks
{
  /// <summary>
  /// function test of a barryvox
  /// </summary>
  /// 
  public class TaskBeaconFunctionTest : TaskBeacon
	{
		/// <summary>
		/// timeout and number of retries for the commands of the function test
		/// </summary>
		protected const int commandFunctionTestTimeout = 800;
		/// <summary>
		/// The timeout and retry count here are the values passed to most ExecuteCommand calls
		/// below. Some calls override them: 3000 for receive, self-test and codec setup,
		/// CommandTimeoutDefault with 10 tries for the registration dialog, and a single try where
		/// one attempt must count on its own, as in Init, AmbientBright, Startup and SwitchOff.
		/// </summary>
		protected const int commandFunctionTestRetry = 8;
		/// <summary>
		/// Threshold on the raw HW_ADC_I_DUT reading. DutOnAdapter and DetectDut treat a reading at
		/// or above it as the device being present. RemoveDut treats a reading below it as the
		/// device being gone.
		/// </summary>
		protected const int adcDutOnAdapterLevel = 32;

		/// <summary>
		/// define parts of the testing-procedure
		/// </summary>
		public enum Parts
		{
			/// <summary>
			/// ExecuteTask maps each value to exactly one step. CheckSwitchPosition1 and
			/// CheckSwitchPosition2 share a method and differ only in its fast flag, and
			/// ButtonCenter is handled by TestButtonMark.
			/// </summary>
			Init,
			DutOnAdapter,
			DetectDut,
			PowerUp,
			CheckSwitchPosition1,
			CheckSwitchPosition2,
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
			ButtonCenter,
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
		/// Set once in the constructor and never changed, so an instance always runs the same step
		/// each time ExecuteTask is called.
		/// </summary>
		private Parts part;
		/// <summary>
		/// parts
		/// </summary>
		public Parts Part
		{
			get { return part; }
		}

		/// <summary>
		/// Supplied by the caller, and both an input and an output for the steps. They read
		/// actualLimits for limits and wait times, and also ActualBeacon, RegistationDialogEnabled,
		/// SelfTestValue and the service dates. They write every measured or read value back into
		/// it. Steps run as separate tasks see each other's data only when they are given the same
		/// instance.
		/// </summary>
		private Device.BeaconFunctionTestResult functionTestResult;
		/// <summary>
		/// function test result
		/// </summary>
		public BeaconFunctionTestResult FunctionTestResult
		{
			get { return functionTestResult; }
		}

		/// <summary>
		/// Set by Abort and read by the open-ended polling loops (buttons, switches, earphone,
		/// current, startup, switch-off), which then return ErrorAbort. Loops bounded by a count or
		/// a deadline do not check it, apart from DutOnAdapter.
		/// </summary>
		private bool abortTest = false;

		/// <summary>
		/// creator
		/// </summary>
		/// <param name="target">target barryvox</param>
    /// <param name="part">part of the test</param>
		public TaskBeaconFunctionTest(Device.Beacon target, Parts part, Device.BeaconFunctionTestResult functionTestResult)
			: base(target)
		{
			this.part = part;
			this.functionTestResult = functionTestResult;
			// Priority belongs to the base task class; every function test task is queued at
			// Medium.
			this.Priority = TaskPriorities.Medium;
		}

		protected override Result ExecuteTask()
		{
			// Cleared at the start of every run, so only an Abort made while this run is in
			// progress stops it.
			abortTest = false;
			switch (part)
			{
				case Parts.Init:
					return TestInit();

				case Parts.DutOnAdapter:
					return TestDutOnAdapter();

				case Parts.DetectDut:

					// The two handlers are attached only around TestDetectDut, because they are
					// what fill ActualBeacon while that method waits for it. Either a MeltafenMon
					// startup message or a dongle add indication can supply the beacon, whichever
					// arrives first.
					MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent += new Protocol.MeltafenMonProtocol.ReceiveMeltafenMonCommandDelegate(TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent);
					DongleCommandProtocol.Instance().ReceiveDcCommandEvent += new DongleCommandProtocol.ReceiveDcCommandDelegate(TaskBeaconFunctionTest_ReceiveDcCommandEvent);
					Result ret = TestDetectDut();
					// Removing with a freshly built delegate works because delegates made from the
					// same method and instance compare equal. The handlers are detached in reverse
					// order of attaching once TestDetectDut has returned.
					DongleCommandProtocol.Instance().ReceiveDcCommandEvent -= new DongleCommandProtocol.ReceiveDcCommandDelegate(TaskBeaconFunctionTest_ReceiveDcCommandEvent);
					MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent -= new Protocol.MeltafenMonProtocol.ReceiveMeltafenMonCommandDelegate(TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent);
					
					return ret;

				case Parts.PowerUp:
					return TestPowerUp();

				case Parts.CheckSwitchPosition1:
					return TestCheckSwitchPosition(true);

				case Parts.CheckSwitchPosition2:
					return TestCheckSwitchPosition(false);

				case Parts.ReadInformation:
					return TestReadInformation();

				case Parts.ReadConfiguration:
					return TestReadConfiguration();

				case Parts.Setup:
					return TestSetup();

				case Parts.Environment:
					return TestEnvironmentTester();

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

				case Parts.ButtonCenter:
					return TestButtonMark();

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
					return Result.Success;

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
			}

			// Reached only for a value that none of the cases above matches; such a value counts
			// as success.
			return Result.Success;
		}

		/// <summary>
		/// Abort test
		/// </summary>
		public void Abort()
		{
			// Only sets the flag. A running step notices it at its next check inside a polling
			// loop, after the command in progress has finished with its own timeout and retries.
			abortTest = true;
		}

		/// <summary>
		/// overwritten method to return the task name.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Texts come from MultiLang by id, with the given default. With a target set, its
			// BeaconID is appended in single quotes; without one, the shorter text is used alone.
			if (Target != null)
				return MultiLang.ml.ml_string(472, "Functional test of Barryvox") + " '" + Target.BeaconID + "'";
			else
				return MultiLang.ml.ml_string(757, "Functional test");
		}

		private Result TestInit()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Both indicator LEDs at the constant address are switched on with the default timeout
			// and a single try, so a missing reply fails Init at once instead of after eight
			// retries.
			cmd = new CommandMeltafenMonSetTesterLED(2947526575, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
			result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSetTesterLED(2947526575, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_RX_LED);
			result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
			if (result != Result.Success)
				return result;

			// Starts the self-test at the constant address with the flag true, whereas
			// TestSelftest passes false for the target.
			cmd = new CommandMeltafenMonSelfTest(2947526575, true);

			result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
			if (result != Result.Success)
				return result;

			// If the self-test is not yet finished, the step waits 10 s and runs the same command
			// object once more. The pass check below then reads that second reply whatever it
			// says, so an unfinished test is also judged by IsSelfTestPassed.
			if (!((CommandMeltafenMonSelfTest)cmd).TesterSelfTestResult.SelfTestFinished())
			{
				System.Threading.Thread.Sleep(10000);
				result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
				if (result != Result.Success)
					return result;
			}

			if (!((CommandMeltafenMonSelfTest)cmd).TesterSelfTestResult.IsSelfTestPassed())
			{
				// A failed self-test ends Init with its own result code before any device type,
				// supply or reference level is touched.
				return Result.ErrorTesterSelftest;
			}

			// After the self-test the step sets device type BNG and switches the supply off. It
			// then reads reference levels for channels 0, 1 and 2 into TesterReferenceLevelRx, Ry
			// and Rz, in that order; a failed read leaves the later fields unchanged.
			cmd = new CommandMeltafenMonTesterSetDeviceType(2947526575, TaldaLia.Device.BeaconConfig.DevType.BNG);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonGetTesterReferenceLevel(2947526575, 0);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.TesterReferenceLevelRx = ((CommandMeltafenMonGetTesterReferenceLevel)cmd).AntennaValue;

			cmd = new CommandMeltafenMonGetTesterReferenceLevel(2947526575, 1);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.TesterReferenceLevelRy = ((CommandMeltafenMonGetTesterReferenceLevel)cmd).AntennaValue;

			cmd = new CommandMeltafenMonGetTesterReferenceLevel(2947526575, 2);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.TesterReferenceLevelRz = ((CommandMeltafenMonGetTesterReferenceLevel)cmd).AntennaValue;

			return Result.Success;
		}

		private Result TestDutOnAdapter()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Cleared first so the flag is true only if this run saw the device. It is also the
			// exit condition of the polling loop below.
			functionTestResult.BeaconOnAdapter = false;

			// The supply is turned on at Level_0E so current can be measured. It is turned off
			// again after the loop whether or not the device was found.
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Deadline of 30 s taken in UTC, so a local clock change during the wait neither
			// shortens nor stretches it.
			DateTime timeout = DateTime.Now.ToUniversalTime().AddSeconds(30);
			int read_cnt = 3;
			int good_cnt = 0;
			do
			{
				if (abortTest) return Result.ErrorAbort;
				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				// Needs three readings in a row at or above the threshold, and any low reading
				// resets the count. Example: readings 40, 20, 35, 36, 40 give counts 1, 0, 1, 2,
				// 3, so the device counts as present at the fifth read. The reads are 100 ms
				// apart, plus command time.
				if (((CommandMeltafenMonReadADC)cmd).AdcResult >= adcDutOnAdapterLevel)
					good_cnt++;
				else
					good_cnt = 0;
				if (good_cnt >= read_cnt)
					functionTestResult.BeaconOnAdapter = true; ;
				System.Threading.Thread.Sleep(100);
			} while (!functionTestResult.BeaconOnAdapter && (DateTime.Now.ToUniversalTime() < timeout));

			// Reached both on detection and when the 30 s run out. The method then returns Success
			// either way, and BeaconOnAdapter tells which case happened.
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestDetectDut()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;
			int retryCount = 0;

			// Resets with the command's own default timeout and retries, then waits
			// CommandTimeoutDefault before the first power-up.
			CommandMeltafenMonResetBDB reset_bdb = new CommandMeltafenMonResetBDB(0);
			result = ExecuteCommand(reset_bdb);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(CommandTimeoutDefault);

			// Runs at most twice, with retryCount 0 and 1. Each pass powers the device, waits for
			// current, then waits for the beacon to announce itself. If no beacon arrives, it
			// powers off, pauses and tries once more.
			for (; retryCount <= 1; retryCount++)
			{

				cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				bool current_found = false;
				// Waits with no deadline for the current to reach the threshold. Only Abort or a
				// failing command ends this wait otherwise.
				while (!current_found)
				{
					if (abortTest) return Result.ErrorAbort;
					cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
					result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
					if (result != Result.Success)
						return result;
					if (((CommandMeltafenMonReadADC)cmd).AdcResult >= adcDutOnAdapterLevel)
						current_found = true;
					System.Threading.Thread.Sleep(100);
				}

				// Wait for beacon to startup an to register at the dongle
				for (int i = 0; functionTestResult.ActualBeacon == null && i < 4000; i += 100)
					System.Threading.Thread.Sleep(100);

				// The wait above polls every 100 ms for up to 40 rounds, about 4 s. ActualBeacon
				// is filled by the event handlers attached in ExecuteTask, and if it is already
				// set the wait ends at once.
				if (functionTestResult.ActualBeacon != null)
					break;

				// switch dut power off
				cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				System.Threading.Thread.Sleep(CommandTimeoutDefault);
			}

			// Returns Success after the loop whether or not a beacon registered. A non-null
			// ActualBeacon is the only sign that detection worked.
			return Result.Success;
		}

		private Result TestCheckSwitchPosition(bool fast)
		{
			Result result;
			int retryCount = 0;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// With fast false, the step polls until the send position is reported. It waits a
			// further 4 s only if that position was missing on the first read. With fast true, a
			// single read records whether the search position is set.
			if (fast == false)
			{
				while (!abortTest)
				{
					cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
					result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
					if (result != Result.Success)
						return result;
					if (((CommandMeltafenMonReadPort)cmd).SwitchPositionSend == true)
					{
						if (retryCount != 0)
							System.Threading.Thread.Sleep(4000);
						return Result.Success;
					}
					retryCount++;
				}
			}
			else
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
            
				// RxSwitch comes from this one reading and is true only when the search position
				// is reported.
				if (((CommandMeltafenMonReadPort)cmd).SwitchPositionSearch == true)
					functionTestResult.RxSwitch = true;
				else
					functionTestResult.RxSwitch = false;
				return Result.Success;
			}

			// Reached only when the polling loop of the slow path ends because of Abort.
			return Result.ErrorAbort;
		}

		private void TaskBeaconFunctionTest_ReceiveMeltafenMonCommandEvent(UInt32 timeStamp, UInt32 macAddr,
			MeltafenMonProtocol.NBVMON_COMMAND command, byte[] parameter, byte parameterLength)
		{
			// Takes only the first TC_STARTUP_COMPLETED message with a non-zero address. Once
			// ActualBeacon is set, later messages from either handler are ignored.
			if (macAddr != 0 && command == MeltafenMonProtocol.NBVMON_COMMAND.TC_STARTUP_COMPLETED &&
						functionTestResult.ActualBeacon == null)
			{
				functionTestResult.SetBeacon(new Device.Beacon(macAddr));
			}
		}

		private void TaskBeaconFunctionTest_ReceiveDcCommandEvent(UInt32 timeStamp, DongleCommandProtocol.DC_COMMAND command,
			 byte[] parameter, byte parameterLength)
		{
			// A DC_MELTAFEN_ADD_IND carries the beacon address in its first four parameter bytes.
			// BitConverter reads them in the machine's byte order, and only the first such message
			// counts.
			if (command == DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_ADD_IND &&
						functionTestResult.ActualBeacon == null)
			{
				functionTestResult.SetBeacon(
					new TaldaLia.Device.Beacon(BitConverter.ToUInt32(parameter, 0)));
			}
		}

		private Result TestPowerUp()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Only turns the supply on at Level_0E; there is no current or response check in this
			// step.
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestReadInformation()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Every query in this step goes to the target, except the serial number read at the
			// constant address, which fills TesterSerialNumber. A failing query ends the step:
			// fields read before it stay filled, and the later ones are left unchanged.
			cmd = new CommandMeltafenMonVersion(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconSwVersion = ((CommandMeltafenMonVersion)cmd).SwVersion;
			functionTestResult.BeaconHwVersion = ((CommandMeltafenMonVersion)cmd).HwVersion;

			cmd = new CommandMeltafenMonGetSerialNb(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconSerialNumber = ((CommandMeltafenMonGetSerialNb)cmd).SerialNb;

			cmd = new CommandMeltafenMonGetSerialNb(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.TesterSerialNumber = ((CommandMeltafenMonGetSerialNb)cmd).SerialNb;

			cmd = new CommandMeltafenMonGetDeviceNb(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconDeviceNumber = ((CommandMeltafenMonGetDeviceNb)cmd).DeviceNb;

			cmd = new CommandMeltafenMonGetDeviceType(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconDeviceType = ((CommandMeltafenMonGetDeviceType)cmd).Type;

			cmd = new CommandMeltafenMonGetInventoryNb(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconInventoryNumber = ((CommandMeltafenMonGetInventoryNb)cmd).InventoryNb;

			cmd = new CommandMeltafenMonBatteryType(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconBatteryType = ((CommandMeltafenMonBatteryType)cmd).BatteryType;

			cmd = new CommandMeltafenMonGetManufactoringDate(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconManufactoringDate = ((CommandMeltafenMonGetManufactoringDate)cmd).BeaconManufactoringDate;

			cmd = new CommandMeltafenMonGetWarrantyDate(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconWarrantyDate = ((CommandMeltafenMonGetWarrantyDate)cmd).BeaconWarrantyDate;

			cmd = new CommandMeltafenMonGetNextServiceDate(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconNextServiceDate = ((CommandMeltafenMonGetNextServiceDate)cmd).BeaconNextServiceDate;

			cmd = new CommandMeltafenMonGetDeviceLifeTime(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconLifeTime = ((CommandMeltafenMonGetDeviceLifeTime)cmd).DeviceLifeTime;

			cmd = new CommandMeltafenMonGetDeviceRxTime(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconRxTime = ((CommandMeltafenMonGetDeviceRxTime)cmd).DeviceRxTime;

			cmd = new CommandMeltafenMonCrashDump(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BeaconCrashDumpList = ((CommandMeltafenMonCrashDump)cmd).CrashDumpList;

			return Result.Success;
		}

		private Result TestReadConfiguration()
		{
			Result result;

			// For models other than BarryvoxB, the configuration is read by running a
			// TaskBeaconReadConfiguration inside this task with the dongle's W-Link region from
			// Setup.Configuration. For BarryvoxB the step succeeds without touching
			// BeaconConfiguration.
			if (Target.Model != DeviceModel.BarryvoxB)
			{
				// Start TaskBeaconRead
				TaskBeaconReadConfiguration readCfg = new TaskBeaconReadConfiguration(Target, Setup.Configuration.WLinkRegionDongle);
				result = readCfg.Execute(this, null);
				if (result != Result.Success)
					return result;
				functionTestResult.BeaconConfiguration = readCfg.Configuration;
			}

			return Result.Success;
		}

		private Result TestSetup()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Puts the target into test mode. FinishPart2 disables it again at the end.
			cmd = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Reads whether the registration dialog is shown, with the default timeout and 10
			// tries. If it is shown, RegistationDialogEnabled records that and the dialog is
			// hidden, so that FinishPart2 can show it again later.
			CommandMeltafenMonGetShowMenu showRegMenu =
				new CommandMeltafenMonGetShowMenu(Target.MacAddr, BeaconConfig.Menus.ShowDialogRegistration);
			result = ExecuteCommand(showRegMenu, CommandTimeoutDefault, 10);
			if (result != Result.Success)
				return result;
			if (showRegMenu.Show)
			{
				functionTestResult.RegistationDialogEnabled = true;
				CommandMeltafenMonSetShowMenu cmdShowDialog =
					new CommandMeltafenMonSetShowMenu(Target.MacAddr, BeaconConfig.Menus.ShowDialogRegistration, false);
				result = ExecuteCommand(cmdShowDialog, CommandTimeoutDefault, 10);
				if (result != Result.Success)
					return result;
			}
			else
				functionTestResult.RegistationDialogEnabled = false;

			cmd = new CommandMeltafenMonSetStartupChannel(Target.MacAddr, CommandMeltafenMonSetStartupChannel.StartupChannels.WLink);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Power cycle: supply off, wait TesterPowerCycleTime, supply on at Level_0E, wait
			// again. The (int) cast turns the limit into the millisecond count that Thread.Sleep
			// expects.
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.TesterPowerCycleTime);
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.TesterPowerCycleTime);

			// W-Link is activated permanently after the restart. Startup sends the same activation
			// in its loop.
			cmd = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.ActivePermanent);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestEnvironment()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			cmd = new CommandMeltafenMonReceiveContinuous(Target.MacAddr,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaX, CommandMeltafenMonReceiveContinuous.RxGains.Gain4);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.EnvironmentValueX = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonReceiveContinuous(Target.MacAddr,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaY, CommandMeltafenMonReceiveContinuous.RxGains.Gain4);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.EnvironmentValueY = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonReceiveContinuous(Target.MacAddr,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaZ, CommandMeltafenMonReceiveContinuous.RxGains.Gain4);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.EnvironmentValueZ = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestEnvironmentTester()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// For each axis X, Y and Z the step resets the codec to the IF source and starts
			// continuous receive at the constant address with Gain3 and a 3000 timeout. It waits
			// EnvironmentMeasureTime and stores the peak magnitude as EnvironmentValueX, Y or Z.
			// The codec is switched off at the end.
			result = SetCodecToIF();
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonReceiveContinuous(2947526575,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaX, CommandMeltafenMonReceiveContinuous.RxGains.Gain3);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.EnvironmentValueX = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			result = SetCodecToIF();
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonReceiveContinuous(2947526575,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaY, CommandMeltafenMonReceiveContinuous.RxGains.Gain3);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.EnvironmentValueY = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			result = SetCodecToIF();
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonReceiveContinuous(2947526575,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaZ, CommandMeltafenMonReceiveContinuous.RxGains.Gain3);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.EnvironmentValueZ = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result SetCodecToIF()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Codec off first, then source IF, both with a 3000 timeout. The source command's
			// result is returned directly, so the caller sees a failure from either command.
			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			cmd = new CommandMeltafenMonCodecSource(2947526575, CommandMeltafenMonCodecSource.CodecSources.IF);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);

			return result;
		}

		private Result TestSelftest()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Runs the self-test on the target with the flag false. BeaconSelfTestResult is stored
			// in SelfTestValue, which UpdateServiceList later writes into the service log.
			cmd = new CommandMeltafenMonSelfTest(Target.MacAddr, false);
			result = ExecuteCommand(cmd, 3000, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.SelfTestValue = ((CommandMeltafenMonSelfTest)cmd).BeaconSelfTestResult;

			return Result.Success;
		}

		private Result TestCurrent()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;
			UInt16 currentValue;

			int retryCountBias = 0;

			// Sets a fixed load before measuring: ambient light detection off, backlight on, send
			// LED on, checkerboard display and continuous send. After the measurement all of these
			// are undone in the same order, ending with normal operation.
			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.CheckerboardPattern);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Dauerton
			cmd = new CommandMeltafenMonSendContinuous(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// A 600 ms pause, then each reading is preceded by 400 ms more, so the first reading
			// comes about 1 s after continuous send starts.
			System.Threading.Thread.Sleep(600);

			do
			{

				System.Threading.Thread.Sleep(400);
				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				// Up to five readings. The loop ends early when the raw reading lies within
				// CurrentValueMin..CurrentValueMax; otherwise the fifth reading is kept. The
				// limits are compared with the raw ADC value, before the conversion below.
				currentValue = ((CommandMeltafenMonReadADC)cmd).AdcResult;
				retryCountBias++;
			} while (retryCountBias < 5 && (currentValue < functionTestResult.actualLimits.CurrentValueMin || currentValue > functionTestResult.actualLimits.CurrentValueMax));

			// The conversion is done in int with truncation at each step. Raw 2000 gives 2000*2500
			// = 5,000,000, then /4096 = 1220, then /11 = 110. Even 65535 gives 163,837,500 before
			// division, which still fits in an int.
			currentValue = (System.UInt16)(currentValue * 2500 / 4096 / 11);
			functionTestResult.CurrentValue = currentValue;

			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Dauerton abschalten
			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestMinVoltage()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Lowers the supply to Level_05 and reads the battery level the target reports. It
			// then records whether the target's self-test result shows an X-antenna transmit
			// failure (1) or not (0), and restores Level_0E afterwards.
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_05);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonBatteryLevel(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.MinVoltageValue = (short)((CommandMeltafenMonBatteryLevel)cmd).BatteryLevel;

			cmd = new CommandMeltafenMonSelfTestResult(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			if (((CommandMeltafenMonSelfTestResult)cmd).BeaconSelfTestResult.IsX_TxFailed())
				functionTestResult.MinVoltageXAntTxValue = 1;
			else
				functionTestResult.MinVoltageXAntTxValue = 0;

			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestMaxVoltage()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Level_0E is set both before and after the reading; PowerUp uses the same level.
			// MaxVoltageXAntTxValue is written as 0 here, since no self-test result is read in
			// this step.
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonBatteryLevel(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.MaxVoltageValue = (short)((CommandMeltafenMonBatteryLevel)cmd).BatteryLevel;
			functionTestResult.MaxVoltageXAntTxValue = 0;

			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestAntenna()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Starts with the target's own antenna test, which gives receive values for the three
			// axes in one reply.
			cmd = new CommandMeltafenMonAntennaTest(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.AntennaXAntRxValue = ((CommandMeltafenMonAntennaTest)cmd).AntennaValue.xAntennaRx;
			functionTestResult.AntennaYAntRxValue = ((CommandMeltafenMonAntennaTest)cmd).AntennaValue.yAntennaRx;
			functionTestResult.AntennaZAntRxValue = ((CommandMeltafenMonAntennaTest)cmd).AntennaValue.zAntennaRx;

			// Prepares the transmit measurement: codec off and set to IF, supply raised to
			// Level_10, then the target put into continuous send. There are short 50 and 100 ms
			// pauses between these commands.
			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonCodecSource(2947526575, CommandMeltafenMonCodecSource.CodecSources.IF);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_10);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Dauerton
			System.Threading.Thread.Sleep(100);
			cmd = new CommandMeltafenMonSendContinuous(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(100);

			// For each axis X, Y and Z, the constant address receives with Gain0 for
			// EnvironmentMeasureTime, and the peak magnitude becomes AntennaX, Y or ZAntTxValue.
			// The codec is switched off between axes while the target keeps sending throughout.
			cmd = new CommandMeltafenMonReceiveContinuous(2947526575,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaX, CommandMeltafenMonReceiveContinuous.RxGains.Gain0);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.AntennaXAntTxValue = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			System.Threading.Thread.Sleep(100);
			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonReceiveContinuous(2947526575,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaY, CommandMeltafenMonReceiveContinuous.RxGains.Gain0);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.AntennaYAntTxValue = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			System.Threading.Thread.Sleep(100);
			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonReceiveContinuous(2947526575,
				CommandMeltafenMonReceiveContinuous.AntennaDirections.AntennaZ, CommandMeltafenMonReceiveContinuous.RxGains.Gain0);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EnvironmentMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.AntennaZAntTxValue = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			System.Threading.Thread.Sleep(100);
			// Normal operation ends the continuous send, and the supply goes back to Level_0E.
			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.Level_0E);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestFrequency()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			UInt32 freqValue;
			int retryCountBias = 0;

			// Puts the target into normal operation and then transmit mode, and routes the IF
			// source to the codec before counting, with 20 and 50 ms pauses.
			System.Threading.Thread.Sleep(20);
			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep(20);
			cmd = new CommandMeltafenMonTransmitMode(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonCodecSource(2947526575, CommandMeltafenMonCodecSource.CodecSources.IF);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep(50);

			// Each of up to five counts waits FrequencyMeasureTime first. The loop stops at the
			// first count within FrequencyValueMin..FrequencyValueMax; otherwise the fifth count
			// is kept.
			do
			{
				System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.FrequencyMeasureTime);

				cmd = new CommandMeltafenMonFrequencyCounter(2947526575);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				freqValue = ((CommandMeltafenMonFrequencyCounter)cmd).FreqCounted;
				retryCountBias++;
			} while (retryCountBias < 5 && (freqValue < functionTestResult.actualLimits.FrequencyValueMin || freqValue > functionTestResult.actualLimits.FrequencyValueMax));

			// Transmit mode ends before the value is stored, so if this command fails the step
			// returns without updating FrequencyValue.
			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			functionTestResult.FrequencyValue = freqValue;

			return Result.Success;
		}

		private Result TestDisplayPatternStart()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// BarryvoxB shows the checkerboard and every other model shows stripes. The pattern
			// stays until DisplayPatternStop sets the Idle screen.
			if (Target.Model == DeviceModel.BarryvoxB)
				cmd = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.CheckerboardPattern);
			else
				cmd = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.Stripes);

			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestDisplayPatternStop()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			cmd = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.Idle);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestBacklight()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;
			UInt16 currentValueMin, currentValueMax;
			int currentCountBias = 0;

			// Ambient light detection, send LED and display are switched off. This leaves the
			// backlight as the only one of these outputs that changes between the two readings.
			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Each round turns the backlight off, waits 500 ms and reads the current, then turns
			// it on, waits 500 ms and reads again. Both readings are converted as in TestCurrent.
			do
			{
				cmd = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				System.Threading.Thread.Sleep(500);


				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				currentValueMin = ((CommandMeltafenMonReadADC)cmd).AdcResult;
				currentValueMin = (System.UInt16)(currentValueMin * 2500 / 4096 / 11);


				cmd = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.On);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				System.Threading.Thread.Sleep(500);

				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				currentValueMax = ((CommandMeltafenMonReadADC)cmd).AdcResult;
				currentValueMax = (System.UInt16)(currentValueMax * 2500 / 4096 / 11);

				// The on-minus-off delta is computed in int, so an on reading below the off
				// reading gives a negative delta that fails the minimum. Example: off 60 and on 95
				// give 35, which ends the loop if 35 lies within BacklightDeltaValueMin..Max.
				// After five rounds the last pair is kept.
				currentCountBias++;

			} while (currentCountBias < 5 && (currentValueMax - currentValueMin < functionTestResult.actualLimits.BacklightDeltaValueMin ||
				currentValueMax - currentValueMin > functionTestResult.actualLimits.BacklightDeltaValueMax));

			functionTestResult.BacklightOffValue = currentValueMin;
			functionTestResult.BacklightOnValue = currentValueMax;

			// The backlight is left off at the end of the step.
			cmd = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestAmbientBright()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;
			UInt16 tempValueMin, tempValueMax;

			// turn off lights, bright environment
			cmd = new CommandMeltafenMonSetTesterLED(2947526575, 0, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
			// Both indicator LEDs at the constant address are turned off with one try each. They
			// stay off until AmbientDark turns them back on, so that step is meant to follow this
			// one.
			result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
			if (result != Result.Success)
				return result;
			cmd = new CommandMeltafenMonSetTesterLED(2947526575, 0, MeltafenMonProtocol.NBVMON_COMMAND.TC_RX_LED);
			result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonAmbientLightDetectorControl(2947526575, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Keeps the peak of 30 back-to-back AD_CON_TEMP1 readings from the constant address,
			// starting from 0; readings 100, 140, 120 keep 140. The result is stored as
			// LightSensorEnvironmentValue.
			tempValueMax = 0;
			for (int i = 0; i < 30; i++)
			{
				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.AD_CON_TEMP1);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				tempValueMax = Math.Max(tempValueMax, ((CommandMeltafenMonReadADC)cmd).AdcResult);
			}

			functionTestResult.LightSensorEnvironmentValue = tempValueMax;

			cmd = new CommandMeltafenMonAmbientLightDetectorControl(2947526575, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			//Ambient light detection during executing another commands like MeltafenMonReadADC doesn't work due to known issues.
			//Need to set light detections to off, before next command is processed.
			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// The same peak-of-30 reading, now from the target's own AD_CON_TEMP1 source. The
			// highest value goes into LightSensorFreeValue, and the target's light detection is
			// switched off afterwards.
			tempValueMin = 0;
			for (int i = 0; i < 30; i++)
			{
				cmd = new CommandMeltafenMonReadADC(Target.MacAddr, CommandMeltafenMonReadADC.AdcSources.AD_CON_TEMP1);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				tempValueMin = Math.Max(tempValueMin, ((CommandMeltafenMonReadADC)cmd).AdcResult);
			}

			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			functionTestResult.LightSensorFreeValue = tempValueMin;

			return Result.Success;
		}

		private Result TestAmbientDark()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;
			UInt16 tempValue;

			// Uses the same peak-of-30 reading on the target as the second half of AmbientBright,
			// with detection on during the reads and off after them, and stores the result as
			// LightSensorCoveredValue.
			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			tempValue = 0;
			for (int i = 0; i < 30; i++)
			{
				cmd = new CommandMeltafenMonReadADC(Target.MacAddr, CommandMeltafenMonReadADC.AdcSources.AD_CON_TEMP1);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				tempValue = Math.Max(tempValue, ((CommandMeltafenMonReadADC)cmd).AdcResult);
			}

			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			functionTestResult.LightSensorCoveredValue = tempValue;

			// Switches both indicator LEDs back on with single tries, undoing the off state left
			// by AmbientBright.
			cmd = new CommandMeltafenMonSetTesterLED(2947526575, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
			result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
			if (result != Result.Success)
				return result;
			cmd = new CommandMeltafenMonSetTesterLED(2947526575, 1, MeltafenMonProtocol.NBVMON_COMMAND.TC_RX_LED);
			result = ExecuteCommand(cmd, CommandTimeoutDefault, 1);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestSendLed()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;
			UInt16 currentValueMin, currentValueMax;
			int currentCountBias = 0;

			// Follows TestBacklight with the roles swapped: light detection, backlight and display
			// are off while the send LED is toggled. The delta is checked against
			// SenderLedDeltaValueMin..SenderLedDeltaValueMax.
			cmd = new CommandMeltafenMonAmbientLightDetectorControl(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSwitchLcdIllumination(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonDisplayTest(Target.MacAddr, CommandMeltafenMonDisplayTest.DisplayTestScreens.DisplaySwitchedOff);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			do
			{
				cmd = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				System.Threading.Thread.Sleep(500);

				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				currentValueMin = ((CommandMeltafenMonReadADC)cmd).AdcResult;
				currentValueMin = (System.UInt16)(currentValueMin * 2500 / 4096 / 11);

				cmd = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.On);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				System.Threading.Thread.Sleep(500);

				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				currentValueMax = ((CommandMeltafenMonReadADC)cmd).AdcResult;
				currentValueMax = (System.UInt16)(currentValueMax * 2500 / 4096 / 11);

				currentCountBias++;

			} while (currentCountBias < 5 && (currentValueMax - currentValueMin < functionTestResult.actualLimits.SenderLedDeltaValueMin ||
				currentValueMax - currentValueMin > functionTestResult.actualLimits.SenderLedDeltaValueMax));

			// After up to five rounds the last off/on pair is stored, and the send LED is left
			// off.
			functionTestResult.SenderLedOffValue = currentValueMin;
			functionTestResult.SenderLedOnValue = currentValueMax;

			cmd = new CommandMeltafenMonSwitchTxLed(Target.MacAddr, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestButtonLeft()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Three polling phases with no delay between reads: wait until ButtonUpPressed is
			// clear, then until it is set, then until it is clear again. A button held at the
			// start must first be released, and only a full press and release passes. Abort is
			// checked after every read.
			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (((CommandMeltafenMonReadPort)cmd).ButtonUpPressed);

			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (!((CommandMeltafenMonReadPort)cmd).ButtonUpPressed);

			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (((CommandMeltafenMonReadPort)cmd).ButtonUpPressed);

			// Only ever set to true here. Other outcomes return ErrorAbort or a command error
			// instead of recording false.
			functionTestResult.KeyBoardLeftValue = true;

			return Result.Success;
		}

		private Result TestButtonRight()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// The same three-phase press-and-release check as TestButtonLeft, on
			// ButtonDownPressed.
			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (((CommandMeltafenMonReadPort)cmd).ButtonDownPressed);

			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (!((CommandMeltafenMonReadPort)cmd).ButtonDownPressed);

			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (((CommandMeltafenMonReadPort)cmd).ButtonDownPressed);

			functionTestResult.KeyBoardRightValue = true;

			return Result.Success;
		}

		private Result TestButtonMark()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// ButtonCenter is checked here with the same three phases on ButtonMarkPressed.
			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (((CommandMeltafenMonReadPort)cmd).ButtonMarkPressed);

			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (!((CommandMeltafenMonReadPort)cmd).ButtonMarkPressed);

			do
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (abortTest) return Result.ErrorAbort;
			} while (((CommandMeltafenMonReadPort)cmd).ButtonMarkPressed);

			functionTestResult.KeyBoardMarkValue = true;

			return Result.Success;
		}

		private Result TestSwitchSearch()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Polls without delay until the search position is reported, then records it; the
			// value is always true at that point. Returns ErrorAbort if Abort comes first.
			while (!abortTest)
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (((CommandMeltafenMonReadPort)cmd).SwitchPositionSearch == true)
				{
					functionTestResult.KeyBoardSearchValue = ((CommandMeltafenMonReadPort)cmd).SwitchPositionSearch;
					return Result.Success;
				}
			}

			return Result.ErrorAbort;
		}

		private Result TestSwitchSend()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Polls until the send position is reported and records it, following
			// TestSwitchSearch.
			while (!abortTest)
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (((CommandMeltafenMonReadPort)cmd).SwitchPositionSend == true)
				{
					functionTestResult.KeyBoardSendValue = ((CommandMeltafenMonReadPort)cmd).SwitchPositionSend;
					return Result.Success;
				}
			}

			return Result.ErrorAbort;
		}

		private Result TestLoudspeaker()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			UInt16 soundValue;
			int soundCountBias = 0;

			// Normal operation and a 1 s pause come first. Then the codec is switched off, set to
			// the MIC source and switched on, followed by a SpeakerMeasureTime wait.
			cmd = new CommandMeltafenMonNormalOperation(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep(1000);


			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonCodecSource(2947526575, CommandMeltafenMonCodecSource.CodecSources.MIC);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep(50);
			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.On);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.SpeakerMeasureTime);

			// Each of up to five rounds reads a magnitude whose value is not kept, then plays one
			// test tone on the target at BVOL_4. It waits SpeakerMeasureTime and reads the peak.
			// The loop stops once the peak lies within SpeakerValueMin..SpeakerValueMax; otherwise
			// the fifth peak is kept.
			do
			{
				cmd = new CommandMeltafenMonReadMagnitude(2947526575);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				cmd = new CommandMeltafenMonMakeTone(Target.MacAddr,
				CommandMeltafenMonMakeTone.ToneTypes.BTYPE_TEST, CommandMeltafenMonMakeTone.ToneVolumes.BVOL_4, 1);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.SpeakerMeasureTime);

				cmd = new CommandMeltafenMonReadMagnitude(2947526575);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				soundValue = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;
				soundCountBias++;
			} while (soundCountBias < 5 &&
				(soundValue < functionTestResult.actualLimits.SpeakerValueMin || soundValue > functionTestResult.actualLimits.SpeakerValueMax));

			functionTestResult.SpeakerValue = soundValue;

			// After the tone, one more SpeakerMeasureTime wait and peak read give
			// SpeakerAmbientValue, and the codec is switched off.
			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.SpeakerMeasureTime);

			cmd = new CommandMeltafenMonReadMagnitude(2947526575);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			UInt16 amb = ((CommandMeltafenMonReadMagnitude)cmd).MaxMagnitude;

			functionTestResult.SpeakerAmbientValue = amb;

			cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// Pads the wait so SpeakerMeasureTime plus this sleep comes to 1000 ms. With 300 it
			// sleeps another 700; at 1000 or more nothing is added.
			if (functionTestResult.actualLimits.SpeakerMeasureTime < 1000)
				System.Threading.Thread.Sleep(1000 - (int)functionTestResult.actualLimits.SpeakerMeasureTime);


			return Result.Success;
		}

		private Result TestEarphonePlug()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Polls without delay until EarphonePluged is reported, or returns ErrorAbort if Abort
			// comes first.
			while (!abortTest)
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (((CommandMeltafenMonReadPort)cmd).EarphonePluged == true)
					return Result.Success;
			}

			return Result.ErrorAbort;
		}

		private Result TestEarphone()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;
			UInt16 earphoneValue;
			int earphoneCountBias = 0;

			System.Threading.Thread.Sleep(1000); // Allow Barryvox to response and detect the earphone

			do
			{
				// Each round pauses 500 ms, switches the codec off and on, plays one test tone on
				// the target and sets the codec source to HEADSET. It then waits
				// EarPhoneMeasureTime, reads Magnitude rather than MaxMagnitude, and switches the
				// codec off. There are up to five rounds, ending once the value lies within
				// EarPhoneValueMin..EarPhoneValueMax.
				System.Threading.Thread.Sleep(500);	//trying to avoid CommandMeltafenMonNormalOperation error
				cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				System.Threading.Thread.Sleep(50);
				cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.On);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				cmd = new CommandMeltafenMonMakeTone(Target.MacAddr,
				CommandMeltafenMonMakeTone.ToneTypes.BTYPE_TEST, CommandMeltafenMonMakeTone.ToneVolumes.BVOL_4, 1);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				cmd = new CommandMeltafenMonCodecSource(2947526575, CommandMeltafenMonCodecSource.CodecSources.HEADSET);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;

				System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.EarPhoneMeasureTime);

				cmd = new CommandMeltafenMonReadMagnitude(2947526575);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				earphoneValue = ((CommandMeltafenMonReadMagnitude)cmd).Magnitude;
				cmd = new CommandMeltafenMonCodecOn(2947526575, BeaconConfig.Switchs.Off);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				earphoneCountBias++;

			} while (earphoneCountBias < 5 &&
				(earphoneValue < functionTestResult.actualLimits.EarPhoneValueMin || earphoneValue > functionTestResult.actualLimits.EarPhoneValueMax));

			// The last round's reading is stored even if it is still out of range, and the step
			// returns Success.
			functionTestResult.EarPhoneValue = earphoneValue;

			return Result.Success;
		}

		private Result TestEarphoneUnplug()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Mirrors TestEarphonePlug and succeeds once EarphonePluged reads false.
			while (!abortTest)
			{
				cmd = new CommandMeltafenMonReadPort(Target.MacAddr);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (((CommandMeltafenMonReadPort)cmd).EarphonePluged == false)
					return Result.Success;
			}

			return Result.ErrorAbort;
		}

		private Result TestAcceleration()
		{
			Result result;
			System.UInt32 retryCountBias = 0;

			// A 500 ms pause comes before the first round, and each round starts with another 250
			// ms.
			System.Threading.Thread.Sleep(500);

			do
			{
				System.Threading.Thread.Sleep(250);
				// Reads the G-sensor at the target and then at the constant address, each with the
				// command's defaults. For every axis it stores the second value minus the first,
				// both taken as signed 16-bit numbers: accelerationX of -30 and then 120 gives an
				// X difference of 150.
				TaldaLia.Scheduling.Commands.CommandMeltafenMonTestGSensor cmdStart = new CommandMeltafenMonTestGSensor(Target.MacAddr);
				result = ExecuteCommand(cmdStart);
				if (result != Result.Success)
					return result;

				TaldaLia.Scheduling.Commands.CommandMeltafenMonTestGSensor cmdEnd = new CommandMeltafenMonTestGSensor(2947526575);
				result = ExecuteCommand(cmdEnd);
				if (result != Result.Success)
					return result;

				functionTestResult.AccelerationXdiffValue = (System.Int16)((short)cmdEnd.GSensorValue.accelerationX - (short)cmdStart.GSensorValue.accelerationX);
				functionTestResult.AccelerationYdiffValue = (System.Int16)((short)cmdEnd.GSensorValue.accelerationY - (short)cmdStart.GSensorValue.accelerationY);
				functionTestResult.AccelerationZdiffValue = (System.Int16)((short)cmdEnd.GSensorValue.accelerationZ - (short)cmdStart.GSensorValue.accelerationZ);

				// Up to five rounds; the loop ends once all three differences lie within their
				// Min..Max limits, otherwise the fifth round's values stay in the result.
				retryCountBias++;
			} while (retryCountBias < 5 &&
				(functionTestResult.AccelerationXdiffValue < functionTestResult.actualLimits.AccelerationXdiffValueMin
				|| functionTestResult.AccelerationXdiffValue > functionTestResult.actualLimits.AccelerationXdiffValueMax
				|| functionTestResult.AccelerationYdiffValue < functionTestResult.actualLimits.AccelerationYdiffValueMin
				|| functionTestResult.AccelerationYdiffValue > functionTestResult.actualLimits.AccelerationYdiffValueMax
				|| functionTestResult.AccelerationZdiffValue < functionTestResult.actualLimits.AccelerationZdiffValueMin
				|| functionTestResult.AccelerationZdiffValue > functionTestResult.actualLimits.AccelerationZdiffValueMax)
			);

			// Returns Success whether or not the limits were met; the stored differences carry the
			// outcome.
			return Result.Success;
		}

		private Result TestWlink()
		{
			Result result;
			bool test_ok = true;
			BeaconConfig.WLinkModes WLinkModeBeacon, WLinkModeTemp;

			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Only RegionEu and RegionUs are handled, and the step switches to the other one of
			// that pair. Any other reported mode ends it with ErrorResponse before anything is
			// changed.
			cmd = new CommandMeltafenMonGetWLinkMode(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			WLinkModeBeacon = ((CommandMeltafenMonGetWLinkMode)cmd).WLinkMode; ;
			if (WLinkModeBeacon == BeaconConfig.WLinkModes.RegionEu)
				WLinkModeTemp = BeaconConfig.WLinkModes.RegionUs;
			else if (WLinkModeBeacon == BeaconConfig.WLinkModes.RegionUs)
				WLinkModeTemp = BeaconConfig.WLinkModes.RegionEu;
			else
				return Result.ErrorResponse;

			// switch the beacon to the other wlink region
			cmd = new CommandMeltafenMonWLinkModeTemporary(Target.MacAddr, WLinkModeTemp);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			// Each switch is followed by WlinkSwitchTime. A failed version check only clears
			// test_ok and the sequence carries on, so both sides are still switched back to the
			// original region.
			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);

			// check if beacon still responds
			cmd = new CommandMeltafenMonVersion(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				test_ok = false;

			// switch the dongle to the other wlink region
			cmd = new CommandMeltafenMonWLinkModeTemporary(0, WLinkModeTemp);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);

			// check if changed successfully
			cmd = new CommandMeltafenMonVersion(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				test_ok = false;

			// switch the beacon back to its region
			cmd = new CommandMeltafenMonWLinkModeTemporary(Target.MacAddr, WLinkModeBeacon);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			// switch the dongle back to the region
			cmd = new CommandMeltafenMonWLinkModeTemporary(0, WLinkModeBeacon);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			System.Threading.Thread.Sleep((int)functionTestResult.actualLimits.WlinkSwitchTime);

			// check if changed back successfully
			cmd = new CommandMeltafenMonVersion(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				test_ok = false;

			// WLinkValue is true only if all three version checks answered. The step returns
			// Success either way.
			functionTestResult.WLinkValue = test_ok;

			return Result.Success;
		}

		private Result TestFinishPart1()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Sends test-mode enable to the target once more; FinishPart2 is the step that
			// disables it.
			cmd = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestRemoveDut()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Polls the current until it drops below adcDutOnAdapterLevel, then turns the supply
			// off. Returns ErrorAbort if Abort comes first.
			while (!abortTest)
			{
				cmd = new CommandMeltafenMonReadADC(2947526575, CommandMeltafenMonReadADC.AdcSources.HW_ADC_I_DUT);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
				if (result != Result.Success)
					return result;
				if (((CommandMeltafenMonReadADC)cmd).AdcResult < adcDutOnAdapterLevel)
				{
					// ok, switch dut power off
					cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
					result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
					if (result != Result.Success)
						return result;
					return Result.Success;
				}
			}

			return Result.ErrorAbort;
		}

		private Result TestStartup()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Keeps sending a permanent W-Link activation with one try until the target answers;
			// failures are not returned, only repeated. Once it answers, test mode is enabled with
			// the normal retries.
			while (!abortTest)
			{
				//for the table push start, so avoiding any log beep.
				cmd = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.ActivePermanent);
				result = ExecuteCommand(cmd, commandFunctionTestTimeout, 1);
				if (result == Result.Success)

				{
					cmd = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Enable);
					result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
					if (result != Result.Success)
						return result;
					return Result.Success;
				}
			}

			return Result.ErrorAbort;
		}

		private Result TestBattery()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// A single battery-level read, stored as a short in BatteriesValue, with no limit
			// check in this step.
			cmd = new CommandMeltafenMonBatteryLevel(Target.MacAddr);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;
			functionTestResult.BatteriesValue = (short)((CommandMeltafenMonBatteryLevel)cmd).BatteryLevel;

			return Result.Success;
		}

		private Result TestCompass()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			cmd = new CommandMeltafenMonGetCompassState(Target.MacAddr);
			result = ExecuteCommand(cmd);
			if (result != Result.Success)
				return result;
			functionTestResult.CompassValue =
				((CommandMeltafenMonGetCompassState)cmd).CompassState == BeaconInformation.CompassStates.CalibrationStateValid;

			return Result.Success;
		}

		private Result TestFinishPart2()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Disables test mode, then shows the registration dialog again only when TestSetup
			// found it enabled and hid it.
			cmd = new CommandMeltafenMonSetTestModeEnable(Target.MacAddr, CommandMeltafenMonSetTestModeEnable.EnableDisables.Disable);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			if (functionTestResult.RegistationDialogEnabled)
			{
				CommandMeltafenMonSetShowMenu cmdShowDialog =
					new CommandMeltafenMonSetShowMenu(Target.MacAddr, BeaconConfig.Menus.ShowDialogRegistration, true);
				result = ExecuteCommand(cmdShowDialog, CommandTimeoutDefault, 10);
				if (result != Result.Success)
					return result;
			}

			return Result.Success;
		}

		private Result TestCleanup()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Turns the supply off and then switches off only TC_TX_LED, using the normal retries
			// rather than the single tries of Init and AmbientDark.
			cmd = new CommandMeltafenMonDutVoltage(2947526575, CommandMeltafenMonDutVoltage.VoltageLevels.PowerOff);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			cmd = new CommandMeltafenMonSetTesterLED(2947526575, 0, MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED);
			result = ExecuteCommand(cmd, commandFunctionTestTimeout, commandFunctionTestRetry);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestUpdateServiceList()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Writes a service log entry on the target with the command's defaults. It carries
			// ActualServiceDateTime and the SelfTestValue stored by TestSelftest, and the two
			// zeros are passed as given.
			cmd = new CommandMeltafenMonAddServiceLog(Target.MacAddr, functionTestResult.ActualServiceDateTime,
				functionTestResult.SelfTestValue, 0, 0);
			result = ExecuteCommand(cmd);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestUpdateNextService()
		{
			Result result;
			TaldaLia.Scheduling.Commands.Command cmd = null;

			// Writes NextServiceDateTime from the result object to the target with the command's
			// default timeout and retries.
			cmd = new CommandMeltafenMonSetNextServiceDate(Target.MacAddr, functionTestResult.NextServiceDateTime);
			result = ExecuteCommand(cmd);
			if (result != Result.Success)
				return result;

			return Result.Success;
		}

		private Result TestSwitchOff()
		{
			TaldaLia.Scheduling.Commands.Command cmd = null;
			// Sends an 8-minute W-Link activation with one try until it times out. Only
			// ErrorTimeout counts as the target being switched off; a reply or any other error
			// just repeats the send.
			while (!abortTest)
			{
				cmd = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.Active8Min);
				if (ExecuteCommand(cmd, commandFunctionTestTimeout, 1) == Result.ErrorTimeout)
				{
					functionTestResult.SwitchoffValue = true;
					return Result.Success; ;
				}
			}
			return Result.ErrorAbort;
		}

		private bool CheckVersion(int major, int minor)
		{
			try
			{
				return Target.Information.SwVersion.Check(major, minor);
			}
			catch (Exception)
			{
				// Ignore and return false
			}
			return false;
		}
	}
}

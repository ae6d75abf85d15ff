/*
 * Drives a beacon function test as a step-by-step dialog: each TestSteps value shows its own
 * prompt, picture and controls, and most steps start one part of a test task through
 * MeltafenControl.BeaconFunctionTestStart. Progress comes from two places: the button handlers,
 * for steps that wait on the user, and OnTaskCompletedHandler, for steps that wait on a finished
 * task part. Both take their default next step from CalculateNextStep and then call
 * PerformNextStep. The shared state is testStep plus the BeaconFunctionTestResult, which steps
 * fill in and later handlers read to branch, retry or skip. Events are subscribed in the
 * constructor and removed on closing, which also aborts the running part and starts the Cleanup
 * part.
 */
namespace TaldaLia.UserInterface {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using CsvHelper;
    using MultiLang;
    using TaldaLia.Auxiliary;
    using TaldaLia.Control;
    using TaldaLia.Device;
    using TaldaLia.Scheduling;
    using TaldaLia.Scheduling.Tasks;

    /// <summary>
    /// Presents test steps to the user
    /// </summary>
    public partial class FunctionTestStepForm : Form {
        /// <summary>
        /// Test state
        /// </summary>
        public enum TestSteps {
            // Note keep the order of entries: Later code relies on the introduced order
            Idle,
            /// <summary>
            /// First step actually run, from the timer tick; it starts the Init part and marks the
            /// overall result Running, which the Closing handler later checks.
            /// </summary>
            InitSystem,
            /// <summary>
            /// Waits for Continue with no task part running; buttonContinue_Click then copies the
            /// five Good radio buttons into the visual results.
            /// </summary>
            VisualCheck,
            /// <summary>
            /// When its DutOnAdapter part completes without BeaconOnAdapter set, the form closes
            /// with the result still Running, so the Closing handler shows
            /// FunctionTestImpossibleForm.
            /// </summary>
            PlugBatteryAdaper,
            DetectDeviceOnAdapter,
            CheckSwitchPosition1,
            CheckSwitchPosition2,
            /// <summary>
            /// Reached from the completion path only when CheckSwitchPosition2 finishes with no
            /// ActualBeacon, because CalculateNextStep from CheckSwitchPosition2 yields this value;
            /// it then waits for a row to be picked and Continue pressed.
            /// </summary>
            SelectDevice,
            ReadInformation,
            ReadConfiguration,
            SetupBeacon,
            SelfTest,
            Current,
            MinVoltage,
            MaxVoltage,
            /// <summary>
            /// Environment1 and Environment2 both run the Environment part; a failed result stops
            /// the sequence and offers Retry, and a retry at Environment2 goes back to Environment1
            /// so Antenna and Frequency run again.
            /// </summary>
            Environment1,
            Antenna,
            Frequency,
            Environment2,
            /// <summary>
            /// DisplayPatternStart and DisplayPatternStop start task parts around DisplayPattern,
            /// which only waits for the Yes/No answer and Continue.
            /// </summary>
            DisplayPatternStart,
            DisplayPattern,
            DisplayPatternStop,
            DisplayBacklight,
            /// <summary>
            /// FreeLightSensor and CoverLightSensor offer Retry and Skip when their check flag is
            /// false; Skip records LightSensor as Failed and moves on by enum order.
            /// </summary>
            FreeLightSensor,
            CoverLightSensorPrepare,
            CoverLightSensor,
            SenderLed,
            /// <summary>
            /// From PressUpKey to SwitchToSend each step waits for the user to act on the device
            /// and shows Skip; CalculateNextStep skips PressUpKey and PressDownKey for
            /// DeviceModel.PrilanoB.
            /// </summary>
            PressUpKey,
            PressDownKey,
            SwitchToSearch,
            PressCenterKey,
            SwitchToSend,
            Speaker,
            /// <summary>
            /// CalculateNextStep skips PlugEarPhone, EarPhonePlugged, UnplugEarPhone, Acceleration,
            /// CheckBatteries and Compass on every pass.
            /// </summary>
            PlugEarPhone,
            EarPhonePlugged,
            UnplugEarPhone,
            Acceleration,
            /// <summary>
            /// Finish1 and Finish2 only start the FinishPart1 and FinishPart2 parts and set no
            /// prompt, so the previous step's text stays on screen.
            /// </summary>
            Finish1,
            UnplugBatteryAdaper,
            PlugBatteries,
            CheckBatteries,
            Compass,
            Finish2,
            /// <summary>
            /// Shown only when no test failed, the dongle licence allows changing the service date
            /// and the beacon is not the golden device; choosing None jumps straight to SwitchOff.
            /// </summary>
            AskUpdateNextService,
            UpdateServiceList,
            UpdateNextService,
            SwitchOff,
            /// <summary>
            /// Last value: CalculateNextStep never goes past it, and PerformNextStep(Finished)
            /// writes the CSV report when licensed and closes the form.
            /// </summary>
            Finished
        }

        /// <summary>
        /// These delegate types let the beacon list handlers re-post themselves with BeginInvoke,
        /// so an event raised off the UI thread is replayed on it with the same beacon argument.
        /// </summary>
        private delegate void OnAddHandlerInvoker(Beacon addedBeacon);

        private delegate void OnModifyHandlerInvoker(Beacon modifiedBeacon);

        private delegate void OnRemoveHandlerInvoker(Beacon removedBeacon);

        /// <summary>
        /// Source of the active beacon list, the dongle settings and the task completion event;
        /// every test part is started through it.
        /// </summary>
        private MeltafenControl meltafenControl;
        /// <summary>
        /// Result record shared with the task parts: steps write Running or final values into it,
        /// and the completion handler reads its flags to choose the next step.
        /// </summary>
        private BeaconFunctionTestResult beaconFunctionTestResult;
        /// <summary>
        /// When true, ReadInformation ends the test for any beacon whose serial number differs from
        /// the dongle's golden device serial.
        /// </summary>
        private bool goldenDeviceNeeded;

        /// <summary>
        /// The handlers are kept in fields so that the very same delegate instances can be removed
        /// from ActiveBeaconList at SelectDevice and again in the Closing handler.
        /// </summary>
        private Device.BeaconList.AddDelegate beaconListAddDelegate;
        private Device.BeaconList.RemoveDelegate beaconListRemoveDelegate;
        private Device.BeaconList.ModifyDelegate beaconListModifyDelegate;
        /// <summary>
        /// Kept for the same reason as the list delegates; it is removed only in the Closing
        /// handler, so task completions are handled for the whole life of the form.
        /// </summary>
        private EventHandler<TaskCompletedEventArgs> taskCompletedDelegate;

        /// <summary>
        /// Current step; PerformNextStep sets it first, and every button and completion handler
        /// reads it to decide what an event means.
        /// </summary>
        private TestSteps testStep;

        /// <summary>
        /// Constructor
        /// </summary>
        public FunctionTestStepForm(MeltafenControl actMeltafenControl, BeaconFunctionTestResult actBeaconFunctionTestResult, bool goldenDeviceNeeded) {
            // Must run first, since every control used below is created there.
            this.InitializeComponent();

            this.meltafenControl = actMeltafenControl;
            this.beaconFunctionTestResult = actBeaconFunctionTestResult;
            this.goldenDeviceNeeded = goldenDeviceNeeded;

            // Fills the list with beacons already known before any events arrive. Each row is MAC,
            // serial and inventory number separated by spaces, the same text OnAddHandler and
            // OnModifyHandler build; OnRemoveHandler finds rows by the MAC substring.
            foreach (Beacon beacon in this.meltafenControl.ActiveBeaconList) {
                string beaconInfo = beacon.MacAddrString + " " + beacon.Information.SerialNumber +
                                    " " + beacon.Information.InventoryNumber;
                this.listViewBeacons.Items.Add(beaconInfo);
            }
            this.beaconListAddDelegate = this.OnAddHandler;
            this.meltafenControl.ActiveBeaconList.AddEvent += this.beaconListAddDelegate;
            this.beaconListRemoveDelegate = this.OnRemoveHandler;
            this.meltafenControl.ActiveBeaconList.RemoveEvent += this.beaconListRemoveDelegate;
            this.beaconListModifyDelegate = this.OnModifyHandler;
            this.meltafenControl.ActiveBeaconList.ModifyEvent += this.beaconListModifyDelegate;
            this.taskCompletedDelegate = this.OnTaskCompletedHandler;
            this.meltafenControl.TaskCompletedEvent += this.taskCompletedDelegate;

            // Same hidden start state that PerformNextStep sets for every step, with the Idle
            // picture from the Unknown-model set.
            this.radioButtonYes.Visible = false;
            this.radioButtonNo.Visible = false;
            this.radioButtonNextServiceAuto.Visible = false;
            this.radioButtonNextServiceManual.Visible = false;
            this.radioButtonNextServiceNone.Visible = false;
            this.buttonContinue.Visible = false;
            this.buttonSkip.Visible = false;
            this.buttonRetry.Visible = false;
            this.pictureBoxInfo.Image = GetImage(TestSteps.Idle, DeviceModel.Unknown);
            this.pictureBoxInfo.Visible = true;
            this.listViewBeacons.Visible = false;
            this.labelDeviceNotInList.Visible = false;
            this.dateTimePickerNextService.Visible = false;
            // The first step runs from the timer's Tick rather than here, so InitSystem starts
            // only after the constructor has returned and the message loop is running.
            this.timerStartTest.Enabled = true;
            this.timerStartTest.Start();
        }

        private void timerStartTest_Tick(object sender, EventArgs e) {
            // Stopped before stepping so the timer fires only once; PerformNextStep() then moves
            // from Idle to InitSystem by enum order.
            this.timerStartTest.Stop();
            this.timerStartTest.Enabled = false;
            this.PerformNextStep();
        }

        private void FunctionTestStepForm_Closing(object sender, CancelEventArgs e) {
            // Searching is turned off on every close, whatever step the form was in.
            this.meltafenControl.Search = false;
            // Only a result still marked Running counts as an interrupted run. Every error path in
            // OnTaskCompletedHandler sets Aborted before calling Close and so skips this block,
            // while PlugBatteryAdaper finishing without BeaconOnAdapter closes with Running still
            // set.
            if (this.beaconFunctionTestResult.TestOverAllResult == BeaconFunctionTestResult.TestResults.Running) {
                // At the adapter and device-selection steps, closing shows
                // FunctionTestImpossibleForm and gives the result a file name before it is marked
                // Aborted; at other steps it is only marked Aborted.
                if (this.testStep == TestSteps.PlugBatteryAdaper || this.testStep == TestSteps.SelectDevice) {
                    FunctionTestImpossibleForm ftif = new FunctionTestImpossibleForm(beaconFunctionTestResult);
                    ftif.ShowDialog();
                    this.beaconFunctionTestResult.SetFileName();
                }
                this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
            }
            // Events are detached before the abort and cleanup, so no later list change or task
            // completion, including that of the Cleanup part, reaches this form.
            this.meltafenControl.TaskCompletedEvent -= this.taskCompletedDelegate;
            this.meltafenControl.ActiveBeaconList.AddEvent -= this.beaconListAddDelegate;
            this.meltafenControl.ActiveBeaconList.RemoveEvent -= this.beaconListRemoveDelegate;
            this.meltafenControl.ActiveBeaconList.ModifyEvent -= this.beaconListModifyDelegate;
            // The order of the calls is crucial! First send abort, then perform cleanup!
            this.meltafenControl.BeaconFunctionTestAbort();
            // Cleanup runs without a beacon or result object, after the abort sent on the line
            // above.
            this.meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTest.Parts.Cleanup, null);
        }

        /////////////// Buttons ///////////////////

        private void buttonContinue_Click(object sender, EventArgs e) {
            // The default next step is computed before the switch; a case may replace it, or set
            // it to null to stay on the current step, and steps without a case simply advance,
            // e.g. CoverLightSensorPrepare to CoverLightSensor.
            TestSteps? step = this.CalculateNextStep(this.testStep);

            switch (this.testStep) {
                case TestSteps.VisualCheck: {
                        // Each panel's Good radio button is converted with BoolToTestResult into
                        // one of the five visual results that VisualCheck set to Running; every
                        // Good button is checked in InitializeComponent.
                        this.beaconFunctionTestResult.VisualMainSwitch = BeaconFunctionTestResult.BoolToTestResult(this.radioButtonGeneralGood.Checked);
                        this.beaconFunctionTestResult.VisualDisplay = BeaconFunctionTestResult.BoolToTestResult(this.radioButtonSoiledGood.Checked);
                        this.beaconFunctionTestResult.VisualHousing = BeaconFunctionTestResult.BoolToTestResult(this.radioButtonDisplayGood.Checked);
                        this.beaconFunctionTestResult.VisualBatteryCase = BeaconFunctionTestResult.BoolToTestResult(this.radioButtonBatteriesGood.Checked);
                        this.beaconFunctionTestResult.VisualBatteryContacts = BeaconFunctionTestResult.BoolToTestResult(this.radioButtonIllustrationGood.Checked);
                        break;
                    }
                case TestSteps.SelectDevice: {
                        // The list is single-select, so the count is 0 or 1; with 0 an error is
                        // shown and the form stays on SelectDevice.
                        if (this.listViewBeacons.SelectedItems.Count != 1) {
                            MessageBox.Show(ml.ml_string(206, "No device selected. Please select the device to be tested."),
                                ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            step = null;
                        } else {
                            // Searching stops and the list events are detached so the rows can no
                            // longer change while the selected row is mapped back to a beacon.
                            this.meltafenControl.Search = false;
                            this.meltafenControl.ActiveBeaconList.AddEvent -= this.beaconListAddDelegate;
                            this.meltafenControl.ActiveBeaconList.RemoveEvent -= this.beaconListRemoveDelegate;
                            this.meltafenControl.ActiveBeaconList.ModifyEvent -= this.beaconListModifyDelegate;
                            // The row index is used as an index into ActiveBeaconList, so this
                            // relies on list rows and list entries being in the same order; the
                            // entry's MacAddr is then looked up with Search to get the beacon
                            // passed to SetBeacon.
                            this.beaconFunctionTestResult.SetBeacon(this.meltafenControl.ActiveBeaconList.Search(
                                this.meltafenControl.ActiveBeaconList[this.listViewBeacons.SelectedIndices[0]].MacAddr));
                        }
                        break;
                    }
                case TestSteps.DisplayPattern: {
                        // Yes is checked when DisplayPattern starts, so pressing Continue without
                        // a change records Passed.
                        this.beaconFunctionTestResult.DisplayPattern = this.radioButtonYes.Checked
                                ? BeaconFunctionTestResult.TestResults.Passed
                                : BeaconFunctionTestResult.TestResults.Failed;
                        break;
                    }
                case TestSteps.AskUpdateNextService: {
                        // Manual keeps the picker date and stores it with DateToFixedString so the
                        // next run preselects it; Auto adds DeviceServiceInterval months to
                        // ActualServiceDateTime, e.g. an interval of 12 gives the same day one
                        // year later. The stored option is what AskUpdateNextService preselects
                        // next time.
                        if (this.radioButtonNextServiceManual.Checked) {
                            this.beaconFunctionTestResult.NextServiceDateTime = this.dateTimePickerNextService.Value;
                            Setup.Configuration.SetString("/Configuration/Test/NextService/Date",
                                DateTimeHelper
                                    .DateToFixedString(this.beaconFunctionTestResult.NextServiceDateTime));
                            Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "manual");
                        } else if (this.radioButtonNextServiceAuto.Checked) {
                            this.beaconFunctionTestResult.NextServiceDateTime = this.beaconFunctionTestResult.ActualServiceDateTime.AddMonths(this.beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
                            Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "auto");
                        } else {
                            // None leaves NextServiceDateTime unchanged and jumps to SwitchOff,
                            // bypassing UpdateServiceList and UpdateNextService.
                            step = TestSteps.SwitchOff;
                            Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "none");
                        }
                        break;
                    }
            }

            // A null step leaves the form on the same screen waiting for another press, e.g. after
            // the no-selection error.
            if (step.HasValue) {
                this.PerformNextStep(step.Value);
            }
        }

        private void buttonRetry_Click(object sender, EventArgs e) {
            // Retry reruns the current step by default, which covers Environment1, FreeLightSensor
            // and CoverLightSensor.
            TestSteps step = this.testStep;
            switch (this.testStep) {
                case TestSteps.Environment2: {
                        // At Environment2 the antenna and frequency results are cleared to None
                        // and the sequence restarts at Environment1, so Environment1, Antenna,
                        // Frequency and Environment2 all run again.
                        this.beaconFunctionTestResult.Antenna = BeaconFunctionTestResult.TestResults.None;
                        this.beaconFunctionTestResult.Frequency = BeaconFunctionTestResult.TestResults.None;
                        step = TestSteps.Environment1;
                        break;
                    }
                case TestSteps.CheckBatteries: {
                        // A battery retry returns to PlugBatteries so the Startup part runs again
                        // before the battery check.
                        step = TestSteps.PlugBatteries;
                        break;
                    }
            }
            this.PerformNextStep(step);
        }

        private void buttonSkip_Click(object sender, EventArgs e) {
            // Skip has two forms: the light sensor steps advance directly, while the device
            // interaction steps write a failed value and abort the running part. Any completion
            // with ErrorAbort is handled by OnTaskCompletedHandler like SUCCESS, so the sequence
            // moves on from there; in other steps Skip does nothing.
            switch (this.testStep) {
                case TestSteps.FreeLightSensor:
                case TestSteps.CoverLightSensor: {
                        // PerformNextStep() advances by enum order without CalculateNextStep's
                        // rules: FreeLightSensor goes to CoverLightSensorPrepare and
                        // CoverLightSensor to SenderLed.
                        this.beaconFunctionTestResult.LightSensor = BeaconFunctionTestResult.TestResults.Failed;
                        this.PerformNextStep();
                        break;
                    }
                case TestSteps.PressUpKey: {
                        // The keyboard values are plain booleans; Skip writes false for the key of
                        // the current step before aborting.
                        this.beaconFunctionTestResult.KeyBoardLeftValue = false;
                        this.meltafenControl.BeaconFunctionTestAbort();
                        break;
                    }
                case TestSteps.PressDownKey: {
                        this.beaconFunctionTestResult.KeyBoardRightValue = false;
                        this.meltafenControl.BeaconFunctionTestAbort();
                        break;
                    }
                case TestSteps.PressCenterKey: {
                        this.beaconFunctionTestResult.KeyBoardMarkValue = false;
                        this.meltafenControl.BeaconFunctionTestAbort();
                        break;
                    }
                case TestSteps.SwitchToSearch: {
                        this.beaconFunctionTestResult.KeyBoardSearchValue = false;
                        this.meltafenControl.BeaconFunctionTestAbort();
                        break;
                    }
                case TestSteps.SwitchToSend: {
                        this.beaconFunctionTestResult.KeyBoardSendValue = false;
                        this.meltafenControl.BeaconFunctionTestAbort();
                        break;
                    }
                // Skipping either earphone step records EarPhone as Failed.
                case TestSteps.PlugEarPhone:
                case TestSteps.UnplugEarPhone: {
                        this.beaconFunctionTestResult.EarPhone = BeaconFunctionTestResult.TestResults.Failed;
                        this.meltafenControl.BeaconFunctionTestAbort();
                        break;
                    }
                // Skipping SwitchOff records Switchoff as Failed before the part is aborted.
                case TestSteps.SwitchOff: {
                        this.beaconFunctionTestResult.Switchoff = BeaconFunctionTestResult.TestResults.Failed;
                        this.meltafenControl.BeaconFunctionTestAbort();
                        break;
                    }
            }
        }

        private void labelDeviceNotInList_Click(object sender, EventArgs e) {
            // The link is visible only at SelectDevice, where the result is Running, so closing
            // here makes the Closing handler show FunctionTestImpossibleForm.
            this.Close();
        }

        /////////////// Internals ///////////////////

        private void PerformNextStep() {
            // Advances to the next enum value with no skip rules; it is used from the timer tick
            // (Idle to InitSystem) and from the light sensor Skip. Called at Finished, it would
            // pass a value beyond the enum, which PerformNextStep(TestSteps) rejects in its
            // default case.
            this.PerformNextStep((TestSteps)(this.testStep + 1));
        }

        // Picture management
        private static Image GetImage(TestSteps testSteps, DeviceModel model) {
            // Pictures are embedded resources of this assembly; their names are the assembly name
            // plus ".Resources" and a suffix chosen by GetImageResourceName.
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Example: for an assembly named TaldaLia, step DisplayPattern and model
            // PrilanoB, the name is "TaldaLia.Resources.BARRY.LCD.jpg".
            string resRoot = assembly.GetName().Name + ".Resources";
            string resName = GetImageResourceName(resRoot, testSteps, model);
            // A missing resource gives a null stream, and data that is not a valid image raises
            // ArgumentException; both end with a null image, which the PictureBox shows as empty.
            Stream resStream = assembly.GetManifestResourceStream(resName);
            if (resStream != null) {
                try {
                    // The stream is left open, since Image.FromStream needs its stream for as long
                    // as the image is in use.
                    return Image.FromStream(resStream);
                } catch (ArgumentException) {
                    // Ignore, just return null
                }
            }
            return null;
        }

        private static string GetImageResourceName(string resourcesRoot, TestSteps step, DeviceModel model) {
            // Three picture sets are chosen by model: one for DeviceModel.Unknown, one for
            // DeviceModel.PrilanoB and one for every other model. Within a set, a step without a
            // case gets the set's default picture.
            if (model == DeviceModel.Unknown) {
                // With no beacon known, only three pictures are used: the visual check picture for
                // the first three steps, the insert picture for PlugBatteryAdaper, and the default
                // for all later steps.
                switch (step) {
                    case TestSteps.Idle:
                    case TestSteps.InitSystem:
                    case TestSteps.VisualCheck:
                        return resourcesRoot + ".UNKNOWN.OptischeKontrolle.jpg";
                    case TestSteps.PlugBatteryAdaper:
                        return resourcesRoot + ".UNKNOWN.Einlegen.jpg";
                    default:
                        return resourcesRoot + ".UNKNOWN.Ruheposition.jpg";
                }
            }
            if (model == DeviceModel.PrilanoB) {
                // This set has no case for PressUpKey, PlugEarPhone, UnplugEarPhone or Compass, so
                // those steps get the default picture.
                switch (step) {
                    case TestSteps.Idle:
                    case TestSteps.InitSystem:
                    case TestSteps.VisualCheck:
                        return resourcesRoot + ".BARRY.OptischeKontrolle.jpg";
                    case TestSteps.PlugBatteryAdaper:
                        return resourcesRoot + ".BARRY.Einlegen.jpg";
                    case TestSteps.DisplayPattern:
                        return resourcesRoot + ".BARRY.LCD.jpg";
                    case TestSteps.CoverLightSensorPrepare:
                    case TestSteps.CoverLightSensor:
                        return resourcesRoot + ".BARRY.Abgedeckt.jpg";
                    case TestSteps.PressDownKey:
                        return resourcesRoot + ".BARRY.RechteTaste.jpg";
                    case TestSteps.PressCenterKey:
                        return resourcesRoot + ".BARRY.TasteMark.jpg";
                    case TestSteps.SwitchToSearch:
                        return resourcesRoot + ".BARRY.AufSearch.jpg";
                    case TestSteps.SwitchToSend:
                        return resourcesRoot + ".BARRY.AufSend.jpg";
                    case TestSteps.UnplugBatteryAdaper:
                        return resourcesRoot + ".BARRY.Entfernen.jpg";
                    case TestSteps.PlugBatteries:
                        return resourcesRoot + ".BARRY.BatterienEinlegen.jpg";
                    case TestSteps.CheckBatteries:
                        return resourcesRoot + ".BARRY.OptischeKontrolle.jpg";
                    case TestSteps.Finish2:
                    case TestSteps.UpdateServiceList:
                    case TestSteps.UpdateNextService:
                        return resourcesRoot + ".BARRY.OptischeKontrolle.jpg";
                    case TestSteps.SwitchOff:
                        return resourcesRoot + ".BARRY.Ausschalten.jpg";
                    default:
                        return resourcesRoot + ".BARRY.Ruheposition.jpg";
                }
            }
            // Every model other than Unknown and PrilanoB uses the BARRYS picture set.
            switch (step) {
                // Example: for a root of "X.Resources" at step PressUpKey with a model other than
                // the two above, the name is "X.Resources.BARRYS.TasteOben.jpg".
                case TestSteps.Idle:
                case TestSteps.InitSystem:
                case TestSteps.VisualCheck:
                    return resourcesRoot + ".BARRYS.OptischeKontrolle.jpg";
                case TestSteps.PlugBatteryAdaper:
                    return resourcesRoot + ".BARRYS.Einlegen.jpg";
                case TestSteps.DisplayPattern:
                    return resourcesRoot + ".BARRYS.LCD.jpg";
                case TestSteps.CoverLightSensorPrepare:
                case TestSteps.CoverLightSensor:
                    return resourcesRoot + ".BARRYS.Abgedeckt.jpg";
                case TestSteps.PressUpKey:
                    return resourcesRoot + ".BARRYS.TasteOben.jpg";
                case TestSteps.PressDownKey:
                    return resourcesRoot + ".BARRYS.TasteUnten.jpg";
                case TestSteps.PressCenterKey:
                    return resourcesRoot + ".BARRYS.TasteMark.jpg";
                case TestSteps.SwitchToSearch:
                    return resourcesRoot + ".BARRYS.AufSearch.jpg";
                case TestSteps.SwitchToSend:
                    return resourcesRoot + ".BARRYS.AufSend.jpg";
                case TestSteps.PlugEarPhone:
                    return resourcesRoot + ".BARRYS.OhrhoererAnschliessen.jpg";
                case TestSteps.UnplugEarPhone:
                    return resourcesRoot + ".BARRYS.OhrhoererEntfernen.jpg";
                case TestSteps.UnplugBatteryAdaper:
                    return resourcesRoot + ".BARRYS.Entfernen.jpg";
                case TestSteps.PlugBatteries:
                    return resourcesRoot + ".BARRYS.BatterienEinlegen.jpg";
                case TestSteps.CheckBatteries:
                    return resourcesRoot + ".BARRYS.OptischeKontrolle.jpg";
                case TestSteps.Compass:
                    return resourcesRoot + ".BARRYS.Rotieren.jpg";
                case TestSteps.Finish2:
                case TestSteps.UpdateServiceList:
                case TestSteps.UpdateNextService:
                    return resourcesRoot + ".BARRYS.OptischeKontrolle.jpg";
                case TestSteps.SwitchOff:
                    return resourcesRoot + ".BARRYS.Ausschalten.jpg";
                default:
                    return resourcesRoot + ".BARRYS.Ruheposition.jpg";
            }
        }

        // Main step sequencing
        private void PerformNextStep(TestSteps step) {
            // testStep is updated first; GetImage below and every later button or completion event
            // read it.
            this.testStep = step;

            // Determine device model for picture choice
            DeviceModel model;
            // The model only chooses the picture: a missing beacon, or any exception while reading
            // Model, falls back to DeviceModel.Unknown, so steps before a beacon is known use the
            // Unknown set.
            try {
                if (null == this.beaconFunctionTestResult.ActualBeacon) {
                    model = DeviceModel.Unknown;                    
                } else {
                    model = this.beaconFunctionTestResult.ActualBeacon.Model;
                }
            } catch (Exception) {
                model = DeviceModel.Unknown;
            }

            // Every step starts from the same hidden state and then shows only its own controls;
            // panelVisualCheck is not part of this reset and is hidden explicitly by the two steps
            // after VisualCheck.
            this.radioButtonYes.Visible = false;
            this.radioButtonNo.Visible = false;
            this.radioButtonNextServiceAuto.Visible = false;
            this.radioButtonNextServiceManual.Visible = false;
            this.radioButtonNextServiceNone.Visible = false;
            this.buttonContinue.Visible = false;
            this.buttonSkip.Visible = false;
            this.buttonRetry.Visible = false;
            this.pictureBoxInfo.Image = GetImage(this.testStep, model);
            this.pictureBoxInfo.Visible = true;
            this.listViewBeacons.Visible = false;
            this.labelDeviceNotInList.Visible = false;
            this.dateTimePickerNextService.Visible = false;

            switch (this.testStep) {
                case TestSteps.Idle: {
                        this.labelStepInfo.Text = "";
                        break;
                    }
                case TestSteps.InitSystem: {
                        this.labelStepInfo.Text = ml.ml_string(304, "Test system is being prepared.");
                        // The Init part is started before the overall result becomes Running; from
                        // here on, closing the form counts as an interrupted run.
                        this.meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTest.Parts.Init, this.beaconFunctionTestResult);
                        this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Running;
                        break;
                    }
                case TestSteps.VisualCheck: {
                        this.panelVisualCheck.Visible = true;
                        this.buttonContinue.Visible = true;
                        this.buttonContinue.Enabled = true;
                        this.buttonContinue.Focus();
                        this.labelStepInfo.Text = ml.ml_string(207, "Are the following parts not damaged and mechanically functional?");
                        // The visual results stay Running until Continue copies the radio buttons
                        // into them.
                        this.beaconFunctionTestResult.VisualMainSwitch = BeaconFunctionTestResult.TestResults.Running;
                        this.beaconFunctionTestResult.VisualDisplay = BeaconFunctionTestResult.TestResults.Running;
                        this.beaconFunctionTestResult.VisualHousing = BeaconFunctionTestResult.TestResults.Running;
                        this.beaconFunctionTestResult.VisualBatteryCase = BeaconFunctionTestResult.TestResults.Running;
                        this.beaconFunctionTestResult.VisualBatteryContacts = BeaconFunctionTestResult.TestResults.Running;
                        break;
                    }
                case TestSteps.PlugBatteryAdaper: {
                        this.panelVisualCheck.Visible = false;
                        this.buttonContinue.Focus();
                        this.labelStepInfo.Text = ml.ml_string(213,
                            "Please insert the device into the test adapter as shown. Switch the device to SEND.");
                        // No beacon is passed yet; when this part completes, the handler checks
                        // BeaconOnAdapter and closes the form if it is false.
                        this.meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTest.Parts.DutOnAdapter, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.DetectDeviceOnAdapter: {
                        // These three results stay Running until ReadInformation sets them to
                        // Passed together with WLink.
                        this.beaconFunctionTestResult.DeviceStartup = BeaconFunctionTestResult.TestResults.Running;
                        this.beaconFunctionTestResult.Firmware = BeaconFunctionTestResult.TestResults.Running;
                        this.beaconFunctionTestResult.WlinkVisible = BeaconFunctionTestResult.TestResults.Running;
                        this.panelVisualCheck.Visible = false;
                        this.buttonContinue.Focus();
                        this.labelStepInfo.Text = ml.ml_string(690, "Start communication with device.");
                        this.meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTest.Parts.DetectDut, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.CheckSwitchPosition1: {
                        // Completion branches three ways: RxSwitch set goes to
                        // CheckSwitchPosition2; otherwise a known ActualBeacon goes to
                        // ReadInformation; otherwise CheckSwitchPosition2 follows by order. An
                        // Exception result from this part shows a W-Link warning instead of the
                        // general error.
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.CheckSwitchPosition1, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.CheckSwitchPosition2: {
                        this.buttonSkip.Visible = false;
                        this.labelStepInfo.Text = ml.ml_string(227, "Please switch the device to SEND.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.CheckSwitchPosition2, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.SelectDevice: {
                        // Continue is shown but disabled; OnAddHandler enables it once a beacon
                        // row is added.
                        this.buttonContinue.Visible = true;
                        this.buttonContinue.Enabled = false;
                        this.pictureBoxInfo.Visible = false;
                        this.listViewBeacons.Visible = true;
                        this.labelDeviceNotInList.Visible = true;
                        this.listViewBeacons.Select();
                        this.labelStepInfo.Text = ml.ml_string(214,
                             "Please select the device to be tested form the adjacent list. \n\nIn case the device is not listed, check if the W-Link is turned on and set to the correct regional setting:\n\nEurope: Region A\nUS, CA, NZ: Region B");
                        // The active list is cleared and searching turned on, so beacons found
                        // from now on fill the list through OnAddHandler; completion of the
                        // PowerUp part leaves the form here until Continue.
                        this.meltafenControl.ActiveBeaconList.Clear();
                        this.meltafenControl.Search = true;
                        this.meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTest.Parts.PowerUp, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.ReadInformation: {
                        // These results are set to Passed on entering ReadInformation, without a
                        // check of their own.
                        this.beaconFunctionTestResult.DeviceStartup = BeaconFunctionTestResult.TestResults.Passed;
                        this.beaconFunctionTestResult.Firmware = BeaconFunctionTestResult.TestResults.Passed;
                        this.beaconFunctionTestResult.WlinkVisible = BeaconFunctionTestResult.TestResults.Passed;
                        this.beaconFunctionTestResult.WLink = BeaconFunctionTestResult.TestResults.Passed;
                        this.labelStepInfo.Text = ml.ml_string(302, "The equipment is initialized and read.");
                        // When this part completes, the handler checks model and firmware against
                        // the golden-device or normal rules and loads the limits; failing any of
                        // these ends the test.
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.ReadInformation, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.ReadConfiguration: {
                        this.labelStepInfo.Text = ml.ml_string(302, "The equipment is initialized and read.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.ReadConfiguration, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.SetupBeacon: {
                        this.labelStepInfo.Text = ml.ml_string(302, "The equipment is initialized and read.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.Setup, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.SelfTest: {
                        this.labelStepInfo.Text = ml.ml_string(215, "Initiating self-test.");
                        // From here on most measuring steps follow one pattern: mark the result
                        // Running, start the matching part with the chosen beacon, and let the
                        // completion handler advance through CalculateNextStep.
                        this.beaconFunctionTestResult.SelfTest = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.Selftest, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Current: {
                        this.labelStepInfo.Text = ml.ml_string(216, "Testing power consumption.");
                        this.beaconFunctionTestResult.Current = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.Current,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.MinVoltage: {
                        this.labelStepInfo.Text = ml.ml_string(217, "Testing at minimum voltage.");
                        this.beaconFunctionTestResult.MinVoltage = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.MinVoltage,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.MaxVoltage: {
                        this.labelStepInfo.Text = ml.ml_string(218, "Testing at maximum voltage.");
                        this.beaconFunctionTestResult.MaxVoltage = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.MaxVoltage,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Environment1: {
                        this.labelStepInfo.Text = ml.ml_string(301, "The environment is examined for disturbances.");
                        this.beaconFunctionTestResult.Environment = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.Environment,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Antenna: {
                        this.labelStepInfo.Text = ml.ml_string(300, "The receiving antennas are being tested.");
                        this.beaconFunctionTestResult.Antenna = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.Antenna,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Frequency: {
                        this.labelStepInfo.Text = ml.ml_string(299, "457kHz system test running.");
                        this.beaconFunctionTestResult.Frequency = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.Frequency,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Environment2: {
                        this.labelStepInfo.Text = ml.ml_string(298, "The environment is examined for disturbances.");
                        // Environment2 writes the same Environment field as Environment1, so its
                        // outcome replaces the earlier one.
                        this.beaconFunctionTestResult.Environment = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.Environment,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.DisplayPatternStart: {
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.DisplayPatternStart, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.DisplayPattern: {
                        this.radioButtonYes.Visible = true;
                        // Yes is checked by default; buttonContinue_Click reads the answer, and
                        // only then does DisplayPatternStop run.
                        this.radioButtonYes.Checked = true;
                        this.radioButtonNo.Visible = true;
                        this.buttonContinue.Visible = true;
                        this.buttonContinue.Focus();
                        this.labelStepInfo.Text = ml.ml_string(219,
                            "Please check the display on the device. Does it match the presentation on the picture?");
                        this.beaconFunctionTestResult.DisplayPattern = BeaconFunctionTestResult.TestResults.Running;
                        break;
                    }
                case TestSteps.DisplayPatternStop: {
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.DisplayPatternStop, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.DisplayBacklight: {
                        this.labelStepInfo.Text = ml.ml_string(220, "Testing LCD backlight.");
                        this.beaconFunctionTestResult.Backlight = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.Backlight, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.FreeLightSensor: {
                        this.labelStepInfo.Text = ml.ml_string(221,
                            "Testing ambient light sensor. Do not cover the sensor during the test.");
                        // LightSensor is marked Running only here; the flags checked on completion
                        // are LightSensorEnvironmentCheck for this step and LightSensorDutCheck
                        // for CoverLightSensor.
                        this.beaconFunctionTestResult.LightSensor = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.AmbientBright, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.CoverLightSensorPrepare: {
                        // A prompt-only step: no part runs, and Continue moves on to
                        // CoverLightSensor.
                        this.buttonContinue.Visible = true;
                        this.buttonContinue.Focus();
                        this.labelStepInfo.Text = ml.ml_string(244,
                            "During this test the display must be completely covered with a photoresist item.");
                        break;
                    }
                case TestSteps.CoverLightSensor: {
                        this.labelStepInfo.Text = ml.ml_string(222, "Testing light sensor.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.AmbientDark, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.SenderLed: {
                        this.labelStepInfo.Text = ml.ml_string(223, "Testing the SEND-Control LED.");
                        this.beaconFunctionTestResult.SenderLed = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.SendLed, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.PressUpKey: {
                        // Skip is shown so the user can give up on the key; buttonSkip_Click then
                        // writes false for it and aborts this part.
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(224,
                            "Press the UP button for one second, release it and wait for the next prompt. If no reaction, skip step.");
                        // KeyBoard is marked Running once, here, for all key and switch steps; in
                        // this form the individual key values are set only by Skip.
                        this.beaconFunctionTestResult.KeyBoard = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.ButtonLeft, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.PressDownKey: {
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(225,
                             "Press the DOWN button for one second, release it and wait for the next prompt. If no reaction, skip step.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.ButtonRight, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.PressCenterKey: {
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(1082,
                            "Press the CENTER button for one second, release it and wait for the next prompt. If no reaction, skip step.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.ButtonCenter, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.SwitchToSearch: {
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(226, "Please switch the device to SEARCH.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.SwitchSearch, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.SwitchToSend: {
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(227, "Please switch the device to SEND.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.SwitchSend, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Speaker: {
                        this.labelStepInfo.Text = ml.ml_string(228, "Testing the speaker.");
                        this.beaconFunctionTestResult.Speaker = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.Loudspeaker, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.PlugEarPhone: {
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(229, "Please plug in the earphone plug.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.EarphonePlug, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.EarPhonePlugged: {
                        this.labelStepInfo.Text = ml.ml_string(230, "Testing earphone jack.");
                        this.beaconFunctionTestResult.EarPhone = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.Earphone,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.UnplugEarPhone: {
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(231, "Please remove the earphone plug.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.EarphoneUnplug, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Acceleration: {
                        this.labelStepInfo.Text = ml.ml_string(234,
                            "Testing acceleration-sensor.\n\nAttention:\nThe tester and device must be absolutely still with no vibrations and motion!");
                        this.beaconFunctionTestResult.Acceleration = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.Acceleration, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Finish1: {
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.FinishPart1, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.UnplugBatteryAdaper: {
                        this.buttonContinue.Focus();
                        this.labelStepInfo.Text = ml.ml_string(236,
                            "Please remove the device from the test adapter. The switch should remain on SEND.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.RemoveDut, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.PlugBatteries: {
                        this.buttonContinue.Focus();
                        this.labelStepInfo.Text = ml.ml_string(237, "Please insert batteries into the device.");
                        // The Startup part runs after the battery prompt; a battery Retry returns
                        // to this step.
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.Startup, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.CheckBatteries: {
                        this.labelStepInfo.Text = ml.ml_string(297, "The batteries are being examined.");
                        this.beaconFunctionTestResult.Batteries = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.Battery, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Compass: {
                        this.labelStepInfo.Text = ml.ml_string(232,
                            "Holding horizontally, rotate the device steadily until next prompt.");
                        this.beaconFunctionTestResult.Compass = BeaconFunctionTestResult.TestResults.Running;
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTest.Parts.Compass,
                            this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Finish2: {
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.FinishPart2, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.AskUpdateNextService: {
                        // The three options and the date picker take the place of the picture.
                        this.radioButtonNextServiceAuto.Visible = true;
                        this.radioButtonNextServiceManual.Visible = true;
                        this.radioButtonNextServiceNone.Visible = true;
                        this.buttonContinue.Visible = true;
                        this.pictureBoxInfo.Visible = false;
                        this.dateTimePickerNextService.Visible = true;
                        string dateString;
                        // The picker starts at the stored manual date if one exists, otherwise at
                        // ActualServiceDateTime plus DeviceServiceInterval months. Setting Value
                        // can fire ValueChanged, which checks Manual, so the stored option is
                        // applied afterwards and wins.
                        if (Setup.Configuration.GetString("/Configuration/Test/NextService/Date", out dateString)) {
                            this.dateTimePickerNextService.Value =
                                DateTimeHelper.FixedStringToDate(Setup.Configuration.GetString("/Configuration/Test/NextService/Date", Configuration.GetValueOptions.None));
                        } else {
                            this.dateTimePickerNextService.Value =
                                this.beaconFunctionTestResult.ActualServiceDateTime.AddMonths(this.beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
                        }
                        // A missing option reads as an empty string and, like any unknown value,
                        // selects Auto.
                        string option = Setup.Configuration.GetString("/Configuration/Test/NextService/Option", Configuration.GetValueOptions.EmptyStringIfNotFound);
                        switch (option) {
                            case "auto":
                                this.radioButtonNextServiceAuto.Checked = true;
                                break;
                            case "manual":
                                this.radioButtonNextServiceManual.Checked = true;
                                break;
                            case "none":
                                this.radioButtonNextServiceNone.Checked = true;
                                break;
                            default:
                                this.radioButtonNextServiceAuto.Checked = true;
                                break;
                        }
                        // The Auto label shows the interval; with 24, the default text reads "In
                        // 24 months".
                        this.radioButtonNextServiceAuto.Text = string.Format(ml.ml_string(853, "In {0} months"), this.beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
                        this.labelStepInfo.Text = ml.ml_string(296, "Update date for next maintenance.");
                        break;
                    }
                case TestSteps.UpdateServiceList: {
                        // UpdateServiceList and UpdateNextService run only for a passing beacon
                        // that is not the golden device, as CalculateNextStep skips them
                        // otherwise.
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.UpdateServiceList, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.UpdateNextService: {
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.UpdateNextService, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.SwitchOff: {
                        // Skip stays available in case switching off is not detected; completion
                        // of this part sets the overall Passed or Failed result.
                        this.buttonSkip.Visible = true;
                        this.labelStepInfo.Text = ml.ml_string(239,
                            "The functional test has been completed. Please turn the device OFF.");
                        this.meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon,
                            TaskBeaconFunctionTest.Parts.SwitchOff, this.beaconFunctionTestResult);
                        break;
                    }
                case TestSteps.Finished: {
                        // write results to csv-file
                        if (this.meltafenControl.ActiveDongle.LicenceCheckWriteCSVTestReport) {
                            this.writeResultsToCsv(this.beaconFunctionTestResult);
                        }
                        this.Close();
                        break;
                    }
                default: {
                        // Every enum value has a case, so this is reached only with a value
                        // outside the enum, such as Finished + 1 from the parameterless overload.
                        throw new IndexOutOfRangeException(ml.ml_string(240, "Undefined status in test steps.") + this.testStep);
                    }
            }
        }


        protected override void Dispose(bool disposing) {
            // The component container owns timerStartTest, so disposing it also disposes the
            // timer.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnAddHandler(Beacon addedBeacon) {
            // List events may be raised on another thread; BeginInvoke re-posts the call to the UI
            // thread without waiting, and the else branch does the work there.
            if (this.InvokeRequired) {
                this.BeginInvoke(new OnAddHandlerInvoker(this.OnAddHandler), addedBeacon);
            } else {
                lock (this) {
                    var beaconInfo = addedBeacon.MacAddrString + " " + addedBeacon.Information.SerialNumber +
                                     " " + addedBeacon.Information.InventoryNumber;
                    this.listViewBeacons.Items.Add(beaconInfo);
                    // The first row is selected automatically, so Continue can be pressed at once;
                    // Continue is enabled because the list now has at least one row.
                    if (this.listViewBeacons.SelectedIndices.Count == 0) {
                        this.listViewBeacons.Items[0].Selected = true;
                    }
                    this.buttonContinue.Enabled = true;
                }
            }
        }

        private void OnRemoveHandler(Beacon removedBeacon) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new OnRemoveHandlerInvoker(this.OnRemoveHandler), removedBeacon);
            } else {
                lock (this) {
                    var macAddr = removedBeacon.MacAddrString;
                    for (int i = 0; i < this.listViewBeacons.Items.Count; i++) {
                        // Rows are matched by MAC substring; only the first match is removed, and
                        // a beacon with no row is ignored.
                        if (-1 != this.listViewBeacons.Items[i].Text.IndexOf(macAddr)) {
                            this.listViewBeacons.Items.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        private void OnModifyHandler(Beacon modifiedBeacon) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new OnModifyHandlerInvoker(this.OnModifyHandler), modifiedBeacon);
            } else {
                lock (this) {
                    var macAddr = modifiedBeacon.MacAddrString;
                    for (int i = 0; i < this.listViewBeacons.Items.Count; i++) {
                        if (-1 != this.listViewBeacons.Items[i].Text.IndexOf(macAddr)) {
                            // The whole row text is rebuilt in the constructor's format, so later
                            // removals still find it by MAC.
                            var beaconInfo = modifiedBeacon.MacAddrString + " " + modifiedBeacon.Information.SerialNumber +
                                             " " + modifiedBeacon.Information.InventoryNumber;
                            this.listViewBeacons.Items[i].Text = beaconInfo;
                            break;
                        }
                    }
                }
            }
        }

        private void OnTaskCompletedHandler(object source, TaskCompletedEventArgs e) {
            // Marshals onto the UI thread like the list handlers; completions of other task types
            // are ignored.
            if (this.InvokeRequired) {
                this.BeginInvoke(new EventHandler<TaskCompletedEventArgs>(this.OnTaskCompletedHandler), source, e);
            } else {
                if (e.Task.GetType() == typeof(TaskBeaconFunctionTest)) {
                    // ErrorAbort is handled like SUCCESS, which lets a Skip that aborts a part
                    // still move the sequence on; any other non-SUCCESS result ends the test.
                    if ((Result.SUCCESS != e.Result) && (Result.ErrorAbort != e.Result)) {
                        // Unexpected result (except for abort): Show an error message and finish with (Failure)!
                        this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                        // The result is set to Aborted before Close, so the Closing handler does
                        // not treat the run as interrupted. The message differs for a tester
                        // self-test failure, an Exception in CheckSwitchPosition1 (shown as a
                        // warning) and any other result, which shows the result and part names.
                        if (e.Result == Result.ErrorTesterSelftest) {
                            // Show a detailed "selftest failed" message to the user
                            MessageBox.Show(
                                ml.ml_string(1107,
                                    "The Tester has failed its internal self-test! It is not possible to perform the function test. Restart the computer and retry. If this message is persistent, please contact your next Prilano Service Center. Visit www.service-portal.example to find the contact data of your closest Prilano Service Center."),
                                ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        } else if (e.Result == Result.Exception &&
                            ((TaskBeaconFunctionTest)e.Task).Part == TaskBeaconFunctionTest.Parts.CheckSwitchPosition1) {
                            // Show a detailed info (not an error!) to the user related to the first check of the w-Link switch
                            MessageBox.Show(
                                ml.ml_string(17,
                                    "W-Link Communication not possible.\r\n\r\n" +
                                    "Please make sure that your Prilano S is ON and has no active messages left on screen such as:\r\n" +
                                    " - Language selection\r\n - Battery type selection\r\n - Registraion dialog"),
                                ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        } else {
                            // Some other unexpected error: Show error message
                            MessageBox.Show(
                                ml.ml_string(295, "An error occured. The test is aborted.") + "\r\n\r\nError = '" + e.Result.ToString() + "'\r\nPart = '" +
                                ((TaskBeaconFunctionTest)e.Task).Part.ToString() + "'",
                                ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        this.Close();
                    } else {
                        lock (this) {
                            // As in buttonContinue_Click, the next step defaults to
                            // CalculateNextStep's result; the cases below replace it, set it to
                            // null to wait for the user, or close the form.
                            TestSteps? step = this.CalculateNextStep(this.testStep);
                            switch (this.testStep) {
                                case TestSteps.PlugBatteryAdaper: {
                                        // No device was found on the adapter: close with the
                                        // result still Running, so the Closing handler shows
                                        // FunctionTestImpossibleForm.
                                        if (!this.beaconFunctionTestResult.BeaconOnAdapter) {
                                            this.Close();
                                            return;
                                        }
                                        break;
                                    }
                                case TestSteps.DetectDeviceOnAdapter: {
                                        step = TestSteps.CheckSwitchPosition1;
                                        break;
                                    }
                                case TestSteps.CheckSwitchPosition1: {
                                        // RxSwitch true goes to CheckSwitchPosition2; otherwise a
                                        // detected beacon goes to ReadInformation; with neither,
                                        // the default CheckSwitchPosition2 holds.
                                        if (this.beaconFunctionTestResult.RxSwitch) {
                                            step = TestSteps.CheckSwitchPosition2;
                                        } else if (null != this.beaconFunctionTestResult.ActualBeacon) {
                                            step = TestSteps.ReadInformation;
                                        }
                                        break;
                                    }
                                case TestSteps.CheckSwitchPosition2: {
                                        // Without an ActualBeacon the default next step,
                                        // SelectDevice, lets the user pick the beacon from the
                                        // list.
                                        if (null != this.beaconFunctionTestResult.ActualBeacon) {
                                            step = TestSteps.ReadInformation;
                                        }
                                        break;
                                    }
                                case TestSteps.SelectDevice: {
                                        // Completion of the PowerUp part does not advance;
                                        // Continue with a selected row does.
                                        step = null;
                                        break;
                                    }
                                case TestSteps.ReadInformation: {
                                        // The golden device must pass
                                        // CheckFunctionTestGoldenDevice. When its
                                        // BeaconSwVersion.Check(3, 20) returns false, the next
                                        // step becomes SetupBeacon, skipping ReadConfiguration;
                                        // otherwise ReadConfiguration follows by order.
                                        if (this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == this.beaconFunctionTestResult.BeaconSerialNumber) {
                                            if (!Beacon.CheckFunctionTestGoldenDevice(this.beaconFunctionTestResult.ActualBeacon.Model,
                                                    this.beaconFunctionTestResult.BeaconSwVersion)) {
                                                this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                                                MessageBox.Show("Golden device has an unexpected model/firmware",
                                                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                this.Close();
                                                return;
                                            } else {
                                                if (!this.beaconFunctionTestResult.BeaconSwVersion.Check(3, 20)) {
                                                    step = TestSteps.SetupBeacon;
                                                }
                                            }
                                        } else {
                                            // Any other beacon must pass CheckFunctionTest, and
                                            // the message names the required firmware from
                                            // GetRequiredFunctionTestFirmware. If the form was
                                            // opened with goldenDeviceNeeded, a non-golden beacon
                                            // ends the test even when its firmware passes.
                                            if (!Beacon.CheckFunctionTest(this.beaconFunctionTestResult.ActualBeacon.Model,
                                                    this.beaconFunctionTestResult.BeaconSwVersion)) {
                                                this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                                                MessageBox.Show(
                                                    string.Format(
                                                        ml.ml_string(607,
                                                            "One or more of the selected devices have an outdated firmware version. Please update to version {0} or higher"),
                                                        Beacon.GetRequiredFunctionTestFirmware(this.beaconFunctionTestResult.ActualBeacon.Model)
                                                            .ToString()),
                                                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                this.Close();
                                                return;
                                            }
                                            if (this.goldenDeviceNeeded) {
                                                this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                                                MessageBox.Show(ml.ml_string(305, "Selected device is not the Golden Device."),
                                                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                this.Close();
                                                return;
                                            }
                                        }
                                        // Once the beacon is accepted, the result gets its file
                                        // name and limits. GetLimits returning false or throwing
                                        // both end the test; later code reads actualLimits, e.g.
                                        // DeviceServiceInterval.
                                        this.beaconFunctionTestResult.SetFileName();
                                        bool fOk = false;
                                        try {
                                            if (this.beaconFunctionTestResult.GetLimits()) {
                                                fOk = true;
                                            }
                                        } catch {
                                            // Just ignore and evaluate below
                                        }
                                        if (!fOk) {
                                            this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                                            MessageBox.Show("No valid limits found for this device.", ml.ml_string(128, "Error"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            this.Close();
                                            return;
                                        }
                                        break;
                                    }
                                case TestSteps.Environment1: {
                                        // A failed environment check keeps the form on this step
                                        // with Retry shown; buttonRetry_Click decides where the
                                        // retry starts.
                                        if (this.beaconFunctionTestResult.Environment == BeaconFunctionTestResult.TestResults.Failed) {
                                            this.buttonRetry.Visible = true;
                                            this.buttonRetry.Select();
                                            this.labelStepInfo.Text = ml.ml_string(205,
                                                "The current environmental conditions inhibit a diagnostic test. Please remove all interference and try again.");
                                            step = null;
                                        }
                                        break;
                                    }
                                case TestSteps.Environment2: {
                                        if (this.beaconFunctionTestResult.Environment == BeaconFunctionTestResult.TestResults.Failed) {
                                            this.buttonRetry.Visible = true;
                                            this.buttonRetry.Select();
                                            this.labelStepInfo.Text = ml.ml_string(205,
                                                "The current environmental conditions inhibit a diagnostic test. Please remove all interference and try again.");
                                            step = null;
                                        }
                                        break;
                                    }
                                case TestSteps.FreeLightSensor: {
                                        // A light sensor failure offers both Retry (rerun the same
                                        // step) and Skip (record Failed and move on).
                                        if (!this.beaconFunctionTestResult.LightSensorEnvironmentCheck) {
                                            this.buttonRetry.Visible = true;
                                            this.buttonRetry.Select();
                                            this.buttonSkip.Visible = true;
                                            this.labelStepInfo.Text = ml.ml_string(689,
                                                "Ambient light sensor test failed. Improve ambient light and try again.");
                                            step = null;
                                        }
                                        break;
                                    }
                                case TestSteps.CoverLightSensor: {
                                        if (!this.beaconFunctionTestResult.LightSensorDutCheck) {
                                            this.buttonRetry.Visible = true;
                                            this.buttonRetry.Select();
                                            this.buttonSkip.Visible = true;
                                            this.labelStepInfo.Text = ml.ml_string(688,
                                                "Ambient light sensor test failed. Improve shielding and retry.");
                                            step = null;
                                        }
                                        break;
                                    }
                                case TestSteps.CheckBatteries: {
                                        if (this.beaconFunctionTestResult.Batteries == BeaconFunctionTestResult.TestResults.Failed) {
                                            this.buttonRetry.Visible = true;
                                            this.buttonRetry.Select();
                                            // Every "80" in the message text is replaced by
                                            // BatteriesValue; with 65, the default text reads "The
                                            // batteries (65%) are too low...". The picture
                                            // switches to the Unknown set's default.
                                            this.labelStepInfo.Text = ml.ml_string(294,
                                                    "The batteries (80%) are too low. Put in new batteries and repeat the battery test.")
                                                .Replace("80", this.beaconFunctionTestResult.BatteriesValue.ToString());
                                            this.pictureBoxInfo.Image = GetImage(TestSteps.CheckBatteries, DeviceModel.Unknown);
                                            step = null;
                                        }
                                        break;
                                    }
                                case TestSteps.UpdateServiceList: {
                                        // Without the licence to change the service date,
                                        // AskUpdateNextService was skipped, so the date is set
                                        // here to ActualServiceDateTime plus DeviceServiceInterval
                                        // months; the golden device is left unchanged.
                                        if (this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb != this.beaconFunctionTestResult.BeaconSerialNumber) {
                                            if (!this.meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate) {
                                                // Set next service date to DefaultNextService
                                                this.beaconFunctionTestResult.NextServiceDateTime = this.beaconFunctionTestResult.ActualServiceDateTime.AddMonths(this.beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
                                            }
                                        }
                                        break;
                                    }
                                case TestSteps.SwitchOff: {
                                        // The overall result is decided here from AnyTestFailed.
                                        // For the golden device, a pass also stores the current
                                        // time in ticks under TestAdapterCheckup and confirms the
                                        // tester check.
                                        if (!this.beaconFunctionTestResult.AnyTestFailed) {
                                            this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Passed;
                                            if (this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == this.beaconFunctionTestResult.BeaconSerialNumber) {
                                                // if the tester has just been checked
                                                Setup.Configuration.SetInt64("/Configuration/Dongle/TestAdapterCheckup", DateTime.Now.Ticks);

                                                MessageBox.Show(ml.ml_string(619, "Tester successfully checked."), ml.ml_string(621, "Test with golden device"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                            }
                                        } else {
                                            this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Failed;
                                        }
                                        break;
                                    }
                            }
                            // A null step leaves the form on the current step until Retry, Skip or
                            // Continue is pressed.
                            if (step.HasValue) {
                                this.PerformNextStep(step.Value);
                            }
                        }
                    }
                }
            }
        }

        // Determine the next non skipped step which follows a given step.
        private TestSteps CalculateNextStep(TestSteps currentStep) {
            // Finished maps to itself, so callers never step beyond the enum.
            if (currentStep == TestSteps.Finished) {
                return TestSteps.Finished;
            }

            TestSteps step = currentStep;
            bool skip;
            // Steps forward one value at a time until a step is needed or Finished is reached.
            // Example: after Speaker, it skips PlugEarPhone, EarPhonePlugged, UnplugEarPhone and
            // Acceleration and returns Finish1; after PlugBatteries, it skips CheckBatteries and
            // Compass and returns Finish2.
            do {
                // Loop until a needed step is found
                step += 1;
                skip = false;
                switch (step) {
                    case TestSteps.PressUpKey:
                    case TestSteps.PressDownKey: {
                            // No up and down keys at PrilanoB
                            skip = (this.beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.PrilanoB);
                            break;
                        }
                    case TestSteps.PlugEarPhone: {
                            // No earphone (replaced by mobile phone jack)
                            skip = true;
                            break;
                        }
                    case TestSteps.EarPhonePlugged:
                    case TestSteps.UnplugEarPhone: {
                            // Always skip
                            skip = true;
                            break;
                        }
                    case TestSteps.Acceleration: {
                            // Always skip
                            skip = true;
                            break;
                        }
                    case TestSteps.CheckBatteries: {
                            // Always skip
                            skip = true;
                            break;
                        }
                    case TestSteps.Compass: {
                            // Always skip
                            skip = true;
                            break;
                        }
                    case TestSteps.AskUpdateNextService: {
                            // The update steps are skipped after any failure or for the golden
                            // device, and the question also needs the licence. Example: a passing
                            // beacon without the licence skips AskUpdateNextService but still runs
                            // UpdateServiceList, where the date is set to the default.
                            skip = this.beaconFunctionTestResult.AnyTestFailed ||
                                    !this.meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate ||
                                    this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == this.beaconFunctionTestResult.BeaconSerialNumber;
                            break;
                        }
                    case TestSteps.UpdateServiceList: {
                            skip = this.beaconFunctionTestResult.AnyTestFailed ||
                                    this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == this.beaconFunctionTestResult.BeaconSerialNumber;
                            break;
                        }
                    case TestSteps.UpdateNextService: {
                            skip = this.beaconFunctionTestResult.AnyTestFailed ||
                                    this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == this.beaconFunctionTestResult.BeaconSerialNumber;
                            break;
                        }
                }
            } while ((step < TestSteps.Finished) && skip);
            return step;
        }

        private void writeResultsToCsv(BeaconFunctionTestResult beaconFunctionTestResult) {
            // Results are appended to one CSV file in the report folder; existence is checked
            // before the writer can create the file, so the header row is written only for a new
            // file.
            string file = Setup.TestReportFolderPath + "\\Testresults.csv";
            bool csvAlreadExists = File.Exists(file);
            try {
                // StreamWriter in append mode creates the file if needed. Any exception while
                // opening or writing, such as the file being locked by another program, shows one
                // message box and no row is written.
                using (TextWriter writer = new StreamWriter(file, true)) {
                    List<string> resultColumns = new List<string>();
                    List<string> resultRows = new List<string>();

                    // Thirty column names: the fields below follow exactly this order, twenty from
                    // resultRows and then ten written directly, so a new column needs its field at
                    // the same position.
                    resultColumns.Add("Seriennummer");
                    resultColumns.Add("Stromverbrauch");
                    resultColumns.Add("Spannungstest Min");
                    resultColumns.Add("Spannungstest Max");
                    resultColumns.Add("Antennentest X");
                    resultColumns.Add("Antennentest Y");
                    resultColumns.Add("Antennentest Z");
                    resultColumns.Add("Frequenz");
                    resultColumns.Add("Hintergrundbeleuchtung off");
                    resultColumns.Add("Hintergrundbeleuchtung on");
                    resultColumns.Add("Umgebungslicht");
                    resultColumns.Add("Umgebungslicht frei");
                    resultColumns.Add("Umgebungslicht abgedeckt");
                    resultColumns.Add("TX LED off");
                    resultColumns.Add("TX LED on");
                    resultColumns.Add("Lautsprecher");
                    resultColumns.Add("Lautsprecher Umgebung");
                    resultColumns.Add("Noise Umgebung X");
                    resultColumns.Add("Noise Umgebung Y");
                    resultColumns.Add("Noise Umgebung Z");
                    resultColumns.Add("Modell");
                    resultColumns.Add("Datum/Uhrzeit");
                    resultColumns.Add("Tester Ref X");
                    resultColumns.Add("Tester Ref Y");
                    resultColumns.Add("Tester Ref Z");
                    resultColumns.Add("Antenna TX X");
                    resultColumns.Add("Antenna TX Y");
                    resultColumns.Add("Antenna TX Z");
                    resultColumns.Add("Result");
                    resultColumns.Add("Serialnumber Tester");

                    // Each value is turned into text with its own ToString.
                    resultRows.Add(beaconFunctionTestResult.BeaconSerialNumber.ToString());
                    resultRows.Add(beaconFunctionTestResult.CurrentValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.MinVoltageValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.MaxVoltageValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.AntennaXAntRxValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.AntennaYAntRxValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.AntennaZAntRxValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.FrequencyValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.BacklightOffValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.BacklightOnValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.LightSensorEnvironmentValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.LightSensorFreeValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.LightSensorCoveredValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.SenderLedOffValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.SenderLedOnValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.SpeakerValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.SpeakerAmbientValue.ToString());
                    resultRows.Add(beaconFunctionTestResult.EnvironmentValueX.ToString());
                    resultRows.Add(beaconFunctionTestResult.EnvironmentValueY.ToString());
                    resultRows.Add(beaconFunctionTestResult.EnvironmentValueZ.ToString());

                    // CsvHelper quotes and separates the fields; the header loop runs only when
                    // the file was new, and NextRecord ends that header line.
                    CsvWriter csv = new CsvWriter(writer);
                    if (!csvAlreadExists) {
                        foreach (string result in resultColumns) {
                            csv.WriteField(result);
                        }
                        csv.NextRecord();
                    }
                    foreach (string result in resultRows) {
                        csv.WriteField(result);
                    }

                    // Any model other than PrilanoS is written as "Prilano".
                    if (beaconFunctionTestResult.BeaconDeviceModel == DeviceModel.PrilanoS) {
                        csv.WriteField("PrilanoS");
                    } else {
                        csv.WriteField("Prilano");
                    }

                    // Local time in the current culture's default format.
                    csv.WriteField(DateTime.Now.ToString());
                    csv.WriteField(beaconFunctionTestResult.TesterReferenceLevelRx.ToString());
                    csv.WriteField(beaconFunctionTestResult.TesterReferenceLevelRy.ToString());
                    csv.WriteField(beaconFunctionTestResult.TesterReferenceLevelRz.ToString());
                    csv.WriteField(beaconFunctionTestResult.AntennaXAntTxValue.ToString());
                    csv.WriteField(beaconFunctionTestResult.AntennaYAntTxValue.ToString());
                    csv.WriteField(beaconFunctionTestResult.AntennaZAntTxValue.ToString());
                    // Written as the enum name; Finished is reached only after SwitchOff
                    // completes, so this is the Passed or Failed set there.
                    csv.WriteField(beaconFunctionTestResult.TestOverAllResult.ToString());
                    csv.WriteField(beaconFunctionTestResult.TesterSerialNumber.ToString());
                    csv.NextRecord();
                }
            } catch { MessageBox.Show("CSV-File already open, please close it. Otherwise, results cannot be written!"); }
        }
    }
}

/*
 * Runs a device function test as a step-by-step dialog. Each TestSteps value either starts one
 * part of TaskBeaconFunctionTestMELTAFEN through MeltafenControl.BeaconFunctionTestStart, or waits
 * for the operator to press Continue, Retry or Skip. A single timer tick after construction runs
 * the first step. From then on OnTaskCompletedHandler and the button handlers use
 * CalculateNextStep to choose the next step and PerformNextStep to set up the screen and start it.
 * Results collect in the shared BeaconFunctionTestResult, whose ActualBeacon model also decides
 * skipped steps and pictures. Closing marks a still-running test Aborted, drops every subscription
 * and starts the Cleanup part.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Reflection;
using log4net;

using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.Auxiliary;
using System.IO;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Each instance serves one test run: the constructor subscribes to MeltafenControl events, and
    /// FunctionTestStepForm_Closing removes them again, so the form must be closed rather than
    /// simply hidden to end a run.
    /// </summary>
    public class FunctionTestStepFormMELTAFEN : Form
    {
        /// <summary>
        /// Shared with the caller; it provides ActiveBeaconList for device selection, ActiveDongle
        /// for the golden serial number and licence checks, and the task that carries out each
        /// hardware part of the test.
        /// </summary>
        private MeltafenControl meltafenControl;
        /// <summary>
        /// Written by this form and passed to every task part; its TestOverAllResult tells
        /// FunctionTestStepForm_Closing whether the run ended on its own (Passed, Failed, Aborted)
        /// or is still Running.
        /// </summary>
        private BeaconFunctionTestResult beaconFunctionTestResult;

        /// <summary>
        /// Steps run in declaration order: PerformNextStep() adds one to the value and
        /// CalculateNextStep walks forward from it. Inserting or reordering members therefore
        /// changes the test flow, and Finished must stay last because CalculateNextStep stops
        /// there.
        /// </summary>
        public enum TestSteps { Idle = 0,
                                InitSystem,
                                VisualCheck,
                                PlugBatteryAdaper,
                                DetectDeviceOnAdapter,
                                SelectDevice,
                                ReadInformation,
                                ReadConfiguration,
                                SetupBeacon,
                                SelfTest,
                                Current,
                                MinVoltage,
                                MaxVoltage,
                                Environment1,
                                Antenna,
                                Frequency,
                                Environment2,
                                DisplayPatternStart,
                                DisplayPattern, 
                                DisplayPatternStop, 
                                DisplayBacklight, 
                                FreeLightSensor,
                                CoverLightSensorPrepare,
                                CoverLightSensor,
                                SenderLed,
                                PressLeftKey, 
                                PressRightKey,
                                SwitchToSearch,
                                SwitchToSend,
                                Speaker,
                                PlugEarPhone,
                                EarPhonePlugged,
                                UnplugEarPhone,
                                Acceleration,
                                Finish1,
                                UnplugBatteryAdaper,
                                PlugBatteries,
                                CheckBatteries,
                                Compass,
                                Finish2,
                                AskUpdateNextService,
                                UpdateServiceList,
                                UpdateNextService,
                                SwitchOff,
                                Finished
                              }

        /// <summary>
        /// When true, ReadInformation's completion aborts the test for any device whose serial
        /// number differs from the dongle's GoldenDeviceSerialNb.
        /// </summary>
        private bool goldenDeviceNeeded;

        /// <summary>
        /// Kept in fields so that the same delegate instances can be removed again, in
        /// buttonContinue_Click after a device is chosen and in FunctionTestStepForm_Closing.
        /// </summary>
        private BeaconList.AddDelegate beaconListAddDelegate;
        private BeaconList.RemoveDelegate beaconListRemoveDelegate;
        private BeaconList.ModifyDelegate beaconListModifyDelegate;
        /// <summary>
        /// Subscribed for the whole life of the form and removed only when it closes; every task
        /// completion reaches OnTaskCompletedHandler through it.
        /// </summary>
        private EventHandler<TaldaLia.Scheduling.TaskCompletedEventArgs> taskCompletedDelegate;

        /// <summary>
        /// The step now on screen; every handler reads it to decide what a button press or task
        /// completion means. It holds Idle, the default enum value, until the timer runs the first
        /// step.
        /// </summary>
        private TestSteps testStep;

        private Panel panelButtons;
        private Label labelStepInfo;
        private Button buttonContinue;
        /// <summary>
        /// Text-only rows, one per beacon, in the order they were added; at SelectDevice the
        /// selected row index is also used as the ActiveBeaconList index.
        /// </summary>
        private ListView listViewBeacons;
        private PictureBox pictureBoxInfo;
        private System.Windows.Forms.ColumnHeader columnHeaderId;
        /// <summary>
        /// Any change of its value checks the manual option through
        /// dateTimePickerNextService_ValueChanged.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dateTimePickerNextService;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Ticks once: its handler stops it and runs the first step, so the test starts from the
        /// message loop and not inside the constructor.
        /// </summary>
        private System.Windows.Forms.Timer timerStartTest;
        private Panel panelVisualCheck;
        private Label labelGeneral;
        private RadioButton radioButtonGeneralBad;
        private RadioButton radioButtonGeneralGood;
        private Label labelBad;
        private Label labelGood;
        private Panel panelGeneral;
        private Panel panelSoiled;
        private RadioButton radioButtonSoiledGood;
        private RadioButton radioButtonSoiledBad;
        private Label labelSoiled;
        private Panel panelIllustration;
        private RadioButton radioButtonIllustrationGood;
        private RadioButton radioButtonIllustrationBad;
        private Label labelIllustration;
        private Panel panelBatteries;
        private RadioButton radioButtonBatteriesGood;
        private RadioButton radioButtonBatteriesBad;
        private Label labelBatteries;
        private Panel panelDisplay;
        private RadioButton radioButtonDisplayGood;
        private RadioButton radioButtonDisplayBad;
        /// <summary>
        /// Yes and No belong to the DisplayPattern check; Yes is preselected every time that step
        /// starts, so an earlier No doesn't carry over.
        /// </summary>
        private RadioButton radioButtonNo;
        private RadioButton radioButtonYes;
        /// <summary>
        /// Retry and Skip appear only for the steps or failure checks that allow them;
        /// PerformNextStep hides both before every step.
        /// </summary>
        private Button buttonRetry;
        private Label labelVisualCheck;
        private Button buttonSkip;
        private Label labelDeviceNotInList;
        private RadioButton radioButtonNextServiceAuto;
        private RadioButton radioButtonNextServiceManual;
        private RadioButton radioButtonNextServiceNone;
        private Label labelDisplay;

        /// <summary>
        /// Rows for beacons already in ActiveBeaconList are listed before the list events are
        /// subscribed, so the selection list starts with the known devices. Later additions,
        /// removals and changes arrive through the handlers.
        /// </summary>
        public FunctionTestStepFormMELTAFEN(MeltafenControl actMeltafenControl, BeaconFunctionTestResult actBeaconFunctionTestResult, bool goldenDeviceNeeded)
        {
            InitializeComponent();

            this.meltafenControl = actMeltafenControl;
            this.beaconFunctionTestResult = actBeaconFunctionTestResult;
            this.goldenDeviceNeeded = goldenDeviceNeeded;

            // Row text is MAC string, serial number and inventory number separated by spaces;
            // OnRemoveHandler and OnModifyHandler later find a row by searching this text for the
            // MAC string.
            foreach (Beacon beacon in meltafenControl.ActiveBeaconList)
            {
                String text = String.Format("{0} {1} {2}",
                    beacon.MacAddrString,
                    beacon.Information.SerialNumber,
                    beacon.Information.InventoryNumber);
                listViewBeacons.Items.Add(text);
            }

            beaconListAddDelegate = new BeaconList.AddDelegate(OnAddHandler);   // subscribe to beacon making
            this.meltafenControl.ActiveBeaconList.AddEvent += beaconListAddDelegate;

            beaconListRemoveDelegate = new BeaconList.RemoveDelegate(OnRemoveHandler); // subscribe to beacon making
            this.meltafenControl.ActiveBeaconList.RemoveEvent += beaconListRemoveDelegate;

            beaconListModifyDelegate = new BeaconList.ModifyDelegate(OnModifyHandler); // subscribe to beacon making
            this.meltafenControl.ActiveBeaconList.ModifyEvent += beaconListModifyDelegate;

            // This event fires for every scheduled task, not only for this test;
            // OnTaskCompletedHandler filters by task type.
            taskCompletedDelegate = new EventHandler<TaldaLia.Scheduling.TaskCompletedEventArgs>(this.OnTaskCompletedHandler);
            this.meltafenControl.TaskCompletedEvent += taskCompletedDelegate;

            // Every optional control starts hidden; PerformNextStep repeats the same reset before
            // each step and then shows only what that step needs.
            radioButtonYes.Visible = false;
            radioButtonNo.Visible = false;
            radioButtonNextServiceAuto.Visible = false;
            radioButtonNextServiceManual.Visible = false;
            radioButtonNextServiceNone.Visible = false;
            buttonContinue.Visible = false;
            buttonSkip.Visible = false;
            buttonRetry.Visible = false;
            
            // No device is known yet, so the Idle picture comes from the UNKNOWN resource set.
            pictureBoxInfo.Image = GetImage(TestSteps.Idle, DeviceModel.Unknown);
            pictureBoxInfo.Visible = true;

            listViewBeacons.Visible = false;
            labelDeviceNotInList.Visible = false;

            dateTimePickerNextService.Visible = false;

            // The first step runs on the first tick, see timerStartTest_Tick.
            timerStartTest.Enabled = true;
            timerStartTest.Start();
        }

        /// <summary>
        /// Stopping first keeps the timer from ticking again. PerformNextStep() then moves from
        /// Idle to InitSystem, which starts the Init part and marks the test Running.
        /// </summary>
        private void timerStartTest_Tick(object sender, EventArgs e)
        {
            timerStartTest.Stop();
            timerStartTest.Enabled = false;
            PerformNextStep();
         }


        /// <summary>
        /// Runs however the form closes: after Finished, after an error, through the
        /// device-not-in-list label, or through the window's close box. It settles the overall
        /// result, drops the subscriptions, aborts the current part and starts Cleanup, in that
        /// order.
        /// </summary>
        private void FunctionTestStepForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Ends the beacon search that SelectDevice may have switched on.
            meltafenControl.Search = false;

            // Only a run that hasn't reached its own end is changed here. Error paths set Aborted
            // and SwitchOff sets Passed or Failed before Close is called, so those runs skip this
            // block.
            if (this.beaconFunctionTestResult.TestOverAllResult == BeaconFunctionTestResult.TestResults.Running)
            {
                // At these two steps no device has been accepted yet: PlugBatteryAdaper closes
                // when BeaconOnAdapter is false, and SelectDevice closes through
                // labelDeviceNotInList. In that case FunctionTestImpossibleForm is shown and
                // SetFileName is called before the result is marked Aborted.
                if ((testStep == TestSteps.PlugBatteryAdaper)
                 || (testStep == TestSteps.SelectDevice))
                {
                    FunctionTestImpossibleForm form = new FunctionTestImpossibleForm(this.beaconFunctionTestResult);
                    form.ShowDialog();
                    beaconFunctionTestResult.SetFileName();
                }
                this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
            }

            // Unsubscribing before the abort means no completion that follows it is handled by
            // this closing form, so no next step can start.
            meltafenControl.TaskCompletedEvent -= this.taskCompletedDelegate;
            // The list events may already have been removed at SelectDevice; they are removed here
            // again for runs that close before a device was chosen.
            meltafenControl.ActiveBeaconList.AddEvent -= this.beaconListAddDelegate;
            meltafenControl.ActiveBeaconList.RemoveEvent -= this.beaconListRemoveDelegate;
            meltafenControl.ActiveBeaconList.ModifyEvent -= this.beaconListModifyDelegate;

            // Stops whatever part is still running, then starts the Cleanup part with neither a
            // beacon nor a result object.
            meltafenControl.BeaconFunctionTestAbortMELTAFEN();

            meltafenControl.BeaconFunctionTestStart(null,
                TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Cleanup,
                null);
        }

        /// <summary>
        /// Handles the steps that wait for the operator: VisualCheck, SelectDevice, DisplayPattern,
        /// CoverLightSensorPrepare and AskUpdateNextService. It records the operator's answer for
        /// the current step and then runs the step chosen by CalculateNextStep, unless a case
        /// overrides it.
        /// </summary>
        private void buttonContinue_Click(object sender, System.EventArgs e)
        {

            // Computed before the switch; a case may replace it, or set it to null to stay on the
            // current step.
            TestSteps? nextStep = CalculateNextStep(testStep);

            switch (testStep)
            {
                // The designer preselects every Good button, so an unchanged panel records each
                // visual item from a checked Good button through BoolToTestResult.
                case TestSteps.VisualCheck:
                    beaconFunctionTestResult.VisualMainSwitch = BeaconFunctionTestResult.BoolToTestResult(radioButtonGeneralGood.Checked);
                    beaconFunctionTestResult.VisualDisplay = BeaconFunctionTestResult.BoolToTestResult(radioButtonSoiledGood.Checked);
                    beaconFunctionTestResult.VisualHousing = BeaconFunctionTestResult.BoolToTestResult(radioButtonDisplayGood.Checked);
                    beaconFunctionTestResult.VisualBatteryCase = BeaconFunctionTestResult.BoolToTestResult(radioButtonBatteriesGood.Checked);
                    beaconFunctionTestResult.VisualBatteryContacts = BeaconFunctionTestResult.BoolToTestResult(radioButtonIllustrationGood.Checked);
                   break;

                // Continue is enabled only after OnAddHandler has listed a device, and the list
                // has MultiSelect off, so this else branch covers a selection the operator
                // cleared.
                case TestSteps.SelectDevice:
                    if (listViewBeacons.SelectedItems.Count == 1)
                    {
                        // Search and list updates stop once a device is chosen, so the rows can no
                        // longer change under the chosen index.
                        this.meltafenControl.Search = false;
                        this.meltafenControl.ActiveBeaconList.AddEvent -= this.beaconListAddDelegate;
                        this.meltafenControl.ActiveBeaconList.RemoveEvent -= this.beaconListRemoveDelegate;
                        this.meltafenControl.ActiveBeaconList.ModifyEvent -= this.beaconListModifyDelegate;

                        this.beaconFunctionTestResult.SetTesterModel(TesterModel.Tester_1_0);
                        // The selected row index doubles as an index into ActiveBeaconList, so
                        // rows must stay in the same order as the list entries. That entry's MAC
                        // is looked up with Search, and the beacon found becomes ActualBeacon for
                        // every later step.
                        this.beaconFunctionTestResult.SetBeacon(this.meltafenControl.ActiveBeaconList.Search(this.meltafenControl.ActiveBeaconList[listViewBeacons.SelectedIndices[0]].MacAddr));
                    }
                    else
                    {
                        MessageBox.Show(
                            MultiLang.ml.ml_string(206, "No device selected. Please select the device to be tested."),
                            MultiLang.ml.ml_string(128, "Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                        // Staying on SelectDevice keeps the list and Continue on screen for
                        // another try.
                        nextStep = null;
                    }
                    break;

                // Yes is preselected when the step starts, so pressing Continue without a choice
                // records Passed.
                case TestSteps.DisplayPattern:
                    if (radioButtonYes.Checked)
                    {
                        this.beaconFunctionTestResult.DisplayPattern = BeaconFunctionTestResult.TestResults.Passed;
                    }
                    else
                    {
                        this.beaconFunctionTestResult.DisplayPattern = BeaconFunctionTestResult.TestResults.Failed;
                    }
                    break;

                // The three options are exclusive radio buttons. The chosen option is saved under
                // /Configuration/Test/NextService/Option, and PerformNextStep offers it again the
                // next time this step runs.
                case TestSteps.AskUpdateNextService:
                    if (this.radioButtonNextServiceManual.Checked)
                    {
                        // Manual: the picker date becomes the next service date and is also saved,
                        // in DateTimeHelper's fixed string form, as the default offered on the
                        // next run.
                        this.beaconFunctionTestResult.NextServiceDateTime = this.dateTimePickerNextService.Value;
                        Setup.Configuration.SetString("/Configuration/Test/NextService/Date", DateTimeHelper.DateToFixedString(beaconFunctionTestResult.NextServiceDateTime));
                        Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "manual");
                    }
                    else if (this.radioButtonNextServiceAuto.Checked)
                    {
                        // Auto: the next service date is ActualServiceDateTime plus
                        // DeviceServiceInterval months; with an interval of 12 that is the same
                        // day one year later. AddMonths moves to the last day of the month when
                        // that day doesn't exist there. The saved Date entry is left unchanged.
                        this.beaconFunctionTestResult.NextServiceDateTime = this.beaconFunctionTestResult.ActualServiceDateTime.AddMonths(beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
                        Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "auto");
                    }
                    else
                    {
                        // None: UpdateServiceList and UpdateNextService are bypassed by jumping
                        // straight to SwitchOff, and NextServiceDateTime keeps whatever value it
                        // had.
                        nextStep = TestSteps.SwitchOff;
                        Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "none");
                    }
                    break;
            }

            // Steps without a case, such as CoverLightSensorPrepare, fall through with the step
            // from CalculateNextStep, here CoverLightSensor.
            if (nextStep != null)
            {
                PerformNextStep((TestSteps)nextStep);
            }
        }

        /// <summary>
        /// Retry is shown only after a failed Environment1, Environment2, FreeLightSensor,
        /// CoverLightSensor or CheckBatteries result. By default the same step runs again, so its
        /// part restarts with the same result object.
        /// </summary>
        private void buttonRetry_Click(object sender, System.EventArgs e)
        {
            TestSteps nextStep = testStep;
            switch (testStep)
            {
                case TestSteps.Environment2:                // Don't repeat single FRQ test, repeat both Environment tests
                    // Antenna and Frequency go back to None because returning to Environment1 runs
                    // Environment1, Antenna, Frequency and Environment2 again, in that order.
                    beaconFunctionTestResult.Antenna = BeaconFunctionTestResult.TestResults.None;
                    beaconFunctionTestResult.Frequency = BeaconFunctionTestResult.TestResults.None;
                    nextStep = TestSteps.Environment1;
                    break;

                case TestSteps.CheckBatteries:              // Don't repeat VDD, but battery check to ensure existing batteries
                    // Going back to PlugBatteries shows the insert prompt again and restarts the
                    // Startup part before the battery check repeats.
                    nextStep = TestSteps.PlugBatteries;
                    break;

                default:
                    break;
            }

            PerformNextStep(nextStep);
        }

        /// <summary>
        /// Skip is shown only for the light sensor retries, the key and switch prompts, the
        /// earphone prompts and SwitchOff; any other step falls through the switch and does
        /// nothing.
        /// </summary>
        private void buttonSkip_Click(object sender, System.EventArgs e)
        {
            switch (testStep)
            {
                // The plain increment goes from FreeLightSensor to CoverLightSensorPrepare and
                // from CoverLightSensor to SenderLed. These steps are reached only for non-Element
                // devices, for which CalculateNextStep would give the same steps.
                case TestSteps.FreeLightSensor:
                case TestSteps.CoverLightSensor:
                    beaconFunctionTestResult.LightSensor = BeaconFunctionTestResult.TestResults.Failed; // mark LightSensor failed to omit LightSensorRatio test
                    PerformNextStep();
                    return; // lightSensorRatio will be checked by test task

                // For the key, switch and earphone prompts the part is still waiting. The form
                // records the value and aborts the part, and the step moves on only when
                // OnTaskCompletedHandler receives the task's completion.
                case TestSteps.PressLeftKey:
                    beaconFunctionTestResult.KeyBoardLeftValue = false;
                    meltafenControl.BeaconFunctionTestAbortMELTAFEN(); // skip on fail
                    return; //test result will be set from the task

                case TestSteps.PressRightKey:
                    beaconFunctionTestResult.KeyBoardRightValue = false;
                    meltafenControl.BeaconFunctionTestAbortMELTAFEN(); // skip on fail
                    return; //test result will be set from the task

                case TestSteps.SwitchToSearch:
                    beaconFunctionTestResult.KeyBoardSearchValue = false;
                    meltafenControl.BeaconFunctionTestAbortMELTAFEN(); // skip on fail
                    return; //test result will be set from the task

                case TestSteps.SwitchToSend:
                    beaconFunctionTestResult.KeyBoardSendValue = false;
                    meltafenControl.BeaconFunctionTestAbortMELTAFEN(); // skip on fail
                    return; //test result will be set from the task

                case TestSteps.PlugEarPhone:
                case TestSteps.UnplugEarPhone:
                    beaconFunctionTestResult.EarPhone = BeaconFunctionTestResult.TestResults.Failed; // mark test result failed for Earphone test
                    meltafenControl.BeaconFunctionTestAbortMELTAFEN(); // skip on fail
                    return; //test result will be set from the task
                // The overall Passed or Failed is decided when the SwitchOff completion arrives,
                // the same as when the device is switched off.
                case TestSteps.SwitchOff:
                    beaconFunctionTestResult.Switchoff = BeaconFunctionTestResult.TestResults.Failed;
                    meltafenControl.BeaconFunctionTestAbortMELTAFEN(); // skip on fail
                    return;
            }
        }

        /// <summary>
        /// Shown only at SelectDevice; closing while the test is Running at that step makes
        /// FunctionTestStepForm_Closing show FunctionTestImpossibleForm.
        /// </summary>
        private void labelDeviceNotInList_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Moves by exactly one enum value, without the model, failure and licence rules of
        /// CalculateNextStep. It is used for the first step and for skipping a light sensor step.
        /// Called at Finished it would produce a value past the enum, which PerformNextStep rejects
        /// with an exception.
        /// </summary>
        private void PerformNextStep()
        {
            PerformNextStep((TestSteps)((int)testStep + 1));
        }

        /// <summary>
        /// Loads the step picture from the assembly's embedded resources. It returns null when no
        /// resource has that name or its bytes aren't a readable image, which leaves the picture
        /// box empty. The stream stays open because an image made by Image.FromStream needs it for
        /// the image's lifetime.
        /// </summary>
        private static Image GetImage(TestSteps testSteps, DeviceModel model)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream(GetImageResourceName(assembly.GetName().Name + ".Resources", testSteps, model));
            if (stream != null)
            {
                try
                {
                    return Bitmap.FromStream(stream);
                }
                catch (ArgumentException)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Builds root + "." + model set + "." + picture name + ".jpg"; for example Element at
        /// PressRightKey gives root + ".ELEMENT.RechteTaste.jpg". Steps without a picture of their
        /// own get the set's Ruheposition picture. The ELEMENT set has no pictures for the steps
        /// that CalculateNextStep skips for Element devices.
        /// </summary>
        private static string GetImageResourceName(string resourcesRoot, TestSteps step, DeviceModel model)
        {
            switch (model)
            {
                // Unknown is the model before a device is accepted and whenever reading it fails,
                // so only the early steps have their own pictures here.
                case DeviceModel.Unknown:
                    switch (step)
                    {
                        case TestSteps.Idle:
                        case TestSteps.InitSystem:
                        case TestSteps.VisualCheck:
                            return resourcesRoot + ".UNKNOWN.OptischeKontrolle.jpg";
                        case TestSteps.PlugBatteryAdaper:
                            return resourcesRoot + ".UNKNOWN.Einlegen.jpg";
                        default:
                            return resourcesRoot + ".UNKNOWN.Ruheposition.jpg";
                    }
                case DeviceModel.Element:
                    switch (step)
                    {
                        case TestSteps.Idle:
                        case TestSteps.InitSystem:
                        case TestSteps.VisualCheck:
                            return resourcesRoot + ".ELEMENT.OptischeKontrolle.jpg";
                        case TestSteps.PlugBatteryAdaper:
                            return resourcesRoot + ".ELEMENT.Einlegen.jpg";
                        case TestSteps.DisplayPattern:
                            return resourcesRoot + ".ELEMENT.LCD.jpg";
                        case TestSteps.PressRightKey:
                            return resourcesRoot + ".ELEMENT.RechteTaste.jpg";
                        case TestSteps.SwitchToSearch:
                            return resourcesRoot + ".ELEMENT.AufSearch.jpg";
                        case TestSteps.SwitchToSend:
                            return resourcesRoot + ".ELEMENT.AufSend.jpg";
                        case TestSteps.UnplugBatteryAdaper:
                            return resourcesRoot + ".ELEMENT.Entfernen.jpg";
                        case TestSteps.PlugBatteries:
                            return resourcesRoot + ".ELEMENT.BatterienEinlegen.jpg";
                        case TestSteps.CheckBatteries:
                        case TestSteps.Finish2:
                        case TestSteps.UpdateServiceList:
                        case TestSteps.UpdateNextService:
                            return resourcesRoot + ".ELEMENT.OptischeKontrolle.jpg";
                        case TestSteps.SwitchOff:
                            return resourcesRoot + ".ELEMENT.Ausschalten.jpg";
                        default:
                            return resourcesRoot + ".ELEMENT.Ruheposition.jpg";
                    }
                // Every DeviceModel other than Unknown and Element uses the PULSE set.
                default:
                    switch (step)
                    {
                        case TestSteps.Idle:
                        case TestSteps.InitSystem:
                        case TestSteps.VisualCheck:
                            return resourcesRoot + ".PULSE.OptischeKontrolle.jpg";
                        case TestSteps.PlugBatteryAdaper:
                            return resourcesRoot + ".PULSE.Einlegen.jpg";
                        case TestSteps.DisplayPattern:
                            return resourcesRoot + ".PULSE.LCD.jpg";
                        case TestSteps.CoverLightSensorPrepare:
                        case TestSteps.CoverLightSensor:
                            return resourcesRoot + ".PULSE.Abgedeckt.jpg";
                        case TestSteps.PressLeftKey:
                            return resourcesRoot + ".PULSE.LinkeTaste.jpg";
                        case TestSteps.PressRightKey:
                            return resourcesRoot + ".PULSE.RechteTaste.jpg";
                        case TestSteps.SwitchToSearch:
                            return resourcesRoot + ".PULSE.AufSearch.jpg";
                        case TestSteps.SwitchToSend:
                            return resourcesRoot + ".PULSE.AufSend.jpg";
                        case TestSteps.PlugEarPhone:
                            return resourcesRoot + ".PULSE.OhrhoererAnschliessen.jpg";
                        case TestSteps.UnplugEarPhone:
                            return resourcesRoot + ".PULSE.OhrhoererEntfernen.jpg";
                        case TestSteps.UnplugBatteryAdaper:
                            return resourcesRoot + ".PULSE.Entfernen.jpg";
                        case TestSteps.PlugBatteries:
                            return resourcesRoot + ".PULSE.BatterienEinlegen.jpg";
                        case TestSteps.CheckBatteries:
                            return resourcesRoot + ".PULSE.OptischeKontrolle.jpg";
                        case TestSteps.Compass:
                            return resourcesRoot + ".PULSE.Rotieren.jpg";
                        case TestSteps.Finish2:
                        case TestSteps.UpdateServiceList:
                        case TestSteps.UpdateNextService:
                            return resourcesRoot + ".PULSE.OptischeKontrolle.jpg";
                        case TestSteps.SwitchOff:
                            return resourcesRoot + ".PULSE.Ausschalten.jpg";
                        default:
                            return resourcesRoot + ".PULSE.Ruheposition.jpg";
                    }
            }
        }

        /// <summary>
        /// Runs one step: it stores it in testStep, resets the screen and shows the step picture.
        /// It then either starts one task part and returns, so that the step ends in
        /// OnTaskCompletedHandler, or shows controls and waits for a button. Idle only clears the
        /// text, and Finished closes the form.
        /// </summary>
        private void PerformNextStep(TestSteps step)
        {
            testStep = step;

            DeviceModel model;
            // If reading ActualBeacon.Model throws, for example while ActualBeacon is null before
            // a device is chosen, the step falls back to Unknown and the UNKNOWN pictures.
            try
            {
                model = beaconFunctionTestResult.ActualBeacon.Model;
            }
            catch (Exception)
            {
                model = DeviceModel.Unknown;
            }

            // Every step starts from the same screen. buttonContinue.Enabled and panelVisualCheck
            // are not part of this reset and are set by the steps that need them.
            radioButtonYes.Visible = false;
            radioButtonNo.Visible = false;
            radioButtonNextServiceAuto.Visible = false;
            radioButtonNextServiceManual.Visible = false;
            radioButtonNextServiceNone.Visible = false;
            buttonContinue.Visible = false;
            buttonSkip.Visible = false;
            buttonRetry.Visible = false;
            pictureBoxInfo.Image = GetImage(testStep, model);
            pictureBoxInfo.Visible = true;
            listViewBeacons.Visible = false;
            labelDeviceNotInList.Visible = false;
            dateTimePickerNextService.Visible = false;

            switch (testStep)
            {
                case TestSteps.Idle:
                    labelStepInfo.Text = "";
                    return;
                case TestSteps.InitSystem:
                    labelStepInfo.Text = MultiLang.ml.ml_string(304, "Test system is being prepared.");
                    // Running is set here and stays until an end state replaces it; from now on a
                    // closing form counts as an aborted test.
                    meltafenControl.BeaconFunctionTestStart(null,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Init,
                        beaconFunctionTestResult);

                    beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Running;
                    return;
                // No part runs here. The step waits for Continue, and the five visual results stay
                // Running until buttonContinue_Click records them.
                case TestSteps.VisualCheck:
                    // start manual check
                    panelVisualCheck.Visible = true;
                    buttonContinue.Visible = true;
                    buttonContinue.Enabled = true;
                    buttonContinue.Focus();
                    labelStepInfo.Text = MultiLang.ml.ml_string(207, "Are the following parts not damaged and mechanically functional?");
                    beaconFunctionTestResult.VisualMainSwitch = BeaconFunctionTestResult.TestResults.Running;
                    beaconFunctionTestResult.VisualDisplay = BeaconFunctionTestResult.TestResults.Running;
                    beaconFunctionTestResult.VisualHousing = BeaconFunctionTestResult.TestResults.Running;
                    beaconFunctionTestResult.VisualBatteryCase = BeaconFunctionTestResult.TestResults.Running;
                    beaconFunctionTestResult.VisualBatteryContacts = BeaconFunctionTestResult.TestResults.Running;
                   return;

                // Its completion closes the form when BeaconOnAdapter is false and otherwise moves
                // on to DetectDeviceOnAdapter.
                case TestSteps.PlugBatteryAdaper:
                    // start battery-voltage test
                    panelVisualCheck.Visible = false;
                    buttonContinue.Focus();
                    labelStepInfo.Text = MultiLang.ml.ml_string(213, "Please insert the device into the test adapter as shown. Switch the device to SEND.");

                    meltafenControl.BeaconFunctionTestStart(null,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.DutOnAdapter,
                        beaconFunctionTestResult);
                    return;

                // The three connection results stay Running until ReadInformation sets them
                // Passed. On completion, a device found by DetectDut skips SelectDevice.
                case TestSteps.DetectDeviceOnAdapter:
                    beaconFunctionTestResult.DeviceStartup = BeaconFunctionTestResult.TestResults.Running;
                    beaconFunctionTestResult.Firmware = BeaconFunctionTestResult.TestResults.Running;
                    beaconFunctionTestResult.WlinkVisible = BeaconFunctionTestResult.TestResults.Running;
                    
                    panelVisualCheck.Visible = false;
                    buttonContinue.Focus();
                    labelStepInfo.Text = MultiLang.ml.ml_string(690, "Start communication with device.");

                    meltafenControl.BeaconFunctionTestStart(null,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.DetectDut,
                        beaconFunctionTestResult);
                    return;

                // Continue stays disabled until OnAddHandler lists the first device. PowerUp's
                // completion leaves nextStep null, so this step ends only through Continue or the
                // not-in-list label.
                case TestSteps.SelectDevice:
                    buttonContinue.Visible = true;
                    buttonContinue.Enabled = false;
                    pictureBoxInfo.Visible = false;
                    listViewBeacons.Visible = true;
                    labelDeviceNotInList.Visible = true;
                    listViewBeacons.Select();
                    labelStepInfo.Text = MultiLang.ml.ml_string(214, "Please select the device to be tested form the adjacent list. \n\nIn case the device is not listed, check if the W-Link is turned on and set to the correct regional setting:\n\nEurope: Region A\nUS, CA, NZ: Region B");
                    this.meltafenControl.ActiveBeaconList.Clear();
                    this.meltafenControl.Search = true;
				    this.meltafenControl.BeaconFunctionTestStart(null,
					    TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.PowerUp,
					    beaconFunctionTestResult);
                    return;

                // Reaching this step means a device was found or chosen, so the connection results
                // are set Passed before reading starts.
                case TestSteps.ReadInformation:
                    beaconFunctionTestResult.DeviceStartup = BeaconFunctionTestResult.TestResults.Passed;
                    beaconFunctionTestResult.Firmware = BeaconFunctionTestResult.TestResults.Passed;
                    beaconFunctionTestResult.WlinkVisible = BeaconFunctionTestResult.TestResults.Passed;
                    beaconFunctionTestResult.WLink = BeaconFunctionTestResult.TestResults.Passed;

                    labelStepInfo.Text = MultiLang.ml.ml_string(302, "The equipment is initialized and read.");
                    // From here on every part receives ActualBeacon, set either by DetectDut or by
                    // the choice at SelectDevice.
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.ReadInformation,
                        beaconFunctionTestResult);
                    return;

                // Bypassed when ReadInformation's completion jumps to SetupBeacon for the golden
                // device.
                case TestSteps.ReadConfiguration:
                    labelStepInfo.Text = MultiLang.ml.ml_string(302, "The equipment is initialized and read.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.ReadConfiguration,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.SetupBeacon:
                    labelStepInfo.Text = MultiLang.ml.ml_string(302, "The equipment is initialized and read.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Setup,
                        beaconFunctionTestResult);
                    return;

                // Measuring steps mark their own result Running and hand the shared result object
                // to the part. The completion handler checks only the Environment, light sensor
                // and battery results and otherwise just moves on.
                case TestSteps.SelfTest:
                    labelStepInfo.Text = MultiLang.ml.ml_string(215, "Initiating self-test.");
                    beaconFunctionTestResult.SelfTest = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Selftest,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Current:
                    labelStepInfo.Text = MultiLang.ml.ml_string(216, "Testing power consumption.");
                    beaconFunctionTestResult.Current = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Current,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.MinVoltage:
                    labelStepInfo.Text = MultiLang.ml.ml_string(217, "Testing at minimum voltage.");
                    beaconFunctionTestResult.MinVoltage = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.MinVoltage,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.MaxVoltage:
                    labelStepInfo.Text = MultiLang.ml.ml_string(218, "Testing at maximum voltage.");
                    beaconFunctionTestResult.MaxVoltage = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.MaxVoltage,
                        beaconFunctionTestResult);
                    return;

                // Environment1 and Environment2 run the same Environment part and share one
                // result; a Failed result halts the flow with Retry in OnTaskCompletedHandler.
                case TestSteps.Environment1:
                    labelStepInfo.Text = MultiLang.ml.ml_string(301, "The environment is examined for disturbances.");
                    beaconFunctionTestResult.Environment = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Environment,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Antenna:
                    labelStepInfo.Text = MultiLang.ml.ml_string(300, "The receiving antennas are being tested.");
                    beaconFunctionTestResult.Antenna = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Antenna,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Frequency:
                    labelStepInfo.Text = MultiLang.ml.ml_string(299, "457kHz system test running.");
                    beaconFunctionTestResult.Frequency = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Frequency,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Environment2:
                    labelStepInfo.Text = MultiLang.ml.ml_string(298, "The environment is examined for disturbances.");
                    beaconFunctionTestResult.Environment = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Environment,
                        beaconFunctionTestResult);
                    return;
                
                // Starts the pattern part only; DisplayPattern then waits for the operator's Yes
                // or No, and DisplayPatternStop runs the stop part.
                case TestSteps.DisplayPatternStart:
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.DisplayPatternStart,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.DisplayPattern:
                    radioButtonYes.Visible = true;
                    radioButtonYes.Checked = true;
                    radioButtonNo.Visible = true;
                    buttonContinue.Visible = true;
                    buttonContinue.Focus();
                    labelStepInfo.Text = MultiLang.ml.ml_string(219, "Please check the display on the device. Does it match the presentation on the picture?");
                    beaconFunctionTestResult.DisplayPattern = BeaconFunctionTestResult.TestResults.Running;
                    return;

                case TestSteps.DisplayPatternStop:
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.DisplayPatternStop,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.DisplayBacklight:
                    labelStepInfo.Text = MultiLang.ml.ml_string(220, "Testing LCD backlight.");
                    beaconFunctionTestResult.Backlight = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Backlight,
                        beaconFunctionTestResult);
                    return;

                // LightSensor stays Running across both light steps. The AmbientBright and
                // AmbientDark parts are judged on completion through LightSensorEnvironmentCheck
                // and LightSensorDutCheck.
                case TestSteps.FreeLightSensor:
                    labelStepInfo.Text = MultiLang.ml.ml_string(221, "Testing ambient light sensor. Do not cover the sensor during the test.");
                    beaconFunctionTestResult.LightSensor = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.AmbientBright,
                        beaconFunctionTestResult);
                    return;

                // No part runs here: the operator covers the display and presses Continue, which
                // leads to CoverLightSensor.
                case TestSteps.CoverLightSensorPrepare:
                    buttonContinue.Visible = true;
                    buttonContinue.Focus();
                    labelStepInfo.Text = MultiLang.ml.ml_string(244, "During this test the display must be completely covered with a photoresist item.");
                    return;

                case TestSteps.CoverLightSensor:
                    labelStepInfo.Text = MultiLang.ml.ml_string(222, "Testing light sensor.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.AmbientDark,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.SenderLed:
                    labelStepInfo.Text = MultiLang.ml.ml_string(223, "Testing the SEND-Control LED.");
                    beaconFunctionTestResult.SenderLed = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.SendLed,
                        beaconFunctionTestResult);
                    return;

                // This is the only key step that sets KeyBoard to Running, and it is skipped for
                // Element devices, which start at PressRightKey.
                case TestSteps.PressLeftKey:
                    buttonSkip.Visible = true;
                    labelStepInfo.Text = MultiLang.ml.ml_string(224, "Press the LEFT button for one second, release it and wait for the next prompt. If no reaction, skip step.");
                    beaconFunctionTestResult.KeyBoard = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.ButtonLeft,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.PressRightKey:
                    buttonSkip.Visible = true;
                    labelStepInfo.Text = MultiLang.ml.ml_string(225, "Press the RIGHT button for one second, release it and wait for the next prompt. If no reaction, skip step.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.ButtonRight,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.SwitchToSearch:
                    buttonSkip.Visible = true;
                    labelStepInfo.Text = MultiLang.ml.ml_string(226, "Please switch the device to SEARCH.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.SwitchSearch,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.SwitchToSend:
                    buttonSkip.Visible = true;
                    labelStepInfo.Text = MultiLang.ml.ml_string(227, "Please switch the device to SEND.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.SwitchSend,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Speaker:
                    labelStepInfo.Text = MultiLang.ml.ml_string(228, "Testing the speaker.");
                    beaconFunctionTestResult.Speaker = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Loudspeaker,
                        beaconFunctionTestResult);
                    return;

                // The plug and unplug prompts start parts that wait on the jack. Skip marks
                // EarPhone Failed and aborts the waiting part.
                case TestSteps.PlugEarPhone:
                    buttonSkip.Visible = true;
                    labelStepInfo.Text = MultiLang.ml.ml_string(229, "Please plug in the earphone plug.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.EarphonePlug,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.EarPhonePlugged:
                    labelStepInfo.Text = MultiLang.ml.ml_string(230, "Testing earphone jack.");
                    beaconFunctionTestResult.EarPhone = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Earphone,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.UnplugEarPhone:
                    buttonSkip.Visible = true;
                    labelStepInfo.Text = MultiLang.ml.ml_string(231, "Please remove the earphone plug.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.EarphoneUnplug,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Acceleration:
                    labelStepInfo.Text = MultiLang.ml.ml_string(234, "Testing acceleration-sensor.\n\nAttention:\nThe tester and device must be absolutely still with no vibrations and motion!");
                    beaconFunctionTestResult.Acceleration = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Acceleration,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Finish1:
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.FinishPart1,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.UnplugBatteryAdaper:
                    buttonContinue.Focus();
                    labelStepInfo.Text = MultiLang.ml.ml_string(236, "Please remove the device from the test adapter. The switch should remain on SEND.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.RemoveDut,
                        beaconFunctionTestResult);
                    return;

                // Every "80" in the localized prompt is replaced by BatteriesValueMin, so the text
                // shows the configured limit; with a limit of 75 it would ask for "min 75%".
                case TestSteps.PlugBatteries:
                    buttonContinue.Focus();
                    labelStepInfo.Text = MultiLang.ml.ml_string(237, "Please insert new batteries (min 80%) into the device.").Replace("80", beaconFunctionTestResult.actualLimits.BatteriesValueMin.ToString());
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Startup,
                        beaconFunctionTestResult);
                    return;
                // A Failed result halts the flow with Retry, which leads back to PlugBatteries.
                case TestSteps.CheckBatteries:
                    labelStepInfo.Text = MultiLang.ml.ml_string(297, "The batteries are being examined.");
                    beaconFunctionTestResult.Batteries = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Battery,
                        beaconFunctionTestResult);
                    return;

                // Skipped for Element devices; otherwise the part runs while the operator rotates
                // the device.
                case TestSteps.Compass:
                    labelStepInfo.Text = MultiLang.ml.ml_string(232, "Holding horizontally, rotate the device steadily until next prompt.");
                    beaconFunctionTestResult.Compass = BeaconFunctionTestResult.TestResults.Running;
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.Compass,
                        beaconFunctionTestResult);
                    return;

                case TestSteps.Finish2:
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.FinishPart2,
                        beaconFunctionTestResult);
                    return;

                // Waits for Continue. CalculateNextStep skips this step after a failed test,
                // without the dongle's LicenceCheckChangeServiceDate, or for the
                // GoldenDeviceSerialNb device.
                case TestSteps.AskUpdateNextService:
                    this.radioButtonNextServiceAuto.Visible = true;
                    this.radioButtonNextServiceManual.Visible = true;
                    this.radioButtonNextServiceNone.Visible = true;
                    buttonContinue.Visible = true;
                    this.pictureBoxInfo.Visible = false;
                    this.dateTimePickerNextService.Visible = true;
                    {
                        String value;
                        // The date is set before the option. Setting the picker value can fire
                        // dateTimePickerNextService_ValueChanged, which checks Manual, and the
                        // option switch below then restores the saved choice.
                        if (Setup.Configuration.GetString("/Configuration/Test/NextService/Date", out value))
                        {
                            // A date saved by an earlier manual choice is offered; without one,
                            // the picker shows the automatic date.
                            this.dateTimePickerNextService.Value = DateTimeHelper.FixedStringToDate(Setup.Configuration.GetString("/Configuration/Test/NextService/Date", Configuration.GetValueOptions.None));
                        }
                        else
                        {
                            this.dateTimePickerNextService.Value = this.beaconFunctionTestResult.ActualServiceDateTime.AddMonths(beaconFunctionTestResult.actualLimits.DeviceServiceInterval);

                        }

                        // A missing option comes back as an empty string and, like any unknown
                        // value, lands in default with "auto".
                        switch (Setup.Configuration.GetString("/Configuration/Test/NextService/Option", Configuration.GetValueOptions.EmptyStringIfNotFound))
                        {
                            case "auto":
                            default:
                                radioButtonNextServiceAuto.Checked = true;
                                break;
                            case "manual":
                                radioButtonNextServiceManual.Checked = true;
                                break;
                            case "none":
                                radioButtonNextServiceNone.Checked = true;
                                break;
                        }
                        // The auto option shows the interval, for example "In 12 months" for a
                        // DeviceServiceInterval of 12.
                        radioButtonNextServiceAuto.Text = String.Format(MultiLang.ml.ml_string(853, "In {0} months"), beaconFunctionTestResult.actualLimits.DeviceServiceInterval);

                        labelStepInfo.Text = MultiLang.ml.ml_string(296, "Update date for next maintenance.");
                    }
                    return;

                // No operator input: its completion may fill NextServiceDateTime before
                // UpdateNextService starts.
                case TestSteps.UpdateServiceList:
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                            TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.UpdateServiceList,
                            beaconFunctionTestResult);
                    break;

                case TestSteps.UpdateNextService:
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                            TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.UpdateNextService,
                            beaconFunctionTestResult);
                    break;

                // The completion of the SwitchOff part decides the overall result. Skip marks
                // Switchoff Failed and aborts the waiting part.
                case TestSteps.SwitchOff:
                    buttonSkip.Visible = true;
                    labelStepInfo.Text = MultiLang.ml.ml_string(239, "The functional test has been completed. Please turn the device OFF.");
                    meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon,
                        TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN.Parts.SwitchOff,
                        beaconFunctionTestResult);
                    return;

                // Closing here finds TestOverAllResult already Passed or Failed, so the Closing
                // handler doesn't mark it Aborted.
                case TestSteps.Finished:
                    this.Close();
                    return;

                // Every TestSteps member has a case, so only a value past Finished reaches here,
                // for example from PerformNextStep() called at Finished.
                default:
                    throw new IndexOutOfRangeException(MultiLang.ml.ml_string(240, "Undefined status in test steps.") + testStep.ToString());

            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only what the designer placed in components, such as the timer; the event
            // subscriptions are removed in FunctionTestStepForm_Closing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Is called, when the BeaconList object makes an event. This funtion must be delegated
        /// by calling functionOfBeaconListModification = new BeaconList.AddDelegate(OnModificationHandler)
        /// and subscribed by calling beaconList.ModifiyEvent += functionOfBeaconListModification.
        /// This function is controlled by the getting event. The sender is private because of safety.
        /// The sender is replaced by the interface to the beacon list, because he has to make this modification.
        /// </summary>
        private delegate void OnAddHandlerInvoker(Beacon addedBeacon);
        /// <summary>
        /// BeaconList events may come from another thread. BeginInvoke queues the same call on the
        /// UI thread and returns at once. On the UI thread a row is added, the first row is
        /// selected if nothing is selected, and Continue is enabled, which is what lets the
        /// operator leave SelectDevice.
        /// </summary>
        private void OnAddHandler(Beacon addedBeacon)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnAddHandlerInvoker(OnAddHandler),
                    new Object[] { addedBeacon });
            }
            else
            {
                lock (this)
                {
                    String text = String.Format("{0} {1} {2}",
                        addedBeacon.MacAddrString,
                        addedBeacon.Information.SerialNumber,
                        addedBeacon.Information.InventoryNumber);
                    listViewBeacons.Items.Add(text);

                    // Preselecting row 0 when nothing is selected, as for the first device found,
                    // lets Continue work without a click in the list.
                    if (listViewBeacons.SelectedIndices.Count == 0)
                    {
                        this.listViewBeacons.Items[0].Selected = true;
                    }

                    buttonContinue.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Is called, when the BeaconList object makes an event. This funtion must be delegated
        /// by calling functionOfBeaconListModification = new BeaconList.AddDelegate(OnModificationHandler)
        /// and subscribed by calling beaconList.ModifiyEvent += functionOfBeaconListModification.
        /// This function is controlled by the getting event. The sender is private because of safety.
        /// The sender is replaced by the interface to the beacon list, because he has to make this modification.
        /// </summary>
        private delegate void OnRemoveHandlerInvoker(Beacon removedBeacon);
        /// <summary>
        /// Deletes the first row whose text contains the removed beacon's MAC string; with no match
        /// nothing changes. Later rows move up one index, the same as later entries in
        /// ActiveBeaconList would.
        /// </summary>
        private void OnRemoveHandler(Beacon removedBeacon)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnRemoveHandlerInvoker(OnRemoveHandler),
                    new Object[] { removedBeacon });
            }
            else
            {
                lock (this)
                {
                    String macAddr = removedBeacon.MacAddrString;
                    for (int i = 0; i < listViewBeacons.Items.Count; i++)
                    {
                        if (this.listViewBeacons.Items[i].Text.IndexOf(macAddr) != -1)
                        {
                            listViewBeacons.Items.RemoveAt(i);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Is called, when the BeaconList object makes an event. This funtion must be delegated
        /// by calling functionOfBeaconListModification = new BeaconList.AddDelegate(OnModificationHandler)
        /// and subscribed by calling beaconList.ModifiyEvent += functionOfBeaconListModification.
        /// This function is controlled by the getting event. The sender is private because of safety.
        /// The sender is replaced by the interface to the beacon list, because he has to make this modification.
        /// </summary>
        private delegate void OnModifyHandlerInvoker(Beacon modifiedBeacon);
        /// <summary>
        /// Uses the same row search as OnRemoveHandler and rebuilds the row text, so serial and
        /// inventory numbers read after discovery appear in the list.
        /// </summary>
        private void OnModifyHandler(Beacon modifiedBeacon)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnModifyHandlerInvoker(OnModifyHandler),
                    new Object[] { modifiedBeacon });
            }
            else
            {
                lock (this)
                {
                    String macAddr = modifiedBeacon.MacAddrString;
                    for (int i = 0; i < listViewBeacons.Items.Count; i++)
                    {
                        if (this.listViewBeacons.Items[i].Text.IndexOf(macAddr) != -1)
                        {
                            String text = String.Format("{0} {1} {2}",
                                modifiedBeacon.MacAddrString,
                                modifiedBeacon.Information.SerialNumber,
                                modifiedBeacon.Information.InventoryNumber);
                            listViewBeacons.Items[i].Text = text;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every finished task part ends here, moved to the UI thread. Only completions of
        /// TaskBeaconFunctionTestMELTAFEN count. A result other than Success or ErrorAbort aborts
        /// the test and closes the form. Otherwise the step checks below may close, show Retry,
        /// change the next step or cancel it, and then PerformNextStep runs it.
        /// </summary>
        private void OnTaskCompletedHandler(object source, TaldaLia.Scheduling.TaskCompletedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<TaldaLia.Scheduling.TaskCompletedEventArgs>(this.OnTaskCompletedHandler), new Object[] { source, e });
            }
            else
            {
                // Comparing with GetType excludes derived task types as well as every other task.
                if (e.Task.GetType() == typeof(TaldaLia.Scheduling.Tasks.TaskBeaconFunctionTestMELTAFEN))
                {
                    // ErrorAbort is let through like Success, so a part stopped by the Skip button
                    // still moves the test on.
                    if ((e.Result != Result.Success) && (e.Result != Result.ErrorAbort))
                    {
                        this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;

                        MessageBox.Show(
                            MultiLang.ml.ml_string(295, "An error occured. The test is aborted."),
                            MultiLang.ml.ml_string(128, "Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                        // TestOverAllResult is already Aborted, so the Closing handler only
                        // unsubscribes, aborts and cleans up.
                        Close();
                        return;
                    }

                    // Locks on the form; the same lock is taken by the beacon list handlers, which
                    // also run on the UI thread.
                    lock (this)
                    {
                        // The default successor; the cases below may override it, or set it to
                        // null to wait on the current step.
                        TestSteps? nextStep = CalculateNextStep(testStep);

                        switch (testStep)
                        {
                            case TestSteps.PlugBatteryAdaper:
                                // Closing while still Running at PlugBatteryAdaper makes the
                                // Closing handler show FunctionTestImpossibleForm.
                                if (!this.beaconFunctionTestResult.BeaconOnAdapter)
                                {
                                    this.Close();
                                    return;
                                }
                                break;

                            case TestSteps.DetectDeviceOnAdapter:
                                // DetectDeviceOnAdapter goes straight to ReadInformation when a
                                // device was found; otherwise CalculateNextStep gives
                                // SelectDevice.
                                if (this.beaconFunctionTestResult.ActualBeacon != null)
                                {
                                    nextStep = TestSteps.ReadInformation;
                                }
                                break;

                            case TestSteps.SelectDevice:
                                // PowerUp completing doesn't end SelectDevice; only Continue does.
                                nextStep = null;
                                break;

                            case TestSteps.ReadInformation:
                                // The device whose serial equals the dongle's GoldenDeviceSerialNb
                                // must pass CheckFunctionTestGoldenDevice for its model and
                                // firmware, or the test aborts.
                                if (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber)
                                {
                                    if (!Beacon.CheckFunctionTestGoldenDevice(beaconFunctionTestResult.ActualBeacon.Model, this.beaconFunctionTestResult.BeaconSwVersion))
                                    {
                                        this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                                        MessageBox.Show(
                                            "Golden device has an unexpected model/firmware",
                                            MultiLang.ml.ml_string(128, "Error"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error
                                        );
                                        Close();
                                        return;
                                    }

                                    // When BeaconSwVersion.Check(3, 20) is false,
                                    // ReadConfiguration is bypassed by going straight to
                                    // SetupBeacon.
                                    if (!this.beaconFunctionTestResult.BeaconSwVersion.Check(3, 20))
                                    {
                                        nextStep = TestSteps.SetupBeacon;
                                    }
                                }
                                else
                                {
                                    // Any other device must pass CheckFunctionTest; otherwise the
                                    // message shows the version from
                                    // GetRequiredFunctionTestFirmware and the test aborts.
                                    if (!Beacon.CheckFunctionTest(beaconFunctionTestResult.ActualBeacon.Model, beaconFunctionTestResult.BeaconSwVersion))
                                    {
                                        this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                                        MessageBox.Show(
                                            String.Format(MultiLang.ml.ml_string(607, "One or more of the selected devices have an outdated firmware version. Please update to version {0} or higher"),
                                                Beacon.GetRequiredFunctionTestFirmware(beaconFunctionTestResult.ActualBeacon.Model).ToString()),
                                            MultiLang.ml.ml_string(128, "Error"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error
                                        );
                                        Close();
                                        return;
                                    }

                                    // A run that needs the golden device rejects every other
                                    // serial number here.
                                    if (goldenDeviceNeeded)
                                    {
                                        beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                                        MessageBox.Show(
                                            MultiLang.ml.ml_string(305, "Selected device is not the Golden Device."),
                                            MultiLang.ml.ml_string(128, "Error"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error
                                        );
                                        Close();
                                        return;
                                    }
                                }

                                // The file name and limits are prepared only after the device is
                                // accepted. GetLimits returning false and any exception from it
                                // both count as having no limits, and the test aborts with
                                // NoValidLimitFileForm. Later steps read actualLimits, for example
                                // DeviceServiceInterval and BatteriesValueMin.
                                this.beaconFunctionTestResult.SetFileName();

                                bool gotLimits = false;
                                try
                                {
                                    if (this.beaconFunctionTestResult.GetLimits())
                                    {
                                        gotLimits = true;
                                    }
                                }
                                catch
                                {
                                }

                                if (!gotLimits)
                                {
                                    this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;

                                    NoValidLimitFileForm errorMessageForm = new NoValidLimitFileForm();
                                    errorMessageForm.ShowDialog();
                                    this.Close();
                                    return;
                                }
                                break;
	                        
                            // A Failed environment keeps the step with Retry on screen, and Retry
                            // repeats Environment1 alone.
                            case TestSteps.Environment1:
                                if (beaconFunctionTestResult.Environment == BeaconFunctionTestResult.TestResults.Failed)
                                {
                                    buttonRetry.Visible = true;
                                    buttonRetry.Select();
                                    labelStepInfo.Text = MultiLang.ml.ml_string(205, "The current environmental conditions inhibit a diagnostic test. Please remove all interference and try again.");
                                    nextStep = null;
                                }
                                break;

	                        // Retry from here goes back to Environment1 and resets Antenna and
	                        // Frequency, see buttonRetry_Click.
	                        case TestSteps.Environment2:
		                        if (beaconFunctionTestResult.Environment == BeaconFunctionTestResult.TestResults.Failed)
		                        {
			                        buttonRetry.Visible = true;
			                        buttonRetry.Select();
			                        labelStepInfo.Text = MultiLang.ml.ml_string(205, "The current environmental conditions inhibit a diagnostic test. Please remove all interference and try again.");
			                        nextStep = null;
		                        }
		                        break;

                            // Retry reruns the bright measurement; Skip marks LightSensor Failed
                            // and moves on to CoverLightSensorPrepare.
                            case TestSteps.FreeLightSensor:
                                if (!beaconFunctionTestResult.LightSensorEnvironmentCheck)
                                {
                                    buttonRetry.Visible = true;
                                    buttonRetry.Select();
                                    buttonSkip.Visible = true;
                                    labelStepInfo.Text = MultiLang.ml.ml_string(689, "Ambient light sensor test failed. Improve ambient light and try again.");
                                    nextStep = null;
                                }
                                break;

                            // Retry reruns the dark measurement without the prepare prompt; Skip
                            // marks LightSensor Failed and moves on to SenderLed.
                            case TestSteps.CoverLightSensor:
                                if (!beaconFunctionTestResult.LightSensorDutCheck)
                                {
                                    buttonRetry.Visible = true;
                                    buttonRetry.Select();
                                    buttonSkip.Visible = true;
                                    labelStepInfo.Text = MultiLang.ml.ml_string(688, "Ambient light sensor test failed. Improve shielding and retry.");
                                    nextStep = null;
                                }
                                break;

                            // The message shows the measured BatteriesValue in place of each "80",
                            // and the picture switches to the UNKNOWN set's default; Retry goes
                            // back to PlugBatteries.
                            case TestSteps.CheckBatteries:
                                if (beaconFunctionTestResult.Batteries == BeaconFunctionTestResult.TestResults.Failed)
                                {
                                    buttonRetry.Visible = true;
                                    buttonRetry.Select();
                                    labelStepInfo.Text = MultiLang.ml.ml_string(294, "The batteries (80%) are too low. Put in new batteries and repeat the battery test.").Replace("80", beaconFunctionTestResult.BatteriesValue.ToString());
                                    pictureBoxInfo.Image = GetImage(TestSteps.CheckBatteries, DeviceModel.Unknown);
                                    nextStep = null;
                                }
                                break;

                            case TestSteps.UpdateServiceList:
                                // For a non-golden device on a dongle without
                                // LicenceCheckChangeServiceDate, AskUpdateNextService was skipped.
                                // The next service date is therefore set here to
                                // ActualServiceDateTime plus DeviceServiceInterval months, before
                                // UpdateNextService runs.
                                if ((meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb != beaconFunctionTestResult.BeaconSerialNumber)
                                 && !this.meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate)
                                {
                                    beaconFunctionTestResult.NextServiceDateTime = this.beaconFunctionTestResult.ActualServiceDateTime.AddMonths(beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
                                }
                                break;

                            case TestSteps.SwitchOff:
                                // The overall result comes from AnyTestFailed; the next step is
                                // Finished, which closes the form.
                                if (!beaconFunctionTestResult.AnyTestFailed)
                                {
                                    this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Passed;

                                    if (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber)
                                    {
                                        // A passing golden device run stores the current time, in
                                        // ticks, under /Configuration/Dongle/TestAdapterCheckup.
                                        Setup.Configuration.SetInt64("/Configuration/Dongle/TestAdapterCheckup", DateTime.Now.Ticks);
                                        MessageBox.Show(
                                            MultiLang.ml.ml_string(619, "Tester successfully checked."),
                                            MultiLang.ml.ml_string(621, "Test with golden device"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Information
                                        );
                                    }
                                }
                                else
                                {
                                    this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Failed;
                                }
                                break;

                        }
                        // The next step runs inside the lock; null leaves the form waiting for
                        // Retry, Skip or Continue.
                        if (nextStep != null)
                        {
                            PerformNextStep((TestSteps)nextStep);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks forward one enum value at a time until a step isn't skipped or Finished is
        /// reached, and maps Finished to itself. For example, an Element device at
        /// DisplayPatternStop passes DisplayBacklight and the three light steps and returns
        /// SenderLed, and at Speaker it passes the three earphone steps and Acceleration and
        /// returns Finish1.
        /// </summary>
        private TestSteps CalculateNextStep(TestSteps currentStep)
        {
            if (currentStep == TestSteps.Finished)
            {
                return TestSteps.Finished;
            }

            TestSteps nextStep;
            bool skip;

            nextStep = currentStep;

            do
            {
                nextStep = (TestSteps)(nextStep + 1);
                skip = false;
                // The Element checks read ActualBeacon.Model, so walking across these steps needs
                // ActualBeacon set; the walk from SelectDevice to ReadInformation reaches none of
                // them.
                switch (nextStep)
                {
                    case TestSteps.DisplayBacklight:
                        skip = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element) ? true : false;
                        break;
                    case TestSteps.FreeLightSensor:
                    case TestSteps.CoverLightSensorPrepare:
                    case TestSteps.CoverLightSensor:
                        skip = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element) ? true : false;
                        break;
                    case TestSteps.PressLeftKey:
                        skip = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element) ? true : false;
                        break;
                    case TestSteps.PlugEarPhone:
                        skip = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element) ? true : false;
                        break;
                    case TestSteps.EarPhonePlugged:
                    case TestSteps.UnplugEarPhone:
                        skip = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element) ? true : false;
                        break;
                    case TestSteps.Acceleration:
                        skip = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element) ? true : false;
                        break;
                    case TestSteps.Compass:
                        skip = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element) ? true : false;
                        break;
                    // For a non-golden device with no failures on a dongle without the licence
                    // check, this step is skipped and UpdateServiceList runs; its completion then
                    // sets the automatic date.
                    case TestSteps.AskUpdateNextService:
                        skip = beaconFunctionTestResult.AnyTestFailed || !meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate || (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber);
                        break;
                    case TestSteps.UpdateServiceList:
                        skip = beaconFunctionTestResult.AnyTestFailed || (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber);
                       break;
                    case TestSteps.UpdateNextService:
                        skip = beaconFunctionTestResult.AnyTestFailed || (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber);
                        break;
                }
            } while (((int)nextStep < (int)TestSteps.Finished) && (skip == true));

            // When every remaining step is skipped the result is Finished, because the loop stops
            // there whatever skip says.
            return nextStep;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionTestStepFormMELTAFEN));
            this.labelStepInfo = new System.Windows.Forms.Label();
            this.listViewBeacons = new System.Windows.Forms.ListView();
            this.columnHeaderId = new System.Windows.Forms.ColumnHeader();
            this.dateTimePickerNextService = new System.Windows.Forms.DateTimePicker();
            this.timerStartTest = new System.Windows.Forms.Timer(this.components);
            this.panelVisualCheck = new System.Windows.Forms.Panel();
            this.labelVisualCheck = new System.Windows.Forms.Label();
            this.labelBad = new System.Windows.Forms.Label();
            this.labelGood = new System.Windows.Forms.Label();
            this.panelBatteries = new System.Windows.Forms.Panel();
            this.radioButtonBatteriesGood = new System.Windows.Forms.RadioButton();
            this.radioButtonBatteriesBad = new System.Windows.Forms.RadioButton();
            this.labelBatteries = new System.Windows.Forms.Label();
            this.panelGeneral = new System.Windows.Forms.Panel();
            this.radioButtonGeneralGood = new System.Windows.Forms.RadioButton();
            this.radioButtonGeneralBad = new System.Windows.Forms.RadioButton();
            this.labelGeneral = new System.Windows.Forms.Label();
            this.panelSoiled = new System.Windows.Forms.Panel();
            this.radioButtonSoiledGood = new System.Windows.Forms.RadioButton();
            this.radioButtonSoiledBad = new System.Windows.Forms.RadioButton();
            this.labelSoiled = new System.Windows.Forms.Label();
            this.panelDisplay = new System.Windows.Forms.Panel();
            this.radioButtonDisplayGood = new System.Windows.Forms.RadioButton();
            this.radioButtonDisplayBad = new System.Windows.Forms.RadioButton();
            this.labelDisplay = new System.Windows.Forms.Label();
            this.panelIllustration = new System.Windows.Forms.Panel();
            this.radioButtonIllustrationGood = new System.Windows.Forms.RadioButton();
            this.labelIllustration = new System.Windows.Forms.Label();
            this.radioButtonIllustrationBad = new System.Windows.Forms.RadioButton();
            this.radioButtonNo = new System.Windows.Forms.RadioButton();
            this.radioButtonYes = new System.Windows.Forms.RadioButton();
            this.labelDeviceNotInList = new System.Windows.Forms.Label();
            this.buttonContinue = new System.Windows.Forms.Button();
            this.pictureBoxInfo = new System.Windows.Forms.PictureBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonSkip = new System.Windows.Forms.Button();
            this.buttonRetry = new System.Windows.Forms.Button();
            this.radioButtonNextServiceAuto = new System.Windows.Forms.RadioButton();
            this.radioButtonNextServiceManual = new System.Windows.Forms.RadioButton();
            this.radioButtonNextServiceNone = new System.Windows.Forms.RadioButton();
            this.panelVisualCheck.SuspendLayout();
            this.panelBatteries.SuspendLayout();
            this.panelGeneral.SuspendLayout();
            this.panelSoiled.SuspendLayout();
            this.panelDisplay.SuspendLayout();
            this.panelIllustration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfo)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.labelStepInfo, "labelStepInfo");
            this.labelStepInfo.Name = "labelStepInfo";
            // 
            // listViewBeacons
            // 
            this.listViewBeacons.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderId});
            this.listViewBeacons.FullRowSelect = true;
            this.listViewBeacons.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            resources.ApplyResources(this.listViewBeacons, "listViewBeacons");
            this.listViewBeacons.MultiSelect = false;
            this.listViewBeacons.Name = "listViewBeacons";
            this.listViewBeacons.UseCompatibleStateImageBehavior = false;
            this.listViewBeacons.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderId
            // 
            resources.ApplyResources(this.columnHeaderId, "columnHeaderId");
            // 
            // dateTimePickerNextService
            // 
            resources.ApplyResources(this.dateTimePickerNextService, "dateTimePickerNextService");
            this.dateTimePickerNextService.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerNextService.Name = "dateTimePickerNextService";
            this.dateTimePickerNextService.Value = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.dateTimePickerNextService.ValueChanged += new System.EventHandler(this.dateTimePickerNextService_ValueChanged);
            // 
            // timerStartTest
            // 
            this.timerStartTest.Tick += new System.EventHandler(this.timerStartTest_Tick);
            // 
            // panelVisualCheck
            // 
            this.panelVisualCheck.Controls.Add(this.labelVisualCheck);
            this.panelVisualCheck.Controls.Add(this.labelBad);
            this.panelVisualCheck.Controls.Add(this.labelGood);
            this.panelVisualCheck.Controls.Add(this.panelBatteries);
            this.panelVisualCheck.Controls.Add(this.panelGeneral);
            this.panelVisualCheck.Controls.Add(this.panelSoiled);
            this.panelVisualCheck.Controls.Add(this.panelDisplay);
            this.panelVisualCheck.Controls.Add(this.panelIllustration);
            resources.ApplyResources(this.panelVisualCheck, "panelVisualCheck");
            this.panelVisualCheck.Name = "panelVisualCheck";
            // 
            // labelVisualCheck
            // 
            resources.ApplyResources(this.labelVisualCheck, "labelVisualCheck");
            this.labelVisualCheck.Name = "labelVisualCheck";
            // 
            // labelBad
            // 
            resources.ApplyResources(this.labelBad, "labelBad");
            this.labelBad.Name = "labelBad";
            // 
            // labelGood
            // 
            resources.ApplyResources(this.labelGood, "labelGood");
            this.labelGood.Name = "labelGood";
            // 
            // panelBatteries
            // 
            this.panelBatteries.BackColor = System.Drawing.Color.White;
            this.panelBatteries.Controls.Add(this.radioButtonBatteriesGood);
            this.panelBatteries.Controls.Add(this.radioButtonBatteriesBad);
            this.panelBatteries.Controls.Add(this.labelBatteries);
            resources.ApplyResources(this.panelBatteries, "panelBatteries");
            this.panelBatteries.Name = "panelBatteries";
            // 
            // radioButtonBatteriesGood
            // 
            this.radioButtonBatteriesGood.Checked = true;
            resources.ApplyResources(this.radioButtonBatteriesGood, "radioButtonBatteriesGood");
            this.radioButtonBatteriesGood.Name = "radioButtonBatteriesGood";
            this.radioButtonBatteriesGood.TabStop = true;
            this.radioButtonBatteriesGood.UseVisualStyleBackColor = true;
            // 
            // radioButtonBatteriesBad
            // 
            resources.ApplyResources(this.radioButtonBatteriesBad, "radioButtonBatteriesBad");
            this.radioButtonBatteriesBad.Name = "radioButtonBatteriesBad";
            this.radioButtonBatteriesBad.UseVisualStyleBackColor = true;
            // 
            // labelBatteries
            // 
            resources.ApplyResources(this.labelBatteries, "labelBatteries");
            this.labelBatteries.Name = "labelBatteries";
            // 
            // panelGeneral
            // 
            this.panelGeneral.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelGeneral.Controls.Add(this.radioButtonGeneralGood);
            this.panelGeneral.Controls.Add(this.radioButtonGeneralBad);
            this.panelGeneral.Controls.Add(this.labelGeneral);
            resources.ApplyResources(this.panelGeneral, "panelGeneral");
            this.panelGeneral.Name = "panelGeneral";
            // 
            // radioButtonGeneralGood
            // 
            this.radioButtonGeneralGood.Checked = true;
            resources.ApplyResources(this.radioButtonGeneralGood, "radioButtonGeneralGood");
            this.radioButtonGeneralGood.Name = "radioButtonGeneralGood";
            this.radioButtonGeneralGood.TabStop = true;
            this.radioButtonGeneralGood.UseVisualStyleBackColor = true;
            // 
            // radioButtonGeneralBad
            // 
            resources.ApplyResources(this.radioButtonGeneralBad, "radioButtonGeneralBad");
            this.radioButtonGeneralBad.Name = "radioButtonGeneralBad";
            this.radioButtonGeneralBad.UseVisualStyleBackColor = true;
            // 
            // labelGeneral
            // 
            resources.ApplyResources(this.labelGeneral, "labelGeneral");
            this.labelGeneral.Name = "labelGeneral";
            // 
            // panelSoiled
            // 
            this.panelSoiled.BackColor = System.Drawing.Color.White;
            this.panelSoiled.Controls.Add(this.radioButtonSoiledGood);
            this.panelSoiled.Controls.Add(this.radioButtonSoiledBad);
            this.panelSoiled.Controls.Add(this.labelSoiled);
            resources.ApplyResources(this.panelSoiled, "panelSoiled");
            this.panelSoiled.Name = "panelSoiled";
            // 
            // radioButtonSoiledGood
            // 
            this.radioButtonSoiledGood.Checked = true;
            resources.ApplyResources(this.radioButtonSoiledGood, "radioButtonSoiledGood");
            this.radioButtonSoiledGood.Name = "radioButtonSoiledGood";
            this.radioButtonSoiledGood.TabStop = true;
            this.radioButtonSoiledGood.UseVisualStyleBackColor = true;
            // 
            // radioButtonSoiledBad
            // 
            resources.ApplyResources(this.radioButtonSoiledBad, "radioButtonSoiledBad");
            this.radioButtonSoiledBad.Name = "radioButtonSoiledBad";
            this.radioButtonSoiledBad.UseVisualStyleBackColor = true;
            // 
            // labelSoiled
            // 
            resources.ApplyResources(this.labelSoiled, "labelSoiled");
            this.labelSoiled.Name = "labelSoiled";
            // 
            // panelDisplay
            // 
            this.panelDisplay.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelDisplay.Controls.Add(this.radioButtonDisplayGood);
            this.panelDisplay.Controls.Add(this.radioButtonDisplayBad);
            this.panelDisplay.Controls.Add(this.labelDisplay);
            resources.ApplyResources(this.panelDisplay, "panelDisplay");
            this.panelDisplay.Name = "panelDisplay";
            // 
            // radioButtonDisplayGood
            // 
            this.radioButtonDisplayGood.Checked = true;
            resources.ApplyResources(this.radioButtonDisplayGood, "radioButtonDisplayGood");
            this.radioButtonDisplayGood.Name = "radioButtonDisplayGood";
            this.radioButtonDisplayGood.TabStop = true;
            this.radioButtonDisplayGood.UseVisualStyleBackColor = true;
            // 
            // radioButtonDisplayBad
            // 
            resources.ApplyResources(this.radioButtonDisplayBad, "radioButtonDisplayBad");
            this.radioButtonDisplayBad.Name = "radioButtonDisplayBad";
            this.radioButtonDisplayBad.UseVisualStyleBackColor = true;
            // 
            // labelDisplay
            // 
            resources.ApplyResources(this.labelDisplay, "labelDisplay");
            this.labelDisplay.Name = "labelDisplay";
            // 
            // panelIllustration
            // 
            this.panelIllustration.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelIllustration.Controls.Add(this.radioButtonIllustrationGood);
            this.panelIllustration.Controls.Add(this.labelIllustration);
            this.panelIllustration.Controls.Add(this.radioButtonIllustrationBad);
            resources.ApplyResources(this.panelIllustration, "panelIllustration");
            this.panelIllustration.Name = "panelIllustration";
            // 
            // radioButtonIllustrationGood
            // 
            this.radioButtonIllustrationGood.Checked = true;
            resources.ApplyResources(this.radioButtonIllustrationGood, "radioButtonIllustrationGood");
            this.radioButtonIllustrationGood.Name = "radioButtonIllustrationGood";
            this.radioButtonIllustrationGood.TabStop = true;
            this.radioButtonIllustrationGood.UseVisualStyleBackColor = true;
            // 
            // labelIllustration
            // 
            resources.ApplyResources(this.labelIllustration, "labelIllustration");
            this.labelIllustration.Name = "labelIllustration";
            // 
            // radioButtonIllustrationBad
            // 
            resources.ApplyResources(this.radioButtonIllustrationBad, "radioButtonIllustrationBad");
            this.radioButtonIllustrationBad.Name = "radioButtonIllustrationBad";
            this.radioButtonIllustrationBad.UseVisualStyleBackColor = true;
            // 
            // radioButtonNo
            // 
            resources.ApplyResources(this.radioButtonNo, "radioButtonNo");
            this.radioButtonNo.Name = "radioButtonNo";
            this.radioButtonNo.UseVisualStyleBackColor = true;
            // 
            // radioButtonYes
            // 
            resources.ApplyResources(this.radioButtonYes, "radioButtonYes");
            this.radioButtonYes.Name = "radioButtonYes";
            this.radioButtonYes.UseVisualStyleBackColor = true;
            // 
            // labelDeviceNotInList
            // 
            this.labelDeviceNotInList.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.labelDeviceNotInList, "labelDeviceNotInList");
            this.labelDeviceNotInList.ForeColor = System.Drawing.Color.Blue;
            this.labelDeviceNotInList.Name = "labelDeviceNotInList";
            this.labelDeviceNotInList.Click += new System.EventHandler(this.labelDeviceNotInList_Click);
            // 
            // buttonContinue
            // 
            resources.ApplyResources(this.buttonContinue, "buttonContinue");
            this.buttonContinue.BackColor = System.Drawing.SystemColors.Control;
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.UseVisualStyleBackColor = false;
            this.buttonContinue.Click += new System.EventHandler(this.buttonContinue_Click);
            // 
            // pictureBoxInfo
            // 
            resources.ApplyResources(this.pictureBoxInfo, "pictureBoxInfo");
            this.pictureBoxInfo.Name = "pictureBoxInfo";
            this.pictureBoxInfo.TabStop = false;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonSkip);
            this.panelButtons.Controls.Add(this.buttonRetry);
            this.panelButtons.Controls.Add(this.buttonContinue);
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonSkip
            // 
            resources.ApplyResources(this.buttonSkip, "buttonSkip");
            this.buttonSkip.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSkip.Name = "buttonSkip";
            this.buttonSkip.UseVisualStyleBackColor = false;
            this.buttonSkip.Click += new System.EventHandler(this.buttonSkip_Click);
            // 
            // buttonRetry
            // 
            resources.ApplyResources(this.buttonRetry, "buttonRetry");
            this.buttonRetry.BackColor = System.Drawing.SystemColors.Control;
            this.buttonRetry.Name = "buttonRetry";
            this.buttonRetry.UseVisualStyleBackColor = false;
            this.buttonRetry.Click += new System.EventHandler(this.buttonRetry_Click);
            // 
            // radioButtonNextServiceAuto
            // 
            resources.ApplyResources(this.radioButtonNextServiceAuto, "radioButtonNextServiceAuto");
            this.radioButtonNextServiceAuto.Checked = true;
            this.radioButtonNextServiceAuto.Name = "radioButtonNextServiceAuto";
            this.radioButtonNextServiceAuto.TabStop = true;
            this.radioButtonNextServiceAuto.UseVisualStyleBackColor = true;
            // 
            // radioButtonNextServiceManual
            // 
            resources.ApplyResources(this.radioButtonNextServiceManual, "radioButtonNextServiceManual");
            this.radioButtonNextServiceManual.Name = "radioButtonNextServiceManual";
            this.radioButtonNextServiceManual.UseVisualStyleBackColor = true;
            // 
            // radioButtonNextServiceNone
            // 
            resources.ApplyResources(this.radioButtonNextServiceNone, "radioButtonNextServiceNone");
            this.radioButtonNextServiceNone.Name = "radioButtonNextServiceNone";
            this.radioButtonNextServiceNone.UseVisualStyleBackColor = true;
            // 
            // FunctionTestStepFormMELTAFEN
            // 
            this.AcceptButton = this.buttonContinue;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.radioButtonNextServiceManual);
            this.Controls.Add(this.radioButtonNextServiceNone);
            this.Controls.Add(this.radioButtonNextServiceAuto);
            this.Controls.Add(this.labelDeviceNotInList);
            this.Controls.Add(this.panelVisualCheck);
            this.Controls.Add(this.radioButtonYes);
            this.Controls.Add(this.radioButtonNo); 
            this.Controls.Add(this.dateTimePickerNextService);
            this.Controls.Add(this.listViewBeacons);
            this.Controls.Add(this.pictureBoxInfo);
            this.Controls.Add(this.labelStepInfo);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FunctionTestStepForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FunctionTestStepForm_Closing);
            this.panelVisualCheck.ResumeLayout(false);
            this.panelBatteries.ResumeLayout(false);
            this.panelGeneral.ResumeLayout(false);
            this.panelSoiled.ResumeLayout(false);
            this.panelDisplay.ResumeLayout(false);
            this.panelIllustration.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfo)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Any change of the date, by the operator or by code, selects the manual option; this is
        /// why PerformNextStep sets the saved option after the date.
        /// </summary>
        private void dateTimePickerNextService_ValueChanged(object sender, EventArgs e)
        {
            this.radioButtonNextServiceManual.Checked = true;
        }
    }
}

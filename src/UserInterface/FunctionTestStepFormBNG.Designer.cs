namespace TaldaLia.UserInterface
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Reflection;
  using System.Windows.Forms;
  using System.Drawing;
  using System.ComponentModel;
  using MultiLang;
  using TaldaLia.Device;
  using TaldaLia.Scheduling;
  using TaldaLia.Scheduling.Tasks;
  using TaldaLia.Auxiliary;

  public class FunctionTestStepFormBNG : Form
  {
    #region Types
    public enum TestSteps {
      Idle = 0,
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
    #endregion 
    #region Variables
    private TaldaLia.Control.MeltafenControl meltafenControl;
    private BeaconFunctionTestResult beaconFunctionTestResult;
    private bool goldenDeviceNeeded;
    private BeaconList.AddDelegate beaconListAddDelegate;
    private BeaconList.RemoveDelegate beaconListRemoveDelegate;
    private BeaconList.ModifyDelegate beaconListModifyDelegate;
    private EventHandler<TaskCompletedEventArgs> taskCompletedDelegate;
    private TestSteps testStep;
    #endregion  Variables
    #region FunctionTestStepForm
    public FunctionTestStepFormBNG(TaldaLia.Control.MeltafenControl actMeltafenControl, BeaconFunctionTestResult actBeaconFunctionTestResult, bool goldenDeviceNeeded) {
      InitializeComponent();
      this.meltafenControl = actMeltafenControl;
      this.beaconFunctionTestResult = actBeaconFunctionTestResult;
      this.goldenDeviceNeeded = goldenDeviceNeeded;

      foreach (Beacon beacon in meltafenControl.ActiveBeaconList) {
        string str = beacon.MacAddrString + " " + beacon.Information.SerialNumber + " " + beacon.Information.InventoryNumber;
        listViewBeacons.Items.Add(str);
      }

      beaconListAddDelegate = new BeaconList.AddDelegate(OnAddHandler);
      meltafenControl.ActiveBeaconList.AddEvent += beaconListAddDelegate;

      beaconListRemoveDelegate = new BeaconList.RemoveDelegate(OnRemoveHandler);
      meltafenControl.ActiveBeaconList.RemoveEvent += beaconListRemoveDelegate;

      beaconListModifyDelegate = new BeaconList.ModifyDelegate(OnModifyHandler);
      meltafenControl.ActiveBeaconList.ModifyEvent += beaconListModifyDelegate;

      taskCompletedDelegate = new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler);
      meltafenControl.TaskCompletedEvent += taskCompletedDelegate;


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
      labelDeviceNotInList.Visible = false;

      this.dateTimePickerNextService.Visible = false;

      this.timerStartTest.Enabled = true;
      this.timerStartTest.Start();
    }

    private void timerStartTest_Tick(Object sender, System.EventArgs e) {
      this.timerStartTest.Stop();
      this.timerStartTest.Enabled = false;

      PerformNextStep();
    }

    private void FunctionTestStepForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
      meltafenControl.Search = false;

      if (beaconFunctionTestResult.TestOverAllResult == BeaconFunctionTestResult.TestResults.Running) {
        if ((testStep == TestSteps.PlugBatteryAdaper) || (testStep == TestSteps.SelectDevice)) {
          FunctionTestImpossibleForm functionTestImpossibleForm = new FunctionTestImpossibleForm(beaconFunctionTestResult);
          functionTestImpossibleForm.ShowDialog();

          beaconFunctionTestResult.SetFileName();
        }
        beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
      }

      this.meltafenControl.TaskCompletedEvent -= taskCompletedDelegate;
      meltafenControl.ActiveBeaconList.AddEvent -= beaconListAddDelegate;
      meltafenControl.ActiveBeaconList.RemoveEvent -= beaconListRemoveDelegate;
      meltafenControl.ActiveBeaconList.ModifyEvent -= beaconListModifyDelegate;
      this.meltafenControl.BeaconFunctionTestAbortBNG();
      meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTestBNG.Parts.Cleanup, null);
    }

    private void buttonContinue_Click(object sender, EventArgs e) {
      TestSteps? nextTestStep = CalculateNextStep(testStep);

      switch (testStep) {
        case TestSteps.VisualCheck:
          beaconFunctionTestResult.VisualMainSwitch = BeaconFunctionTestResult.BoolToTestResult(radioButtonGeneralGood.Checked);
          beaconFunctionTestResult.VisualDisplay = BeaconFunctionTestResult.BoolToTestResult(radioButtonSoiledGood.Checked);
          beaconFunctionTestResult.VisualHousing = BeaconFunctionTestResult.BoolToTestResult(radioButtonDisplayGood.Checked);
          beaconFunctionTestResult.VisualBatteryCase = BeaconFunctionTestResult.BoolToTestResult(radioButtonBatteriesGood.Checked);
          beaconFunctionTestResult.VisualBatteryContacts = BeaconFunctionTestResult.BoolToTestResult(radioButtonIllustrationGood.Checked);
          break;

        case TestSteps.SelectDevice:
          if (listViewBeacons.SelectedItems.Count == 1) {
            meltafenControl.Search = false;
            meltafenControl.ActiveBeaconList.AddEvent -= beaconListAddDelegate;
            meltafenControl.ActiveBeaconList.RemoveEvent -= beaconListRemoveDelegate;
            meltafenControl.ActiveBeaconList.ModifyEvent -= beaconListModifyDelegate;

            beaconFunctionTestResult.SetTesterModel(TesterModel.Tester_2_0);
            beaconFunctionTestResult.SetBeacon(meltafenControl.ActiveBeaconList.Search(meltafenControl.ActiveBeaconList[listViewBeacons.SelectedIndices[0]].MacAddr));
          }
          else {
            MessageBox.Show(ml.ml_string(206, "No device selected. Please select the device to be tested."), ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            nextTestStep = null;
          }
          break;

        case TestSteps.DisplayPattern:
          if (this.radioButtonYes.Checked) {
            beaconFunctionTestResult.DisplayPattern = BeaconFunctionTestResult.TestResults.Passed;
          }
          else {
            beaconFunctionTestResult.DisplayPattern = BeaconFunctionTestResult.TestResults.Failed;
          }
          break;

        case TestSteps.AskUpdateNextService:
          if (radioButtonNextServiceManual.Checked) {
            beaconFunctionTestResult.NextServiceDateTime = dateTimePickerNextService.Value;
            Setup.Configuration.SetString("/Configuration/Test/NextService/Date", DateTimeHelper.DateToFixedString(beaconFunctionTestResult.NextServiceDateTime));
            Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "manual");
          }
          else if (radioButtonNextServiceAuto.Checked) {
            beaconFunctionTestResult.NextServiceDateTime = beaconFunctionTestResult.ActualServiceDateTime.AddMonths(beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
            Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "auto");
          }
          else {
            nextTestStep = TestSteps.SwitchOff;
            Setup.Configuration.SetString("/Configuration/Test/NextService/Option", "none");
          }
          break;
      }

      if (nextTestStep != null)
        PerformNextStep(nextTestStep.Value);
    }

    private void buttonRetry_Click(object sender, EventArgs e) {
      TestSteps newTestStep = testStep;

      switch (testStep) {
        case TestSteps.Environment2:
          beaconFunctionTestResult.Antenna = BeaconFunctionTestResult.TestResults.None;
          beaconFunctionTestResult.Frequency = BeaconFunctionTestResult.TestResults.None;
          newTestStep = TestSteps.Environment1;
          break;

        case TestSteps.CheckBatteries:
          newTestStep = TestSteps.PlugBatteries;
          break;
      }

      PerformNextStep(newTestStep);
    }

    private void buttonSkip_Click(object sender, EventArgs e) {
      switch (testStep) {
        case TestSteps.FreeLightSensor:
        case TestSteps.CoverLightSensor:
          beaconFunctionTestResult.LightSensor = BeaconFunctionTestResult.TestResults.Failed;
          PerformNextStep();
          break;

        case TestSteps.PressLeftKey:
          beaconFunctionTestResult.KeyBoardLeftValue = false;
          this.meltafenControl.BeaconFunctionTestAbortBNG();
          break;

        case TestSteps.PressRightKey:
          beaconFunctionTestResult.KeyBoardRightValue = false;
          this.meltafenControl.BeaconFunctionTestAbortBNG();
          break;

        case TestSteps.SwitchToSearch:
          beaconFunctionTestResult.KeyBoardSearchValue = false;
          this.meltafenControl.BeaconFunctionTestAbortBNG();
          break;

        case TestSteps.SwitchToSend:
          beaconFunctionTestResult.KeyBoardSendValue = false;
          this.meltafenControl.BeaconFunctionTestAbortBNG();
          break;
        case TestSteps.PlugEarPhone:
        case TestSteps.UnplugEarPhone:
          beaconFunctionTestResult.EarPhone = BeaconFunctionTestResult.TestResults.Failed;
          this.meltafenControl.BeaconFunctionTestAbortBNG();
          break;

        case TestSteps.SwitchOff:
          beaconFunctionTestResult.Switchoff = BeaconFunctionTestResult.TestResults.Failed;
          this.meltafenControl.BeaconFunctionTestAbortBNG();
          break;
      }
    }

    private void writeResultsToCsv(BeaconFunctionTestResult beaconFunctionTestResult) {
      string filename = Setup.TestReportFolderPath + "\\Testresults.csv";
      bool filecheck = File.Exists(filename);

      try {
        using (System.IO.TextWriter statusFile = new StreamWriter(filename, true)) {
          List<string> csvSpalte1 = new List<string>();
          List<string> csvSpalte2 = new List<string>();

          csvSpalte1.Add("Seriennummer");
          csvSpalte1.Add("Stromverbrauch");
          csvSpalte1.Add("Spannungstest Min");
          csvSpalte1.Add("X TX Spannungstest Min ");
          csvSpalte1.Add("Spannungstest Max");
          csvSpalte1.Add("X TX Spannungstest Max");
          csvSpalte1.Add("Antennentest X");
          csvSpalte1.Add("Antennentest Y");
          csvSpalte1.Add("Antennentest Z");
          csvSpalte1.Add("Frequenz");
          csvSpalte1.Add("Hintergrundbeleuchtung off");
          csvSpalte1.Add("Hintergrundbeleuchtung on");
          csvSpalte1.Add("Umgebungslicht");
          csvSpalte1.Add("Umgebungslicht frei");
          csvSpalte1.Add("Umgebungslicht abgedeckt");
          csvSpalte1.Add("TX LED off");
          csvSpalte1.Add("TX LED on");
          csvSpalte1.Add("Lautsprecher");
          csvSpalte1.Add("Lautsprecher Umgebung");
          csvSpalte1.Add("Noise Umgebung X");
          csvSpalte1.Add("Noise Umgebung Y");
          csvSpalte1.Add("Noise Umgebung Z");
          csvSpalte1.Add("Accel diff X");
          csvSpalte1.Add("Accel diff Y");
          csvSpalte1.Add("Accel diff Z");
          csvSpalte1.Add("Modell");
          csvSpalte1.Add("Kopfhörer");


          csvSpalte2.Add(beaconFunctionTestResult.BeaconSerialNumber.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.CurrentValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.MinVoltageValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.MinVoltageXAntTxValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.MaxVoltageValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.MaxVoltageXAntTxValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.AntennaXAntRxValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.AntennaYAntRxValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.AntennaZAntRxValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.FrequencyValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.BacklightOffValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.BacklightOnValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.LightSensorEnvironmentValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.LightSensorFreeValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.LightSensorCoveredValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.SenderLedOffValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.SenderLedOnValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.SpeakerValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.SpeakerAmbientValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.EnvironmentValueX.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.EnvironmentValueY.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.EnvironmentValueZ.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.AccelerationXdiffValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.AccelerationYdiffValue.ToString());
          csvSpalte2.Add(beaconFunctionTestResult.AccelerationZdiffValue.ToString());
          if (beaconFunctionTestResult.BeaconDeviceModel == DeviceModel.Pulse)
          { csvSpalte2.Add("PULSE"); }
          else csvSpalte2.Add("ELEMENT");
          csvSpalte2.Add(beaconFunctionTestResult.EarPhoneValue.ToString());
        

          if (!filecheck) {
            foreach (var element in csvSpalte1) {
              statusFile.Write(element);
              statusFile.Write(","); // Trennzeichen
            }
            statusFile.Write("\n"); //Zeilenvorschub
          }
          foreach (var element in csvSpalte2) {
            statusFile.Write(element);
            statusFile.Write(","); // Trennzeichen
          }
          statusFile.Write("\n"); //Zeilenvorschub
        }
      } catch {
        MessageBox.Show("CSV-File already open, please close it. Otherwise, results cannot be written!");
      }
    }
    

    private void labelDeviceNotInList_Click(object sender, EventArgs e) {
      Close();
    }

    private void PerformNextStep() {
      PerformNextStep(testStep + 1);
    }

    private static Image GetImage(TestSteps testSteps, DeviceModel model) {
      Assembly currentAssembly = Assembly.GetExecutingAssembly();
      String root = currentAssembly.GetName().Name + ".Resources";
      Stream stream = currentAssembly.GetManifestResourceStream(GetImageResourceName(root, testSteps, model));

      if (stream != null) {
        try {
          return Image.FromStream(stream);
        } catch (ArgumentException) { /* ignore */ }
      }

      return null;

    }

    private static String GetImageResourceName(string resourcesRoot, TestSteps step, DeviceModel model) {
      if (model == DeviceModel.Unknown) {
        switch (step) {
          case TestSteps.Idle:
          case TestSteps.InitSystem:
          case TestSteps.VisualCheck:
            return resourcesRoot + ".UNKNOWN.OptischeKontrolle.jpg"; //(Bild hat den selben Namen wie bei Puls)

          case TestSteps.PlugBatteryAdaper:
            return resourcesRoot + ".UNKNOWN.Einlegen.jpg";

          default:
            return resourcesRoot + ".UNKNOWN.Ruheposition.jpg";
        }
      }

      if (model == DeviceModel.Element) {
        switch (step) {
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
            return resourcesRoot + ".ELEMENT.OptischeKontrolle.jpg";

          case TestSteps.Finish2:
          case TestSteps.UpdateServiceList:
          case TestSteps.UpdateNextService:
            return resourcesRoot + ".ELEMENT.OptischeKontrolle.jpg";

          case TestSteps.SwitchOff:
            return resourcesRoot + ".ELEMENT.Ausschalten.jpg";

          default:
            return resourcesRoot + ".ELEMENT.Ruheposition.jpg";
        }
      }

      switch (step) {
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

    private void PerformNextStep(TestSteps step) {
      testStep = step;

      DeviceModel model;

      try {
        model = beaconFunctionTestResult.ActualBeacon.Model;
      }
      catch (Exception) {
        model = DeviceModel.Unknown;
      }

      this.radioButtonYes.Visible = false;
      this.radioButtonNo.Visible = false;

      this.radioButtonNextServiceAuto.Visible = false;
      this.radioButtonNextServiceManual.Visible = false;
      this.radioButtonNextServiceNone.Visible = false;

      this.buttonContinue.Visible = false;
      this.buttonSkip.Visible = false;
      this.buttonRetry.Visible = false;

      this.pictureBoxInfo.Image = GetImage(testStep, model);
      this.pictureBoxInfo.Visible = true;
      this.listViewBeacons.Visible = false;
      labelDeviceNotInList.Visible = false;

      this.dateTimePickerNextService.Visible = false;

      switch (testStep) {
        case TestSteps.Idle:
          this.labelStepInfo.Text = "";
          break;

        case TestSteps.InitSystem:
          this.labelStepInfo.Text = ml.ml_string(304, "Test system is being prepared.");
          meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTestBNG.Parts.Init, beaconFunctionTestResult);
          this.beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Running;
          break;
        case TestSteps.VisualCheck:
          this.panelVisualCheck.Visible = true;
          this.buttonContinue.Visible = true;
          this.buttonContinue.Enabled = true;
          this.buttonContinue.Focus();
          this.labelStepInfo.Text = ml.ml_string(207, "Are the following parts not damaged and mechanically functional?");
          beaconFunctionTestResult.VisualMainSwitch = BeaconFunctionTestResult.TestResults.Running;
          beaconFunctionTestResult.VisualDisplay = BeaconFunctionTestResult.TestResults.Running;
          beaconFunctionTestResult.VisualHousing = BeaconFunctionTestResult.TestResults.Running;
          beaconFunctionTestResult.VisualBatteryCase = BeaconFunctionTestResult.TestResults.Running;
          beaconFunctionTestResult.VisualBatteryContacts = BeaconFunctionTestResult.TestResults.Running;
          break;
        case TestSteps.PlugBatteryAdaper:
          this.panelVisualCheck.Visible = false;
          this.buttonContinue.Focus();
          this.labelStepInfo.Text = ml.ml_string(213, "Please insert the device into the test adapter as shown. Switch the device to SEND.");
          meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTestBNG.Parts.DutOnAdapter, beaconFunctionTestResult);
          break;
        case TestSteps.DetectDeviceOnAdapter:
          beaconFunctionTestResult.DeviceStartup = BeaconFunctionTestResult.TestResults.Running;
          beaconFunctionTestResult.Firmware = BeaconFunctionTestResult.TestResults.Running;
          beaconFunctionTestResult.WlinkVisible = BeaconFunctionTestResult.TestResults.Running;
          this.panelVisualCheck.Visible = false;
          this.buttonContinue.Focus();
          this.labelStepInfo.Text = ml.ml_string(690, "Start communication with device.");
          meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTestBNG.Parts.DetectDut, beaconFunctionTestResult);
          break;
        case TestSteps.SelectDevice:
          this.buttonContinue.Visible = true;
          this.buttonContinue.Enabled = false;
          this.pictureBoxInfo.Visible = false;
          this.listViewBeacons.Visible = true;
          this.labelDeviceNotInList.Visible = true;
          this.listViewBeacons.Select();
          this.labelStepInfo.Text = ml.ml_string(214, "Please select the device to be tested form the adjacent list. \n\nIn case the device is not listed, check if the W-Link is turned on and set to the correct regional setting:\n\nEurope: Region A\nUS, CA, NZ: Region B");
          this.meltafenControl.ActiveBeaconList.Clear();
          meltafenControl.Search = true;
          meltafenControl.BeaconFunctionTestStart(null, TaskBeaconFunctionTestBNG.Parts.PowerUp, beaconFunctionTestResult);
          break;
        case TestSteps.ReadInformation:
          beaconFunctionTestResult.DeviceStartup = BeaconFunctionTestResult.TestResults.Passed;
          beaconFunctionTestResult.Firmware = BeaconFunctionTestResult.TestResults.Passed;
          beaconFunctionTestResult.WlinkVisible = BeaconFunctionTestResult.TestResults.Passed;
          beaconFunctionTestResult.WLink = BeaconFunctionTestResult.TestResults.Passed;

          this.labelStepInfo.Text = ml.ml_string(302, "The equipment is initialized and read.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.ReadInformation, beaconFunctionTestResult);
          break;
        case TestSteps.ReadConfiguration:
          this.labelStepInfo.Text = ml.ml_string(302, "The equipment is initialized and read.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.ReadConfiguration, beaconFunctionTestResult);
          break;
        case TestSteps.SetupBeacon:
          this.labelStepInfo.Text = ml.ml_string(302, "The equipment is initialized and read.");
          meltafenControl.BeaconFunctionTestStart(this.beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Setup, beaconFunctionTestResult);
          break;
        case TestSteps.SelfTest:
          this.labelStepInfo.Text = ml.ml_string(215, "Initiating self-test.");
          beaconFunctionTestResult.SelfTest = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Selftest, beaconFunctionTestResult);
          break;
        case TestSteps.Current:
          this.labelStepInfo.Text = ml.ml_string(216, "Testing power consumption.");
          beaconFunctionTestResult.Current = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Current, beaconFunctionTestResult);
          break;
        case TestSteps.MinVoltage:
          this.labelStepInfo.Text = ml.ml_string(217, "Testing at minimum voltage.");
          beaconFunctionTestResult.MinVoltage = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.MinVoltage, beaconFunctionTestResult);
          break;
        case TestSteps.MaxVoltage:
          this.labelStepInfo.Text = ml.ml_string(218, "Testing at maximum voltage.");
          beaconFunctionTestResult.MaxVoltage = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.MaxVoltage, beaconFunctionTestResult);
          break;
        case TestSteps.Environment1:
          this.labelStepInfo.Text = ml.ml_string(301, "The environment is examined for disturbances.");
          beaconFunctionTestResult.Environment = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Environment, beaconFunctionTestResult);
          break;
        case TestSteps.Antenna:
          this.labelStepInfo.Text = ml.ml_string(300, "The receiving antennas are being tested.");
          beaconFunctionTestResult.Antenna = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Antenna, beaconFunctionTestResult);
          break;
        case TestSteps.Frequency:
          this.labelStepInfo.Text = ml.ml_string(299, "457kHz system test running.");
          beaconFunctionTestResult.Frequency = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Frequency, beaconFunctionTestResult);
          break;
        case TestSteps.Environment2:
          this.labelStepInfo.Text = ml.ml_string(298, "The environment is examined for disturbances.");
          beaconFunctionTestResult.Environment = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Environment, beaconFunctionTestResult);
          break;
        case TestSteps.DisplayPatternStart:
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.DisplayPatternStart, beaconFunctionTestResult);
          break;
        case TestSteps.DisplayPattern:
          this.radioButtonYes.Visible = true;
          this.radioButtonYes.Checked = true;
          this.radioButtonNo.Visible = true;
          this.buttonContinue.Visible = true;
          this.buttonContinue.Focus();
          this.labelStepInfo.Text = ml.ml_string(219, "Please check the display on the device. Does it match the presentation on the picture?");
          beaconFunctionTestResult.DisplayPattern = BeaconFunctionTestResult.TestResults.Running;
          break;
        case TestSteps.DisplayPatternStop:
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.DisplayPatternStop, beaconFunctionTestResult);
          break;
        case TestSteps.DisplayBacklight:
          this.labelStepInfo.Text = ml.ml_string(220, "Testing LCD backlight.");
          beaconFunctionTestResult.Backlight = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Backlight, beaconFunctionTestResult);
          break;
        case TestSteps.FreeLightSensor:
          this.labelStepInfo.Text = ml.ml_string(221, "Testing ambient light sensor. Do not cover the sensor during the test.");
          beaconFunctionTestResult.LightSensor = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.AmbientBright, beaconFunctionTestResult);
          break;
        case TestSteps.CoverLightSensorPrepare:
          this.buttonContinue.Visible = true;
          this.buttonContinue.Focus();
          this.labelStepInfo.Text = ml.ml_string(244, "During this test the display must be completely covered with a photoresist item.");
          break;
        case TestSteps.CoverLightSensor:
          this.labelStepInfo.Text = ml.ml_string(222, "Testing light sensor.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.AmbientDark, beaconFunctionTestResult);
          break;
        case TestSteps.SenderLed:
          this.labelStepInfo.Text = ml.ml_string(223, "Testing the SEND-Control LED.");
          beaconFunctionTestResult.SenderLed = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.SendLed, beaconFunctionTestResult);
          break;
        case TestSteps.PressLeftKey:
          this.buttonSkip.Visible = true;
          this.labelStepInfo.Text = ml.ml_string(224, "Press the LEFT button for one second, release it and wait for the next prompt. If no reaction, skip step.");
          beaconFunctionTestResult.KeyBoard = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.ButtonLeft, beaconFunctionTestResult);
          break;
        case TestSteps.PressRightKey:
          this.buttonSkip.Visible = true;
          this.labelStepInfo.Text = ml.ml_string(225, "Press the RIGHT button for one second, release it and wait for the next prompt. If no reaction, skip step.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.ButtonRight, beaconFunctionTestResult);
          break;
        case TestSteps.SwitchToSearch:
          this.buttonSkip.Visible = true;
          this.labelStepInfo.Text = ml.ml_string(226, "Please switch the device to SEARCH.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.SwitchSearch, beaconFunctionTestResult);
          break;
        case TestSteps.SwitchToSend:
          this.buttonSkip.Visible = true;
          this.labelStepInfo.Text = ml.ml_string(227, "Please switch the device to SEND.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.SwitchSend, beaconFunctionTestResult);
          break;
        case TestSteps.Speaker:
          this.labelStepInfo.Text = ml.ml_string(228, "Testing the speaker.");
          beaconFunctionTestResult.Speaker = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Loudspeaker, beaconFunctionTestResult);
          break;
        case TestSteps.PlugEarPhone:
          this.buttonSkip.Visible = true;
          this.labelStepInfo.Text = ml.ml_string(229, "Please plug in the earphone plug.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.EarphonePlug, beaconFunctionTestResult);
          break;
        case TestSteps.EarPhonePlugged:
          this.labelStepInfo.Text = ml.ml_string(230, "Testing earphone jack.");
          beaconFunctionTestResult.EarPhone = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Earphone, beaconFunctionTestResult);
          break;
        case TestSteps.UnplugEarPhone:
          this.buttonSkip.Visible = true;
          this.labelStepInfo.Text = ml.ml_string(231, "Please remove the earphone plug.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.EarphoneUnplug, beaconFunctionTestResult);
          break;
        case TestSteps.Acceleration:
          this.labelStepInfo.Text = ml.ml_string(234, "Testing acceleration-sensor.\n\nAttention:\nThe tester and device must be absolutely still with no vibrations and motion!");
          beaconFunctionTestResult.Acceleration = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Acceleration, beaconFunctionTestResult);
          break;
        case TestSteps.Finish1:
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.FinishPart1, beaconFunctionTestResult);
          
          if ((meltafenControl.ActiveDongle.Licence == TaldaLia.Device.Dongle.LicenceTypes.DevelopmentTestSystem) || (meltafenControl.ActiveDongle.Licence == TaldaLia.Device.Dongle.LicenceTypes.ServiceTestSystem) || (meltafenControl.ActiveDongle.Licence == TaldaLia.Device.Dongle.LicenceTypes.OrganizationPlusTestSystem) || (meltafenControl.ActiveDongle.Licence == TaldaLia.Device.Dongle.LicenceTypes.ServiceDongle)) {
            
              writeResultsToCsv(beaconFunctionTestResult);
            
          }
          break;
        case TestSteps.UnplugBatteryAdaper:
          this.buttonContinue.Focus();
          this.labelStepInfo.Text = ml.ml_string(236, "Please remove the device from the test adapter. The switch should remain on SEND.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.RemoveDut, beaconFunctionTestResult);
          break;
        case TestSteps.PlugBatteries:
          buttonContinue.Focus();
          labelStepInfo.Text = ml.ml_string(237, "Please insert new batteries (min 80%) into the device.").Replace("80", beaconFunctionTestResult.actualLimits.BatteriesValueMin.ToString());
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Startup, beaconFunctionTestResult);
          break;
        case TestSteps.CheckBatteries:
          this.labelStepInfo.Text = ml.ml_string(297, "The batteries are being examined.");
          beaconFunctionTestResult.Batteries = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Battery, beaconFunctionTestResult);
          break;
        case TestSteps.Compass:
          this.labelStepInfo.Text = ml.ml_string(232, "Holding horizontally, rotate the device steadily until next prompt.");
          beaconFunctionTestResult.Compass = BeaconFunctionTestResult.TestResults.Running;
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.Compass, beaconFunctionTestResult);
          break;
        case TestSteps.Finish2:
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.FinishPart2, beaconFunctionTestResult);
          break;
        case TestSteps.AskUpdateNextService:
          {
            this.radioButtonNextServiceAuto.Visible = true;
            this.radioButtonNextServiceManual.Visible = true;
            this.radioButtonNextServiceNone.Visible = true;
            this.buttonContinue.Visible = true;
            this.pictureBoxInfo.Visible = false;
            this.dateTimePickerNextService.Visible = true;

            string str;
            if (Setup.Configuration.GetString("/Configuration/Test/NextService/Date", out str)) {
              dateTimePickerNextService.Value = DateTimeHelper.FixedStringToDate(Setup.Configuration.GetString("/Configuration/Test/NextService/Date", Configuration.GetValueOptions.None));
            }
            else {
              dateTimePickerNextService.Value = beaconFunctionTestResult.ActualServiceDateTime.AddMonths(beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
            }
            switch (Setup.Configuration.GetString("/Configuration/Test/NextService/Option", Configuration.GetValueOptions.EmptyStringIfNotFound)) {
              case "manual":
                radioButtonNextServiceManual.Checked = true;
                break;
              case "none":
                radioButtonNextServiceNone.Checked = true;
                break;
              default:
                radioButtonNextServiceAuto.Checked = true;
                break;
            }

            this.radioButtonNextServiceAuto.Text = string.Format(ml.ml_string(853, "In {0} months"), beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
            labelStepInfo.Text = ml.ml_string(296, "Update date for next maintenance.");
          }
          break;
        case TestSteps.UpdateServiceList:
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.UpdateServiceList, beaconFunctionTestResult);
          break;
        case TestSteps.UpdateNextService:
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.UpdateNextService, beaconFunctionTestResult);
          break;
        case TestSteps.SwitchOff:
          this.buttonSkip.Visible = true;
          this.labelStepInfo.Text = ml.ml_string(239, "The functional test has been completed. Please turn the device OFF.");
          meltafenControl.BeaconFunctionTestStart(beaconFunctionTestResult.ActualBeacon, TaskBeaconFunctionTestBNG.Parts.SwitchOff, beaconFunctionTestResult);
          break;
        case TestSteps.Finished:
          Close();
          break;
        default:
          throw new IndexOutOfRangeException(ml.ml_string(240, "Undefined status in test steps.") + testStep.ToString());
      }
    }

    #endregion  FunctionTestStepForm
    #region Private member functions
    /////////////////////////////////////////////////////////////////////////////
    // Private member functions

    #region Overrides
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    delegate void OnAddHandlerInvoker(Beacon addedBeacon);
    private void OnAddHandler(Beacon addedBeacon) {
      if (this.InvokeRequired) {
        this.BeginInvoke(new OnAddHandlerInvoker(OnAddHandler), new Object[] { addedBeacon });
        return;
      }

      lock (this) {
        string str = addedBeacon.MacAddrString + " " + addedBeacon.Information.SerialNumber + " " + addedBeacon.Information.InventoryNumber;

        this.listViewBeacons.Items.Add(str);

        if (this.listViewBeacons.SelectedIndices.Count == 0) {
          this.listViewBeacons.Items[0].Selected = true;
        }

        if (this.buttonContinue.Enabled == false) {
          this.buttonContinue.Enabled = true;
        }
      }
    }

    delegate void OnRemoveHandlerInvoker(Beacon removedBeacon);
    private void OnRemoveHandler(Beacon removedBeacon) {
      if (this.InvokeRequired) {
        this.BeginInvoke(new OnRemoveHandlerInvoker(OnRemoveHandler), new Object[] { removedBeacon });
        return;
      }

      lock (this) {
        String str = removedBeacon.MacAddrString;
        int i;

        for (i = 0; i < this.listViewBeacons.Items.Count; i++) {
          if (this.listViewBeacons.Items[i].Text.IndexOf(str) != -1) {
            this.listViewBeacons.Items.RemoveAt(i);
            break;
          }
        }
      }
    }

    delegate void OnModifyHandlerInvoker(Beacon modifiedBeacon);
    private void OnModifyHandler(Beacon modifiedBeacon) {
      if (this.InvokeRequired) {
        this.BeginInvoke(new OnModifyHandlerInvoker(OnModifyHandler), new Object[] { modifiedBeacon });
        return;
      }

      lock (this) {
        string str = modifiedBeacon.MacAddrString;
        int i;

        for (i = 0; i < this.listViewBeacons.Items.Count; i++) {
          if (this.listViewBeacons.Items[i].Text.IndexOf(str) != -1) {
            str = modifiedBeacon.MacAddrString + " " + modifiedBeacon.Information.SerialNumber + " " + modifiedBeacon.Information.InventoryNumber;
            this.listViewBeacons.Items[i].Text = str;
            break;
          }
        }
      }
    }

    private void OnTaskCompletedHandler(object source, TaskCompletedEventArgs e) {
      if (this.InvokeRequired) {
        this.BeginInvoke(new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler), new Object[] { source, e });
        return;
      }

      if (e.Task.GetType() == typeof(TaskBeaconFunctionTestBNG)) {
        if ((e.Result != Result.Success) && (e.Result != Result.ErrorAbort)) {
          beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
          MessageBox.Show(ml.ml_string(295, "An error occured. The test is aborted."), ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
          Close();
          return;
        }

        lock (this) {
          TestSteps? nextTestStep = CalculateNextStep(testStep);

          switch (testStep) {
            case TestSteps.PlugBatteryAdaper:
              if (!beaconFunctionTestResult.BeaconOnAdapter) {
                Close();
                return;
              }
              break;

            case TestSteps.DetectDeviceOnAdapter:
              if (beaconFunctionTestResult.ActualBeacon != null) {
                nextTestStep = TestSteps.ReadInformation;
              }
              break;

            case TestSteps.SelectDevice:
              nextTestStep = null;
              break;

            case TestSteps.ReadInformation:
              if (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber) {
                if (!Beacon.CheckFunctionTestGoldenDevice(beaconFunctionTestResult.ActualBeacon.Model, beaconFunctionTestResult.BeaconSwVersion)) {
                  beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                  MessageBox.Show("Golden device has an unexpected model/firmware", ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                  Close();
                  return;
                }
                if (!beaconFunctionTestResult.BeaconSwVersion.Check(3, 20)) {
                  nextTestStep = TestSteps.SetupBeacon;
                }
              }
              else {
                if (!Beacon.CheckFunctionTest(beaconFunctionTestResult.ActualBeacon.Model, beaconFunctionTestResult.BeaconSwVersion)) {
                  beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                  MessageBox.Show(string.Format(ml.ml_string(607, "One or more of the selected devices have an outdated firmware version. Please update to version {0} or higher"), Beacon.GetRequiredFunctionTestFirmware(beaconFunctionTestResult.ActualBeacon.Model).ToString()), ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                  Close();
                  return;
                }
                if (goldenDeviceNeeded) {
                  beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                  MessageBox.Show(ml.ml_string(305, "Selected device is not the Golden Device."), ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                  Close();
                  return;
                }
              }

              beaconFunctionTestResult.SetFileName();

              bool limitsValid = false;
              try {
                if (beaconFunctionTestResult.GetLimits()) {
                  limitsValid = true;
                }
              }
              catch {
              }

              if (!limitsValid) {
                beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Aborted;
                NoValidLimitFileForm noValidLimitFileForm = new NoValidLimitFileForm();
                noValidLimitFileForm.ShowDialog();
                Close();
                return;
              }
              break;

            case TestSteps.Environment1:
            case TestSteps.Environment2:
              if (beaconFunctionTestResult.Environment == BeaconFunctionTestResult.TestResults.Failed) {
                this.buttonRetry.Visible = true;
                this.buttonRetry.Select();
                this.labelStepInfo.Text = ml.ml_string(205, "The current environmental conditions inhibit a diagnostic test. Please remove all interference and try again.");
                nextTestStep = null;
              }
              break;

            case TestSteps.FreeLightSensor:
              if (!beaconFunctionTestResult.LightSensorEnvironmentCheck) {
                this.buttonRetry.Visible = true;
                this.buttonRetry.Select();
                this.buttonSkip.Visible = true;
                this.labelStepInfo.Text = ml.ml_string(689, "Ambient light sensor test failed. Improve ambient light and try again.");
                nextTestStep = null;
              }
              break;

            case TestSteps.CoverLightSensor:
              if (!beaconFunctionTestResult.LightSensorDutCheck) {
                this.buttonRetry.Visible = true;
                this.buttonRetry.Select();
                this.buttonSkip.Visible = true;
                this.labelStepInfo.Text = ml.ml_string(688, "Ambient light sensor test failed. Improve shielding and retry.");
                nextTestStep = null;
              }
              break;

            case TestSteps.CheckBatteries:
              if (beaconFunctionTestResult.Batteries == BeaconFunctionTestResult.TestResults.Failed) {
                this.buttonRetry.Visible = true;
                this.buttonRetry.Select();
                this.labelStepInfo.Text = ml.ml_string(294, "The batteries (80%) are too low. Put in new batteries and repeat the battery test.").Replace("80", beaconFunctionTestResult.BatteriesValue.ToString());
                this.pictureBoxInfo.Image = GetImage(TestSteps.CheckBatteries, DeviceModel.Unknown);
                nextTestStep = null;
              }
              break;

            case TestSteps.UpdateServiceList:
              if ((meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb != beaconFunctionTestResult.BeaconSerialNumber) && !meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate) {
                beaconFunctionTestResult.NextServiceDateTime = beaconFunctionTestResult.ActualServiceDateTime.AddMonths(beaconFunctionTestResult.actualLimits.DeviceServiceInterval);
              }
              break;

            case TestSteps.SwitchOff:
              if (!beaconFunctionTestResult.AnyTestFailed) {
                beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Passed;
                if (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber) {
                  Setup.Configuration.SetInt64("/Configuration/Dongle/TestAdapterCheckup", DateTime.Now.Ticks);
                  MessageBox.Show(ml.ml_string(619, "Tester successfully checked."), ml.ml_string(621, "Test with golden device"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
              }
              else {
                beaconFunctionTestResult.TestOverAllResult = BeaconFunctionTestResult.TestResults.Failed;
              }
              break;
          }

          if (nextTestStep != null)
            PerformNextStep(nextTestStep.Value);
        }
      }
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(FunctionTestStepFormBNG));
      this.panelButtons = new Panel();
      this.labelStepInfo = new Label();
      this.buttonContinue = new Button();
      this.buttonSkip = new Button();
      this.listViewBeacons = new ListView();
      this.columnHeaderId = new ColumnHeader();
      this.pictureBoxInfo = new PictureBox();
      this.dateTimePickerNextService = new DateTimePicker();
      this.timerStartTest = new Timer(this.components);
      this.panelVisualCheck = new Panel();
      this.labelVisualCheck = new Label();
      this.labelBad = new Label();
      this.labelGood = new Label();
      this.panelBatteries = new Panel();
      this.radioButtonBatteriesGood = new RadioButton();
      this.radioButtonBatteriesBad = new RadioButton();
      this.labelBatteries = new Label();
      this.panelGeneral = new Panel();
      this.radioButtonGeneralGood = new RadioButton();
      this.radioButtonGeneralBad = new RadioButton();
      this.labelGeneral = new Label();
      this.panelSoiled = new Panel();
      this.radioButtonSoiledGood = new RadioButton();
      this.radioButtonSoiledBad = new RadioButton();
      this.labelSoiled = new Label();
      this.panelDisplay = new Panel();
      this.radioButtonDisplayGood = new RadioButton();
      this.radioButtonDisplayBad = new RadioButton();
      this.labelDisplay = new Label();
      this.panelIllustration = new Panel();
      this.radioButtonIllustrationGood = new RadioButton();
      this.labelIllustration = new Label();
      this.radioButtonIllustrationBad = new RadioButton();
      this.radioButtonNo = new RadioButton();
      this.radioButtonYes = new RadioButton();
      this.labelDeviceNotInList = new Label();
      this.buttonRetry = new Button();
      this.radioButtonNextServiceAuto = new RadioButton();
      this.radioButtonNextServiceManual = new RadioButton();
      this.radioButtonNextServiceNone = new RadioButton();
      this.panelVisualCheck.SuspendLayout();
      this.panelBatteries.SuspendLayout();
      this.panelGeneral.SuspendLayout();
      this.panelSoiled.SuspendLayout();
      this.panelDisplay.SuspendLayout();
      this.panelIllustration.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfo)).BeginInit();
      this.panelButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelStepInfo
      // 
      resources.ApplyResources(this.labelStepInfo, "labelStepInfo");
      this.labelStepInfo.Name = "labelStepInfo";
      // 
      // listViewBeacons
      // 
      this.listViewBeacons.Columns.AddRange(new ColumnHeader[] {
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
      this.dateTimePickerNextService.ValueChanged += this.dateTimePickerNextService_ValueChanged;
      // 
      // timerStartTest
      // 
      this.timerStartTest.Tick += this.timerStartTest_Tick;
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
      this.panelBatteries.BackColor = Color.White;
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
      this.panelGeneral.BackColor = Color.WhiteSmoke;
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
      this.panelSoiled.BackColor = Color.White;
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
      this.panelDisplay.BackColor = Color.WhiteSmoke;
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
      this.panelIllustration.BackColor = Color.WhiteSmoke;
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
      this.labelDeviceNotInList.Cursor = Cursors.Hand;
      resources.ApplyResources(this.labelDeviceNotInList, "labelDeviceNotInList");
      this.labelDeviceNotInList.ForeColor = Color.Blue;
      this.labelDeviceNotInList.Name = "labelDeviceNotInList";
      this.labelDeviceNotInList.Click += this.labelDeviceNotInList_Click;
      // 
      // buttonContinue
      // 
      resources.ApplyResources(buttonContinue, "buttonContinue");
      buttonContinue.BackColor = SystemColors.Control;
      buttonContinue.Name = "buttonContinue";
      buttonContinue.UseVisualStyleBackColor = false;
      buttonContinue.Click += this.buttonContinue_Click;
      // 
      // pictureBoxInfo
      //  
      resources.ApplyResources(pictureBoxInfo, "pictureBoxInfo");
      pictureBoxInfo.Name = "pictureBoxInfo";
      pictureBoxInfo.TabStop = false;
      // 
      // panelButtons
      // 
      panelButtons.BackColor = SystemColors.ControlDarkDark;
      panelButtons.BackgroundImage = Properties.Resources.background;
      resources.ApplyResources(panelButtons, "panelButtons");
      panelButtons.Controls.Add(buttonSkip);
      panelButtons.Controls.Add(buttonRetry);
      panelButtons.Controls.Add(buttonContinue);
      panelButtons.Name = "panelButtons";
      // 
      // buttonSkip
      // 
      resources.ApplyResources(buttonSkip, "buttonSkip");
      buttonSkip.BackColor = SystemColors.Control;
      buttonSkip.Name = "buttonSkip";
      buttonSkip.UseVisualStyleBackColor = false;
      buttonSkip.Click += this.buttonSkip_Click;
      // 
      // buttonRetry
      // 
      resources.ApplyResources(buttonRetry, "buttonRetry");
      buttonRetry.BackColor = SystemColors.Control;
      buttonRetry.Name = "buttonRetry";
      buttonRetry.UseVisualStyleBackColor = false;
      buttonRetry.Click += this.buttonRetry_Click;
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
      // FunctionTestStepForm
      // 
      this.AcceptButton = buttonContinue;
      resources.ApplyResources(this, "$this");
      this.BackColor = Color.White;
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

      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FunctionTestStepForm";
      this.Closing += this.FunctionTestStepForm_Closing;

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

    private void dateTimePickerNextService_ValueChanged(object sender, EventArgs e) {
      radioButtonNextServiceManual.Checked = true;
    }

    private TestSteps CalculateNextStep(TestSteps currentStep) {
      if (currentStep == TestSteps.Finished) {
        return TestSteps.Finished;
      }

      TestSteps nextStep = currentStep;
      bool remove;

      do {
        nextStep += 1;
        remove = false;

        switch (nextStep) {
          /////////////////////////////////////////////////////////////////////////////////
          case TestSteps.DisplayBacklight:
            remove = beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element;
            break;

          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.FreeLightSensor:
          case TestSteps.CoverLightSensorPrepare:
          case TestSteps.CoverLightSensor:
            remove = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element);
            break;

          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.PressLeftKey:
            remove = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element);
            break;
          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.PlugEarPhone:
            remove = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element);
            break;
          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.EarPhonePlugged:
          case TestSteps.UnplugEarPhone:
            remove = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element);
            break;

          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.Acceleration:
            remove = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element);
            break;

          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.Compass:
            remove = (beaconFunctionTestResult.ActualBeacon.Model == DeviceModel.Element);
            break;

          case TestSteps.AskUpdateNextService:
            remove = (beaconFunctionTestResult.AnyTestFailed || meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate == false || meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber);
            break;

          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.UpdateServiceList:
            remove = (beaconFunctionTestResult.AnyTestFailed || (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber));
            break;

          /////////////////////////////////////////////////////////////////////////////////

          case TestSteps.UpdateNextService:
            remove = (beaconFunctionTestResult.AnyTestFailed || (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb == beaconFunctionTestResult.BeaconSerialNumber));
            break;
        }
      } while ((nextStep < TestSteps.Finished) && remove);

      return nextStep;
    }
    #endregion  Member functions

    #region GUI declarations

    global::System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Panel panelButtons;
    private System.Windows.Forms.Label labelStepInfo;
    private System.Windows.Forms.Button buttonContinue;
    private System.Windows.Forms.ListView listViewBeacons;
    private System.Windows.Forms.PictureBox pictureBoxInfo;

    private System.Windows.Forms.ColumnHeader columnHeaderId;
    private System.Windows.Forms.DateTimePicker dateTimePickerNextService;
    private System.Windows.Forms.Timer timerStartTest;
    private System.Windows.Forms.Panel panelVisualCheck;
    private System.Windows.Forms.Label labelBad;
    private System.Windows.Forms.Label labelGood;
    private System.Windows.Forms.Label labelGeneral;
    private System.Windows.Forms.RadioButton radioButtonGeneralBad;
    private System.Windows.Forms.RadioButton radioButtonGeneralGood;
    private System.Windows.Forms.Panel panelBatteries;
    private System.Windows.Forms.Label labelBatteries;
    private System.Windows.Forms.RadioButton radioButtonBatteriesGood;
    private System.Windows.Forms.RadioButton radioButtonBatteriesBad;
    private System.Windows.Forms.Panel panelGeneral;
    private System.Windows.Forms.Panel panelSoiled;
    private System.Windows.Forms.RadioButton radioButtonSoiledGood;
    private System.Windows.Forms.RadioButton radioButtonSoiledBad;
    private System.Windows.Forms.Label labelSoiled;
    private System.Windows.Forms.Panel panelDisplay;
    private System.Windows.Forms.RadioButton radioButtonDisplayGood;
    private System.Windows.Forms.RadioButton radioButtonDisplayBad;
    private System.Windows.Forms.Label labelDisplay;
    private System.Windows.Forms.Panel panelIllustration;
    private System.Windows.Forms.Label labelIllustration;
    private System.Windows.Forms.RadioButton radioButtonIllustrationGood;
    private System.Windows.Forms.RadioButton radioButtonIllustrationBad;
    private System.Windows.Forms.RadioButton radioButtonYes;
    private System.Windows.Forms.RadioButton radioButtonNo;
    private System.Windows.Forms.Label labelVisualCheck;
    private Button buttonRetry;
    private Button buttonSkip;
    private Label labelDeviceNotInList;
    private RadioButton radioButtonNextServiceNone;
    private RadioButton radioButtonNextServiceManual;
    private RadioButton radioButtonNextServiceAuto;


    #endregion
  }
}

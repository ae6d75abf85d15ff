namespace TaldaLia.UserInterface {
	partial class LimitEditorForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LimitEditorForm));
			this.panelLimits = new System.Windows.Forms.Panel();
			this.panelSeparatorLine1 = new System.Windows.Forms.Panel();
			this.panelSeparatorLine2 = new System.Windows.Forms.Panel();
			this.panelSeparatorLine3 = new System.Windows.Forms.Panel();
			this.panelCurrent = new System.Windows.Forms.Panel();
			this.textBoxCurrentMax = new System.Windows.Forms.TextBox();
			this.labelCurrentMax = new System.Windows.Forms.Label();
			this.textBoxCurrentMin = new System.Windows.Forms.TextBox();
			this.labelCurrentMin = new System.Windows.Forms.Label();
			this.labelCurrent = new System.Windows.Forms.Label();
			this.panelService = new System.Windows.Forms.Panel();
			this.textBoxPowerCycleTime = new System.Windows.Forms.TextBox();
			this.labelPowerCycleTime = new System.Windows.Forms.Label();
			this.labelPowerCycle = new System.Windows.Forms.Label();
			this.textBoxServiceInterval = new System.Windows.Forms.TextBox();
			this.labelServiceInterval = new System.Windows.Forms.Label();
			this.labelService = new System.Windows.Forms.Label();
			this.panelEnvironment = new System.Windows.Forms.Panel();
			this.textBoxEnvironmentMeasureTime = new System.Windows.Forms.TextBox();
			this.labelEnvironmentMeasureTime = new System.Windows.Forms.Label();
			this.textBoxEnvironmentMax = new System.Windows.Forms.TextBox();
			this.labelEnvironmentMax = new System.Windows.Forms.Label();
			this.textBoxEnvironmentMin = new System.Windows.Forms.TextBox();
			this.labelEnvironmentMin = new System.Windows.Forms.Label();
			this.labelEnvironment = new System.Windows.Forms.Label();
			this.panelMinVoltage = new System.Windows.Forms.Panel();
			this.textBoxMinVoltageAntXMax = new System.Windows.Forms.TextBox();
			this.labelMinVoltageAntXMax = new System.Windows.Forms.Label();
			this.textBoxMinVoltageMax = new System.Windows.Forms.TextBox();
			this.labelMinVoltageMax = new System.Windows.Forms.Label();
			this.textBoxMinVoltageAntXMin = new System.Windows.Forms.TextBox();
			this.labelMinVoltageAntXMin = new System.Windows.Forms.Label();
			this.labelMinVoltageAntX = new System.Windows.Forms.Label();
			this.textBoxMinVoltageMin = new System.Windows.Forms.TextBox();
			this.labelMinVoltageMin = new System.Windows.Forms.Label();
			this.labelMinVoltage = new System.Windows.Forms.Label();
			this.panelMaxVoltage = new System.Windows.Forms.Panel();
			this.textBoxMaxVoltageAntXMax = new System.Windows.Forms.TextBox();
			this.labelMaxVoltageAntXMax = new System.Windows.Forms.Label();
			this.textBoxMaxVoltageMax = new System.Windows.Forms.TextBox();
			this.labelMaxVoltageMax = new System.Windows.Forms.Label();
			this.textBoxMaxVoltageAntXMin = new System.Windows.Forms.TextBox();
			this.labelMaxVoltageAntXMin = new System.Windows.Forms.Label();
			this.labelMaxVoltageAntX = new System.Windows.Forms.Label();
			this.textBoxMaxVoltageMin = new System.Windows.Forms.TextBox();
			this.labelMaxVoltageMin = new System.Windows.Forms.Label();
			this.labelMaxVoltage = new System.Windows.Forms.Label();
			this.panelAntennaXYZ = new System.Windows.Forms.Panel();
			this.textBoxAntennaZMax = new System.Windows.Forms.TextBox();
			this.labelAntennaZMax = new System.Windows.Forms.Label();
			this.textBoxAntennaZMin = new System.Windows.Forms.TextBox();
			this.labelAntennaZMin = new System.Windows.Forms.Label();
			this.labelAntennaZ = new System.Windows.Forms.Label();
			this.textBoxAntennaYMax = new System.Windows.Forms.TextBox();
			this.labelAntennaYMax = new System.Windows.Forms.Label();
			this.textBoxAntennaXMax = new System.Windows.Forms.TextBox();
			this.labelAntennaXMax = new System.Windows.Forms.Label();
			this.textBoxAntennaYMin = new System.Windows.Forms.TextBox();
			this.labelAntennaYMin = new System.Windows.Forms.Label();
			this.labelAntennaY = new System.Windows.Forms.Label();
			this.textBoxAntennaXMin = new System.Windows.Forms.TextBox();
			this.labelAntennaXMin = new System.Windows.Forms.Label();
			this.labelAntennaX = new System.Windows.Forms.Label();
			this.panelFrequency = new System.Windows.Forms.Panel();
			this.textBoxFrequencyMeasureTime = new System.Windows.Forms.TextBox();
			this.labelFrequencyMeasureTime = new System.Windows.Forms.Label();
			this.textBoxFrequencyMax = new System.Windows.Forms.TextBox();
			this.labelFrequencyMax = new System.Windows.Forms.Label();
			this.textBoxFrequencyMin = new System.Windows.Forms.TextBox();
			this.labelFrequencyMin = new System.Windows.Forms.Label();
			this.labelFrequency = new System.Windows.Forms.Label();
			this.panelBacklight = new System.Windows.Forms.Panel();
			this.textBoxBacklightDeltaMax = new System.Windows.Forms.TextBox();
			this.labelBacklightDeltaMax = new System.Windows.Forms.Label();
			this.textBoxBacklightOffMax = new System.Windows.Forms.TextBox();
			this.labelBacklightOffMax = new System.Windows.Forms.Label();
			this.textBoxBacklightDeltaMin = new System.Windows.Forms.TextBox();
			this.labelBacklightDeltaMin = new System.Windows.Forms.Label();
			this.labelBacklightDelta = new System.Windows.Forms.Label();
			this.textBoxBacklightOffMin = new System.Windows.Forms.TextBox();
			this.labelBacklightOffMin = new System.Windows.Forms.Label();
			this.labelBacklightOff = new System.Windows.Forms.Label();
			this.panelLightSensor = new System.Windows.Forms.Panel();
			this.textBoxLightSensorDeltaMax = new System.Windows.Forms.TextBox();
			this.labelLightSensorDeltaMax = new System.Windows.Forms.Label();
			this.textBoxLightSensorEnvironmentMax = new System.Windows.Forms.TextBox();
			this.labelLightSensorEnvironmentMax = new System.Windows.Forms.Label();
			this.textBoxLightSensorDeltaMin = new System.Windows.Forms.TextBox();
			this.labelLightSensorDeltaMin = new System.Windows.Forms.Label();
			this.labelLightSensorDelta = new System.Windows.Forms.Label();
			this.textBoxLightSensorEnvironmentMin = new System.Windows.Forms.TextBox();
			this.labelLightSensorEnvironmentMin = new System.Windows.Forms.Label();
			this.labelLightSensorEnvironment = new System.Windows.Forms.Label();
			this.panelSenderLed = new System.Windows.Forms.Panel();
			this.textBoxSenderLedDeltaMax = new System.Windows.Forms.TextBox();
			this.labelSenderLedDeltaMax = new System.Windows.Forms.Label();
			this.textBoxSenderLedOffMax = new System.Windows.Forms.TextBox();
			this.labelSenderLedOffMax = new System.Windows.Forms.Label();
			this.textBoxSenderLedDeltaMin = new System.Windows.Forms.TextBox();
			this.labelSenderLedDeltaMin = new System.Windows.Forms.Label();
			this.labelSenderLedDelta = new System.Windows.Forms.Label();
			this.textBoxSenderLedOffMin = new System.Windows.Forms.TextBox();
			this.labelSenderLedOffMin = new System.Windows.Forms.Label();
			this.labelSenderLedOff = new System.Windows.Forms.Label();
			this.panelButtonsSwitches = new System.Windows.Forms.Panel();
			this.textBoxButtonsTimeout = new System.Windows.Forms.TextBox();
			this.labelButtonsTimeout = new System.Windows.Forms.Label();
			this.labelButtons = new System.Windows.Forms.Label();
			this.panelSpeaker = new System.Windows.Forms.Panel();
			this.textBoxSpeakerMeasureTime = new System.Windows.Forms.TextBox();
			this.labelSpeakerMeasureTime = new System.Windows.Forms.Label();
			this.textBoxSpeakerMax = new System.Windows.Forms.TextBox();
			this.labelSpeakerMax = new System.Windows.Forms.Label();
			this.textBoxSpeakerMin = new System.Windows.Forms.TextBox();
			this.labelSpeakerMin = new System.Windows.Forms.Label();
			this.labelSpeaker = new System.Windows.Forms.Label();
			this.panelEarPhone = new System.Windows.Forms.Panel();
			this.textBoxEarPhoneMeasureTime = new System.Windows.Forms.TextBox();
			this.labelEarPhoneMeasureTime = new System.Windows.Forms.Label();
			this.textBoxEarPhoneMax = new System.Windows.Forms.TextBox();
			this.labelEarPhoneMax = new System.Windows.Forms.Label();
			this.textBoxEarPhoneMin = new System.Windows.Forms.TextBox();
			this.labelEarPhoneMin = new System.Windows.Forms.Label();
			this.labelEarPhone = new System.Windows.Forms.Label();
			this.panelWLink = new System.Windows.Forms.Panel();
			this.textBoxWLinkSwitchTime = new System.Windows.Forms.TextBox();
			this.labelWLinkSwitchTime = new System.Windows.Forms.Label();
			this.labelWLink = new System.Windows.Forms.Label();
			this.panelAcceleration = new System.Windows.Forms.Panel();
			this.textBoxAccelerationZDiffMax = new System.Windows.Forms.TextBox();
			this.labelAccelerationZDiffMax = new System.Windows.Forms.Label();
			this.textBoxAccelerationZDiffMin = new System.Windows.Forms.TextBox();
			this.labelAccelerationZDiffMin = new System.Windows.Forms.Label();
			this.labelAccelerationZDiff = new System.Windows.Forms.Label();
			this.textBoxAccelerationYDiffMax = new System.Windows.Forms.TextBox();
			this.labelAccelerationYDiffMax = new System.Windows.Forms.Label();
			this.textBoxAccelerationXDiffMax = new System.Windows.Forms.TextBox();
			this.labelAccelerationXDiffMax = new System.Windows.Forms.Label();
			this.textBoxAccelerationYDiffMin = new System.Windows.Forms.TextBox();
			this.labelAccelerationYDiffMin = new System.Windows.Forms.Label();
			this.labelAccelerationYDiff = new System.Windows.Forms.Label();
			this.textBoxAccelerationXDiffMin = new System.Windows.Forms.TextBox();
			this.labelAccelerationXDiffMin = new System.Windows.Forms.Label();
			this.labelAccelerationXDiff = new System.Windows.Forms.Label();
			this.panelBatteries = new System.Windows.Forms.Panel();
			this.textBoxBatteriesMax = new System.Windows.Forms.TextBox();
			this.labelBatteriesMax = new System.Windows.Forms.Label();
			this.textBoxBatteriesMin = new System.Windows.Forms.TextBox();
			this.labelBatteriesMin = new System.Windows.Forms.Label();
			this.labelBatteries = new System.Windows.Forms.Label();
			this.panelSetSelector = new System.Windows.Forms.Panel();
			this.groupBoxSet = new System.Windows.Forms.GroupBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.labelLimitSetInfo = new System.Windows.Forms.Label();
			this.comboBoxLimitSet = new System.Windows.Forms.ComboBox();
			this.groupBoxInterval = new System.Windows.Forms.GroupBox();
			this.textBoxGoldenDeviceCheckupValue = new System.Windows.Forms.TextBox();
			this.labelGoldenDeviceCheckupInterval = new System.Windows.Forms.Label();
			this.groupBoxVersion = new System.Windows.Forms.GroupBox();
			this.textBoxFileVersion = new System.Windows.Forms.TextBox();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.panelLimitsScroll = new System.Windows.Forms.Panel();
			this.panelLimits.SuspendLayout();
			this.panelCurrent.SuspendLayout();
			this.panelService.SuspendLayout();
			this.panelEnvironment.SuspendLayout();
			this.panelMinVoltage.SuspendLayout();
			this.panelMaxVoltage.SuspendLayout();
			this.panelAntennaXYZ.SuspendLayout();
			this.panelFrequency.SuspendLayout();
			this.panelBacklight.SuspendLayout();
			this.panelLightSensor.SuspendLayout();
			this.panelSenderLed.SuspendLayout();
			this.panelButtonsSwitches.SuspendLayout();
			this.panelSpeaker.SuspendLayout();
			this.panelEarPhone.SuspendLayout();
			this.panelWLink.SuspendLayout();
			this.panelAcceleration.SuspendLayout();
			this.panelBatteries.SuspendLayout();
			this.panelSetSelector.SuspendLayout();
			this.groupBoxSet.SuspendLayout();
			this.groupBoxInterval.SuspendLayout();
			this.groupBoxVersion.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.panelLimitsScroll.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelLimits
			// 
			this.panelLimits.Controls.Add(this.panelSeparatorLine1);
			this.panelLimits.Controls.Add(this.panelSeparatorLine2);
			this.panelLimits.Controls.Add(this.panelSeparatorLine3);
			this.panelLimits.Controls.Add(this.panelCurrent);
			this.panelLimits.Controls.Add(this.panelService);
			this.panelLimits.Controls.Add(this.panelEnvironment);
			this.panelLimits.Controls.Add(this.panelMinVoltage);
			this.panelLimits.Controls.Add(this.panelMaxVoltage);
			this.panelLimits.Controls.Add(this.panelAntennaXYZ);
			this.panelLimits.Controls.Add(this.panelFrequency);
			this.panelLimits.Controls.Add(this.panelBacklight);
			this.panelLimits.Controls.Add(this.panelLightSensor);
			this.panelLimits.Controls.Add(this.panelSenderLed);
			this.panelLimits.Controls.Add(this.panelButtonsSwitches);
			this.panelLimits.Controls.Add(this.panelSpeaker);
			this.panelLimits.Controls.Add(this.panelEarPhone);
			this.panelLimits.Controls.Add(this.panelWLink);
			this.panelLimits.Controls.Add(this.panelAcceleration);
			this.panelLimits.Controls.Add(this.panelBatteries);
			resources.ApplyResources(this.panelLimits, "panelLimits");
			this.panelLimits.Name = "panelLimits";
			// 
			// panelSeparatorLine1
			// 
			resources.ApplyResources(this.panelSeparatorLine1, "panelSeparatorLine1");
			this.panelSeparatorLine1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSeparatorLine1.Name = "panelSeparatorLine1";
			// 
			// panelSeparatorLine2
			// 
			resources.ApplyResources(this.panelSeparatorLine2, "panelSeparatorLine2");
			this.panelSeparatorLine2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSeparatorLine2.Name = "panelSeparatorLine2";
			// 
			// panelSeparatorLine3
			// 
			resources.ApplyResources(this.panelSeparatorLine3, "panelSeparatorLine3");
			this.panelSeparatorLine3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSeparatorLine3.Name = "panelSeparatorLine3";
			// 
			// panelCurrent
			// 
			resources.ApplyResources(this.panelCurrent, "panelCurrent");
			this.panelCurrent.BackColor = System.Drawing.Color.Gainsboro;
			this.panelCurrent.Controls.Add(this.textBoxCurrentMax);
			this.panelCurrent.Controls.Add(this.labelCurrentMax);
			this.panelCurrent.Controls.Add(this.textBoxCurrentMin);
			this.panelCurrent.Controls.Add(this.labelCurrentMin);
			this.panelCurrent.Controls.Add(this.labelCurrent);
			this.panelCurrent.Name = "panelCurrent";
			// 
			// textBoxCurrentMax
			// 
			resources.ApplyResources(this.textBoxCurrentMax, "textBoxCurrentMax");
			this.textBoxCurrentMax.Name = "textBoxCurrentMax";
			this.textBoxCurrentMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelCurrentMax
			// 
			resources.ApplyResources(this.labelCurrentMax, "labelCurrentMax");
			this.labelCurrentMax.Name = "labelCurrentMax";
			// 
			// textBoxCurrentMin
			// 
			resources.ApplyResources(this.textBoxCurrentMin, "textBoxCurrentMin");
			this.textBoxCurrentMin.Name = "textBoxCurrentMin";
			this.textBoxCurrentMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelCurrentMin
			// 
			resources.ApplyResources(this.labelCurrentMin, "labelCurrentMin");
			this.labelCurrentMin.Name = "labelCurrentMin";
			// 
			// labelCurrent
			// 
			resources.ApplyResources(this.labelCurrent, "labelCurrent");
			this.labelCurrent.Name = "labelCurrent";
			// 
			// panelService
			// 
			resources.ApplyResources(this.panelService, "panelService");
			this.panelService.BackColor = System.Drawing.Color.Gainsboro;
			this.panelService.Controls.Add(this.textBoxPowerCycleTime);
			this.panelService.Controls.Add(this.labelPowerCycleTime);
			this.panelService.Controls.Add(this.labelPowerCycle);
			this.panelService.Controls.Add(this.textBoxServiceInterval);
			this.panelService.Controls.Add(this.labelServiceInterval);
			this.panelService.Controls.Add(this.labelService);
			this.panelService.Name = "panelService";
			// 
			// textBoxPowerCycleTime
			// 
			resources.ApplyResources(this.textBoxPowerCycleTime, "textBoxPowerCycleTime");
			this.textBoxPowerCycleTime.Name = "textBoxPowerCycleTime";
			this.textBoxPowerCycleTime.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelPowerCycleTime
			// 
			resources.ApplyResources(this.labelPowerCycleTime, "labelPowerCycleTime");
			this.labelPowerCycleTime.Name = "labelPowerCycleTime";
			// 
			// labelPowerCycle
			// 
			resources.ApplyResources(this.labelPowerCycle, "labelPowerCycle");
			this.labelPowerCycle.Name = "labelPowerCycle";
			// 
			// textBoxServiceInterval
			// 
			resources.ApplyResources(this.textBoxServiceInterval, "textBoxServiceInterval");
			this.textBoxServiceInterval.Name = "textBoxServiceInterval";
			this.textBoxServiceInterval.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelServiceInterval
			// 
			resources.ApplyResources(this.labelServiceInterval, "labelServiceInterval");
			this.labelServiceInterval.Name = "labelServiceInterval";
			// 
			// labelService
			// 
			resources.ApplyResources(this.labelService, "labelService");
			this.labelService.Name = "labelService";
			// 
			// panelEnvironment
			// 
			resources.ApplyResources(this.panelEnvironment, "panelEnvironment");
			this.panelEnvironment.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelEnvironment.Controls.Add(this.textBoxEnvironmentMeasureTime);
			this.panelEnvironment.Controls.Add(this.labelEnvironmentMeasureTime);
			this.panelEnvironment.Controls.Add(this.textBoxEnvironmentMax);
			this.panelEnvironment.Controls.Add(this.labelEnvironmentMax);
			this.panelEnvironment.Controls.Add(this.textBoxEnvironmentMin);
			this.panelEnvironment.Controls.Add(this.labelEnvironmentMin);
			this.panelEnvironment.Controls.Add(this.labelEnvironment);
			this.panelEnvironment.Name = "panelEnvironment";
			// 
			// textBoxEnvironmentMeasureTime
			// 
			resources.ApplyResources(this.textBoxEnvironmentMeasureTime, "textBoxEnvironmentMeasureTime");
			this.textBoxEnvironmentMeasureTime.Name = "textBoxEnvironmentMeasureTime";
			this.textBoxEnvironmentMeasureTime.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelEnvironmentMeasureTime
			// 
			resources.ApplyResources(this.labelEnvironmentMeasureTime, "labelEnvironmentMeasureTime");
			this.labelEnvironmentMeasureTime.Name = "labelEnvironmentMeasureTime";
			// 
			// textBoxEnvironmentMax
			// 
			resources.ApplyResources(this.textBoxEnvironmentMax, "textBoxEnvironmentMax");
			this.textBoxEnvironmentMax.Name = "textBoxEnvironmentMax";
			this.textBoxEnvironmentMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelEnvironmentMax
			// 
			resources.ApplyResources(this.labelEnvironmentMax, "labelEnvironmentMax");
			this.labelEnvironmentMax.Name = "labelEnvironmentMax";
			// 
			// textBoxEnvironmentMin
			// 
			resources.ApplyResources(this.textBoxEnvironmentMin, "textBoxEnvironmentMin");
			this.textBoxEnvironmentMin.Name = "textBoxEnvironmentMin";
			this.textBoxEnvironmentMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelEnvironmentMin
			// 
			resources.ApplyResources(this.labelEnvironmentMin, "labelEnvironmentMin");
			this.labelEnvironmentMin.Name = "labelEnvironmentMin";
			// 
			// labelEnvironment
			// 
			resources.ApplyResources(this.labelEnvironment, "labelEnvironment");
			this.labelEnvironment.Name = "labelEnvironment";
			// 
			// panelMinVoltage
			// 
			resources.ApplyResources(this.panelMinVoltage, "panelMinVoltage");
			this.panelMinVoltage.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelMinVoltage.Controls.Add(this.textBoxMinVoltageAntXMax);
			this.panelMinVoltage.Controls.Add(this.labelMinVoltageAntXMax);
			this.panelMinVoltage.Controls.Add(this.textBoxMinVoltageMax);
			this.panelMinVoltage.Controls.Add(this.labelMinVoltageMax);
			this.panelMinVoltage.Controls.Add(this.textBoxMinVoltageAntXMin);
			this.panelMinVoltage.Controls.Add(this.labelMinVoltageAntXMin);
			this.panelMinVoltage.Controls.Add(this.labelMinVoltageAntX);
			this.panelMinVoltage.Controls.Add(this.textBoxMinVoltageMin);
			this.panelMinVoltage.Controls.Add(this.labelMinVoltageMin);
			this.panelMinVoltage.Controls.Add(this.labelMinVoltage);
			this.panelMinVoltage.Name = "panelMinVoltage";
			// 
			// textBoxMinVoltageAntXMax
			// 
			resources.ApplyResources(this.textBoxMinVoltageAntXMax, "textBoxMinVoltageAntXMax");
			this.textBoxMinVoltageAntXMax.Name = "textBoxMinVoltageAntXMax";
			this.textBoxMinVoltageAntXMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMinVoltageAntXMax
			// 
			resources.ApplyResources(this.labelMinVoltageAntXMax, "labelMinVoltageAntXMax");
			this.labelMinVoltageAntXMax.Name = "labelMinVoltageAntXMax";
			// 
			// textBoxMinVoltageMax
			// 
			resources.ApplyResources(this.textBoxMinVoltageMax, "textBoxMinVoltageMax");
			this.textBoxMinVoltageMax.Name = "textBoxMinVoltageMax";
			this.textBoxMinVoltageMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMinVoltageMax
			// 
			resources.ApplyResources(this.labelMinVoltageMax, "labelMinVoltageMax");
			this.labelMinVoltageMax.Name = "labelMinVoltageMax";
			// 
			// textBoxMinVoltageAntXMin
			// 
			resources.ApplyResources(this.textBoxMinVoltageAntXMin, "textBoxMinVoltageAntXMin");
			this.textBoxMinVoltageAntXMin.Name = "textBoxMinVoltageAntXMin";
			this.textBoxMinVoltageAntXMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMinVoltageAntXMin
			// 
			resources.ApplyResources(this.labelMinVoltageAntXMin, "labelMinVoltageAntXMin");
			this.labelMinVoltageAntXMin.Name = "labelMinVoltageAntXMin";
			// 
			// labelMinVoltageAntX
			// 
			resources.ApplyResources(this.labelMinVoltageAntX, "labelMinVoltageAntX");
			this.labelMinVoltageAntX.Name = "labelMinVoltageAntX";
			// 
			// textBoxMinVoltageMin
			// 
			resources.ApplyResources(this.textBoxMinVoltageMin, "textBoxMinVoltageMin");
			this.textBoxMinVoltageMin.Name = "textBoxMinVoltageMin";
			this.textBoxMinVoltageMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMinVoltageMin
			// 
			resources.ApplyResources(this.labelMinVoltageMin, "labelMinVoltageMin");
			this.labelMinVoltageMin.Name = "labelMinVoltageMin";
			// 
			// labelMinVoltage
			// 
			resources.ApplyResources(this.labelMinVoltage, "labelMinVoltage");
			this.labelMinVoltage.Name = "labelMinVoltage";
			// 
			// panelMaxVoltage
			// 
			resources.ApplyResources(this.panelMaxVoltage, "panelMaxVoltage");
			this.panelMaxVoltage.BackColor = System.Drawing.Color.Gainsboro;
			this.panelMaxVoltage.Controls.Add(this.textBoxMaxVoltageAntXMax);
			this.panelMaxVoltage.Controls.Add(this.labelMaxVoltageAntXMax);
			this.panelMaxVoltage.Controls.Add(this.textBoxMaxVoltageMax);
			this.panelMaxVoltage.Controls.Add(this.labelMaxVoltageMax);
			this.panelMaxVoltage.Controls.Add(this.textBoxMaxVoltageAntXMin);
			this.panelMaxVoltage.Controls.Add(this.labelMaxVoltageAntXMin);
			this.panelMaxVoltage.Controls.Add(this.labelMaxVoltageAntX);
			this.panelMaxVoltage.Controls.Add(this.textBoxMaxVoltageMin);
			this.panelMaxVoltage.Controls.Add(this.labelMaxVoltageMin);
			this.panelMaxVoltage.Controls.Add(this.labelMaxVoltage);
			this.panelMaxVoltage.Name = "panelMaxVoltage";
			// 
			// textBoxMaxVoltageAntXMax
			// 
			resources.ApplyResources(this.textBoxMaxVoltageAntXMax, "textBoxMaxVoltageAntXMax");
			this.textBoxMaxVoltageAntXMax.Name = "textBoxMaxVoltageAntXMax";
			this.textBoxMaxVoltageAntXMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMaxVoltageAntXMax
			// 
			resources.ApplyResources(this.labelMaxVoltageAntXMax, "labelMaxVoltageAntXMax");
			this.labelMaxVoltageAntXMax.Name = "labelMaxVoltageAntXMax";
			// 
			// textBoxMaxVoltageMax
			// 
			resources.ApplyResources(this.textBoxMaxVoltageMax, "textBoxMaxVoltageMax");
			this.textBoxMaxVoltageMax.Name = "textBoxMaxVoltageMax";
			this.textBoxMaxVoltageMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMaxVoltageMax
			// 
			resources.ApplyResources(this.labelMaxVoltageMax, "labelMaxVoltageMax");
			this.labelMaxVoltageMax.Name = "labelMaxVoltageMax";
			// 
			// textBoxMaxVoltageAntXMin
			// 
			resources.ApplyResources(this.textBoxMaxVoltageAntXMin, "textBoxMaxVoltageAntXMin");
			this.textBoxMaxVoltageAntXMin.Name = "textBoxMaxVoltageAntXMin";
			this.textBoxMaxVoltageAntXMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMaxVoltageAntXMin
			// 
			resources.ApplyResources(this.labelMaxVoltageAntXMin, "labelMaxVoltageAntXMin");
			this.labelMaxVoltageAntXMin.Name = "labelMaxVoltageAntXMin";
			// 
			// labelMaxVoltageAntX
			// 
			resources.ApplyResources(this.labelMaxVoltageAntX, "labelMaxVoltageAntX");
			this.labelMaxVoltageAntX.Name = "labelMaxVoltageAntX";
			// 
			// textBoxMaxVoltageMin
			// 
			resources.ApplyResources(this.textBoxMaxVoltageMin, "textBoxMaxVoltageMin");
			this.textBoxMaxVoltageMin.Name = "textBoxMaxVoltageMin";
			this.textBoxMaxVoltageMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelMaxVoltageMin
			// 
			resources.ApplyResources(this.labelMaxVoltageMin, "labelMaxVoltageMin");
			this.labelMaxVoltageMin.Name = "labelMaxVoltageMin";
			// 
			// labelMaxVoltage
			// 
			resources.ApplyResources(this.labelMaxVoltage, "labelMaxVoltage");
			this.labelMaxVoltage.Name = "labelMaxVoltage";
			// 
			// panelAntennaXYZ
			// 
			resources.ApplyResources(this.panelAntennaXYZ, "panelAntennaXYZ");
			this.panelAntennaXYZ.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelAntennaXYZ.Controls.Add(this.textBoxAntennaZMax);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaZMax);
			this.panelAntennaXYZ.Controls.Add(this.textBoxAntennaZMin);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaZMin);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaZ);
			this.panelAntennaXYZ.Controls.Add(this.textBoxAntennaYMax);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaYMax);
			this.panelAntennaXYZ.Controls.Add(this.textBoxAntennaXMax);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaXMax);
			this.panelAntennaXYZ.Controls.Add(this.textBoxAntennaYMin);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaYMin);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaY);
			this.panelAntennaXYZ.Controls.Add(this.textBoxAntennaXMin);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaXMin);
			this.panelAntennaXYZ.Controls.Add(this.labelAntennaX);
			this.panelAntennaXYZ.Name = "panelAntennaXYZ";
			// 
			// textBoxAntennaZMax
			// 
			resources.ApplyResources(this.textBoxAntennaZMax, "textBoxAntennaZMax");
			this.textBoxAntennaZMax.Name = "textBoxAntennaZMax";
			this.textBoxAntennaZMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAntennaZMax
			// 
			resources.ApplyResources(this.labelAntennaZMax, "labelAntennaZMax");
			this.labelAntennaZMax.Name = "labelAntennaZMax";
			// 
			// textBoxAntennaZMin
			// 
			resources.ApplyResources(this.textBoxAntennaZMin, "textBoxAntennaZMin");
			this.textBoxAntennaZMin.Name = "textBoxAntennaZMin";
			this.textBoxAntennaZMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAntennaZMin
			// 
			resources.ApplyResources(this.labelAntennaZMin, "labelAntennaZMin");
			this.labelAntennaZMin.Name = "labelAntennaZMin";
			// 
			// labelAntennaZ
			// 
			resources.ApplyResources(this.labelAntennaZ, "labelAntennaZ");
			this.labelAntennaZ.Name = "labelAntennaZ";
			// 
			// textBoxAntennaYMax
			// 
			resources.ApplyResources(this.textBoxAntennaYMax, "textBoxAntennaYMax");
			this.textBoxAntennaYMax.Name = "textBoxAntennaYMax";
			this.textBoxAntennaYMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAntennaYMax
			// 
			resources.ApplyResources(this.labelAntennaYMax, "labelAntennaYMax");
			this.labelAntennaYMax.Name = "labelAntennaYMax";
			// 
			// textBoxAntennaXMax
			// 
			resources.ApplyResources(this.textBoxAntennaXMax, "textBoxAntennaXMax");
			this.textBoxAntennaXMax.Name = "textBoxAntennaXMax";
			this.textBoxAntennaXMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAntennaXMax
			// 
			resources.ApplyResources(this.labelAntennaXMax, "labelAntennaXMax");
			this.labelAntennaXMax.Name = "labelAntennaXMax";
			// 
			// textBoxAntennaYMin
			// 
			resources.ApplyResources(this.textBoxAntennaYMin, "textBoxAntennaYMin");
			this.textBoxAntennaYMin.Name = "textBoxAntennaYMin";
			this.textBoxAntennaYMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAntennaYMin
			// 
			resources.ApplyResources(this.labelAntennaYMin, "labelAntennaYMin");
			this.labelAntennaYMin.Name = "labelAntennaYMin";
			// 
			// labelAntennaY
			// 
			resources.ApplyResources(this.labelAntennaY, "labelAntennaY");
			this.labelAntennaY.Name = "labelAntennaY";
			// 
			// textBoxAntennaXMin
			// 
			resources.ApplyResources(this.textBoxAntennaXMin, "textBoxAntennaXMin");
			this.textBoxAntennaXMin.Name = "textBoxAntennaXMin";
			this.textBoxAntennaXMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAntennaXMin
			// 
			resources.ApplyResources(this.labelAntennaXMin, "labelAntennaXMin");
			this.labelAntennaXMin.Name = "labelAntennaXMin";
			// 
			// labelAntennaX
			// 
			resources.ApplyResources(this.labelAntennaX, "labelAntennaX");
			this.labelAntennaX.Name = "labelAntennaX";
			// 
			// panelFrequency
			// 
			resources.ApplyResources(this.panelFrequency, "panelFrequency");
			this.panelFrequency.BackColor = System.Drawing.Color.Gainsboro;
			this.panelFrequency.Controls.Add(this.textBoxFrequencyMeasureTime);
			this.panelFrequency.Controls.Add(this.labelFrequencyMeasureTime);
			this.panelFrequency.Controls.Add(this.textBoxFrequencyMax);
			this.panelFrequency.Controls.Add(this.labelFrequencyMax);
			this.panelFrequency.Controls.Add(this.textBoxFrequencyMin);
			this.panelFrequency.Controls.Add(this.labelFrequencyMin);
			this.panelFrequency.Controls.Add(this.labelFrequency);
			this.panelFrequency.Name = "panelFrequency";
			// 
			// textBoxFrequencyMeasureTime
			// 
			resources.ApplyResources(this.textBoxFrequencyMeasureTime, "textBoxFrequencyMeasureTime");
			this.textBoxFrequencyMeasureTime.Name = "textBoxFrequencyMeasureTime";
			this.textBoxFrequencyMeasureTime.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelFrequencyMeasureTime
			// 
			resources.ApplyResources(this.labelFrequencyMeasureTime, "labelFrequencyMeasureTime");
			this.labelFrequencyMeasureTime.Name = "labelFrequencyMeasureTime";
			// 
			// textBoxFrequencyMax
			// 
			resources.ApplyResources(this.textBoxFrequencyMax, "textBoxFrequencyMax");
			this.textBoxFrequencyMax.Name = "textBoxFrequencyMax";
			this.textBoxFrequencyMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelFrequencyMax
			// 
			resources.ApplyResources(this.labelFrequencyMax, "labelFrequencyMax");
			this.labelFrequencyMax.Name = "labelFrequencyMax";
			// 
			// textBoxFrequencyMin
			// 
			resources.ApplyResources(this.textBoxFrequencyMin, "textBoxFrequencyMin");
			this.textBoxFrequencyMin.Name = "textBoxFrequencyMin";
			this.textBoxFrequencyMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelFrequencyMin
			// 
			resources.ApplyResources(this.labelFrequencyMin, "labelFrequencyMin");
			this.labelFrequencyMin.Name = "labelFrequencyMin";
			// 
			// labelFrequency
			// 
			resources.ApplyResources(this.labelFrequency, "labelFrequency");
			this.labelFrequency.Name = "labelFrequency";
			// 
			// panelBacklight
			// 
			resources.ApplyResources(this.panelBacklight, "panelBacklight");
			this.panelBacklight.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelBacklight.Controls.Add(this.textBoxBacklightDeltaMax);
			this.panelBacklight.Controls.Add(this.labelBacklightDeltaMax);
			this.panelBacklight.Controls.Add(this.textBoxBacklightOffMax);
			this.panelBacklight.Controls.Add(this.labelBacklightOffMax);
			this.panelBacklight.Controls.Add(this.textBoxBacklightDeltaMin);
			this.panelBacklight.Controls.Add(this.labelBacklightDeltaMin);
			this.panelBacklight.Controls.Add(this.labelBacklightDelta);
			this.panelBacklight.Controls.Add(this.textBoxBacklightOffMin);
			this.panelBacklight.Controls.Add(this.labelBacklightOffMin);
			this.panelBacklight.Controls.Add(this.labelBacklightOff);
			this.panelBacklight.Name = "panelBacklight";
			// 
			// textBoxBacklightDeltaMax
			// 
			resources.ApplyResources(this.textBoxBacklightDeltaMax, "textBoxBacklightDeltaMax");
			this.textBoxBacklightDeltaMax.Name = "textBoxBacklightDeltaMax";
			this.textBoxBacklightDeltaMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelBacklightDeltaMax
			// 
			resources.ApplyResources(this.labelBacklightDeltaMax, "labelBacklightDeltaMax");
			this.labelBacklightDeltaMax.Name = "labelBacklightDeltaMax";
			// 
			// textBoxBacklightOffMax
			// 
			resources.ApplyResources(this.textBoxBacklightOffMax, "textBoxBacklightOffMax");
			this.textBoxBacklightOffMax.Name = "textBoxBacklightOffMax";
			this.textBoxBacklightOffMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelBacklightOffMax
			// 
			resources.ApplyResources(this.labelBacklightOffMax, "labelBacklightOffMax");
			this.labelBacklightOffMax.Name = "labelBacklightOffMax";
			// 
			// textBoxBacklightDeltaMin
			// 
			resources.ApplyResources(this.textBoxBacklightDeltaMin, "textBoxBacklightDeltaMin");
			this.textBoxBacklightDeltaMin.Name = "textBoxBacklightDeltaMin";
			this.textBoxBacklightDeltaMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelBacklightDeltaMin
			// 
			resources.ApplyResources(this.labelBacklightDeltaMin, "labelBacklightDeltaMin");
			this.labelBacklightDeltaMin.Name = "labelBacklightDeltaMin";
			// 
			// labelBacklightDelta
			// 
			resources.ApplyResources(this.labelBacklightDelta, "labelBacklightDelta");
			this.labelBacklightDelta.Name = "labelBacklightDelta";
			// 
			// textBoxBacklightOffMin
			// 
			resources.ApplyResources(this.textBoxBacklightOffMin, "textBoxBacklightOffMin");
			this.textBoxBacklightOffMin.Name = "textBoxBacklightOffMin";
			this.textBoxBacklightOffMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelBacklightOffMin
			// 
			resources.ApplyResources(this.labelBacklightOffMin, "labelBacklightOffMin");
			this.labelBacklightOffMin.Name = "labelBacklightOffMin";
			// 
			// labelBacklightOff
			// 
			resources.ApplyResources(this.labelBacklightOff, "labelBacklightOff");
			this.labelBacklightOff.Name = "labelBacklightOff";
			// 
			// panelLightSensor
			// 
			resources.ApplyResources(this.panelLightSensor, "panelLightSensor");
			this.panelLightSensor.BackColor = System.Drawing.Color.Gainsboro;
			this.panelLightSensor.Controls.Add(this.textBoxLightSensorDeltaMax);
			this.panelLightSensor.Controls.Add(this.labelLightSensorDeltaMax);
			this.panelLightSensor.Controls.Add(this.textBoxLightSensorEnvironmentMax);
			this.panelLightSensor.Controls.Add(this.labelLightSensorEnvironmentMax);
			this.panelLightSensor.Controls.Add(this.textBoxLightSensorDeltaMin);
			this.panelLightSensor.Controls.Add(this.labelLightSensorDeltaMin);
			this.panelLightSensor.Controls.Add(this.labelLightSensorDelta);
			this.panelLightSensor.Controls.Add(this.textBoxLightSensorEnvironmentMin);
			this.panelLightSensor.Controls.Add(this.labelLightSensorEnvironmentMin);
			this.panelLightSensor.Controls.Add(this.labelLightSensorEnvironment);
			this.panelLightSensor.Name = "panelLightSensor";
			// 
			// textBoxLightSensorDeltaMax
			// 
			resources.ApplyResources(this.textBoxLightSensorDeltaMax, "textBoxLightSensorDeltaMax");
			this.textBoxLightSensorDeltaMax.Name = "textBoxLightSensorDeltaMax";
			this.textBoxLightSensorDeltaMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelLightSensorDeltaMax
			// 
			resources.ApplyResources(this.labelLightSensorDeltaMax, "labelLightSensorDeltaMax");
			this.labelLightSensorDeltaMax.Name = "labelLightSensorDeltaMax";
			// 
			// textBoxLightSensorEnvironmentMax
			// 
			resources.ApplyResources(this.textBoxLightSensorEnvironmentMax, "textBoxLightSensorEnvironmentMax");
			this.textBoxLightSensorEnvironmentMax.Name = "textBoxLightSensorEnvironmentMax";
			this.textBoxLightSensorEnvironmentMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelLightSensorEnvironmentMax
			// 
			resources.ApplyResources(this.labelLightSensorEnvironmentMax, "labelLightSensorEnvironmentMax");
			this.labelLightSensorEnvironmentMax.Name = "labelLightSensorEnvironmentMax";
			// 
			// textBoxLightSensorDeltaMin
			// 
			resources.ApplyResources(this.textBoxLightSensorDeltaMin, "textBoxLightSensorDeltaMin");
			this.textBoxLightSensorDeltaMin.Name = "textBoxLightSensorDeltaMin";
			this.textBoxLightSensorDeltaMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelLightSensorDeltaMin
			// 
			resources.ApplyResources(this.labelLightSensorDeltaMin, "labelLightSensorDeltaMin");
			this.labelLightSensorDeltaMin.Name = "labelLightSensorDeltaMin";
			// 
			// labelLightSensorDelta
			// 
			resources.ApplyResources(this.labelLightSensorDelta, "labelLightSensorDelta");
			this.labelLightSensorDelta.Name = "labelLightSensorDelta";
			// 
			// textBoxLightSensorEnvironmentMin
			// 
			resources.ApplyResources(this.textBoxLightSensorEnvironmentMin, "textBoxLightSensorEnvironmentMin");
			this.textBoxLightSensorEnvironmentMin.Name = "textBoxLightSensorEnvironmentMin";
			this.textBoxLightSensorEnvironmentMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelLightSensorEnvironmentMin
			// 
			resources.ApplyResources(this.labelLightSensorEnvironmentMin, "labelLightSensorEnvironmentMin");
			this.labelLightSensorEnvironmentMin.Name = "labelLightSensorEnvironmentMin";
			// 
			// labelLightSensorEnvironment
			// 
			resources.ApplyResources(this.labelLightSensorEnvironment, "labelLightSensorEnvironment");
			this.labelLightSensorEnvironment.Name = "labelLightSensorEnvironment";
			// 
			// panelSenderLed
			// 
			resources.ApplyResources(this.panelSenderLed, "panelSenderLed");
			this.panelSenderLed.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelSenderLed.Controls.Add(this.textBoxSenderLedDeltaMax);
			this.panelSenderLed.Controls.Add(this.labelSenderLedDeltaMax);
			this.panelSenderLed.Controls.Add(this.textBoxSenderLedOffMax);
			this.panelSenderLed.Controls.Add(this.labelSenderLedOffMax);
			this.panelSenderLed.Controls.Add(this.textBoxSenderLedDeltaMin);
			this.panelSenderLed.Controls.Add(this.labelSenderLedDeltaMin);
			this.panelSenderLed.Controls.Add(this.labelSenderLedDelta);
			this.panelSenderLed.Controls.Add(this.textBoxSenderLedOffMin);
			this.panelSenderLed.Controls.Add(this.labelSenderLedOffMin);
			this.panelSenderLed.Controls.Add(this.labelSenderLedOff);
			this.panelSenderLed.Name = "panelSenderLed";
			// 
			// textBoxSenderLedDeltaMax
			// 
			resources.ApplyResources(this.textBoxSenderLedDeltaMax, "textBoxSenderLedDeltaMax");
			this.textBoxSenderLedDeltaMax.Name = "textBoxSenderLedDeltaMax";
			this.textBoxSenderLedDeltaMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelSenderLedDeltaMax
			// 
			resources.ApplyResources(this.labelSenderLedDeltaMax, "labelSenderLedDeltaMax");
			this.labelSenderLedDeltaMax.Name = "labelSenderLedDeltaMax";
			// 
			// textBoxSenderLedOffMax
			// 
			resources.ApplyResources(this.textBoxSenderLedOffMax, "textBoxSenderLedOffMax");
			this.textBoxSenderLedOffMax.Name = "textBoxSenderLedOffMax";
			this.textBoxSenderLedOffMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelSenderLedOffMax
			// 
			resources.ApplyResources(this.labelSenderLedOffMax, "labelSenderLedOffMax");
			this.labelSenderLedOffMax.Name = "labelSenderLedOffMax";
			// 
			// textBoxSenderLedDeltaMin
			// 
			resources.ApplyResources(this.textBoxSenderLedDeltaMin, "textBoxSenderLedDeltaMin");
			this.textBoxSenderLedDeltaMin.Name = "textBoxSenderLedDeltaMin";
			this.textBoxSenderLedDeltaMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelSenderLedDeltaMin
			// 
			resources.ApplyResources(this.labelSenderLedDeltaMin, "labelSenderLedDeltaMin");
			this.labelSenderLedDeltaMin.Name = "labelSenderLedDeltaMin";
			// 
			// labelSenderLedDelta
			// 
			resources.ApplyResources(this.labelSenderLedDelta, "labelSenderLedDelta");
			this.labelSenderLedDelta.Name = "labelSenderLedDelta";
			// 
			// textBoxSenderLedOffMin
			// 
			resources.ApplyResources(this.textBoxSenderLedOffMin, "textBoxSenderLedOffMin");
			this.textBoxSenderLedOffMin.Name = "textBoxSenderLedOffMin";
			this.textBoxSenderLedOffMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelSenderLedOffMin
			// 
			resources.ApplyResources(this.labelSenderLedOffMin, "labelSenderLedOffMin");
			this.labelSenderLedOffMin.Name = "labelSenderLedOffMin";
			// 
			// labelSenderLedOff
			// 
			resources.ApplyResources(this.labelSenderLedOff, "labelSenderLedOff");
			this.labelSenderLedOff.Name = "labelSenderLedOff";
			// 
			// panelButtonsSwitches
			// 
			resources.ApplyResources(this.panelButtonsSwitches, "panelButtonsSwitches");
			this.panelButtonsSwitches.BackColor = System.Drawing.Color.Gainsboro;
			this.panelButtonsSwitches.Controls.Add(this.textBoxButtonsTimeout);
			this.panelButtonsSwitches.Controls.Add(this.labelButtonsTimeout);
			this.panelButtonsSwitches.Controls.Add(this.labelButtons);
			this.panelButtonsSwitches.Name = "panelButtonsSwitches";
			// 
			// textBoxButtonsTimeout
			// 
			resources.ApplyResources(this.textBoxButtonsTimeout, "textBoxButtonsTimeout");
			this.textBoxButtonsTimeout.Name = "textBoxButtonsTimeout";
			this.textBoxButtonsTimeout.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelButtonsTimeout
			// 
			resources.ApplyResources(this.labelButtonsTimeout, "labelButtonsTimeout");
			this.labelButtonsTimeout.Name = "labelButtonsTimeout";
			// 
			// labelButtons
			// 
			resources.ApplyResources(this.labelButtons, "labelButtons");
			this.labelButtons.Name = "labelButtons";
			// 
			// panelSpeaker
			// 
			resources.ApplyResources(this.panelSpeaker, "panelSpeaker");
			this.panelSpeaker.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelSpeaker.Controls.Add(this.textBoxSpeakerMeasureTime);
			this.panelSpeaker.Controls.Add(this.labelSpeakerMeasureTime);
			this.panelSpeaker.Controls.Add(this.textBoxSpeakerMax);
			this.panelSpeaker.Controls.Add(this.labelSpeakerMax);
			this.panelSpeaker.Controls.Add(this.textBoxSpeakerMin);
			this.panelSpeaker.Controls.Add(this.labelSpeakerMin);
			this.panelSpeaker.Controls.Add(this.labelSpeaker);
			this.panelSpeaker.Name = "panelSpeaker";
			// 
			// textBoxSpeakerMeasureTime
			// 
			resources.ApplyResources(this.textBoxSpeakerMeasureTime, "textBoxSpeakerMeasureTime");
			this.textBoxSpeakerMeasureTime.Name = "textBoxSpeakerMeasureTime";
			this.textBoxSpeakerMeasureTime.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelSpeakerMeasureTime
			// 
			resources.ApplyResources(this.labelSpeakerMeasureTime, "labelSpeakerMeasureTime");
			this.labelSpeakerMeasureTime.Name = "labelSpeakerMeasureTime";
			// 
			// textBoxSpeakerMax
			// 
			resources.ApplyResources(this.textBoxSpeakerMax, "textBoxSpeakerMax");
			this.textBoxSpeakerMax.Name = "textBoxSpeakerMax";
			this.textBoxSpeakerMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelSpeakerMax
			// 
			resources.ApplyResources(this.labelSpeakerMax, "labelSpeakerMax");
			this.labelSpeakerMax.Name = "labelSpeakerMax";
			// 
			// textBoxSpeakerMin
			// 
			resources.ApplyResources(this.textBoxSpeakerMin, "textBoxSpeakerMin");
			this.textBoxSpeakerMin.Name = "textBoxSpeakerMin";
			this.textBoxSpeakerMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelSpeakerMin
			// 
			resources.ApplyResources(this.labelSpeakerMin, "labelSpeakerMin");
			this.labelSpeakerMin.Name = "labelSpeakerMin";
			// 
			// labelSpeaker
			// 
			resources.ApplyResources(this.labelSpeaker, "labelSpeaker");
			this.labelSpeaker.Name = "labelSpeaker";
			// 
			// panelEarPhone
			// 
			resources.ApplyResources(this.panelEarPhone, "panelEarPhone");
			this.panelEarPhone.BackColor = System.Drawing.Color.Gainsboro;
			this.panelEarPhone.Controls.Add(this.textBoxEarPhoneMeasureTime);
			this.panelEarPhone.Controls.Add(this.labelEarPhoneMeasureTime);
			this.panelEarPhone.Controls.Add(this.textBoxEarPhoneMax);
			this.panelEarPhone.Controls.Add(this.labelEarPhoneMax);
			this.panelEarPhone.Controls.Add(this.textBoxEarPhoneMin);
			this.panelEarPhone.Controls.Add(this.labelEarPhoneMin);
			this.panelEarPhone.Controls.Add(this.labelEarPhone);
			this.panelEarPhone.Name = "panelEarPhone";
			// 
			// textBoxEarPhoneMeasureTime
			// 
			resources.ApplyResources(this.textBoxEarPhoneMeasureTime, "textBoxEarPhoneMeasureTime");
			this.textBoxEarPhoneMeasureTime.Name = "textBoxEarPhoneMeasureTime";
			this.textBoxEarPhoneMeasureTime.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelEarPhoneMeasureTime
			// 
			resources.ApplyResources(this.labelEarPhoneMeasureTime, "labelEarPhoneMeasureTime");
			this.labelEarPhoneMeasureTime.Name = "labelEarPhoneMeasureTime";
			// 
			// textBoxEarPhoneMax
			// 
			resources.ApplyResources(this.textBoxEarPhoneMax, "textBoxEarPhoneMax");
			this.textBoxEarPhoneMax.Name = "textBoxEarPhoneMax";
			this.textBoxEarPhoneMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelEarPhoneMax
			// 
			resources.ApplyResources(this.labelEarPhoneMax, "labelEarPhoneMax");
			this.labelEarPhoneMax.Name = "labelEarPhoneMax";
			// 
			// textBoxEarPhoneMin
			// 
			resources.ApplyResources(this.textBoxEarPhoneMin, "textBoxEarPhoneMin");
			this.textBoxEarPhoneMin.Name = "textBoxEarPhoneMin";
			this.textBoxEarPhoneMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelEarPhoneMin
			// 
			resources.ApplyResources(this.labelEarPhoneMin, "labelEarPhoneMin");
			this.labelEarPhoneMin.Name = "labelEarPhoneMin";
			// 
			// labelEarPhone
			// 
			resources.ApplyResources(this.labelEarPhone, "labelEarPhone");
			this.labelEarPhone.Name = "labelEarPhone";
			// 
			// panelWLink
			// 
			resources.ApplyResources(this.panelWLink, "panelWLink");
			this.panelWLink.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelWLink.Controls.Add(this.textBoxWLinkSwitchTime);
			this.panelWLink.Controls.Add(this.labelWLinkSwitchTime);
			this.panelWLink.Controls.Add(this.labelWLink);
			this.panelWLink.Name = "panelWLink";
			// 
			// textBoxWLinkSwitchTime
			// 
			resources.ApplyResources(this.textBoxWLinkSwitchTime, "textBoxWLinkSwitchTime");
			this.textBoxWLinkSwitchTime.Name = "textBoxWLinkSwitchTime";
			this.textBoxWLinkSwitchTime.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelWLinkSwitchTime
			// 
			resources.ApplyResources(this.labelWLinkSwitchTime, "labelWLinkSwitchTime");
			this.labelWLinkSwitchTime.Name = "labelWLinkSwitchTime";
			// 
			// labelWLink
			// 
			resources.ApplyResources(this.labelWLink, "labelWLink");
			this.labelWLink.Name = "labelWLink";
			// 
			// panelAcceleration
			// 
			resources.ApplyResources(this.panelAcceleration, "panelAcceleration");
			this.panelAcceleration.BackColor = System.Drawing.Color.Gainsboro;
			this.panelAcceleration.Controls.Add(this.textBoxAccelerationZDiffMax);
			this.panelAcceleration.Controls.Add(this.labelAccelerationZDiffMax);
			this.panelAcceleration.Controls.Add(this.textBoxAccelerationZDiffMin);
			this.panelAcceleration.Controls.Add(this.labelAccelerationZDiffMin);
			this.panelAcceleration.Controls.Add(this.labelAccelerationZDiff);
			this.panelAcceleration.Controls.Add(this.textBoxAccelerationYDiffMax);
			this.panelAcceleration.Controls.Add(this.labelAccelerationYDiffMax);
			this.panelAcceleration.Controls.Add(this.textBoxAccelerationXDiffMax);
			this.panelAcceleration.Controls.Add(this.labelAccelerationXDiffMax);
			this.panelAcceleration.Controls.Add(this.textBoxAccelerationYDiffMin);
			this.panelAcceleration.Controls.Add(this.labelAccelerationYDiffMin);
			this.panelAcceleration.Controls.Add(this.labelAccelerationYDiff);
			this.panelAcceleration.Controls.Add(this.textBoxAccelerationXDiffMin);
			this.panelAcceleration.Controls.Add(this.labelAccelerationXDiffMin);
			this.panelAcceleration.Controls.Add(this.labelAccelerationXDiff);
			this.panelAcceleration.Name = "panelAcceleration";
			// 
			// textBoxAccelerationZDiffMax
			// 
			resources.ApplyResources(this.textBoxAccelerationZDiffMax, "textBoxAccelerationZDiffMax");
			this.textBoxAccelerationZDiffMax.Name = "textBoxAccelerationZDiffMax";
			this.textBoxAccelerationZDiffMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAccelerationZDiffMax
			// 
			resources.ApplyResources(this.labelAccelerationZDiffMax, "labelAccelerationZDiffMax");
			this.labelAccelerationZDiffMax.Name = "labelAccelerationZDiffMax";
			// 
			// textBoxAccelerationZDiffMin
			// 
			resources.ApplyResources(this.textBoxAccelerationZDiffMin, "textBoxAccelerationZDiffMin");
			this.textBoxAccelerationZDiffMin.Name = "textBoxAccelerationZDiffMin";
			this.textBoxAccelerationZDiffMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAccelerationZDiffMin
			// 
			resources.ApplyResources(this.labelAccelerationZDiffMin, "labelAccelerationZDiffMin");
			this.labelAccelerationZDiffMin.Name = "labelAccelerationZDiffMin";
			// 
			// labelAccelerationZDiff
			// 
			resources.ApplyResources(this.labelAccelerationZDiff, "labelAccelerationZDiff");
			this.labelAccelerationZDiff.Name = "labelAccelerationZDiff";
			// 
			// textBoxAccelerationYDiffMax
			// 
			resources.ApplyResources(this.textBoxAccelerationYDiffMax, "textBoxAccelerationYDiffMax");
			this.textBoxAccelerationYDiffMax.Name = "textBoxAccelerationYDiffMax";
			this.textBoxAccelerationYDiffMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAccelerationYDiffMax
			// 
			resources.ApplyResources(this.labelAccelerationYDiffMax, "labelAccelerationYDiffMax");
			this.labelAccelerationYDiffMax.Name = "labelAccelerationYDiffMax";
			// 
			// textBoxAccelerationXDiffMax
			// 
			resources.ApplyResources(this.textBoxAccelerationXDiffMax, "textBoxAccelerationXDiffMax");
			this.textBoxAccelerationXDiffMax.Name = "textBoxAccelerationXDiffMax";
			this.textBoxAccelerationXDiffMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAccelerationXDiffMax
			// 
			resources.ApplyResources(this.labelAccelerationXDiffMax, "labelAccelerationXDiffMax");
			this.labelAccelerationXDiffMax.Name = "labelAccelerationXDiffMax";
			// 
			// textBoxAccelerationYDiffMin
			// 
			resources.ApplyResources(this.textBoxAccelerationYDiffMin, "textBoxAccelerationYDiffMin");
			this.textBoxAccelerationYDiffMin.Name = "textBoxAccelerationYDiffMin";
			this.textBoxAccelerationYDiffMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAccelerationYDiffMin
			// 
			resources.ApplyResources(this.labelAccelerationYDiffMin, "labelAccelerationYDiffMin");
			this.labelAccelerationYDiffMin.Name = "labelAccelerationYDiffMin";
			// 
			// labelAccelerationYDiff
			// 
			resources.ApplyResources(this.labelAccelerationYDiff, "labelAccelerationYDiff");
			this.labelAccelerationYDiff.Name = "labelAccelerationYDiff";
			// 
			// textBoxAccelerationXDiffMin
			// 
			resources.ApplyResources(this.textBoxAccelerationXDiffMin, "textBoxAccelerationXDiffMin");
			this.textBoxAccelerationXDiffMin.Name = "textBoxAccelerationXDiffMin";
			this.textBoxAccelerationXDiffMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelAccelerationXDiffMin
			// 
			resources.ApplyResources(this.labelAccelerationXDiffMin, "labelAccelerationXDiffMin");
			this.labelAccelerationXDiffMin.Name = "labelAccelerationXDiffMin";
			// 
			// labelAccelerationXDiff
			// 
			resources.ApplyResources(this.labelAccelerationXDiff, "labelAccelerationXDiff");
			this.labelAccelerationXDiff.Name = "labelAccelerationXDiff";
			// 
			// panelBatteries
			// 
			resources.ApplyResources(this.panelBatteries, "panelBatteries");
			this.panelBatteries.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelBatteries.Controls.Add(this.textBoxBatteriesMax);
			this.panelBatteries.Controls.Add(this.labelBatteriesMax);
			this.panelBatteries.Controls.Add(this.textBoxBatteriesMin);
			this.panelBatteries.Controls.Add(this.labelBatteriesMin);
			this.panelBatteries.Controls.Add(this.labelBatteries);
			this.panelBatteries.Name = "panelBatteries";
			// 
			// textBoxBatteriesMax
			// 
			resources.ApplyResources(this.textBoxBatteriesMax, "textBoxBatteriesMax");
			this.textBoxBatteriesMax.Name = "textBoxBatteriesMax";
			this.textBoxBatteriesMax.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelBatteriesMax
			// 
			resources.ApplyResources(this.labelBatteriesMax, "labelBatteriesMax");
			this.labelBatteriesMax.Name = "labelBatteriesMax";
			// 
			// textBoxBatteriesMin
			// 
			resources.ApplyResources(this.textBoxBatteriesMin, "textBoxBatteriesMin");
			this.textBoxBatteriesMin.Name = "textBoxBatteriesMin";
			this.textBoxBatteriesMin.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelBatteriesMin
			// 
			resources.ApplyResources(this.labelBatteriesMin, "labelBatteriesMin");
			this.labelBatteriesMin.Name = "labelBatteriesMin";
			// 
			// labelBatteries
			// 
			resources.ApplyResources(this.labelBatteries, "labelBatteries");
			this.labelBatteries.Name = "labelBatteries";
			// 
			// panelSetSelector
			// 
			this.panelSetSelector.Controls.Add(this.groupBoxSet);
			this.panelSetSelector.Controls.Add(this.groupBoxInterval);
			this.panelSetSelector.Controls.Add(this.groupBoxVersion);
			resources.ApplyResources(this.panelSetSelector, "panelSetSelector");
			this.panelSetSelector.Name = "panelSetSelector";
			// 
			// groupBoxSet
			// 
			this.groupBoxSet.Controls.Add(this.buttonDelete);
			this.groupBoxSet.Controls.Add(this.buttonAdd);
			this.groupBoxSet.Controls.Add(this.labelLimitSetInfo);
			this.groupBoxSet.Controls.Add(this.comboBoxLimitSet);
			resources.ApplyResources(this.groupBoxSet, "groupBoxSet");
			this.groupBoxSet.Name = "groupBoxSet";
			this.groupBoxSet.TabStop = false;
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Image = global::TaldaLia.Properties.Resources.DeleteHS;
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Image = global::TaldaLia.Properties.Resources.NewDocumentHS;
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.toolStripButtonAdd_Click);
			// 
			// labelLimitSetInfo
			// 
			resources.ApplyResources(this.labelLimitSetInfo, "labelLimitSetInfo");
			this.labelLimitSetInfo.Name = "labelLimitSetInfo";
			// 
			// comboBoxLimitSet
			// 
			this.comboBoxLimitSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLimitSet.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxLimitSet, "comboBoxLimitSet");
			this.comboBoxLimitSet.Name = "comboBoxLimitSet";
			this.comboBoxLimitSet.SelectedIndexChanged += new System.EventHandler(this.comboBoxLimitSet_SelectedIndexChanged);
			// 
			// groupBoxInterval
			// 
			this.groupBoxInterval.Controls.Add(this.textBoxGoldenDeviceCheckupValue);
			this.groupBoxInterval.Controls.Add(this.labelGoldenDeviceCheckupInterval);
			resources.ApplyResources(this.groupBoxInterval, "groupBoxInterval");
			this.groupBoxInterval.Name = "groupBoxInterval";
			this.groupBoxInterval.TabStop = false;
			// 
			// textBoxGoldenDeviceCheckupValue
			// 
			resources.ApplyResources(this.textBoxGoldenDeviceCheckupValue, "textBoxGoldenDeviceCheckupValue");
			this.textBoxGoldenDeviceCheckupValue.Name = "textBoxGoldenDeviceCheckupValue";
			this.textBoxGoldenDeviceCheckupValue.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelGoldenDeviceCheckupInterval
			// 
			resources.ApplyResources(this.labelGoldenDeviceCheckupInterval, "labelGoldenDeviceCheckupInterval");
			this.labelGoldenDeviceCheckupInterval.Name = "labelGoldenDeviceCheckupInterval";
			// 
			// groupBoxVersion
			// 
			this.groupBoxVersion.Controls.Add(this.textBoxFileVersion);
			resources.ApplyResources(this.groupBoxVersion, "groupBoxVersion");
			this.groupBoxVersion.Name = "groupBoxVersion";
			this.groupBoxVersion.TabStop = false;
			// 
			// textBoxFileVersion
			// 
			resources.ApplyResources(this.textBoxFileVersion, "textBoxFileVersion");
			this.textBoxFileVersion.Name = "textBoxFileVersion";
			this.textBoxFileVersion.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// panelButtons
			// 
			this.panelButtons.BackColor = System.Drawing.Color.Transparent;
			this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonOk);
			this.panelButtons.Name = "panelButtons";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = false;
			this.buttonOk.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// panelLimitsScroll
			// 
			resources.ApplyResources(this.panelLimitsScroll, "panelLimitsScroll");
			this.panelLimitsScroll.Controls.Add(this.panelLimits);
			this.panelLimitsScroll.Name = "panelLimitsScroll";
			// 
			// LimitEditorForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.buttonCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelLimitsScroll);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelSetSelector);
			this.Name = "LimitEditorForm";
			this.panelLimits.ResumeLayout(false);
			this.panelCurrent.ResumeLayout(false);
			this.panelCurrent.PerformLayout();
			this.panelService.ResumeLayout(false);
			this.panelService.PerformLayout();
			this.panelEnvironment.ResumeLayout(false);
			this.panelEnvironment.PerformLayout();
			this.panelMinVoltage.ResumeLayout(false);
			this.panelMinVoltage.PerformLayout();
			this.panelMaxVoltage.ResumeLayout(false);
			this.panelMaxVoltage.PerformLayout();
			this.panelAntennaXYZ.ResumeLayout(false);
			this.panelAntennaXYZ.PerformLayout();
			this.panelFrequency.ResumeLayout(false);
			this.panelFrequency.PerformLayout();
			this.panelBacklight.ResumeLayout(false);
			this.panelBacklight.PerformLayout();
			this.panelLightSensor.ResumeLayout(false);
			this.panelLightSensor.PerformLayout();
			this.panelSenderLed.ResumeLayout(false);
			this.panelSenderLed.PerformLayout();
			this.panelButtonsSwitches.ResumeLayout(false);
			this.panelButtonsSwitches.PerformLayout();
			this.panelSpeaker.ResumeLayout(false);
			this.panelSpeaker.PerformLayout();
			this.panelEarPhone.ResumeLayout(false);
			this.panelEarPhone.PerformLayout();
			this.panelWLink.ResumeLayout(false);
			this.panelWLink.PerformLayout();
			this.panelAcceleration.ResumeLayout(false);
			this.panelAcceleration.PerformLayout();
			this.panelBatteries.ResumeLayout(false);
			this.panelBatteries.PerformLayout();
			this.panelSetSelector.ResumeLayout(false);
			this.groupBoxSet.ResumeLayout(false);
			this.groupBoxInterval.ResumeLayout(false);
			this.groupBoxInterval.PerformLayout();
			this.groupBoxVersion.ResumeLayout(false);
			this.groupBoxVersion.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.panelLimitsScroll.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion



		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonOk;

		private System.Windows.Forms.Panel panelLimits;

		private System.Windows.Forms.Panel panelSetSelector;
		private System.Windows.Forms.ComboBox comboBoxLimitSet;
		private System.Windows.Forms.Panel panelService;
		private System.Windows.Forms.Label labelService;
		private System.Windows.Forms.TextBox textBoxServiceInterval;
		private System.Windows.Forms.Label labelServiceInterval;
		private System.Windows.Forms.Panel panelEnvironment;
		private System.Windows.Forms.TextBox textBoxEnvironmentMeasureTime;
		private System.Windows.Forms.Label labelEnvironmentMeasureTime;
		private System.Windows.Forms.TextBox textBoxEnvironmentMax;
		private System.Windows.Forms.Label labelEnvironmentMax;
		private System.Windows.Forms.TextBox textBoxEnvironmentMin;
		private System.Windows.Forms.Label labelEnvironmentMin;
		private System.Windows.Forms.Label labelEnvironment;
		private System.Windows.Forms.Panel panelCurrent;
		private System.Windows.Forms.TextBox textBoxCurrentMax;
		private System.Windows.Forms.Label labelCurrentMax;
		private System.Windows.Forms.TextBox textBoxCurrentMin;
		private System.Windows.Forms.Label labelCurrentMin;
		private System.Windows.Forms.Label labelCurrent;
		private System.Windows.Forms.Panel panelSeparatorLine2;
		private System.Windows.Forms.Panel panelSeparatorLine3;
		private System.Windows.Forms.TextBox textBoxGoldenDeviceCheckupValue;
		private System.Windows.Forms.Label labelGoldenDeviceCheckupInterval;
		private System.Windows.Forms.TextBox textBoxPowerCycleTime;
		private System.Windows.Forms.Label labelPowerCycleTime;
		private System.Windows.Forms.Label labelPowerCycle;
		private System.Windows.Forms.Panel panelMinVoltage;
		private System.Windows.Forms.TextBox textBoxMinVoltageAntXMin;
		private System.Windows.Forms.Label labelMinVoltageAntXMin;
		private System.Windows.Forms.Label labelMinVoltageAntX;
		private System.Windows.Forms.TextBox textBoxMinVoltageMin;
		private System.Windows.Forms.Label labelMinVoltageMin;
		private System.Windows.Forms.Label labelMinVoltage;
		private System.Windows.Forms.TextBox textBoxMinVoltageAntXMax;
		private System.Windows.Forms.Label labelMinVoltageAntXMax;
		private System.Windows.Forms.TextBox textBoxMinVoltageMax;
		private System.Windows.Forms.Label labelMinVoltageMax;
		private System.Windows.Forms.Panel panelMaxVoltage;
		private System.Windows.Forms.TextBox textBoxMaxVoltageAntXMax;
		private System.Windows.Forms.Label labelMaxVoltageAntXMax;
		private System.Windows.Forms.TextBox textBoxMaxVoltageMax;
		private System.Windows.Forms.Label labelMaxVoltageMax;
		private System.Windows.Forms.TextBox textBoxMaxVoltageAntXMin;
		private System.Windows.Forms.Label labelMaxVoltageAntXMin;
		private System.Windows.Forms.Label labelMaxVoltageAntX;
		private System.Windows.Forms.TextBox textBoxMaxVoltageMin;
		private System.Windows.Forms.Label labelMaxVoltageMin;
		private System.Windows.Forms.Label labelMaxVoltage;
		private System.Windows.Forms.Panel panelAntennaXYZ;
		private System.Windows.Forms.TextBox textBoxAntennaYMax;
		private System.Windows.Forms.Label labelAntennaYMax;
		private System.Windows.Forms.TextBox textBoxAntennaXMax;
		private System.Windows.Forms.Label labelAntennaXMax;
		private System.Windows.Forms.TextBox textBoxAntennaYMin;
		private System.Windows.Forms.Label labelAntennaYMin;
		private System.Windows.Forms.Label labelAntennaY;
		private System.Windows.Forms.TextBox textBoxAntennaXMin;
		private System.Windows.Forms.Label labelAntennaXMin;
		private System.Windows.Forms.Label labelAntennaX;
		private System.Windows.Forms.TextBox textBoxAntennaZMax;
		private System.Windows.Forms.Label labelAntennaZMax;
		private System.Windows.Forms.TextBox textBoxAntennaZMin;
		private System.Windows.Forms.Label labelAntennaZMin;
		private System.Windows.Forms.Label labelAntennaZ;
		private System.Windows.Forms.Panel panelFrequency;
		private System.Windows.Forms.TextBox textBoxFrequencyMeasureTime;
		private System.Windows.Forms.Label labelFrequencyMeasureTime;
		private System.Windows.Forms.TextBox textBoxFrequencyMax;
		private System.Windows.Forms.Label labelFrequencyMax;
		private System.Windows.Forms.TextBox textBoxFrequencyMin;
		private System.Windows.Forms.Label labelFrequencyMin;
		private System.Windows.Forms.Label labelFrequency;
		private System.Windows.Forms.Panel panelBacklight;
		private System.Windows.Forms.TextBox textBoxBacklightDeltaMax;
		private System.Windows.Forms.Label labelBacklightDeltaMax;
		private System.Windows.Forms.TextBox textBoxBacklightOffMax;
		private System.Windows.Forms.Label labelBacklightOffMax;
		private System.Windows.Forms.TextBox textBoxBacklightDeltaMin;
		private System.Windows.Forms.Label labelBacklightDeltaMin;
		private System.Windows.Forms.Label labelBacklightDelta;
		private System.Windows.Forms.TextBox textBoxBacklightOffMin;
		private System.Windows.Forms.Label labelBacklightOffMin;
		private System.Windows.Forms.Label labelBacklightOff;
		private System.Windows.Forms.Panel panelLightSensor;
		private System.Windows.Forms.TextBox textBoxLightSensorDeltaMax;
		private System.Windows.Forms.Label labelLightSensorDeltaMax;
		private System.Windows.Forms.TextBox textBoxLightSensorEnvironmentMax;
		private System.Windows.Forms.Label labelLightSensorEnvironmentMax;
		private System.Windows.Forms.TextBox textBoxLightSensorDeltaMin;
		private System.Windows.Forms.Label labelLightSensorDeltaMin;
		private System.Windows.Forms.Label labelLightSensorDelta;
		private System.Windows.Forms.TextBox textBoxLightSensorEnvironmentMin;
		private System.Windows.Forms.Label labelLightSensorEnvironmentMin;
		private System.Windows.Forms.Label labelLightSensorEnvironment;
		private System.Windows.Forms.Panel panelSenderLed;
		private System.Windows.Forms.TextBox textBoxSenderLedDeltaMax;
		private System.Windows.Forms.Label labelSenderLedDeltaMax;
		private System.Windows.Forms.TextBox textBoxSenderLedOffMax;
		private System.Windows.Forms.Label labelSenderLedOffMax;
		private System.Windows.Forms.TextBox textBoxSenderLedDeltaMin;
		private System.Windows.Forms.Label labelSenderLedDeltaMin;
		private System.Windows.Forms.Label labelSenderLedDelta;
		private System.Windows.Forms.TextBox textBoxSenderLedOffMin;
		private System.Windows.Forms.Label labelSenderLedOffMin;
		private System.Windows.Forms.Label labelSenderLedOff;
		private System.Windows.Forms.Panel panelButtonsSwitches;
		private System.Windows.Forms.TextBox textBoxButtonsTimeout;
		private System.Windows.Forms.Label labelButtonsTimeout;
		private System.Windows.Forms.Label labelButtons;
		private System.Windows.Forms.Panel panelSpeaker;
		private System.Windows.Forms.TextBox textBoxSpeakerMeasureTime;
		private System.Windows.Forms.Label labelSpeakerMeasureTime;
		private System.Windows.Forms.TextBox textBoxSpeakerMax;
		private System.Windows.Forms.Label labelSpeakerMax;
		private System.Windows.Forms.TextBox textBoxSpeakerMin;
		private System.Windows.Forms.Label labelSpeakerMin;
		private System.Windows.Forms.Label labelSpeaker;
		private System.Windows.Forms.Panel panelEarPhone;
		private System.Windows.Forms.TextBox textBoxEarPhoneMeasureTime;
		private System.Windows.Forms.Label labelEarPhoneMeasureTime;
		private System.Windows.Forms.TextBox textBoxEarPhoneMax;
		private System.Windows.Forms.Label labelEarPhoneMax;
		private System.Windows.Forms.TextBox textBoxEarPhoneMin;
		private System.Windows.Forms.Label labelEarPhoneMin;
		private System.Windows.Forms.Label labelEarPhone;
		private System.Windows.Forms.Panel panelWLink;
		private System.Windows.Forms.TextBox textBoxWLinkSwitchTime;
		private System.Windows.Forms.Label labelWLinkSwitchTime;
		private System.Windows.Forms.Label labelWLink;
		private System.Windows.Forms.Panel panelAcceleration;
		private System.Windows.Forms.TextBox textBoxAccelerationZDiffMax;
		private System.Windows.Forms.Label labelAccelerationZDiffMax;
		private System.Windows.Forms.TextBox textBoxAccelerationZDiffMin;
		private System.Windows.Forms.Label labelAccelerationZDiffMin;
		private System.Windows.Forms.Label labelAccelerationZDiff;
		private System.Windows.Forms.TextBox textBoxAccelerationYDiffMax;
		private System.Windows.Forms.Label labelAccelerationYDiffMax;
		private System.Windows.Forms.TextBox textBoxAccelerationXDiffMax;
		private System.Windows.Forms.Label labelAccelerationXDiffMax;
		private System.Windows.Forms.TextBox textBoxAccelerationYDiffMin;
		private System.Windows.Forms.Label labelAccelerationYDiffMin;
		private System.Windows.Forms.Label labelAccelerationYDiff;
		private System.Windows.Forms.TextBox textBoxAccelerationXDiffMin;
		private System.Windows.Forms.Label labelAccelerationXDiffMin;
		private System.Windows.Forms.Label labelAccelerationXDiff;
		private System.Windows.Forms.Panel panelBatteries;
		private System.Windows.Forms.TextBox textBoxBatteriesMax;
		private System.Windows.Forms.Label labelBatteriesMax;
		private System.Windows.Forms.TextBox textBoxBatteriesMin;
		private System.Windows.Forms.Label labelBatteriesMin;
		private System.Windows.Forms.Label labelBatteries;
		private System.Windows.Forms.Label labelLimitSetInfo;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.GroupBox groupBoxInterval;
		private System.Windows.Forms.GroupBox groupBoxVersion;
		private System.Windows.Forms.GroupBox groupBoxSet;
		private System.Windows.Forms.TextBox textBoxFileVersion;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panelLimitsScroll;
		private System.Windows.Forms.Panel panelSeparatorLine1;
	}
}

namespace TaldaLia.UserInterface {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using TaldaLia.Auxiliary;
    using TaldaLia.Control;
    using TaldaLia.Device;
    using TaldaLia.Scheduling;
    using TaldaLia.Scheduling.Tasks;
    
    public partial class FunctionTestStepForm : Form {
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FunctionTestStepForm));
            this.labelStepInfo = new Label();
            this.listViewBeacons = new ListView();
            this.columnHeaderId = new ColumnHeader();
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
            this.radioButtonNextServiceAuto = new RadioButton();
            this.radioButtonNextServiceManual = new RadioButton();
            this.radioButtonNextServiceNone = new RadioButton();
            this.buttonContinue = new Button();
            this.pictureBoxInfo = new PictureBox();
            this.panelButtons = new Panel();
            this.buttonSkip = new Button();
            this.buttonRetry = new Button();
            this.panelVisualCheck.SuspendLayout();
            this.panelBatteries.SuspendLayout();
            this.panelGeneral.SuspendLayout();
            this.panelSoiled.SuspendLayout();
            this.panelDisplay.SuspendLayout();
            this.panelIllustration.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxInfo)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // labelStepInfo
            resources.ApplyResources(this.labelStepInfo, "labelStepInfo");
            this.labelStepInfo.Name = "labelStepInfo";
            // listViewBeacons
            this.listViewBeacons.Columns.AddRange(new ColumnHeader[]
                    {
                        this.columnHeaderId});
            this.listViewBeacons.FullRowSelect = true;
            this.listViewBeacons.HeaderStyle = ColumnHeaderStyle.None;
            this.listViewBeacons.HideSelection = false;
            resources.ApplyResources(this.listViewBeacons, "listViewBeacons");
            this.listViewBeacons.MultiSelect = false;
            this.listViewBeacons.Name = "listViewBeacons";
            this.listViewBeacons.UseCompatibleStateImageBehavior = false;
            this.listViewBeacons.View = View.Details;
            // columnHeaderId
            resources.ApplyResources(this.columnHeaderId, "columnHeaderId");
            // dateTimePickerNextService
            resources.ApplyResources(this.dateTimePickerNextService, "dateTimePickerNextService");
            this.dateTimePickerNextService.Format = DateTimePickerFormat.Short;
            this.dateTimePickerNextService.Name = "dateTimePickerNextService";
            this.dateTimePickerNextService.Value = new DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.dateTimePickerNextService.ValueChanged += new EventHandler(this.dateTimePickerNextService_ValueChanged);
            // timerStartTest
            this.timerStartTest.Tick += new EventHandler(this.timerStartTest_Tick);
            // panelVisualCheck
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
            // labelVisualCheck
            resources.ApplyResources(this.labelVisualCheck, "labelVisualCheck");
            this.labelVisualCheck.Name = "labelVisualCheck";
            // labelBad
            resources.ApplyResources(this.labelBad, "labelBad");
            this.labelBad.Name = "labelBad";
            // labelGood
            resources.ApplyResources(this.labelGood, "labelGood");
            this.labelGood.Name = "labelGood";
            // panelBatteries
            this.panelBatteries.BackColor = Color.White;
            this.panelBatteries.Controls.Add(this.radioButtonBatteriesGood);
            this.panelBatteries.Controls.Add(this.radioButtonBatteriesBad);
            this.panelBatteries.Controls.Add(this.labelBatteries);
            resources.ApplyResources(this.panelBatteries, "panelBatteries");
            this.panelBatteries.Name = "panelBatteries";
            // radioButtonBatteriesGood
            this.radioButtonBatteriesGood.Checked = true;
            resources.ApplyResources(this.radioButtonBatteriesGood, "radioButtonBatteriesGood");
            this.radioButtonBatteriesGood.Name = "radioButtonBatteriesGood";
            this.radioButtonBatteriesGood.TabStop = true;
            this.radioButtonBatteriesGood.UseVisualStyleBackColor = true;
            // radioButtonBatteriesBad
            resources.ApplyResources(this.radioButtonBatteriesBad, "radioButtonBatteriesBad");
            this.radioButtonBatteriesBad.Name = "radioButtonBatteriesBad";
            this.radioButtonBatteriesBad.UseVisualStyleBackColor = true;
            // labelBatteries
            resources.ApplyResources(this.labelBatteries, "labelBatteries");
            this.labelBatteries.Name = "labelBatteries";
            // panelGeneral
            this.panelGeneral.BackColor = Color.WhiteSmoke;
            this.panelGeneral.Controls.Add(this.radioButtonGeneralGood);
            this.panelGeneral.Controls.Add(this.radioButtonGeneralBad);
            this.panelGeneral.Controls.Add(this.labelGeneral);
            resources.ApplyResources(this.panelGeneral, "panelGeneral");
            this.panelGeneral.Name = "panelGeneral";
            // radioButtonGeneralGood
            this.radioButtonGeneralGood.Checked = true;
            resources.ApplyResources(this.radioButtonGeneralGood, "radioButtonGeneralGood");
            this.radioButtonGeneralGood.Name = "radioButtonGeneralGood";
            this.radioButtonGeneralGood.TabStop = true;
            this.radioButtonGeneralGood.UseVisualStyleBackColor = true;
            // radioButtonGeneralBad
            resources.ApplyResources(this.radioButtonGeneralBad, "radioButtonGeneralBad");
            this.radioButtonGeneralBad.Name = "radioButtonGeneralBad";
            this.radioButtonGeneralBad.UseVisualStyleBackColor = true;
            // labelGeneral
            resources.ApplyResources(this.labelGeneral, "labelGeneral");
            this.labelGeneral.Name = "labelGeneral";
            // panelSoiled
            this.panelSoiled.BackColor = Color.White;
            this.panelSoiled.Controls.Add(this.radioButtonSoiledGood);
            this.panelSoiled.Controls.Add(this.radioButtonSoiledBad);
            this.panelSoiled.Controls.Add(this.labelSoiled);
            resources.ApplyResources(this.panelSoiled, "panelSoiled");
            this.panelSoiled.Name = "panelSoiled";
            // radioButtonSoiledGood
            this.radioButtonSoiledGood.Checked = true;
            resources.ApplyResources(this.radioButtonSoiledGood, "radioButtonSoiledGood");
            this.radioButtonSoiledGood.Name = "radioButtonSoiledGood";
            this.radioButtonSoiledGood.TabStop = true;
            this.radioButtonSoiledGood.UseVisualStyleBackColor = true;
            // radioButtonSoiledBad
            resources.ApplyResources(this.radioButtonSoiledBad, "radioButtonSoiledBad");
            this.radioButtonSoiledBad.Name = "radioButtonSoiledBad";
            this.radioButtonSoiledBad.UseVisualStyleBackColor = true;
            // labelSoiled
            resources.ApplyResources(this.labelSoiled, "labelSoiled");
            this.labelSoiled.Name = "labelSoiled";
            // panelDisplay
            this.panelDisplay.BackColor = Color.WhiteSmoke;
            this.panelDisplay.Controls.Add(this.radioButtonDisplayGood);
            this.panelDisplay.Controls.Add(this.radioButtonDisplayBad);
            this.panelDisplay.Controls.Add(this.labelDisplay);
            resources.ApplyResources(this.panelDisplay, "panelDisplay");
            this.panelDisplay.Name = "panelDisplay";
            // radioButtonDisplayGood
            this.radioButtonDisplayGood.Checked = true;
            resources.ApplyResources(this.radioButtonDisplayGood, "radioButtonDisplayGood");
            this.radioButtonDisplayGood.Name = "radioButtonDisplayGood";
            this.radioButtonDisplayGood.TabStop = true;
            this.radioButtonDisplayGood.UseVisualStyleBackColor = true;
            // radioButtonDisplayBad
            resources.ApplyResources(this.radioButtonDisplayBad, "radioButtonDisplayBad");
            this.radioButtonDisplayBad.Name = "radioButtonDisplayBad";
            this.radioButtonDisplayBad.UseVisualStyleBackColor = true;
            // labelDisplay
            resources.ApplyResources(this.labelDisplay, "labelDisplay");
            this.labelDisplay.Name = "labelDisplay";
            // panelIllustration
            this.panelIllustration.BackColor = Color.WhiteSmoke;
            this.panelIllustration.Controls.Add(this.radioButtonIllustrationGood);
            this.panelIllustration.Controls.Add(this.labelIllustration);
            this.panelIllustration.Controls.Add(this.radioButtonIllustrationBad);
            resources.ApplyResources(this.panelIllustration, "panelIllustration");
            this.panelIllustration.Name = "panelIllustration";
            // radioButtonIllustrationGood
            this.radioButtonIllustrationGood.Checked = true;
            resources.ApplyResources(this.radioButtonIllustrationGood, "radioButtonIllustrationGood");
            this.radioButtonIllustrationGood.Name = "radioButtonIllustrationGood";
            this.radioButtonIllustrationGood.TabStop = true;
            this.radioButtonIllustrationGood.UseVisualStyleBackColor = true;
            // labelIllustration
            resources.ApplyResources(this.labelIllustration, "labelIllustration");
            this.labelIllustration.Name = "labelIllustration";
            // radioButtonIllustrationBad
            resources.ApplyResources(this.radioButtonIllustrationBad, "radioButtonIllustrationBad");
            this.radioButtonIllustrationBad.Name = "radioButtonIllustrationBad";
            this.radioButtonIllustrationBad.UseVisualStyleBackColor = true;
            // radioButtonNo
            resources.ApplyResources(this.radioButtonNo, "radioButtonNo");
            this.radioButtonNo.Name = "radioButtonNo";
            this.radioButtonNo.UseVisualStyleBackColor = true;
            // radioButtonYes
            resources.ApplyResources(this.radioButtonYes, "radioButtonYes");
            this.radioButtonYes.Name = "radioButtonYes";
            this.radioButtonYes.UseVisualStyleBackColor = true;
            // labelDeviceNotInList
            this.labelDeviceNotInList.Cursor = Cursors.Hand;
            resources.ApplyResources(this.labelDeviceNotInList, "labelDeviceNotInList");
            this.labelDeviceNotInList.ForeColor = Color.Blue;
            this.labelDeviceNotInList.Name = "labelDeviceNotInList";
            this.labelDeviceNotInList.Click += new EventHandler(this.labelDeviceNotInList_Click);
            // radioButtonNextServiceAuto
            resources.ApplyResources(this.radioButtonNextServiceAuto, "radioButtonNextServiceAuto");
            this.radioButtonNextServiceAuto.Checked = true;
            this.radioButtonNextServiceAuto.Name = "radioButtonNextServiceAuto";
            this.radioButtonNextServiceAuto.TabStop = true;
            this.radioButtonNextServiceAuto.UseVisualStyleBackColor = true;
            // radioButtonNextServiceManual
            resources.ApplyResources(this.radioButtonNextServiceManual, "radioButtonNextServiceManual");
            this.radioButtonNextServiceManual.Name = "radioButtonNextServiceManual";
            this.radioButtonNextServiceManual.UseVisualStyleBackColor = true;
            // radioButtonNextServiceNone
            resources.ApplyResources(this.radioButtonNextServiceNone, "radioButtonNextServiceNone");
            this.radioButtonNextServiceNone.Name = "radioButtonNextServiceNone";
            this.radioButtonNextServiceNone.UseVisualStyleBackColor = true;
            // buttonContinue
            resources.ApplyResources(this.buttonContinue, "buttonContinue");
            this.buttonContinue.BackColor = SystemColors.Control;
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.UseVisualStyleBackColor = false;
            this.buttonContinue.Click += new EventHandler(this.buttonContinue_Click);
            // pictureBoxInfo
            resources.ApplyResources(this.pictureBoxInfo, "pictureBoxInfo");
            this.pictureBoxInfo.Name = "pictureBoxInfo";
            this.pictureBoxInfo.TabStop = false;
            // panelButtons
            this.panelButtons.BackColor = SystemColors.Control;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonSkip);
            this.panelButtons.Controls.Add(this.buttonRetry);
            this.panelButtons.Controls.Add(this.buttonContinue);
            this.panelButtons.Name = "panelButtons";
            // buttonSkip
            resources.ApplyResources(this.buttonSkip, "buttonSkip");
            this.buttonSkip.BackColor = SystemColors.Control;
            this.buttonSkip.Name = "buttonSkip";
            this.buttonSkip.UseVisualStyleBackColor = false;
            this.buttonSkip.Click += new EventHandler(this.buttonSkip_Click);
            // buttonRetry
            resources.ApplyResources(this.buttonRetry, "buttonRetry");
            this.buttonRetry.BackColor = SystemColors.Control;
            this.buttonRetry.Name = "buttonRetry";
            this.buttonRetry.UseVisualStyleBackColor = false;
            this.buttonRetry.Click += new EventHandler(this.buttonRetry_Click);
            // $this
            this.AcceptButton = this.buttonContinue;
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
            this.Closing += new CancelEventHandler(this.FunctionTestStepForm_Closing);
            this.panelVisualCheck.ResumeLayout(false);
            this.panelBatteries.ResumeLayout(false);
            this.panelGeneral.ResumeLayout(false);
            this.panelSoiled.ResumeLayout(false);
            this.panelDisplay.ResumeLayout(false);
            this.panelIllustration.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBoxInfo)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void dateTimePickerNextService_ValueChanged(object sender, EventArgs e) {
            this.radioButtonNextServiceManual.Checked = true;
        }

        private IContainer components;
        private Label labelStepInfo;
        private Panel panelButtons;
        private Button buttonContinue;
        private ListView listViewBeacons;
        private PictureBox pictureBoxInfo;
        private ColumnHeader columnHeaderId;
        private DateTimePicker dateTimePickerNextService;
        private Timer timerStartTest;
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
        private RadioButton radioButtonNo;
        private RadioButton radioButtonYes;
        private Button buttonRetry;
        private Label labelVisualCheck;
        private Button buttonSkip;
        private Label labelDeviceNotInList;
        private RadioButton radioButtonNextServiceAuto;
        private RadioButton radioButtonNextServiceManual;
        private RadioButton radioButtonNextServiceNone;
        private Label labelDisplay;
    }
}

/*
 * Edits the configuration of one or more beacons in one dialog and writes it back to each of them.
 * The constructor fills the controls from the first beacon: where the beacons disagree, show-menu
 * checkboxes become Indeterminate and value controls keep their designer state. It then subscribes
 * the change handlers. Each value or Adjustable control then marks a paired SetOnProgramming
 * checkbox. ApplyControlData2Configuration copies only the marked settings into a BeaconConfig and
 * returns a bit mask of them, which ProgramBeacons passes with each beacon to
 * WriteBeaconConfiguration. The same copy with every setting included feeds .bmc saving and
 * printing, and .bmc loading runs the fill with every setting included.
 */
namespace TaldaLia.UserInterface
{
    using TaldaLia.Auxiliary;
    using TaldaLia.Control;
    using TaldaLia.Device;
    using TaldaLia.Properties;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Most settings here pair an Adjustable checkbox (the show-menu flag), usually with value
    /// radio buttons, and a SetOnProgramming checkbox that decides whether ProgramBeacons writes
    /// that setting. Contrast, service, compass calibration, vital sensor test and device reset
    /// have only the two checkboxes, and silent and dark mode have only radios and the marker.
    /// </summary>
    public class ConfigForm : Form
    {
        private CheckBox checkBoxAnalogModeAdjustable;
        /// <summary>
        /// Its Enabled and Checked are also driven by UpdateAnalogMode from the analog radios and
        /// the dongle licence, not only by the user.
        /// </summary>
        private CheckBox checkBoxAnalogModeExtendedAdjustable;
        private CheckBox checkBoxAnalogModeSetOnProgramming;
        private CheckBox checkBoxAnalogToneAdjustable;
        private CheckBox checkBoxAnalogToneSetOnProgramming;
        private CheckBox checkBoxAudioPinPointingAdjustable;
        private CheckBox checkBoxAudioPinPointingSetOnProgramming;
        private CheckBox checkBoxAutoRevert2TransmitAdjustable;
        private CheckBox checkBoxAutoRevert2TransmitSetOnProgramming;
        private CheckBox checkBoxCompassCalibrationAdjustable;
        private CheckBox checkBoxCompassCalibrationSetOnProgramming;
        private CheckBox checkBoxContrastAdjustable;
        private CheckBox checkBoxContrastSetOnProgramming;
        private CheckBox checkBoxDarkModeSetOnProgramming;
        private CheckBox checkBoxDeviceResetAdjustable;
        private CheckBox checkBoxDeviceResetSetOnProgramming;
        private CheckBox checkBoxGroupTestAdjustable;
        private CheckBox checkBoxGroupTestModeAdjustable;
        private CheckBox checkBoxGroupTestModeSetOnProgramming;
        private CheckBox checkBoxGroupTestSetOnProgramming;
        private CheckBox checkBoxGroupTestTypeAdjustable;
        private CheckBox checkBoxGroupTestTypeSetOnProgramming;
        private CheckBox checkBoxLanguageAdjustable;
        private CheckBox checkBoxLanguageSetOnProgramming;
        private CheckBox checkBoxNoAutoRevertInMotionAdjustable;
        private CheckBox checkBoxNoAutoRevertInMotionSetOnProgramming;
        private CheckBox checkBoxOwnerAdjustable;
        private CheckBox checkBoxOwnerSetOnProgramming;
        private CheckBox checkBoxPinPointViewAdjustable;
        private CheckBox checkBoxPinPointViewSetOnProgramming;
        private CheckBox checkBoxProfileAdjustable;
        private CheckBox checkBoxProfileSetOnProgramming;
        private CheckBox checkBoxSearchModeAdjustable;
        private CheckBox checkBoxSearchModeSetOnProgramming;
        private CheckBox checkBoxServiceAdjustable;
        private CheckBox checkBoxServiceSetOnProgramming;
        private CheckBox checkBoxSilentModeSetOnProgramming;
        private CheckBox checkBoxVitalDataAdjustable;
        /// <summary>
        /// Its Enabled and Checked are also driven by UpdateVitalData from the vital data radios
        /// and the dongle licence.
        /// </summary>
        private CheckBox checkBoxVitalDataExtendedAdjustable;
        private CheckBox checkBoxVitalDataSetOnProgramming;
        private CheckBox checkBoxVitalSensorTestAdjustable;
        private CheckBox checkBoxVitalSensorTestSetOnProgramming;
        /// <summary>
        /// Besides its own value, its state enables or disables radioButtonWLinkOff and, under a US
        /// dongle region, radioButtonWLinkRegionA.
        /// </summary>
        private CheckBox checkBoxWLinkAdjustable;
        private CheckBox checkBoxWLinkSetOnProgramming;
        /// <summary>
        /// Index -1 stands for the Default language; every other index is used directly as a
        /// BeaconConfig.Languages value.
        /// </summary>
        private ComboBox comboBoxLanguage;
        private IContainer components;
        /// <summary>
        /// Beacons being configured; index 0 supplies every value shown at start and every entry is
        /// written by ProgramBeacons.
        /// </summary>
        private BeaconList beaconList;
        /// <summary>
        /// Carries DialogResult.Cancel and is the form's CancelButton, so it and Esc close the form
        /// through the ConfigForm_Closing prompt.
        /// </summary>
        private Button buttonCancel;
        /// <summary>
        /// Carries DialogResult.OK, so the form closes after its click handler has programmed the
        /// beacons.
        /// </summary>
        private Button buttonProgram;
        /// <summary>
        /// Set by textBoxOwner_KeyPress when an Enter is accepted and cleared by the next
        /// textBoxOwner_TextChanged, which then inserts a newline; it carries the key across the
        /// two events.
        /// </summary>
        private bool lastInputWasEnter;
        /// <summary>
        /// Supplies the ActiveDongle licence flags that enable controls, the
        /// WriteBeaconConfiguration call used by ProgramBeacons and the ActiveBeaconList used to
        /// mark failures.
        /// </summary>
        private MeltafenControl meltafenControl;
        private Panel panelAnalogMode;
        private Panel panelAnalogTone;
        private Panel panelAudioPinPointing;
        private Panel panelAutoRevert2Transmit;
        private Panel panelButtons;
        private Panel panelCompassCalibration;
        /// <summary>
        /// Holds the four settings group boxes plus the main menu group; the constructor turns on
        /// scrolling for it at run time.
        /// </summary>
        private Panel panelConfiguration;
        private Panel panelContrast;
        private Panel panelDarkMode;
        private Panel panelDeviceReset;
        private Panel panelGroupTestMode;
        private Panel panelGroupTestType;
        private Panel panelLanguage;
        private Panel panelNoAutoRevertInMotion;
        private Panel panelOwner;
        private Panel panelPinPointView;
        private Panel panelSearchMode;
        private Panel panelService;
        private Panel panelSilentMode;
        private Panel panelVitalData;
        private Panel panelVitalSensorTest;
        private Panel panelWLink;
        /// <summary>
        /// Starts at Normal, the enum's first and therefore default value; the constructor raises
        /// it from the beacon types, and the result decides which WLink region radios stay enabled.
        /// </summary>
        private SelectedDeviceTypes selectedDeviceTypes;
        /// <summary>
        /// Lowest major.minor software version among the beacons, set once by the constructor.
        /// </summary>
        private SwVersion oldestSwVersion;
        private RadioButton radioButtonAnalogModeAuto;
        private RadioButton radioButtonAnalogModeManual;
        private RadioButton radioButtonAnalogModeOff;
        private RadioButton radioButtonAnalogModeOnly;
        private RadioButton radioButtonAudioPinPointingOff;
        private RadioButton radioButtonAudioPinPointingOn;
        private RadioButton radioButtonAutoRevert2TransmitMax;
        private RadioButton radioButtonAutoRevert2TransmitMin;
        private RadioButton radioButtonAutoRevert2TransmitOff;
        private RadioButton radioButtonDarkModeOff;
        private RadioButton radioButtonDarkModeOn;
        private RadioButton radioButtonGroupTestModeSnowMobile;
        private RadioButton radioButtonGroupTestModeTour;
        private RadioButton radioButtonGroupTestTypeAnalog1D;
        private RadioButton radioButtonGroupTestTypeAuto;
        private RadioButton radioButtonGroupTestTypeDigital3D;
        private RadioButton radioButtonNoAutoRevertInMotionOff;
        private RadioButton radioButtonNoAutoRevertInMotionOn;
        private RadioButton radioButtonPinPointViewArrow;
        private RadioButton radioButtonPinPointViewCross;
        private RadioButton radioButtonPinPointViewRunway;
        private RadioButton radioButtonPinPointViewAssisted;
        private RadioButton radioButtonProfileBasic;
        private RadioButton radioButtonProfileAdvanced;
        private RadioButton radioButtonSearchModeReduced;
        private RadioButton radioButtonSearchModeStandard;
        private RadioButton radioButtonSilentModeOff;
        private RadioButton radioButtonSilentModeOn;
        private RadioButton radioButtonVitalDataOff;
        private RadioButton radioButtonVitalDataSendOnly;
        private RadioButton radioButtonVitalDataSendOnlyHiddenInSEND;
        private RadioButton radioButtonVitalDataOn;
        private RadioButton radioButtonWLinkOff;
        private RadioButton radioButtonWLinkRegionA;
        private RadioButton radioButtonWLinkRegionB;
        private TextBox textBoxOwner;
        /// <summary>
        /// Last owner text that passed every check in textBoxOwner_TextChanged; rejected edits
        /// restore it. Starts empty and is also refreshed whenever ApplyConfiguration2Controls
        /// writes the owner.
        /// </summary>
        private string textBoxOwnerTextBackup = "";
        /// <summary>
        /// Hidden browser that renders the print page; it is created per print request and disposed
        /// on the next request or when the form closes.
        /// </summary>
        private WebBrowser configurationDocument;
        /// <summary>
        /// Kept so configurationDocument_DocumentCompleted can unsubscribe exactly the delegate
        /// that toolStripButtonPrint_Click added.
        /// </summary>
        private WebBrowserDocumentCompletedEventHandler webBrowserDocumentCompletedEventHandler;
        /// <summary>
        /// True while textBoxOwner_TextChanged rewrites the text itself, so the TextChanged events
        /// those rewrites raise skip validation instead of recursing into it.
        /// </summary>
        private bool suspendChecks;
        private Label label2;
        private GroupBox groupBoxSettingsBasicCond;
        private Panel panel1;
        private Panel panel5;
        private Panel panel2;
        private Panel panel8;
        private RadioButton radioButtonToneDistance;
        private RadioButton radioButtonToneAnalog;
        private Label labelSilentMode;
        /// <summary>
        /// Shown together with groupBoxSettingsBasicCond only while the Basic profile radio is
        /// checked; the Advanced pair is shown otherwise.
        /// </summary>
        private GroupBox groupBoxSettingsBasic;
        private GroupBox groupBoxSettingsAdvanced;
        private GroupBox groupBoxMainMenu;
        private ToolStripButton toolStripButtonSave;
        private ToolStripButton toolStripButtonOpen;
        private ToolStripButton toolStripButtonPrint;
        private ToolStripButton toolStripButtonHelp;
        private GroupBox groupBoxSettingsAdvancedCond;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStrip toolStrip;
        private Label labelProfileDescription;
        private PictureBox pictureBox1;
        private Label label1;
        private CheckBox checkBox1;
        private Panel panel3;
        private CheckBox checkBox2;
        private Panel panel4;
        private CheckBox checkBox3;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private RadioButton radioButton4;
        private CheckBox checkBox4;
        private Panel panel7;
        private RadioButton radioButton7;
        private CheckBox checkBox7;
        private CheckBox checkBox8;
        private RadioButton radioButton8;
        private Panel panel9;
        private RadioButton radioButton9;
        private RadioButton radioButton10;
        private CheckBox checkBox9;
        private Panel panel10;
        private CheckBox checkBox10;
        private RadioButton radioButton11;
        private CheckBox checkBox11;
        private RadioButton radioButton12;
        private Panel panel11;
        private CheckBox checkBox12;
        private RadioButton radioButton13;
        private RadioButton radioButton14;
        private CheckBox checkBox13;
        private RadioButton radioButton15;
        private Panel panel12;
        private CheckBox checkBox14;
        private CheckBox checkBox15;
        private Panel panel13;
        private CheckBox checkBox16;
        private RadioButton radioButton16;
        private RadioButton radioButton17;
        private CheckBox checkBox17;
        private RadioButton radioButton18;
        private Panel panel14;
        private CheckBox checkBox18;
        private RadioButton radioButton19;
        private RadioButton radioButton20;
        private Panel panel15;
        private CheckBox checkBox19;
        private CheckBox checkBox20;
        private Panel panel16;
        private CheckBox checkBox21;
        private CheckBox checkBox22;
        private Panel panel17;
        private CheckBox checkBox23;
        /// <summary>
        /// Mirror of radioButtonWLinkOff in the basic group; radioButtonWLinkOff_CheckedChanged
        /// copies that radio's Checked state here.
        /// </summary>
        private RadioButton radioButtonWLinkOffBasic;
        /// <summary>
        /// Mirror of radioButtonWLinkRegionB, kept in step by
        /// radioButtonWLinkRegionB_CheckedChanged.
        /// </summary>
        private RadioButton radioButtonWLinkRegionBBasic;
        private CheckBox checkBox24;
        /// <summary>
        /// Mirror of radioButtonWLinkRegionA, kept in step by
        /// radioButtonWLinkRegionA_CheckedChanged.
        /// </summary>
        private RadioButton radioButtonWLinkRegionABasic;
        private Panel panel18;
        private CheckBox checkBox25;
        private RadioButton radioButton24;
        private RadioButton radioButton25;
        private Panel panel19;
        private Panel panel20;
        private CheckBox checkBox26;
        private RadioButton radioButton26;
        private RadioButton radioButton27;
        private RadioButton radioButton28;
        private CheckBox checkBox27;
        private CheckBox checkBox28;
        private RadioButton radioButton29;
        private Panel panel21;
        private RadioButton radioButton30;
        private CheckBox checkBox29;
        private CheckBox checkBox30;
        private RadioButton radioButton31;
        private Panel panel22;
        private RadioButton radioButton32;
        private CheckBox checkBox31;
        private CheckBox checkBox32;
        private RadioButton radioButton33;
        private Label labelDarkMode;
        private Label labelDefaultSettingsInfo;
        private RadioButton radioButtonToneDirection;
        private Panel panel23;
        private CheckBox checkBox33;
        private RadioButton radioButton22;
        private RadioButton radioButton23;
        private RadioButton radioButton34;
        private CheckBox checkBox34;
        private RadioButton radioButton5;
        private RadioButton radioButton6;

        /// <summary>
        /// Requires a non-empty beacon list and a control with an ActiveDongle; index 0 is read
        /// without a guard, so an empty list throws before the form is usable.
        /// </summary>
        public ConfigForm(MeltafenControl meltafenControl, BeaconList beaconList)
        {
            // Must run first: every control used below is created inside InitializeComponent, so
            // touching one earlier would dereference a null field.
            this.InitializeComponent();
            // Item order matters: ApplyControlData2Configuration casts SelectedIndex straight to
            // BeaconConfig.Languages and ApplyConfiguration2Controls does the reverse, so position
            // N must match enum value N. Inserting or reordering an entry here changes which
            // language gets written.
            this.comboBoxLanguage.Items.AddRange(new object[] { MultiLang.ml.ml_string(0x18a, "German (DE)"), MultiLang.ml.ml_string(0x18b, "English (EN)"), MultiLang.ml.ml_string(0x18c, "French (FR)"), MultiLang.ml.ml_string(0x18d, "Italian (IT)"), MultiLang.ml.ml_string(0x18e, "Spanish (ES)"), MultiLang.ml.ml_string(0x18f, "Swedish (SV)"), MultiLang.ml.ml_string(400, "Norwegian (NO)"), MultiLang.ml.ml_string(0x191, "Japanese (JA)") });
            // DesignMode is false at run time, so the configuration panel scrolls when its group
            // boxes exceed the visible area, while the designer keeps it unscrolled.
            if (!this.DesignMode)
            {
                this.panelConfiguration.AutoScroll = true;
            }
            this.meltafenControl = meltafenControl;
            this.beaconList = beaconList;
            // Builds the title from the current caption plus the beacon IDs in list order; the
            // separator goes before every ID but the first, so caption T with IDs A and B gives "T
            // (A, B)".
            string str = this.Text + " (";
            for (int i = 0; i < beaconList.Count; i++)
            {
                if (i > 0)
                {
                    str = str + ", ";
                }
                str = str + beaconList[i].BeaconID;
                // None overrides Usa in either order, but Usa never overrides None: Usa then None
                // ends as None, and None then Usa also ends as None because the Usa branch only
                // fires while still Normal.
                if (beaconList[i].Information.Type == DeviceType.Usa)
                {
                    if (this.selectedDeviceTypes == SelectedDeviceTypes.Normal)
                    {
                        this.selectedDeviceTypes = SelectedDeviceTypes.OneBeaconTypeUsa;
                    }
                }
                else if (beaconList[i].Information.Type == DeviceType.None)
                {
                    this.selectedDeviceTypes = SelectedDeviceTypes.OneBeaconTypeNone;
                }
            }
            str = str + ")";
            this.Text = str;
            // Seeds the minimum with beacon 0 and scans the whole list, index 0 included,
            // comparing major first and minor only when the majors tie.
            int major = beaconList[0].Information.SwVersion.Major;
            int minor = beaconList[0].Information.SwVersion.Minor;
            for (int i = 0; i < beaconList.Count; i++)
            {
                // Example: versions 4.2, 3.10 and 3.9 give 3.9; 3.10 beats 4.2 on major, then 3.9
                // beats 3.10 on the minor compare because the majors are equal.
                if ((beaconList[i].Information.SwVersion.Major < major) || ((beaconList[i].Information.SwVersion.Major == major) && (beaconList[i].Information.SwVersion.Minor < minor)))
                {
                    major = beaconList[i].Information.SwVersion.Major;
                    minor = beaconList[i].Information.SwVersion.Minor;
                }
            }
            this.oldestSwVersion = new SwVersion(major, minor);
            // With a Usa beacon present region A cannot be chosen; with a None beacon neither
            // region can, leaving only Off. checkBoxWLinkAdjustable_CheckedChanged can later
            // enable region A again when the dongle region is US.
            if (this.selectedDeviceTypes == SelectedDeviceTypes.OneBeaconTypeUsa)
            {
                this.radioButtonWLinkRegionA.Enabled = false;
            }
            else if (this.selectedDeviceTypes == SelectedDeviceTypes.OneBeaconTypeNone)
            {
                this.radioButtonWLinkRegionA.Enabled = false;
                this.radioButtonWLinkRegionB.Enabled = false;
            }
            // Dongle licence flags gate value radios and Adjustable checkboxes one by one; a
            // disabled control still shows the value applied below, but the user cannot change it.
            this.checkBoxGroupTestAdjustable.Enabled = meltafenControl.ActiveDongle.LicenceCheckGroupTestShowHide;
            this.radioButtonAnalogModeOnly.Enabled = meltafenControl.ActiveDongle.LicenceCheckAnalogModeExtended;
            this.radioButtonAnalogModeOff.Enabled = meltafenControl.ActiveDongle.LicenceCheckAnalogModeExtended;
            this.checkBoxAnalogModeExtendedAdjustable.Enabled = meltafenControl.ActiveDongle.LicenceCheckAnalogModeExtendedShowHide;
            this.radioButtonToneDistance.Enabled = meltafenControl.ActiveDongle.LicenceCheckAnalogTone;
            this.radioButtonToneDirection.Enabled = meltafenControl.ActiveDongle.LicenceCheckAnalogTone;
            this.radioButtonToneAnalog.Enabled = meltafenControl.ActiveDongle.LicenceCheckAnalogTone;
            this.checkBoxAnalogToneAdjustable.Enabled = meltafenControl.ActiveDongle.LicenceCheckAnalogToneShowHide;
            this.radioButtonSearchModeReduced.Enabled = meltafenControl.ActiveDongle.LicenceCheckSearchMode;
            this.radioButtonSearchModeStandard.Enabled = meltafenControl.ActiveDongle.LicenceCheckSearchMode;
            this.checkBoxSearchModeAdjustable.Enabled = meltafenControl.ActiveDongle.LicenceCheckSearchModeShowHide;
            this.radioButtonNoAutoRevertInMotionOff.Enabled = meltafenControl.ActiveDongle.LicenceCheckNoAutoRevertInMotion;
            this.radioButtonNoAutoRevertInMotionOn.Enabled = meltafenControl.ActiveDongle.LicenceCheckNoAutoRevertInMotion;
            // Here the Adjustable checkbox follows the same licence flag as the value radios
            // instead of a separate show/hide flag.
            this.checkBoxNoAutoRevertInMotionAdjustable.Enabled = meltafenControl.ActiveDongle.LicenceCheckNoAutoRevertInMotion;
            this.radioButtonVitalDataSendOnly.Enabled = meltafenControl.ActiveDongle.LicenceCheckVitalDataExtended;
            this.radioButtonVitalDataSendOnlyHiddenInSEND.Enabled = meltafenControl.ActiveDongle.LicenceCheckVitalDataExtended;
            this.checkBoxVitalDataExtendedAdjustable.Enabled = meltafenControl.ActiveDongle.LicenceCheckVitalDataExtendedShowHide;
            this.radioButtonGroupTestTypeAnalog1D.Enabled = meltafenControl.ActiveDongle.LicenceCheckGroupTestType;
            this.radioButtonGroupTestTypeDigital3D.Enabled = meltafenControl.ActiveDongle.LicenceCheckGroupTestType;
            this.radioButtonGroupTestTypeAuto.Enabled = meltafenControl.ActiveDongle.LicenceCheckGroupTestType;
            this.checkBoxGroupTestTypeAdjustable.Enabled = meltafenControl.ActiveDongle.LicenceCheckGroupTestTypeShowHide;
            this.radioButtonDarkModeOff.Enabled = meltafenControl.ActiveDongle.LicenceCheckDarkMode;
            this.radioButtonDarkModeOn.Enabled = meltafenControl.ActiveDongle.LicenceCheckDarkMode;
            this.radioButtonSilentModeOff.Enabled = meltafenControl.ActiveDongle.LicenceCheckSilentMode;
            this.radioButtonSilentModeOn.Enabled = meltafenControl.ActiveDongle.LicenceCheckSilentMode;
            // Without the menu show/hide licence every Adjustable checkbox is disabled, overriding
            // the enables above. UpdateAnalogMode and UpdateVitalData, run from the fill below,
            // set the two Extended checkboxes' Enabled again from their own licence flags, so
            // those two are not final here.
            if (!meltafenControl.ActiveDongle.LicenceCheckMenuShowHide)
            {
                this.checkBoxGroupTestAdjustable.Enabled = false;
                this.checkBoxProfileAdjustable.Enabled = false;
                this.checkBoxVitalSensorTestAdjustable.Enabled = false;
                this.checkBoxLanguageAdjustable.Enabled = false;
                this.checkBoxContrastAdjustable.Enabled = false;
                this.checkBoxAnalogModeAdjustable.Enabled = false;
                this.checkBoxAnalogModeExtendedAdjustable.Enabled = false;
                this.checkBoxAnalogToneAdjustable.Enabled = false;
                this.checkBoxSearchModeAdjustable.Enabled = false;
                this.checkBoxAudioPinPointingAdjustable.Enabled = false;
                this.checkBoxPinPointViewAdjustable.Enabled = false;
                this.checkBoxAutoRevert2TransmitAdjustable.Enabled = false;
                this.checkBoxNoAutoRevertInMotionAdjustable.Enabled = false;
                this.checkBoxGroupTestModeAdjustable.Enabled = false;
                this.checkBoxGroupTestTypeAdjustable.Enabled = false;
                this.checkBoxVitalDataAdjustable.Enabled = false;
                this.checkBoxVitalDataExtendedAdjustable.Enabled = false;
                this.checkBoxOwnerAdjustable.Enabled = false;
                this.checkBoxWLinkAdjustable.Enabled = false;
                this.checkBoxCompassCalibrationAdjustable.Enabled = false;
                this.checkBoxServiceAdjustable.Enabled = false;
                this.checkBoxDeviceResetAdjustable.Enabled = false;
            }
            // Fills the controls from beacon 0 with allSettings false, so a setting on which the
            // beacons differ shows Indeterminate on its show-menu box, or keeps its designer state
            // on its value controls.
            this.ApplyConfiguration2Controls(beaconList[0].Configuration, false);
            // Subscribed only after the fill, so populating the controls marks no setting for
            // programming; the WLink mirror handlers wired in InitializeComponent do run during
            // the fill.
            this.AddParameterChangedHandlers();
        }

        /// <summary>
        /// True when every beacon's ShowMenuGroupTest equals beacon 0's. The loop starts at 1 and
        /// returns false at the first mismatch, e.g. true, true, false returns false at index 2.
        /// The other Identical properties follow this pattern for one config field each, and each
        /// gates one block of ApplyConfiguration2Controls.
        /// </summary>
        private bool IdenticalGroupTestShow
        {
            get
            {
                // A single beacon trivially agrees with itself; an empty list would skip the loop
                // below and also yield true.
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuGroupTest != this.beaconList[i].Configuration.ShowMenuGroupTest)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares Profile. When false, the profile radios and the four group boxes' visibility
        /// keep their designer state, since that block in ApplyConfiguration2Controls has no else
        /// branch.
        /// </summary>
        private bool IdenticalProfile
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.Profile != this.beaconList[i].Configuration.Profile)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuProfile; a mismatch leaves checkBoxProfileAdjustable Indeterminate
        /// until its SetOnProgramming box changes.
        /// </summary>
        private bool IdenticalProfileShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuProfile != this.beaconList[i].Configuration.ShowMenuProfile)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuContrast, the only value behind the contrast row, which has no value
        /// radios of its own.
        /// </summary>
        private bool IdenticalContrastShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuContrast != this.beaconList[i].Configuration.ShowMenuContrast)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares Owner using the field type's != operator. When false, the owner text box keeps
        /// its current text and textBoxOwnerTextBackup is not refreshed by the fill.
        /// </summary>
        private bool IdenticalOwner
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.Owner != this.beaconList[i].Configuration.Owner)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuOwner, which feeds checkBoxOwnerAdjustable.
        /// </summary>
        private bool IdenticalOwnerShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuOwner != this.beaconList[i].Configuration.ShowMenuOwner)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares Language; a mismatch clears the combo selection to -1, the same display as a
        /// Default language on a single beacon.
        /// </summary>
        private bool IdenticalLanguage
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.Language != this.beaconList[i].Configuration.Language)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuLanguage, which feeds checkBoxLanguageAdjustable.
        /// </summary>
        private bool IdenticalLanguageShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuLanguage != this.beaconList[i].Configuration.ShowMenuLanguage)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares AnalogMode; on a mismatch no analog radio is set by the fill, so
        /// UpdateAnalogMode then works from whichever radio the designer left checked.
        /// </summary>
        private bool IdenticalAnalogMode
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.AnalogMode != this.beaconList[i].Configuration.AnalogMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuAnalogMode, which feeds checkBoxAnalogModeAdjustable.
        /// </summary>
        private bool IdenticalAnalogModeShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuAnalogMode != this.beaconList[i].Configuration.ShowMenuAnalogMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuAnalogModeExtended, which feeds checkBoxAnalogModeExtendedAdjustable
        /// before UpdateAnalogMode may override it.
        /// </summary>
        private bool IdenticalAnalogModeExtendedShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuAnalogModeExtended != this.beaconList[i].Configuration.ShowMenuAnalogModeExtended)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares Tone, which selects one of the three tone radio buttons.
        /// </summary>
        private bool IdenticalAnalogTone
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.Tone != this.beaconList[i].Configuration.Tone)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuTone, which feeds checkBoxAnalogToneAdjustable.
        /// </summary>
        private bool IdenticalAnalogToneShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuTone != this.beaconList[i].Configuration.ShowMenuTone)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares SearchMode, shown as the Standard and Reduced radios.
        /// </summary>
        private bool IdenticalSearchMode
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.SearchMode != this.beaconList[i].Configuration.SearchMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuSearchMode, which feeds checkBoxSearchModeAdjustable.
        /// </summary>
        private bool IdenticalSearchModeShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuSearchMode != this.beaconList[i].Configuration.ShowMenuSearchMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares PinPointAudio, an Off/On switch shown as two radios.
        /// </summary>
        private bool IdenticalAudioPinPointing
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.PinPointAudio != this.beaconList[i].Configuration.PinPointAudio)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuPinPointAudio, which feeds checkBoxAudioPinPointingAdjustable.
        /// </summary>
        private bool IdenticalAudioPinPointingShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuPinPointAudio != this.beaconList[i].Configuration.ShowMenuPinPointAudio)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares PinPointLook across its four looks: Cross, Arrow, Runway and Assisted.
        /// </summary>
        private bool IdenticalPinPointView
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.PinPointLook != this.beaconList[i].Configuration.PinPointLook)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuPinPointView, which feeds checkBoxPinPointViewAdjustable.
        /// </summary>
        private bool IdenticalPinPointViewShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuPinPointView != this.beaconList[i].Configuration.ShowMenuPinPointView)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares RevertTime, shown as the Off, Min and Max radios for the Off, Timeout4Min and
        /// Timeout8Min values.
        /// </summary>
        private bool IdenticalAutoRevert2Transmit
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.RevertTime != this.beaconList[i].Configuration.RevertTime)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuRevertTime, which feeds checkBoxAutoRevert2TransmitAdjustable.
        /// </summary>
        private bool IdenticalAutoRevert2TransmitShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuRevertTime != this.beaconList[i].Configuration.ShowMenuRevertTime)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares NoAutoRevertInMotion, an Off/On switch shown as two radios.
        /// </summary>
        private bool IdenticalNoAutoRevertInMotion
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.NoAutoRevertInMotion != this.beaconList[i].Configuration.NoAutoRevertInMotion)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuNoAutoRevertInMotion, which feeds
        /// checkBoxNoAutoRevertInMotionAdjustable.
        /// </summary>
        private bool IdenticalNoAutoRevertInMotionShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuNoAutoRevertInMotion != this.beaconList[i].Configuration.ShowMenuNoAutoRevertInMotion)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares VitalInfo across its four values; on a mismatch UpdateVitalData works from the
        /// designer's radio state.
        /// </summary>
        private bool IdenticalVitalData
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.VitalInfo != this.beaconList[i].Configuration.VitalInfo)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuVitalInfo, which feeds checkBoxVitalDataAdjustable.
        /// </summary>
        private bool IdenticalVitalDataShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuVitalInfo != this.beaconList[i].Configuration.ShowMenuVitalInfo)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuVitalInfoExtended, which feeds checkBoxVitalDataExtendedAdjustable
        /// before UpdateVitalData may override it.
        /// </summary>
        private bool IdenticalVitalDataExtendedShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuVitalInfoExtended != this.beaconList[i].Configuration.ShowMenuVitalInfoExtended)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuVitalSensorTest; the vital sensor test row has only this flag and its
        /// marker.
        /// </summary>
        private bool IdenticalVitalSensorTestShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuVitalSensorTest != this.beaconList[i].Configuration.ShowMenuVitalSensorTest)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares GroupTestMode, shown as the Tour and Snowmobile radios.
        /// </summary>
        private bool IdenticalGroupTestMode
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.GroupTestMode != this.beaconList[i].Configuration.GroupTestMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuGroupTestMode, which feeds checkBoxGroupTestModeAdjustable.
        /// </summary>
        private bool IdenticalGroupTestModeShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuGroupTestMode != this.beaconList[i].Configuration.ShowMenuGroupTestMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares GroupTestType across Analog1D, Auto and Digital3D.
        /// </summary>
        private bool IdenticalGroupTestType
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.GroupTestType != this.beaconList[i].Configuration.GroupTestType)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuGroupTestType, which feeds checkBoxGroupTestTypeAdjustable.
        /// </summary>
        private bool IdenticalGroupTestTypeShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuGroupTestType != this.beaconList[i].Configuration.ShowMenuGroupTestType)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares WLinkMode; only an agreed Off also disables checkBoxWLinkAdjustable during the
        /// fill.
        /// </summary>
        private bool IdenticalWLink
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.WLinkMode != this.beaconList[i].Configuration.WLinkMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuWLink for checkBoxWLinkAdjustable; the separate Off-radio lock at the
        /// end of the fill reads beacon 0 alone.
        /// </summary>
        private bool IdenticalWLinkShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuWLink != this.beaconList[i].Configuration.ShowMenuWLink)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares SilentMode; silent mode has no show-menu flag, so no Show counterpart exists.
        /// </summary>
        private bool IdenticalSilentMode
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.SilentMode != this.beaconList[i].Configuration.SilentMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares DarkMode; like silent mode it has no show-menu counterpart.
        /// </summary>
        private bool IdenticalDarkMode
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.DarkMode != this.beaconList[i].Configuration.DarkMode)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuCompassCalibration, the only value behind the compass calibration row.
        /// </summary>
        private bool IdenticalCompassCalibrationShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuCompassCalibration != this.beaconList[i].Configuration.ShowMenuCompassCalibration)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuService, the only value behind the service row.
        /// </summary>
        private bool IdenticalServiceShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuService != this.beaconList[i].Configuration.ShowMenuService)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Compares ShowMenuDeviceReset, the only value behind the device reset row.
        /// </summary>
        private bool IdenticalDeviceResetShow
        {
            get
            {
                if (this.beaconList.Count == 1)
                {
                    return true;
                }
                for (int i = 1; i < this.beaconList.Count; i++)
                {
                    if (this.beaconList[0].Configuration.ShowMenuDeviceReset != this.beaconList[i].Configuration.ShowMenuDeviceReset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Wires every value and Adjustable control to a handler that checks the matching
        /// SetOnProgramming box, and every SetOnProgramming box to a handler that resolves an
        /// Indeterminate Adjustable box. Called once from the constructor after the first fill; a
        /// second call would attach every handler twice.
        /// </summary>
        private void AddParameterChangedHandlers()
        {
            // From here on any selection change, including one made by a later
            // ApplyConfiguration2Controls after a file load, marks the language for programming.
            this.comboBoxLanguage.SelectedIndexChanged += new EventHandler(this.comboBoxLanguage_SelectedIndexChanged);
            // Both profile radios share one handler, so switching profile runs it twice: once for
            // the radio losing its check and once for the one gaining it.
            this.radioButtonProfileBasic.CheckedChanged += new EventHandler(this.radioButtonProfile_CheckedChanged);
            this.radioButtonProfileAdvanced.CheckedChanged += new EventHandler(this.radioButtonProfile_CheckedChanged);
            this.radioButtonAnalogModeAuto.CheckedChanged += new EventHandler(this.radioButtonAnalogMode_CheckedChanged);
            this.radioButtonAnalogModeManual.CheckedChanged += new EventHandler(this.radioButtonAnalogMode_CheckedChanged);
            this.radioButtonAnalogModeOff.CheckedChanged += new EventHandler(this.radioButtonAnalogMode_CheckedChanged);
            this.radioButtonAnalogModeOnly.CheckedChanged += new EventHandler(this.radioButtonAnalogMode_CheckedChanged);
            this.radioButtonToneDistance.CheckedChanged += new EventHandler(this.radioButtonTone_CheckedChanged);
            this.radioButtonToneAnalog.CheckedChanged += new EventHandler(this.radioButtonTone_CheckedChanged);
            this.radioButtonToneDirection.CheckedChanged += new EventHandler(this.radioButtonTone_CheckedChanged);
            this.radioButtonSearchModeReduced.CheckedChanged += new EventHandler(this.radioButtonSearchMode_CheckedChanged);
            this.radioButtonSearchModeStandard.CheckedChanged += new EventHandler(this.radioButtonSearchMode_CheckedChanged);
            this.radioButtonAudioPinPointingOn.CheckedChanged += new EventHandler(this.radioButtonAudioPinPointing_CheckedChanged);
            this.radioButtonAudioPinPointingOff.CheckedChanged += new EventHandler(this.radioButtonAudioPinPointing_CheckedChanged);
            this.radioButtonPinPointViewCross.CheckedChanged += new EventHandler(this.radioButtonPinPointView_CheckedChanged);
            this.radioButtonPinPointViewArrow.CheckedChanged += new EventHandler(this.radioButtonPinPointView_CheckedChanged);
            this.radioButtonPinPointViewRunway.CheckedChanged += new EventHandler(this.radioButtonPinPointView_CheckedChanged);
            this.radioButtonPinPointViewAssisted.CheckedChanged += new EventHandler(this.radioButtonPinPointView_CheckedChanged);
            this.radioButtonAutoRevert2TransmitMax.CheckedChanged += new EventHandler(this.radioButtonAutoRevert2Transmit_CheckedChanged);
            this.radioButtonAutoRevert2TransmitMin.CheckedChanged += new EventHandler(this.radioButtonAutoRevert2Transmit_CheckedChanged);
            this.radioButtonAutoRevert2TransmitOff.CheckedChanged += new EventHandler(this.radioButtonAutoRevert2Transmit_CheckedChanged);
            this.radioButtonNoAutoRevertInMotionOn.CheckedChanged += new EventHandler(this.radioButtonNoAutoRevertInMotion_CheckedChanged);
            this.radioButtonNoAutoRevertInMotionOff.CheckedChanged += new EventHandler(this.radioButtonNoAutoRevertInMotion_CheckedChanged);
            this.radioButtonVitalDataOn.CheckedChanged += new EventHandler(this.radioButtonVitalData_CheckedChanged);
            this.radioButtonVitalDataSendOnly.CheckedChanged += new EventHandler(this.radioButtonVitalData_CheckedChanged);
            this.radioButtonVitalDataOff.CheckedChanged += new EventHandler(this.radioButtonVitalData_CheckedChanged);
            this.radioButtonVitalDataSendOnlyHiddenInSEND.CheckedChanged += new EventHandler(this.radioButtonVitalData_CheckedChanged);
            this.radioButtonGroupTestModeTour.CheckedChanged += new EventHandler(this.radioButtonGroupTestMode_CheckedChanged);
            this.radioButtonGroupTestModeSnowMobile.CheckedChanged += new EventHandler(this.radioButtonGroupTestMode_CheckedChanged);
            this.radioButtonGroupTestTypeDigital3D.CheckedChanged += new EventHandler(this.radioButtonGroupTestType_CheckedChanged);
            this.radioButtonGroupTestTypeAnalog1D.CheckedChanged += new EventHandler(this.radioButtonGroupTestType_CheckedChanged);
            this.radioButtonGroupTestTypeAuto.CheckedChanged += new EventHandler(this.radioButtonGroupTestType_CheckedChanged);
            this.radioButtonWLinkRegionA.CheckedChanged += new EventHandler(this.radioButtonWLink_CheckedChanged);
            this.radioButtonWLinkRegionB.CheckedChanged += new EventHandler(this.radioButtonWLink_CheckedChanged);
            this.radioButtonWLinkOff.CheckedChanged += new EventHandler(this.radioButtonWLink_CheckedChanged);
            this.radioButtonSilentModeOn.CheckedChanged += new EventHandler(this.radioButtonSilentMode_CheckedChanged);
            this.radioButtonSilentModeOff.CheckedChanged += new EventHandler(this.radioButtonSilentMode_CheckedChanged);
            this.radioButtonDarkModeOn.CheckedChanged += new EventHandler(this.radioButtonDarkMode_CheckedChanged);
            this.radioButtonDarkModeOff.CheckedChanged += new EventHandler(this.radioButtonDarkMode_CheckedChanged);
            this.checkBoxGroupTestAdjustable.CheckedChanged += new EventHandler(this.checkBoxGroupTestAdjustable_CheckedChanged);
            this.checkBoxGroupTestSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxGroupTestSetOnProgramming_CheckedChanged);
            this.checkBoxProfileAdjustable.CheckedChanged += new EventHandler(this.checkBoxProfileAdjustable_CheckedChanged);
            this.checkBoxProfileSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxProfileSetOnProgramming_CheckedChanged);
            this.checkBoxContrastAdjustable.CheckedChanged += new EventHandler(this.checkBoxContrastAdjustable_CheckedChanged);
            this.checkBoxContrastSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxContrastSetOnProgramming_CheckedChanged);
            this.checkBoxLanguageAdjustable.CheckedChanged += new EventHandler(this.checkBoxLanguageAdjustable_CheckedChanged);
            this.checkBoxLanguageSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxLanguageSetOnProgramming_CheckedChanged);
            // TextChanged does validation and wrapping; KeyPress only screens Enter and raises
            // lastInputWasEnter for the TextChanged that follows it.
            this.textBoxOwner.TextChanged += new EventHandler(this.textBoxOwner_TextChanged);
            this.textBoxOwner.KeyPress += new KeyPressEventHandler(this.textBoxOwner_KeyPress);
            this.checkBoxOwnerAdjustable.CheckedChanged += new EventHandler(this.checkBoxOwnerAdjustable_CheckedChanged);
            this.checkBoxOwnerSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxOwnerSetOnProgramming_CheckedChanged);
            this.checkBoxAnalogModeAdjustable.CheckedChanged += new EventHandler(this.checkBoxAnalogModeAdjustable_CheckedChanged);
            // Both analog Adjustable boxes share one handler, so toggling either marks the whole
            // analog group, which writes both show flags.
            this.checkBoxAnalogModeExtendedAdjustable.CheckedChanged += new EventHandler(this.checkBoxAnalogModeAdjustable_CheckedChanged);
            this.checkBoxAnalogModeSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxAnalogModeSetOnProgramming_CheckedChanged);
            this.checkBoxSearchModeAdjustable.CheckedChanged += new EventHandler(this.checkBoxSearchModeAdjustable_CheckedChanged);
            this.checkBoxSearchModeSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxSearchModeSetOnProgramming_CheckedChanged);
            this.checkBoxAnalogToneAdjustable.CheckedChanged += new EventHandler(this.checkBoxAnalogToneAdjustable_CheckedChanged);
            this.checkBoxAnalogToneSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxAnalogToneSetOnProgramming_CheckedChanged);
            this.checkBoxAudioPinPointingAdjustable.CheckedChanged += new EventHandler(this.checkBoxAudioPinPointingAdjustable_CheckedChanged);
            this.checkBoxAudioPinPointingSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxAudioPinPointingSetOnProgramming_CheckedChanged);
            this.checkBoxPinPointViewAdjustable.CheckedChanged += new EventHandler(this.checkBoxPinPointViewAdjustable_CheckedChanged);
            this.checkBoxPinPointViewSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxPinPointViewSetOnProgramming_CheckedChanged);
            this.checkBoxAutoRevert2TransmitAdjustable.CheckedChanged += new EventHandler(this.checkBoxAutoRevert2TransmitAdjustable_CheckedChanged);
            this.checkBoxAutoRevert2TransmitSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxAutoRevert2TransmitSetOnProgramming_CheckedChanged);
            this.checkBoxNoAutoRevertInMotionAdjustable.CheckedChanged += new EventHandler(this.checkBoxNoAutoRevertInMotionAdjustable_CheckedChanged);
            this.checkBoxNoAutoRevertInMotionSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxNoAutoRevertInMotionSetOnProgramming_CheckedChanged);
            this.checkBoxVitalDataAdjustable.CheckedChanged += new EventHandler(this.checkBoxVitalDataAdjustable_CheckedChanged);
            this.checkBoxVitalDataExtendedAdjustable.CheckedChanged += new EventHandler(this.checkBoxVitalDataExtendedAdjustable_CheckedChanged);
            this.checkBoxVitalDataSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxVitalDataSetOnProgramming_CheckedChanged);
            this.checkBoxVitalSensorTestAdjustable.CheckedChanged += new EventHandler(this.checkBoxVitalSensorTestAdjustable_CheckedChanged);
            this.checkBoxVitalSensorTestSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxVitalSensorTestSetOnProgramming_CheckedChanged);
            this.checkBoxGroupTestModeAdjustable.CheckedChanged += new EventHandler(this.checkBoxGroupTestModeAdjustable_CheckedChanged);
            this.checkBoxGroupTestModeSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxGroupTestModeSetOnProgramming_CheckedChanged);
            this.checkBoxGroupTestTypeAdjustable.CheckedChanged += new EventHandler(this.checkBoxGroupTestTypeAdjustable_CheckedChanged);
            this.checkBoxGroupTestTypeSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxGroupTestTypeSetOnProgramming_CheckedChanged);
            this.checkBoxWLinkAdjustable.CheckedChanged += new EventHandler(this.checkBoxWLinkAdjustable_CheckedChanged);
            this.checkBoxWLinkSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxWLinkSetOnProgramming_CheckedChanged);
            // Silent and dark mode have no Adjustable box; only their radios and SetOnProgramming
            // boxes are wired.
            this.checkBoxSilentModeSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxSilentModeSetOnProgramming_CheckedChanged);
            this.checkBoxDarkModeSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxDarkModeSetOnProgramming_CheckedChanged);
            this.checkBoxCompassCalibrationAdjustable.CheckedChanged += new EventHandler(this.checkBoxCompassCalibrationAdjustable_CheckedChanged);
            this.checkBoxCompassCalibrationSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxCompassCalibrationSetOnProgramming_CheckedChanged);
            this.checkBoxServiceAdjustable.CheckedChanged += new EventHandler(this.checkBoxServiceAdjustable_CheckedChanged);
            this.checkBoxServiceSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxServiceSetOnProgramming_CheckedChanged);
            this.checkBoxDeviceResetAdjustable.CheckedChanged += new EventHandler(this.checkBoxDeviceResetAdjustable_CheckedChanged);
            this.checkBoxDeviceResetSetOnProgramming.CheckedChanged += new EventHandler(this.checkBoxDeviceResetSetOnProgramming_CheckedChanged);
        }

        /// <summary>
        /// Pushes one BeaconConfig into the controls. With allSettings false each block asks its
        /// Identical property first and, on disagreement, shows a show-menu box as Indeterminate or
        /// leaves value controls alone; with allSettings true, as after a file load, every block
        /// takes beaconConfig's value. Switches have no default case, so a value with no radio
        /// leaves its group unchanged. Handlers already attached fire for each control whose value
        /// changes.
        /// </summary>
        private void ApplyConfiguration2Controls(BeaconConfig beaconConfig, bool allSettings)
        {
            if (this.IdenticalGroupTestShow || allSettings)
            {
                this.checkBoxGroupTestAdjustable.Checked = beaconConfig.ShowMenuGroupTest;
            }
            else
            {
                // Indeterminate shows that the beacons disagree; the matching SetOnProgramming
                // handler turns it into a definite state once the setting is marked.
                this.checkBoxGroupTestAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalLanguage || allSettings)
            {
                // Language values other than Default are used directly as the combo index, e.g. a
                // value of 1 selects the second item; Default shows no selection.
                if (beaconConfig.Language != BeaconConfig.Languages.Default)
                {
                    this.comboBoxLanguage.SelectedIndex = (int) beaconConfig.Language;
                }
                else
                {
                    this.comboBoxLanguage.SelectedIndex = -1;
                }
            }
            else
            {
                this.comboBoxLanguage.SelectedIndex = -1;
            }
            if (this.IdenticalLanguageShow || allSettings)
            {
                this.checkBoxLanguageAdjustable.Checked = beaconConfig.ShowMenuLanguage;
            }
            else
            {
                this.checkBoxLanguageAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalProfile || allSettings)
            {
                switch (beaconConfig.Profile)
                {
                    // Default has no radio of its own and is displayed as Advanced.
                    case BeaconConfig.Profiles.Advanced:
                    case BeaconConfig.Profiles.Default:
                        this.radioButtonProfileAdvanced.Checked = true;
                        break;

                    case BeaconConfig.Profiles.Basic:
                        this.radioButtonProfileBasic.Checked = true;
                        break;
                }
                // Exactly one pair of group boxes is visible: the Basic pair when the Basic radio
                // is checked, the Advanced pair otherwise.
                this.groupBoxSettingsAdvanced.Visible = !this.radioButtonProfileBasic.Checked;
                this.groupBoxSettingsAdvancedCond.Visible = !this.radioButtonProfileBasic.Checked;
                this.groupBoxSettingsBasic.Visible = this.radioButtonProfileBasic.Checked;
                this.groupBoxSettingsBasicCond.Visible = this.radioButtonProfileBasic.Checked;
            }
            if (this.IdenticalProfileShow || allSettings)
            {
                this.checkBoxProfileAdjustable.Checked = beaconConfig.ShowMenuProfile;
            }
            else
            {
                this.checkBoxProfileAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalContrastShow || allSettings)
            {
                this.checkBoxContrastAdjustable.Checked = beaconConfig.ShowMenuContrast;
            }
            else
            {
                this.checkBoxContrastAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalOwner || allSettings)
            {
                // The owner is converted from its device form for display, and the backup is
                // refreshed so the first rejected edit rolls back to this text rather than to an
                // older one.
                this.textBoxOwner.Text = BeaconFont.Instance().ConvertToTextBoxString(beaconConfig.Owner);
                this.textBoxOwnerTextBackup = this.textBoxOwner.Text;
            }
            if (this.IdenticalOwnerShow || allSettings)
            {
                this.checkBoxOwnerAdjustable.Checked = beaconConfig.ShowMenuOwner;
            }
            else
            {
                this.checkBoxOwnerAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalServiceShow || allSettings)
            {
                this.checkBoxServiceAdjustable.Checked = beaconConfig.ShowMenuService;
            }
            else
            {
                this.checkBoxServiceAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalAnalogMode || allSettings)
            {
                // Setting one radio Checked unchecks its siblings in the same panel, so only the
                // matched case needs an assignment.
                switch (beaconConfig.AnalogMode)
                {
                    case BeaconConfig.AnalogModes.Auto:
                        this.radioButtonAnalogModeAuto.Checked = true;
                        break;

                    case BeaconConfig.AnalogModes.Manual:
                        this.radioButtonAnalogModeManual.Checked = true;
                        break;

                    case BeaconConfig.AnalogModes.Off:
                        this.radioButtonAnalogModeOff.Checked = true;
                        break;

                    case BeaconConfig.AnalogModes.Only:
                        this.radioButtonAnalogModeOnly.Checked = true;
                        break;
                }
            }
            if (this.IdenticalAnalogModeShow || allSettings)
            {
                this.checkBoxAnalogModeAdjustable.Checked = beaconConfig.ShowMenuAnalogMode;
            }
            else
            {
                this.checkBoxAnalogModeAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalAnalogModeExtendedShow || allSettings)
            {
                this.checkBoxAnalogModeExtendedAdjustable.Checked = beaconConfig.ShowMenuAnalogModeExtended;
            }
            else
            {
                this.checkBoxAnalogModeExtendedAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalAnalogTone || allSettings)
            {
                switch (beaconConfig.Tone)
                {
                    case BeaconConfig.Tones.Distance:
                        this.radioButtonToneDistance.Checked = true;
                        break;

                    case BeaconConfig.Tones.Analog:
                        this.radioButtonToneAnalog.Checked = true;
                        break;

                    case BeaconConfig.Tones.Direction:
                        this.radioButtonToneDirection.Checked = true;
                        break;
                }
            }
            if (this.IdenticalAnalogToneShow || allSettings)
            {
                this.checkBoxAnalogToneAdjustable.Checked = beaconConfig.ShowMenuTone;
            }
            else
            {
                this.checkBoxAnalogToneAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalSearchMode || allSettings)
            {
                switch (beaconConfig.SearchMode)
                {
                    case BeaconConfig.SearchModes.Standard:
                        this.radioButtonSearchModeStandard.Checked = true;
                        break;

                    case BeaconConfig.SearchModes.Reduced:
                        this.radioButtonSearchModeReduced.Checked = true;
                        break;
                }
            }
            if (this.IdenticalSearchModeShow || allSettings)
            {
                this.checkBoxSearchModeAdjustable.Checked = beaconConfig.ShowMenuSearchMode;
            }
            else
            {
                this.checkBoxSearchModeAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalAudioPinPointing || allSettings)
            {
                switch (beaconConfig.PinPointAudio)
                {
                    case BeaconConfig.Switchs.Off:
                        this.radioButtonAudioPinPointingOff.Checked = true;
                        break;

                    case BeaconConfig.Switchs.On:
                        this.radioButtonAudioPinPointingOn.Checked = true;
                        break;
                }
            }
            if (this.IdenticalAudioPinPointingShow || allSettings)
            {
                this.checkBoxAudioPinPointingAdjustable.Checked = beaconConfig.ShowMenuPinPointAudio;
            }
            else
            {
                this.checkBoxAudioPinPointingAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalPinPointView || allSettings)
            {
                switch (beaconConfig.PinPointLook)
                {
                    case BeaconConfig.PinPointLooks.Cross:
                        this.radioButtonPinPointViewCross.Checked = true;
                        break;

                    case BeaconConfig.PinPointLooks.Arrow:
                        this.radioButtonPinPointViewArrow.Checked = true;
                        break;

                    case BeaconConfig.PinPointLooks.Runway:
                        this.radioButtonPinPointViewRunway.Checked = true;
                        break;

                    case BeaconConfig.PinPointLooks.Assisted:
                        this.radioButtonPinPointViewAssisted.Checked = true;
                        break;
                }
            }
            if (this.IdenticalPinPointViewShow || allSettings)
            {
                this.checkBoxPinPointViewAdjustable.Checked = beaconConfig.ShowMenuPinPointView;
            }
            else
            {
                this.checkBoxPinPointViewAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalAutoRevert2Transmit || allSettings)
            {
                switch (beaconConfig.RevertTime)
                {
                    case BeaconConfig.RevertTimes.Off:
                        this.radioButtonAutoRevert2TransmitOff.Checked = true;
                        break;

                    case BeaconConfig.RevertTimes.Timeout4Min:
                        this.radioButtonAutoRevert2TransmitMin.Checked = true;
                        break;

                    case BeaconConfig.RevertTimes.Timeout8Min:
                        this.radioButtonAutoRevert2TransmitMax.Checked = true;
                        break;
                }
            }
            if (this.IdenticalAutoRevert2TransmitShow || allSettings)
            {
                this.checkBoxAutoRevert2TransmitAdjustable.Checked = beaconConfig.ShowMenuRevertTime;
            }
            else
            {
                this.checkBoxAutoRevert2TransmitAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalNoAutoRevertInMotion || allSettings)
            {
                switch (beaconConfig.NoAutoRevertInMotion)
                {
                    case BeaconConfig.Switchs.Off:
                        this.radioButtonNoAutoRevertInMotionOff.Checked = true;
                        break;

                    case BeaconConfig.Switchs.On:
                        this.radioButtonNoAutoRevertInMotionOn.Checked = true;
                        break;
                }
            }
            if (this.IdenticalNoAutoRevertInMotionShow || allSettings)
            {
                this.checkBoxNoAutoRevertInMotionAdjustable.Checked = beaconConfig.ShowMenuNoAutoRevertInMotion;
            }
            else
            {
                this.checkBoxNoAutoRevertInMotionAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalVitalData || allSettings)
            {
                switch (beaconConfig.VitalInfo)
                {
                    case BeaconConfig.VitalInfos.Off:
                        this.radioButtonVitalDataOff.Checked = true;
                        break;

                    case BeaconConfig.VitalInfos.On:
                        this.radioButtonVitalDataOn.Checked = true;
                        break;

                    case BeaconConfig.VitalInfos.SendOnly:
                        this.radioButtonVitalDataSendOnly.Checked = true;
                        break;

                    case BeaconConfig.VitalInfos.SendOnlyHiddenInSEND:
                        this.radioButtonVitalDataSendOnlyHiddenInSEND.Checked = true;
                        break;
                }
            }
            if (this.IdenticalVitalDataShow || allSettings)
            {
                this.checkBoxVitalDataAdjustable.Checked = beaconConfig.ShowMenuVitalInfo;
            }
            else
            {
                this.checkBoxVitalDataAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalVitalDataExtendedShow || allSettings)
            {
                this.checkBoxVitalDataExtendedAdjustable.Checked = beaconConfig.ShowMenuVitalInfoExtended;
            }
            else
            {
                this.checkBoxVitalDataExtendedAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalVitalSensorTestShow || allSettings)
            {
                this.checkBoxVitalSensorTestAdjustable.Checked = beaconConfig.ShowMenuVitalSensorTest;
            }
            else
            {
                this.checkBoxVitalSensorTestAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalGroupTestMode || allSettings)
            {
                switch (beaconConfig.GroupTestMode)
                {
                    case BeaconConfig.GroupTestModes.Snowmobile:
                        this.radioButtonGroupTestModeSnowMobile.Checked = true;
                        break;

                    case BeaconConfig.GroupTestModes.Tour:
                        this.radioButtonGroupTestModeTour.Checked = true;
                        break;
                }
            }
            if (this.IdenticalGroupTestModeShow || allSettings)
            {
                this.checkBoxGroupTestModeAdjustable.Checked = beaconConfig.ShowMenuGroupTestMode;
            }
            else
            {
                this.checkBoxGroupTestModeAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalGroupTestType || allSettings)
            {
                switch (beaconConfig.GroupTestType)
                {
                    case BeaconConfig.GroupTestTypes.Analog1D:
                        this.radioButtonGroupTestTypeAnalog1D.Checked = true;
                        break;

                    case BeaconConfig.GroupTestTypes.Auto:
                        this.radioButtonGroupTestTypeAuto.Checked = true;
                        break;

                    case BeaconConfig.GroupTestTypes.Digital3D:
                        this.radioButtonGroupTestTypeDigital3D.Checked = true;
                        break;
                }
            }
            if (this.IdenticalGroupTestTypeShow || allSettings)
            {
                this.checkBoxGroupTestTypeAdjustable.Checked = beaconConfig.ShowMenuGroupTestType;
            }
            else
            {
                this.checkBoxGroupTestTypeAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalWLink || allSettings)
            {
                switch (beaconConfig.WLinkMode)
                {
                    case BeaconConfig.WLinkModes.RegionEu:
                        this.radioButtonWLinkRegionA.Checked = true;
                        break;

                    case BeaconConfig.WLinkModes.RegionUs:
                        this.radioButtonWLinkRegionB.Checked = true;
                        break;

                    case BeaconConfig.WLinkModes.Off:
                        this.radioButtonWLinkOff.Checked = true;
                        // With WLink Off the Adjustable checkbox is disabled; its Checked value is
                        // still set by the next block.
                        this.checkBoxWLinkAdjustable.Enabled = false;
                        break;
                }
            }
            if (this.IdenticalWLinkShow || allSettings)
            {
                this.checkBoxWLinkAdjustable.Checked = beaconConfig.ShowMenuWLink;
            }
            else
            {
                this.checkBoxWLinkAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalSilentMode || allSettings)
            {
                // Only Off and On are handled; any other value leaves both radios unchanged, like
                // the switches above.
                BeaconConfig.Switchs silentMode = beaconConfig.SilentMode;
                if (silentMode != BeaconConfig.Switchs.Off)
                {
                    if (silentMode == BeaconConfig.Switchs.On)
                    {
                        this.radioButtonSilentModeOn.Checked = true;
                    }
                }
                else
                {
                    this.radioButtonSilentModeOff.Checked = true;
                }
            }
            if (this.IdenticalDarkMode || allSettings)
            {
                BeaconConfig.Switchs darkMode = beaconConfig.DarkMode;
                if (darkMode != BeaconConfig.Switchs.Off)
                {
                    if (darkMode == BeaconConfig.Switchs.On)
                    {
                        this.radioButtonDarkModeOn.Checked = true;
                    }
                }
                else
                {
                    this.radioButtonDarkModeOff.Checked = true;
                }
            }
            if (this.IdenticalCompassCalibrationShow || allSettings)
            {
                this.checkBoxCompassCalibrationAdjustable.Checked = beaconConfig.ShowMenuCompassCalibration;
            }
            else
            {
                this.checkBoxCompassCalibrationAdjustable.CheckState = CheckState.Indeterminate;
            }
            if (this.IdenticalDeviceResetShow || allSettings)
            {
                this.checkBoxDeviceResetAdjustable.Checked = beaconConfig.ShowMenuDeviceReset;
            }
            else
            {
                this.checkBoxDeviceResetAdjustable.CheckState = CheckState.Indeterminate;
            }
            // Uses beaconConfig whatever the Identical checks said, so with several beacons beacon
            // 0's ShowMenuWLink alone decides whether the Off radio is disabled.
            if (!beaconConfig.ShowMenuWLink)
            {
                this.radioButtonWLinkOff.Enabled = false;
            }
            // Run after the radios are set, because both read the analog and vital radios to
            // decide whether their Extended checkbox is forced and disabled.
            this.UpdateAnalogMode();
            this.UpdateVitalData();
        }

        /// <summary>
        /// Copies marked settings from the controls into beaconConfig and returns a mask with one
        /// bit per copied group; unmarked settings keep whatever beaconConfig held. With
        /// allSettings true every group is copied and all 22 bits used here are set, 0x3FFFFF.
        /// Example: with only Language and Owner marked the result is 2 | 1 = 3.
        /// </summary>
        private uint ApplyControlData2Configuration(BeaconConfig beaconConfig, bool allSettings)
        {
            uint num = 0;
            // Show-menu flags are read through Checked, which is true for an Indeterminate box as
            // well as a checked one.
            if (this.checkBoxGroupTestSetOnProgramming.Checked || allSettings)
            {
                num |= 0x10000;
                beaconConfig.ShowMenuGroupTest = this.checkBoxGroupTestAdjustable.Checked;
            }
            if (this.checkBoxLanguageSetOnProgramming.Checked || allSettings)
            {
                // No selection, whether cleared for mixed beacons or never chosen, writes Default.
                if (this.comboBoxLanguage.SelectedIndex == -1)
                {
                    beaconConfig.Language = BeaconConfig.Languages.Default;
                }
                else
                {
                    beaconConfig.Language = (BeaconConfig.Languages) this.comboBoxLanguage.SelectedIndex;
                }
                num |= 2;
                beaconConfig.ShowMenuLanguage = this.checkBoxLanguageAdjustable.Checked;
            }
            if (this.checkBoxProfileSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonProfileBasic.Checked)
                {
                    beaconConfig.Profile = BeaconConfig.Profiles.Basic;
                }
                else if (this.radioButtonProfileAdvanced.Checked)
                {
                    beaconConfig.Profile = BeaconConfig.Profiles.Advanced;
                }
                else
                {
                    // Neither profile radio checked writes Default, the one value with no radio.
                    beaconConfig.Profile = BeaconConfig.Profiles.Default;
                }
                num |= 0x20000;
                beaconConfig.ShowMenuProfile = this.checkBoxProfileAdjustable.Checked;
            }
            if (this.checkBoxContrastSetOnProgramming.Checked || allSettings)
            {
                num |= 0x200000;
                beaconConfig.ShowMenuContrast = this.checkBoxContrastAdjustable.Checked;
            }
            if (this.checkBoxOwnerSetOnProgramming.Checked || allSettings)
            {
                // Converted to the device form, the reverse of the conversion used when filling
                // the text box; the owner bit is set even if the text is empty.
                beaconConfig.Owner = BeaconFont.Instance().ConvertToDeviceString(this.textBoxOwner.Text);
                num |= 1;
                beaconConfig.ShowMenuOwner = this.checkBoxOwnerAdjustable.Checked;
            }
            if (this.checkBoxServiceSetOnProgramming.Checked || allSettings)
            {
                num |= 0x2000;
                beaconConfig.ShowMenuService = this.checkBoxServiceAdjustable.Checked;
            }
            if (this.checkBoxAnalogModeSetOnProgramming.Checked || allSettings)
            {
                // The if chains here have no final else: with no radio checked the field keeps its
                // previous value, but the group bit is still set.
                if (this.radioButtonAnalogModeAuto.Checked)
                {
                    beaconConfig.AnalogMode = BeaconConfig.AnalogModes.Auto;
                }
                else if (this.radioButtonAnalogModeManual.Checked)
                {
                    beaconConfig.AnalogMode = BeaconConfig.AnalogModes.Manual;
                }
                else if (this.radioButtonAnalogModeOff.Checked)
                {
                    beaconConfig.AnalogMode = BeaconConfig.AnalogModes.Off;
                }
                else if (this.radioButtonAnalogModeOnly.Checked)
                {
                    beaconConfig.AnalogMode = BeaconConfig.AnalogModes.Only;
                }
                num |= 8;
                beaconConfig.ShowMenuAnalogMode = this.checkBoxAnalogModeAdjustable.Checked;
                // The analog group carries two show flags, and both are written whenever the group
                // is marked.
                beaconConfig.ShowMenuAnalogModeExtended = this.checkBoxAnalogModeExtendedAdjustable.Checked;
            }
            if (this.checkBoxAnalogToneSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonToneDistance.Checked)
                {
                    beaconConfig.Tone = BeaconConfig.Tones.Distance;
                }
                else if (this.radioButtonToneAnalog.Checked)
                {
                    beaconConfig.Tone = BeaconConfig.Tones.Analog;
                }
                else if (this.radioButtonToneDirection.Checked)
                {
                    beaconConfig.Tone = BeaconConfig.Tones.Direction;
                }
                num |= 0x40000;
                beaconConfig.ShowMenuTone = this.checkBoxAnalogToneAdjustable.Checked;
            }
            if (this.checkBoxSearchModeSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonSearchModeStandard.Checked)
                {
                    beaconConfig.SearchMode = BeaconConfig.SearchModes.Standard;
                }
                else if (this.radioButtonSearchModeReduced.Checked)
                {
                    beaconConfig.SearchMode = BeaconConfig.SearchModes.Reduced;
                }
                num |= 4;
                beaconConfig.ShowMenuSearchMode = this.checkBoxSearchModeAdjustable.Checked;
            }
            if (this.checkBoxAudioPinPointingSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonAudioPinPointingOn.Checked)
                {
                    beaconConfig.PinPointAudio = BeaconConfig.Switchs.On;
                }
                else if (this.radioButtonAudioPinPointingOff.Checked)
                {
                    beaconConfig.PinPointAudio = BeaconConfig.Switchs.Off;
                }
                num |= 0x10;
                beaconConfig.ShowMenuPinPointAudio = this.checkBoxAudioPinPointingAdjustable.Checked;
            }
            if (this.checkBoxPinPointViewSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonPinPointViewCross.Checked)
                {
                    beaconConfig.PinPointLook = BeaconConfig.PinPointLooks.Cross;
                }
                else if (this.radioButtonPinPointViewArrow.Checked)
                {
                    beaconConfig.PinPointLook = BeaconConfig.PinPointLooks.Arrow;
                }
                else if (this.radioButtonPinPointViewRunway.Checked)
                {
                    beaconConfig.PinPointLook = BeaconConfig.PinPointLooks.Runway;
                }
                else if (this.radioButtonPinPointViewAssisted.Checked)
                {
                    beaconConfig.PinPointLook = BeaconConfig.PinPointLooks.Assisted;
                }
                num |= 0x20;
                beaconConfig.ShowMenuPinPointView = this.checkBoxPinPointViewAdjustable.Checked;
            }
            if (this.checkBoxAutoRevert2TransmitSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonAutoRevert2TransmitMax.Checked)
                {
                    beaconConfig.RevertTime = BeaconConfig.RevertTimes.Timeout8Min;
                }
                else if (this.radioButtonAutoRevert2TransmitMin.Checked)
                {
                    beaconConfig.RevertTime = BeaconConfig.RevertTimes.Timeout4Min;
                }
                else if (this.radioButtonAutoRevert2TransmitOff.Checked)
                {
                    beaconConfig.RevertTime = BeaconConfig.RevertTimes.Off;
                }
                num |= 0x40;
                beaconConfig.ShowMenuRevertTime = this.checkBoxAutoRevert2TransmitAdjustable.Checked;
            }
            if (this.checkBoxNoAutoRevertInMotionSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonNoAutoRevertInMotionOn.Checked)
                {
                    beaconConfig.NoAutoRevertInMotion = BeaconConfig.Switchs.On;
                }
                else if (this.radioButtonNoAutoRevertInMotionOff.Checked)
                {
                    beaconConfig.NoAutoRevertInMotion = BeaconConfig.Switchs.Off;
                }
                num |= 0x80;
                beaconConfig.ShowMenuNoAutoRevertInMotion = this.checkBoxNoAutoRevertInMotionAdjustable.Checked;
            }
            if (this.checkBoxVitalDataSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonVitalDataOn.Checked)
                {
                    beaconConfig.VitalInfo = BeaconConfig.VitalInfos.On;
                }
                else if (this.radioButtonVitalDataSendOnly.Checked)
                {
                    beaconConfig.VitalInfo = BeaconConfig.VitalInfos.SendOnly;
                }
                else if (this.radioButtonVitalDataSendOnlyHiddenInSEND.Checked)
                {
                    beaconConfig.VitalInfo = BeaconConfig.VitalInfos.SendOnlyHiddenInSEND;
                }
                else if (this.radioButtonVitalDataOff.Checked)
                {
                    beaconConfig.VitalInfo = BeaconConfig.VitalInfos.Off;
                }
                num |= 0x100;
                beaconConfig.ShowMenuVitalInfo = this.checkBoxVitalDataAdjustable.Checked;
                // Like analog mode, the vital data group writes both its show flags together.
                beaconConfig.ShowMenuVitalInfoExtended = this.checkBoxVitalDataExtendedAdjustable.Checked;
            }
            if (this.checkBoxVitalSensorTestSetOnProgramming.Checked || allSettings)
            {
                num |= 0x4000;
                beaconConfig.ShowMenuVitalSensorTest = this.checkBoxVitalSensorTestAdjustable.Checked;
            }
            if (this.checkBoxGroupTestModeSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonGroupTestModeTour.Checked)
                {
                    beaconConfig.GroupTestMode = BeaconConfig.GroupTestModes.Tour;
                }
                else if (this.radioButtonGroupTestModeSnowMobile.Checked)
                {
                    beaconConfig.GroupTestMode = BeaconConfig.GroupTestModes.Snowmobile;
                }
                num |= 0x200;
                beaconConfig.ShowMenuGroupTestMode = this.checkBoxGroupTestModeAdjustable.Checked;
            }
            if (this.checkBoxGroupTestTypeSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonGroupTestTypeDigital3D.Checked)
                {
                    beaconConfig.GroupTestType = BeaconConfig.GroupTestTypes.Digital3D;
                }
                else if (this.radioButtonGroupTestTypeAnalog1D.Checked)
                {
                    beaconConfig.GroupTestType = BeaconConfig.GroupTestTypes.Analog1D;
                }
                else if (this.radioButtonGroupTestTypeAuto.Checked)
                {
                    beaconConfig.GroupTestType = BeaconConfig.GroupTestTypes.Auto;
                }
                num |= 0x400;
                beaconConfig.ShowMenuGroupTestType = this.checkBoxGroupTestTypeAdjustable.Checked;
            }
            if (this.checkBoxWLinkSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonWLinkRegionA.Checked)
                {
                    beaconConfig.WLinkMode = BeaconConfig.WLinkModes.RegionEu;
                }
                else if (this.radioButtonWLinkRegionB.Checked)
                {
                    beaconConfig.WLinkMode = BeaconConfig.WLinkModes.RegionUs;
                }
                else if (this.radioButtonWLinkOff.Checked)
                {
                    beaconConfig.WLinkMode = BeaconConfig.WLinkModes.Off;
                }
                num |= 0x800;
                beaconConfig.ShowMenuWLink = this.checkBoxWLinkAdjustable.Checked;
            }
            if (this.checkBoxSilentModeSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonSilentModeOff.Checked)
                {
                    beaconConfig.SilentMode = BeaconConfig.Switchs.Off;
                }
                else if (this.radioButtonSilentModeOn.Checked)
                {
                    beaconConfig.SilentMode = BeaconConfig.Switchs.On;
                }
                // Silent and dark mode write only their value, since neither has a show-menu flag.
                num |= 0x80000;
            }
            if (this.checkBoxDarkModeSetOnProgramming.Checked || allSettings)
            {
                if (this.radioButtonDarkModeOff.Checked)
                {
                    beaconConfig.DarkMode = BeaconConfig.Switchs.Off;
                }
                else if (this.radioButtonDarkModeOn.Checked)
                {
                    beaconConfig.DarkMode = BeaconConfig.Switchs.On;
                }
                num |= 0x100000;
            }
            if (this.checkBoxCompassCalibrationSetOnProgramming.Checked || allSettings)
            {
                num |= 0x8000;
                beaconConfig.ShowMenuCompassCalibration = this.checkBoxCompassCalibrationAdjustable.Checked;
            }
            if (this.checkBoxDeviceResetSetOnProgramming.Checked || allSettings)
            {
                num |= 0x1000;
                beaconConfig.ShowMenuDeviceReset = this.checkBoxDeviceResetAdjustable.Checked;
            }
            return num;
        }

        /// <summary>
        /// Writes the marked settings to every beacon in turn. Each beacon's own Configuration
        /// object is edited in place, so unmarked settings keep that beacon's values and beacons
        /// that differed in them still differ. The mask depends only on the controls, so it comes
        /// out the same for every beacon.
        /// </summary>
        private void ProgramBeacons()
        {
            foreach (Beacon beacon in this.beaconList)
            {
                // Holds the mask of marked settings only, since allSettings is false in the call
                // below.
                uint allSettingsMask = 0;
                // A beacon with no configuration is not written; its entry in the active list,
                // found by MAC address, is marked as a failed configuration write instead.
                if (beacon.Configuration != null)
                {
                    allSettingsMask = this.ApplyControlData2Configuration(beacon.Configuration, false);
                    this.meltafenControl.WriteBeaconConfiguration(beacon, beacon.Configuration, allSettingsMask);
                }
                else
                {
                    this.meltafenControl.ActiveBeaconList.Search(beacon.MacAddr).LastActivity = Beacon.LastActivities.WriteConfigurationFailed;
                }
            }
            // Clearing the markers afterwards means a second Program writes only what changed
            // since, and no pending changes remain on the form.
            this.checkBoxGroupTestSetOnProgramming.Checked = false;
            this.checkBoxProfileSetOnProgramming.Checked = false;
            this.checkBoxLanguageSetOnProgramming.Checked = false;
            this.checkBoxAnalogModeSetOnProgramming.Checked = false;
            this.checkBoxAnalogToneSetOnProgramming.Checked = false;
            this.checkBoxSearchModeSetOnProgramming.Checked = false;
            this.checkBoxAudioPinPointingSetOnProgramming.Checked = false;
            this.checkBoxPinPointViewSetOnProgramming.Checked = false;
            this.checkBoxAutoRevert2TransmitSetOnProgramming.Checked = false;
            this.checkBoxNoAutoRevertInMotionSetOnProgramming.Checked = false;
            this.checkBoxVitalDataSetOnProgramming.Checked = false;
            this.checkBoxVitalSensorTestSetOnProgramming.Checked = false;
            this.checkBoxGroupTestModeSetOnProgramming.Checked = false;
            this.checkBoxGroupTestTypeSetOnProgramming.Checked = false;
            this.checkBoxWLinkSetOnProgramming.Checked = false;
            this.checkBoxSilentModeSetOnProgramming.Checked = false;
            this.checkBoxDarkModeSetOnProgramming.Checked = false;
            this.checkBoxCompassCalibrationSetOnProgramming.Checked = false;
            this.checkBoxServiceSetOnProgramming.Checked = false;
            this.checkBoxDeviceResetSetOnProgramming.Checked = false;
        }

        /// <summary>
        /// Any change to the group test Adjustable box marks group test for programming; every
        /// Adjustable handler below follows this pattern for its own setting.
        /// </summary>
        private void checkBoxGroupTestAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxGroupTestSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// When the marker changes while the Adjustable box is Indeterminate, it becomes Checked,
        /// so the user sees the definite value that will be written; Checked already reads true for
        /// Indeterminate. This runs on unmarking as well, and every SetOnProgramming handler below
        /// repeats it for its own box.
        /// </summary>
        private void checkBoxGroupTestSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxGroupTestAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxGroupTestAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Toggling the profile Adjustable box marks the profile, which writes both the profile and
        /// its show flag.
        /// </summary>
        private void checkBoxProfileAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxProfileSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed profile show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxProfileSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxProfileAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxProfileAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Toggling the contrast Adjustable box marks contrast; it is the only input of that row.
        /// </summary>
        private void checkBoxContrastAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxContrastSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed contrast show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxContrastSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxContrastAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxContrastAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Selecting a language, or a fill after handlers are attached changing the selection,
        /// marks the language.
        /// </summary>
        private void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.checkBoxLanguageSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the language Adjustable box marks language, which also rewrites the language
        /// from the combo box.
        /// </summary>
        private void checkBoxLanguageAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxLanguageSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed language show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxLanguageSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxLanguageAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxLanguageAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Validates and reformats the owner text after each edit, rolling back to
        /// textBoxOwnerTextBackup on any failure. Order: character check, newline insertion after
        /// an Enter, wrapping, caret repair, then line-count and character-count checks; only text
        /// passing them all becomes the new backup and marks the owner for programming.
        /// </summary>
        private void textBoxOwner_TextChanged(object sender, EventArgs e)
        {
            int selectionStart;
            int num2;
            // Edits made by this method while suspendChecks is true end here, so wrapping does not
            // start another round of checks.
            if (!this.suspendChecks)
            {
                // Caret position before any rewrite; the later caret math and every rollback are
                // relative to it.
                selectionStart = this.textBoxOwner.SelectionStart;
                // Newlines are removed before the per-character check, so line breaks are not
                // tested as characters.
                string str = BeaconFont.Instance().ReplaceApplicationNewlines(this.textBoxOwner.Text, "");
                for (int i = 0; i < str.Length; i++)
                {
                    ushort character = str[i];
                    if (!BeaconFont.Instance().IsCharacterValid(character))
                    {
                        // Restoring the backup re-enters this handler while suspendChecks is still
                        // false, so the restored text goes through the same checks.
                        this.textBoxOwner.Text = this.textBoxOwnerTextBackup;
                        // Moves the caret one place back, clamped at 0: a caret at 5 lands on 4,
                        // and a caret at 1 or 0 lands on 0.
                        this.textBoxOwner.SelectionStart = ((selectionStart - 1) > 0) ? (selectionStart - 1) : 0;
                        return;
                    }
                }
                // Checks stay suspended for the two Text assignments that follow.
                this.suspendChecks = true;
                num2 = 0;
                if (this.lastInputWasEnter)
                {
                    this.lastInputWasEnter = false;
                    // The newline goes in at the saved caret minus 2, and num2 starts at 1 to
                    // record a one-place caret shift that WrapOwnerText may adjust further.
                    this.textBoxOwner.Text = BeaconFont.Instance().InsertNewline(this.textBoxOwner.Text, selectionStart - 2);
                    num2 = 1;
                }
                // WrapOwnerText receives the live caret and updates num2 by reference with the
                // caret shift its wrapping causes.
                this.textBoxOwner.Text = BeaconFont.Instance().WrapOwnerText(this.textBoxOwner.Text, this.textBoxOwner.SelectionStart, ref num2);
                // Setting SelectionStart throws for a negative value; any exception is swallowed
                // so the checks below still run.
                try
                {
                    // Text not shorter than the backup moves the caret by num2, e.g. caret 10 with
                    // num2 1 gives 11; shorter text restores the saved caret unchanged.
                    if (this.textBoxOwner.Text.Length >= this.textBoxOwnerTextBackup.Length)
                    {
                        this.textBoxOwner.SelectionStart = selectionStart + num2;
                    }
                    else
                    {
                        this.textBoxOwner.SelectionStart = selectionStart;
                    }
                }
                catch
                {
                }
                // Checks are enabled again before the rollbacks below, so each rollback re-enters
                // the handler as at the character check.
                this.suspendChecks = false;
                // Second argument false checks the text as it stands; KeyPress calls the same
                // check with true before accepting an Enter.
                if (!BeaconFont.Instance().IsNumberOfLinesValid(this.textBoxOwner.Text, false))
                {
                    this.textBoxOwner.Text = this.textBoxOwnerTextBackup;
                    this.textBoxOwner.SelectionStart = ((selectionStart - 1) > 0) ? (selectionStart - 1) : 0;
                }
                else
                {
                    // Only text passing this last check is stored as the backup and marks the
                    // owner for programming.
                    if (BeaconFont.Instance().IsOwnerNumberOfCharactersValid(this.textBoxOwner.Text))
                    {
                        this.textBoxOwnerTextBackup = this.textBoxOwner.Text;
                        this.checkBoxOwnerSetOnProgramming.Checked = true;
                    }
                    else
                    {
                        this.textBoxOwner.Text = this.textBoxOwnerTextBackup;
                        this.textBoxOwner.SelectionStart = ((selectionStart - 1) > 0) ? (selectionStart - 1) : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Screens only the carriage return raised by Enter; every other key passes through to
        /// TextChanged unchecked here.
        /// </summary>
        private void textBoxOwner_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // If the line check passes, the Enter goes through and is flagged for TextChanged;
                // otherwise Handled suppresses the key, so no line is added.
                if (BeaconFont.Instance().IsNumberOfLinesValid(this.textBoxOwner.Text, true))
                {
                    this.lastInputWasEnter = true;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Toggling the owner Adjustable box marks the owner, which also rewrites the owner text.
        /// </summary>
        private void checkBoxOwnerAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxOwnerSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed owner show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxOwnerSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxOwnerAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxOwnerAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Marks analog mode and recomputes the Extended box, because Off and Only force it; this
        /// runs once for the radio losing its check and once for the one gaining it.
        /// </summary>
        private void radioButtonAnalogMode_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAnalogModeSetOnProgramming.Checked = true;
            this.UpdateAnalogMode();
        }

        /// <summary>
        /// Shared by the analog Adjustable and Extended boxes, so either marks the analog group.
        /// </summary>
        private void checkBoxAnalogModeAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAnalogModeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Unlike the main Adjustable box, an Indeterminate Extended box resolves to Unchecked, so
        /// a mixed extended flag is written as false.
        /// </summary>
        private void checkBoxAnalogModeSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxAnalogModeAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxAnalogModeAdjustable.CheckState = CheckState.Checked;
            }
            if (this.checkBoxAnalogModeExtendedAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxAnalogModeExtendedAdjustable.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Off and Only force the Extended box to the licence's show/hide flag and lock it; Auto
        /// and Manual leave it to the user when that licence allows. Example: with the flag false,
        /// choosing Off unchecks and disables the box, and that change marks the analog group
        /// through the shared handler once handlers are attached.
        /// </summary>
        private void UpdateAnalogMode()
        {
            if (this.radioButtonAnalogModeOff.Checked || this.radioButtonAnalogModeOnly.Checked)
            {
                this.checkBoxAnalogModeExtendedAdjustable.Checked = this.meltafenControl.ActiveDongle.LicenceCheckAnalogModeExtendedShowHide;
                this.checkBoxAnalogModeExtendedAdjustable.Enabled = false;
            }
            else
            {
                this.checkBoxAnalogModeExtendedAdjustable.Enabled = this.meltafenControl.ActiveDongle.LicenceCheckAnalogModeExtendedShowHide;
            }
        }

        /// <summary>
        /// Shared by the Standard and Reduced radios; either change marks search mode.
        /// </summary>
        private void radioButtonSearchMode_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxSearchModeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the search mode Adjustable box marks search mode for programming.
        /// </summary>
        private void checkBoxSearchModeAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxSearchModeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed search mode show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxSearchModeSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxSearchModeAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxSearchModeAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the three tone radios; any change marks the tone group.
        /// </summary>
        private void radioButtonTone_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAnalogToneSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the tone Adjustable box marks the tone group for programming.
        /// </summary>
        private void checkBoxAnalogToneAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAnalogToneSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed tone show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxAnalogToneSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxAnalogToneAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxAnalogToneAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the On and Off audio pinpointing radios.
        /// </summary>
        private void radioButtonAudioPinPointing_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAudioPinPointingSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the audio pinpointing Adjustable box marks that setting.
        /// </summary>
        private void checkBoxAudioPinPointingAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAudioPinPointingSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed audio pinpointing show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxAudioPinPointingSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxAudioPinPointingAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxAudioPinPointingAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the four pinpoint view radios.
        /// </summary>
        private void radioButtonPinPointView_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxPinPointViewSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the pinpoint view Adjustable box marks that setting.
        /// </summary>
        private void checkBoxPinPointViewAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxPinPointViewSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed pinpoint view show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxPinPointViewSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxPinPointViewAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxPinPointViewAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the Off, Min and Max revert radios.
        /// </summary>
        private void radioButtonAutoRevert2Transmit_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAutoRevert2TransmitSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the revert Adjustable box marks the revert setting.
        /// </summary>
        private void checkBoxAutoRevert2TransmitAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxAutoRevert2TransmitSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed revert show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxAutoRevert2TransmitSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxAutoRevert2TransmitAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxAutoRevert2TransmitAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the On and Off radios of the in-motion setting.
        /// </summary>
        private void radioButtonNoAutoRevertInMotion_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxNoAutoRevertInMotionSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the in-motion Adjustable box marks that setting.
        /// </summary>
        private void checkBoxNoAutoRevertInMotionAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxNoAutoRevertInMotionSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed in-motion show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxNoAutoRevertInMotionSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxNoAutoRevertInMotionAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxNoAutoRevertInMotionAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the Tour and Snowmobile radios.
        /// </summary>
        private void radioButtonGroupTestMode_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxGroupTestModeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the group test mode Adjustable box marks that setting.
        /// </summary>
        private void checkBoxGroupTestModeAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxGroupTestModeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed group test mode show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxGroupTestModeSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxGroupTestModeAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxGroupTestModeAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the three group test type radios.
        /// </summary>
        private void radioButtonGroupTestType_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxGroupTestTypeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Toggling the group test type Adjustable box marks that setting.
        /// </summary>
        private void checkBoxGroupTestTypeAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxGroupTestTypeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed group test type show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxGroupTestTypeSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxGroupTestTypeAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxGroupTestTypeAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Marks vital data and recomputes the Extended box, since the two send-only values force
        /// it.
        /// </summary>
        private void radioButtonVitalData_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxVitalDataSetOnProgramming.Checked = true;
            this.UpdateVitalData();
        }

        /// <summary>
        /// Toggling the vital data Adjustable box marks the vital data group.
        /// </summary>
        private void checkBoxVitalDataAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxVitalDataSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// The Extended box belongs to the same group, so it marks vital data too.
        /// </summary>
        private void checkBoxVitalDataExtendedAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxVitalDataSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// The main show flag resolves to Checked, while a mixed Extended flag resolves to
        /// Unchecked and is written as false.
        /// </summary>
        private void checkBoxVitalDataSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxVitalDataAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxVitalDataAdjustable.CheckState = CheckState.Checked;
            }
            if (this.checkBoxVitalDataExtendedAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxVitalDataExtendedAdjustable.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// The two send-only values force the Extended box to the licence's show/hide flag and lock
        /// it; On and Off leave it to the user when that licence allows, mirroring
        /// UpdateAnalogMode.
        /// </summary>
        private void UpdateVitalData()
        {
            if (this.radioButtonVitalDataSendOnly.Checked || this.radioButtonVitalDataSendOnlyHiddenInSEND.Checked)
            {
                this.checkBoxVitalDataExtendedAdjustable.Checked = this.meltafenControl.ActiveDongle.LicenceCheckVitalDataExtendedShowHide;
                this.checkBoxVitalDataExtendedAdjustable.Enabled = false;
            }
            else
            {
                this.checkBoxVitalDataExtendedAdjustable.Enabled = this.meltafenControl.ActiveDongle.LicenceCheckVitalDataExtendedShowHide;
            }
        }

        private void checkBoxVitalSensorTestAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxVitalSensorTestSetOnProgramming.Checked = true;
        }

        private void checkBoxVitalSensorTestSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxVitalSensorTestAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxVitalSensorTestAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Shared by the three WLink radios; the mirror handlers wired in InitializeComponent run
        /// alongside this one.
        /// </summary>
        private void radioButtonWLink_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxWLinkSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Marks WLink and ties the Off radio, and under a US dongle region also region A, to the
        /// Adjustable box. Unchecking disables Off and moves a selected Off to the dongle's region,
        /// B for US and A otherwise. Example: US dongle with region A selected, box unchecked, ends
        /// with region B selected and A disabled.
        /// </summary>
        private void checkBoxWLinkAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxWLinkSetOnProgramming.Checked = true;
            if (this.checkBoxWLinkAdjustable.Checked)
            {
                this.radioButtonWLinkOff.Enabled = true;
            }
            else
            {
                this.radioButtonWLinkOff.Enabled = false;
                if (this.radioButtonWLinkOff.Checked)
                {
                    if (Setup.Configuration.WLinkRegionDongle == DongleConfig.WlinkMacs.RegionUs)
                    {
                        this.radioButtonWLinkRegionB.Checked = true;
                    }
                    else
                    {
                        this.radioButtonWLinkRegionA.Checked = true;
                    }
                }
            }
            // Under a US dongle region, region A follows the Adjustable box too, which can enable
            // A again after the constructor disabled it for a Usa beacon.
            if (Setup.Configuration.WLinkRegionDongle == DongleConfig.WlinkMacs.RegionUs)
            {
                if (this.checkBoxWLinkAdjustable.Checked)
                {
                    this.radioButtonWLinkRegionA.Enabled = true;
                }
                else
                {
                    this.radioButtonWLinkRegionA.Enabled = false;
                    if (this.radioButtonWLinkRegionA.Checked)
                    {
                        this.radioButtonWLinkRegionB.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a mixed WLink show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxWLinkSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxWLinkAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxWLinkAdjustable.CheckState = CheckState.Checked;
            }
        }

        private void radioButtonSilentMode_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxSilentModeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Empty because silent mode has no Adjustable box to resolve.
        /// </summary>
        private void checkBoxSilentModeSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void radioButtonDarkMode_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxDarkModeSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Empty for the same reason as silent mode.
        /// </summary>
        private void checkBoxDarkModeSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggling the compass calibration Adjustable box marks that setting.
        /// </summary>
        private void checkBoxCompassCalibrationAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxCompassCalibrationSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed compass calibration show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxCompassCalibrationSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxCompassCalibrationAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxCompassCalibrationAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Toggling the service Adjustable box marks that setting.
        /// </summary>
        private void checkBoxServiceAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxServiceSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed service show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxServiceSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxServiceAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxServiceAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Toggling the device reset Adjustable box marks that setting.
        /// </summary>
        private void checkBoxDeviceResetAdjustable_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxDeviceResetSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Resolves a mixed device reset show flag to Checked once the marker changes.
        /// </summary>
        private void checkBoxDeviceResetSetOnProgramming_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxDeviceResetAdjustable.CheckState == CheckState.Indeterminate)
            {
                this.checkBoxDeviceResetAdjustable.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// buttonProgram carries DialogResult.OK, so after this returns the form closes and
        /// ConfigForm_Closing skips its prompt.
        /// </summary>
        private void buttonProgram_Click(object sender, EventArgs e)
        {
            this.ProgramBeacons();
        }

        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog {
                InitialDirectory = Setup.ConfigurationFolderPath
            };
            dialog.DefaultExt = "bmc";
            // Filter entries alternate display text and pattern, separated by |; the first pair is
            // the default filter.
            dialog.Filter = MultiLang.ml.ml_string(0xa4, "Barryvox manual configuration") + " (*.bmc)|*.bmc|" + MultiLang.ml.ml_string(0x313, "All files") + " (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Loads into a fresh Beacon and BeaconConfig, so a failed read leaves the form's
                // controls untouched.
                Beacon beacon = new Beacon();
                beacon.Configuration = new BeaconConfig();
                string failedParameters;
                // ReadFromBmcFile receives the active dongle and reports the failing setting names
                // through failedParameters.
                if (beacon.Configuration.ReadFromBmcFile(dialog.FileName, this.meltafenControl.ActiveDongle, out failedParameters))
                {
                    // allSettings true bypasses the Identical checks; since handlers are attached,
                    // each control whose value changes marks its own setting.
                    this.ApplyConfiguration2Controls(beacon.Configuration, true);
                    // A Default language or profile may leave the controls as they were, e.g. a
                    // combo already at -1 or Advanced already checked, so no handler fires; these
                    // lines mark them explicitly.
                    if (beacon.Configuration.Language == BeaconConfig.Languages.Default)
                    {
                        this.checkBoxLanguageSetOnProgramming.Checked = true;
                    }
                    if (beacon.Configuration.Profile == BeaconConfig.Profiles.Default)
                    {
                        this.checkBoxProfileSetOnProgramming.Checked = true;
                    }
                }
                else
                {
                    // The message joins the localized text with the failed setting names in
                    // parentheses.
                    MessageBox.Show(MultiLang.ml.ml_string(0x31b, "The settings could not be loaded.") + " (" + MultiLang.ml.ml_string(0x17b, "Setting") + ": " + failedParameters + ")", MultiLang.ml.ml_string(0x80, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            // Proposes DeviceConfig.bmc in the configuration folder; the user may change both.
            SaveFileDialog dialog = new SaveFileDialog
            {
                InitialDirectory = Setup.ConfigurationFolderPath,
                FileName = "DeviceConfig.bmc",
                DefaultExt = ".bmc",
                Filter = MultiLang.ml.ml_string(0xa5, "Barryvox manual configuration") + " (*.bmc)|*.bmc|" + MultiLang.ml.ml_string(0x313, "All files") + " (*.*)|*.*"
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Builds a fresh BeaconConfig from every control and writes it with the full mask,
                // whatever is marked; the markers are left as they are.
                BeaconConfig config = new BeaconConfig();
                config.WriteToBmcFile(dialog.FileName, this.ApplyControlData2Configuration(config, true));
            }
        }

        private void toolStripButtonPrint_Click(object sender, EventArgs e)
        {
            // Disposes the previous browser first, so at most one print page exists at a time.
            if (this.configurationDocument != null)
            {
                this.configurationDocument.Dispose();
            }
            this.configurationDocument = new WebBrowser();
            // Stored in a field so the completion handler can remove this exact delegate.
            this.webBrowserDocumentCompletedEventHandler = new WebBrowserDocumentCompletedEventHandler(this.configurationDocument_DocumentCompleted);
            this.configurationDocument.DocumentCompleted += this.webBrowserDocumentCompletedEventHandler;
            BeaconConfig beaconConfig = new BeaconConfig();
            // Assigning DocumentText loads the page asynchronously, so the print dialog opens from
            // DocumentCompleted, not here; the page comes from a fresh BeaconConfig filled with
            // every setting.
            this.configurationDocument.DocumentText = beaconConfig.GeneratePrintPage(this.ApplyControlData2Configuration(beaconConfig, true));
        }

        private void configurationDocument_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Receives the form title, which now lists the beacon IDs; ConfigForm_FormClosing
            // restores these settings when a browser was created.
            PrintHelper.SaveAndPrepareExplorerSettings(this.Text);
            // Unsubscribing before the dialog keeps a later document load in the same browser from
            // opening a second dialog.
            this.configurationDocument.DocumentCompleted -= this.webBrowserDocumentCompletedEventHandler;
            this.configurationDocument.ShowPrintDialog();
        }

        /// <summary>
        /// With LanguageIso639_3 set to "deu", this opens ./help/MeltafenTestKonfigHelp_deu.chm.
        /// </summary>
        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, "./help/MeltafenTestKonfigHelp_xxx.chm".Replace("xxx", Setup.Configuration.LanguageIso639_3));
        }

        /// <summary>
        /// Shows the prompt when it finds a checked CheckBox whose name ends in SetOnProgramming.
        /// The search covers every control on the form, however deep it is nested.
        /// </summary>
        private void ConfigForm_Closing(object sender, CancelEventArgs e)
        {
            // Program closes the form with OK: its settings are written, not dropped.
            if (this.DialogResult == DialogResult.OK)
            {
                return;
            }
            // e.Cancel is set before asking, so the form closes only on an explicit Yes; any other
            // answer keeps it open with the marked settings.
            if (HasCheckedSetOnProgramming(this))
            {
                e.Cancel = true;
                if (MessageBox.Show(MultiLang.ml.ml_string(0xa6, "Do you really want to cancel the modified settings?"), MultiLang.ml.ml_string(0xa7, "The settings have been modified"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    e.Cancel = false;
                }
            }
        }

        private static bool HasCheckedSetOnProgramming(Control control)
        {
            // Matching is by control Name, so a SetOnProgramming box must keep this suffix in the
            // Name set by InitializeComponent to count here.
            if ((control is CheckBox) && control.Name.EndsWith("SetOnProgramming") && ((CheckBox)control).Checked)
            {
                return true;
            }
            // Depth-first over the control tree, returning at the first checked marker found.
            foreach (Control child in control.Controls)
            {
                if (HasCheckedSetOnProgramming(child))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases the designer container when disposing; the print browser is disposed separately
        /// in ConfigForm_FormClosing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer code creating and laying out every control. It also wires the toolbar clicks,
        /// the Program click, the three WLink mirror handlers and the Closing and FormClosing
        /// handlers, so these are live during the constructor's fill. It gives buttonProgram
        /// DialogResult.OK and makes buttonCancel the CancelButton, and the control Names set here
        /// are what HasCheckedSetOnProgramming matches on.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigForm));
            this.radioButtonVitalDataSendOnlyHiddenInSEND = new RadioButton();
            this.radioButtonProfileBasic = new RadioButton();
            this.panelConfiguration = new Panel();
            this.groupBoxMainMenu = new GroupBox();
            this.panelContrast = new Panel();
            this.checkBoxContrastSetOnProgramming = new CheckBox();
            this.checkBoxContrastAdjustable = new CheckBox();
            this.panel2 = new Panel();
            this.labelProfileDescription = new Label();
            this.pictureBox1 = new PictureBox();
            this.checkBoxProfileSetOnProgramming = new CheckBox();
            this.radioButtonProfileAdvanced = new RadioButton();
            this.checkBoxProfileAdjustable = new CheckBox();
            this.panel1 = new Panel();
            this.checkBoxGroupTestAdjustable = new CheckBox();
            this.checkBoxGroupTestSetOnProgramming = new CheckBox();
            this.panelLanguage = new Panel();
            this.checkBoxLanguageAdjustable = new CheckBox();
            this.comboBoxLanguage = new ComboBox();
            this.checkBoxLanguageSetOnProgramming = new CheckBox();
            this.panelService = new Panel();
            this.checkBoxServiceSetOnProgramming = new CheckBox();
            this.checkBoxServiceAdjustable = new CheckBox();
            this.panelOwner = new Panel();
            this.checkBoxOwnerSetOnProgramming = new CheckBox();
            this.checkBoxOwnerAdjustable = new CheckBox();
            this.textBoxOwner = new TextBox();
            this.groupBoxSettingsAdvanced = new GroupBox();
            this.panelAnalogTone = new Panel();
            this.checkBoxAnalogToneSetOnProgramming = new CheckBox();
            this.radioButtonToneDirection = new RadioButton();
            this.radioButtonToneDistance = new RadioButton();
            this.radioButtonToneAnalog = new RadioButton();
            this.checkBoxAnalogToneAdjustable = new CheckBox();
            this.checkBoxAudioPinPointingSetOnProgramming = new CheckBox();
            this.panelAnalogMode = new Panel();
            this.checkBoxAnalogModeSetOnProgramming = new CheckBox();
            this.panel8 = new Panel();
            this.checkBoxAnalogModeExtendedAdjustable = new CheckBox();
            this.radioButtonAnalogModeOnly = new RadioButton();
            this.radioButtonAnalogModeOff = new RadioButton();
            this.radioButtonAnalogModeManual = new RadioButton();
            this.radioButtonAnalogModeAuto = new RadioButton();
            this.checkBoxAnalogModeAdjustable = new CheckBox();
            this.panelAudioPinPointing = new Panel();
            this.radioButtonAudioPinPointingOff = new RadioButton();
            this.radioButtonAudioPinPointingOn = new RadioButton();
            this.checkBoxAudioPinPointingAdjustable = new CheckBox();
            this.panelSearchMode = new Panel();
            this.checkBoxSearchModeSetOnProgramming = new CheckBox();
            this.radioButtonSearchModeReduced = new RadioButton();
            this.checkBoxSearchModeAdjustable = new CheckBox();
            this.radioButtonSearchModeStandard = new RadioButton();
            this.groupBoxSettingsBasic = new GroupBox();
            this.panel23 = new Panel();
            this.checkBox33 = new CheckBox();
            this.radioButton22 = new RadioButton();
            this.radioButton23 = new RadioButton();
            this.radioButton34 = new RadioButton();
            this.checkBox34 = new CheckBox();
            this.panel3 = new Panel();
            this.checkBox2 = new CheckBox();
            this.panel4 = new Panel();
            this.checkBox3 = new CheckBox();
            this.radioButton1 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.radioButton3 = new RadioButton();
            this.radioButton4 = new RadioButton();
            this.checkBox4 = new CheckBox();
            this.panel9 = new Panel();
            this.radioButton9 = new RadioButton();
            this.checkBox1 = new CheckBox();
            this.radioButton10 = new RadioButton();
            this.checkBox9 = new CheckBox();
            this.panel10 = new Panel();
            this.checkBox10 = new CheckBox();
            this.radioButton11 = new RadioButton();
            this.checkBox11 = new CheckBox();
            this.radioButton12 = new RadioButton();
            this.groupBoxSettingsBasicCond = new GroupBox();
            this.panel11 = new Panel();
            this.checkBox12 = new CheckBox();
            this.radioButton13 = new RadioButton();
            this.radioButton14 = new RadioButton();
            this.checkBox13 = new CheckBox();
            this.radioButton15 = new RadioButton();
            this.panel12 = new Panel();
            this.checkBox14 = new CheckBox();
            this.checkBox15 = new CheckBox();
            this.panel13 = new Panel();
            this.checkBox16 = new CheckBox();
            this.radioButton16 = new RadioButton();
            this.radioButton17 = new RadioButton();
            this.checkBox17 = new CheckBox();
            this.radioButton18 = new RadioButton();
            this.panel7 = new Panel();
            this.radioButton5 = new RadioButton();
            this.radioButton7 = new RadioButton();
            this.checkBox7 = new CheckBox();
            this.checkBox8 = new CheckBox();
            this.radioButton8 = new RadioButton();
            this.radioButton6 = new RadioButton();
            this.panel14 = new Panel();
            this.checkBox18 = new CheckBox();
            this.radioButton19 = new RadioButton();
            this.radioButton20 = new RadioButton();
            this.label1 = new Label();
            this.panel15 = new Panel();
            this.checkBox19 = new CheckBox();
            this.checkBox20 = new CheckBox();
            this.panel16 = new Panel();
            this.checkBox21 = new CheckBox();
            this.checkBox22 = new CheckBox();
            this.panel17 = new Panel();
            this.checkBox23 = new CheckBox();
            this.radioButtonWLinkOffBasic = new RadioButton();
            this.radioButtonWLinkRegionBBasic = new RadioButton();
            this.checkBox24 = new CheckBox();
            this.radioButtonWLinkRegionABasic = new RadioButton();
            this.panel18 = new Panel();
            this.checkBox25 = new CheckBox();
            this.radioButton24 = new RadioButton();
            this.radioButton25 = new RadioButton();
            this.label2 = new Label();
            this.panel19 = new Panel();
            this.panel20 = new Panel();
            this.checkBox26 = new CheckBox();
            this.radioButton26 = new RadioButton();
            this.radioButton27 = new RadioButton();
            this.radioButton28 = new RadioButton();
            this.checkBox27 = new CheckBox();
            this.checkBox28 = new CheckBox();
            this.radioButton29 = new RadioButton();
            this.panel21 = new Panel();
            this.radioButton30 = new RadioButton();
            this.checkBox29 = new CheckBox();
            this.checkBox30 = new CheckBox();
            this.radioButton31 = new RadioButton();
            this.panel22 = new Panel();
            this.radioButton32 = new RadioButton();
            this.checkBox31 = new CheckBox();
            this.checkBox32 = new CheckBox();
            this.radioButton33 = new RadioButton();
            this.groupBoxSettingsAdvancedCond = new GroupBox();
            this.panelAutoRevert2Transmit = new Panel();
            this.checkBoxAutoRevert2TransmitSetOnProgramming = new CheckBox();
            this.radioButtonAutoRevert2TransmitOff = new RadioButton();
            this.radioButtonAutoRevert2TransmitMin = new RadioButton();
            this.checkBoxAutoRevert2TransmitAdjustable = new CheckBox();
            this.radioButtonAutoRevert2TransmitMax = new RadioButton();
            this.panelCompassCalibration = new Panel();
            this.checkBoxCompassCalibrationSetOnProgramming = new CheckBox();
            this.checkBoxCompassCalibrationAdjustable = new CheckBox();
            this.panelGroupTestType = new Panel();
            this.checkBoxGroupTestTypeSetOnProgramming = new CheckBox();
            this.radioButtonGroupTestTypeAnalog1D = new RadioButton();
            this.radioButtonGroupTestTypeAuto = new RadioButton();
            this.checkBoxGroupTestTypeAdjustable = new CheckBox();
            this.radioButtonGroupTestTypeDigital3D = new RadioButton();
            this.panelSilentMode = new Panel();
            this.checkBoxSilentModeSetOnProgramming = new CheckBox();
            this.radioButtonSilentModeOff = new RadioButton();
            this.radioButtonSilentModeOn = new RadioButton();
            this.labelSilentMode = new Label();
            this.panelDeviceReset = new Panel();
            this.checkBoxDeviceResetAdjustable = new CheckBox();
            this.checkBoxDeviceResetSetOnProgramming = new CheckBox();
            this.panelVitalSensorTest = new Panel();
            this.checkBoxVitalSensorTestAdjustable = new CheckBox();
            this.checkBoxVitalSensorTestSetOnProgramming = new CheckBox();
            this.panelWLink = new Panel();
            this.checkBoxWLinkSetOnProgramming = new CheckBox();
            this.radioButtonWLinkOff = new RadioButton();
            this.radioButtonWLinkRegionB = new RadioButton();
            this.checkBoxWLinkAdjustable = new CheckBox();
            this.radioButtonWLinkRegionA = new RadioButton();
            this.panelDarkMode = new Panel();
            this.checkBoxDarkModeSetOnProgramming = new CheckBox();
            this.radioButtonDarkModeOff = new RadioButton();
            this.radioButtonDarkModeOn = new RadioButton();
            this.labelDarkMode = new Label();
            this.panelVitalData = new Panel();
            this.panel5 = new Panel();
            this.checkBoxVitalDataExtendedAdjustable = new CheckBox();
            this.radioButtonVitalDataOff = new RadioButton();
            this.radioButtonVitalDataSendOnly = new RadioButton();
            this.checkBoxVitalDataAdjustable = new CheckBox();
            this.checkBoxVitalDataSetOnProgramming = new CheckBox();
            this.radioButtonVitalDataOn = new RadioButton();
            this.panelGroupTestMode = new Panel();
            this.radioButtonGroupTestModeSnowMobile = new RadioButton();
            this.checkBoxGroupTestModeAdjustable = new CheckBox();
            this.checkBoxGroupTestModeSetOnProgramming = new CheckBox();
            this.radioButtonGroupTestModeTour = new RadioButton();
            this.panelNoAutoRevertInMotion = new Panel();
            this.radioButtonNoAutoRevertInMotionOff = new RadioButton();
            this.checkBoxNoAutoRevertInMotionAdjustable = new CheckBox();
            this.checkBoxNoAutoRevertInMotionSetOnProgramming = new CheckBox();
            this.radioButtonNoAutoRevertInMotionOn = new RadioButton();
            this.panelPinPointView = new Panel();
            this.checkBoxPinPointViewSetOnProgramming = new CheckBox();
            this.radioButtonPinPointViewRunway = new RadioButton();
            this.radioButtonPinPointViewArrow = new RadioButton();
            this.checkBoxPinPointViewAdjustable = new CheckBox();
            this.radioButtonPinPointViewCross = new RadioButton();
            this.radioButtonPinPointViewAssisted = new RadioButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStrip = new ToolStrip();
            this.toolStripButtonOpen = new ToolStripButton();
            this.toolStripButtonSave = new ToolStripButton();
            this.toolStripButtonPrint = new ToolStripButton();
            this.toolStripButtonHelp = new ToolStripButton();
            this.buttonCancel = new Button();
            this.panelButtons = new Panel();
            this.labelDefaultSettingsInfo = new Label();
            this.buttonProgram = new Button();
            this.panelConfiguration.SuspendLayout();
            this.groupBoxMainMenu.SuspendLayout();
            this.panelContrast.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            this.panel1.SuspendLayout();
            this.panelLanguage.SuspendLayout();
            this.panelService.SuspendLayout();
            this.panelOwner.SuspendLayout();
            this.groupBoxSettingsAdvanced.SuspendLayout();
            this.panelAnalogTone.SuspendLayout();
            this.panelAnalogMode.SuspendLayout();
            this.panelAudioPinPointing.SuspendLayout();
            this.panelSearchMode.SuspendLayout();
            this.groupBoxSettingsBasic.SuspendLayout();
            this.panel23.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.groupBoxSettingsBasicCond.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel13.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel15.SuspendLayout();
            this.panel16.SuspendLayout();
            this.panel17.SuspendLayout();
            this.panel18.SuspendLayout();
            this.panel19.SuspendLayout();
            this.panel21.SuspendLayout();
            this.panel22.SuspendLayout();
            this.groupBoxSettingsAdvancedCond.SuspendLayout();
            this.panelAutoRevert2Transmit.SuspendLayout();
            this.panelCompassCalibration.SuspendLayout();
            this.panelGroupTestType.SuspendLayout();
            this.panelSilentMode.SuspendLayout();
            this.panelDeviceReset.SuspendLayout();
            this.panelVitalSensorTest.SuspendLayout();
            this.panelWLink.SuspendLayout();
            this.panelDarkMode.SuspendLayout();
            this.panelVitalData.SuspendLayout();
            this.panelGroupTestMode.SuspendLayout();
            this.panelNoAutoRevertInMotion.SuspendLayout();
            this.panelPinPointView.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.panelButtons.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.radioButtonVitalDataSendOnlyHiddenInSEND, "radioButtonVitalDataSendOnlyHiddenInSEND");
            this.radioButtonVitalDataSendOnlyHiddenInSEND.Name = "radioButtonVitalDataSendOnlyHiddenInSEND";
            resources.ApplyResources(this.radioButtonProfileBasic, "radioButtonProfileBasic");
            this.radioButtonProfileBasic.Name = "radioButtonProfileBasic";
            resources.ApplyResources(this.panelConfiguration, "panelConfiguration");
            this.panelConfiguration.Controls.Add(this.groupBoxMainMenu);
            this.panelConfiguration.Controls.Add(this.groupBoxSettingsAdvanced);
            this.panelConfiguration.Controls.Add(this.groupBoxSettingsBasic);
            this.panelConfiguration.Controls.Add(this.groupBoxSettingsAdvancedCond);
            this.panelConfiguration.Controls.Add(this.groupBoxSettingsBasicCond);
            this.panelConfiguration.Name = "panelConfiguration";
            this.groupBoxMainMenu.BackColor = Color.Transparent;
            this.groupBoxMainMenu.Controls.Add(this.panelContrast);
            this.groupBoxMainMenu.Controls.Add(this.panel2);
            this.groupBoxMainMenu.Controls.Add(this.panel1);
            this.groupBoxMainMenu.Controls.Add(this.panelLanguage);
            this.groupBoxMainMenu.Controls.Add(this.panelService);
            this.groupBoxMainMenu.Controls.Add(this.panelOwner);
            resources.ApplyResources(this.groupBoxMainMenu, "groupBoxMainMenu");
            this.groupBoxMainMenu.Name = "groupBoxMainMenu";
            this.groupBoxMainMenu.TabStop = false;
            this.panelContrast.BackColor = Color.Gainsboro;
            this.panelContrast.Controls.Add(this.checkBoxContrastSetOnProgramming);
            this.panelContrast.Controls.Add(this.checkBoxContrastAdjustable);
            resources.ApplyResources(this.panelContrast, "panelContrast");
            this.panelContrast.Name = "panelContrast";
            resources.ApplyResources(this.checkBoxContrastSetOnProgramming, "checkBoxContrastSetOnProgramming");
            this.checkBoxContrastSetOnProgramming.Name = "checkBoxContrastSetOnProgramming";
            resources.ApplyResources(this.checkBoxContrastAdjustable, "checkBoxContrastAdjustable");
            this.checkBoxContrastAdjustable.Name = "checkBoxContrastAdjustable";
            this.panel2.BackColor = Color.Gainsboro;
            this.panel2.Controls.Add(this.labelProfileDescription);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Controls.Add(this.checkBoxProfileSetOnProgramming);
            this.panel2.Controls.Add(this.radioButtonProfileAdvanced);
            this.panel2.Controls.Add(this.radioButtonProfileBasic);
            this.panel2.Controls.Add(this.checkBoxProfileAdjustable);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            resources.ApplyResources(this.labelProfileDescription, "labelProfileDescription");
            this.labelProfileDescription.Name = "labelProfileDescription";
            this.pictureBox1.Image = Resources.info_icon;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.checkBoxProfileSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxProfileSetOnProgramming, "checkBoxProfileSetOnProgramming");
            this.checkBoxProfileSetOnProgramming.Name = "checkBoxProfileSetOnProgramming";
            this.checkBoxProfileSetOnProgramming.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.radioButtonProfileAdvanced, "radioButtonProfileAdvanced");
            this.radioButtonProfileAdvanced.Name = "radioButtonProfileAdvanced";
            resources.ApplyResources(this.checkBoxProfileAdjustable, "checkBoxProfileAdjustable");
            this.checkBoxProfileAdjustable.Name = "checkBoxProfileAdjustable";
            this.panel1.BackColor = Color.Gainsboro;
            this.panel1.Controls.Add(this.checkBoxGroupTestAdjustable);
            this.panel1.Controls.Add(this.checkBoxGroupTestSetOnProgramming);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            resources.ApplyResources(this.checkBoxGroupTestAdjustable, "checkBoxGroupTestAdjustable");
            this.checkBoxGroupTestAdjustable.Name = "checkBoxGroupTestAdjustable";
            this.checkBoxGroupTestSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxGroupTestSetOnProgramming, "checkBoxGroupTestSetOnProgramming");
            this.checkBoxGroupTestSetOnProgramming.Name = "checkBoxGroupTestSetOnProgramming";
            this.checkBoxGroupTestSetOnProgramming.UseVisualStyleBackColor = false;
            this.panelLanguage.BackColor = Color.Gainsboro;
            this.panelLanguage.Controls.Add(this.checkBoxLanguageAdjustable);
            this.panelLanguage.Controls.Add(this.comboBoxLanguage);
            this.panelLanguage.Controls.Add(this.checkBoxLanguageSetOnProgramming);
            resources.ApplyResources(this.panelLanguage, "panelLanguage");
            this.panelLanguage.Name = "panelLanguage";
            resources.ApplyResources(this.checkBoxLanguageAdjustable, "checkBoxLanguageAdjustable");
            this.checkBoxLanguageAdjustable.Name = "checkBoxLanguageAdjustable";
            this.comboBoxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.checkBoxLanguageSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxLanguageSetOnProgramming, "checkBoxLanguageSetOnProgramming");
            this.checkBoxLanguageSetOnProgramming.Name = "checkBoxLanguageSetOnProgramming";
            this.checkBoxLanguageSetOnProgramming.UseVisualStyleBackColor = false;
            this.panelService.BackColor = Color.Gainsboro;
            this.panelService.Controls.Add(this.checkBoxServiceSetOnProgramming);
            this.panelService.Controls.Add(this.checkBoxServiceAdjustable);
            resources.ApplyResources(this.panelService, "panelService");
            this.panelService.Name = "panelService";
            resources.ApplyResources(this.checkBoxServiceSetOnProgramming, "checkBoxServiceSetOnProgramming");
            this.checkBoxServiceSetOnProgramming.Name = "checkBoxServiceSetOnProgramming";
            resources.ApplyResources(this.checkBoxServiceAdjustable, "checkBoxServiceAdjustable");
            this.checkBoxServiceAdjustable.Name = "checkBoxServiceAdjustable";
            this.panelOwner.BackColor = Color.Gainsboro;
            this.panelOwner.Controls.Add(this.checkBoxOwnerSetOnProgramming);
            this.panelOwner.Controls.Add(this.checkBoxOwnerAdjustable);
            this.panelOwner.Controls.Add(this.textBoxOwner);
            resources.ApplyResources(this.panelOwner, "panelOwner");
            this.panelOwner.Name = "panelOwner";
            resources.ApplyResources(this.checkBoxOwnerSetOnProgramming, "checkBoxOwnerSetOnProgramming");
            this.checkBoxOwnerSetOnProgramming.Name = "checkBoxOwnerSetOnProgramming";
            resources.ApplyResources(this.checkBoxOwnerAdjustable, "checkBoxOwnerAdjustable");
            this.checkBoxOwnerAdjustable.Name = "checkBoxOwnerAdjustable";
            this.textBoxOwner.BackColor = SystemColors.ControlLightLight;
            this.textBoxOwner.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxOwner, "textBoxOwner");
            this.textBoxOwner.Name = "textBoxOwner";
            this.groupBoxSettingsAdvanced.BackColor = Color.Transparent;
            this.groupBoxSettingsAdvanced.Controls.Add(this.panelAnalogTone);
            this.groupBoxSettingsAdvanced.Controls.Add(this.checkBoxAudioPinPointingSetOnProgramming);
            this.groupBoxSettingsAdvanced.Controls.Add(this.panelAnalogMode);
            this.groupBoxSettingsAdvanced.Controls.Add(this.panelAudioPinPointing);
            this.groupBoxSettingsAdvanced.Controls.Add(this.panelSearchMode);
            resources.ApplyResources(this.groupBoxSettingsAdvanced, "groupBoxSettingsAdvanced");
            this.groupBoxSettingsAdvanced.Name = "groupBoxSettingsAdvanced";
            this.groupBoxSettingsAdvanced.TabStop = false;
            this.panelAnalogTone.BackColor = Color.Gainsboro;
            this.panelAnalogTone.Controls.Add(this.checkBoxAnalogToneSetOnProgramming);
            this.panelAnalogTone.Controls.Add(this.radioButtonToneDirection);
            this.panelAnalogTone.Controls.Add(this.radioButtonToneDistance);
            this.panelAnalogTone.Controls.Add(this.radioButtonToneAnalog);
            this.panelAnalogTone.Controls.Add(this.checkBoxAnalogToneAdjustable);
            resources.ApplyResources(this.panelAnalogTone, "panelAnalogTone");
            this.panelAnalogTone.Name = "panelAnalogTone";
            resources.ApplyResources(this.checkBoxAnalogToneSetOnProgramming, "checkBoxAnalogToneSetOnProgramming");
            this.checkBoxAnalogToneSetOnProgramming.Name = "checkBoxAnalogToneSetOnProgramming";
            resources.ApplyResources(this.radioButtonToneDirection, "radioButtonToneDirection");
            this.radioButtonToneDirection.Name = "radioButtonToneDirection";
            resources.ApplyResources(this.radioButtonToneDistance, "radioButtonToneDistance");
            this.radioButtonToneDistance.Name = "radioButtonToneDistance";
            resources.ApplyResources(this.radioButtonToneAnalog, "radioButtonToneAnalog");
            this.radioButtonToneAnalog.Name = "radioButtonToneAnalog";
            resources.ApplyResources(this.checkBoxAnalogToneAdjustable, "checkBoxAnalogToneAdjustable");
            this.checkBoxAnalogToneAdjustable.Name = "checkBoxAnalogToneAdjustable";
            this.checkBoxAudioPinPointingSetOnProgramming.BackColor = Color.Gainsboro;
            resources.ApplyResources(this.checkBoxAudioPinPointingSetOnProgramming, "checkBoxAudioPinPointingSetOnProgramming");
            this.checkBoxAudioPinPointingSetOnProgramming.Name = "checkBoxAudioPinPointingSetOnProgramming";
            this.checkBoxAudioPinPointingSetOnProgramming.UseVisualStyleBackColor = false;
            this.panelAnalogMode.BackColor = Color.Gainsboro;
            this.panelAnalogMode.Controls.Add(this.checkBoxAnalogModeSetOnProgramming);
            this.panelAnalogMode.Controls.Add(this.panel8);
            this.panelAnalogMode.Controls.Add(this.checkBoxAnalogModeExtendedAdjustable);
            this.panelAnalogMode.Controls.Add(this.radioButtonAnalogModeOnly);
            this.panelAnalogMode.Controls.Add(this.radioButtonAnalogModeOff);
            this.panelAnalogMode.Controls.Add(this.radioButtonAnalogModeManual);
            this.panelAnalogMode.Controls.Add(this.radioButtonAnalogModeAuto);
            this.panelAnalogMode.Controls.Add(this.checkBoxAnalogModeAdjustable);
            resources.ApplyResources(this.panelAnalogMode, "panelAnalogMode");
            this.panelAnalogMode.Name = "panelAnalogMode";
            this.checkBoxAnalogModeSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxAnalogModeSetOnProgramming, "checkBoxAnalogModeSetOnProgramming");
            this.checkBoxAnalogModeSetOnProgramming.FlatAppearance.BorderSize = 0;
            this.checkBoxAnalogModeSetOnProgramming.FlatAppearance.MouseDownBackColor = Color.White;
            this.checkBoxAnalogModeSetOnProgramming.Name = "checkBoxAnalogModeSetOnProgramming";
            this.checkBoxAnalogModeSetOnProgramming.UseVisualStyleBackColor = false;
            this.panel8.BackColor = Color.WhiteSmoke;
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            resources.ApplyResources(this.checkBoxAnalogModeExtendedAdjustable, "checkBoxAnalogModeExtendedAdjustable");
            this.checkBoxAnalogModeExtendedAdjustable.Name = "checkBoxAnalogModeExtendedAdjustable";
            resources.ApplyResources(this.radioButtonAnalogModeOnly, "radioButtonAnalogModeOnly");
            this.radioButtonAnalogModeOnly.Name = "radioButtonAnalogModeOnly";
            resources.ApplyResources(this.radioButtonAnalogModeOff, "radioButtonAnalogModeOff");
            this.radioButtonAnalogModeOff.Name = "radioButtonAnalogModeOff";
            resources.ApplyResources(this.radioButtonAnalogModeManual, "radioButtonAnalogModeManual");
            this.radioButtonAnalogModeManual.Name = "radioButtonAnalogModeManual";
            this.radioButtonAnalogModeAuto.BackColor = Color.Gainsboro;
            resources.ApplyResources(this.radioButtonAnalogModeAuto, "radioButtonAnalogModeAuto");
            this.radioButtonAnalogModeAuto.ForeColor = SystemColors.ControlText;
            this.radioButtonAnalogModeAuto.Name = "radioButtonAnalogModeAuto";
            this.radioButtonAnalogModeAuto.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.checkBoxAnalogModeAdjustable, "checkBoxAnalogModeAdjustable");
            this.checkBoxAnalogModeAdjustable.Name = "checkBoxAnalogModeAdjustable";
            this.panelAudioPinPointing.BackColor = Color.Gainsboro;
            this.panelAudioPinPointing.Controls.Add(this.radioButtonAudioPinPointingOff);
            this.panelAudioPinPointing.Controls.Add(this.radioButtonAudioPinPointingOn);
            this.panelAudioPinPointing.Controls.Add(this.checkBoxAudioPinPointingAdjustable);
            resources.ApplyResources(this.panelAudioPinPointing, "panelAudioPinPointing");
            this.panelAudioPinPointing.Name = "panelAudioPinPointing";
            resources.ApplyResources(this.radioButtonAudioPinPointingOff, "radioButtonAudioPinPointingOff");
            this.radioButtonAudioPinPointingOff.Name = "radioButtonAudioPinPointingOff";
            resources.ApplyResources(this.radioButtonAudioPinPointingOn, "radioButtonAudioPinPointingOn");
            this.radioButtonAudioPinPointingOn.Name = "radioButtonAudioPinPointingOn";
            resources.ApplyResources(this.checkBoxAudioPinPointingAdjustable, "checkBoxAudioPinPointingAdjustable");
            this.checkBoxAudioPinPointingAdjustable.Name = "checkBoxAudioPinPointingAdjustable";
            this.panelSearchMode.BackColor = Color.Gainsboro;
            this.panelSearchMode.Controls.Add(this.checkBoxSearchModeSetOnProgramming);
            this.panelSearchMode.Controls.Add(this.radioButtonSearchModeReduced);
            this.panelSearchMode.Controls.Add(this.checkBoxSearchModeAdjustable);
            this.panelSearchMode.Controls.Add(this.radioButtonSearchModeStandard);
            resources.ApplyResources(this.panelSearchMode, "panelSearchMode");
            this.panelSearchMode.Name = "panelSearchMode";
            resources.ApplyResources(this.checkBoxSearchModeSetOnProgramming, "checkBoxSearchModeSetOnProgramming");
            this.checkBoxSearchModeSetOnProgramming.Name = "checkBoxSearchModeSetOnProgramming";
            resources.ApplyResources(this.radioButtonSearchModeReduced, "radioButtonSearchModeReduced");
            this.radioButtonSearchModeReduced.Name = "radioButtonSearchModeReduced";
            resources.ApplyResources(this.checkBoxSearchModeAdjustable, "checkBoxSearchModeAdjustable");
            this.checkBoxSearchModeAdjustable.Name = "checkBoxSearchModeAdjustable";
            resources.ApplyResources(this.radioButtonSearchModeStandard, "radioButtonSearchModeStandard");
            this.radioButtonSearchModeStandard.Name = "radioButtonSearchModeStandard";
            this.groupBoxSettingsBasic.BackColor = Color.Transparent;
            this.groupBoxSettingsBasic.Controls.Add(this.panel23);
            this.groupBoxSettingsBasic.Controls.Add(this.panel3);
            this.groupBoxSettingsBasic.Controls.Add(this.panel9);
            this.groupBoxSettingsBasic.Controls.Add(this.panel10);
            resources.ApplyResources(this.groupBoxSettingsBasic, "groupBoxSettingsBasic");
            this.groupBoxSettingsBasic.Name = "groupBoxSettingsBasic";
            this.groupBoxSettingsBasic.TabStop = false;
            this.panel23.BackColor = Color.Gainsboro;
            this.panel23.Controls.Add(this.checkBox33);
            this.panel23.Controls.Add(this.radioButton22);
            this.panel23.Controls.Add(this.radioButton23);
            this.panel23.Controls.Add(this.radioButton34);
            this.panel23.Controls.Add(this.checkBox34);
            resources.ApplyResources(this.panel23, "panel23");
            this.panel23.Name = "panel23";
            resources.ApplyResources(this.checkBox33, "checkBox33");
            this.checkBox33.Name = "checkBox33";
            this.radioButton22.Checked = true;
            resources.ApplyResources(this.radioButton22, "radioButton22");
            this.radioButton22.Name = "radioButton22";
            this.radioButton22.TabStop = true;
            resources.ApplyResources(this.radioButton23, "radioButton23");
            this.radioButton23.Name = "radioButton23";
            resources.ApplyResources(this.radioButton34, "radioButton34");
            this.radioButton34.Name = "radioButton34";
            resources.ApplyResources(this.checkBox34, "checkBox34");
            this.checkBox34.Name = "checkBox34";
            this.panel3.BackColor = Color.Gainsboro;
            this.panel3.Controls.Add(this.checkBox2);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Controls.Add(this.checkBox3);
            this.panel3.Controls.Add(this.radioButton1);
            this.panel3.Controls.Add(this.radioButton2);
            this.panel3.Controls.Add(this.radioButton3);
            this.panel3.Controls.Add(this.radioButton4);
            this.panel3.Controls.Add(this.checkBox4);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            this.checkBox2.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.FlatAppearance.BorderSize = 0;
            this.checkBox2.FlatAppearance.MouseDownBackColor = Color.White;
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = false;
            this.panel4.BackColor = Color.WhiteSmoke;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            resources.ApplyResources(this.checkBox3, "checkBox3");
            this.checkBox3.Name = "checkBox3";
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Name = "radioButton1";
            this.radioButton2.Checked = true;
            this.radioButton2.Cursor = Cursors.Arrow;
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabStop = true;
            resources.ApplyResources(this.radioButton3, "radioButton3");
            this.radioButton3.Name = "radioButton3";
            this.radioButton4.BackColor = Color.Gainsboro;
            this.radioButton4.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(this.radioButton4, "radioButton4");
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.checkBox4, "checkBox4");
            this.checkBox4.Name = "checkBox4";
            this.panel9.BackColor = Color.Gainsboro;
            this.panel9.Controls.Add(this.radioButton9);
            this.panel9.Controls.Add(this.checkBox1);
            this.panel9.Controls.Add(this.radioButton10);
            this.panel9.Controls.Add(this.checkBox9);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            resources.ApplyResources(this.radioButton9, "radioButton9");
            this.radioButton9.Name = "radioButton9";
            this.checkBox1.BackColor = Color.Gainsboro;
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = false;
            this.radioButton10.Checked = true;
            resources.ApplyResources(this.radioButton10, "radioButton10");
            this.radioButton10.Name = "radioButton10";
            this.radioButton10.TabStop = true;
            resources.ApplyResources(this.checkBox9, "checkBox9");
            this.checkBox9.Name = "checkBox9";
            this.panel10.BackColor = Color.Gainsboro;
            this.panel10.Controls.Add(this.checkBox10);
            this.panel10.Controls.Add(this.radioButton11);
            this.panel10.Controls.Add(this.checkBox11);
            this.panel10.Controls.Add(this.radioButton12);
            resources.ApplyResources(this.panel10, "panel10");
            this.panel10.Name = "panel10";
            resources.ApplyResources(this.checkBox10, "checkBox10");
            this.checkBox10.Name = "checkBox10";
            this.radioButton11.Checked = true;
            resources.ApplyResources(this.radioButton11, "radioButton11");
            this.radioButton11.Name = "radioButton11";
            this.radioButton11.TabStop = true;
            resources.ApplyResources(this.checkBox11, "checkBox11");
            this.checkBox11.Name = "checkBox11";
            resources.ApplyResources(this.radioButton12, "radioButton12");
            this.radioButton12.Name = "radioButton12";
            this.groupBoxSettingsBasicCond.BackColor = Color.Transparent;
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel11);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel12);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel13);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel7);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel14);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel15);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel16);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel17);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel18);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel19);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel21);
            this.groupBoxSettingsBasicCond.Controls.Add(this.panel22);
            resources.ApplyResources(this.groupBoxSettingsBasicCond, "groupBoxSettingsBasicCond");
            this.groupBoxSettingsBasicCond.Name = "groupBoxSettingsBasicCond";
            this.groupBoxSettingsBasicCond.TabStop = false;
            this.panel11.BackColor = Color.Gainsboro;
            this.panel11.Controls.Add(this.checkBox12);
            this.panel11.Controls.Add(this.radioButton13);
            this.panel11.Controls.Add(this.radioButton14);
            this.panel11.Controls.Add(this.checkBox13);
            this.panel11.Controls.Add(this.radioButton15);
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            this.checkBox12.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBox12, "checkBox12");
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.radioButton13, "radioButton13");
            this.radioButton13.Name = "radioButton13";
            this.radioButton14.Checked = true;
            resources.ApplyResources(this.radioButton14, "radioButton14");
            this.radioButton14.Name = "radioButton14";
            this.radioButton14.TabStop = true;
            resources.ApplyResources(this.checkBox13, "checkBox13");
            this.checkBox13.Name = "checkBox13";
            resources.ApplyResources(this.radioButton15, "radioButton15");
            this.radioButton15.Name = "radioButton15";
            this.panel12.BackColor = Color.Gainsboro;
            this.panel12.Controls.Add(this.checkBox14);
            this.panel12.Controls.Add(this.checkBox15);
            resources.ApplyResources(this.panel12, "panel12");
            this.panel12.Name = "panel12";
            resources.ApplyResources(this.checkBox14, "checkBox14");
            this.checkBox14.Name = "checkBox14";
            resources.ApplyResources(this.checkBox15, "checkBox15");
            this.checkBox15.Name = "checkBox15";
            this.panel13.BackColor = Color.Gainsboro;
            this.panel13.Controls.Add(this.checkBox16);
            this.panel13.Controls.Add(this.radioButton16);
            this.panel13.Controls.Add(this.radioButton17);
            this.panel13.Controls.Add(this.checkBox17);
            this.panel13.Controls.Add(this.radioButton18);
            resources.ApplyResources(this.panel13, "panel13");
            this.panel13.Name = "panel13";
            resources.ApplyResources(this.checkBox16, "checkBox16");
            this.checkBox16.Name = "checkBox16";
            resources.ApplyResources(this.radioButton16, "radioButton16");
            this.radioButton16.Name = "radioButton16";
            resources.ApplyResources(this.radioButton17, "radioButton17");
            this.radioButton17.Name = "radioButton17";
            resources.ApplyResources(this.checkBox17, "checkBox17");
            this.checkBox17.Name = "checkBox17";
            this.radioButton18.Checked = true;
            resources.ApplyResources(this.radioButton18, "radioButton18");
            this.radioButton18.Name = "radioButton18";
            this.radioButton18.TabStop = true;
            this.panel7.BackColor = Color.Gainsboro;
            this.panel7.Controls.Add(this.radioButton5);
            this.panel7.Controls.Add(this.radioButton7);
            this.panel7.Controls.Add(this.checkBox7);
            this.panel7.Controls.Add(this.checkBox8);
            this.panel7.Controls.Add(this.radioButton8);
            this.panel7.Controls.Add(this.radioButton6);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            resources.ApplyResources(this.radioButton5, "radioButton5");
            this.radioButton5.Name = "radioButton5";
            resources.ApplyResources(this.radioButton7, "radioButton7");
            this.radioButton7.Name = "radioButton7";
            resources.ApplyResources(this.checkBox7, "checkBox7");
            this.checkBox7.Name = "checkBox7";
            resources.ApplyResources(this.checkBox8, "checkBox8");
            this.checkBox8.Name = "checkBox8";
            resources.ApplyResources(this.radioButton8, "radioButton8");
            this.radioButton8.Name = "radioButton8";
            this.radioButton6.Checked = true;
            resources.ApplyResources(this.radioButton6, "radioButton6");
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.TabStop = true;
            this.panel14.BackColor = Color.Gainsboro;
            this.panel14.Controls.Add(this.checkBox18);
            this.panel14.Controls.Add(this.radioButton19);
            this.panel14.Controls.Add(this.radioButton20);
            this.panel14.Controls.Add(this.label1);
            resources.ApplyResources(this.panel14, "panel14");
            this.panel14.Name = "panel14";
            resources.ApplyResources(this.checkBox18, "checkBox18");
            this.checkBox18.Name = "checkBox18";
            this.radioButton19.Checked = true;
            resources.ApplyResources(this.radioButton19, "radioButton19");
            this.radioButton19.Name = "radioButton19";
            this.radioButton19.TabStop = true;
            resources.ApplyResources(this.radioButton20, "radioButton20");
            this.radioButton20.Name = "radioButton20";
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.panel15.BackColor = Color.Gainsboro;
            this.panel15.Controls.Add(this.checkBox19);
            this.panel15.Controls.Add(this.checkBox20);
            resources.ApplyResources(this.panel15, "panel15");
            this.panel15.Name = "panel15";
            resources.ApplyResources(this.checkBox19, "checkBox19");
            this.checkBox19.Name = "checkBox19";
            resources.ApplyResources(this.checkBox20, "checkBox20");
            this.checkBox20.Name = "checkBox20";
            this.panel16.BackColor = Color.Gainsboro;
            this.panel16.Controls.Add(this.checkBox21);
            this.panel16.Controls.Add(this.checkBox22);
            resources.ApplyResources(this.panel16, "panel16");
            this.panel16.Name = "panel16";
            resources.ApplyResources(this.checkBox21, "checkBox21");
            this.checkBox21.Name = "checkBox21";
            resources.ApplyResources(this.checkBox22, "checkBox22");
            this.checkBox22.Name = "checkBox22";
            this.panel17.BackColor = Color.Gainsboro;
            this.panel17.Controls.Add(this.checkBox23);
            this.panel17.Controls.Add(this.radioButtonWLinkOffBasic);
            this.panel17.Controls.Add(this.radioButtonWLinkRegionBBasic);
            this.panel17.Controls.Add(this.checkBox24);
            this.panel17.Controls.Add(this.radioButtonWLinkRegionABasic);
            resources.ApplyResources(this.panel17, "panel17");
            this.panel17.Name = "panel17";
            resources.ApplyResources(this.checkBox23, "checkBox23");
            this.checkBox23.Name = "checkBox23";
            resources.ApplyResources(this.radioButtonWLinkOffBasic, "radioButtonWLinkOffBasic");
            this.radioButtonWLinkOffBasic.Name = "radioButtonWLinkOffBasic";
            resources.ApplyResources(this.radioButtonWLinkRegionBBasic, "radioButtonWLinkRegionBBasic");
            this.radioButtonWLinkRegionBBasic.Name = "radioButtonWLinkRegionBBasic";
            resources.ApplyResources(this.checkBox24, "checkBox24");
            this.checkBox24.Name = "checkBox24";
            resources.ApplyResources(this.radioButtonWLinkRegionABasic, "radioButtonWLinkRegionABasic");
            this.radioButtonWLinkRegionABasic.Name = "radioButtonWLinkRegionABasic";
            this.panel18.BackColor = Color.Gainsboro;
            this.panel18.Controls.Add(this.checkBox25);
            this.panel18.Controls.Add(this.radioButton24);
            this.panel18.Controls.Add(this.radioButton25);
            this.panel18.Controls.Add(this.label2);
            resources.ApplyResources(this.panel18, "panel18");
            this.panel18.Name = "panel18";
            resources.ApplyResources(this.checkBox25, "checkBox25");
            this.checkBox25.Name = "checkBox25";
            this.radioButton24.Checked = true;
            resources.ApplyResources(this.radioButton24, "radioButton24");
            this.radioButton24.Name = "radioButton24";
            this.radioButton24.TabStop = true;
            resources.ApplyResources(this.radioButton25, "radioButton25");
            this.radioButton25.Name = "radioButton25";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.panel19.BackColor = Color.Gainsboro;
            this.panel19.Controls.Add(this.panel20);
            this.panel19.Controls.Add(this.checkBox26);
            this.panel19.Controls.Add(this.radioButton26);
            this.panel19.Controls.Add(this.radioButton27);
            this.panel19.Controls.Add(this.radioButton28);
            this.panel19.Controls.Add(this.checkBox27);
            this.panel19.Controls.Add(this.checkBox28);
            this.panel19.Controls.Add(this.radioButton29);
            resources.ApplyResources(this.panel19, "panel19");
            this.panel19.Name = "panel19";
            this.panel20.BackColor = Color.WhiteSmoke;
            resources.ApplyResources(this.panel20, "panel20");
            this.panel20.Name = "panel20";
            resources.ApplyResources(this.checkBox26, "checkBox26");
            this.checkBox26.Name = "checkBox26";
            resources.ApplyResources(this.radioButton26, "radioButton26");
            this.radioButton26.Name = "radioButton26";
            resources.ApplyResources(this.radioButton27, "radioButton27");
            this.radioButton27.Name = "radioButton27";
            this.radioButton28.Checked = true;
            resources.ApplyResources(this.radioButton28, "radioButton28");
            this.radioButton28.Name = "radioButton28";
            this.radioButton28.TabStop = true;
            resources.ApplyResources(this.checkBox27, "checkBox27");
            this.checkBox27.Name = "checkBox27";
            this.checkBox28.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBox28, "checkBox28");
            this.checkBox28.Name = "checkBox28";
            this.checkBox28.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.radioButton29, "radioButton29");
            this.radioButton29.Name = "radioButton29";
            this.panel21.BackColor = Color.Gainsboro;
            this.panel21.Controls.Add(this.radioButton30);
            this.panel21.Controls.Add(this.checkBox29);
            this.panel21.Controls.Add(this.checkBox30);
            this.panel21.Controls.Add(this.radioButton31);
            resources.ApplyResources(this.panel21, "panel21");
            this.panel21.Name = "panel21";
            resources.ApplyResources(this.radioButton30, "radioButton30");
            this.radioButton30.Name = "radioButton30";
            resources.ApplyResources(this.checkBox29, "checkBox29");
            this.checkBox29.Name = "checkBox29";
            this.checkBox30.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBox30, "checkBox30");
            this.checkBox30.Name = "checkBox30";
            this.checkBox30.UseVisualStyleBackColor = false;
            this.radioButton31.Checked = true;
            resources.ApplyResources(this.radioButton31, "radioButton31");
            this.radioButton31.Name = "radioButton31";
            this.radioButton31.TabStop = true;
            this.panel22.BackColor = Color.Gainsboro;
            this.panel22.Controls.Add(this.radioButton32);
            this.panel22.Controls.Add(this.checkBox31);
            this.panel22.Controls.Add(this.checkBox32);
            this.panel22.Controls.Add(this.radioButton33);
            resources.ApplyResources(this.panel22, "panel22");
            this.panel22.Name = "panel22";
            resources.ApplyResources(this.radioButton32, "radioButton32");
            this.radioButton32.Name = "radioButton32";
            resources.ApplyResources(this.checkBox31, "checkBox31");
            this.checkBox31.Name = "checkBox31";
            this.checkBox32.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBox32, "checkBox32");
            this.checkBox32.Name = "checkBox32";
            this.checkBox32.UseVisualStyleBackColor = false;
            this.radioButton33.Checked = true;
            resources.ApplyResources(this.radioButton33, "radioButton33");
            this.radioButton33.Name = "radioButton33";
            this.radioButton33.TabStop = true;
            this.groupBoxSettingsAdvancedCond.BackColor = Color.Transparent;
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelAutoRevert2Transmit);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelCompassCalibration);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelGroupTestType);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelSilentMode);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelDeviceReset);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelVitalSensorTest);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelWLink);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelDarkMode);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelVitalData);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelGroupTestMode);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelNoAutoRevertInMotion);
            this.groupBoxSettingsAdvancedCond.Controls.Add(this.panelPinPointView);
            resources.ApplyResources(this.groupBoxSettingsAdvancedCond, "groupBoxSettingsAdvancedCond");
            this.groupBoxSettingsAdvancedCond.Name = "groupBoxSettingsAdvancedCond";
            this.groupBoxSettingsAdvancedCond.TabStop = false;
            this.panelAutoRevert2Transmit.BackColor = Color.Gainsboro;
            this.panelAutoRevert2Transmit.Controls.Add(this.checkBoxAutoRevert2TransmitSetOnProgramming);
            this.panelAutoRevert2Transmit.Controls.Add(this.radioButtonAutoRevert2TransmitOff);
            this.panelAutoRevert2Transmit.Controls.Add(this.radioButtonAutoRevert2TransmitMin);
            this.panelAutoRevert2Transmit.Controls.Add(this.checkBoxAutoRevert2TransmitAdjustable);
            this.panelAutoRevert2Transmit.Controls.Add(this.radioButtonAutoRevert2TransmitMax);
            resources.ApplyResources(this.panelAutoRevert2Transmit, "panelAutoRevert2Transmit");
            this.panelAutoRevert2Transmit.Name = "panelAutoRevert2Transmit";
            this.checkBoxAutoRevert2TransmitSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxAutoRevert2TransmitSetOnProgramming, "checkBoxAutoRevert2TransmitSetOnProgramming");
            this.checkBoxAutoRevert2TransmitSetOnProgramming.Name = "checkBoxAutoRevert2TransmitSetOnProgramming";
            this.checkBoxAutoRevert2TransmitSetOnProgramming.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.radioButtonAutoRevert2TransmitOff, "radioButtonAutoRevert2TransmitOff");
            this.radioButtonAutoRevert2TransmitOff.Name = "radioButtonAutoRevert2TransmitOff";
            resources.ApplyResources(this.radioButtonAutoRevert2TransmitMin, "radioButtonAutoRevert2TransmitMin");
            this.radioButtonAutoRevert2TransmitMin.Name = "radioButtonAutoRevert2TransmitMin";
            resources.ApplyResources(this.checkBoxAutoRevert2TransmitAdjustable, "checkBoxAutoRevert2TransmitAdjustable");
            this.checkBoxAutoRevert2TransmitAdjustable.Name = "checkBoxAutoRevert2TransmitAdjustable";
            resources.ApplyResources(this.radioButtonAutoRevert2TransmitMax, "radioButtonAutoRevert2TransmitMax");
            this.radioButtonAutoRevert2TransmitMax.Name = "radioButtonAutoRevert2TransmitMax";
            this.panelCompassCalibration.BackColor = Color.Gainsboro;
            this.panelCompassCalibration.Controls.Add(this.checkBoxCompassCalibrationSetOnProgramming);
            this.panelCompassCalibration.Controls.Add(this.checkBoxCompassCalibrationAdjustable);
            resources.ApplyResources(this.panelCompassCalibration, "panelCompassCalibration");
            this.panelCompassCalibration.Name = "panelCompassCalibration";
            resources.ApplyResources(this.checkBoxCompassCalibrationSetOnProgramming, "checkBoxCompassCalibrationSetOnProgramming");
            this.checkBoxCompassCalibrationSetOnProgramming.Name = "checkBoxCompassCalibrationSetOnProgramming";
            resources.ApplyResources(this.checkBoxCompassCalibrationAdjustable, "checkBoxCompassCalibrationAdjustable");
            this.checkBoxCompassCalibrationAdjustable.Name = "checkBoxCompassCalibrationAdjustable";
            this.panelGroupTestType.BackColor = Color.Gainsboro;
            this.panelGroupTestType.Controls.Add(this.checkBoxGroupTestTypeSetOnProgramming);
            this.panelGroupTestType.Controls.Add(this.radioButtonGroupTestTypeAnalog1D);
            this.panelGroupTestType.Controls.Add(this.radioButtonGroupTestTypeAuto);
            this.panelGroupTestType.Controls.Add(this.checkBoxGroupTestTypeAdjustable);
            this.panelGroupTestType.Controls.Add(this.radioButtonGroupTestTypeDigital3D);
            resources.ApplyResources(this.panelGroupTestType, "panelGroupTestType");
            this.panelGroupTestType.Name = "panelGroupTestType";
            resources.ApplyResources(this.checkBoxGroupTestTypeSetOnProgramming, "checkBoxGroupTestTypeSetOnProgramming");
            this.checkBoxGroupTestTypeSetOnProgramming.Name = "checkBoxGroupTestTypeSetOnProgramming";
            resources.ApplyResources(this.radioButtonGroupTestTypeAnalog1D, "radioButtonGroupTestTypeAnalog1D");
            this.radioButtonGroupTestTypeAnalog1D.Name = "radioButtonGroupTestTypeAnalog1D";
            resources.ApplyResources(this.radioButtonGroupTestTypeAuto, "radioButtonGroupTestTypeAuto");
            this.radioButtonGroupTestTypeAuto.Name = "radioButtonGroupTestTypeAuto";
            resources.ApplyResources(this.checkBoxGroupTestTypeAdjustable, "checkBoxGroupTestTypeAdjustable");
            this.checkBoxGroupTestTypeAdjustable.Name = "checkBoxGroupTestTypeAdjustable";
            resources.ApplyResources(this.radioButtonGroupTestTypeDigital3D, "radioButtonGroupTestTypeDigital3D");
            this.radioButtonGroupTestTypeDigital3D.Name = "radioButtonGroupTestTypeDigital3D";
            this.panelSilentMode.BackColor = Color.Gainsboro;
            this.panelSilentMode.Controls.Add(this.checkBoxSilentModeSetOnProgramming);
            this.panelSilentMode.Controls.Add(this.radioButtonSilentModeOff);
            this.panelSilentMode.Controls.Add(this.radioButtonSilentModeOn);
            this.panelSilentMode.Controls.Add(this.labelSilentMode);
            resources.ApplyResources(this.panelSilentMode, "panelSilentMode");
            this.panelSilentMode.Name = "panelSilentMode";
            resources.ApplyResources(this.checkBoxSilentModeSetOnProgramming, "checkBoxSilentModeSetOnProgramming");
            this.checkBoxSilentModeSetOnProgramming.Name = "checkBoxSilentModeSetOnProgramming";
            resources.ApplyResources(this.radioButtonSilentModeOff, "radioButtonSilentModeOff");
            this.radioButtonSilentModeOff.Name = "radioButtonSilentModeOff";
            resources.ApplyResources(this.radioButtonSilentModeOn, "radioButtonSilentModeOn");
            this.radioButtonSilentModeOn.Name = "radioButtonSilentModeOn";
            resources.ApplyResources(this.labelSilentMode, "labelSilentMode");
            this.labelSilentMode.Name = "labelSilentMode";
            this.panelDeviceReset.BackColor = Color.Gainsboro;
            this.panelDeviceReset.Controls.Add(this.checkBoxDeviceResetAdjustable);
            this.panelDeviceReset.Controls.Add(this.checkBoxDeviceResetSetOnProgramming);
            resources.ApplyResources(this.panelDeviceReset, "panelDeviceReset");
            this.panelDeviceReset.Name = "panelDeviceReset";
            resources.ApplyResources(this.checkBoxDeviceResetAdjustable, "checkBoxDeviceResetAdjustable");
            this.checkBoxDeviceResetAdjustable.Name = "checkBoxDeviceResetAdjustable";
            resources.ApplyResources(this.checkBoxDeviceResetSetOnProgramming, "checkBoxDeviceResetSetOnProgramming");
            this.checkBoxDeviceResetSetOnProgramming.Name = "checkBoxDeviceResetSetOnProgramming";
            this.panelVitalSensorTest.BackColor = Color.Gainsboro;
            this.panelVitalSensorTest.Controls.Add(this.checkBoxVitalSensorTestAdjustable);
            this.panelVitalSensorTest.Controls.Add(this.checkBoxVitalSensorTestSetOnProgramming);
            resources.ApplyResources(this.panelVitalSensorTest, "panelVitalSensorTest");
            this.panelVitalSensorTest.Name = "panelVitalSensorTest";
            resources.ApplyResources(this.checkBoxVitalSensorTestAdjustable, "checkBoxVitalSensorTestAdjustable");
            this.checkBoxVitalSensorTestAdjustable.Name = "checkBoxVitalSensorTestAdjustable";
            resources.ApplyResources(this.checkBoxVitalSensorTestSetOnProgramming, "checkBoxVitalSensorTestSetOnProgramming");
            this.checkBoxVitalSensorTestSetOnProgramming.Name = "checkBoxVitalSensorTestSetOnProgramming";
            this.panelWLink.BackColor = Color.Gainsboro;
            this.panelWLink.Controls.Add(this.checkBoxWLinkSetOnProgramming);
            this.panelWLink.Controls.Add(this.radioButtonWLinkOff);
            this.panelWLink.Controls.Add(this.radioButtonWLinkRegionB);
            this.panelWLink.Controls.Add(this.checkBoxWLinkAdjustable);
            this.panelWLink.Controls.Add(this.radioButtonWLinkRegionA);
            resources.ApplyResources(this.panelWLink, "panelWLink");
            this.panelWLink.Name = "panelWLink";
            resources.ApplyResources(this.checkBoxWLinkSetOnProgramming, "checkBoxWLinkSetOnProgramming");
            this.checkBoxWLinkSetOnProgramming.Name = "checkBoxWLinkSetOnProgramming";
            resources.ApplyResources(this.radioButtonWLinkOff, "radioButtonWLinkOff");
            this.radioButtonWLinkOff.Name = "radioButtonWLinkOff";
            this.radioButtonWLinkOff.CheckedChanged += new EventHandler(this.radioButtonWLinkOff_CheckedChanged);
            resources.ApplyResources(this.radioButtonWLinkRegionB, "radioButtonWLinkRegionB");
            this.radioButtonWLinkRegionB.Name = "radioButtonWLinkRegionB";
            this.radioButtonWLinkRegionB.CheckedChanged += new EventHandler(this.radioButtonWLinkRegionB_CheckedChanged);
            resources.ApplyResources(this.checkBoxWLinkAdjustable, "checkBoxWLinkAdjustable");
            this.checkBoxWLinkAdjustable.Name = "checkBoxWLinkAdjustable";
            resources.ApplyResources(this.radioButtonWLinkRegionA, "radioButtonWLinkRegionA");
            this.radioButtonWLinkRegionA.Name = "radioButtonWLinkRegionA";
            this.radioButtonWLinkRegionA.CheckedChanged += new EventHandler(this.radioButtonWLinkRegionA_CheckedChanged);
            this.panelDarkMode.BackColor = Color.Gainsboro;
            this.panelDarkMode.Controls.Add(this.checkBoxDarkModeSetOnProgramming);
            this.panelDarkMode.Controls.Add(this.radioButtonDarkModeOff);
            this.panelDarkMode.Controls.Add(this.radioButtonDarkModeOn);
            this.panelDarkMode.Controls.Add(this.labelDarkMode);
            resources.ApplyResources(this.panelDarkMode, "panelDarkMode");
            this.panelDarkMode.Name = "panelDarkMode";
            resources.ApplyResources(this.checkBoxDarkModeSetOnProgramming, "checkBoxDarkModeSetOnProgramming");
            this.checkBoxDarkModeSetOnProgramming.Name = "checkBoxDarkModeSetOnProgramming";
            resources.ApplyResources(this.radioButtonDarkModeOff, "radioButtonDarkModeOff");
            this.radioButtonDarkModeOff.Name = "radioButtonDarkModeOff";
            resources.ApplyResources(this.radioButtonDarkModeOn, "radioButtonDarkModeOn");
            this.radioButtonDarkModeOn.Name = "radioButtonDarkModeOn";
            resources.ApplyResources(this.labelDarkMode, "labelDarkMode");
            this.labelDarkMode.Name = "labelDarkMode";
            this.panelVitalData.BackColor = Color.Gainsboro;
            this.panelVitalData.Controls.Add(this.panel5);
            this.panelVitalData.Controls.Add(this.checkBoxVitalDataExtendedAdjustable);
            this.panelVitalData.Controls.Add(this.radioButtonVitalDataOff);
            this.panelVitalData.Controls.Add(this.radioButtonVitalDataSendOnlyHiddenInSEND);
            this.panelVitalData.Controls.Add(this.radioButtonVitalDataSendOnly);
            this.panelVitalData.Controls.Add(this.checkBoxVitalDataAdjustable);
            this.panelVitalData.Controls.Add(this.checkBoxVitalDataSetOnProgramming);
            this.panelVitalData.Controls.Add(this.radioButtonVitalDataOn);
            resources.ApplyResources(this.panelVitalData, "panelVitalData");
            this.panelVitalData.Name = "panelVitalData";
            this.panel5.BackColor = Color.WhiteSmoke;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            resources.ApplyResources(this.checkBoxVitalDataExtendedAdjustable, "checkBoxVitalDataExtendedAdjustable");
            this.checkBoxVitalDataExtendedAdjustable.Name = "checkBoxVitalDataExtendedAdjustable";
            resources.ApplyResources(this.radioButtonVitalDataOff, "radioButtonVitalDataOff");
            this.radioButtonVitalDataOff.Name = "radioButtonVitalDataOff";
            resources.ApplyResources(this.radioButtonVitalDataSendOnly, "radioButtonVitalDataSendOnly");
            this.radioButtonVitalDataSendOnly.Name = "radioButtonVitalDataSendOnly";
            resources.ApplyResources(this.checkBoxVitalDataAdjustable, "checkBoxVitalDataAdjustable");
            this.checkBoxVitalDataAdjustable.Name = "checkBoxVitalDataAdjustable";
            this.checkBoxVitalDataSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxVitalDataSetOnProgramming, "checkBoxVitalDataSetOnProgramming");
            this.checkBoxVitalDataSetOnProgramming.Name = "checkBoxVitalDataSetOnProgramming";
            this.checkBoxVitalDataSetOnProgramming.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.radioButtonVitalDataOn, "radioButtonVitalDataOn");
            this.radioButtonVitalDataOn.Name = "radioButtonVitalDataOn";
            this.panelGroupTestMode.BackColor = Color.Gainsboro;
            this.panelGroupTestMode.Controls.Add(this.radioButtonGroupTestModeSnowMobile);
            this.panelGroupTestMode.Controls.Add(this.checkBoxGroupTestModeAdjustable);
            this.panelGroupTestMode.Controls.Add(this.checkBoxGroupTestModeSetOnProgramming);
            this.panelGroupTestMode.Controls.Add(this.radioButtonGroupTestModeTour);
            resources.ApplyResources(this.panelGroupTestMode, "panelGroupTestMode");
            this.panelGroupTestMode.Name = "panelGroupTestMode";
            resources.ApplyResources(this.radioButtonGroupTestModeSnowMobile, "radioButtonGroupTestModeSnowMobile");
            this.radioButtonGroupTestModeSnowMobile.Name = "radioButtonGroupTestModeSnowMobile";
            resources.ApplyResources(this.checkBoxGroupTestModeAdjustable, "checkBoxGroupTestModeAdjustable");
            this.checkBoxGroupTestModeAdjustable.Name = "checkBoxGroupTestModeAdjustable";
            this.checkBoxGroupTestModeSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxGroupTestModeSetOnProgramming, "checkBoxGroupTestModeSetOnProgramming");
            this.checkBoxGroupTestModeSetOnProgramming.Name = "checkBoxGroupTestModeSetOnProgramming";
            this.checkBoxGroupTestModeSetOnProgramming.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.radioButtonGroupTestModeTour, "radioButtonGroupTestModeTour");
            this.radioButtonGroupTestModeTour.Name = "radioButtonGroupTestModeTour";
            this.panelNoAutoRevertInMotion.BackColor = Color.Gainsboro;
            this.panelNoAutoRevertInMotion.Controls.Add(this.radioButtonNoAutoRevertInMotionOff);
            this.panelNoAutoRevertInMotion.Controls.Add(this.checkBoxNoAutoRevertInMotionAdjustable);
            this.panelNoAutoRevertInMotion.Controls.Add(this.checkBoxNoAutoRevertInMotionSetOnProgramming);
            this.panelNoAutoRevertInMotion.Controls.Add(this.radioButtonNoAutoRevertInMotionOn);
            resources.ApplyResources(this.panelNoAutoRevertInMotion, "panelNoAutoRevertInMotion");
            this.panelNoAutoRevertInMotion.Name = "panelNoAutoRevertInMotion";
            resources.ApplyResources(this.radioButtonNoAutoRevertInMotionOff, "radioButtonNoAutoRevertInMotionOff");
            this.radioButtonNoAutoRevertInMotionOff.Name = "radioButtonNoAutoRevertInMotionOff";
            resources.ApplyResources(this.checkBoxNoAutoRevertInMotionAdjustable, "checkBoxNoAutoRevertInMotionAdjustable");
            this.checkBoxNoAutoRevertInMotionAdjustable.Name = "checkBoxNoAutoRevertInMotionAdjustable";
            this.checkBoxNoAutoRevertInMotionSetOnProgramming.BackColor = Color.Transparent;
            resources.ApplyResources(this.checkBoxNoAutoRevertInMotionSetOnProgramming, "checkBoxNoAutoRevertInMotionSetOnProgramming");
            this.checkBoxNoAutoRevertInMotionSetOnProgramming.Name = "checkBoxNoAutoRevertInMotionSetOnProgramming";
            this.checkBoxNoAutoRevertInMotionSetOnProgramming.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.radioButtonNoAutoRevertInMotionOn, "radioButtonNoAutoRevertInMotionOn");
            this.radioButtonNoAutoRevertInMotionOn.Name = "radioButtonNoAutoRevertInMotionOn";
            this.panelPinPointView.BackColor = Color.Gainsboro;
            this.panelPinPointView.Controls.Add(this.checkBoxPinPointViewSetOnProgramming);
            this.panelPinPointView.Controls.Add(this.radioButtonPinPointViewRunway);
            this.panelPinPointView.Controls.Add(this.radioButtonPinPointViewArrow);
            this.panelPinPointView.Controls.Add(this.checkBoxPinPointViewAdjustable);
            this.panelPinPointView.Controls.Add(this.radioButtonPinPointViewCross);
            this.panelPinPointView.Controls.Add(this.radioButtonPinPointViewAssisted);
            resources.ApplyResources(this.panelPinPointView, "panelPinPointView");
            this.panelPinPointView.Name = "panelPinPointView";
            resources.ApplyResources(this.checkBoxPinPointViewSetOnProgramming, "checkBoxPinPointViewSetOnProgramming");
            this.checkBoxPinPointViewSetOnProgramming.Name = "checkBoxPinPointViewSetOnProgramming";
            resources.ApplyResources(this.radioButtonPinPointViewRunway, "radioButtonPinPointViewRunway");
            this.radioButtonPinPointViewRunway.Name = "radioButtonPinPointViewRunway";
            resources.ApplyResources(this.radioButtonPinPointViewArrow, "radioButtonPinPointViewArrow");
            this.radioButtonPinPointViewArrow.Name = "radioButtonPinPointViewArrow";
            resources.ApplyResources(this.checkBoxPinPointViewAdjustable, "checkBoxPinPointViewAdjustable");
            this.checkBoxPinPointViewAdjustable.Name = "checkBoxPinPointViewAdjustable";
            resources.ApplyResources(this.radioButtonPinPointViewCross, "radioButtonPinPointViewCross");
            this.radioButtonPinPointViewCross.Name = "radioButtonPinPointViewCross";
            resources.ApplyResources(this.radioButtonPinPointViewAssisted, "radioButtonPinPointViewAssisted");
            this.radioButtonPinPointViewAssisted.Name = "radioButtonPinPointViewAssisted";
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.toolStripButtonOpen, this.toolStripButtonSave, this.toolStripSeparator1, this.toolStripButtonPrint, this.toolStripSeparator2, this.toolStripButtonHelp });
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.ShowItemToolTips = false;
            this.toolStripButtonOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOpen.Image = Resources.openfolderHS;
            resources.ApplyResources(this.toolStripButtonOpen, "toolStripButtonOpen");
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Click += new EventHandler(this.toolStripButtonOpen_Click);
            this.toolStripButtonSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSave.Image = Resources.saveHS;
            resources.ApplyResources(this.toolStripButtonSave, "toolStripButtonSave");
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Click += new EventHandler(this.toolStripButtonSave_Click);
            this.toolStripButtonPrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrint.Image = Resources.PrintHS;
            resources.ApplyResources(this.toolStripButtonPrint, "toolStripButtonPrint");
            this.toolStripButtonPrint.Name = "toolStripButtonPrint";
            this.toolStripButtonPrint.Click += new EventHandler(this.toolStripButtonPrint_Click);
            this.toolStripButtonHelp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHelp.Image = Resources.Help;
            resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Click += new EventHandler(this.toolStripButtonHelp_Click);
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = SystemColors.Control;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.panelButtons.BackColor = Color.Transparent;
            this.panelButtons.BackgroundImage = Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.labelDefaultSettingsInfo);
            this.panelButtons.Controls.Add(this.buttonProgram);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Name = "panelButtons";
            resources.ApplyResources(this.labelDefaultSettingsInfo, "labelDefaultSettingsInfo");
            this.labelDefaultSettingsInfo.ForeColor = Color.White;
            this.labelDefaultSettingsInfo.Name = "labelDefaultSettingsInfo";
            resources.ApplyResources(this.buttonProgram, "buttonProgram");
            this.buttonProgram.BackColor = SystemColors.Control;
            this.buttonProgram.DialogResult = DialogResult.OK;
            this.buttonProgram.Name = "buttonProgram";
            this.buttonProgram.UseVisualStyleBackColor = false;
            this.buttonProgram.Click += new EventHandler(this.buttonProgram_Click);
            resources.ApplyResources(this, "$this");
            this.BackColor = Color.WhiteSmoke;
            this.CancelButton = this.buttonCancel;
            base.Controls.Add(this.panelConfiguration);
            base.Controls.Add(this.toolStrip);
            base.Controls.Add(this.panelButtons);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ConfigForm";
            base.Closing += new CancelEventHandler(this.ConfigForm_Closing);
            FormClosing += new FormClosingEventHandler(ConfigForm_FormClosing);
            this.panelConfiguration.ResumeLayout(false);
            this.groupBoxMainMenu.ResumeLayout(false);
            this.panelContrast.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize) this.pictureBox1).EndInit();
            this.panel1.ResumeLayout(false);
            this.panelLanguage.ResumeLayout(false);
            this.panelService.ResumeLayout(false);
            this.panelOwner.ResumeLayout(false);
            this.panelOwner.PerformLayout();
            this.groupBoxSettingsAdvanced.ResumeLayout(false);
            this.panelAnalogTone.ResumeLayout(false);
            this.panelAnalogMode.ResumeLayout(false);
            this.panelAudioPinPointing.ResumeLayout(false);
            this.panelSearchMode.ResumeLayout(false);
            this.groupBoxSettingsBasic.ResumeLayout(false);
            this.panel23.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.groupBoxSettingsBasicCond.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.panel15.ResumeLayout(false);
            this.panel16.ResumeLayout(false);
            this.panel17.ResumeLayout(false);
            this.panel18.ResumeLayout(false);
            this.panel19.ResumeLayout(false);
            this.panel21.ResumeLayout(false);
            this.panel22.ResumeLayout(false);
            this.groupBoxSettingsAdvancedCond.ResumeLayout(false);
            this.panelAutoRevert2Transmit.ResumeLayout(false);
            this.panelCompassCalibration.ResumeLayout(false);
            this.panelGroupTestType.ResumeLayout(false);
            this.panelSilentMode.ResumeLayout(false);
            this.panelDeviceReset.ResumeLayout(false);
            this.panelVitalSensorTest.ResumeLayout(false);
            this.panelWLink.ResumeLayout(false);
            this.panelDarkMode.ResumeLayout(false);
            this.panelVitalData.ResumeLayout(false);
            this.panelGroupTestMode.ResumeLayout(false);
            this.panelNoAutoRevertInMotion.ResumeLayout(false);
            this.panelPinPointView.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Shows the group boxes of the chosen profile, locks or releases the profile Adjustable
        /// box, and marks the profile; it runs for both radios on each switch.
        /// </summary>
        private void radioButtonProfile_CheckedChanged(object sender, EventArgs e)
        {
            this.groupBoxSettingsAdvanced.Visible = !this.radioButtonProfileBasic.Checked;
            this.groupBoxSettingsAdvancedCond.Visible = !this.radioButtonProfileBasic.Checked;
            this.groupBoxSettingsBasic.Visible = this.radioButtonProfileBasic.Checked;
            this.groupBoxSettingsBasicCond.Visible = this.radioButtonProfileBasic.Checked;

            // Basic with WLink Off, or Basic with region A under a US dongle region, forces
            // checkBoxProfileAdjustable checked and disabled, so these combinations always write
            // the profile menu as adjustable.
            if ((this.radioButtonProfileBasic.Checked && this.radioButtonWLinkOff.Checked) || (this.radioButtonProfileBasic.Checked && this.radioButtonWLinkRegionA.Checked &&
                Setup.Configuration.WLinkRegionDongle == DongleConfig.WlinkMacs.RegionUs)) // Environment in US, wlink region A
            {
                this.checkBoxProfileAdjustable.Enabled = false;         
                this.checkBoxProfileAdjustable.Checked = true;
            }
            else
            {
                // Otherwise the box follows the menu show/hide licence, so a box forced earlier is
                // released again; its Checked stays true until changed.
                this.checkBoxProfileAdjustable.Enabled = this.meltafenControl.ActiveDongle.LicenceCheckMenuShowHide;
            }
            // With handlers attached, the forced Checked change above may already have marked the
            // profile through checkBoxProfileAdjustable_CheckedChanged; this line marks it in
            // every case.
            this.checkBoxProfileSetOnProgramming.Checked = true;
        }

        /// <summary>
        /// Wired in InitializeComponent, so it runs from the very first fill, and the basic radio
        /// follows both checking and unchecking.
        /// </summary>
        private void radioButtonWLinkRegionA_CheckedChanged(object sender, EventArgs e)
        {
            // Align the relevant basic region radio button setting to the advanced setting
            this.radioButtonWLinkRegionABasic.Checked = ((RadioButton)sender).Checked;
        }

        /// <summary>
        /// Same wiring as the region A mirror, so the basic copy tracks region B from the first
        /// fill on.
        /// </summary>
        private void radioButtonWLinkRegionB_CheckedChanged(object sender, EventArgs e)
        {
            // Align the relevant basic region radio button setting to the advanced setting
            this.radioButtonWLinkRegionBBasic.Checked = ((RadioButton)sender).Checked;
        }

        /// <summary>
        /// Same wiring as the region mirrors, so the basic copy tracks Off from the first fill on.
        /// </summary>
        private void radioButtonWLinkOff_CheckedChanged(object sender, EventArgs e)
        {
            // Align the relevant basic region radio button setting to the advanced setting
            this.radioButtonWLinkOffBasic.Checked = ((RadioButton)sender).Checked;
        }

        /// <summary>
        /// Runs on every close path; the restore is tied to configurationDocument being set, which
        /// happens only after a print request.
        /// </summary>
        private void ConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.configurationDocument != null)
            {
                PrintHelper.RestoreExplorerSettings();
                this.configurationDocument.Dispose();
            }
        }

        /// <summary>
        /// Ordered by precedence in the constructor's scan: Normal is the field's default,
        /// OneBeaconTypeUsa applies only from Normal, and OneBeaconTypeNone applies from any state.
        /// </summary>
        public enum SelectedDeviceTypes
        {
            Normal,
            OneBeaconTypeUsa,
            OneBeaconTypeNone
        }
    }
}

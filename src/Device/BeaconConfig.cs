/*
 * Holds a beacon's user-menu configuration: a set of setting values plus, for most of them, a flag
 * saying whether the matching menu is shown on the device. Every setter stores its value and then
 * calls TriggerChanged. ReadFromBmcFile fills this instance from one Configuration element, and
 * ReadFromBacFile builds a list of per-device auto-configuration entries. Both send every
 * setting's text through ReadConfiguration, which also applies licence checks from the given
 * Dongle. A uint mask of DataSelection bits chooses which groups WriteToBmcFile and
 * GeneratePrintPage emit, and ToString renders the whole state as a compact code string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using log4net;
using System.Drawing;
using System.IO;

namespace TaldaLia.Device
{
    /// <summary>
    /// State lives in plain fields behind properties, and none of the methods here check how values
    /// and show flags combine. Any mix can be held, written, printed and encoded.
    /// </summary>
    public class BeaconConfig : DeviceConfig
    {
        /// <summary>
        /// Logger named after this class. The file readers and the writer report caught exceptions
        /// through it and do not rethrow them.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Member names are the text stored in configuration files. WriteToBmcFile writes
        /// Language.ToString() and ReadConfiguration parses it back with Enum.Parse, so renaming a
        /// member stops files that hold the old name from loading.
        /// </summary>
        public enum Languages
        { 
            Ger,
            Eng,
            Fre,
            Ita,
            Spa,
            Swe,
            Nor,
            Jpn,
            /// <summary>
            /// Default is 255, well apart from the eight named values 0 to 7. ToString and
            /// GeneratePrintPage both print it by its enum name.
            /// </summary>
            Default = 0xFF
        };

        /// <summary>
        /// ToString codes these as B, A and D. GeneratePrintPage gives Advanced and Basic their own
        /// labels and prints any other value by name.
        /// </summary>
        public enum Profiles
        {
            Advanced,
            Basic,
            /// <summary>
            /// Default (255) has its own letter D in ToString, but GeneratePrintPage reaches its
            /// default branch and prints the word Default.
            /// </summary>
            Default = 0xFF
        };

        /// <summary>
        /// Stored in files by name. ToString codes Auto, Manual, Off and Only as A, M, '-' and O.
        /// </summary>
        public enum AnalogModes
        {
            Auto,
            Manual,
            Only,
            Off
        };

        /// <summary>
        /// Default is an alias of Standard, and both are 1. Enum.Parse of either name gives the
        /// same value, so whichever name Enum.ToString writes for 1, the file still loads as
        /// Standard.
        /// </summary>
        public enum SearchModes
        {
            Reduced,
            Standard,
            Default = Standard
        };

        /// <summary>
        /// Besides a Tone element holding one of these names, ReadConfiguration accepts an
        /// AnalogTone element holding a Switchs name, which can only select Analog or Distance.
        /// </summary>
        public enum Tones
        {
            Distance,
            Analog,
            Direction
        };

        /// <summary>
        /// Off is 0 and On is 1. ToString and the print page test only for On: On prints as '+' or
        /// the on label, and anything else as '-' or the off label.
        /// </summary>
        public enum Switchs
        {
            Off,
            On
        };

        /// <summary>
        /// ToString codes Cross, Arrow, Runway and Assisted as C, D, R and A. The print page looks
        /// Arrow up with id 387 and Runway with id 829.
        /// </summary>
        public enum PinPointLooks
        {
            Cross,
            Arrow,
            Runway,
            Assisted
        };

        /// <summary>
        /// ToString prints 8, 4 or '-'. GeneratePrintPage shows every value other than Timeout8Min
        /// and Timeout4Min with the off label.
        /// </summary>
        public enum RevertTimes
        {
            Off,
            Timeout4Min,
            Timeout8Min
        };

        /// <summary>
        /// Only Tour is ever tested. ToString prints T for Tour and S for any other value, and the
        /// print page likewise gives every non-Tour value the sledding label.
        /// </summary>
        public enum GroupTestModes
        {
            Tour,
            Snowmobile
        };

        /// <summary>
        /// Default aliases Digital3D (0), which is also the field's initial value. ToString codes
        /// 3, 1 and A, and the print page gives any value other than Digital3D and Analog1D the
        /// Auto label.
        /// </summary>
        public enum GroupTestTypes
        {
            Digital3D,
            Analog1D,
            Auto,
            Default = Digital3D
        };

        /// <summary>
        /// In ReadConfiguration only SendOnly is licence-gated. ToString codes On '+', SendOnly 'S'
        /// and Off '-', and appends nothing for SendOnlyHiddenInSEND. The print page shows every
        /// value other than SendOnly and On with the off label.
        /// </summary>
        public enum VitalInfos
        {
            Off,
            On,
            SendOnly,
            SendOnlyHiddenInSEND
        };

        /// <summary>
        /// Off is 0 and Default is 255. ToString codes RegionEu A, RegionUs B, Default D and Off
        /// '-'. The print page shows Off and Default alike with the off label.
        /// </summary>
        public enum WLinkModes
        {
            Off,
            RegionEu,
            RegionUs,
            Default = 0xFF
        };

        /// <summary>
        /// Keys for GetShowMenu and SetShowMenu, each mapped to one ShowMenu property.
        /// ShowMenuSettings is the exception: it has no field and is computed from other flags.
        /// ShowMenuAnalogTone maps to ShowMenuTone, ShowMenuWLinkMode to ShowMenuWLink, and
        /// ShowMenuVitalInfoExtended to ShowMenuVitalInfoExtended.
        /// </summary>
        public enum Menus
        {
            ShowMenuGroupTest,
            ShowMenuProfile,
            ShowMenuContrast,
            ShowMenuVitalSensorTest,
            ShowMenuSettings,
            ShowMenuLanguage,
            ShowMenuSearchMode,
            ShowMenuAnalogMode,
            ShowMenuAnalogModeExtended,
            ShowMenuAnalogTone,
            ShowMenuPinPointAudio,
            ShowMenuPinPointView,
            ShowMenuRevertTime,
            ShowMenuNoAutoRevertInMotion,
            ShowMenuGroupTestMode,
            ShowMenuGroupTestType,
            ShowMenuVitalInfo,
            ShowMenuVitalInfoExtended,
            ShowMenuOwner,
            ShowMenuWLinkMode,
            ShowMenuCompassCalibration,
            ShowMenuService,
            ShowMenuDeviceReset
        };

        public enum DevType
        {
            BNG,
            MELTAFEN
        };

        /// <summary>
        /// Every setting and show flag below follows one pattern: a field holding its initial value
        /// and a property whose setter stores the value and then calls TriggerChanged. The setter
        /// does no equality check, so assigning the current value still raises TriggerChanged.
        /// </summary>
        private bool showMenuGroupTest = true;
        public bool ShowMenuGroupTest 
        { 
            get { return showMenuGroupTest; } 
            set 
            { 
                showMenuGroupTest = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts as Basic, not the enum's Default member, so ToString prints B for a new instance.
        /// </summary>
        private Profiles profile = Profiles.Basic;
        public Profiles Profile 
        { 
            get { return profile; } 
            set 
            { 
                profile = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuProfile = true;
        public bool ShowMenuProfile 
        { 
            get { return showMenuProfile; } 
            set 
            { 
                showMenuProfile = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuContrast = true;
        public bool ShowMenuContrast 
        { 
            get { return showMenuContrast; } 
            set 
            { 
                showMenuContrast = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuVitalSensorTest = true;
        public bool ShowMenuVitalSensorTest 
        { 
            get { return showMenuVitalSensorTest; } 
            set 
            { 
                showMenuVitalSensorTest = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Has no initializer, so the language starts as Ger, the zero value of Languages.
        /// </summary>
        private Languages language;
        public Languages Language 
        { 
            get { return language; } 
            set 
            { 
                language = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuLanguage = true;
        public bool ShowMenuLanguage 
        { 
            get { return showMenuLanguage; } 
            set 
            { 
                showMenuLanguage = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Has no initializer, so it starts as Auto, the zero value of AnalogModes, printed as A by
        /// ToString.
        /// </summary>
        private AnalogModes analogMode;
        public AnalogModes AnalogMode 
        { 
            get { return analogMode; } 
            set 
            { 
                analogMode = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuAnalogMode = true;
        public bool ShowMenuAnalogMode 
        { 
            get { return showMenuAnalogMode; } 
            set 
            { 
                showMenuAnalogMode = value; 
                TriggerChanged(); 
            } 
        }
        
        /// <summary>
        /// Off by default. ReadConfiguration changes it only when the dongle passes
        /// LicenceCheckAnalogModeExtended, and WriteToBmcFile writes it together with the analog
        /// mode group.
        /// </summary>
        private bool showMenuAnalogModeExtended = false;
        public bool ShowMenuAnalogModeExtended 
        { 
            get { return showMenuAnalogModeExtended; } 
            set 
            { 
                showMenuAnalogModeExtended = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts as Analog. It can be set from a Tone element holding a Tones name or from an
        /// AnalogTone element holding a Switchs name.
        /// </summary>
        private Tones tone = Tones.Analog;
        public Tones Tone 
        { 
            get { return tone; } 
            set 
            { 
                tone = value; 
                TriggerChanged(); 
            } 
        }
        
        /// <summary>
        /// Hidden by default, so with addAdjustable the tone segment reads 'd'. Both ToneAdj and
        /// AnalogToneAdj elements set this flag when reading.
        /// </summary>
        private bool showMenuTone = false;
        public bool ShowMenuTone 
        { 
            get { return showMenuTone; } 
            set 
            { 
                showMenuTone = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts as Standard, which ToString prints as '+' and the print page shows with label id
        /// 522.
        /// </summary>
        private SearchModes searchMode = SearchModes.Standard;
        public SearchModes SearchMode 
        { 
            get { return searchMode; } 
            set 
            { 
                searchMode = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Hidden by default. Like the other show flags it is saved as a SearchModeAdj element
        /// holding True or False.
        /// </summary>
        private bool showMenuSearchMode = false;
        public bool ShowMenuSearchMode 
        { 
            get { return showMenuSearchMode; } 
            set 
            { 
                showMenuSearchMode = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts On. ToString prints '+' for On and '-' for anything else.
        /// </summary>
        private Switchs pinPointAudio = Switchs.On;
        public Switchs PinPointAudio 
        { 
            get { return pinPointAudio; } 
            set 
            { 
                pinPointAudio = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuPinPointAudio = true;
        public bool ShowMenuPinPointAudio 
        { 
            get { return showMenuPinPointAudio; } 
            set 
            { 
                showMenuPinPointAudio = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts as Cross, printed as C by ToString.
        /// </summary>
        private PinPointLooks pinPointLook = PinPointLooks.Cross;
        public PinPointLooks PinPointLook 
        { 
            get { return pinPointLook; } 
            set 
            { 
                pinPointLook = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuPinPointView = true;
        public bool ShowMenuPinPointView 
        { 
            get { return showMenuPinPointView; } 
            set 
            { 
                showMenuPinPointView = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts at Timeout4Min, which ToString prints as 4.
        /// </summary>
        private RevertTimes revertTime = RevertTimes.Timeout4Min;
        public RevertTimes RevertTime 
        { 
            get { return revertTime; } 
            set 
            { 
                revertTime = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuRevertTime = true;
        public bool ShowMenuRevertTime 
        { 
            get { return showMenuRevertTime; } 
            set 
            { 
                showMenuRevertTime = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// The value starts On, while its menu flag below starts hidden, so a new instance encodes
        /// this segment as RMd+ with names and flags on.
        /// </summary>
        private Switchs noAutoRevertInMotion = Switchs.On;
        public Switchs NoAutoRevertInMotion 
        { 
            get { return noAutoRevertInMotion; } 
            set 
            { 
                noAutoRevertInMotion = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuNoAutoRevertInMotion = false;
        public bool ShowMenuNoAutoRevertInMotion 
        { 
            get { return showMenuNoAutoRevertInMotion; } 
            set 
            { 
                showMenuNoAutoRevertInMotion = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts as Tour, encoded T.
        /// </summary>
        private GroupTestModes groupTestMode = GroupTestModes.Tour;
        public GroupTestModes GroupTestMode 
        { 
            get { return groupTestMode; } 
            set 
            { 
                groupTestMode = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuGroupTestMode = true;
        public bool ShowMenuGroupTestMode 
        { 
            get { return showMenuGroupTestMode; } 
            set 
            { 
                showMenuGroupTestMode = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts as Digital3D (encoded 3), and its menu flag below starts hidden.
        /// </summary>
        private GroupTestTypes groupTestType = GroupTestTypes.Digital3D;
        public GroupTestTypes GroupTestType 
        { 
            get { return groupTestType; } 
            set 
            { 
                groupTestType = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuGroupTestType = false;
        public bool ShowMenuGroupTestType 
        { 
            get { return showMenuGroupTestType; } 
            set 
            { 
                showMenuGroupTestType = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts On, encoded '+'.
        /// </summary>
        private VitalInfos vitalInfo = VitalInfos.On;
        public VitalInfos VitalInfo 
        { 
            get { return vitalInfo; } 
            set 
            { 
                vitalInfo = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuVitalInfo = true;
        public bool ShowMenuVitalInfo 
        { 
            get { return showMenuVitalInfo; } 
            set 
            { 
                showMenuVitalInfo = value; 
                TriggerChanged(); 
            } 
        }
        
        /// <summary>
        /// Backs ShowMenuVitalInfoExtended. Its file element is VitalInfoSendOnlyAdj, and
        /// ReadConfiguration sets it only when LicenceCheckVitalDataExtended passes.
        /// </summary>
        private bool showMenuVitalInfoSendOnly = false;
        public bool ShowMenuVitalInfoExtended 
        { 
            get { return showMenuVitalInfoSendOnly; } 
            set 
            { 
                showMenuVitalInfoSendOnly = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Empty by default. WriteToBmcFile writes it with XmlTextWriter.WriteString, which escapes
        /// markup characters. ToString passes it through ReplaceDeviceNewlines with a space before
        /// appending it.
        /// </summary>
        private string owner = "";
        public string Owner 
        { 
            get { return owner; } 
            set 
            { 
                owner = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuOwner = true;
        public bool ShowMenuOwner 
        { 
            get { return showMenuOwner; } 
            set 
            { 
                showMenuOwner = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Starts as RegionEu. WriteToBmcFile writes only WLinkModeAdj and ReadConfiguration has no
        /// WLinkMode case, so this value appears only in ToString and the print page.
        /// </summary>
        private WLinkModes wLinkMode = WLinkModes.RegionEu;
        public WLinkModes WLinkMode 
        { 
            get { return wLinkMode; } 
            set 
            { 
                wLinkMode = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// The property is ShowMenuWLink, while the matching Menus key is ShowMenuWLinkMode.
        /// </summary>
        private bool showMenuWLink = true;
        public bool ShowMenuWLink 
        { 
            get { return showMenuWLink; } 
            set 
            { 
                showMenuWLink = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuCompassCalibration = true;
        public bool ShowMenuCompassCalibration 
        { 
            get { return showMenuCompassCalibration; } 
            set 
            { 
                showMenuCompassCalibration = value; 
                TriggerChanged(); 
            } 
        }
        
        private bool showMenuService = true;
        public bool ShowMenuService 
        { 
            get { return showMenuService; } 
            set 
            { 
                showMenuService = value; 
                TriggerChanged(); 
            } 
        }

        private bool showMenuDeviceReset = true;
        public bool ShowMenuDeviceReset 
        { 
            get { return showMenuDeviceReset; } 
            set 
            { 
                showMenuDeviceReset = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Silent and dark mode have no show-menu flag. Files carry only their values, ToString
        /// writes 'd' for them whenever addAdjustable is set, and the print page's device column
        /// always shows the No label.
        /// </summary>
        private Switchs silentMode = Switchs.Off;
        public Switchs SilentMode 
        { 
            get { return silentMode; } 
            set 
            { 
                silentMode = value; 
                TriggerChanged(); 
            } 
        }

        private Switchs darkMode = Switchs.Off;
        public Switchs DarkMode 
        { 
            get { return darkMode; } 
            set 
            { 
                darkMode = value; 
                TriggerChanged(); 
            } 
        }

        /// <summary>
        /// Bit flags for the validSettings mask of WriteToBmcFile and GeneratePrintPage; each bit
        /// enables one group of elements or table rows. For example, 0x3 (Owner | Language) writes
        /// LanguageAdj and Language, then OwnerAdj and Owner, because output order follows the
        /// code, not the bit values.
        /// </summary>
        public const uint DataSelectionOwner = 0x1;
        public const uint DataSelectionLanguage = 0x2;
        public const uint DataSelectionSearchMode = 0x4;
        public const uint DataSelectionAnalogMode = 0x8;
        public const uint DataSelectionPinPointAudio = 0x10;
        public const uint DataSelectionPinPointLook = 0x20;
        public const uint DataSelectionRevertTime = 0x40;
        public const uint DataSelectionNoAutoRevertInMotion = 0x80;
        public const uint DataSelectionVitalInfo = 0x100;
        public const uint DataSelectionGroupTestMode = 0x200;
        public const uint DataSelectionGroupTestType = 0x400;
        public const uint DataSelectionWLinkMode = 0x800;
        public const uint DataSelectionDeviceReset = 0x1000;
        public const uint DataSelectionService = 0x2000;
        public const uint DataSelectionVitalSensorTest = 0x4000;
        public const uint DataSelectionCompassCalibration = 0x8000;
        public const uint DataSelectionGroupTest = 0x10000;
        public const uint DataSelectionProfile = 0x20000;
        public const uint DataSelectionTone = 0x40000;
        public const uint DataSelectionSilentMode = 0x80000;
        public const uint DataSelectionDarkMode = 0x100000;
        public const uint DataSelectionContrast = 0x200000;
        /// <summary>
        /// All 32 bits are set, so every mask test passes and all 22 groups are emitted.
        /// </summary>
        public const uint DataSelectionSetComplete = 0xFFFFFFFF;

        /// <summary>
        /// Equals the number of single-bit selection flags above, 0x1 through 0x200000. The
        /// without-owner count leaves out just the Owner flag, giving 21.
        /// </summary>
        public const int NumberOfValuesWithOwner = 22;
        public const int NumberOfValuesWithoutOwner = NumberOfValuesWithOwner - 1;

        /// <summary>
        /// Does nothing beyond the field initializers, so a new instance carries each field's
        /// initial value.
        /// </summary>
        public BeaconConfig()
        {

        }

        /// <summary>
        /// Returns the show flag for a menu key by reading the matching property. A value outside
        /// the Menus enum, such as one cast from an integer, reaches the default branch and throws.
        /// </summary>
        public bool GetShowMenu(Menus menu)
        {
            switch (menu)
            {
                case Menus.ShowMenuGroupTest:
                    return ShowMenuGroupTest;
                case Menus.ShowMenuProfile:
                    return ShowMenuProfile;
                case Menus.ShowMenuContrast:
                    return ShowMenuContrast;
                case Menus.ShowMenuVitalSensorTest:
                    return ShowMenuVitalSensorTest;
                // Settings has no stored flag. It is true when at least one of these 15 sub-menu
                // flags is true, so it is true with the defaults and turns false only after all 15
                // are cleared. GroupTest, Profile, Contrast, Language, Owner and the two extended
                // flags do not count toward it.
                case Menus.ShowMenuSettings:
                    return ShowMenuAnalogMode ||
                        ShowMenuTone ||
                        ShowMenuSearchMode ||
                        ShowMenuPinPointAudio ||
                        ShowMenuPinPointView ||
                        ShowMenuRevertTime ||
                        ShowMenuNoAutoRevertInMotion ||
                        ShowMenuGroupTestMode ||
                        ShowMenuGroupTestType ||
                        ShowMenuVitalInfo ||
                        ShowMenuVitalSensorTest ||
                        ShowMenuWLink ||
                        ShowMenuCompassCalibration ||
                        ShowMenuService ||
                        ShowMenuDeviceReset;
                case Menus.ShowMenuLanguage:
                    return ShowMenuLanguage;
                case Menus.ShowMenuSearchMode:
                    return ShowMenuSearchMode;
                case Menus.ShowMenuAnalogMode:
                    return ShowMenuAnalogMode;
                case Menus.ShowMenuAnalogModeExtended:
                    return ShowMenuAnalogModeExtended;
                case Menus.ShowMenuAnalogTone:
                    return ShowMenuTone;
                case Menus.ShowMenuPinPointAudio:
                    return ShowMenuPinPointAudio;
                case Menus.ShowMenuPinPointView:
                    return ShowMenuPinPointView;
                case Menus.ShowMenuRevertTime:
                    return ShowMenuRevertTime;
                case Menus.ShowMenuNoAutoRevertInMotion:
                    return ShowMenuNoAutoRevertInMotion;
                case Menus.ShowMenuGroupTestMode:
                    return ShowMenuGroupTestMode;
                case Menus.ShowMenuGroupTestType:
                    return ShowMenuGroupTestType;
                case Menus.ShowMenuVitalInfo:
                    return ShowMenuVitalInfo;
                case Menus.ShowMenuVitalInfoExtended:
                    return ShowMenuVitalInfoExtended;
                case Menus.ShowMenuOwner:
                    return ShowMenuOwner;
                case Menus.ShowMenuWLinkMode:
                    return ShowMenuWLink;
                case Menus.ShowMenuCompassCalibration:
                    return ShowMenuCompassCalibration;
                case Menus.ShowMenuService:
                    return ShowMenuService;
                case Menus.ShowMenuDeviceReset:
                    return ShowMenuDeviceReset;
                default:
                    throw new Exception("unexpected menu");
            }
        }

        /// <summary>
        /// Sets the flag behind a menu key through its property, so TriggerChanged fires. Unlike
        /// GetShowMenu, a key it does not handle is ignored without error.
        /// </summary>
        public void SetShowMenu(Menus menu, bool show)
        {
            switch (menu)
            {
                case Menus.ShowMenuGroupTest:
                    ShowMenuGroupTest = show;
                    break;
                case Menus.ShowMenuProfile:
                    ShowMenuProfile = show;
                    break;
                case Menus.ShowMenuContrast:
                    ShowMenuContrast = show;
                    break;
                case Menus.ShowMenuVitalSensorTest:
                    ShowMenuVitalSensorTest = show;
                    break;
                case Menus.ShowMenuLanguage:
                    ShowMenuLanguage = show;
                    break;
                case Menus.ShowMenuSearchMode:
                    ShowMenuSearchMode = show;
                    break;
                case Menus.ShowMenuAnalogMode:
                    ShowMenuAnalogMode = show;
                    break;
                case Menus.ShowMenuAnalogModeExtended:
                    ShowMenuAnalogModeExtended = show;
                    break;
                case Menus.ShowMenuAnalogTone:
                    ShowMenuTone = show;
                    break;
                case Menus.ShowMenuPinPointAudio:
                    ShowMenuPinPointAudio = show;
                    break;
                case Menus.ShowMenuPinPointView:
                    ShowMenuPinPointView = show;
                    break;
                case Menus.ShowMenuRevertTime:
                    ShowMenuRevertTime = show;
                    break;
                case Menus.ShowMenuNoAutoRevertInMotion:
                    ShowMenuNoAutoRevertInMotion = show;
                    break;
                case Menus.ShowMenuGroupTestMode:
                    ShowMenuGroupTestMode = show;
                    break;
                case Menus.ShowMenuGroupTestType:
                    ShowMenuGroupTestType = show;
                    break;
                case Menus.ShowMenuVitalInfo:
                    ShowMenuVitalInfo = show;
                    break;
                case Menus.ShowMenuVitalInfoExtended:
                    ShowMenuVitalInfoExtended = show;
                    break;
                case Menus.ShowMenuOwner:
                    ShowMenuOwner = show;
                    break;
                case Menus.ShowMenuWLinkMode:
                    ShowMenuWLink = show;
                    break;
                case Menus.ShowMenuCompassCalibration:
                    ShowMenuCompassCalibration = show;
                    break;
                case Menus.ShowMenuService:
                    ShowMenuService = show;
                    break;
                case Menus.ShowMenuDeviceReset:
                    ShowMenuDeviceReset = show;
                    break;
                // Settings is derived in GetShowMenu, so this case changes nothing. Hiding it
                // takes clearing the 15 flags it is built from.
                case Menus.ShowMenuSettings:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Loads this instance in place from a file in the layout WriteToBmcFile produces,
        /// returning true on success. On any exception it logs, passes the element being read back
        /// through node and returns false. Values read before the failure stay applied, and licence
        /// gates come from dongle through ReadConfiguration.
        /// </summary>
        public bool ReadFromBmcFile(string fileName, Dongle dongle, out string node)
        {
            string nodeName = "None";
            string currentNode = "None";
            node = "";

            XmlTextReader configurationFile = null;
            try
            {
                configurationFile = new XmlTextReader(fileName);
                // Turns off resolution of external resources, such as DTDs or entities referenced
                // by the file.
                configurationFile.XmlResolver = null;
                while (configurationFile.Read())
                {
                    // Depth 1 holds the children of the root element, such as Configuration under
                    // DATA. Every node at this depth, including end tags and whitespace, rewrites
                    // nodeName, so it reads Configuration only while the reader is inside that
                    // element.
                    if (configurationFile.Depth == 1) // Konfiguration
                    {
                        if (configurationFile.NodeType == XmlNodeType.Element)
                        {
                            nodeName = configurationFile.Name;
                        }
                        else
                        {
                            nodeName = "None";
                        }
                    }
                    else
                    {
                        // At other depths, currentNode follows the most recently opened element,
                        // and an end tag clears it. Text after a closed setting element therefore
                        // reaches ReadConfiguration with an empty name and matches nothing.
                        if (configurationFile.NodeType == XmlNodeType.Element)
                        {
                            currentNode = configurationFile.Name;
                        }
                        else if (configurationFile.NodeType == XmlNodeType.EndElement)
                        {
                            currentNode = "";
                        }
                    }

                    // Only Text nodes are passed on, so whitespace and comments are skipped. For
                    // DATA/Configuration/Language holding Eng, the text arrives at depth 3 with
                    // nodeName Configuration and currentNode Language. The boolean result of
                    // ReadConfiguration is not used here, so unknown element names are skipped
                    // silently.
                    if (nodeName != null && nodeName == "Configuration" && configurationFile.NodeType == XmlNodeType.Text)
                    {
                        ReadConfiguration(configurationFile, currentNode, this, dongle);
                    }
                }
                configurationFile.Close();
                return true;
            }
            catch (Exception exception)
            {
                // node receives currentNode: None if the failure came before any element was
                // opened (for example when the file cannot be opened), otherwise the last opened
                // element name, or an empty string just after an end tag.
                log.Error("Read configuration from file failed on node '" + currentNode + "'.", exception);
                node = currentNode;
                return false;
            }
        }

        /// <summary>
        /// Writes the groups chosen by validSettings as an indented UTF-16 XML file with root DATA
        /// and one Configuration child, the layout ReadFromBmcFile expects. Each show flag becomes
        /// a Name plus Adj element holding True or False, which Convert.ToBoolean reads back.
        /// Returns false and logs on any exception.
        /// </summary>
        public bool WriteToBmcFile(string fileName, uint validSettings)
        {
            XmlTextWriter xmlFile = null;
            try
            {
                // Encoding.Unicode is UTF-16 little-endian. This XmlTextWriter constructor creates
                // the file, or overwrites it if it exists.
                xmlFile = new XmlTextWriter(fileName, Encoding.Unicode);
                xmlFile.Formatting = Formatting.Indented;
                xmlFile.WriteStartDocument();
                // A fixed XML comment before the root element. Both readers ignore it because they
                // act only on Text nodes.
                xmlFile.WriteComment("Prilano Manual Configuration File");
                // DATA sits at depth 0 and Configuration at depth 1, matching the depth checks in
                // ReadFromBmcFile.
                xmlFile.WriteStartElement("DATA");
                xmlFile.WriteStartElement("Configuration");
                if ((validSettings & DataSelectionGroupTest) != 0)
                {
                    xmlFile.WriteStartElement("GroupTestAdj");
                    xmlFile.WriteString(ShowMenuGroupTest.ToString());
                    xmlFile.WriteEndElement();
                }
                // Each group writes its Adj element first and then the value. Enums are written by
                // name through ToString and bools as True or False, the forms Enum.Parse and
                // Convert.ToBoolean accept.
                if ((validSettings & DataSelectionLanguage) != 0)
                {
                    xmlFile.WriteStartElement("LanguageAdj");
                    xmlFile.WriteString(ShowMenuLanguage.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("Language");
                    xmlFile.WriteString(Language.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionProfile) != 0)
                {
                    xmlFile.WriteStartElement("ProfileAdj");
                    xmlFile.WriteString(ShowMenuProfile.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("Profile");
                    xmlFile.WriteString(Profile.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionContrast) != 0)
                {
                    xmlFile.WriteStartElement("ContrastAdj");
                    xmlFile.WriteString(ShowMenuContrast.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionOwner) != 0)
                {
                    xmlFile.WriteStartElement("OwnerAdj");
                    xmlFile.WriteString(ShowMenuOwner.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("Owner");
                    xmlFile.WriteString(Owner);
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionService) != 0)
                {
                    xmlFile.WriteStartElement("ServiceAdj");
                    xmlFile.WriteString(ShowMenuService.ToString());
                    xmlFile.WriteEndElement();
                }
                // One bit controls three elements here, because the extended analog flag travels
                // with the analog mode group.
                if ((validSettings & DataSelectionAnalogMode) != 0)
                {
                    xmlFile.WriteStartElement("AnalogModeAdj");
                    xmlFile.WriteString(ShowMenuAnalogMode.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("AnalogModeExtendedAdj");
                    xmlFile.WriteString(ShowMenuAnalogModeExtended.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("AnalogMode");
                    xmlFile.WriteString(AnalogMode.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionTone) != 0)
                {
                    xmlFile.WriteStartElement("ToneAdj");
                    xmlFile.WriteString(ShowMenuTone.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("Tone");
                    xmlFile.WriteString(Tone.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionSearchMode) != 0)
                {
                    xmlFile.WriteStartElement("SearchModeAdj");
                    xmlFile.WriteString(ShowMenuSearchMode.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("SearchMode");
                    xmlFile.WriteString(SearchMode.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionPinPointAudio) != 0)
                {
                    xmlFile.WriteStartElement("PinPointAudioAdj");
                    xmlFile.WriteString(ShowMenuPinPointAudio.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("PinPointAudio");
                    xmlFile.WriteString(PinPointAudio.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionPinPointLook) != 0)
                {
                    xmlFile.WriteStartElement("PinPointLookAdj");
                    xmlFile.WriteString(ShowMenuPinPointView.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("PinPointLook");
                    xmlFile.WriteString(PinPointLook.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionRevertTime) != 0)
                {
                    xmlFile.WriteStartElement("RevertTimeAdj");
                    xmlFile.WriteString(ShowMenuRevertTime.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("RevertTime");
                    xmlFile.WriteString(RevertTime.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionNoAutoRevertInMotion) != 0)
                {
                    xmlFile.WriteStartElement("NoAutoRevertInMotionAdj");
                    xmlFile.WriteString(ShowMenuNoAutoRevertInMotion.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("NoAutoRevertInMotion");
                    xmlFile.WriteString(NoAutoRevertInMotion.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionGroupTestMode) != 0)
                {
                    xmlFile.WriteStartElement("GroupTestModeAdj");
                    xmlFile.WriteString(ShowMenuGroupTestMode.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("GroupTestMode");
                    xmlFile.WriteString(GroupTestMode.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionGroupTestType) != 0)
                {
                    xmlFile.WriteStartElement("GroupTestTypeAdj");
                    xmlFile.WriteString(ShowMenuGroupTestType.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("GroupTestType");
                    xmlFile.WriteString(GroupTestType.ToString());
                    xmlFile.WriteEndElement();
                }
                // VitalInfoSendOnlyAdj carries ShowMenuVitalInfoExtended. When read back, that
                // flag and a SendOnly value take effect only with the dongle's vital-data licence.
                if ((validSettings & DataSelectionVitalInfo) != 0)
                {
                    xmlFile.WriteStartElement("VitalInfoAdj");
                    xmlFile.WriteString(ShowMenuVitalInfo.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("VitalInfoSendOnlyAdj");
                    xmlFile.WriteString(ShowMenuVitalInfoExtended.ToString());
                    xmlFile.WriteEndElement();
                    xmlFile.WriteStartElement("VitalInfo");
                    xmlFile.WriteString(VitalInfo.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionVitalSensorTest) != 0)
                {
                    xmlFile.WriteStartElement("VitalSensorTestAdj");
                    xmlFile.WriteString(ShowMenuVitalSensorTest.ToString());
                    xmlFile.WriteEndElement();
                }
                // Only the show flag is written for W-Link; the WLinkMode value is not part of the
                // file.
                if ((validSettings & DataSelectionWLinkMode) != 0)
                {
                    xmlFile.WriteStartElement("WLinkModeAdj");
                    xmlFile.WriteString(ShowMenuWLink.ToString());
                    xmlFile.WriteEndElement();
                }
                // Dark and silent mode have no Adj element and write only their Switchs value.
                if ((validSettings & DataSelectionDarkMode) != 0)
                {
                    xmlFile.WriteStartElement("DarkMode");
                    xmlFile.WriteString(DarkMode.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionSilentMode) != 0)
                {
                    xmlFile.WriteStartElement("SilentMode");
                    xmlFile.WriteString(SilentMode.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionCompassCalibration) != 0)
                {
                    xmlFile.WriteStartElement("CompassCalibrationAdj");
                    xmlFile.WriteString(ShowMenuCompassCalibration.ToString());
                    xmlFile.WriteEndElement();
                }
                if ((validSettings & DataSelectionDeviceReset) != 0)
                {
                    xmlFile.WriteStartElement("DeviceResetAdj");
                    xmlFile.WriteString(ShowMenuDeviceReset.ToString());
                    xmlFile.WriteEndElement();
                }
                // Closes Configuration and then DATA, before the document end.
                xmlFile.WriteEndElement();
                xmlFile.WriteEndElement();
                xmlFile.WriteEndDocument();
                xmlFile.Close();
                return true;
            }
            catch (Exception exception)
            {
                log.Error("Write manual configuration to file failed.", exception);
                return false;
            }
        }

        /// <summary>
        /// Builds an HTML page with a three-column table (feature, setting, shown on device)
        /// holding one row per group selected by validSettings, in the same order as
        /// WriteToBmcFile. Every label comes from MultiLang.ml.ml_string, called with a numeric id
        /// and an English text. Groups with no value of their own, such as group check or service,
        /// get a non-breaking space in the middle column.
        /// </summary>
        public string GeneratePrintPage(uint validSettings)
        {
            string html = "";
            html += "<html>";
            html += "<head>";
            html += "<style type=\"text/css\">";
            html += "body {font-family: \"Arial\"; }";
            html += "</style>";
            html += "</head>";
            html += "<body bgcolor=\"#FFFFFF\" text=\"#000000\">";
            html += "<table width=\"100%\" border=\"0\" align=\"center\">";
            // Header cells. Ids 378, 774 and 380 go to MultiLang.ml.ml_string along with their
            // English text.
            html += "<tr><td><font size=\"-1\"><strong>" + MultiLang.ml.ml_string(378, "Feature") + "</strong></font></td>";
            html += "<td><font size=\"-1\"><strong>" + MultiLang.ml.ml_string(774, "Setting") + "</strong></font></td>";
            html += "<td><font size=\"-1\"><strong>" + MultiLang.ml.ml_string(380, "Setting on device") + "</strong></font></td></tr>";
            // An empty spacer row between the header and the first setting.
            html += "<tr><td><font size=\"-1\">&nbsp;</font></td><td><font size=\"-1\">&nbsp;</font></td><td><font size=\"-1\">&nbsp;</font></td></tr>";

            if ((validSettings & DataSelectionGroupTest) != 0)
            {
                // The letters in parentheses are the same name codes ToString emits with addName,
                // so a printed page can be matched against a code string.
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(507, "Group check") + " (G)</font></td>";
                html += "<td><font size=\"-1\">&nbsp;</font></td>";
                // The third column is Yes or No taken from the group's show flag; ids 381 and 382
                // are reused by every row below.
                html += "<td><font size=\"-1\">" + (ShowMenuGroupTest ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionLanguage) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(27, "Language") + " (L)</font></td>";
                // The language is shown by its enum name rather than through a label lookup.
                html += "<td><font size=\"-1\">" + Language.ToString() + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuLanguage ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionProfile) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(611, "Profile") + " (PR)</font></td>";
                // Known profiles get their own label ids. Any other value, such as Default, falls
                // back to the enum name, and the analog mode, tone and pin-point look rows below
                // work the same way.
                switch (Profile)
                {
                    case Profiles.Advanced:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(566, "Advanced") + "</font></td>";
                        break;
                    case Profiles.Basic:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(567, "Basic") + "</font></td>";
                        break;
                    default:
                        html += "<td><font size=\"-1\">" + Profile.ToString() + "</font></td>";
                        break;
                }
                html += "<td><font size=\"-1\">" + (ShowMenuProfile ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionContrast) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(827, "Screen contrast") + " (CO)</font></td>";
                html += "<td><font size=\"-1\">&nbsp;</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuContrast ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionOwner) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(26, "Owner") + " (O)</font></td>";
                html += "<td><font size=\"-1\">" + Owner + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuOwner ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionService) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(392, "Maintenance") + " (SV)</font></td>";
                html += "<td><font size=\"-1\">&nbsp;</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuService ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionAnalogMode) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(383, "Analog mode") + " (AM)</font></td>";
                switch (AnalogMode)
                {
                    case AnalogModes.Auto:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(508, "Auto") + "</font></td>";
                        break;
                    case AnalogModes.Manual:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(509, "manual") + "</font></td>";
                        break;
                    case AnalogModes.Off:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(31, "off") + "</font></td>";
                        break;
                    case AnalogModes.Only:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(504, "Only analog") + "</font></td>";
                        break;
                    default:
                        html += "<td><font size=\"-1\">" + AnalogMode.ToString() + "</font></td>";
                        break;
                }
                html += "<td><font size=\"-1\">" + (ShowMenuAnalogMode ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionTone) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(560, "Tone") + " (TO)</font></td>";
                switch (Tone)
                {
                    case Tones.Analog:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(836, "Analog") + "</font></td>";
                        break;
                    case Tones.Direction:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(837, "Direction") + "</font></td>";
                        break;
                    case Tones.Distance:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(838, "Distance") + "</font></td>";
                        break;
                    default:
                        html += "<td><font size=\"-1\">" + Tone.ToString() + "</font></td>";
                        break;
                }
                html += "<td><font size=\"-1\">" + (ShowMenuTone ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionSearchMode) != 0)
            {
                // Search mode uses its own pair of ids: 521 for Reduced and 522 for Standard,
                // separate from the generic on and off ids 33 and 31.
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(523, "Selection of burials") + " (SL)</font></td>";
                switch (SearchMode)
                {
                    case SearchModes.Reduced:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(521, "off") + "</font></td>";
                        break;
                    case SearchModes.Standard:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(522, "on") + "</font></td>";
                        break;
                    default:
                        html += "<td><font size=\"-1\">" + SearchMode.ToString() + "</font></td>";
                        break;
                }
                html += "<td><font size=\"-1\">" + (ShowMenuSearchMode ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionPinPointAudio) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(384, "Audio Support Fine Search <3m") + " (T3)</font></td>";
                // Two-state Switchs rows test only for On; any other value gets the off label.
                html += "<td><font size=\"-1\">" + (PinPointAudio == Switchs.On ? MultiLang.ml.ml_string(33, "on") : MultiLang.ml.ml_string(31, "off")) + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuPinPointAudio ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionPinPointLook) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(386, "Fine Search View <3m") + " (V3)</font></td>";
                switch (PinPointLook)
                {
                    case PinPointLooks.Cross:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(29, "Cross") + "</font></td>";
                        break;
                    case PinPointLooks.Arrow:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(387, "Direction") + "</font></td>";
                        break;
                    case PinPointLooks.Runway:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(829, "Airport") + "</font></td>";
                        break;
                    case PinPointLooks.Assisted:
                        html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(871, "Assisted") + "</font></td>";
                        break;
                    default:
                        html += "<td><font size=\"-1\">" + PinPointLook.ToString() + "</font></td>";
                        break;
                }
                html += "<td><font size=\"-1\">" + (ShowMenuPinPointView ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionRevertTime) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(385, "Auto-revert to SEND") + " (RT)</font></td>";
                // This chain tests two values and sends everything else to its last branch, so
                // RevertTimes.Off, and any undefined value, gets the off label.
                string txt = "";
                if (RevertTime == RevertTimes.Timeout8Min)
                {
                    txt = MultiLang.ml.ml_string(38, "8 Minutes");
                }
                else if (RevertTime == RevertTimes.Timeout4Min)
                {
                    txt = MultiLang.ml.ml_string(36, "4 Minutes");
                }
                else
                {
                    txt = MultiLang.ml.ml_string(31, "off");
                }
                html += "<td><font size=\"-1\">" + txt + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuRevertTime ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionNoAutoRevertInMotion) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(388, "No revert in motion") + " (RM)</font></td>";
                html += "<td><font size=\"-1\">" + (NoAutoRevertInMotion == Switchs.On ? MultiLang.ml.ml_string(33, "on") : MultiLang.ml.ml_string(31, "off")) + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuNoAutoRevertInMotion ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionGroupTestMode) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(390, "Group check distance") + " (GM)</font></td>";
                // Only Tour is tested; every other GroupTestModes value gets the sledding label.
                html += "<td><font size=\"-1\">" + (GroupTestMode == GroupTestModes.Tour ? MultiLang.ml.ml_string(40, "Touring (1m)") : MultiLang.ml.ml_string(39, "Sledding (5m)")) + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuGroupTestMode ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionGroupTestType) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(519, "Group check type") + " (GT)</font></td>";
                // Digital3D and Analog1D have their own labels. Auto and any other value fall to
                // the last branch.
                string txt = "";
                if (GroupTestType == GroupTestTypes.Digital3D)
                {
                    txt = MultiLang.ml.ml_string(520, "Digital 3D");
                }
                else if (GroupTestType == GroupTestTypes.Analog1D)
                {
                    txt = MultiLang.ml.ml_string(518, "Analog 1D");
                }
                else
                {
                    txt = MultiLang.ml.ml_string(506, "Auto");
                }
                html += "<td><font size=\"-1\">" + txt + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuGroupTestType ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionVitalInfo) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(389, "Vital data") + " (VD)</font></td>";
                string txt = "";
                // SendOnlyHiddenInSEND matches neither test, so it is shown with the off label,
                // the same as Off.
                if (VitalInfo == VitalInfos.SendOnly)
                {
                    txt = MultiLang.ml.ml_string(784, "send only");
                }
                else if (VitalInfo == VitalInfos.On)
                {
                    txt = MultiLang.ml.ml_string(33, "on");
                }
                else
                {
                    txt = MultiLang.ml.ml_string(31, "off");
                }
                html += "<td><font size=\"-1\">" + txt + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuVitalInfo ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionVitalSensorTest) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(393, "Vital sensor test") + " (V)</font></td>";
                html += "<td><font size=\"-1\">&nbsp;</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuVitalSensorTest ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionWLinkMode) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(45, "W-Link ") + " (WL)</font></td>";
                string txt = "";
                // Off and Default both reach the last branch and are shown with the off label.
                if (WLinkMode == WLinkModes.RegionEu)
                {
                    txt = MultiLang.ml.ml_string(769, "Region A (Europe)");
                }
                else if (WLinkMode == WLinkModes.RegionUs)
                {
                    txt = MultiLang.ml.ml_string(813, "Region B (US, CA, NZ)");
                }
                else
                {
                    txt = MultiLang.ml.ml_string(31, "off");
                }
                html += "<td><font size=\"-1\">" + txt + "</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuWLink ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionDarkMode) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(624, "Dark mode") + " (DM)</font></td>";
                html += "<td><font size=\"-1\">" + (DarkMode == Switchs.On ? MultiLang.ml.ml_string(33, "on") : MultiLang.ml.ml_string(31, "off")) + "</font></td>";
                // Dark mode has no show flag, so the device column always gets the No label;
                // silent mode below does the same.
                html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(382, "No") + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionSilentMode) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(626, "Silent mode") + " (SM)</font></td>";
                html += "<td><font size=\"-1\">" + (SilentMode == Switchs.On ? MultiLang.ml.ml_string(33, "on") : MultiLang.ml.ml_string(31, "off")) + "</font></td>";
                html += "<td><font size=\"-1\">" + MultiLang.ml.ml_string(382, "No") + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionCompassCalibration) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(462, "Calibrate device") + " (CC)</font></td>";
                html += "<td><font size=\"-1\">&nbsp;</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuCompassCalibration ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }
            if ((validSettings & DataSelectionDeviceReset) != 0)
            {
                html += "<tr><td><font size=\"-1\">" + MultiLang.ml.ml_string(391, "Reset device") + " (RS)</font></td>";
                html += "<td><font size=\"-1\">&nbsp;</font></td>";
                html += "<td><font size=\"-1\">" + (ShowMenuDeviceReset ? MultiLang.ml.ml_string(381, "Yes") : MultiLang.ml.ml_string(382, "No")) + "</font></td></tr>";
            }

            html += "</table></p></body></html>";

            return html;
        }
        
        /// <summary>
        /// Reads a multi-device file in which each child of the root is one entry holding
        /// Identifier and Configuration sections. Each entry becomes a fresh
        /// BeaconAutoConfiguration, and its settings pass through ReadConfiguration with the same
        /// licence gates. Elements that ReadConfiguration does not handle are checked for
        /// InventoryNumber and StartupPicture. On an uncaught exception it logs, sets node and
        /// returns false; the list keeps the entries finished before the failure.
        /// </summary>
        public static bool ReadFromBacFile(string fileName, Dongle dongle, out List<BeaconAutoConfiguration> autoConfigurationList, out string node)
        {
            // The entry being filled. It is null until the first depth-1 start tag and is replaced
            // by every later one.
            BeaconAutoConfiguration autoConfiguration = null;
            // The out list is assigned before anything can fail, so callers always get a list,
            // possibly empty.
            autoConfigurationList = new List<BeaconAutoConfiguration>();

            node = "";
            // nodeName holds the section name (depth 2) and currentNode the setting element (depth
            // 3 and below). Both start as None, so a failure before the first element reports
            // None.
            string nodeName = "None";
            string currentNode = "None";

            XmlTextReader configurationFile = null;
            try
            {
                configurationFile = new XmlTextReader(fileName);
                configurationFile.XmlResolver = null;
                while (configurationFile.Read())
                {
                    // Depth 1 is one entry, and every node here resets both names. A start tag
                    // begins a new entry, and its end tag adds that entry only if its Identifier
                    // reports IsValid, so entries without a valid identifier are dropped.
                    // Whitespace between entries just resets the names.
                    if (configurationFile.Depth == 1) // Konfiguration
                    {
                        nodeName = "None";
                        currentNode = "";
                        if (configurationFile.NodeType == XmlNodeType.Element)
                        {
                            autoConfiguration = new BeaconAutoConfiguration();
                        }
                        else if (configurationFile.NodeType == XmlNodeType.EndElement)
                        {
                            if (autoConfiguration != null && autoConfiguration.Identifier.IsValid)
                            {
                                autoConfigurationList.Add(autoConfiguration);
                            }
                        }
                    }
                    else if (configurationFile.Depth == 2) // Geraetename
                    {
                        if (configurationFile.NodeType == XmlNodeType.Element)
                        {
                            nodeName = configurationFile.Name;
                        }
                        else if (configurationFile.NodeType == XmlNodeType.EndElement)
                        {
                            nodeName = "None";
                        }
                    }
                    else
                    {
                        // Depth 3 and deeper track the setting element whose text comes next, and
                        // depth 0 (the root element) lands here as well.
                        if (configurationFile.NodeType == XmlNodeType.Element)
                        {
                            currentNode = configurationFile.Name;
                        }
                        else if (configurationFile.NodeType == XmlNodeType.EndElement)
                        {
                            currentNode = "";
                        }
                    }

                    // Text that comes before the first entry starts is ignored, because
                    // autoConfiguration is still null.
                    if (autoConfiguration != null && nodeName != null)
                    {
                        switch (nodeName)
                        {
                            case "Configuration":
                                if (configurationFile.NodeType == XmlNodeType.Text)
                                {
                                    // Configuration and Information are created on the first
                                    // setting text if the entry does not already have them.
                                    if (autoConfiguration.Configuration == null)
                                    {
                                        autoConfiguration.Configuration = new BeaconConfig();
                                    }
                                    if (autoConfiguration.Information == null)
                                    {
                                        autoConfiguration.Information = new BeaconInformation();
                                    }
                                    // ReadConfiguration returns false only for a null or unhandled
                                    // name. That lets InventoryNumber and StartupPicture inside
                                    // Configuration be stored on the entry's Information and
                                    // Picture instead of its BeaconConfig.
                                    if (!ReadConfiguration(configurationFile, currentNode, autoConfiguration.Configuration, dongle) && currentNode != null)
                                    {
                                        switch (currentNode)
                                        {
                                            case "InventoryNumber":
                                                autoConfiguration.Information.InventoryNumber = configurationFile.Value;
                                                break;
                                            case "StartupPicture":
                                                // The picture arrives as base64 text decoded into an
                                                // image. Any failure here, including a BeaconPicture
                                                // whose Status is not Valid, is caught and logged so
                                                // the rest of the file still loads; the entry's
                                                // Picture is then left unassigned.
                                                try
                                                {
                                                    byte[] imageBytes = Convert.FromBase64String(configurationFile.Value);
                                                    Stream imageStream = new MemoryStream(imageBytes);
                                                    // Image.FromStream is called with embedded color
                                                    // management and image-data validation both off. The
                                                    // memory stream is not disposed here, so it stays
                                                    // available to the image.
                                                    Image autoStartPicture = Image.FromStream(imageStream, false, false);
                                                    BeaconPicture autoStartPictureBeacon = new BeaconPicture(autoStartPicture);
                                                    if (autoStartPictureBeacon.Status == BeaconPicture.Stati.Valid)
                                                    {
                                                        autoConfiguration.Picture = autoStartPictureBeacon;
                                                    }
                                                    else
                                                    {
                                                        throw new Exception(string.Format("Image Failure: {0}", autoStartPictureBeacon.Status));
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    log.Error("Failed to set the StartupPicture by AutoKonfiguration", e);
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;
                            // Identifier text fills the entry's key fields. An InventoryNumber
                            // here goes to Identifier, while one inside Configuration goes to
                            // Information.
                            case "Identifier":
                                if (configurationFile.NodeType == XmlNodeType.Text)
                                {
                                    if (currentNode != null)
                                    {
                                        switch (currentNode)
                                        {
                                            case "SerialNumber":
                                                autoConfiguration.Identifier.SerialNumber = configurationFile.Value;
                                                break;
                                            case "InventoryNumber":
                                                autoConfiguration.Identifier.InventoryNumber = configurationFile.Value;
                                                break;
                                            case "MacAddress":
                                                // The MAC address is parsed as hexadecimal, so 1A2B
                                                // gives 6699. Text that is not hex, or that exceeds
                                                // 32 bits, throws, which ends the whole read with
                                                // false.
                                                autoConfiguration.Identifier.MacAddress = Convert.ToUInt32(configurationFile.Value, 16);
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                configurationFile.Close();
            }
            catch (Exception exception)
            {
                log.Error("Read configuration from file failed on node '" + currentNode + "'.", exception);
                node = currentNode;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies one setting text to beaconConfig according to its element name. Returns true for
        /// every handled name, including ones skipped by a licence gate, and false for a null or
        /// unknown name. Exceptions from Convert.ToBoolean or Enum.Parse are not caught here; they
        /// reach the calling reader, which stops and reports the element through node.
        /// </summary>
        private static bool ReadConfiguration(XmlTextReader configurationFile, string nodeName, BeaconConfig beaconConfig, Dongle dongle)
        {
            if (nodeName != null)
            {
                switch (nodeName)
                {
                    case "GroupTestAdj":
                        // Without the group-test licence the file's flag is skipped and the
                        // current value stays.
                        if (!dongle.LicenceCheckGroupTestShowHide)
                        {
                            break;
                        }
                        // Convert.ToBoolean accepts True or False in any letter case and throws
                        // FormatException on any other text.
                        beaconConfig.ShowMenuGroupTest = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "LanguageAdj":
                        beaconConfig.ShowMenuLanguage = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "Language":
                        // Enum.Parse here is case-sensitive and also accepts a numeric string, so
                        // 1 loads as Eng; an unknown name throws. The other enum cases below
                        // behave the same way.
                        beaconConfig.Language = (Languages)Enum.Parse(typeof(Languages), configurationFile.Value);
                        break;
                    case "ProfileAdj":
                        beaconConfig.ShowMenuProfile = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "Profile":
                        beaconConfig.Profile = (Profiles)Enum.Parse(typeof(Profiles), configurationFile.Value);
                        break;
                    case "ContrastAdj":
                        beaconConfig.ShowMenuContrast = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "OwnerAdj":
                        beaconConfig.ShowMenuOwner = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "Owner":
                        beaconConfig.Owner = configurationFile.Value;
                        break;
                    case "ServiceAdj":
                        beaconConfig.ShowMenuService = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "AnalogModeAdj":
                        beaconConfig.ShowMenuAnalogMode = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "AnalogModeExtendedAdj":
                        // Without the extended analog licence the flag from the file is skipped
                        // and ShowMenuAnalogModeExtended keeps its value.
                        if (!dongle.LicenceCheckAnalogModeExtended)
                        {
                            break;
                        }
                        beaconConfig.ShowMenuAnalogModeExtended = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "AnalogMode":
                        beaconConfig.AnalogMode = (AnalogModes)Enum.Parse(typeof(AnalogModes), configurationFile.Value);
                        break;
                    case "ToneAdj":
                        beaconConfig.ShowMenuTone = Convert.ToBoolean(configurationFile.Value);
                        break;
                    // AnalogToneAdj is accepted as a second name for the tone show flag.
                    case "AnalogToneAdj":
                        beaconConfig.ShowMenuTone = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "Tone":
                        beaconConfig.Tone = (Tones)Enum.Parse(typeof(Tones), configurationFile.Value);
                        break;
                    case "AnalogTone":
                        {
                            // AnalogTone holds a Switchs name. On selects Analog and any other
                            // parsed value selects Distance, so Direction cannot be set this way.
                            Switchs mySwitch = (Switchs)Enum.Parse(typeof(Switchs), configurationFile.Value);
                            if (mySwitch == Switchs.On)
                            {
                                beaconConfig.Tone = Tones.Analog;
                            }
                            else
                            {
                                beaconConfig.Tone = Tones.Distance;
                            }
                        }
                        break;
                    case "SearchModeAdj":
                        beaconConfig.ShowMenuSearchMode = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "SearchMode":
                        // Both Standard and Default parse to 1.
                        beaconConfig.SearchMode = (SearchModes)Enum.Parse(typeof(SearchModes), configurationFile.Value);
                        break;
                    case "PinPointAudioAdj":
                        beaconConfig.ShowMenuPinPointAudio = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "PinPointAudio":
                        beaconConfig.PinPointAudio = (Switchs)Enum.Parse(typeof(Switchs), configurationFile.Value);
                        break;
                    case "PinPointLookAdj":
                        beaconConfig.ShowMenuPinPointView = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "PinPointLook":
                        beaconConfig.PinPointLook = (PinPointLooks)Enum.Parse(typeof(PinPointLooks), configurationFile.Value);
                        break;
                    case "RevertTimeAdj":
                        beaconConfig.ShowMenuRevertTime = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "RevertTime":
                        beaconConfig.RevertTime = (RevertTimes)Enum.Parse(typeof(RevertTimes), configurationFile.Value);
                        break;
                    case "NoAutoRevertInMotionAdj":
                        beaconConfig.ShowMenuNoAutoRevertInMotion = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "NoAutoRevertInMotion":
                        beaconConfig.NoAutoRevertInMotion = (Switchs)Enum.Parse(typeof(Switchs), configurationFile.Value);
                        break;
                    case "GroupTestModeAdj":
                        beaconConfig.ShowMenuGroupTestMode = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "GroupTestMode":
                        beaconConfig.GroupTestMode = (GroupTestModes)Enum.Parse(typeof(GroupTestModes), configurationFile.Value);
                        break;
                    case "GroupTestTypeAdj":
                        beaconConfig.ShowMenuGroupTestType = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "GroupTestType":
                        beaconConfig.GroupTestType = (GroupTestTypes)Enum.Parse(typeof(GroupTestTypes), configurationFile.Value);
                        break;
                    case "VitalInfoAdj":
                        beaconConfig.ShowMenuVitalInfo = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "VitalInfoSendOnlyAdj":
                        // Without the vital-data licence this flag is skipped and keeps its
                        // current value.
                        if (!dongle.LicenceCheckVitalDataExtended)
                        {
                            break;
                        }
                        beaconConfig.ShowMenuVitalInfoExtended = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "VitalInfo":
                        // The value is parsed before the licence check, so an unknown name throws
                        // even without the licence. Without it, SendOnly is skipped and the
                        // previous VitalInfo stays; every other value, SendOnlyHiddenInSEND
                        // included, is stored.
                        VitalInfos vitalInfoValue = (VitalInfos)Enum.Parse(typeof(VitalInfos), configurationFile.Value);
                        if (vitalInfoValue == VitalInfos.SendOnly && !dongle.LicenceCheckVitalDataExtended)
                        {
                            break;
                        }
                        beaconConfig.VitalInfo = vitalInfoValue;
                        break;
                    case "VitalSensorTestAdj":
                        beaconConfig.ShowMenuVitalSensorTest = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "WLinkModeAdj":
                        beaconConfig.ShowMenuWLink = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "DarkMode":
                        beaconConfig.DarkMode = (Switchs)Enum.Parse(typeof(Switchs), configurationFile.Value);
                        break;
                    case "SilentMode":
                        beaconConfig.SilentMode = (Switchs)Enum.Parse(typeof(Switchs), configurationFile.Value);
                        break;
                    case "CompassCalibrationAdj":
                        beaconConfig.ShowMenuCompassCalibration = Convert.ToBoolean(configurationFile.Value);
                        break;
                    case "DeviceResetAdj":
                        beaconConfig.ShowMenuDeviceReset = Convert.ToBoolean(configurationFile.Value);
                        break;
                    default:
                        return false;
                }
            }
            // Reached only after a handled case or a null name, so the result is true exactly when
            // nodeName was not null.
            return nodeName != null;
        }

        /// <summary>
        /// Uses a single space as the separator.
        /// </summary>
        public string ToString(bool addName, bool addAdjustable, bool addOwner)
        {
            return ToString(addName, addAdjustable, addOwner, ' ');
        }

        /// <summary>
        /// Builds a compact code string in the fixed order G, L, PR, CO, O, SV, AM, TO, SL, T3, V3,
        /// RT, RM, GM, GT, VD, V, WL, DM, SM, CC, RS. Each segment is an optional name code
        /// (addName), an optional e or d for shown or hidden (addAdjustable), then a value code.
        /// Segments that have only a show flag are left out unless addAdjustable is set, and the
        /// owner appears only with addOwner.
        /// </summary>
        public string ToString(bool addName, bool addAdjustable, bool addOwner, char separator)
        {
            // For a new instance, with addName and addAdjustable true, addOwner false and a space
            // separator, the result is Ge LeGer PReB COe SVe AMeA TOdA SLd+ T3e+ V3eC RTe4 RMd+
            // GMeT GTd3 VDe+ Ve WLeA DMd- SMd- CCe RSe.
            string txt = "";

            // Group Test
            if (addAdjustable)
            {
                if (addName)
                {
                    txt += "G";
                }
                if (addAdjustable)
                {
                    if (ShowMenuGroupTest)
                    {
                        txt += "e";
                    }
                    else
                    {
                        txt += "d";
                    }
                }
            }

            // Leerzeichen
            if (txt.Length != 0)
            {
                // The separator after the group-test segment is added only if that segment
                // produced text, so without addAdjustable the string starts directly with the
                // language segment.
                txt += separator;
            }

            // Language
            if (addName)
            {
                txt += "L";
            }
            if (addAdjustable)
            {
                if (ShowMenuLanguage)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // The language uses its full enum name, such as Ger, rather than a one-letter code.
            txt += Language.ToString();
            txt += separator;

            // Profile
            if (addName)
            {
                txt += "PR";
            }
            if (addAdjustable)
            {
                if (ShowMenuProfile)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Profile codes: Basic B, Advanced A, Default D. An undefined value appends nothing.
            switch (Profile)
            {
                case Profiles.Basic:
                    txt += "B";
                    break;
                case Profiles.Advanced:
                    txt += "A";
                    break;
                case Profiles.Default:
                    txt += "D";
                    break;
                default:
                    break;
            }
            txt += separator;

            // Contrast
            if (addName)
            {
                txt += "CO";
            }
            if (addAdjustable)
            {
                if (ShowMenuContrast)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }

            // Owner
            if (addOwner)
            {
                // The owner segment brings its own leading separator, so it sits between contrast
                // and service.
                txt += separator;
                if (addName)
                {
                    txt += "O";
                }
                if (addAdjustable)
                {
                    if (ShowMenuOwner)
                    {
                        txt += "e";
                    }
                    else
                    {
                        txt += "d";
                    }
                }
                // The owner text goes through ReplaceDeviceNewlines with a space before being
                // appended.
                txt += BeaconFont.Instance().ReplaceDeviceNewlines(Owner, " ");
            }

            // Service
            if (addAdjustable)
            {
                // Service has only a show flag, so without addAdjustable the whole segment,
                // separator included, is left out.
                if (addName || addAdjustable)
                {
                    txt += separator;
                }
                if (addName)
                {
                    txt += "SV";
                }
                if (addAdjustable)
                {
                    if (ShowMenuService)
                    {
                        txt += "e";
                    }
                    else
                    {
                        txt += "d";
                    }
                }
            }
            // This separator always comes before analog mode, whatever the flags produced for
            // contrast, owner and service.
            txt += separator;


            // Analog Mode
            if (addName)
            {
                txt += "AM";
            }
            if (addAdjustable)
            {
                if (ShowMenuAnalogMode)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Analog mode codes are A, M, '-' and O; an undefined value appends nothing.
            switch (AnalogMode)
            {
                case AnalogModes.Auto:
                    txt += "A";
                    break;
                case AnalogModes.Manual:
                    txt += "M";
                    break;
                case AnalogModes.Off:
                    txt += "-";
                    break;
                case AnalogModes.Only:
                    txt += "O";
                    break;
            }
            txt += separator;


            // Analog Tone
            if (addName)
            {
                txt += "TO";
            }
            if (addAdjustable)
            {
                if (ShowMenuTone)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Tone codes: Distance D, Analog A, Direction C.
            switch (Tone)
            {
                case Tones.Distance:
                    txt += "D";
                    break;
                case Tones.Analog:
                    txt += "A";
                    break;
                case Tones.Direction:
                    txt += "C";
                    break;
            }
            txt += separator;


            // Search Mode
            if (addName)
            {
                txt += "SL";
            }
            if (addAdjustable)
            {
                if (ShowMenuSearchMode)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Standard, and its alias Default, prints '+' and Reduced prints '-'.
            switch (SearchMode)
            {
                case SearchModes.Reduced:
                    txt += "-";
                    break;
                case SearchModes.Standard:
                    txt += "+";
                    break;
            }
            txt += separator;


            // Pin Point Audio
            if (addName)
            {
                txt += "T3";
            }
            if (addAdjustable)
            {
                if (ShowMenuPinPointAudio)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Pin-point audio, no-auto-revert, dark mode and silent mode all use '+' for On and
            // '-' for anything else.
            txt += PinPointAudio == Switchs.On ? "+" : "-";
            txt += separator;


            // Pin Point Look
            if (addName)
            {
                txt += "V3";
            }
            if (addAdjustable)
            {
                if (ShowMenuPinPointView)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Pin-point look codes: Cross C, Arrow D, Runway R, Assisted A.
            switch (PinPointLook)
            {
                case PinPointLooks.Cross:
                    txt += "C";
                    break;
                case PinPointLooks.Arrow:
                    txt += "D";
                    break;
                case PinPointLooks.Runway:
                    txt += "R";
                    break;
                case PinPointLooks.Assisted:
                    txt += "A";
                    break;
            }
            txt += separator;


            // Revert Time
            if (addName)
            {
                txt += "RT";
            }
            if (addAdjustable)
            {
                if (ShowMenuRevertTime)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Revert time codes: 8, 4, or '-' for Off.
            switch (RevertTime)
            {
                case RevertTimes.Timeout8Min:
                    txt += "8";
                    break;
                case RevertTimes.Timeout4Min:
                    txt += "4";
                    break;
                case RevertTimes.Off:
                    txt += "-";
                    break;
            }
            txt += separator;


            // No Auto Revert in Motion
            if (addName)
            {
                txt += "RM";
            }
            if (addAdjustable)
            {
                if (ShowMenuNoAutoRevertInMotion)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            txt += NoAutoRevertInMotion == Switchs.On ? "+" : "-";
            txt += separator;


            // Group Test Mode
            if (addName)
            {
                txt += "GM";
            }
            if (addAdjustable)
            {
                if (ShowMenuGroupTestMode)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Tour gives T and every other value gives S.
            txt += GroupTestMode == GroupTestModes.Tour ? "T" : "S";
            txt += separator;


            // Group Test Analog/Digital
            if (addName)
            {
                txt += "GT";
            }
            if (addAdjustable)
            {
                if (ShowMenuGroupTestType)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // Group test type codes: Digital3D 3, Analog1D 1, Auto A.
            switch (GroupTestType)
            {
                case GroupTestTypes.Digital3D:
                    txt += "3";
                    break;
                case GroupTestTypes.Analog1D:
                    txt += "1";
                    break;
                case GroupTestTypes.Auto:
                    txt += "A";
                    break;
            }
            txt += separator;


            // Vital Info
            if (addName)
            {
                txt += "VD";
            }
            if (addAdjustable)
            {
                if (ShowMenuVitalInfo)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // The vital info value has no separator of its own; SendOnlyHiddenInSEND appends
            // nothing. The sensor-test segment adds one only with addAdjustable, and the separator
            // after it follows in either case.
            switch (VitalInfo)
            {
                case VitalInfos.On:
                    txt += "+";
                    break;
                case VitalInfos.SendOnly:
                    txt += "S";
                    break;
                case VitalInfos.Off:
                    txt += "-";
                    break;
            }

            // Vital Sensor Test
            if (addAdjustable)
            {
                if (addName || addAdjustable)
                {
                    txt += separator;
                }
                if (addName)
                {
                    txt += "V";
                }
                if (addAdjustable)
                {
                    if (ShowMenuVitalSensorTest)
                    {
                        txt += "e";
                    }
                    else
                    {
                        txt += "d";
                    }
                }
            }
            txt += separator;


            // WLink Mode
            if (addName)
            {
                txt += "WL";
            }
            if (addAdjustable)
            {
                if (ShowMenuWLink)
                {
                    txt += "e";
                }
                else
                {
                    txt += "d";
                }
            }
            // W-Link codes: RegionEu A, RegionUs B, Default D, Off '-'.
            switch (WLinkMode)
            {
                case WLinkModes.RegionEu:
                    txt += "A";
                    break;
                case WLinkModes.RegionUs:
                    txt += "B";
                    break;
                case WLinkModes.Default:
                    txt += "D";
                    break;
                case WLinkModes.Off:
                    txt += "-";
                    break;
            }
            txt += separator;


            // Dark Mode
            if (addName)
            {
                txt += "DM";
            }
            // Dark mode has no show flag, so d is written whenever addAdjustable is set; silent
            // mode below does the same.
            if (addAdjustable)
            {
                txt += "d";
            }
            txt += DarkMode == Switchs.On ? "+" : "-";
            txt += separator;


            // Silent Mode
            if (addName)
            {
                txt += "SM";
            }
            if (addAdjustable)
            {
                txt += "d";
            }
            // Silent mode is followed by no separator. The compass and reset segments add their
            // own only with addAdjustable, so without it the string ends here.
            txt += SilentMode == Switchs.On ? "+" : "-";

            // Compass Calibration
            if (addAdjustable)
            {
                // Compass calibration and device reset carry only show flags, so they appear only
                // with addAdjustable.
                if (addName || addAdjustable)
                {
                    txt += separator;
                }
                if (addName)
                {
                    txt += "CC";
                }
                if (addAdjustable)
                {
                    if (ShowMenuCompassCalibration)
                    {
                        txt += "e";
                    }
                    else
                    {
                        txt += "d";
                    }
                }
            }

            // Device Reset
            if (addAdjustable)
            {
                if (addName || addAdjustable)
                {
                    txt += separator;
                }
                if (addName)
                {
                    txt += "RS";
                }
                if (addAdjustable)
                {
                    if (ShowMenuDeviceReset)
                    {
                        txt += "e";
                    }
                    else
                    {
                        txt += "d";
                    }
                }
            }
            // The string has no trailing separator, because it ends with either the silent mode
            // value or the device reset flag.
            return txt;
        }
    }
}

/*
 * Records the outcome of one beacon function test, saves it to disk and renders it as a report.
 * Callers fill in device data and readings through properties. Many reading setters compare the
 * value against actualLimits and set the matching TestResults value, and most setters end in
 * TriggerChanged, which rewrites the XML report at FileFullName and raises ChangedEvent.
 * ReadTestReportFile loads such a file back into the same fields, and CreateHTMLCode and
 * WriteHTMLFile turn the fields into a printable HTML page. GetLimits must run before any setter
 * that checks limits, and within each test the reading setter that decides the result must be
 * called last.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Collections;
using TaldaLia.Auxiliary;
using TaldaLia.Predefines;
using TaldaLia.Properties;
using log4net;


namespace TaldaLia.Device
{

    /// <summary>
    /// Every reading field holds its type's MaxValue until it is set, and every result starts at
    /// TestResults.None. The DataLine methods treat that MaxValue as "not measured" and print an
    /// empty cell for it. ResetToDefaults restores this state; the constructor and
    /// ReadTestReportFile both call it before filling in data.
    /// </summary>
    public class BeaconFunctionTestResult
    {
        #region Members

        /// <summary>
        /// Used only by WriteTestReportFile and ReadTestReportFile. Each logs the exception that
        /// stopped it and returns false, so a failed save or load never reaches the caller as an
        /// exception.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// When false, every value cell in the HTML result rows is left as &amp;nbsp; and only the
        /// result text is shown. The XML report still stores every value whatever this flag says.
        /// </summary>
        private bool showValue;
        /// <summary>
        /// Name of the XML report inside filePath. SetFileName replaces this default with a name
        /// that ends in the upper-case overall result, and the TestOverAllResult setter swaps that
        /// ending whenever the result changes.
        /// </summary>
        private string fileName = "Testreport.btr";
        /// <summary>
        /// Folder part of FileFullName, kept without a trailing backslash because FileFullName adds
        /// one. The constructor sets it to Setup.TestReportFolderPath, and the FileFullName setter
        /// can change it.
        /// </summary>
        private string filePath = "";
        /// <summary>
        /// These two tags wrap the content of every cell in the rows built by the DataLine methods,
        /// so all result rows share one reduced font size. The header rows in CreateHTMLCode write
        /// the same font tag inline instead.
        /// </summary>
        private string tagResultFontSizeStart = "<font size=\"-3\">";
        private string tagResultFontSizeStop = "</font>";
        /// <summary>
        /// Licence flags read from the dongle in the constructor. They decide whether
        /// CreateHTMLCode prints the manufacturing date, the two operating-time rows and the
        /// procedure page. They are not in the XML report, so a loaded report is rendered with the
        /// flags of the instance that loads it.
        /// </summary>
        private bool dongleShowManufactoringDate;
        private bool dongleShowOperatingDuration;
        private bool dongleShowOperatingProcedure;
        /// <summary>
        /// Set by SetBeacon and only exposed through ActualBeacon. The report takes the model and
        /// the address out of it when SetBeacon runs; it does not read the object again later.
        /// </summary>
        private Beacon actualBeacon;
        private bool beaconOnAdapter;
        /// <summary>
        /// Written to the XML as the text True or False under WarningRtOff and parsed back with
        /// Convert.ToBoolean, so a loaded report keeps the warning line.
        /// </summary>
        private bool beaconWarningRtOff;
        /// <summary>
        /// Public field that is also reachable through SelfTestValue. Assigning the field directly
        /// skips the property, so selfTest is not derived and no report is written.
        /// </summary>
        public BeaconSelfTestResult selfTestValue;
        /// <summary>
        /// The version objects behind the beaconSwVersion and beaconHwVersion strings. GetLimits
        /// reads HwIndex, Major and Minor from them, so both property setters must run before it.
        /// ReadTestReportFile restores only the strings, and these objects stay null after a load.
        /// </summary>
        private SwVersion beaconSwVersionObj;
        private BeaconHwVersion beaconHwVersionObj;
        /// <summary>
        /// Holds crash dumps as text, one entry per dump. It stays null until BeaconCrashDumpList
        /// is set, and in that case WriteTestReportFile writes an empty CrashDumpList element.
        /// </summary>
        private ArrayList beaconCrashDumpList;
        public delegate void ChangedDelegate();
        /// <summary>
        /// Raised by TriggerChanged after every change, once the report has been saved when the
        /// change asks for that. Handlers run synchronously on the thread that called the setter.
        /// </summary>
        public event ChangedDelegate ChangedEvent;
        /// <summary>
        /// None means a step has not run yet. Running is set by the caller before a step. Aborted
        /// replaces Running when the overall result is set to Aborted. Passed and Failed come from
        /// the reading setters or from the caller.
        /// </summary>
        public enum TestResults { None, Running, Passed, Failed, Aborted };
        /// <summary>
        /// Result of the whole test. Its upper-case name is the last part of fileName after
        /// SetFileName, and the TestOverAllResult setter keeps that part in step with it.
        /// </summary>
        private BeaconFunctionTestResult.TestResults testOverAllResult;
        /// <summary>
        /// Moment the test started, taken in the constructor. It feeds the file name, the XML
        /// CreateDate and CreateTime elements and the HTML header. ReadTestReportFile replaces it
        /// with the time stored in the file.
        /// </summary>
        private DateTime actualServiceDateTime;
        /// <summary>
        /// Set through NextServiceDateTime, which also copies it into beaconNextServiceDate. Only
        /// that copy is saved and shown, so this field is lost when a report is loaded.
        /// </summary>
        private DateTime nextServiceDateTime;
        /// <summary>
        /// Text copies of the tester, dongle and tool data, taken in the constructor and written
        /// under TestSystem. Each starts as an empty string, so the report can still be written
        /// when the dongle calls fail.
        /// </summary>
        private string toolSwVersion;
        private string limitFileVersion;
        private string dongleSerialNumber;
        private string dongleSwVersion;
        private string testerSwVersion;
        /// <summary>
        /// DateTime.MinValue means the dongle has no service date. The XML then leaves out
        /// ServiceDate, and the HTML shows the maintenance-free text in place of a date.
        /// </summary>
        private DateTime dongleServiceDate;
        /// <summary>
        /// Serial number of the dongle's reference device, kept as text. CreateHTMLCode compares it
        /// with beaconSerialNumber to mark the tested device as the golden device.
        /// </summary>
        private string dongleGoldenDevice;
        /// <summary>
        /// Contact lines of the tester, already joined with &lt;br&gt; tags. CreateHTMLCode inserts
        /// it as markup, not as escaped text.
        /// </summary>
        private string operatorInfo;
        /// <summary>
        /// Data about the device under test, kept as display text. It is written under
        /// DeviceUnderTest and read back as strings, so a loaded report can be rendered without the
        /// original version or configuration objects.
        /// </summary>
        private string beaconSerialNumber;
        private string beaconMacAddress;
        private string beaconDeviceNumber;
        /// <summary>
        /// Holds the short region code chosen by the BeaconDeviceType setter ("JPN", "EU", "US" or
        /// "?"), not the enum value.
        /// </summary>
        private string beaconDeviceType;
        private string beaconInventoryNumber;
        private string beaconOwner;
        private string beaconSwVersion;
        private string beaconHwVersion;
        /// <summary>
        /// These dates stay DateTime.MinValue until their setters run. They are written and read
        /// back in DateTimeHelper's fixed date format.
        /// </summary>
        private DateTime beaconManufactoringDate;
        private DateTime beaconWarrantyDate;
        private DateTime beaconNextServiceDate;
        private string beaconConfiguration;
        /// <summary>
        /// Already formatted by StringHelper.SecondsToDaysHoursMinutes. Each is empty when the
        /// conversion threw, and the HTML labels them as d:hh:mm.
        /// </summary>
        private string beaconLifetimeTotal;
        private string beaconLifetimeSearch;
        /// <summary>
        /// The five visual results, deviceStartup, firmware and wlinkVisible have no readings. The
        /// caller sets them directly, and DataLine prints them with four empty value cells.
        /// </summary>
        private BeaconFunctionTestResult.TestResults visualMainSwitch;             			// visual test result
        private BeaconFunctionTestResult.TestResults visualDisplay;				// visual test result
        private BeaconFunctionTestResult.TestResults visualHousing;				// visual test result
        private BeaconFunctionTestResult.TestResults visualBatteryCase;			// visual test result
        private BeaconFunctionTestResult.TestResults visualBatteryContacts;		// visual test result
        private BeaconFunctionTestResult.TestResults deviceStartup;				// unit startup test-result
        private BeaconFunctionTestResult.TestResults firmware;						// firmware test-result
        private BeaconFunctionTestResult.TestResults wlinkVisible;					// Test-Result (Visual)
        private BeaconFunctionTestResult.TestResults wLink;						// Wireless link test-result
        private BeaconFunctionTestResult.TestResults selfTest;						// Self-test result
        private BeaconFunctionTestResult.TestResults current;						// Current consumption test-result
        /// <summary>
        /// Shows the pattern of every reading field: it holds its type's MaxValue until measured,
        /// which the XML stores as a number and the HTML shows as an empty cell.
        /// </summary>
        private  ushort currentValue;								// Measured value (current)
        private BeaconFunctionTestResult.TestResults environment;					// Ambient voltage in environment test-result
        private ushort environmentValueX;							// Measured value (environment x)
        private ushort environmentValueY;							// Measured value (environment y)
        private ushort environmentValueZ;							// Measured value (environment z)
        private BeaconFunctionTestResult.TestResults minVoltage;					// Minimum-Voltage test-result
        /// <summary>
        /// Signed reading that DataLineVoltage prints with a % suffix. The min-voltage test judges
        /// it together with minVoltageXAntTxValue when that value arrives.
        /// </summary>
        private short minVoltageValue;								// Measured value (VCC)
        private ushort minVoltageXAntTxValue;							// Measured value (X-ANT@TX)
        private BeaconFunctionTestResult.TestResults maxVoltage;					// Maximum-Voltage test-result
        private short maxVoltageValue;								// Measured value (VCC)
        private ushort maxVoltageXAntTxValue;							// Measured value (X-ANT@TX)
        private BeaconFunctionTestResult.TestResults antenna;						// Antenna test-result
        private ushort antennaXAntRxValue;							// Measured value (X-ANT@RX)
        private ushort antennaYAntRxValue;							// Measured value (Y-ANT@RX)
        private ushort antennaZAntRxValue;							// Measured value (Z-ANT@RX)
        private BeaconFunctionTestResult.TestResults frequency;					// Frequency accuracy test-result
        /// <summary>
        /// Absolute frequency, checked in that form against the limits. The HTML prints it as the
        /// offset from 457000, as traced in DataLineFrequency.
        /// </summary>
        private uint frequencyValue;								// Measured value (frequency)
        private BeaconFunctionTestResult.TestResults displayPattern;				// Display pattern test-result
        private BeaconFunctionTestResult.TestResults backlight;					// Backlight lamps test-result
        /// <summary>
        /// The on and off readings are judged only by their difference, on minus off, when
        /// BacklightOnValue is set.
        /// </summary>
        private ushort backlightOffValue;							// Measured value (backlight off)
        private ushort backlightOnValue;							// Measured value (backlight on)
        private BeaconFunctionTestResult.TestResults lightSensor;					// Light sensor test-result
        private ushort lightSensorEnvironmentValue;					// Measured value (environment)
        private ushort lightSensorFreeValue;						// Measured value (dut light-sensor free)
        private ushort lightSensorCoveredValue;						// Measured value (dut light-sensor covered)
        private BeaconFunctionTestResult.TestResults senderLed;					// Sender LED test-result
        private ushort senderLedOffValue;							// Measured value (sender led off)
        private ushort senderLedOnValue;							// Measured value (sender led on)
        private BeaconFunctionTestResult.TestResults keyBoard;						// KeyBoard test-result
        /// <summary>
        /// All key flags start false. The keyboard result is decided when KeyBoardSendValue is set.
        /// </summary>
        private bool keyBoardLeftValue;								// Measured value (key LEFT pressed)
        private bool keyBoardRightValue;							// Measured value (key RIGHT pressed)
        private bool keyBoardMarkValue;								// Measured value (key MARK pressed)
        private bool keyBoardSearchValue;							// Measured value (key SEARCH pressed)
        private bool keyBoardSendValue;								// Measured value (key SEND pressed)
        private BeaconFunctionTestResult.TestResults speaker;						// Speaker test-result
        private ushort speakerValue;								// Measured value (speaker)
        private ushort speakerAmbientValue;						// Measured value (ambient)
        private BeaconFunctionTestResult.TestResults earPhone;						// Earphone test-result
        private ushort earPhoneValue;								// Measured value (earphone)
        private BeaconFunctionTestResult.TestResults acceleration;					// Acceleration test-result
        /// <summary>
        /// Signed differences, so a range in the limit set may include negative values.
        /// </summary>
        private short accelerationXdiffValue;						// Measured value (x acceleration diff)
        private short accelerationYdiffValue;						// Measured value (y acceleration diff)
        private short accelerationZdiffValue;						// Measured value (z acceleration diff)
        private BeaconFunctionTestResult.TestResults compass;						// Compass test-result
        private BeaconFunctionTestResult.TestResults batteries;						// Batteries test-result
        private  short batteriesValue;								// Measured value (batteries)
        private BeaconFunctionTestResult.TestResults switchoff;                     // Shutdown Test-result
        /// <summary>
        /// Chosen by GetLimits and null until then. Every setter that compares a reading with it
        /// throws NullReferenceException while it is null.
        /// </summary>
        public LimitSet actualLimits;

        #endregion

        #region Properties

        public Beacon ActualBeacon
        {
            get
            {
                return actualBeacon;
            }
        }

        /// <summary>
        /// Plain flag with no side effects. It is not written to the report and does not raise
        /// ChangedEvent.
        /// </summary>
        public bool BeaconOnAdapter
        {
            get
            {
                return beaconOnAdapter;
            }
            set
            {
                beaconOnAdapter = value;
            }
        }

        /// <summary>
        /// Set only through SetTesterModel. GetLimits passes it to the limit lookup, so it must be
        /// set first.
        /// </summary>
        public TesterModel TesterModel { get; private set; }

        /// <summary>
        /// Set by SetBeacon or read from a report. It decides which rows CreateHTMLCode prints and
        /// whether the keyboard test needs the left key.
        /// </summary>
        public DeviceModel BeaconDeviceModel { get; private set; }

        /// <summary>
        /// Unlike most setters, this one does not save the report. The new serial number reaches
        /// the file on the next saving change or on SetFileName.
        /// </summary>
        public string BeaconSerialNumber
        {
            get
            {
                return beaconSerialNumber;
            }
            set
            {
                beaconSerialNumber = value;
            }
        }

        /// <summary>
        /// Write-only, and it does not save the report. The number reaches the XML on the next
        /// change that saves.
        /// </summary>
        public string BeaconDeviceNumber
        {
            set
            {
                beaconDeviceNumber = value;
            }
        }

        /// <summary>
        /// Stores a short region code as text in place of the enum, so the XML and the HTML show
        /// the code directly. The switch maps None to "JPN", Europe to "EU" and Usa to "US", and
        /// any other member becomes "?". The report is not saved here.
        /// </summary>
        public DeviceType BeaconDeviceType
        {
            set
            {
                switch (value)
                {
                    case DeviceType.None:
                        beaconDeviceType = "JPN";
                        break;
                    case DeviceType.Europe:
                        beaconDeviceType = "EU";
                        break;
                    case DeviceType.Usa:
                        beaconDeviceType = "US";
                        break;
                    default:
                        beaconDeviceType = "?";
                        break;
                }
            }
        }

        public string BeaconInventoryNumber
        {
            set
            {
                beaconInventoryNumber = value;
            }
        }

        /// <summary>
        /// Keeps the object for GetLimits and its ToString text for the report. A null value throws
        /// at ToString before either field changes. Neither setter in this pair saves the report.
        /// </summary>
        public SwVersion BeaconSwVersion
        {
            get
            {
                return beaconSwVersionObj;
            }
            set
            {
                beaconSwVersion = value.ToString();
                beaconSwVersionObj = value;
            }
        }

        /// <summary>
        /// Same pattern as BeaconSwVersion: the text goes to the report, and the object gives
        /// GetLimits its HwIndex. A null value throws NullReferenceException.
        /// </summary>
        public BeaconHwVersion BeaconHwVersion
        {
            set
            {
                beaconHwVersion = value.ToString();
                beaconHwVersionObj = value;
            }
        }

        /// <summary>
        /// Written to the XML by enum name. ReadTestReportFile parses it back with Enum.Parse and
        /// falls back to BatteryType.Unknown when the name does not match.
        /// </summary>
        public BatteryType BeaconBatteryType { get; set; }

        /// <summary>
        /// Localised text for the HTML battery row. Only Alkaline and Lithium have texts, so any
        /// other type, Unknown included, gives an empty cell.
        /// </summary>
        public string BeaconBatteryTypeText
        {
            get
            {
                switch( BeaconBatteryType )
                {
                    case BatteryType.Alkaline:
                        return MultiLang.ml.ml_string( 848, "Alkaline" );

                    case BatteryType.Lithium:
                        return MultiLang.ml.ml_string( 849, "Lithium" );
                }
                return "";
            }
        }

        /// <summary>
        /// Takes a duration in seconds and keeps only the formatted text. If the formatting throws,
        /// the text becomes empty and the exception never reaches the caller, and the report is
        /// saved either way.
        /// </summary>
        public uint BeaconLifeTime
        {
            set
            {
                try
                {
                    beaconLifetimeTotal = StringHelper.SecondsToDaysHoursMinutes( value, true );
                }
                catch
                {
                    beaconLifetimeTotal = "";
                }
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Same conversion as BeaconLifeTime. The result is kept as the search-mode time shown next
        /// to the total operating duration.
        /// </summary>
        public uint BeaconRxTime
        {
            set
            {
                try
                {
                    beaconLifetimeSearch = StringHelper.SecondsToDaysHoursMinutes( value, true );
                }
                catch
                {
                    beaconLifetimeSearch = "";
                }
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Each call replaces the list with a new ArrayList holding the ToString text of each dump.
        /// An exception during the loop, a null value included, is swallowed and keeps the dumps
        /// added so far. The report is saved in every case.
        /// </summary>
        public BeaconCrashDumpList BeaconCrashDumpList
        {
            set
            {
                beaconCrashDumpList = new ArrayList();
                try
                {
                    foreach( BeaconCrashDump crashDump in value )
                    {
                        beaconCrashDumpList.Add( crashDump.ToString() );
                    }
                }
                catch
                {}
                TriggerChanged( true );
            }
        }


        public DateTime BeaconManufactoringDate
        {
            set
            {
                beaconManufactoringDate = value;
                TriggerChanged( true );
            }
        }

        public DateTime BeaconWarrantyDate
        {
            set
            {
                beaconWarrantyDate = value;
                TriggerChanged( true );
            }
        }

        public DateTime BeaconNextServiceDate
        {
            set
            {
                beaconNextServiceDate = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Keeps the configuration as the text returned by ToString(true, true, true), plus the
        /// owner name. CreateHTMLCode shows both only for DeviceModel.Pulse.
        /// </summary>
        public BeaconConfig BeaconConfiguration
        {
            set
            {
                // value must not be null. RevertTimes.Off sets the warning flag, which the Pulse
                // settings block prints in red.
                beaconConfiguration = value.ToString( true, true, true );
                // The flag is cleared first, so that a later configuration that has a revert time
                // removes a warning left by an earlier one.
                beaconWarningRtOff = false;
                if( value.RevertTime == BeaconConfig.RevertTimes.Off )
                {
                    beaconWarningRtOff = true;
                }
                beaconOwner = value.Owner;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Joins filePath and fileName with one backslash. The setter splits at the last backslash,
        /// so "dir\sub\a.btr" gives folder "dir\sub" and name "a.btr". A value with no backslash
        /// makes pos -1, and Substring then throws ArgumentOutOfRangeException.
        /// </summary>
        public string FileFullName
        {
            get
            {
                return filePath + "\\" + fileName;
            }
            set
            {
                int pos = value.LastIndexOf( "\\" );
                filePath = value.Substring( 0, pos );
                fileName = value.Substring( pos + 1 );
            }
        }

        /// <summary>
        /// Fixed path in the report folder. It equals FileFullName only while fileName still has
        /// its default value and filePath is the report folder.
        /// </summary>
        public string TemporaryPreviewFileName
        {
            get
            {
                return Setup.TestReportFolderPath + "\\Testreport.btr";
            }
        }

        public bool ShowValue
        {
            get
            {
                return showValue;
            }
            set
            {
                showValue = value;
            }
        }

        /// <summary>
        /// Setting the overall result deletes the current report, turns running steps into Aborted
        /// when the new result is Aborted, renames fileName to carry the new result, and saves
        /// under that name.
        /// </summary>
        public  BeaconFunctionTestResult.TestResults TestOverAllResult
        {
            get
            {
                return testOverAllResult;
            }
            set
            {
                // The old file is deleted first because the rename below changes FileFullName;
                // otherwise the file named after the previous result would stay in the folder. A
                // missing or locked file is ignored.
                try
                {
                    File.Delete( FileFullName );
                }
                catch
                {}
                testOverAllResult = value;

                // Only steps that are still Running become Aborted. Finished steps keep Passed or
                // Failed, and steps not started keep None, so the report shows where the run
                // stopped.
                if ( testOverAllResult == BeaconFunctionTestResult.TestResults.Aborted )
                {
                    if ( visualMainSwitch == BeaconFunctionTestResult.TestResults.Running )
                    {
                        visualMainSwitch = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( visualDisplay == BeaconFunctionTestResult.TestResults.Running )
                    {
                        visualDisplay = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( visualHousing == BeaconFunctionTestResult.TestResults.Running )
                    {
                        visualHousing = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( visualBatteryCase == BeaconFunctionTestResult.TestResults.Running )
                    {
                        visualBatteryCase = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( visualBatteryContacts == BeaconFunctionTestResult.TestResults.Running )
                    {
                        visualBatteryContacts = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( deviceStartup == BeaconFunctionTestResult.TestResults.Running )
                    {
                        deviceStartup = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( firmware == BeaconFunctionTestResult.TestResults.Running )
                    {
                        firmware = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( wlinkVisible == BeaconFunctionTestResult.TestResults.Running )
                    {
                        wlinkVisible = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( wLink == BeaconFunctionTestResult.TestResults.Running )
                    {
                        wLink = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( current == BeaconFunctionTestResult.TestResults.Running )
                    {
                        current = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( selfTest == BeaconFunctionTestResult.TestResults.Running )
                    {
                        selfTest = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( environment == BeaconFunctionTestResult.TestResults.Running )
                    {
                        environment = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( minVoltage == BeaconFunctionTestResult.TestResults.Running )
                    {
                        minVoltage = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( maxVoltage == BeaconFunctionTestResult.TestResults.Running )
                    {
                        maxVoltage = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( antenna == BeaconFunctionTestResult.TestResults.Running )
                    {
                        antenna = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( frequency == BeaconFunctionTestResult.TestResults.Running )
                    {
                        frequency = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( displayPattern == BeaconFunctionTestResult.TestResults.Running )
                    {
                        displayPattern = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( backlight == BeaconFunctionTestResult.TestResults.Running )
                    {
                        backlight = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( lightSensor == BeaconFunctionTestResult.TestResults.Running )
                    {
                        lightSensor = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( senderLed == BeaconFunctionTestResult.TestResults.Running )
                    {
                        senderLed = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( keyBoard == BeaconFunctionTestResult.TestResults.Running )
                    {
                        keyBoard = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( speaker == BeaconFunctionTestResult.TestResults.Running )
                    {
                        speaker = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( earPhone == BeaconFunctionTestResult.TestResults.Running )
                    {
                        earPhone = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( compass == BeaconFunctionTestResult.TestResults.Running )
                    {
                        compass = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( acceleration == BeaconFunctionTestResult.TestResults.Running )
                    {
                        acceleration = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( batteries == BeaconFunctionTestResult.TestResults.Running )
                    {
                        batteries = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                    if ( switchoff == BeaconFunctionTestResult.TestResults.Running )
                    {
                        switchoff = BeaconFunctionTestResult.TestResults.Aborted;
                    }
                }
                // Swaps the result part of the name. For example, "AABB_I7_S9_RUNNING.btr" with
                // result Passed becomes "AABB_I7_S9_PASSED.btr". Only the upper-case tokens
                // RUNNING, FAILED and PASSED are searched, and Replace is case-sensitive, so they
                // must be written in upper case as SetFileName does.
                fileName = fileName.Replace( BeaconFunctionTestResult.TestResults.Running.ToString().ToUpper(), testOverAllResult.ToString().ToUpper() );
                fileName = fileName.Replace( BeaconFunctionTestResult.TestResults.Failed.ToString().ToUpper(), testOverAllResult.ToString().ToUpper() );
                fileName = fileName.Replace( BeaconFunctionTestResult.TestResults.Passed.ToString().ToUpper(), testOverAllResult.ToString().ToUpper() );

                // Saves the report under the new name. Together with the delete above, this leaves
                // one file per test.
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// True as soon as any single step result is Failed. Aborted, Running and None steps do not
        /// count, and testOverAllResult itself is not checked.
        /// </summary>
        public bool AnyTestFailed
        {
            get
            {
                return
                    visualMainSwitch == BeaconFunctionTestResult.TestResults.Failed ||
                    visualDisplay == BeaconFunctionTestResult.TestResults.Failed ||
                    visualHousing == BeaconFunctionTestResult.TestResults.Failed ||
                    visualBatteryCase == BeaconFunctionTestResult.TestResults.Failed ||
                    visualBatteryContacts == BeaconFunctionTestResult.TestResults.Failed ||
                    deviceStartup == BeaconFunctionTestResult.TestResults.Failed ||
                    firmware == BeaconFunctionTestResult.TestResults.Failed ||
                    wlinkVisible == BeaconFunctionTestResult.TestResults.Failed ||
                    wLink == BeaconFunctionTestResult.TestResults.Failed ||
                    selfTest == BeaconFunctionTestResult.TestResults.Failed ||
                    environment == BeaconFunctionTestResult.TestResults.Failed ||
                    current == BeaconFunctionTestResult.TestResults.Failed ||
                    minVoltage == BeaconFunctionTestResult.TestResults.Failed ||
                    maxVoltage == BeaconFunctionTestResult.TestResults.Failed ||
                    antenna == BeaconFunctionTestResult.TestResults.Failed ||
                    frequency == BeaconFunctionTestResult.TestResults.Failed ||
                    displayPattern == BeaconFunctionTestResult.TestResults.Failed ||
                    backlight == BeaconFunctionTestResult.TestResults.Failed ||
                    lightSensor == BeaconFunctionTestResult.TestResults.Failed ||
                    senderLed == BeaconFunctionTestResult.TestResults.Failed ||
                    keyBoard == BeaconFunctionTestResult.TestResults.Failed ||
                    speaker == BeaconFunctionTestResult.TestResults.Failed ||
                    earPhone == BeaconFunctionTestResult.TestResults.Failed ||
                    acceleration == BeaconFunctionTestResult.TestResults.Failed ||
                    compass == BeaconFunctionTestResult.TestResults.Failed ||
                    batteries == BeaconFunctionTestResult.TestResults.Failed ||
                    switchoff == BeaconFunctionTestResult.TestResults.Failed;
            }
        }

        /// <summary>
        /// Read-only outside the class. It changes only in the constructor, through
        /// ResetToDefaults, or when a report is loaded.
        /// </summary>
        public DateTime ActualServiceDateTime
        {
            get
            {
                return actualServiceDateTime;
            }
        }

        /// <summary>
        /// The setter also goes through BeaconNextServiceDate, so the saved NextServiceDate and the
        /// HTML follow this value and the report is rewritten.
        /// </summary>
        public DateTime NextServiceDateTime
        {
            get
            {
                return nextServiceDateTime;
            }
            set
            {
                nextServiceDateTime = value;
                BeaconNextServiceDate = nextServiceDateTime;
            }
        }

        #region LIGHT_TEST

        #region Visual

        /// <summary>
        /// The result setters in this region store the value and save the report. The caller
        /// decides Passed or Failed after the operator's visual check.
        /// </summary>
        public  BeaconFunctionTestResult.TestResults VisualMainSwitch
        {
            get
            {
                return visualMainSwitch;
            }
            set
            {
                visualMainSwitch = value;
                TriggerChanged( true );
            }
        }

        public  BeaconFunctionTestResult.TestResults VisualDisplay
        {
            get
            {
                return visualDisplay;
            }
            set
            {
                visualDisplay = value;
                TriggerChanged( true );
            }
        }

        public BeaconFunctionTestResult.TestResults VisualHousing
        {
            get
            {
                return visualHousing;
            }
            set
            {
                visualHousing = value;
                TriggerChanged( true );
            }
        }

        public BeaconFunctionTestResult.TestResults VisualBatteryCase
        {
            get
            {
                return visualBatteryCase;
            }
            set
            {
                visualBatteryCase = value;
                TriggerChanged( true );
            }
        }

        public BeaconFunctionTestResult.TestResults VisualBatteryContacts
        {
            get
            {
                return visualBatteryContacts;
            }
            set
            {
                visualBatteryContacts = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Write-only. The value is only visible through the XML report, AnyTestFailed and the HTML
        /// row.
        /// </summary>
        public BeaconFunctionTestResult.TestResults DeviceStartup
        {
            set
            {
                deviceStartup = value;
                TriggerChanged( true );
            }
        }

        public BeaconFunctionTestResult.TestResults Firmware
        {
            set
            {
                firmware = value;
                TriggerChanged( true );
            }
        }

        public BeaconFunctionTestResult.TestResults WlinkVisible
        {
            set
            {
                wlinkVisible = value;
                TriggerChanged( true );
            }
        }

        #endregion

        #region Selftest

        public BeaconFunctionTestResult.TestResults SelfTest
        {
            get
            {
                return selfTest;
            }
            set
            {
                selfTest = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Stores the self-test detail and derives SelfTest from IsSelfTestPassed, so a null value
        /// throws. The report is saved through the SelfTest setter.
        /// </summary>
        public BeaconSelfTestResult SelfTestValue
        {
            get
            {
                return selfTestValue;
            }
            set
            {
                selfTestValue = value;
                if( selfTestValue.IsSelfTestPassed() )
                {
                    SelfTest = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    SelfTest = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Environment

        /// <summary>
        /// The caller sets this to Running before sending the three axis readings. The reading
        /// setters change it only while it is still Running.
        /// </summary>
        public BeaconFunctionTestResult.TestResults Environment
        {
            get
            {
                return environment;
            }
            set
            {
                environment = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Can only set Failed; a value in range leaves the test Running for Y and Z. With limits
        /// 100 to 200, X = 250 sets Failed, and later Y or Z cannot undo that because the test is
        /// no longer Running. None of the axis values is saved.
        /// </summary>
        public  ushort EnvironmentValueX
        {
            get
            {
                return environmentValueX;
            }
            set
            {
                environmentValueX = value;
                if( Environment == BeaconFunctionTestResult.TestResults.Running )
                {
                    if( value > actualLimits.EnvironmentValueMax || value < actualLimits.EnvironmentValueMin )
                    {
                        Environment = BeaconFunctionTestResult.TestResults.Failed;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as X: an out-of-range Y fails the test while it is Running, and an in-range Y
        /// changes nothing.
        /// </summary>
        public ushort EnvironmentValueY
        {
            get
            {
                return environmentValueY;
            }
            set
            {
                environmentValueY = value;
                if( Environment == BeaconFunctionTestResult.TestResults.Running )
                {
                    if( value > actualLimits.EnvironmentValueMax || value < actualLimits.EnvironmentValueMin )
                    {
                        Environment = BeaconFunctionTestResult.TestResults.Failed;
                    }
                }
            }
        }

        /// <summary>
        /// The last axis decides. If the test is still Running, an in-range Z gives Passed and an
        /// out-of-range Z gives Failed. Sending Z before X or Y ends the Running state early, so a
        /// later bad X or Y is ignored. The order must be X, Y, then Z.
        /// </summary>
        public ushort EnvironmentValueZ
        {
            get
            {
                return environmentValueZ;
            }
            set
            {
                environmentValueZ = value;
                if ( Environment == BeaconFunctionTestResult.TestResults.Running )
                {
                    if( value <= actualLimits.EnvironmentValueMax &&
                        value >= actualLimits.EnvironmentValueMin )
                    {
                        Environment = BeaconFunctionTestResult.TestResults.Passed;
                    }
                    else
                    {
                        Environment = BeaconFunctionTestResult.TestResults.Failed;
                    }
                }
            }
        }

        #endregion

        #region Current

        public BeaconFunctionTestResult.TestResults Current
        {
            get
            {
                return current;
            }
            set
            {
                current = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Decides Current on every write, with no Running check. With limits 10 to 50, 30 gives
        /// Passed and 60 gives Failed; both bounds are inclusive, so 50 passes. actualLimits must
        /// be set first.
        /// </summary>
        public  ushort CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
                if( currentValue <= actualLimits.CurrentValueMax &&
                    currentValue >= actualLimits.CurrentValueMin )
                {
                    Current = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Current = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region MinVoltage

        public BeaconFunctionTestResult.TestResults MinVoltage
        {
            get
            {
                return minVoltage;
            }
            set
            {
                minVoltage = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Only stores the reading and saves. The pass decision waits for MinVoltageXAntTxValue,
        /// which reads this field, so this value must be set first.
        /// </summary>
        public  short MinVoltageValue
        {
            get
            {
                return minVoltageValue;
            }
            set
            {
                minVoltageValue = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Passes only when both the antenna reading and the supply reading stored earlier lie
        /// inside their own inclusive ranges. One reading outside its range fails the whole
        /// min-voltage step.
        /// </summary>
        public  ushort MinVoltageXAntTxValue
        {
            get
            {
                return minVoltageXAntTxValue;
            }
            set
            {
                minVoltageXAntTxValue = value;
                if( minVoltageXAntTxValue <= actualLimits.MinVoltageXAntTxValueMax &&
                    minVoltageXAntTxValue >= actualLimits.MinVoltageXAntTxValueMin &&
                    minVoltageValue <= actualLimits.MinVoltageValueMax &&
                    minVoltageValue >= actualLimits.MinVoltageValueMin)
                {
                    MinVoltage = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    MinVoltage = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region MaxVoltage

        public BeaconFunctionTestResult.TestResults MaxVoltage
        {
            get
            {
                return maxVoltage;
            }
            set
            {
                maxVoltage = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Only stores the reading and saves. MaxVoltageXAntTxValue judges it later, so this value
        /// must come first.
        /// </summary>
        public  short MaxVoltageValue
        {
            get
            {
                return maxVoltageValue;
            }
            set
            {
                maxVoltageValue = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Same two-range rule as the min-voltage step, checked against the MaxVoltage limits.
        /// </summary>
        public  ushort MaxVoltageXAntTxValue
        {
            get
            {
                return maxVoltageXAntTxValue;
            }
            set
            {
                maxVoltageXAntTxValue = value;
                if( maxVoltageXAntTxValue <= actualLimits.MaxVoltageXAntTxValueMax &&
                    maxVoltageXAntTxValue >= actualLimits.MaxVoltageXAntTxValueMin &&
                    maxVoltageValue <= actualLimits.MaxVoltageValueMax &&
                    maxVoltageValue >= actualLimits.MaxVoltageValueMin )
                {
                    MaxVoltage = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    MaxVoltage = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }
        #endregion

        #region Antenna

        public BeaconFunctionTestResult.TestResults Antenna
        {
            get
            {
                return antenna;
            }
            set
            {
                antenna = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// X and Y only store and save. AntennaZAntRxValue checks all three, so it must be set
        /// last.
        /// </summary>
        public  ushort AntennaXAntRxValue
        {
            get
            {
                return antennaXAntRxValue;
            }
            set
            {
                antennaXAntRxValue = value;
                TriggerChanged( true );
            }
        }

        public ushort AntennaYAntRxValue
        {
            get
            {
                return antennaYAntRxValue;
            }
            set
            {
                antennaYAntRxValue = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// All three axis readings must be inside their own ranges; one axis out of range fails the
        /// antenna test. An X or Y that was never set still holds ushort.MaxValue when Z arrives,
        /// and it is judged at that value.
        /// </summary>
        public  ushort AntennaZAntRxValue
        {
            get
            {
                return antennaZAntRxValue;
            }
            set
            {
                antennaZAntRxValue = value;
                if( antennaXAntRxValue <= actualLimits.AntennaXAntRxValueMax &&
                    antennaXAntRxValue >= actualLimits.AntennaXAntRxValueMin &&
                    antennaYAntRxValue <= actualLimits.AntennaYAntRxValueMax &&
                    antennaYAntRxValue >= actualLimits.AntennaYAntRxValueMin &&
                    antennaZAntRxValue <= actualLimits.AntennaZAntRxValueMax &&
                    antennaZAntRxValue >= actualLimits.AntennaZAntRxValueMin )
                {
                    Antenna = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Antenna = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Frequency

        public BeaconFunctionTestResult.TestResults Frequency
        {
            get
            {
                return frequency;
            }
            set
            {
                frequency = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Compares the absolute frequency with inclusive limits and sets Frequency on every write,
        /// with no Running check.
        /// </summary>
        public  uint FrequencyValue
        {
            get
            {
                return frequencyValue;
            }
            set
            {
                frequencyValue = value;
                if( frequencyValue <= actualLimits.FrequencyValueMax &&
                    frequencyValue >= actualLimits.FrequencyValueMin )
                {
                    Frequency = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Frequency = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region DisplayPattern

        public  BeaconFunctionTestResult.TestResults DisplayPattern
        {
            get
            {
                return displayPattern;
            }
            set
            {
                displayPattern = value;
                TriggerChanged( true );
            }
        }

        #endregion

        #region Backlight

        public  BeaconFunctionTestResult.TestResults Backlight
        {
            get
            {
                return backlight;
            }
            set
            {
                backlight = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Only stores and saves. BacklightOnValue uses it to form the difference, so the off
        /// reading must be set first.
        /// </summary>
        public  ushort BacklightOffValue
        {
            get
            {
                return backlightOffValue;
            }
            set
            {
                backlightOffValue = value;
                TriggerChanged( true );
            }
        }

        public  ushort BacklightOnValue
        {
            get
            {
                return backlightOnValue;
            }
            set
            {
                backlightOnValue = value;
                // The ushort operands are promoted to int, so the difference can go negative
                // instead of wrapping. Off 500 and on 300 give -200, which fails unless
                // BacklightDeltaValueMin allows it. Off 100 and on 700 give 600, which is checked
                // against the delta range.
                if( ( backlightOnValue - backlightOffValue ) <= actualLimits.BacklightDeltaValueMax &&
                    ( backlightOnValue - backlightOffValue ) >= actualLimits.BacklightDeltaValueMin )
                {
                    Backlight = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Backlight = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region LightSensor

        public  BeaconFunctionTestResult.TestResults LightSensor
        {
            get
            {
                return lightSensor;
            }
            set
            {
                lightSensor = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Only stores and saves. The check runs in LightSensorEnvironmentCheck when
        /// LightSensorCoveredValue is set.
        /// </summary>
        public ushort LightSensorEnvironmentValue
        {
            get
            {
                return lightSensorEnvironmentValue;
            }
            set
            {
                lightSensorEnvironmentValue = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Checks the ambient reading alone against its inclusive range. LightSensorCoveredValue
        /// uses it, and callers can also read it on its own.
        /// </summary>
        public bool LightSensorEnvironmentCheck
        {
            get
            {
                return ( lightSensorEnvironmentValue <= actualLimits.LightSensorEnvironmentValueMax &&
                    lightSensorEnvironmentValue >= actualLimits.LightSensorEnvironmentValueMin );
            }
        }

        /// <summary>
        /// Only stores and saves. LightSensorDutCheck uses it as the first operand of the
        /// difference.
        /// </summary>
        public ushort LightSensorFreeValue
        {
            get
            {
                return lightSensorFreeValue;
            }
            set
            {
                lightSensorFreeValue = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Decides LightSensor from both checks, so the environment and free readings must be set
        /// before this one. Both checks must hold: ambient in range and the free-minus-covered
        /// difference in range.
        /// </summary>
        public ushort LightSensorCoveredValue
        {
            get
            {
                return lightSensorCoveredValue;
            }
            set
            {
                lightSensorCoveredValue = value;
                if( LightSensorEnvironmentCheck && LightSensorDutCheck )
                {
                    LightSensor = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    LightSensor = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        /// <summary>
        /// The difference is computed in int, so it can be negative. Free 800 and covered 200 give
        /// 600, which is checked against LightSensorDeltaValueMin and Max; covered 900 gives -100.
        /// </summary>
        public bool LightSensorDutCheck
        {
            get
            {
                return ( lightSensorFreeValue - lightSensorCoveredValue ) <= actualLimits.LightSensorDeltaValueMax &&
                    ( lightSensorFreeValue - lightSensorCoveredValue ) >= actualLimits.LightSensorDeltaValueMin;
            }
        }

        #endregion

        #region SenderLed

        public BeaconFunctionTestResult.TestResults SenderLed
        {
            get
            {
                return senderLed;
            }
            set
            {
                senderLed = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Only stores and saves. SenderLedOnValue forms the difference with it, so the off reading
        /// must come first.
        /// </summary>
        public  ushort SenderLedOffValue
        {
            get
            {
                return senderLedOffValue;
            }
            set
            {
                senderLedOffValue = value;
                TriggerChanged( true );
            }
        }

        public  ushort SenderLedOnValue
        {
            get
            {
                return senderLedOnValue;
            }
            set
            {
                senderLedOnValue = value;
                // Same signed int difference as the backlight step: off 40 and on 540 give 500,
                // and on below off gives a negative value that must lie within the delta limits to
                // pass.
                if( ( senderLedOnValue - senderLedOffValue ) <= actualLimits.SenderLedDeltaValueMax &&
                    ( senderLedOnValue - senderLedOffValue ) >= actualLimits.SenderLedDeltaValueMin )
                {
                    SenderLed = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    SenderLed = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Keyboard

        public BeaconFunctionTestResult.TestResults KeyBoard
        {
            get
            {
                return keyBoard;
            }
            set
            {
                keyBoard = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Each key flag is stored and saved, and none of them decides the result alone.
        /// KeyBoardSendValue checks them, so it must be set last.
        /// </summary>
        public bool KeyBoardLeftValue
        {
            set
            {
                keyBoardLeftValue = value;
                TriggerChanged( true );
            }
        }

        public bool KeyBoardRightValue
        {
            set
            {
                keyBoardRightValue = value;
                TriggerChanged( true );
            }
        }

        public bool KeyBoardMarkValue
        {
            set
            {
                keyBoardMarkValue = value;
                TriggerChanged( true );
            }
        }

        public bool KeyBoardSearchValue
        {
            set
            {
                keyBoardSearchValue = value;
                TriggerChanged( true );
            }
        }

        public bool KeyBoardSendValue
        {
            set
            {
                keyBoardSendValue = value;
                // The left key is required unless the device is DeviceModel.Element; Right, Search
                // and Send are always required. For example, Left false with the other three true
                // gives Passed for Element and Failed for Pulse.
                if (    ( ( keyBoardLeftValue ) || ( this.BeaconDeviceModel == DeviceModel.Element ) )   &&
                        ( keyBoardRightValue ) &&
                        ( keyBoardSearchValue ) &&
                        ( keyBoardSendValue ) )
                {
                    KeyBoard = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    KeyBoard = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Speaker

        public BeaconFunctionTestResult.TestResults Speaker
        {
            get
            {
                return speaker;
            }
            set
            {
                speaker = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Decides Speaker on every write against inclusive limits, with no Running check.
        /// </summary>
        public  ushort SpeakerValue
        {
            get
            {
                return speakerValue;
            }
            set
            {
                speakerValue = value;
                if( speakerValue <= actualLimits.SpeakerValueMax &&
                    speakerValue >= actualLimits.SpeakerValueMin )
                {
                    Speaker = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Speaker = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        public ushort SpeakerAmbientValue
        {
            get
            {
                return speakerAmbientValue;
            }
            set
            {
                speakerAmbientValue = value;
            }
        }

        #endregion

        #region Earphone

        public BeaconFunctionTestResult.TestResults EarPhone
        {
            get
            {
                return earPhone;
            }
            set
            {
                earPhone = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Same single-range check as SpeakerValue, using the EarPhone limits.
        /// </summary>
        public  ushort EarPhoneValue
        {
            get
            {
                return earPhoneValue;
            }
            set
            {
                earPhoneValue = value;
                if( earPhoneValue <= actualLimits.EarPhoneValueMax &&
                    earPhoneValue >= actualLimits.EarPhoneValueMin )
                {
                    EarPhone = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    EarPhone = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Acceleration

        public BeaconFunctionTestResult.TestResults Acceleration
        {
            get
            {
                return acceleration;
            }
            set
            {
                acceleration = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// X and Y only store and save. AccelerationZdiffValue checks all three axes, so it must be
        /// set last.
        /// </summary>
        public  short AccelerationXdiffValue
        {
            get
            {
                return accelerationXdiffValue;
            }
            set
            {
                accelerationXdiffValue = value;
                TriggerChanged( true );
            }
        }

        public  short AccelerationYdiffValue
        {
            get
            {
                return accelerationYdiffValue;
            }
            set
            {
                accelerationYdiffValue = value;
                TriggerChanged( true );
            }
        }

        public  short AccelerationZdiffValue
        {
            get
            {
                return accelerationZdiffValue;
            }
            set
            {
                accelerationZdiffValue = value;
                // Every axis must lie in its own inclusive range; a single axis out of range fails
                // the step. An axis never set is judged at short.MaxValue.
                if( accelerationXdiffValue <= actualLimits.AccelerationXdiffValueMax &&
                    accelerationXdiffValue >= actualLimits.AccelerationXdiffValueMin &&
                    accelerationYdiffValue <= actualLimits.AccelerationYdiffValueMax &&
                    accelerationYdiffValue >= actualLimits.AccelerationYdiffValueMin &&
                    accelerationZdiffValue <= actualLimits.AccelerationZdiffValueMax &&
                    accelerationZdiffValue >= actualLimits.AccelerationZdiffValueMin )
                {
                    Acceleration = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Acceleration = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region WLink

        public BeaconFunctionTestResult.TestResults WLink
        {
            get
            {
                return wLink;
            }
            set
            {
                wLink = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Maps the flag as BoolToTestResult does and goes through the WLink setter, so the report
        /// is saved.
        /// </summary>
        public bool WLinkValue
        {
            set
            {
                if( value == true )
                {
                    WLink = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    WLink = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Compass

        public BeaconFunctionTestResult.TestResults Compass
        {
            get
            {
                return compass;
            }
            set
            {
                compass = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Same mapping as WLinkValue: true gives Passed, false gives Failed, and the report is
        /// saved through Compass.
        /// </summary>
        public bool CompassValue
        {
            set
            {
                if( value == true )
                {
                    Compass = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Compass = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Batteries

        public BeaconFunctionTestResult.TestResults Batteries
        {
            get
            {
                return batteries;
            }
            set
            {
                batteries = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Signed reading checked against inclusive BatteriesValueMin and Max. The HTML prints it
        /// with a % suffix through the short overload of DataLine.
        /// </summary>
        public  short BatteriesValue
        {
            get
            {
                return batteriesValue;
            }
            set
            {
                batteriesValue = value;
                if( batteriesValue <= actualLimits.BatteriesValueMax &&
                    batteriesValue >= actualLimits.BatteriesValueMin )
                {
                    Batteries = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Batteries = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #region Switchoff

        public BeaconFunctionTestResult.TestResults Switchoff
        {
            get
            {
                return switchoff;
            }
            set
            {
                switchoff = value;
                TriggerChanged( true );
            }
        }

        /// <summary>
        /// Same mapping as WLinkValue, saved through the Switchoff setter.
        /// </summary>
        public bool SwitchoffValue
        {
            set
            {
                if( value == true )
                {
                    Switchoff = BeaconFunctionTestResult.TestResults.Passed;
                }
                else
                {
                    Switchoff = BeaconFunctionTestResult.TestResults.Failed;
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// initialise all member objects
        /// </summary>
        /// <param name="dongle">is the dongle on which the test is performed</param>
        /// <param name="tester">is the tester used for the test</param>
        public BeaconFunctionTestResult( Dongle dongle, Tester tester )
        {
            // Resets first, so any field the dongle calls fail to fill keeps an empty or MinValue
            // default instead of null.
            ResetToDefaults();
            // Any exception in this block skips the rest of it, and later fields keep their
            // defaults. For example, if dongle.Configuration throws, the tester, tool and
            // limit-file versions stay empty and all three licence flags stay false.
            try
            {
                dongleSerialNumber = dongle.DongleSerialNb.ToString();
                dongleSwVersion = dongle.DongleSwVersion.ToString();
                dongleServiceDate = dongle.DongleServiceDate;
                dongleGoldenDevice = dongle.Configuration.GoldenDeviceSerialNb.ToString();
                // The null-conditional call leaves testerSwVersion null when the tester has no
                // version. CreateHTMLCode skips that row when the value is null or empty.
                testerSwVersion = tester.TesterSwVersion?.ToString();
                String[] nb = System.Windows.Forms.Application.ProductVersion.Split('.');
                toolSwVersion = String.Format( "{0}.{1}.{2}.{3}",nb[0], nb[1], nb[2], nb[3] );
                dongleShowManufactoringDate = dongle.LicenceCheckShowManufactoringDate;
                dongleShowOperatingDuration = dongle.LicenceCheckShowOperatingDuration;
                dongleShowOperatingProcedure = dongle.LicenceCheckShowOperatingProcedure;
                limitFileVersion = Setup.LimitSetList.FileVersion.ToString();
            }
            catch
            {}
            // Set outside the try, so the report folder is known even when the dongle reads fail.
            filePath = Setup.TestReportFolderPath;
            // Each configuration value falls back to an empty string when it is missing. Line
            // breaks in the name and address become <br>, and the four parts are joined with <br>,
            // so the block shows as separate lines in the HTML.
            operatorInfo = Setup.Configuration.GetString( "/Configuration/Tester/NameAddress", Configuration.GetValueOptions.EmptyStringIfNotFound ).Replace( "\r\n", "<br>" ) + "<br>" +
                           Setup.Configuration.GetString( "/Configuration/Tester/Mail", Configuration.GetValueOptions.EmptyStringIfNotFound ) + "<br>" +
                           Setup.Configuration.GetString( "/Configuration/Tester/Phone", Configuration.GetValueOptions.EmptyStringIfNotFound ) + "<br>" +
                           Setup.Configuration.GetString( "/Configuration/Tester/Fax", Configuration.GetValueOptions.EmptyStringIfNotFound );
            // The time is taken once here. SetFileName, the XML and the HTML all use this same
            // moment.
            actualServiceDateTime = DateTime.Now;
        }

        /// <summary>
        /// Returns localised text for a result. None and any value outside the enum show "-".
        /// </summary>
        private string GetResultText( TestResults result )
        {
            string resultText = "-";
            switch ( result )
            {
                case TestResults.None:
                    resultText = "-";
                    break;

                case TestResults.Running:
                    resultText = MultiLang.ml.ml_string( 306, "RUNNING" );
                    break;

                case TestResults.Passed:
                    resultText = MultiLang.ml.ml_string(307, "PASSED");
                    break;

                case TestResults.Failed:
                    resultText = MultiLang.ml.ml_string(308, "FAILED");
                    break;

                case TestResults.Aborted:
                    resultText = MultiLang.ml.ml_string(309, "ABORTED");
                    break;

                default:
                    resultText = "-";
                    break;
            }
            return resultText;
        }

        /// <summary>
        /// create a table line
        /// </summary>
        /// <param name="testDescription">test name</param>
        /// <param name="result">test result</param>
        /// <returns></returns>
        private string DataLine( string testDescription, TestResults result )
        {
            // Failed rows are drawn in red and every other result in black. Masking with 0xffffff
            // drops the alpha byte, so Color.Red becomes "FF0000" and Color.Black "000000".
            Color dataColor = Color.Black;
            if ( result == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + (dataColor.ToArgb() & 0xffffff).ToString("X06") + "\">" + testDescription + "<br></font>" + tagResultFontSizeStop + "</td>";
            // The Passed text sits in the first of the two result columns, and every other result
            // sits in the second; the other cell gets &nbsp;. Each row built here has seven cells
            // to line up with the header row: description, two result cells and four value cells.
            if ( result != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( result ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            // The four value cells stay empty because this overload has no reading.
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// create a table line with one value
        /// </summary>
        /// <param name="testDescription">test name</param>
        /// <param name="result">test result</param>
        /// <param name="value1">measured value 1</param>
        /// <returns></returns>
        private string DataLine( string testDescription, TestResults result, ushort value1 )
        {
            Color dataColor = Color.Black;
            if ( result == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + testDescription + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( result ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            // A value equal to ushort.MaxValue is the not-measured marker set by ResetToDefaults
            // and prints as an empty cell. Any value also prints empty while ShowValue is false.
            if ( ShowValue && value1 != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + value1.ToString() + "<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            // Three padding cells keep the row at seven cells.
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// create a table line with one value and a unit
        /// </summary>
        /// <param name="testDescription">test name</param>
        /// <param name="result">test result</param>
        /// <param name="value1">measured value 1</param>
        /// <param name="unit">measured value 1 unit</param>
        /// <returns></returns>
        private string DataLine( string testDescription, TestResults result, short value1, string unit )
        {
            Color dataColor = Color.Black;
            if ( result == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + testDescription + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( result ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            // short.MaxValue is the not-measured marker here. The unit is appended with no space,
            // so 87 with "%" prints "87%".
            if ( ShowValue && value1 != short.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + value1.ToString() + unit + "<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// create a table line with two values
        /// </summary>
        /// <param name="testDescription">test name</param>
        /// <param name="result">test result</param>
        /// <param name="value1">measured value 1</param>
        /// <param name="value2">measured value 2</param>
        /// <returns></returns>
        private string DataLine( string testDescription, TestResults result, ushort value1, ushort value2 )
        {
            Color dataColor = Color.Black;
            if ( result == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + testDescription + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( result ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            // The first value gets the suffix "off" and the second "on", so 120 and 640 print
            // "120off" and "640on". CreateHTMLCode uses this overload for the backlight and sender
            // LED pairs.
            if ( ShowValue && value1 != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + value1.ToString() + "off<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && value2 != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + value2.ToString() + "on<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            // Two padding cells complete the seven.
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// create a table line with voltage values
        /// </summary>
        /// <param name="testDescription">test name</param>
        /// <param name="result">test result</param>
        /// <param name="value1">measured value 1</param>
        /// <param name="value2">measured value 2</param>
        /// <returns></returns>
        private string DataLineVoltage( string testDescription, TestResults result, short value1, ushort value2 )
        {
            Color dataColor = Color.Black;
            if ( result == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + testDescription + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( result ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( result == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            // The supply value is printed with "%" and the antenna value with "xTx", so 95 and 410
            // give "95%" and "410xTx". Each cell stays blank while its field still holds its
            // type's MaxValue.
            if ( ShowValue && value1 != short.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + value1.ToString() + "%<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && value2 != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + value2.ToString() + "xTx<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// Builds the antenna row from the fields directly. The three receive readings fill value
        /// cells one to three with the suffixes xRx, yRx and zRx, and one padding cell follows.
        /// </summary>
        private string DataLineAntenna()
        {
            Color dataColor = Color.Black;
            if ( antenna == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + MultiLang.ml.ml_string( 265, "Antenna test" ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( antenna != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( antenna ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( antenna == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && antennaXAntRxValue != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + antennaXAntRxValue.ToString() + "xRx<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && antennaYAntRxValue != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + antennaYAntRxValue.ToString() + "yRx<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && antennaZAntRxValue != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + antennaZAntRxValue.ToString() + "zRx<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// Builds the light sensor row with the ambient, free and covered readings, suffixed env,
        /// free and cov. CreateHTMLCode adds it only for DeviceModel.Pulse.
        /// </summary>
        private string DataLineLightSensor()
        {
            Color dataColor = Color.Black;
            if ( lightSensor == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + MultiLang.ml.ml_string( 268, "Ambient light sensor" ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( lightSensor != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( lightSensor ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( lightSensor == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && lightSensorEnvironmentValue != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + lightSensorEnvironmentValue.ToString() + "env<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && lightSensorFreeValue != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + lightSensorFreeValue.ToString() + "free<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && lightSensorCoveredValue != ushort.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + lightSensorCoveredValue.ToString() + "cov<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// Builds the acceleration row with the three signed axis differences, suffixed xD, yD and
        /// zD. short.MaxValue marks an axis that was not measured.
        /// </summary>
        private string DataLineAcceleration()
        {
            Color dataColor = Color.Black;
            if ( acceleration == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + MultiLang.ml.ml_string( 272, "Acceleration-Sensor" ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( acceleration != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( acceleration ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( acceleration == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && accelerationXdiffValue != short.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + accelerationXdiffValue.ToString() + "xD<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && accelerationYdiffValue != short.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + accelerationYdiffValue.ToString() + "yD<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && accelerationZdiffValue != short.MaxValue )
            {
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + accelerationZdiffValue.ToString() + "zD<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        private string DataLineFrequency()
        {
            Color dataColor = Color.Black;
            if ( frequency == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + MultiLang.ml.ml_string( 266, "Transmit frequency 457kHz" ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( frequency != TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + GetResultText( frequency ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if ( frequency == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            if ( ShowValue && frequencyValue != uint.MaxValue )
            {
                // Shows the offset from 457000 instead of the raw value: 457030 prints "+30Hz",
                // 456980 prints "-20Hz" and exactly 457000 prints "0Hz". The cast to int keeps the
                // subtraction signed.
                int delta = (int)frequencyValue - 457000;
                string deltaString;
                // Positive offsets get an explicit plus sign. Negative ones already carry a minus
                // from ToString, and zero gets neither.
                if ( delta > 0 )
                {
                    deltaString = "+" + delta.ToString("");
                }
                else
                {
                    deltaString = delta.ToString("");
                }
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString("X06") + "\">" + deltaString + "Hz<br></font>" + tagResultFontSizeStop + "</td>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            return line;
        }

        /// <summary>
        /// Each value cell shows a key name with + when it was pressed and - when it was not, for
        /// example "Right+" or "Search-".
        /// </summary>
        private string DataLineKeyboard()
        {
            Color dataColor = Color.Black;
            if( keyBoard == TestResults.Failed )
            {
                dataColor = Color.Red;
            }
            string line = "<tr>";
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString( "X06" ) + "\">" + MultiLang.ml.ml_string( 259, "Main switch and lateral keys" ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if( keyBoard != TestResults.Passed)
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }
            line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString( "X06" ) + "\">" + GetResultText( keyBoard ) + "<br></font>" + tagResultFontSizeStop + "</td>";
            if( keyBoard == TestResults.Passed )
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
            }

            // Key states appear only once the keyboard test has ended in Passed or Failed. For
            // None, Running or Aborted, four empty cells are written.
            if( ShowValue && ( ( keyBoard == TestResults.Failed ) || ( keyBoard == TestResults.Passed ) ) )
            {
                string keyState = "";
                // The left key is listed only for DeviceModel.Pulse; other models start with
                // Right.
                if( BeaconDeviceModel == DeviceModel.Pulse )
                {
                    keyState = "Left" + ( ( keyBoardLeftValue ) ? "+" : "-" );
                    line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString( "X06" ) + "\">" + keyState + "<br></font>" + tagResultFontSizeStop + "</td>";
                }
                keyState = "Right" + ( ( keyBoardRightValue ) ? "+" : "-" );
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString( "X06" ) + "\">" + keyState + "<br></font>" + tagResultFontSizeStop + "</td>";
                keyState = "Search" + ( ( keyBoardSearchValue ) ? "+" : "-" );
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString( "X06" ) + "\">" + keyState + "<br></font>" + tagResultFontSizeStop + "</td>";
                keyState = "Send" + ( ( keyBoardSendValue ) ? "+" : "-" );
                line += "<td>" + tagResultFontSizeStart + "<font color=\"#" + ( dataColor.ToArgb() & 0xffffff ).ToString( "X06" ) + "\">" + keyState + "<br></font>" + tagResultFontSizeStop + "</td></tr>";
            }
            else
            {
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td>";
                line += "<td>" + tagResultFontSizeStart + "&nbsp;" + tagResultFontSizeStop + "</td></tr>";
            }
            return line;
        }

        /// <summary>
        /// triggers change event of this class
        /// </summary>
        /// <param name="save_b">if true, the test report file is written.</param>
        private void TriggerChanged( bool save_b )
        {
            // The report is written before the event is raised, so handlers run after the save
            // attempt. ReadTestReportFile passes false, so loading never rewrites the file it has
            // just read.
            if ( save_b == true )
            {
                WriteTestReportFile();
            }
            // The null check skips raising the event when no handler is attached.
            if ( ChangedEvent != null )
            {
                ChangedEvent();
            }
        }

        // Write test report file.
        private Boolean WriteTestReportFile()
        {
            // Rebuilds the whole report from the fields on each call and overwrites any file at
            // FileFullName. The layout is DATA holding TestSystem, DeviceUnderTest, TestResults
            // and CrashDumpList, each with one child element per field. ReadTestReportFile depends
            // on these names and this nesting depth.
            XmlTextWriter testrep = null;
            try
           {
                // Encoding.Unicode writes UTF-16. A missing folder or a locked file throws here
                // and is handled by the catch below.
                testrep = new XmlTextWriter( FileFullName, Encoding.Unicode);
                testrep.Formatting = Formatting.Indented;
                testrep.WriteStartDocument();
                // A fixed XML comment heads the document. The reader skips it because it is a
                // comment node, not a text node.
                testrep.WriteComment("Prilano Test Report File");
                testrep.WriteStartElement("DATA");
                testrep.WriteStartElement("TestSystem");
                // Date and time are stored as separate elements in DateTimeHelper's formats, and
                // ReadTestReportFile joins them again.
                testrep.WriteStartElement("CreateDate");
                testrep.WriteString(DateTimeHelper.DateToFixedString(actualServiceDateTime));
                testrep.WriteEndElement();
                testrep.WriteStartElement("CreateTime");
                testrep.WriteString(DateTimeHelper.TimeToString(actualServiceDateTime));
                testrep.WriteEndElement();
                testrep.WriteStartElement("SerialNumber");
                testrep.WriteString(dongleSerialNumber);
                testrep.WriteEndElement();
                testrep.WriteStartElement("SwVersion");
                testrep.WriteString(dongleSwVersion);
                testrep.WriteEndElement();
                testrep.WriteStartElement("TesterSwVersion");
                testrep.WriteString(testerSwVersion);
                testrep.WriteEndElement();
                testrep.WriteStartElement("ToolSwVersion");
                testrep.WriteString(toolSwVersion);
                testrep.WriteEndElement();
                testrep.WriteStartElement("LimitFileVersion");
                testrep.WriteString(limitFileVersion);
                testrep.WriteEndElement();
                testrep.WriteStartElement("GoldenDevice");
                testrep.WriteString(dongleGoldenDevice);
                testrep.WriteEndElement();
                // MinValue means the dongle has no service date, so the element is left out and a
                // reader keeps MinValue.
                if (dongleServiceDate != DateTime.MinValue)
                {
                    testrep.WriteStartElement("ServiceDate");
                    testrep.WriteString(DateTimeHelper.DateToFixedString(dongleServiceDate));
                    testrep.WriteEndElement();
                }
                testrep.WriteStartElement("Operator");
                // WriteString escapes the <br> markup in operatorInfo, and the reader unescapes
                // it, so a loaded report gets the same markup back.
                testrep.WriteString(operatorInfo);
                testrep.WriteEndElement();
                testrep.WriteEndElement();
                testrep.WriteStartElement("DeviceUnderTest");
                testrep.WriteStartElement("SerialNumber");
                testrep.WriteString(beaconSerialNumber);
                testrep.WriteEndElement();
                testrep.WriteStartElement("MacAddress");
                testrep.WriteString(beaconMacAddress);
                testrep.WriteEndElement();
                testrep.WriteStartElement("DeviceNumber");
                testrep.WriteString(beaconDeviceNumber);
                testrep.WriteEndElement();
                testrep.WriteStartElement("DeviceType");
                testrep.WriteString(beaconDeviceType);
                testrep.WriteEndElement();
                testrep.WriteStartElement("DeviceModel");
                // DeviceModel is stored by fixed names that ReadTestReportFile maps back. Any
                // other model is written as Unknown.
                switch ( BeaconDeviceModel )
                {
                    case DeviceModel.Pulse:
                        testrep.WriteString( "Pulse" );
                        break;
                    case DeviceModel.Element:
                        testrep.WriteString( "Element" );
                        break;
                    default:
                        testrep.WriteString( "Unknown" );
                        break;
                }
                testrep.WriteEndElement();
                testrep.WriteStartElement("InventoryNumber");
                testrep.WriteString(beaconInventoryNumber);
                testrep.WriteEndElement();
                testrep.WriteStartElement("Owner");
                testrep.WriteString(beaconOwner);
                testrep.WriteEndElement();
                testrep.WriteStartElement("SwVersion");
                testrep.WriteString(beaconSwVersion);
                testrep.WriteEndElement();
                testrep.WriteStartElement("HwVersion");
                testrep.WriteString(beaconHwVersion);
                testrep.WriteEndElement();
                testrep.WriteStartElement("BatteryType");
                testrep.WriteString(BeaconBatteryType.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("ManufactoringDate");
                testrep.WriteString(DateTimeHelper.DateToFixedString(beaconManufactoringDate));
                testrep.WriteEndElement();
                testrep.WriteStartElement("WarrantyDate");
                testrep.WriteString(DateTimeHelper.DateToFixedString(beaconWarrantyDate));
                testrep.WriteEndElement();
                testrep.WriteStartElement("LifetimeTotal");
                testrep.WriteString(beaconLifetimeTotal);
                testrep.WriteEndElement();
                testrep.WriteStartElement("LifetimeSearch");
                testrep.WriteString(beaconLifetimeSearch);
                testrep.WriteEndElement();
                testrep.WriteStartElement("NextServiceDate");
                testrep.WriteString(DateTimeHelper.DateToFixedString(beaconNextServiceDate));
                testrep.WriteEndElement();
                testrep.WriteStartElement("Configuration");
                testrep.WriteString(beaconConfiguration);
                testrep.WriteEndElement();
                testrep.WriteStartElement("WarningRtOff");
                testrep.WriteString(beaconWarningRtOff.ToString());
                testrep.WriteEndElement();
                testrep.WriteEndElement();
                // Each result is written by enum name and each reading as a number. Readings never
                // measured appear as their type's MaxValue, for example 65535 for an unset ushort
                // or 32767 for an unset short.
                testrep.WriteStartElement("TestResults");
                testrep.WriteStartElement("OverallResult");
                testrep.WriteString(testOverAllResult.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("VisualMainSwitch");
                testrep.WriteString(visualMainSwitch.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("VisualDisplay");
                testrep.WriteString(visualDisplay.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("VisualHousing");
                testrep.WriteString(visualHousing.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("VisualBatteryCase");
                testrep.WriteString(visualBatteryCase.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("VisualBatteryContacts");
                testrep.WriteString(visualBatteryContacts.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("DeviceStartup");
                testrep.WriteString(deviceStartup.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("Firmware");
                testrep.WriteString(firmware.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("WlinkVisible");
                testrep.WriteString(wlinkVisible.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("WLinkResult");
                testrep.WriteString(wLink.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("SelfTestResult");
                testrep.WriteString(selfTest.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("CurrentResult");
                testrep.WriteString(current.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("CurrentValue");
                testrep.WriteString(currentValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("MinVoltageResult");
                testrep.WriteString(minVoltage.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("MinVoltageValue");
                testrep.WriteString(minVoltageValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("MinVoltageXAntTxValue");
                testrep.WriteString(minVoltageXAntTxValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("MaxVoltageResult");
                testrep.WriteString(maxVoltage.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("MaxVoltageValue");
                testrep.WriteString(maxVoltageValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("MaxVoltageXAntTxValue");
                testrep.WriteString(maxVoltageXAntTxValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AntennaResult");
                testrep.WriteString(antenna.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AntennaXAntRxValue");
                testrep.WriteString(antennaXAntRxValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AntennaYAntRxValue");
                testrep.WriteString(antennaYAntRxValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AntennaZAntRxValue");
                testrep.WriteString(antennaZAntRxValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("FrequencyResult");
                testrep.WriteString(frequency.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("FrequencyValue");
                testrep.WriteString(frequencyValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("DisplayPatternResult");
                testrep.WriteString(displayPattern.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("BacklightResult");
                testrep.WriteString(backlight.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("BacklightOffValue");
                testrep.WriteString(backlightOffValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("BacklightOnValue");
                testrep.WriteString(backlightOnValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("LightSensorResult");
                testrep.WriteString(lightSensor.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("LightSensorEnvironmentValue");
                testrep.WriteString(lightSensorEnvironmentValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("LightSensorFreeValue");
                testrep.WriteString(lightSensorFreeValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("LightSensorCoveredValue");
                testrep.WriteString(lightSensorCoveredValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("SenderLedResult");
                testrep.WriteString(senderLed.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("SenderLedOffValue");
                testrep.WriteString(senderLedOffValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("SenderLedOnValue");
                testrep.WriteString(senderLedOnValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("KeyBoardResult");
                testrep.WriteString(keyBoard.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("KeyBoardLeftValue");
                testrep.WriteString(keyBoardLeftValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("KeyBoardRightValue");
                testrep.WriteString(keyBoardRightValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("KeyBoardSearchValue");
                testrep.WriteString(keyBoardSearchValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("KeyBoardSendValue");
                testrep.WriteString(keyBoardSendValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("SpeakerResult");
                testrep.WriteString(speaker.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("SpeakerValue");
                testrep.WriteString(speakerValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("EarPhoneResult");
                testrep.WriteString(earPhone.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("EarPhoneValue");
                testrep.WriteString(earPhoneValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("CompassResult");
                testrep.WriteString(compass.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AccelerationResult");
                testrep.WriteString(acceleration.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AccelerationXdiffValue");
                testrep.WriteString(accelerationXdiffValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AccelerationYdiffValue");
                testrep.WriteString(accelerationYdiffValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("AccelerationZdiffValue");
                testrep.WriteString(accelerationZdiffValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("BatteriesResult");
                testrep.WriteString(batteries.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("BatteriesValue");
                testrep.WriteString(batteriesValue.ToString());
                testrep.WriteEndElement();
                testrep.WriteStartElement("SwitchoffResult");
                testrep.WriteString(switchoff.ToString());
                testrep.WriteEndElement();
                testrep.WriteEndElement();
                testrep.WriteStartElement("CrashDumpList");
                // When BeaconCrashDumpList was never set, the list is null and the foreach throws.
                // The inner catch keeps that from failing the whole write and leaves an empty
                // CrashDumpList element.
                try
                {
                    foreach ( string crashDump in beaconCrashDumpList )
                    {
                        testrep.WriteStartElement("CrashDump");
                        testrep.WriteString( crashDump );
                        testrep.WriteEndElement();
                    }
                }
                catch
                {}
                // Closes CrashDumpList and then DATA. Close flushes the writer and releases the
                // file.
                testrep.WriteEndElement();
                testrep.WriteEndElement();
                testrep.WriteEndDocument();
                testrep.Close();

                return true;
            }
            catch (Exception ex)
            {
                // The error is logged and false is returned. TriggerChanged ignores the return
                // value, so a failed save does not stop ChangedEvent.
                log.Error("Write test report file failed.", ex);
                return false;
            }
        }

        /// <summary>
        /// Puts each field it covers back to its unset state: empty strings, MinValue dates,
        /// TestResults.None, false key flags and MaxValue readings. It neither writes the file nor
        /// raises ChangedEvent. It leaves fileName, filePath, showValue, actualLimits, TesterModel
        /// and the licence flags as they are.
        /// </summary>
        private void ResetToDefaults()
        {
            actualBeacon = null;
            beaconOnAdapter = false;
            beaconWarningRtOff = false;
            beaconSwVersionObj = null;
            beaconHwVersionObj = null;
            beaconCrashDumpList = null;
            selfTestValue = null;
            nextServiceDateTime = DateTime.MinValue;
            actualServiceDateTime = DateTime.MinValue;
            dongleSerialNumber = "";
            dongleGoldenDevice = "";
            dongleSwVersion = "";
            testerSwVersion = "";
            toolSwVersion = "";
            limitFileVersion = "";
            dongleServiceDate = DateTime.MinValue;
            operatorInfo = "";
            beaconSerialNumber = "";
            beaconMacAddress = "";
            beaconDeviceNumber = "";
            beaconDeviceType = "";
            // The auto-property is set through its private setter.
            BeaconDeviceModel = DeviceModel.Unknown;
            beaconInventoryNumber = "";
            beaconOwner = "";
            beaconSwVersion = "";
            beaconHwVersion = "";
            BeaconBatteryType = BatteryType.Unknown;
            beaconManufactoringDate = DateTime.MinValue;
            beaconWarrantyDate = DateTime.MinValue;
            beaconLifetimeTotal = "";
            beaconLifetimeSearch = "";
            beaconNextServiceDate = DateTime.MinValue;
            beaconConfiguration = "";
            testOverAllResult = TestResults.None;
            visualMainSwitch = TestResults.None;
            visualDisplay = TestResults.None;
            visualHousing = TestResults.None;
            visualBatteryCase = TestResults.None;
            visualBatteryContacts = TestResults.None;
            deviceStartup = TestResults.None;
            firmware = TestResults.None;
            wlinkVisible = TestResults.None;
            wLink = TestResults.None;
            selfTest = TestResults.None;
            current = TestResults.None;
            // MaxValue here is the not-measured marker that the DataLine methods check before
            // printing a value.
            currentValue = ushort.MaxValue;
            environment = TestResults.None;
            minVoltage = TestResults.None;
            minVoltageValue = short.MaxValue;
            minVoltageXAntTxValue = ushort.MaxValue;
            maxVoltage = TestResults.None;
            maxVoltageValue = short.MaxValue;
            maxVoltageXAntTxValue = ushort.MaxValue;
            antenna = TestResults.None;
            antennaXAntRxValue = ushort.MaxValue;
            antennaYAntRxValue = ushort.MaxValue;
            antennaZAntRxValue = ushort.MaxValue;
            frequency = TestResults.None;
            frequencyValue = uint.MaxValue;
            displayPattern = TestResults.None;
            backlight = TestResults.None;
            backlightOffValue = ushort.MaxValue;
            backlightOnValue = ushort.MaxValue;
            lightSensor = TestResults.None;
            lightSensorEnvironmentValue = ushort.MaxValue;
            lightSensorFreeValue = ushort.MaxValue;
            lightSensorCoveredValue = ushort.MaxValue;
            senderLed = TestResults.None;
            senderLedOffValue = ushort.MaxValue;
            senderLedOnValue = ushort.MaxValue;
            keyBoard = TestResults.None;
            keyBoardLeftValue = false;
            keyBoardRightValue = false;
            keyBoardSearchValue = false;
            keyBoardSendValue = false;
            speaker = TestResults.None;
            speakerValue = ushort.MaxValue;
            earPhone = TestResults.None;
            earPhoneValue = ushort.MaxValue;
            compass = TestResults.None;
            acceleration = TestResults.None;
            accelerationXdiffValue = short.MaxValue;
            accelerationYdiffValue = short.MaxValue;
            accelerationZdiffValue = short.MaxValue;
            batteries = TestResults.None;
            batteriesValue = short.MaxValue;
            switchoff = TestResults.None;
        }

        /// <summary>
        /// convert a bool value to a test result
        /// </summary>
        /// <param name="result">result as bool value</param>
        /// <returns></returns>
        public static TestResults BoolToTestResult( bool result )
        {
            // true maps to Passed and false to Failed; this method never yields None, Running or
            // Aborted.
            if ( result == true )
            {
                return TestResults.Passed;
            }
            else
            {
                return TestResults.Failed;
            }
        }

        /// <summary>
        /// Read test report file.
        /// </summary>
        /// <returns></returns>
        public Boolean ReadTestReportFile()
        {
            // The date and time halves of the stored creation time. They are joined into
            // actualServiceDateTime once both have been read, in whichever order they appear.
            DateTime tempServiceDate = DateTime.MinValue;
            DateTime tempServiceTime = DateTime.MinValue;
            // tag holds the current section, a depth-1 element such as TestSystem. lastTag holds
            // the field element whose text is being read.
            string tag = "None";
            string lastTag = "None";
            XmlTextReader usrrep = null;

            // All fields are cleared first, so values missing from the file keep their defaults
            // instead of data from an earlier test.
            ResetToDefaults();
            // A file without a DeviceModel element is treated as DeviceModel.Pulse; otherwise the
            // reset would leave Unknown.
            BeaconDeviceModel = DeviceModel.Pulse;
            operatorInfo = "";
            try
            {
                // Reads the file at FileFullName, so the caller must set FileFullName to the
                // report it wants to load before calling.
                usrrep = new XmlTextReader(FileFullName);
                // With no resolver, DTDs or entities the file refers to are not fetched.
                usrrep.XmlResolver = null;
                while (usrrep.Read())
                {
                    // DATA sits at depth 0, sections at depth 1, fields at depth 2 and their text
                    // at depth 3. Any depth-1 node that is not an element, such as a section end
                    // tag or whitespace between sections, resets tag, so text outside a known
                    // section is ignored.
                    if (usrrep.Depth == 1)
                    {
                        if (usrrep.NodeType == XmlNodeType.Element)
                        {
                            tag = usrrep.Name;
                        }
                        else
                        {
                            tag = "None";
                        }
                    }
                    else if (usrrep.NodeType == XmlNodeType.Element)
                    {
                        // Deeper elements name the field. An end tag clears the name, so stray
                        // text after a field is not assigned to it.
                        lastTag = usrrep.Name;
                    }
                    else if (usrrep.NodeType == XmlNodeType.EndElement)
                    {
                        lastTag = "";
                    }

                    // Only text nodes carry values. An empty element produces no text node, so its
                    // field keeps its default.
                    if (usrrep.NodeType != XmlNodeType.Text)
                    {
                        continue;
                    }

                    // Sections without a case here, CrashDumpList among them, are skipped, so
                    // their text is never assigned.
                    switch (tag)
                    {
                        case "TestSystem":
                            switch (lastTag)
                            {
                                case "CreateDate":
                                    tempServiceDate = DateTimeHelper.FixedStringToDate( usrrep.Value );
                                    // For example, a CreateDate that parses to some day and a
                                    // CreateTime of 14:05:09 give that day at 14:05:09. If either
                                    // half parses to MinValue, actualServiceDateTime keeps the
                                    // MinValue set by the reset.
                                    if ((tempServiceDate != DateTime.MinValue) && (tempServiceTime != DateTime.MinValue))
                                    {
                                        actualServiceDateTime = new DateTime( tempServiceDate.Year, tempServiceDate.Month, tempServiceDate.Day,
                                                                              tempServiceTime.Hour, tempServiceTime.Minute, tempServiceTime.Second, tempServiceTime.Millisecond );
                                    }
                                    break;
                                case "CreateTime":
                                    tempServiceTime = DateTimeHelper.StringToTime( usrrep.Value );
                                    if ((tempServiceDate != DateTime.MinValue) && (tempServiceTime != DateTime.MinValue))
                                    {
                                        actualServiceDateTime = new DateTime( tempServiceDate.Year, tempServiceDate.Month, tempServiceDate.Day,
                                                                              tempServiceTime.Hour, tempServiceTime.Minute, tempServiceTime.Second, tempServiceTime.Millisecond );
                                    }
                                    break;
                                // SerialNumber and SwVersion occur in both sections. The section
                                // held in tag decides whether the value goes to the dongle field
                                // or the beacon field.
                                case "SerialNumber":
                                    dongleSerialNumber = usrrep.Value;
                                    break;
                                case "GoldenDevice":
                                    dongleGoldenDevice = usrrep.Value;
                                    break;
                                case "SwVersion":
                                    dongleSwVersion = usrrep.Value;
                                    break;
                                case "TesterSwVersion":
                                    testerSwVersion = usrrep.Value;
                                    break;
                                case "ToolSwVersion":
                                    toolSwVersion = usrrep.Value;
                                    break;
                                case "LimitFileVersion":
                                    limitFileVersion = usrrep.Value;
                                    break;
                                case "ServiceDate":
                                    dongleServiceDate = DateTimeHelper.FixedStringToDate( usrrep.Value );
                                    break;
                                case "Operator":
                                    operatorInfo = usrrep.Value;
                                    break;
                            }
                            break;

                        case "DeviceUnderTest":
                            switch (lastTag)
                            {
                                case "SerialNumber":
                                    beaconSerialNumber = usrrep.Value;
                                    break;
                                case "MacAddress":
                                    beaconMacAddress = usrrep.Value;
                                    break;
                                case "DeviceNumber":
                                    beaconDeviceNumber = usrrep.Value;
                                    break;
                                case "DeviceType":
                                    beaconDeviceType = usrrep.Value;
                                    break;
                                case "DeviceModel":
                                    switch ( usrrep.Value )
                                    {
                                        case "Pulse":
                                            BeaconDeviceModel = DeviceModel.Pulse;
                                            break;
                                        case "Element":
                                            BeaconDeviceModel = DeviceModel.Element;
                                            break;
                                        default:
                                            BeaconDeviceModel = DeviceModel.Unknown;
                                            break;
                                    }
                                    break;

                                case "InventoryNumber":
                                    beaconInventoryNumber = usrrep.Value;
                                    break;
                                case "Owner":
                                    beaconOwner = usrrep.Value;
                                    break;
                                case "SwVersion":
                                    beaconSwVersion = usrrep.Value;
                                    break;
                                case "HwVersion":
                                    beaconHwVersion = usrrep.Value;
                                    break;
                                // An unknown battery type name falls back to Unknown here instead
                                // of failing the whole load.
                                case "BatteryType":
                                    try
                                    {
                                        BeaconBatteryType = (BatteryType) Enum.Parse( typeof( BatteryType), usrrep.Value );
                                    }
                                    catch( Exception )
                                    {
                                        BeaconBatteryType = BatteryType.Unknown;
                                    }
                                    break;
                                case "ManufactoringDate":
                                    beaconManufactoringDate = DateTimeHelper.FixedStringToDate( usrrep.Value );
                                    break;
                                case "WarrantyDate":
                                    beaconWarrantyDate = DateTimeHelper.FixedStringToDate( usrrep.Value );
                                    break;
                                case "LifetimeTotal":
                                    beaconLifetimeTotal = usrrep.Value;
                                    break;
                                case "LifetimeSearch":
                                    beaconLifetimeSearch = usrrep.Value;
                                    break;
                                case "NextServiceDate":
                                    beaconNextServiceDate = DateTimeHelper.FixedStringToDate( usrrep.Value );
                                    break;
                                case "Configuration":
                                    beaconConfiguration = usrrep.Value;
                                    break;
                                case "WarningRtOff":
                                    // Convert.ToBoolean accepts True and False in any letter case.
                                    // Any other text throws FormatException, which ends the load
                                    // through the outer catch.
                                    beaconWarningRtOff = Convert.ToBoolean(usrrep.Value);
                                    break;
                            }
                            break;

                        case "TestResults":
                            switch (lastTag)
                            {
                                case "OverallResult":
                                    // Enum.Parse is case-sensitive and throws on a name that is
                                    // not a TestResults member. Like every parse failure below,
                                    // this ends the load through the outer catch, keeps the fields
                                    // read so far, and returns false.
                                    testOverAllResult = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "VisualMainSwitch":
                                    visualMainSwitch = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "VisualDisplay":
                                    visualDisplay = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "VisualHousing":
                                    visualHousing = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "VisualBatteryCase":
                                    visualBatteryCase = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "VisualBatteryContacts":
                                    visualBatteryContacts = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "DeviceStartup":
                                    deviceStartup = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "Firmware":
                                    firmware = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "WlinkVisible":
                                    wlinkVisible = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "WLinkResult":
                                    wLink = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "SelfTestResult":
                                    selfTest = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "CurrentResult":
                                    current = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "CurrentValue":
                                    // Numbers are parsed in base 10. Text outside the type's
                                    // range, such as 70000 for a ushort, throws OverflowException
                                    // and ends the load.
                                    currentValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "MinVoltageResult":
                                    minVoltage = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "MinVoltageValue":
                                    // The signed fields accept a leading minus, so "-12" gives
                                    // -12.
                                    minVoltageValue = Convert.ToInt16(usrrep.Value, 10);
                                    break;
                                case "MinVoltageXAntTxValue":
                                    minVoltageXAntTxValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "MaxVoltageResult":
                                    maxVoltage = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "MaxVoltageValue":
                                    maxVoltageValue = Convert.ToInt16(usrrep.Value, 10);
                                    break;
                                case "MaxVoltageXAntTxValue":
                                    maxVoltageXAntTxValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "AntennaResult":
                                    antenna = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "AntennaXAntRxValue":
                                    antennaXAntRxValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "AntennaYAntRxValue":
                                    antennaYAntRxValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "AntennaZAntRxValue":
                                    antennaZAntRxValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "FrequencyResult":
                                    frequency = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "FrequencyValue":
                                    frequencyValue = Convert.ToUInt32(usrrep.Value, 10);
                                    break;
                                case "DisplayPatternResult":
                                    displayPattern = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "BacklightResult":
                                    backlight = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "BacklightOffValue":
                                    backlightOffValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "BacklightOnValue":
                                    backlightOnValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "LightSensorResult":
                                    lightSensor = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "LightSensorEnvironmentValue":
                                    lightSensorEnvironmentValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "LightSensorFreeValue":
                                    lightSensorFreeValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "LightSensorCoveredValue":
                                    lightSensorCoveredValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "SenderLedResult":
                                    senderLed = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "SenderLedOffValue":
                                    senderLedOffValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "SenderLedOnValue":
                                    senderLedOnValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "KeyBoardResult":
                                    keyBoard = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "KeyBoardLeftValue":
                                    keyBoardLeftValue = Convert.ToBoolean(usrrep.Value);
                                    break;
                                case "KeyBoardRightValue":
                                    keyBoardRightValue = Convert.ToBoolean(usrrep.Value);
                                    break;
                                case "KeyBoardSearchValue":
                                    keyBoardSearchValue = Convert.ToBoolean(usrrep.Value);
                                    break;
                                case "KeyBoardSendValue":
                                    keyBoardSendValue = Convert.ToBoolean(usrrep.Value);
                                    break;
                                case "SpeakerResult":
                                    speaker = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "SpeakerValue":
                                    speakerValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "EarPhoneResult":
                                    earPhone = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "EarPhoneValue":
                                    earPhoneValue = Convert.ToUInt16(usrrep.Value, 10);
                                    break;
                                case "CompassResult":
                                    compass = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "AccelerationResult":
                                    acceleration = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "AccelerationXdiffValue":
                                    accelerationXdiffValue = Convert.ToInt16(usrrep.Value, 10);
                                    break;
                                case "AccelerationYdiffValue":
                                    accelerationYdiffValue = Convert.ToInt16(usrrep.Value, 10);
                                    break;
                                case "AccelerationZdiffValue":
                                    accelerationZdiffValue = Convert.ToInt16(usrrep.Value, 10);
                                    break;
                                case "BatteriesResult":
                                    batteries = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                                case "BatteriesValue":
                                    batteriesValue = Convert.ToInt16(usrrep.Value, 10);
                                    break;
                                case "SwitchoffResult":
                                    switchoff = (TestResults)Enum.Parse( typeof(TestResults), usrrep.Value );
                                    break;
                            }
                            break;

                    }
                }
                // The reader is closed and the listeners are notified. TriggerChanged(false)
                // raises ChangedEvent without saving, so loading leaves the file unchanged.
                usrrep.Close();
                usrrep = null;
                TriggerChanged( false );
                return true;
            }
            catch (Exception ex)
            {
                // The reader is closed on failure as well. Fields parsed before the error stay
                // set, and the result is false.
                if (usrrep != null)
                {
                    usrrep.Close();
                    usrrep = null;
                }
                log.Error("Read test report file failed.", ex);
                return false;
            }
        }

        /// <summary>
        /// create html-source-code
        /// </summary>
        /// <returns></returns>
        public string CreateHTMLCode()
        {
            string data;
            // The lock on this orders report building with WriteHTMLFile, which takes the same
            // lock. The property setters do not lock.
            lock ( this )
            {
                // Images are referenced by file path in the application data folder, not embedded
                // in the page.
                string imagePath = Setup.ApplicationDataFolderPath + "\\";
                // Red marks failures and expired dates, and orange marks a service date that is
                // near. As six hex digits they are "FF0000" and "FFA500".
                string dataColorFailed1 = (Color.Red.ToArgb() & 0xffffff).ToString("X06");
                string dataColorFailed2 = (Color.Orange.ToArgb() & 0xffffff).ToString("X06");

                data  = "<!DOCTYPE HTML PUBLIC \" -//W3C//DTD HTML 4.01 Transitional//EN\">";
                data += "<html>";
                data += "<head>";
                data += "<title>";
                // The title gets a model prefix for Pulse or Element; any other model gets none.
                if ( BeaconDeviceModel == DeviceModel.Pulse )
                {
                    data += "PULSE ";
                }
                else if ( BeaconDeviceModel == DeviceModel.Element )
                {
                    data += "ELEMENT ";
                }
                data += "Prilano - " + MultiLang.ml.ml_string(630, "Test report") + " - " + MultiLang.ml.ml_string(245,"Created") + " " + DateTimeHelper.DateToLocalString(actualServiceDateTime) + " " + actualServiceDateTime.ToShortTimeString() + "</title>";
                data += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\">";
                data += "<style type=\"text/css\">";
                data += "body {height: 297mm; width: 250mm; margin-left: auto; margin-right: 1cm; font-family:Arial; background-color:#FFFFFF; color:#000000;}";
                data += "</style>";
                data += "</head>";
                data += "<body>";
                data += "<table width=\"100%\" border=\"0\" cellspacing=\"0\" align=\"center\">";
                data += "<tr><td rowspan=\"3\" valign=\"top\" align=\"right\"><img src=\"" + imagePath + "spacer.gif\" width=\"121\" height=\"100\" alt=\"\"></td>";
                data += "<td valign =\"bottom\" align=\"center\"><strong><font size=\"+2\"><em><span style=\"color:#888888\">";
                if ( BeaconDeviceModel == DeviceModel.Pulse )
                {
                    data += "PULSE ";
                }
                else if ( BeaconDeviceModel == DeviceModel.Element )
                {
                    data += "ELEMENT ";
                }
                data += "Prilano</span></em> - " + MultiLang.ml.ml_string(246, "Test report") + "</font></strong></td>";
                data += "<td rowspan=\"3\" valign=\"top\" align=\"right\"><img src=\"" + imagePath + "zennebex_logo_small.png\" height=\"50%\" alt=\"\"></td></tr>";
                data += "<tr>";
                // Failed and Aborted headers are printed in red. Passed, Running and None use the
                // default text colour.
                if (testOverAllResult == TestResults.Failed || testOverAllResult == TestResults.Aborted)
                {
                    data += "<td valign=\"top\"><div align=\"center\"><strong><font size=\"+1\"><font color=\"#" + dataColorFailed1 + "\">" + GetResultText(testOverAllResult) + " - " + DateTimeHelper.DateToLocalString(actualServiceDateTime) + ", " + actualServiceDateTime.ToShortTimeString() + "</font></font></strong></div></td>";
                }
                else
                {
                    data += "<td valign=\"top\"><div align=\"center\"><strong><font size=\"+1\">" + GetResultText(testOverAllResult) + " - " + DateTimeHelper.DateToLocalString(actualServiceDateTime) + ", " + actualServiceDateTime.ToShortTimeString() + "</font></strong></div></td>";
                }
                data += "</tr>";
                data += "</table>\r\n";
                data += "<table width=\"100%\" border=\"0\" align=\"center\">";
                data += "<tr>";
                data += "<td width=\"44%\" valign=\"top\" style=\"border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black black\">";
                data += "<table width=\"100%\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\" align=\"left\">";
                data += "<tr><td><font size=\"-3\"><strong>" + MultiLang.ml.ml_string(251, "Test system") + "</strong></font></td>";
                data += "<td>&nbsp;</td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(248, "Serial number") + "</font></td>";
                data += "<td><font size=\"-3\">" + dongleSerialNumber + "</font></td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(672, "Firmware version") + "</font></td>";
                data += "<td><font size=\"-3\">" + dongleSwVersion + "</font></td></tr>";
                // The tester firmware row appears only when a version was read or loaded.
                if (testerSwVersion != null && testerSwVersion != "")
                {
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string( 885, "Firmware version Tester" ) + "</font></td>";
                    data += "<td><font size=\"-3\">" + testerSwVersion + "</font></td></tr>";
                }
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(780, "Software version") + "</font></td>";
                data += "<td><font size=\"-3\">" + toolSwVersion + "</font></td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(801, "Limits file version") + "</font></td>";
                data += "<td><font size=\"-3\">" + limitFileVersion + "</font></td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(527, "Next maintenance") + "</font></td>";
                // When both dates are known, the dongle's checks colour the service date: red when
                // expired, orange when near, plain otherwise. Expired is tested first, so a date
                // that counts as both is red.
                if (dongleServiceDate != DateTime.MinValue && actualServiceDateTime != DateTime.MinValue)
                {
                    if (Dongle.CheckServiceDateExpired(dongleServiceDate, actualServiceDateTime))
                    {
                        data += "<td><font size=\"-3\" color=\"#" + dataColorFailed1 + "\">";
                    }
                    else if (Dongle.CheckServiceDateNear(dongleServiceDate, actualServiceDateTime))
                    {
                        data += "<td><font size=\"-3\" color=\"#" + dataColorFailed2 + "\">";
                    }
                    else
                    {
                        data += "<td><font size=\"-3\">";
                    }
                }
                else
                {
                    data += "<td><font size=\"-3\">";
                }
                // When the dongle service date or the start time is missing, the maintenance-free
                // text is printed in place of a date.
                if (dongleServiceDate != DateTime.MinValue && actualServiceDateTime != DateTime.MinValue)
                {
                    data += DateTimeHelper.DateToLocalString(dongleServiceDate) + "</font></td></tr>";
                }
                else
                {
                    data += MultiLang.ml.ml_string(880, "Maintenance-free") + "</font></td></tr>";
                }
                // operatorInfo is inserted as it is, so its <br> tags show as line breaks.
                data += "<tr><td valign=\"top\"><font size=\"-3\">" + MultiLang.ml.ml_string( 717, "Operator" ) + "</font></td><td><font size=\"-3\">" + operatorInfo + "</font></td></tr>";
                data += "</table>\r\n";
                data += "</td>";
                data += "<td width=\"4%\">&nbsp;</td>";
                data += "<td width=\"52%\" valign=\"top\" style=\"border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black black\">";
                data += "<table width=\"100%\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\" align=\"left\">";
                data += "<tr><td width=\"40%\"><font size=\"-3\"><strong>" + MultiLang.ml.ml_string(570, "Tested device") + " ";
                // The tested device is marked in gold when its serial number equals the dongle's
                // golden device number.
                if ( dongleGoldenDevice == beaconSerialNumber )
                {
                    data += "<font color=\"#" + ( Color.Goldenrod.ToArgb() & 0xffffff ).ToString("X06") + "\">" + MultiLang.ml.ml_string(616, "Golden device") + "</font>";
                }
                data += "</strong></font></td>";
                data += "<td>&nbsp;</td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(248, "Serial number") + "</font></td>";
                data += "<td><font size=\"-3\">" + beaconSerialNumber + "</font></td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(250, "W-LINK address") + "</font></td>";
                data += "<td><font size=\"-3\">" + beaconMacAddress + "</font></td></tr>";
                // The inventory number and owner rows appear only for DeviceModel.Pulse.
                if ( BeaconDeviceModel == DeviceModel.Pulse )
                {
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(252, "Inventory number") + "</font></td>";
                    data += "<td><font size=\"-3\">" + beaconInventoryNumber + "</font></td></tr>";
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(26, "Owner") + "</font></td>";
                    data += "<td><font size=\"-3\">" + beaconOwner + "</font></td></tr>";
                }
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(117, "Device type") + "</font></td>";
                data += "<td><font size=\"-3\">" + beaconDeviceType + "</font></td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string( 672, "Firmware version" ) + "</font></td>";
                data += "<td><font size=\"-3\">" + beaconSwVersion + "</font></td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string( 253, "Hardware version" ) + "</font></td>";
                data += "<td><font size=\"-3\">" + beaconHwVersion + "</font></td></tr>";
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string( 846, "Battery Type") + "</font></td>";
                data += "<td><font size=\"-3\">" + BeaconBatteryTypeText + "</font></td></tr>";
                // The dongle licence flags decide whether these rows appear. After
                // ReadTestReportFile they still hold the values from this instance's constructor,
                // not values from the file.
                if ( dongleShowManufactoringDate == true )
                {
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(254, "Manufacturing date") + "</font></td>";
                    data += "<td><font size=\"-3\">" + DateTimeHelper.DateToLocalString(beaconManufactoringDate) + "</font></td></tr>";
                }
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(255, "Warranty expires") + "</font></td>";
                data += "<td><font size=\"-3\">" + DateTimeHelper.DateToLocalString(beaconWarrantyDate) + "</font></td></tr>";

                if ( dongleShowOperatingDuration == true )
                {
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(460, "Total operating duration (d:hh:mm)")+ "</font></td>";
                    data += "<td><font size=\"-3\">" + beaconLifetimeTotal + "</font></td></tr>";

                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(461, "Time in search mode (d:hh:mm)")+ "</font></td>";
                    data += "<td><font size=\"-3\">" + beaconLifetimeSearch + "</font></td></tr>";
                }
                data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string(527, "Next maintenance") + "</font></td>";
                data += "<td><font size=\"-3\">" + DateTimeHelper.DateToLocalString(beaconNextServiceDate) + "</font></td></tr>";
                data += "</table>\r\n";
                data += "</td>";
                data += "</tr>";
                data += "</table>\r\n";
                data += "&nbsp;<br>";
                // The settings block, and the revert-time warning inside it, are printed only for
                // DeviceModel.Pulse.
                if( BeaconDeviceModel == DeviceModel.Pulse )
                {
                    data += "<table align=\"center\" width=\"100%\" border=\"0\" style=\"border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black black\">";
                    data += "<tr><td><font size=\"-3\"><strong>" + MultiLang.ml.ml_string( 274, "Settings" ) + "</strong></font></td></tr>";
                    data += "<tr><td><font size=\"-3\">" + beaconConfiguration + "</font></td></tr>";
                    if( beaconWarningRtOff == true )
                    {
                        data += "<tr><td><font size=\"-3\"><font color=\"#" + dataColorFailed1 + "\">" + MultiLang.ml.ml_string(	275, "Warning: \"Auto-revert to SEND\" is disabled!" ) + "</font></font></td></tr>";
                    }
                    data += "</table>\r\n";
                    data += "&nbsp;<br>";
                }
                // The header row has a 40% description column and six 10% columns, which the
                // seven-cell rows from the DataLine methods fill.
                data += "<table width=\"100%\" border=\"0\" align=\"center\" cellspacing=\"0\" cellpadding=\"0\">";
                data += "<tr><td width=\"40%\"><font size=\"-3\"><strong>" + MultiLang.ml.ml_string(674, "Results") + "</strong></font></td>";
                data += "<td width=\"10%\"><font size=\"-3\">&nbsp;</font></td><td width=\"10%\"><font size=\"-3\">&nbsp;</font></td><td width=\"10%\"><font size=\"-3\">&nbsp;</font></td><td width=\"10%\"><font size=\"-3\">&nbsp;</font></td><td width=\"10%\"><font size=\"-3\">&nbsp;</font></td><td width=\"10%\"><font size=\"-3\">&nbsp;</font></td></tr>";
                // The rows follow a fixed order. Which optional rows appear depends only on
                // BeaconDeviceModel.
                data += DataLine( MultiLang.ml.ml_string(208, "Main switch"), visualMainSwitch );
                data += DataLine( MultiLang.ml.ml_string(209, "Display (breakage/scratched)"), visualDisplay );
                data += DataLine( MultiLang.ml.ml_string(210, "Case and side buttons"), visualHousing );
                data += DataLine( MultiLang.ml.ml_string(211, "Battery compartement incl. cover"), visualBatteryCase );
                data += DataLine( MultiLang.ml.ml_string(212, "Battery contacts"), visualBatteryContacts );
                data += DataLine( MultiLang.ml.ml_string(675, "Device startup"), deviceStartup );
                data += DataLine( MultiLang.ml.ml_string(777, "Firmware"), firmware );
                data += DataLine( MultiLang.ml.ml_string(676, "W-link visible"), wlinkVisible );
                data += DataLine( MultiLang.ml.ml_string(153, "W-Link "), wLink );
                data += DataLine( MultiLang.ml.ml_string(83, "Self test"), selfTest );
                data += DataLine( MultiLang.ml.ml_string(262, "Power consumption"), current, currentValue );
                data += DataLineVoltage( MultiLang.ml.ml_string(263, "Voltage test (min)"), minVoltage, minVoltageValue, minVoltageXAntTxValue );
                data += DataLineVoltage( MultiLang.ml.ml_string(264, "Voltage test (max)"), maxVoltage, maxVoltageValue, maxVoltageXAntTxValue );
                data += DataLineAntenna();
                data += DataLineFrequency();
                data += DataLine( MultiLang.ml.ml_string(258, "Display"), displayPattern );
                // The backlight and light sensor rows apply only to DeviceModel.Pulse, as do the
                // earphone, acceleration and compass rows below.
                if ( BeaconDeviceModel == DeviceModel.Pulse )
                {
                    data += DataLine( MultiLang.ml.ml_string(267, "LCD backlight"), backlight, backlightOffValue, backlightOnValue );
                    data += DataLineLightSensor();
                }
                data += DataLine( MultiLang.ml.ml_string(269, "SEND-Control LED"), senderLed, senderLedOffValue, senderLedOnValue );
                data += DataLineKeyboard();
                data += DataLine( MultiLang.ml.ml_string(270, "Speaker"), speaker, speakerValue );
                if ( BeaconDeviceModel == DeviceModel.Pulse )
                {
                    data += DataLine( MultiLang.ml.ml_string(271, "Earphones"), earPhone, earPhoneValue );
                    data += DataLineAcceleration();
                }
                // The battery reading is signed and goes through the short overload with a %
                // suffix.
                data += DataLine( MultiLang.ml.ml_string(260, "Batteries"), batteries, batteriesValue, "%" );
                if ( BeaconDeviceModel == DeviceModel.Pulse)
                {
                    data += DataLine( MultiLang.ml.ml_string(273, "Compass"), compass );
                }
                data += DataLine( MultiLang.ml.ml_string(691, "Switch Off"), switchoff );
                data += "</table>\r\n";
                data += "&nbsp;<br>";
                // Failed and Aborted both get the failure notice. Every other overall result, None
                // and Running included, gets the success notice.
                if( ( testOverAllResult == TestResults.Failed ) || ( testOverAllResult == TestResults.Aborted ) )
                {
                    data += "<table align=\"center\" width=\"100%\" border=\"0\">";
                    data += "<tr><td><font size=\"-3\"><font color=\"#" + ( Color.Red.ToArgb() & 0xffffff ).ToString("X06") + "\"><strong>" + MultiLang.ml.ml_string( 1077, "The test failed:" ) + "</strong></font></td></tr>";
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string( 1078, "“Device returned unrepaired!”" ) + "</font></td></tr>";
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string( 1079, "The device is defective and has not been repaired. The unrestricted functionality of the device can no longer be guaranteed. It is strongly recommended to discontinue the use of the device!" ) + "</font></td></tr>";
                    data += "<tr><td><font size=\"-3\">" + MultiLang.ml.ml_string( 1080, "In this context, Zennebex Sports Group AG declines any liability for a malfunction of the device in the event of an avalanche accident." ) + " </font></td></tr>";
                    data += "</table>\r\n";
                }
                else
                {
                    data += "<table align=\"center\" width=\"100%\" border=\"0\">";
                    data += "<tr><td><font size=\"-3\"><strong>" + MultiLang.ml.ml_string( 1081, "The functional test successful:" ) + "</strong></font></td></tr>";
                    data += "<tr><td><font size=\"-3\">" +MultiLang.ml.ml_string( 1082, "\"The functional test verifies the device at the current time but does not predict the proper functionality in the future.\"" ) + "</font></td></tr>";
                    data += "</table>\r\n";
                }
                // A forced page break puts the procedure checklist and the remark lines on a new
                // page, and only when the dongle licence allows it.
                if (dongleShowOperatingProcedure == true)
                {
                    data += "<div style=\"page-break-after:always\"></div>";
                    data += "<table width=\"100%\" border=\"0\">";
                    data += "<tr><td style=\"height:100px\" colspan=\"2\" valign=\"bottom\"><font size=\"-3\"><strong>" + MultiLang.ml.ml_string(678, "Procedure") + "</strong></font></td></tr>";
                    data += "<tr><td style=\"height:40px\"><img src=\"" + imagePath + "tick_box.gif\"></td><td><font size=\"-3\">" + MultiLang.ml.ml_string(679, "Warranty exchange") + "</font></td></tr>";
                    data += "<tr><td style=\"height:40px\"><img src=\"" + imagePath + "tick_box.gif\"></td><td><font size=\"-3\">" + MultiLang.ml.ml_string(680, "Device service [1]") + "</font></td></tr>";
                    data += "<tr><td style=\"height:40px\"><img src=\"" + imagePath + "tick_box.gif\"></td><td><font size=\"-3\">" + MultiLang.ml.ml_string(681, "Mechanical defect [2]*") + "</font></td></tr>";
                    data += "<tr><td style=\"height:40px\"><img src=\"" + imagePath + "tick_box.gif\"></td><td><font size=\"-3\">" + MultiLang.ml.ml_string(682, "Electronic defect [3]*") + "</font></td></tr>";
                    data += "<tr><td style=\"height:40px\"><img src=\"" + imagePath + "tick_box.gif\"></td><td><font size=\"-3\">" + MultiLang.ml.ml_string(683, "Exchange offer within warranty [4]*") + "</font></td></tr>";
                    data += "<tr><td style=\"height:40px\"><img src=\"" + imagePath + "tick_box.gif\"></td><td><font size=\"-3\">" + MultiLang.ml.ml_string(684, "Replaced with a new device. Please dispose it.") + "</font></td></tr>";
                    data += "<tr><td style=\"height:40px\"></td><td><font size=\"-2\">" + MultiLang.ml.ml_string(685, "*: Unit will be charged and automatically returned to the service center.") + "</font></td></tr>";
                    data += "</table>\r\n";
                    data += "&nbsp;<br>";
                    data += "&nbsp;<br>";
                    data += "<table width=\"100%\" border=\"0\">";
                    data += "<tr><td><font size=\"-3\"><strong>" + MultiLang.ml.ml_string(686, "Remarks") + "</strong></font></td></tr>";
                    data += "<tr><td style=\"height:40px; border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black white\"><font size=\"-3\">&nbsp;</font></td></tr>";
                    data += "<tr><td style=\"height:40px; border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black white\"><font size=\"-3\">&nbsp;</font></td></tr>";
                    data += "<tr><td style=\"height:40px; border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black white\"><font size=\"-3\">&nbsp;</font></td></tr>";
                    data += "<tr><td style=\"height:40px; border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black white\"><font size=\"-3\">&nbsp;</font></td></tr>";
                    data += "<tr><td style=\"height:40px; border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black white\"><font size=\"-3\">&nbsp;</font></td></tr>";
                    data += "<tr><td style=\"height:40px; border-style:solid; border-width:1px 1px 1px 1px; border-color:white white black white\"><font size=\"-3\">&nbsp;</font></td></tr>";
                    data += "</table>\r\n";
                    data += "&nbsp;<br>";
                }
                data += "&nbsp;<br>";
                data += "<table width=\"100%\" border=\"0\">";
                data += "<tr><td><font size=\"-3\"><strong>" + MultiLang.ml.ml_string(277, "File name") + "</strong></font></td></tr>";
                // Shows only the file name without its folder, including the result part kept up
                // to date by the TestOverAllResult setter.
                data += "<tr><td><font size=\"-3\">" + fileName + "</font></td></tr>";
                data += "</table>\r\n";
                data += "&nbsp;<br>";
                data += "&nbsp;<br>";
                data += "&nbsp;<br>";
                data += "<table width=\"100%\" border=\"0\">";
                data += "<tr><td align=\"left\"><font size=\"+0\"><strong>" + MultiLang.ml.ml_string(725, "Register your Prilano") + "® " + MultiLang.ml.ml_string( 887, "on prilano.com" ) + "</strong></font></td><td>&nbsp;</td><td align=\"right\"><font size=\"+0\"><strong>zennebex.com</strong></font></td></tr>";
                data += "</table>\r\n";
                data += "</body></html>";
            }
            return data;
        }

        /// <summary>
        /// write test report into html-file
        /// </summary>
        /// <returns></returns>
        public string WriteHTMLFile()
        {
            // The local fileName hides the field, so the XML report name is not touched. The HTML
            // always goes to Testreport.html in filePath and replaces any earlier one.
            string fileName = filePath + "\\Testreport.html";
            // CreateHTMLCode takes the same lock again, which Monitor allows for the thread that
            // already owns it.
            lock( this )
            {
                string data = CreateHTMLCode();
                // The file is written as UTF-16 without appending. Nothing here catches
                // exceptions, so a write error reaches the caller.
                StreamWriter usrrep = new StreamWriter(fileName, false, System.Text.Encoding.Unicode);
                usrrep.Write(data);
                usrrep.Flush();
                usrrep.Close();
            }
            return fileName;
        }

        #region ...

        /// <summary>
        /// set beacon for test
        /// </summary>
        /// <param name="beacon">is the member which is tested</param>
        public void SetBeacon( Beacon beacon )
        {
            // beacon must not be null. The model and the address are copied now, and no report is
            // written here.
            actualBeacon = beacon;
            BeaconDeviceModel = beacon.Model;
            beaconMacAddress = beacon.MacAddrString;
        }

        /// <summary>
        /// Must run before GetLimits, which looks limits up by this model.
        /// </summary>
        public void SetTesterModel( TesterModel model )
        {
            this.TesterModel = model;
        }

        /// <summary>
        /// set default filename
        /// </summary>
        public void SetFileName()
        {
            // The report under the old name is deleted first, so only the newly named file remains
            // after the save below.
            try
            {
                File.Delete( FileFullName );
            }
            catch
            {}
            // The name is built from the MAC without colons, the inventory number, the serial
            // number, the date as yyyyMMdd, the time as HHmmss and the upper-case overall result,
            // joined by underscores. For example, MAC "AA:BB:CC:DD:EE:FF", inventory "I7", serial
            // "S9" and result Running give "AABBCCDDEEFF_I7_S9_<date>_<time>_RUNNING.btr".
            string fileName = beaconMacAddress.Replace( ":", "" ) + "_";
            try
            {
                fileName += ( beaconInventoryNumber ) + "_";
                fileName += ( beaconSerialNumber ) + "_";
            }
            catch
            {}
            // Date and time come from actualServiceDateTime, so calling this again during the same
            // test gives the same stem and only the result part can differ.
            fileName += actualServiceDateTime.Year.ToString("d4") + actualServiceDateTime.Month.ToString("d2") + actualServiceDateTime.Day.ToString("d2") + "_";
            fileName += actualServiceDateTime.Hour.ToString("d2") + actualServiceDateTime.Minute.ToString("d2") + actualServiceDateTime.Second.ToString("d2") + "_";
            fileName += testOverAllResult.ToString().ToUpper();
            fileName += ".btr";
            // Removes the characters ? : / * " < > | from the whole name, so a serial "A/B"
            // becomes "AB". Backslashes are not in this set.
            this.fileName = Regex.Replace( fileName, @"[?:\/*""<>|]", "" );
            // Saves the report under the new name and raises ChangedEvent.
            TriggerChanged( true );
        }

        /// <summary>
        /// Looks limits up by tester model, device model, hardware index and firmware major and
        /// minor. SetTesterModel, SetBeacon, BeaconHwVersion and BeaconSwVersion must all run
        /// first; a null version object throws NullReferenceException. Returns false when no set
        /// matches, which leaves actualLimits null.
        /// </summary>
        public bool GetLimits()
        {
            actualLimits = Setup.LimitSetList.Find( this.TesterModel, BeaconDeviceModel, beaconHwVersionObj.HwIndex, beaconSwVersionObj.Major, beaconSwVersionObj.Minor );
            if( actualLimits == null )
                return false;
            return true;
        }

        #endregion

        #endregion
    }

}

/*
 * Shows a Windows Forms dialog that writes one firmware image to a list of devices one after
 * another, or, in emergency-restore mode, to a single device whose hex address the user types in.
 * The constructors subscribe to meltafenControl's progress and completion events.
 * buttonUpdate_Click checks the file, the licence and the version rules, then starts only the
 * first device, and OnTaskCompletedHandler starts each next one, so the run is driven by
 * completion events rather than by a loop. The status field is the state machine that the button,
 * the event handlers and the Closing handler all switch on. For each successful device a PDF
 * report is drawn with PDFsharp, saved and optionally opened.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.IO;

using System.Diagnostics;
using System.Reflection;
using log4net;
using TaldaLia.Device;
using TaldaLia.Control;
using TaldaLia.Scheduling;
using TaldaLia.UserInterface;
using TaldaLia.Auxiliary;
using TaldaLia.Scheduling.Tasks;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Zusammenfassung für UpdateForm.
    /// </summary>
    public class UpdateForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shows the model and version of the file named in textBoxDeviceFirmwareFile, or stays
        /// empty when that file is missing or rejected; only UpdateFirmwareVersion writes it.
        /// </summary>
        Label labelFirmwareVersion;
        /// <summary>
        /// One logger for the class, named after the declaring type; used for firmware load
        /// failures at Info level and report failures at Error level.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components;

        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// The browse button and the path box are disabled when a run starts and are not re-enabled
        /// anywhere in this class, so the firmware cannot change during a run.
        /// </summary>
        private System.Windows.Forms.Button buttonDeviceFirmwareFileBrowse;
        private System.Windows.Forms.TextBox textBoxDeviceFirmwareFile;
        private System.Windows.Forms.Label labelDeviceFirmwareFile;
        private System.Windows.Forms.ProgressBar progressBarDeviceFirmwareUpdate;
        private System.Windows.Forms.Button buttonUpdate;
        /// <summary>
        /// Shows the current device as base text, ID and position, or the final result message once
        /// the run ends.
        /// </summary>
        private System.Windows.Forms.Label labelActualDevice;
        /// <summary>
        /// Designer text of labelActualDevice, captured once in the normal-mode constructor so each
        /// status line is built from the same base instead of being appended to the previous one;
        /// it stays empty in emergency-restore mode, where the label is hidden.
        /// </summary>
        private string labelActualDeviceText = "";
        /// <summary>
        /// Designer caption of groupBoxProgress, used as the fixed prefix of every percentage
        /// caption such as base followed by ": 25%".
        /// </summary>
        private string labelActualProgressText = "";

        /// <summary>
        /// Runs the device updates and raises the progress and completion events this form listens
        /// to; its ActiveDongle supplies the licence and adapter details checked before a start.
        /// </summary>
        private MeltafenControl meltafenControl;
        /// <summary>
        /// Devices in update order; in emergency-restore mode it stays null until
        /// buttonUpdate_Click builds a one-entry list from the typed address.
        /// </summary>
        private BeaconList beaconList;
        /// <summary>
        /// Index into beaconList of the device being written or next to be written; it only grows,
        /// by one per completion event while Running or Interrupted, and reaching beaconList.Count
        /// ends the run.
        /// </summary>
        private int actualBeacon;
        /// <summary>
        /// Image loaded by LoadFirmware; the Idle branch of buttonUpdate_Click reloads it from the
        /// path box, and that same object is then passed to UpdateBeacon for every device of the
        /// run. Null after a failed load.
        /// </summary>
        private BeaconFirmware firmware;

        // zustand des gesamten updates
        private enum UpdateStati
        {
            /// <summary>
            /// Only before the first start; no transition in this class leads back to it.
            /// </summary>
            Idle = 0,
            /// <summary>
            /// A device is being written and the next one starts automatically when it completes.
            /// </summary>
            Running = 1,
            /// <summary>
            /// Stop was pressed during Running; the current device still completes, then the run
            /// halts between devices.
            /// </summary>
            Interrupted = 2,
            /// <summary>
            /// Halted between devices with at least one still to do; the button resumes at
            /// actualBeacon.
            /// </summary>
            Ready4Continue = 3,
            /// <summary>
            /// Every list entry was processed, successfully or not; the button now closes the form.
            /// </summary>
            Finished = 4
        }
        /// <summary>
        /// Transitions: Idle to Running on a valid start, Running to Interrupted on Stop,
        /// Interrupted to Ready4Continue or Finished on the next completion, Ready4Continue back to
        /// Running on Continue, and Running to Finished after the last device.
        /// </summary>
        private UpdateStati status;

        // manager event delegates
        private EventHandler<TaskProgressEventArgs> taskProgressDelegate;
        /// <summary>
        /// Both delegate instances are kept so UpdateForm_Closing can remove exactly the handlers
        /// the constructor added.
        /// </summary>
        private EventHandler<TaskCompletedEventArgs> taskCompletedDelegate;
        private Label labelMacAddress;
        private TextBox textBoxMacAddress;
        /// <summary>
        /// Set when any device of the run reports a result other than Success and reset at each
        /// start; it picks the final message in labelActualDevice.
        /// </summary>
        private bool notAllUpdatesSuccessful;
        private Label labelDownloadWeb;
        private PictureBox pictureBoxSerial;
        private GroupBox groupBoxProgress;
        private GroupBox groupBoxFirmware;

        private GroupBox groupBoxEmergency;
        private CheckBox checkBoxOpenReport;
        /// <summary>
        /// True only for the single-argument constructor; then the device list is built from
        /// textBoxMacAddress at start and the per-device label is never written when the first
        /// device starts.
        /// </summary>
        private bool isRescueUpdate;

        /// <summary>
        /// Initialisierung im gewählte-Geräte-Modus
        /// </summary>
        /// <param name="meltafenControl"></param>
        public UpdateForm(MeltafenControl meltafenControl, BeaconList beaconList)
        {
            // InitializeComponent must run first, because every line below reads designer texts or
            // sets properties on the controls it creates.
            InitializeComponent();
            // Capturing the base texts before any status is appended keeps later updates from
            // stacking suffixes onto each other.
            labelActualDeviceText = labelActualDevice.Text;
            labelActualProgressText = this.groupBoxProgress.Text;
            this.progressBarDeviceFirmwareUpdate.Value = 0;
            // With the bar at 0 the caption becomes the designer text followed by ": 0%".
            this.groupBoxProgress.Text = labelActualProgressText + ": " + progressBarDeviceFirmwareUpdate.Value.ToString() + "%";

		    this.isRescueUpdate = false;

            // Normal mode hides the manual address entry and shrinks the form to 416 - 60 = 356
            // pixels high; the devices come from beaconList instead.
            this.labelMacAddress.Visible = false;
            this.textBoxMacAddress.Visible = false;
            this.Height = 416-60;
            this.meltafenControl = meltafenControl;
            this.beaconList = beaconList;

            // event delegates zuweisen (für später)
            this.taskProgressDelegate = new EventHandler<TaskProgressEventArgs>(OnTaskProgressHandler);
            // From here on events from meltafenControl reach this form; the handlers move
            // themselves to the UI thread, so the subscription can happen before the form is
            // shown.
            this.meltafenControl.TaskProgressEvent += this.taskProgressDelegate;
            this.taskCompletedDelegate = new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler);
            this.meltafenControl.TaskCompletedEvent += this.taskCompletedDelegate;

            // forms text
            string text = this.Text + " (";
            // Appends the device IDs to the title, e.g. IDs 12 and 34 give the title followed by "
            // (12, 34)"; the separator goes before every entry except the first.
            for (int i = 0; i < beaconList.Count; i++)
            {
                if (i > 0) text += ", ";
                text += beaconList[i].BeaconID;
            }
            text += ")";
            this.Text = text;

            // With more than one device the open-report option is forced off and locked, so no
            // report opens automatically during a batch; with one device it is enabled and ticked
            // by default.
            if (beaconList.Count > 1)
            {
                this.checkBoxOpenReport.Enabled = false;
                this.checkBoxOpenReport.Checked = false;
            }
            else
            {
                this.checkBoxOpenReport.Enabled = true;
                this.checkBoxOpenReport.Checked = true;
            }

            // default-firmware laden (nur wenn es die Datei überhaupt noch gibt)
            string strFirmwareFolderPath;
            // GetString reports through its return value whether the key exists; the stored path
            // is restored only if the file is still on disk, and setting the text also fires
            // textBoxDeviceFirmwareFile_TextChanged.
            if (Setup.Configuration.GetString(@"/Configuration/Files/FirmwareUpdate", out strFirmwareFolderPath))
            {
                // only if file still exists
                if (File.Exists(strFirmwareFolderPath))
                {
                    textBoxDeviceFirmwareFile.Text = strFirmwareFolderPath;
                }
            }

            // show firmware version
            this.UpdateFirmwareVersion();

            // initialzustand UI
            this.status = UpdateStati.Idle;
            this.actualBeacon = 0;
            this.buttonCancel.Enabled = true;
            // UpdateButtonText switches on status, which was set to Idle just above, so this
            // yields the start caption.
            this.buttonUpdate.Text = UpdateButtonText;
            this.buttonUpdate.Enabled = true;
        }

        /// <summary>
        /// Initialisierung im EMERGENCY RESTORE-Modus
        /// </summary>
        /// <param name="meltafenControl"></param>
        public UpdateForm(MeltafenControl meltafenControl)
        {
            // Emergency-restore mode: no device list is passed in; the device is named later by
            // the hex address typed into textBoxMacAddress.
            InitializeComponent();
            // Only the progress caption base is captured; labelActualDeviceText keeps its empty
            // initial value because the device label is hidden in this mode.
            labelActualProgressText = this.groupBoxProgress.Text;
            this.progressBarDeviceFirmwareUpdate.Value = 0;
            this.groupBoxProgress.Text = labelActualProgressText + ": " + progressBarDeviceFirmwareUpdate.Value.ToString() + "%";

            // The form is 447 pixels high here and the address controls stay visible, unlike the
            // normal-mode constructor.
            this.isRescueUpdate = true;
            this.labelActualDevice.Visible = false;
            this.Height = 447;
            this.meltafenControl = meltafenControl;

            // event delegates zuweisen (für später)
            this.taskProgressDelegate = new EventHandler<TaskProgressEventArgs>(OnTaskProgressHandler);
            this.meltafenControl.TaskProgressEvent += this.taskProgressDelegate;
            this.taskCompletedDelegate = new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler);
            this.meltafenControl.TaskCompletedEvent += this.taskCompletedDelegate;

            // forms text
            this.Text = MultiLang.ml.ml_string(376, "Prilano - Emergency restore");

            // default-firmware laden
            if (Setup.Configuration.Exists(@"/Configuration/Files/FirmwareUpdate"))
            {
                // Same rule as in the normal constructor: the saved path is restored only when the
                // file still exists, here by testing the key with Exists and reading it again.
                if (File.Exists(Setup.Configuration.GetString(@"/Configuration/Files/FirmwareUpdate")))
                {
                    textBoxDeviceFirmwareFile.Text = Setup.Configuration.GetString(@"/Configuration/Files/FirmwareUpdate");
                }
            }

            // show firmware version
            this.UpdateFirmwareVersion();

            // initialzustand UI
            this.status = UpdateStati.Idle;
            // beaconList is still null here; the Idle branch of buttonUpdate_Click creates it
            // before any device is touched.
            this.actualBeacon = 0;
            this.buttonCancel.Enabled = true;
            this.buttonUpdate.Text = UpdateButtonText;
            this.buttonUpdate.Enabled = true;
        }

        /// <summary>
        /// belegung des button/labels links unter der Gerätelist
        /// </summary>
        private string UpdateButtonText
        {
            get
            {
                // Maps each state to a caption; Interrupted and Ready4Continue share the continue
                // text, though the button is disabled while Interrupted. A value outside the enum
                // throws IndexOutOfRangeException.
                switch (status)
                {
                    case UpdateStati.Idle:
                        return MultiLang.ml.ml_string(178, "Start update");
                    case UpdateStati.Running:
                        return MultiLang.ml.ml_string(179, "Stop update");
                    case UpdateStati.Interrupted:
                        return MultiLang.ml.ml_string(180, "Continue update");
                    case UpdateStati.Ready4Continue:
                        return MultiLang.ml.ml_string(180, "Continue update");
                    case UpdateStati.Finished:
                        return MultiLang.ml.ml_string(95, "OK");
                    default:
                        throw new IndexOutOfRangeException("No text defined for UpdateForm.UpdateStati." + status.ToString());
                }
            }
        }


        /// <summary>
        /// Prüft ob eine Firmware-Datei ok ist
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool LoadFirmware(string filename)
        {
            // The field is cleared first so a failure never leaves an older image in place. A
            // constructor exception and a FileVersion below 2 take the same path: logged, firmware
            // set to null, false returned.
            firmware = null;
            try
            {
                firmware = new BeaconFirmware(filename);
                if (firmware.FileVersion < 2) throw new Exception("Firmware file is too old for the service software");
            }
            catch (Exception e)
            {
                log.Info("Exception while loading firmware.", e);
                firmware = null;
            }
            return (firmware != null);
        }


        /// <summary>
        /// Firmware Versionsnummer aktualisieren
        /// </summary>
        private void UpdateFirmwareVersion()
        {
            // Works on a local object so showing the version never changes the firmware field used
            // for a run; the file is read again on every call, including each keystroke in the
            // path box.
            Device.BeaconFirmware firmwareTemp = null;
            string strFirmwareFilename = textBoxDeviceFirmwareFile.Text;
            // A missing file, a constructor failure or a FileVersion below 2 all leave
            // firmwareTemp null, which clears the label below.
            if (System.IO.File.Exists(strFirmwareFilename))
            {
                // check firmware
                try
                {
                    firmwareTemp = new BeaconFirmware(strFirmwareFilename);
                    if (firmwareTemp.FileVersion < 2) throw new Exception("Firmware file is too old for the service software");
                }
                // if there is any problem just get a null firmware storage
                catch (Exception )
                {
                    firmwareTemp = null;
                }
            }
            // check for valid firmware file
            if (firmwareTemp != null)
            {
                // Only the two known models get a label, e.g. a Pulse image shows "PULSE" followed
                // by its version text; any other model clears it.
                switch (firmwareTemp.Model)
                {
                    case DeviceModel.Pulse:
                        labelFirmwareVersion.Text = String.Format("PULSE {0}", firmwareTemp.Version.ToString());
                        break;
                    case DeviceModel.Element:
                        labelFirmwareVersion.Text = String.Format("ELEMENT {0}", firmwareTemp.Version.ToString());
                        break;
                    default:
                        labelFirmwareVersion.Text = "";
                        break;
                }
            }
            // if not just empty text
            else
            {
                labelFirmwareVersion.Text = "";
            }
        }


        /// <summary>
        /// Erstellt für ein eingegebenes Gerät ein Updateberichts
        /// im angewiessenen Ordner und gibt den Dateinamen zurück
        /// </summary>
        /// <param name="beacon"></param>
        /// <returns></returns>
        private static string CreateUpdateReport(Beacon beacon)
        {
            // pos counts text rows, and each row is drawn at y = 40 + pos * 23 points, e.g. pos 6
            // is at 178. Gaps are added with fixed pos += n steps rather than measured, so spacing
            // does not depend on how much text a block wraps into.
            int pos = 0;

            // Ordnerpfad herausfinden
            string folderpath = Setup.ApplicationDataFolderPath + @"\";
            DateTime dt = DateTime.Now;

            string typestring = "";
            string fontname = "Arial";
            string lang = "";

            // Dateiname aufzählen
            // MAC-ADDR_INVEN_SERIAL_ZEITSTEMPEL.pdf
            string filename = beacon.MacAddrString.Replace(":", "") + "_";
            // If reading Information throws, whatever was appended before the failure stays, and
            // the name continues with the timestamp.
            try
            {
                filename += beacon.Information.InventoryNumber + "_";
                filename += beacon.Information.SerialNumber + "_";
            }
            catch
            {
            }
            filename += dt.Year.ToString("d4")
                    + dt.Month.ToString("d2")
                    + dt.Day.ToString("d2") + "_"
                    + dt.Hour.ToString("d2")
                    + dt.Minute.ToString("d2")
                    + dt.Second.ToString("d2");
            // Characters Windows does not allow in file names are removed next; this happens
            // before the report folder is prepended, so the folder path itself is not altered.
            filename += ".pdf";

            // Pfad auf illegale Zeichen überprüfen
            filename = System.Text.RegularExpressions.Regex.Replace(filename, "[?:\\/*\"<>|]", "");

            // PDFsharp 6 looks for fonts only where told: Windows fonts under Windows, else DejaVu Sans.
            PdfSharp.Fonts.GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            // These font settings are process-wide: the Windows-font switch is set on every call,
            // and the fallback resolver is created only on the first call that finds none set.
            if (PdfSharp.Fonts.GlobalFontSettings.FallbackFontResolver == null)
                PdfSharp.Fonts.GlobalFontSettings.FallbackFontResolver = new PdfFontResolver();

            // PDF initialisieren
            PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();
            // Meta
            document.Info.Title = MultiLang.ml.ml_string(715, "Firmware Update") + " - " + MultiLang.ml.ml_string(245, "Created") + " " + DateTimeHelper.DateToLocalString(dt) + " " + dt.ToShortTimeString();

            // PDFsharp 6 treats None as Automatic and embeds a font subset. Unicode encoding
            // lets Japanese text render with Arial Unicode MS.
            PdfSharp.Drawing.XPdfFontOptions pdfFontOption =
                    new PdfSharp.Drawing.XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode, PdfSharp.Pdf.PdfFontEmbedding.None);

            // Seite einfügen
            PdfSharp.Pdf.PdfPage page = document.AddPage();
            page.Size = PdfSharp.PageSize.A4;
            // graphics draws single lines at a point; tf wraps multi-line text into a rectangle,
            // which is why the boxes and paragraphs below go through tf.
            PdfSharp.Drawing.XGraphics graphics = PdfSharp.Drawing.XGraphics.FromPdfPage(page);

            PdfSharp.Drawing.Layout.XTextFormatter tf = new PdfSharp.Drawing.Layout.XTextFormatter(graphics);

            // Schriften
            Setup.Configuration.GetString(@"/Configuration/Language", out lang);
            // The configured language picks the face for all fonts below except fontActivate; a
            // missing key leaves lang not equal to "ja", so the default face is used.
            if (lang == "ja")
            {
                fontname = "Arial Unicode MS";
            }
            else
            {
                fontname = "Arial";
            }
            PdfSharp.Drawing.XFont fontTitle = new PdfSharp.Drawing.XFont(fontname, 20, PdfSharp.Drawing.XFontStyleEx.BoldItalic, pdfFontOption);
            PdfSharp.Drawing.XFont fontTitleB = new PdfSharp.Drawing.XFont(fontname, 20, PdfSharp.Drawing.XFontStyleEx.Bold, pdfFontOption);
            PdfSharp.Drawing.XFont fontTopic = new PdfSharp.Drawing.XFont(fontname, 16, PdfSharp.Drawing.XFontStyleEx.Regular, pdfFontOption);
            PdfSharp.Drawing.XFont fontHeader = new PdfSharp.Drawing.XFont(fontname, 12, PdfSharp.Drawing.XFontStyleEx.Bold, pdfFontOption);
            PdfSharp.Drawing.XFont fontText = new PdfSharp.Drawing.XFont(fontname, 10, PdfSharp.Drawing.XFontStyleEx.Regular, pdfFontOption);
            PdfSharp.Drawing.XFont fontLegend = new PdfSharp.Drawing.XFont(fontname, 9, PdfSharp.Drawing.XFontStyleEx.Regular, pdfFontOption);
            PdfSharp.Drawing.XFont fontInfo = new PdfSharp.Drawing.XFont(fontname, 18, PdfSharp.Drawing.XFontStyleEx.Regular, pdfFontOption);

            // Bilder
            PdfSharp.Drawing.XImage prilanoLogo = PdfSharp.Drawing.XImage.FromFile(folderpath + "zennebex_logo_new.png");

            // Logo
            graphics.DrawImage(prilanoLogo, (double)(page.Width - 30 - 75), 40, 75, 67);

            // The logo above sits at the top right: x = width - 30 - 75, so its 75-point width
            // ends 30 points from the right edge. The model then selects the grey prefix drawn on
            // row 0; other models leave it empty.
            if (beacon.Model == DeviceModel.Pulse)
            {
                typestring = "PULSE Prilano ";
            }
            else if (beacon.Model == DeviceModel.Element)
            {
                typestring = "Element ";
            }

            // Rows 0 to 2 hold the model prefix, the title and the success line with the current
            // time; pos then jumps from 3 to 6 to leave a gap.
            graphics.DrawString(typestring, fontTitle, PdfSharp.Drawing.XBrushes.Silver, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width, page.Height), PdfSharp.Drawing.XStringFormats.TopLeft); pos++;

            // Titel
            graphics.DrawString(MultiLang.ml.ml_string(715, "Firmware Update"), fontTitleB, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width, page.Height), PdfSharp.Drawing.XStringFormats.TopLeft); pos++;
            // This line always says success because the only caller in this class creates a report
            // only for Result.Success.
            graphics.DrawString(MultiLang.ml.ml_string(716, "Success") + " - " + DateTimeHelper.DateToLocalString(DateTime.Now) + ", " + DateTime.Now.ToShortTimeString(), fontTopic, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width, page.Height), PdfSharp.Drawing.XStringFormats.TopLeft); pos++;

            pos += 3;

            // Tester
            graphics.DrawString(MultiLang.ml.ml_string(717, "Operator"), fontHeader, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width, page.Height), PdfSharp.Drawing.XStringFormats.TopLeft);
            // The headers split the page: operator at x = 40, device at half the page width, about
            // 297 of the roughly 595 points of an A4 page.
            graphics.DrawString(MultiLang.ml.ml_string(548, "Device"), fontHeader, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(page.Width / 2, 40 + pos * 23, page.Width, page.Height), PdfSharp.Drawing.XStringFormats.TopLeft);
            pos++;

            PdfSharp.Drawing.XRect rect;
            rect = new PdfSharp.Drawing.XRect(40, 40 + pos * 23, (page.Width / 2), 220);

            string boxtext = "";
            // Missing tester keys give empty lines instead of exceptions; the CRLF in the stored
            // name is converted to the LF the other lines use, and tf wraps the result into the
            // left half-page box, 220 points tall, starting on row 7.
            boxtext = Setup.Configuration.GetString(@"/Configuration/Tester/NameAddress", Configuration.GetValueOptions.EmptyStringIfNotFound).Replace("\r\n", "\n")
                + "\n" + Setup.Configuration.GetString(@"/Configuration/Tester/Mail", Configuration.GetValueOptions.EmptyStringIfNotFound)
                + "\n" + Setup.Configuration.GetString(@"/Configuration/Tester/Phone", Configuration.GetValueOptions.EmptyStringIfNotFound)
                + "\n" + Setup.Configuration.GetString(@"/Configuration/Tester/Fax", Configuration.GetValueOptions.EmptyStringIfNotFound);
            tf.DrawString(boxtext, fontText, PdfSharp.Drawing.XBrushes.Black, rect, PdfSharp.Drawing.XStringFormats.TopLeft);

            // The labels column starts at the middle and is a quarter page wide; the values column
            // starts at three quarters and is 40 points narrower for the right margin. Both hold
            // five lines in the same order, so each label lines up with its value.
            rect = new PdfSharp.Drawing.XRect(page.Width / 2, 40 + pos * 23, page.Width / 4, 220);
            boxtext = MultiLang.ml.ml_string(7, "Serial number") + "\n"
                    + MultiLang.ml.ml_string(250, "W-LINK address") + "\n"
                    + MultiLang.ml.ml_string(117, "Device type") + "\n"
                    + MultiLang.ml.ml_string(773, "Hardware version") + "\n"
                    + MultiLang.ml.ml_string(26, "Owner");
            tf.DrawString(boxtext, fontText, PdfSharp.Drawing.XBrushes.Black, rect, PdfSharp.Drawing.XStringFormats.TopLeft);

            rect = new PdfSharp.Drawing.XRect(3 * page.Width / 4, 40 + pos * 23, (page.Width / 4) - 40, 220);
            string devtype;
            // Maps the device type to the short code printed in the values column; a type not
            // listed prints "?".
            switch (beacon.Information.Type)
            {
                case DeviceType.Europe:
                    devtype = "EU";
                    break;
                case DeviceType.Usa:
                    devtype = "US";
                    break;
                case DeviceType.None:
                    devtype = "JPN";
                    break;
                default:
                    devtype = "?";
                    break;
            }
            string hwV;
            // A missing hardware version or configuration prints as an empty line, so the five
            // value lines stay aligned with the five labels.
            if (beacon.Information.HwVersion != null)
                hwV = beacon.Information.HwVersion.ToString();
            else
                hwV = "";

            string ownerString;
            if (beacon.Configuration != null)
                ownerString = beacon.Configuration.Owner;
            else
                ownerString = "";

            boxtext = beacon.Information.SerialNumber + "\n"
                    + beacon.MacAddrString + "\n"
                    + devtype + "\n"
                    + hwV + "\n"
                    + ownerString;
            tf.DrawString(boxtext, fontText, PdfSharp.Drawing.XBrushes.Black, rect, PdfSharp.Drawing.XStringFormats.TopLeft);

            // Row 7 plus 5 gives row 12, y = 316, for the settings block.
            pos += 5;

            // Geräteeinstellungen
            if (beacon.Configuration != null)
            {
                graphics.DrawString(MultiLang.ml.ml_string(77, "Settings"), fontHeader, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width, page.Height), PdfSharp.Drawing.XStringFormats.TopLeft); pos++;
                // The configuration text spans the page width minus 80 points; tf wraps it, but
                // pos only advances by the fixed steps below, not by the wrapped height.
                tf.DrawString(beacon.Configuration.ToString(true, true, false), fontText, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width - 80, page.Height), PdfSharp.Drawing.XStringFormats.TopLeft);

                // When auto-revert is Off, a red warning is drawn two rows below the start of the
                // settings text, at row 15.
                if (beacon.Configuration.RevertTime == Device.BeaconConfig.RevertTimes.Off)
                {
                    pos += 2;
                    graphics.DrawString(MultiLang.ml.ml_string(791, "Warning: \"Auto-revert to SEND\" is disabled!"),
                                fontText, 
                                PdfSharp.Drawing.XBrushes.Red, 
                                new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width, page.Height), 
                                PdfSharp.Drawing.XStringFormats.TopLeft);
                }
            }

            // A fixed three-row gap: pos becomes 15 without a configuration, 16 with one, or 18
            // when the warning was drawn.
            pos += 3;

            // Test-Ergebnisse
            if (beacon.Information != null)
            {
                // Each "xy" placeholder in the translated template is replaced by the value, and
                // the line is centred between the 40-point margins.
                graphics.DrawString(MultiLang.ml.ml_string(718, "Firmware version: xy").Replace("xy", beacon.Information.SwVersion.ToString()), fontInfo, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width - 80, page.Height), PdfSharp.Drawing.XStringFormats.TopCenter); pos++;
                graphics.DrawString(MultiLang.ml.ml_string(719, "Self test: xy").Replace("xy", beacon.Information.SelfTestResultString), fontInfo, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width - 80, page.Height), PdfSharp.Drawing.XStringFormats.TopCenter); pos++;
                graphics.DrawString(MultiLang.ml.ml_string(720, "Batteries: xy%").Replace("xy", beacon.Information.BatteryLevel.ToString()), fontInfo, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width - 80, page.Height), PdfSharp.Drawing.XStringFormats.TopCenter);
            }

            // The three info lines advance pos only twice inside the block, so this gap starts
            // counting from the battery line.
            pos += 3;

            // Footer
            rect = new PdfSharp.Drawing.XRect(40, 40 + pos * 23, page.Width - 30 - 40, 220);
            // Three translated paragraphs separated by blank lines; in the second one the date
            // placeholder is replaced by the next service date in local format. They are drawn
            // justified in a 220-point-high box.
            string footertext = MultiLang.ml.ml_string(1073, "Your Prilano has been successfully updated. Some functions and settings have changed. Please download the newest version of the user manual from vendor.example/manual and familiarize yourself with the device again.") + "\n\n\n"
                    + MultiLang.ml.ml_string(1074, "The firmware update does not include a functional test and does not extend the warranty of the device. The next periodic check is due on xx.xx.xxxx. The date on the test report is relevant.").Replace("xx.xx.xxxx",DateTimeHelper.DateToLocalString(beacon.Information.NextServiceDate)) + "\n\n\n"
                    + MultiLang.ml.ml_string(1075, "Information about the Prilano service centers, the newest version of the extended reference manual, the Application Safety Guide and supplementary information concerning your Prilano are available at product.example.");
            // Alignment belongs to tf, not to a single call, so it is switched to Justify only for
            // the footer and reset to Left before the next block.
            tf.Alignment = PdfSharp.Drawing.Layout.XParagraphAlignment.Justify;
            tf.DrawString(footertext, fontLegend, PdfSharp.Drawing.XBrushes.Black, rect, PdfSharp.Drawing.XStringFormats.TopLeft);
            tf.Alignment = PdfSharp.Drawing.Layout.XParagraphAlignment.Left;

            string activateText = MultiLang.ml.ml_string(730, "Register your Prilano") + "® " + MultiLang.ml.ml_string(887, "on product.example");
            string activateText2 = "vendor.example";
            // fontActivate always uses Arial, independent of the language chosen above.
            PdfSharp.Drawing.XFont fontActivate = new PdfSharp.Drawing.XFont("Arial", 14, PdfSharp.Drawing.XFontStyleEx.Bold, pdfFontOption);
            // The bottom line is not tied to pos: it sits 43 points above the page bottom, with
            // the left two thirds for the registration text and the right third, ending 30 points
            // before the edge, for the right-aligned second text.
            PdfSharp.Drawing.XRect rect2 = new PdfSharp.Drawing.XRect( 40, page.Height - 23 - 20, 2 * page.Width / 3, page.Height);
            PdfSharp.Drawing.XRect rect2b = new PdfSharp.Drawing.XRect(2 * page.Width / 3, page.Height - 23 - 20, page.Width / 3 - 30, page.Height);

            tf.DrawString(activateText, fontActivate, PdfSharp.Drawing.XBrushes.Black, rect2, PdfSharp.Drawing.XStringFormats.TopLeft);
            tf.Alignment = PdfSharp.Drawing.Layout.XParagraphAlignment.Right;
            tf.DrawString(activateText2, fontActivate, PdfSharp.Drawing.XBrushes.Black, rect2b, PdfSharp.Drawing.XStringFormats.TopLeft);

            // Datei speichern
            filename = Setup.UpdateReportFolderPath + @"\" + filename;
            // The report folder is joined only now, after the name was cleaned; an exception from
            // Save propagates to OnTaskCompletedHandler, which logs it.
            document.Save(filename);

            // The full path is returned so the caller can open the file.
            return (filename);
        }

     

        /// <summary>
        /// Öffnet ein BIN-File über einen DateiÖffnen-Dialog und speichert den eingestellten Pfad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDeviceFirmwareFileBrowse_Click(object sender, EventArgs e)
        {
            // The dialog starts in the firmware folder and lists .bin files first, with an
            // all-files entry as the second filter.
            OpenFileDialog dlg = new OpenFileDialog();

            #region Firmwareordner als Pfad verwenden
            dlg.InitialDirectory = Setup.FirmwareFolderPath;
            #endregion

            dlg.DefaultExt = "bin";
            dlg.Filter = MultiLang.ml.ml_string(181, "Prilano firmware files") + " (*.bin)|*.bin|" + MultiLang.ml.ml_string(787, "All files") + " (*.*)|*.*";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // A file is accepted only if it loads with FileVersion 2 or higher and the active
                // dongle's licence allows it; only then is the path shown and stored in the
                // configuration for the next session.
                if (LoadFirmware(dlg.FileName))
                {
                    if (firmware.CheckLicence(meltafenControl.ActiveDongle.Licence))
                    {
                        // Setting the text fires TextChanged, which already refreshes the version
                        // label; the explicit call below repeats that refresh.
                        textBoxDeviceFirmwareFile.Text = dlg.FileName;

                        // Firmware-Pfad abspeichern
                        Setup.Configuration.SetString(@"/Configuration/Files/FirmwareUpdate", textBoxDeviceFirmwareFile.Text);

                        // show firmware version
                        this.UpdateFirmwareVersion();
                    }
                    else
                    {
                        MessageBox.Show(
                            MultiLang.ml.ml_string(465, "Update not allowed with current licence."),
                            MultiLang.ml.ml_string(128, "Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show(
                            MultiLang.ml.ml_string(280, "Update Firmware File is invalid."),
                            MultiLang.ml.ml_string(128, "Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                }
            }
        }


        /// <summary>
        /// Der Button für Update OK und Update Stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // One button serves every state; Interrupted has no branch because the button is
            // disabled while in it.
            switch (status)
            {
                // check firmware file and start the update process
                case UpdateStati.Idle:
                    // check firmware file
                    
                    string strFirmwareFilename = textBoxDeviceFirmwareFile.Text;
                    // The Idle branch checks everything again from the path box, even after Browse
                    // did, because the path may also come from typing or from the configuration.
                    if (File.Exists(strFirmwareFilename))
                    {
                        if (LoadFirmware(strFirmwareFilename))
                        {
                            // A licence refusal or an invalid file shows an error and leaves
                            // status Idle, so the user can pick another file and press start
                            // again.
                            if (firmware.CheckLicence(meltafenControl.ActiveDongle.Licence))
                            {
                                // Firmware-Pfad abspeichern
                                Setup.Configuration.SetString(@"/Configuration/Files/FirmwareUpdate", textBoxDeviceFirmwareFile.Text);

                                // man muss manuell die DWG-ID angeben
                                if (isRescueUpdate)
                                {
                                    try
                                    {
                                        // The typed text is parsed as hexadecimal into a 32-bit
                                        // address, e.g. "1A2B3C" gives 1715004, and a one-entry
                                        // list replaces beaconList; text that does not parse shows
                                        // an error and returns with status still Idle.
                                        Beacon electedBeacon = new Beacon(Convert.ToUInt32(textBoxMacAddress.Text, 16));
                                        this.beaconList = new BeaconList();
                                        this.beaconList.Add(electedBeacon);
                                        this.actualBeacon = 0;
                                    }
                                    catch
                                    {
                                        MessageBox.Show(
                                            MultiLang.ml.ml_string(370, "W-LINK Address is invalid. Please try again."),
                                            MultiLang.ml.ml_string(128, "Error"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                                        return;
                                    }
                                }

                                // Every device must pass every rule before any update starts; the
                                // first failing rule shows its message and returns with status
                                // still Idle.
                                foreach (Beacon target in this.beaconList)
                                {
                                    // The image's model must equal each device's model; one
                                    // mismatch in a batch blocks the whole run.
                                    if (target.Model != firmware.Model)
                                    {
                                        MessageBox.Show(
                                            MultiLang.ml.ml_string(822, "Firmware not valid for the selected device."),
                                            MultiLang.ml.ml_string(128, "Error"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                                        return;
                                    }
                                    // Each rule sits in its own try block with an empty catch, so
                                    // a device whose version data cannot be read skips that rule
                                    // and the remaining rules still run.
                                    try
                                    {
                                        // Stepwise rule for Pulse devices below SwVersion(3, 0):
                                        // the image may not be newer than (3, 0). E.g. an image of
                                        // exactly (3, 0) passes, because it is not greater than
                                        // (3, 0), while (3, 10) is refused.
                                        if (target.Model == DeviceModel.Pulse
                                            && target.Information.SwVersion.CompareTo(new Device.SwVersion(3, 0)) < 0
                                            && firmware.Version.CompareTo(new Device.SwVersion(3, 0)) > 0)
                                        {
                                            MessageBoxTo300Update();
                                            return;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    try
                                    {
                                        // Same rule one step up for devices below (3, 20). A step
                                        // past 4.00 has no rule here; that case is only handled in
                                        // OnTaskCompletedHandler through
                                        // Result.ErrorUpdate400Required.
                                        if (target.Model == DeviceModel.Pulse
                                            && target.Information.SwVersion.CompareTo(new Device.SwVersion(3, 20)) < 0
                                            && firmware.Version.CompareTo(new Device.SwVersion(3, 20)) > 0)
                                        {
                                            MessageBoxTo320Update();
                                            return;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    try
                                    {
                                        // Unless the dongle licence allows downgrades, an image
                                        // older than the installed firmware is refused; equal
                                        // versions pass this rule.
                                        if (!meltafenControl.ActiveDongle.LicenceCheckFirmwareDowngrade
                                            && (target.Information.SwVersion.CompareTo(firmware.Version) > 0))
                                        {
                                            MessageBox.Show(
                                                MultiLang.ml.ml_string(867, "Downgrade not allowed."),
                                                MultiLang.ml.ml_string(128, "Error"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);
                                            return;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    try
                                    {
                                        // Without the downgrade licence, a Pulse device already on
                                        // (3, 0) may not be written with (3, 0) again; other equal
                                        // versions are not blocked here.
                                        if (!meltafenControl.ActiveDongle.LicenceCheckFirmwareDowngrade
                                            && target.Model == DeviceModel.Pulse
                                            && firmware.Version.CompareTo(new Device.SwVersion(3, 0)) == 0
                                            && (target.Information.SwVersion.CompareTo(firmware.Version) == 0))
                                        {
                                            MessageBox.Show(
                                                MultiLang.ml.ml_string(869, "PULSE 3.00 Firmware is already on the device."),
                                                MultiLang.ml.ml_string(128, "Error"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);
                                            return;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    try
                                    {
                                        // Devices with bootloader (2, 0) are refused when the
                                        // active dongle is the USB stick.
                                        if (target.Information.BootloaderVersion.CompareTo(new BootloaderVersion(2, 0)) == 0
                                            && meltafenControl.ActiveDongle.IsUSBStickDongle)
                                        {
                                            MessageBox.Show(
                                                MultiLang.ml.ml_string(1083, "Update not possible with WLINK Stick. Please use WLINK Adapter or Tester 1.0."),
                                                MultiLang.ml.ml_string(128, "Error"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);
                                            return;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    try
                                    {
                                        // Depends only on the dongle, not on the device: a USB
                                        // stick configured with the RegionUs setting refuses the
                                        // run, checked once per device with the same outcome.
                                        if (meltafenControl.ActiveDongle.IsUSBStickDongle
                                            && meltafenControl.ActiveDongle.Configuration.WlinkMac == DongleConfig.WlinkMacs.RegionUs)
                                        {
                                            MessageBox.Show(
                                                MultiLang.ml.ml_string(1083, "Update not possible with WLINK Stick. Please use WLINK Adapter or Tester 1.0."),
                                                MultiLang.ml.ml_string(128, "Error"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);
                                            return;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                // All rules passed: the error flag is reset for this run before
                                // the first device starts.
                                this.notAllUpdatesSuccessful = false;

                                // start update process
                                this.status = UpdateStati.Running;
                                this.buttonUpdate.Text = UpdateButtonText;
                                this.buttonUpdate.Enabled = true;
                                // Cancel and the firmware controls are locked for the whole run;
                                // the button stays enabled so it can act as Stop.
                                this.buttonCancel.Enabled = false;
                                textBoxDeviceFirmwareFile.Enabled = false;
                                buttonDeviceFirmwareFileBrowse.Enabled = false;
        

                                // update first device manually
                                if (isRescueUpdate)
                                {
                                    // Only the first device is started here; every later one is
                                    // started by OnTaskCompletedHandler. Emergency mode skips the
                                    // label, which is hidden.
                                    meltafenControl.UpdateBeacon(beaconList[actualBeacon], firmware);
                                }
                                else {
                                    meltafenControl.UpdateBeacon(beaconList[actualBeacon], firmware);
                                    // The label reads base, ID and "(n/total)", e.g. "(1/3)" for
                                    // the first of three devices; Math.Min keeps n from exceeding
                                    // the total.
                                    this.labelActualDevice.Text = labelActualDeviceText + ": " + beaconList[actualBeacon].BeaconID + "  (" + Math.Min(actualBeacon + 1, beaconList.Count).ToString() + "/" + beaconList.Count.ToString() + ")";
                                    }

                            }
                            else
                            {
                                MessageBox.Show(
                                    MultiLang.ml.ml_string(465, "Update not allowed with current licence."),
                                    MultiLang.ml.ml_string(128, "Error"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            MessageBox.Show(
                                MultiLang.ml.ml_string(280, "Update Firmware File is invalid."),
                                MultiLang.ml.ml_string(128, "Error"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);

                        }
                    }
                    else
                        MessageBox.Show(
                            MultiLang.ml.ml_string(182, "Firmware file does not exist!"),
                            MultiLang.ml.ml_string(128, "Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                    break;

                case UpdateStati.Running:
                    // Stop does not abort the device in progress: status becomes Interrupted, both
                    // buttons are disabled, and the completion handler moves on to Ready4Continue
                    // or Finished once that device is done.
                    this.status = UpdateStati.Interrupted;
                    this.buttonUpdate.Text = UpdateButtonText;
                    this.buttonUpdate.Enabled = false;
                    this.buttonCancel.Enabled = false;
                    this.labelActualDevice.Text = MultiLang.ml.ml_string(183, "The update of current device is being completed...");
                    break;

                case UpdateStati.Ready4Continue:
                    // Continue resumes at actualBeacon, which the completion handler already
                    // advanced past the last written device, and reuses the same firmware object.
                    this.status = UpdateStati.Running;
                    this.buttonUpdate.Text = UpdateButtonText;
                    this.buttonUpdate.Enabled = true;
                    this.buttonCancel.Enabled = false;
                    this.labelActualDevice.Text = labelActualDeviceText + ": " + beaconList[actualBeacon].BeaconID + "  (" + Math.Min(actualBeacon + 1, beaconList.Count).ToString() + "/" + beaconList.Count.ToString() + ")";
                    meltafenControl.UpdateBeacon(beaconList[actualBeacon], firmware);
                    break;

                case UpdateStati.Finished:
                    // Closing is allowed now, because UpdateForm_Closing only refuses Running and
                    // Interrupted.
                    this.Close();
                    break;

            }
        }


        /// <summary>
        /// The button's DialogResult of Cancel, set in InitializeComponent, asks a modal form to
        /// close; UpdateForm_Closing can still refuse that request.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// Soll Form nur schliessen, wenn nicht bereits bestätigt wurde und nicht ein abbruch statt gefunden hat!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while a device is being written or is still finishing after a
            // stop. This keeps the form alive while meltafenControl can still raise events for it. The
            // only ways out of a run are Ready4Continue and Finished.
            if (this.status == UpdateStati.Running || status == UpdateStati.Interrupted)
            {
                // Setting Cancel stops every close request, including the window's close box, not
                // only the Cancel button.
                e.Cancel = true;
            }
            else
            {
                // event delegates entfernen
                this.meltafenControl.TaskProgressEvent -= this.taskProgressDelegate;
                // Removing the same delegate instances the constructor added means completion and
                // progress events raised afterwards no longer reach this form.
                this.meltafenControl.TaskCompletedEvent -= this.taskCompletedDelegate;
            }
        }


        /// <summary>
        /// event handler fuer manager event "TaskProgressEvent"
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnTaskProgressHandler(object source, TaskProgressEventArgs e)
        {
            // Events may arrive on another thread; BeginInvoke posts the same call to the form's
            // thread without waiting, and that second call passes this check and runs the update.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<TaskProgressEventArgs>(OnTaskProgressHandler), new object[] { source, e });
                return;
            }

            // The exact type is compared, so progress of other tasks, and of any type derived from
            // TaskBeaconUpdate, is ignored.
            if (e.Task.GetType() == typeof(TaskBeaconUpdate))
            {
                lock (this)
                {
                    // Integer percentage of the task's steps: Index 37 of Count 148 gives 3700 /
                    // 148 = 25, shown as the caption base followed by ": 25%".
                    this.progressBarDeviceFirmwareUpdate.Value = e.Index * 100 / e.Count;
                    this.groupBoxProgress.Text = labelActualProgressText + ": " + progressBarDeviceFirmwareUpdate.Value.ToString() + "%";
                }
            }
       }


        /// <summary>
        /// event handler fuer manager event "TaskCompletedEvent"
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// 
        private void OnTaskCompletedHandler(object source, TaskCompletedEventArgs e)
        {
            // Same thread hand-off as the progress handler, so all state below is read and changed
            // only on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler), new object[] { source, e });
                return;
            }

            // Only device-update completions drive the run; completions of any other task type are
            // ignored.
            if (e.Task.GetType() == typeof(TaskBeaconUpdate))
            {
                TaskBeaconUpdate task = (TaskBeaconUpdate)e.Task;

                // wenn fehler aufgetreten ist
                if (e.Result != Result.Success)
                {
                    // A failed device does not stop the run; it marks the run as partly failed
                    // and, for the three stepwise-upgrade results, shows the matching modal
                    // message before the next device is started.
                    this.notAllUpdatesSuccessful = true;

                    if (e.Result == Result.ErrorUpdate300Required)
                    {
                        MessageBoxTo300Update();
                    }

                    if (e.Result == Result.ErrorUpdate320Required)
                    {
                        MessageBoxTo320Update();
                    }

                    if (e.Result == Result.ErrorUpdate400Required)
                    {
                        MessageBoxTo400Update();
                    }
                }
                else
                {
                    // The report uses a fresh Beacon for the same address, filled with the
                    // information and configuration the task returned, so it shows the data
                    // delivered with the completed update rather than the list entry's older data.
                    Beacon updatedBeacon = new Beacon(task.Target.MacAddr);
                    updatedBeacon.Information.Update(task.Information, task.DataSelection);
                    updatedBeacon.Configuration = task.Configuration;

                    //Create Report
                    try
                    {
                        // Drawing, saving and opening all run on the UI thread before the next
                        // device is started below.
                        string strPdfPath = UpdateForm.CreateUpdateReport(updatedBeacon);    // erstellen

                        // Process.Start is given only the PDF path; the checkbox is locked off
                        // when more than one device is in the list.
                        if (checkBoxOpenReport.Checked)
                        {
                            System.Diagnostics.Process.Start(strPdfPath);
                        }
                    }
                    // A report that cannot be written or opened is logged; the run goes on below.
                    catch (Exception ex)
                    {
                        log.Error("Exception while creating the update report.", ex);
                    }
                }

                // das ausgewählte Gerät updaten
                lock (this)
                {
                    // Only Running and Interrupted advance the run; a completion arriving in any
                    // other state changes nothing here.
                    switch (this.status)
                    {
                        case UpdateStati.Running:
                            // Advance first, then decide: with three devices, actualBeacon
                            // reaching 3 finishes the run, while 1 or 2 starts the next device at
                            // once.
                            this.actualBeacon++;
                            // The bar is set to 100 for the finished device; progress events of
                            // the next device overwrite it.
                            this.progressBarDeviceFirmwareUpdate.Value = 100;
                            this.groupBoxProgress.Text = labelActualProgressText + ": " + progressBarDeviceFirmwareUpdate.Value.ToString() + "%";
                            if (actualBeacon < beaconList.Count)
                            {
                                this.labelActualDevice.Text = labelActualDeviceText + ": " + beaconList[actualBeacon].BeaconID + "  (" + Math.Min(actualBeacon + 1, beaconList.Count).ToString() + "/" + beaconList.Count.ToString() + ")";
                                meltafenControl.UpdateBeacon(beaconList[actualBeacon], firmware);
                            }
                            else
                            {
                                // The run ends: both buttons are enabled again and the button now
                                // closes the form.
                                this.status = UpdateStati.Finished;
                                this.buttonUpdate.Text = UpdateButtonText;
                                this.buttonUpdate.Enabled = true;
                                this.buttonCancel.Enabled = true;
                                if (this.notAllUpdatesSuccessful)
                                    this.labelActualDevice.Text = MultiLang.ml.ml_string(194, "Some errors have occured. Please check the device list.");
                                else
                                    this.labelActualDevice.Text = MultiLang.ml.ml_string(184, "All devices successfully updated.");
                            }
                            break;

                        case UpdateStati.Interrupted:
                            // Same advance as in Running, but with devices left the run halts in
                            // Ready4Continue and re-enables both buttons instead of starting the
                            // next device.
                            this.actualBeacon++;
                            this.progressBarDeviceFirmwareUpdate.Value = 100;
                            this.groupBoxProgress.Text = labelActualProgressText + ": " + progressBarDeviceFirmwareUpdate.Value.ToString() + "%";
                            if (actualBeacon < beaconList.Count)
                            {
                                this.status = UpdateStati.Ready4Continue;
                                this.buttonUpdate.Text = UpdateButtonText;
                                this.buttonUpdate.Enabled = true;
                                this.buttonCancel.Enabled = true;
                                this.labelActualDevice.Text = labelActualDeviceText + ": " + beaconList[actualBeacon].BeaconID + "  (" + Math.Min(actualBeacon + 1, beaconList.Count).ToString() + "/" + beaconList.Count.ToString() + ")";
                            }
                            else
                            {
                                this.status = UpdateStati.Finished;
                                this.buttonUpdate.Text = UpdateButtonText;
                                this.buttonUpdate.Enabled = true;
                                this.buttonCancel.Enabled = true;
                                if (this.notAllUpdatesSuccessful)
                                    this.labelActualDevice.Text = MultiLang.ml.ml_string(194, "Some errors have occured. Please check the device list.");
                                else
                                    this.labelActualDevice.Text = MultiLang.ml.ml_string(184, "All devices successfully updated.");
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shown both by the pre-start rule in buttonUpdate_Click and by the completion handler for
        /// Result.ErrorUpdate300Required.
        /// </summary>
        private static void MessageBoxTo300Update()
        {
            MessageBox.Show(
                MultiLang.ml.ml_string(844, "PULSE Prilano devices may not be updated directly from 2.xy firmware to a version higher than 3.00. Update the device to 3.00 first."),
                MultiLang.ml.ml_string(128, "Error"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shown both by the pre-start rule in buttonUpdate_Click and by the completion handler for
        /// Result.ErrorUpdate320Required.
        /// </summary>
        private static void MessageBoxTo320Update()
        {
            MessageBox.Show(
                MultiLang.ml.ml_string(874, "PULSE Prilano devices may not be updated directly from 3.00 firmware to a version higher than 3.20. Update the device to 3.20 first."),
                MultiLang.ml.ml_string(128, "Error"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shown only from the completion handler for Result.ErrorUpdate400Required;
        /// buttonUpdate_Click has no pre-start rule for this step.
        /// </summary>
        private static void MessageBoxTo400Update()
        {
            MessageBox.Show(
                MultiLang.ml.ml_string(1076, "PULSE Prilano devices may not be updated directly from 3.20 firmware to a version higher than 4.00. Update the device to 4.00 first."),
                MultiLang.ml.ml_string(128, "Error"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer container components are disposed only on an explicit Dispose call, not
            // from the finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region komponentenentwurf

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            this.buttonDeviceFirmwareFileBrowse = new System.Windows.Forms.Button();
            this.textBoxDeviceFirmwareFile = new System.Windows.Forms.TextBox();
            this.labelDeviceFirmwareFile = new System.Windows.Forms.Label();
            this.progressBarDeviceFirmwareUpdate = new System.Windows.Forms.ProgressBar();
            this.labelActualDevice = new System.Windows.Forms.Label();
            this.labelMacAddress = new System.Windows.Forms.Label();
            this.textBoxMacAddress = new System.Windows.Forms.TextBox();
            this.labelDownloadWeb = new System.Windows.Forms.Label();
            this.groupBoxProgress = new System.Windows.Forms.GroupBox();
            this.groupBoxFirmware = new System.Windows.Forms.GroupBox();
            this.groupBoxEmergency = new System.Windows.Forms.GroupBox();
            this.pictureBoxSerial = new System.Windows.Forms.PictureBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxOpenReport = new System.Windows.Forms.CheckBox();
            this.labelFirmwareVersion = new System.Windows.Forms.Label();
            this.groupBoxProgress.SuspendLayout();
            this.groupBoxFirmware.SuspendLayout();
            this.groupBoxEmergency.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSerial)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonDeviceFirmwareFileBrowse
            // 
            resources.ApplyResources(this.buttonDeviceFirmwareFileBrowse, "buttonDeviceFirmwareFileBrowse");
            this.buttonDeviceFirmwareFileBrowse.Name = "buttonDeviceFirmwareFileBrowse";
            this.buttonDeviceFirmwareFileBrowse.Click += new System.EventHandler(this.buttonDeviceFirmwareFileBrowse_Click);
            // 
            // textBoxDeviceFirmwareFile
            // 
            this.textBoxDeviceFirmwareFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxDeviceFirmwareFile, "textBoxDeviceFirmwareFile");
            this.textBoxDeviceFirmwareFile.Name = "textBoxDeviceFirmwareFile";
            this.textBoxDeviceFirmwareFile.TextChanged += new System.EventHandler(this.textBoxDeviceFirmwareFile_TextChanged);
            // 
            // labelDeviceFirmwareFile
            // 
            resources.ApplyResources(this.labelDeviceFirmwareFile, "labelDeviceFirmwareFile");
            this.labelDeviceFirmwareFile.Name = "labelDeviceFirmwareFile";
            // 
            // progressBarDeviceFirmwareUpdate
            // 
            resources.ApplyResources(this.progressBarDeviceFirmwareUpdate, "progressBarDeviceFirmwareUpdate");
            this.progressBarDeviceFirmwareUpdate.Name = "progressBarDeviceFirmwareUpdate";
            this.progressBarDeviceFirmwareUpdate.Step = 1;
            // 
            // labelActualDevice
            // 
            resources.ApplyResources(this.labelActualDevice, "labelActualDevice");
            this.labelActualDevice.Name = "labelActualDevice";
            // 
            // labelMacAddress
            // 
            resources.ApplyResources(this.labelMacAddress, "labelMacAddress");
            this.labelMacAddress.Name = "labelMacAddress";
            this.labelMacAddress.Click += new System.EventHandler(this.labelMacAddress_Click);
            // 
            // textBoxMacAddress
            // 
            this.textBoxMacAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxMacAddress, "textBoxMacAddress");
            this.textBoxMacAddress.Name = "textBoxMacAddress";
            this.textBoxMacAddress.TextChanged += new System.EventHandler(this.textBoxMacAddress_TextChanged);
            // 
            // labelDownloadWeb
            // 
            this.labelDownloadWeb.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.labelDownloadWeb, "labelDownloadWeb");
            this.labelDownloadWeb.ForeColor = System.Drawing.Color.Blue;
            this.labelDownloadWeb.Name = "labelDownloadWeb";
            this.labelDownloadWeb.Click += new System.EventHandler(this.labelDownloadWeb_Click);
            // 
            // groupBoxProgress
            // 
            resources.ApplyResources(this.groupBoxProgress, "groupBoxProgress");
            this.groupBoxProgress.Controls.Add(this.labelActualDevice);
            this.groupBoxProgress.Controls.Add(this.progressBarDeviceFirmwareUpdate);
            this.groupBoxProgress.Name = "groupBoxProgress";
            this.groupBoxProgress.TabStop = false;
            // 
            // groupBoxFirmware
            // 
            resources.ApplyResources(this.groupBoxFirmware, "groupBoxFirmware");
            this.groupBoxFirmware.Controls.Add(this.labelFirmwareVersion);
            this.groupBoxFirmware.Controls.Add(this.textBoxDeviceFirmwareFile);
            this.groupBoxFirmware.Controls.Add(this.labelDeviceFirmwareFile);
            this.groupBoxFirmware.Controls.Add(this.buttonDeviceFirmwareFileBrowse);
            this.groupBoxFirmware.Controls.Add(this.labelDownloadWeb);
            this.groupBoxFirmware.Name = "groupBoxFirmware";
            this.groupBoxFirmware.TabStop = false;
            // 
            // groupBoxEmergency
            // 
            resources.ApplyResources(this.groupBoxEmergency, "groupBoxEmergency");
            this.groupBoxEmergency.Controls.Add(this.textBoxMacAddress);
            this.groupBoxEmergency.Controls.Add(this.labelMacAddress);
            this.groupBoxEmergency.Controls.Add(this.pictureBoxSerial);
            this.groupBoxEmergency.Name = "groupBoxEmergency";
            this.groupBoxEmergency.TabStop = false;
            // 
            // pictureBoxSerial
            // 
            resources.ApplyResources(this.pictureBoxSerial, "pictureBoxSerial");
            this.pictureBoxSerial.Image = global::TaldaLia.Properties.Resources.sticker_wlink;
            this.pictureBoxSerial.Name = "pictureBoxSerial";
            this.pictureBoxSerial.TabStop = false;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonUpdate);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.buttonUpdate, "buttonUpdate");
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.UseVisualStyleBackColor = false;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxOpenReport
            // 
            resources.ApplyResources(this.checkBoxOpenReport, "checkBoxOpenReport");
            this.checkBoxOpenReport.Name = "checkBoxOpenReport";
            this.checkBoxOpenReport.UseVisualStyleBackColor = true;
            // 
            // labelFirmwareVersion
            // 
            resources.ApplyResources(this.labelFirmwareVersion, "labelFirmwareVersion");
            this.labelFirmwareVersion.Name = "labelFirmwareVersion";
            // 
            // UpdateForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.checkBoxOpenReport);
            this.Controls.Add(this.groupBoxEmergency);
            this.Controls.Add(this.groupBoxFirmware);
            this.Controls.Add(this.groupBoxProgress);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateForm_Closing);
            this.Load += new System.EventHandler(this.UpdateForm_Load);
            this.Shown += new System.EventHandler(this.UpdateForm_Shown);
            this.groupBoxProgress.ResumeLayout(false);
            this.groupBoxFirmware.ResumeLayout(false);
            this.groupBoxFirmware.PerformLayout();
            this.groupBoxEmergency.ResumeLayout(false);
            this.groupBoxEmergency.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSerial)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        private void UpdateForm_Shown(object sender, EventArgs e)
        {
            // Shown fires after the form is first displayed, so in emergency mode the address
            // reminder appears on top of the visible form.
            if (isRescueUpdate)
            {
                // show warning to fill in MAC-ADDR manually!!!
                MessageBox.Show(
                    MultiLang.ml.ml_string(582, "No device selected. For an emergency restore of the firmware, select the manually entered W-LINK address."),
                    MultiLang.ml.ml_string(714, "Remark"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }


        private void UpdateForm_Load(object sender, EventArgs e)
        {
        }

        private void labelMacAddress_Click(object sender, EventArgs e)
        {
        }

        private void textBoxMacAddress_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the UpdateFiles.htm topic in the help file for the configured language.
        /// </summary>
        private void labelDownloadWeb_Click(object sender, EventArgs e)
        {
            // The help file name carries the ISO 639-3 language code, e.g. "deu" gives
            // MeltafenTestKonfigHelp_deu.chm. The path is relative.
            Help.ShowHelp(this, "./help/MeltafenTestKonfigHelp_xxx.chm".Replace("xxx", Setup.Configuration.LanguageIso639_3), HelpNavigator.Topic, "UpdateFiles.htm");            
        }

        private void textBoxDeviceFirmwareFile_TextChanged(object sender, EventArgs e)
        {
            // Refreshes the version label on every text change, whether typed or set in code; this
            // re-reads the file each time but never touches the firmware field.
            this.UpdateFirmwareVersion();
        }

    }
}

/*
 * Keeps an ordered collection of Beacon objects, with unique non-virtual MAC addresses and an
 * optional model filter, and renders it as an Excel workbook or an HTML table. Update, Clear and
 * the Filter setter make their changes through this class's Add and Remove. Those two attach the
 * list to or detach it from each beacon's ChangedEvent, optionally assign or reset Index values,
 * log, and raise AddEvent or RemoveEvent; a member's own change is relayed as ModifyEvent.
 * WriteToFile and GeneratePrintPage read the same list and Filter value to choose columns, writing
 * headings and data cells in the same column order.
 */
namespace TaldaLia.Device
{
    using log4net;
    using TaldaLia;
    using TaldaLia.Auxiliary;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;
    using Winnovative.ExcelLib;

    /// <summary>
    /// Add, Remove and Clear have the same signatures as List&lt;T&gt; members and hide them rather
    /// than override them. Calls made through a List&lt;Beacon&gt; reference, or through inherited
    /// methods such as AddRange or Insert, therefore skip the duplicate and filter checks, event
    /// subscription, indexing and the Add/Remove events.
    /// </summary>
    public class BeaconList : List<Beacon>, ICloneable
    {
        /// <summary>
        /// One logger for the type, shared by all instances: Info on each add and remove, Error
        /// when saving the workbook fails.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// DeviceModel.Unknown means no filter; any other value restricts which models Add accepts,
        /// and both exports read it to drop the inventory, battery type, owner and configuration
        /// columns.
        /// </summary>
        private DeviceModel filter;
        /// <summary>
        /// Created once in the constructor and reused for += in Add and -= in Remove; Clone copies
        /// this reference as is.
        /// </summary>
        private Beacon.ChangedDelegate beaconChangedDelegate;
        /// <summary>
        /// Relayed from a member beacon's ChangedEvent through OnChangedHandler; only beacons that
        /// entered through Add are subscribed.
        /// </summary>
        public event ModifyDelegate ModifyEvent;
        /// <summary>
        /// Raised at the end of Add, after the beacon is in the list, indexed and logged.
        /// </summary>
        public event AddDelegate AddEvent;
        /// <summary>
        /// Raised at the end of Remove, after the beacon has left the list and its Index has been
        /// reset.
        /// </summary>
        public event RemoveDelegate RemoveEvent;

        /// <summary>
        /// The default list does not manage indices, so Add leaves each beacon's Index untouched.
        /// </summary>
        public BeaconList() : this(false)
        {
        }

        public BeaconList(bool manageBeaconIndices)
        {
            this.beaconChangedDelegate = new Beacon.ChangedDelegate(this.OnChangedHandler);
            this.filter = DeviceModel.Unknown;
            // The setter is private, so this constructor argument fixes the behaviour for the
            // list's lifetime; Clone passes it on.
            this.ManageBeaconIndices = manageBeaconIndices;
        }

        /// <summary>
        /// Validates before changing anything, so a rejected beacon leaves both the list and its
        /// ChangedEvent untouched. The duplicate check goes through Search, which ignores virtual
        /// entries. A beacon whose MacAddr matches an existing non-virtual entry is rejected, while
        /// virtual entries never block one.
        /// </summary>
        public void Add(Beacon beacon)
        {
            if (this.Search(beacon.MacAddr) != null)
            {
                throw new Exception("Beacon with the given MAC address already exists in the beacon list!");
            }
            // With Filter at Unknown every model passes; otherwise Model must match exactly. Both
            // failures throw a plain Exception.
            if ((this.Filter != DeviceModel.Unknown) && (beacon.Model != this.Filter))
            {
                throw new Exception("Beacon with the given MAC address can't be added because of the set filter!");
            }
            // Subscribing before the base add means ModifyEvent can be raised for this beacon as
            // soon as it is in the list.
            beacon.ChangedEvent += this.beaconChangedDelegate;
            if (this.ManageBeaconIndices)
            {
                // FindIndex runs before base.Add, so the beacon's own previous Index is not
                // counted as taken. Example: members with indices 1, 2 and 4 give the new beacon
                // 3.
                beacon.Index = this.FindIndex();
            }
            base.Add(beacon);
            // Virtual beacons are logged without an address.
            if (beacon.IsVirtual)
            {
                log.Info("Beacon added (virtual)");
            }
            else
            {
                log.Info("Beacon added (MAC: " + beacon.MacAddrString + ")");
            }
            // AddEvent fires last, so handlers already see the beacon in the list with its final
            // Index.
            if (this.AddEvent != null)
            {
                this.AddEvent(beacon);
            }
        }

        /// <summary>
        /// Counts by a linear scan of every entry, virtual ones included. An empty list, or a model
        /// no member has, gives 0. Unknown is compared like any other model value here, unlike in
        /// the Filter checks.
        /// </summary>
        public int CountModelDependant(DeviceModel model)
        {
            int num = 0;
            foreach (Beacon beacon in this)
            {
                if (beacon.Model == model)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Returns the smallest positive integer that no current member uses as Index. Each pass
        /// tries the next candidate and rescans the whole list, so the cost grows with the square
        /// of the count. Example: indices {1, 2, 5} give 1 taken, 2 taken, 3 free, so the result is
        /// 3. Members with Index -1 or 0 never block a candidate.
        /// </summary>
        private int FindIndex()
        {
            int num = 0;
            bool flag;
            do
            {
                flag = false;
                // Incremented before the scan, so the first candidate is 1, never 0.
                num++;
                foreach (Beacon beacon in this)
                {
                    if (beacon.Index == num)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            while (flag);
            return num;
        }

        /// <summary>
        /// Attached to each added beacon's ChangedEvent. It forwards the beacon to ModifyEvent
        /// subscribers and does nothing when there are none.
        /// </summary>
        private void OnChangedHandler(Beacon beacon)
        {
            if (this.ModifyEvent != null)
            {
                this.ModifyEvent(beacon);
            }
        }

        /// <summary>
        /// Returns nothing. A beacon not in the list is ignored with no log and no event;
        /// membership uses List&lt;T&gt;.Contains, which compares with Beacon's default equality.
        /// </summary>
        public void Remove(Beacon beacon)
        {
            if (base.Contains(beacon))
            {
                // Detaching first stops ModifyEvent relays for a beacon that is leaving the list.
                beacon.ChangedEvent -= this.beaconChangedDelegate;
                base.Remove(beacon);
                if (this.ManageBeaconIndices)
                {
                    // -1 marks the beacon as unindexed; FindIndex starts at 1, so this value never
                    // collides with a live index.
                    beacon.Index = -1;
                }
                // The log line uses MacAddrString even for virtual beacons, while Add logs virtual
                // ones without an address.
                log.Info("Beacon removed (MAC: " + beacon.MacAddrString + ")");
                if (this.RemoveEvent != null)
                {
                    this.RemoveEvent(beacon);
                }
            }
        }

        /// <summary>
        /// Returns the first non-virtual entry with the given address, or null. Virtual beacons are
        /// never returned, whatever their MacAddr.
        /// </summary>
        public Beacon Search(uint macAddr)
        {
            foreach (Beacon beacon in this)
            {
                if (!beacon.IsVirtual && (beacon.MacAddr == macAddr))
                {
                    return beacon;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the list match the given addresses. It first drops every entry whose MacAddr is
        /// absent from the array, then adds a new Beacon for each address Search does not find.
        /// Entries already present are kept as the same objects. Example: list {A, B, C} and array
        /// {B, D} remove A and C, keep B and append D.
        /// </summary>
        public void Update(uint[] macAddrArray)
        {
            int index = 0;
            // After each removal the scan restarts from index 0, because Remove shifts later
            // entries down. Entries already checked are checked again, which costs extra passes
            // but skips none.
            while (index < base.Count)
            {
                bool flag = false;
                Beacon beacon = base[index];
                for (int i = 0; i < macAddrArray.Length; i++)
                {
                    // Virtual entries are compared by MacAddr here too, so a virtual beacon
                    // survives only if its MacAddr is in the array.
                    if (macAddrArray[i] == beacon.MacAddr)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    this.Remove(beacon);
                    index = 0;
                    continue;
                }
                index++;
            }
            // An address repeated in the array adds only one beacon, since Search finds the first.
            // Add can still throw here, for example when Filter is set and the new Beacon's Model
            // does not match it; beacons added before the throw stay in the list.
            for (int j = 0; j < macAddrArray.Length; j++)
            {
                if (this.Search(macAddrArray[j]) == null)
                {
                    this.Add(new Beacon(macAddrArray[j]));
                }
            }
        }

        /// <summary>
        /// Signatures of the three list events; each receives the beacon that was added, changed or
        /// removed.
        /// </summary>
        public delegate void AddDelegate(Beacon addedBeacon);

        public delegate void ModifyDelegate(Beacon modifiedBeacon);

        public delegate void RemoveDelegate(Beacon removedBeacon);

        /// <summary>
        /// Setting any model other than Unknown at once removes every non-matching member through
        /// Remove, so each is detached, logged and reported by RemoveEvent. Setting Unknown removes
        /// nothing and only lifts the restriction for later Add calls. Setting the same model again
        /// repeats the sweep, which then finds nothing.
        /// </summary>
        public DeviceModel Filter
        {
            get
            {
                return this.filter;
            }
            set
            {
                this.filter = value;
                if (this.filter != DeviceModel.Unknown)
                {
                    // Non-matching beacons are collected first and removed in a second loop;
                    // removing from the list while enumerating it with foreach would make the
                    // enumerator throw.
                    List<Beacon> list = new List<Beacon>();
                    foreach (Beacon beacon in this)
                    {
                        if (beacon.Model != this.filter)
                        {
                            list.Add(beacon);
                        }
                    }
                    foreach (Beacon beacon2 in list)
                    {
                        this.Remove(beacon2);
                    }
                }
            }
        }

        public bool ManageBeaconIndices { get; private set; }
        /// <summary>
        /// Column of the first table cell. The worksheet indexer below takes the row first and the
        /// column second, so this value is passed second.
        /// </summary>
        int excelExportTableRow = 1;
        /// <summary>
        /// Row of the header line. Data rows start right below it, and rows 1 and 2 hold the title
        /// and the creation time.
        /// </summary>
        int excelExportTableLine = 4;

        /// <summary>
        /// Builds an Excel 97 workbook with one sheet and saves it to fileName: title and time in
        /// A1 and A2, a header row, then one row per beacon in list order. Returns false, after
        /// logging, only if Save throws; exceptions raised while filling the sheet, such as the
        /// column-count check, propagate. The header and data passes must test the same conditions
        /// in the same order, or values land under the wrong heading. showBuildInfo adds no column
        /// and only switches the firmware version format.
        /// </summary>
        public bool WriteToFile(string fileName, bool showManufactoringDate, bool showOperatingDuration, bool showBootloaderInfo, bool showControllerInfo, bool showBuildInfo)
        {
            // Width of the configuration block, measured in the header pass. It stays 0 when
            // Filter is set, and then the block is never written.
            int dt4widths = 0;

            int count2;


            ExcelWorkbook xlWorkbook = new ExcelWorkbook(ExcelWorkbookFormat.Excel97);
            xlWorkbook.LicenseKey = "YOUR_LICENSE_KEY";

            // The numeric text ids match those used for the same headings in GeneratePrintPage, so
            // both exports label columns alike.
            xlWorkbook.DocumentProperties.Subject = MultiLang.ml.ml_string(709, "Barryvox - Device List");
            xlWorkbook.DocumentProperties.Comments = MultiLang.ml.ml_string(710, "List of all devices");

            ExcelWorksheet excelExportWorksheet = xlWorkbook.Worksheets[0];

            excelExportWorksheet.Name = MultiLang.ml.ml_string(732, "Devices");

            // Tabloid paper in landscape gives the wide table room. The footer codes &P, &F and &D
            // print the page number, file name and date.
            excelExportWorksheet.PageSetup.PaperSize = ExcelPagePaperSize.TabloidPaper;
            excelExportWorksheet.PageSetup.Orientation = ExcelPageOrientation.Landscape;
            excelExportWorksheet.PageSetup.LeftMargin = 1;
            excelExportWorksheet.PageSetup.RightMargin = 1;
            excelExportWorksheet.PageSetup.TopMargin = 1;
            excelExportWorksheet.PageSetup.BottomMargin = 1;
            excelExportWorksheet.PageSetup.CenterFooterFormat = "&P";
            excelExportWorksheet.PageSetup.LeftFooterFormat = "&F";
            excelExportWorksheet.PageSetup.RightFooterFormat = "&D";

            // Thin-bordered white cells with black 10 pt text; applied to each data row once it is
            // written.
            ExcelCellStyle cellStyle = xlWorkbook.Styles.AddStyle("Cells");
            cellStyle.Fill.FillType = ExcelCellFillType.SolidFill;
            cellStyle.Fill.SolidFillOptions.BackColor = System.Drawing.Color.White;
            cellStyle.Font.Color = System.Drawing.Color.Black;
            cellStyle.Font.Size = 10;
            cellStyle.Borders[ExcelCellBorderIndex.EdgeLeft].LineStyle = ExcelCellLineStyle.Thin;
            cellStyle.Borders[ExcelCellBorderIndex.EdgeRight].LineStyle = ExcelCellLineStyle.Thin;
            cellStyle.Borders[ExcelCellBorderIndex.EdgeTop].LineStyle = ExcelCellLineStyle.Thin;
            cellStyle.Borders[ExcelCellBorderIndex.EdgeBottom].LineStyle = ExcelCellLineStyle.Thin;

            // White-on-black style, applied to the header row only.
            ExcelCellStyle titleStyle = xlWorkbook.Styles.AddStyle("Title");
            titleStyle.Fill.FillType = ExcelCellFillType.SolidFill;
            titleStyle.Fill.SolidFillOptions.BackColor = System.Drawing.Color.Black;
            titleStyle.Font.Color = System.Drawing.Color.White;
            titleStyle.Font.Size = 10;

            // Header pass: curRow advances after every heading, so it always points at the next
            // free column.
            int curRow = this.excelExportTableRow;
            int curLine = this.excelExportTableLine;
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(248, "Serial number"); curRow++;
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(250, "W-LINK address"); curRow++;
            // Inventory number, battery type, owner and the configuration block appear only when
            // Filter is Unknown; the data pass repeats this test at the same positions.
            if (this.Filter == DeviceModel.Unknown)
            {
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(252, "Inventory number"); curRow++;
            }
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(83, "Self test"); curRow++;
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(84, "Battery"); curRow++;
            if (this.Filter == DeviceModel.Unknown)
            {
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(846, "Battery Type"); curRow++;
            }
            if (this.Filter == DeviceModel.Unknown)
            {
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(26, "Owner");
                curRow++;
                // dtOrgCol remembers where the configuration block starts, so its width can be
                // measured once its headings are written.
                int dtOrgCol = curRow;
                excelExportWorksheet[curLine, curRow].Text = "G"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "L"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "PR"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "CO"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "SV"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "AM"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "TO"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "SL"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "T3"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "V3"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "RT"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "RM"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "GM"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "GT"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "VD"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "V"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "WL"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "DM"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "SM"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "CC"; curRow++;
                excelExportWorksheet[curLine, curRow].Text = "RS"; curRow++;

                // The block must be exactly 21 columns wide to match the 21 values expected from
                // Configuration.ToString in the data pass; any other count throws before anything
                // is saved.
                dt4widths = curRow - dtOrgCol;
                if (dt4widths != 21)
                    throw new Exception("Column number is invalid");
            }
            if (showOperatingDuration)
            {
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(842, "Total operating duration (d:hh:mm)"); curRow++;
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(843, "Time in SEARCH"); curRow++;
            }
            if (showBootloaderInfo)
            {
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(839, "Bootloader"); curRow++;
            }
            if (showControllerInfo)
            {
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(840, "Controller"); curRow++;
            }
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(191, "FW version"); curRow++;
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(192, "HW version"); curRow++;
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(188, "Warranty expires"); curRow++;
            if (showManufactoringDate)
            {
                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(189, "Manufacturing"); curRow++;
            }
            // The last heading does not advance curRow, so curRow ends on the final column and
            // serves as the right edge of the header style range.
            excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(193, "Next maintenance");

            // The range arguments are top row, left column, bottom row and right column: here the
            // header row from column 1 to the last heading.
            excelExportWorksheet[curLine, 1, curLine, curRow].Style = titleStyle;

            // Reset because the data pass advances curLine downward from the header row.
            curRow = this.excelExportTableRow;
            curLine = this.excelExportTableLine;

            foreach (Beacon beacon in this)
            {
                // Each beacon gets the next row below the header, and curRow restarts at column 1
                // for every row.
                curLine++;
                curRow = 1;

                // An empty value leaves the cell blank, but curRow still advances, so every later
                // value stays under its heading.
                if (beacon.Information.SerialNumber != "")
                {
                    excelExportWorksheet[curLine, curRow].Text = beacon.Information.SerialNumber;
                }
                curRow++;

                // Virtual beacons have no address to show, so that cell stays empty.
                if (!beacon.IsVirtual)
                {
                    excelExportWorksheet[curLine, curRow].Text = beacon.MacAddrString;
                }
                curRow++;

                if (this.Filter == DeviceModel.Unknown)
                {
                    if (beacon.Information.InventoryNumber != "")
                    {
                        excelExportWorksheet[curLine, curRow].Text = beacon.Information.InventoryNumber;
                    }
                    curRow++;
                }
                // Self test and battery level are written only when IsValid reports that
                // information as present; otherwise the cell stays empty.
                if (beacon.Information.IsValid(1u))
                {
                    if (beacon.Information.SelfTestResult != null)
                        excelExportWorksheet[curLine, curRow].Text = beacon.Information.SelfTestResultString;
                }
                curRow++;

                if (beacon.Information.IsValid(2u))
                {
                    // The level is written as its plain ToString, without the percent sign the
                    // HTML export adds.
                    excelExportWorksheet[curLine, curRow].Text = beacon.Information.BatteryLevel.ToString();
                }
                curRow++;

                if (this.Filter == DeviceModel.Unknown)
                {
                    // A battery type other than the two listed writes an empty string rather than
                    // a label.
                    if (beacon.Information.IsValid(524288u))
                    {
                        switch (beacon.Information.BatteryType)
                        {
                            case BatteryType.Alkaline:
                                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(848, "Alkaline");
                                break;
                            case BatteryType.Lithium:
                                excelExportWorksheet[curLine, curRow].Text = MultiLang.ml.ml_string(849, "Lithium");
                                break;
                            default:
                                excelExportWorksheet[curLine, curRow].Text = "";
                                break;
                        }
                    }
                    curRow++;
                }
                if (this.Filter == DeviceModel.Unknown)
                {
                    // BeaconFont replaces the device newline markers in the owner text with
                    // spaces; any exception leaves the cell empty, and the column is still
                    // skipped.
                    try
                    {
                        excelExportWorksheet[curLine, curRow].Text = BeaconFont.Instance().ReplaceDeviceNewlines(beacon.Configuration.Owner, " ");
                    }
                    catch { }
                    curRow++;

                    try
                    {
                        // The configuration is rendered as ';'-separated text and split into
                        // cells; exactly 21 parts are required, matching the header block.
                        string[] array = beacon.Configuration.ToString(false, true, false, ';').Split(new char[] { ';' });
                        if (array.Length != 21)
                            throw new Exception("Unexpected number of values");
                        for (count2 = 0; count2 < 21; count2++)
                        {
                            excelExportWorksheet[curLine, curRow].Text = array[count2];
                            curRow++;
                        }
                    }
                    catch
                    {
                        // On any failure the block is skipped by dt4widths columns, so the columns
                        // after it keep their positions. Example: with no Filter the owner is in
                        // column 7, the block fills columns 8 to 28, and the next value still
                        // lands in column 29.
                        for (count2 = 0; count2 < dt4widths; count2++)
                            curRow++;
                    }
                }
                // Both durations are formatted by StringHelper.SecondsToDaysHoursMinutes for the
                // d:hh:mm heading. Each optional cell has its own try, so a failing property
                // blanks only that cell.
                if (showOperatingDuration)
                {
                    try
                    {
                        excelExportWorksheet[curLine, curRow].Text = StringHelper.SecondsToDaysHoursMinutes(beacon.Information.DeviceLifeTime, true);
                    }
                    catch { }
                    curRow++;

                    try
                    {
                        excelExportWorksheet[curLine, curRow].Text = StringHelper.SecondsToDaysHoursMinutes(beacon.Information.DeviceRxTime, true);
                    }
                    catch { }
                    curRow++;
                }
                if (showBootloaderInfo)
                {
                    try
                    {
                        excelExportWorksheet[curLine, curRow].Text = beacon.Information.BootloaderVersion.ToString();
                    }
                    catch { }
                    curRow++;
                }
                if (showControllerInfo)
                {
                    try
                    {
                        excelExportWorksheet[curLine, curRow].Text = BeaconInformation.BuildControllerInfo(beacon.Information.ControllerChip);
                    }
                    catch { }
                    curRow++;
                }
                // showBuildInfo selects ToExtendedString over ToString for the firmware version;
                // the column exists either way.
                try
                {
                    if (showBuildInfo)
                        excelExportWorksheet[curLine, curRow].Text = beacon.Information.SwVersion.ToExtendedString();
                    else
                        excelExportWorksheet[curLine, curRow].Text = beacon.Information.SwVersion.ToString();
                }
                catch { }
                curRow++;

                try
                {
                    excelExportWorksheet[curLine, curRow].Text = beacon.Information.HwVersion.ToString();
                }
                catch { }
                curRow++;

                // DateTime.MinValue counts as no date, and the cell stays empty.
                if (beacon.Information.WarrantyDate != DateTime.MinValue)
                {
                    excelExportWorksheet[curLine, curRow].Text = DateTimeHelper.DateToLocalString(beacon.Information.WarrantyDate);
                }
                curRow++;

                if (showManufactoringDate)
                {
                    if (beacon.Information.ManufacturingDate != DateTime.MinValue)
                    {
                        excelExportWorksheet[curLine, curRow].Text = DateTimeHelper.DateToLocalString(beacon.Information.ManufacturingDate);
                    }
                    curRow++;
                }

                // The last column does not advance curRow, so curRow ends as the row's right edge
                // for the cell style range.
                if (beacon.Information.NextServiceDate != DateTime.MinValue)
                {
                    excelExportWorksheet[curLine, curRow].Text = DateTimeHelper.DateToLocalString(beacon.Information.NextServiceDate);
                }

                excelExportWorksheet[curLine, 1, curLine, curRow].Style = cellStyle;
            }
            // Columns are fitted over the data rows only, from the first data row to the last row
            // and column written. This is skipped for an empty list, where the range would end on
            // the header row above its own start.
            if (this.Count > 0)
            {
                excelExportWorksheet[this.excelExportTableLine + 1, 1, curLine, curRow].AutofitColumns();
            }

            // A1 gets the title in bold 24 pt. A2 gets the creation time from DateTime.Now in its
            // default string format, in italics.
            ExcelRange titleRange = excelExportWorksheet["A1"];
            excelExportWorksheet["A1"].Text = MultiLang.ml.ml_string(711, "Barryvox - Device List");
            titleRange.RowHeightInPoints = 18;
            titleRange.Style.Font.Color = System.Drawing.Color.Black;
            titleRange.Style.Font.Bold = true;
            titleRange.Style.Font.Size = 24;
            titleRange.AutofitRows();

            ExcelRange createdRange = excelExportWorksheet["A2"];
            createdRange.Text = MultiLang.ml.ml_string(712, "Created") + " " + DateTime.Now.ToString();
            createdRange.Style.Font.Color = System.Drawing.Color.Black;
            createdRange.Style.Font.Italic = true;
            createdRange.Style.Font.Size = 10;
            createdRange.AutofitRows();

            // Close runs in finally, so the workbook is closed after both a successful and a
            // failed save; only Save failures become a false return.
            try
            {
                xlWorkbook.Save(fileName);
            }
            catch (Exception e)
            {
                log.Error("Write device list failed.", e);
                return false;
            }
            finally
            {
                xlWorkbook.Close();
            }
            return true;
        }

        /// <summary>
        /// Builds a complete HTML page as one string: a header row, then one row per beacon in list
        /// order. A column appears only if its show flag, where it has one, allows it and GetBool
        /// on its key does not return true with flag false. A missing or unreadable key therefore
        /// leaves the column on. Missing values are written as the localized Unknown or None texts
        /// instead of blank cells, and the Excel export's owner column is not included.
        /// </summary>
        public string GeneratePrintPage(bool showManufactoringDate, bool showOperatingDuration, bool showBootloaderInfo, bool showControllerInfo, bool showBuildInfo)
        {
            string sHtml = "";
            sHtml += "<html>";

            sHtml += "<head>";
            sHtml += "<style type=\"text/css\">";
            sHtml += "body {font-family: \"Arial\"; }";
            sHtml += "</style>";
            sHtml += "</head>";
            sHtml += "<body bgcolor=\"#FFFFFF\" text=\"#000000\">";
            sHtml += "<table width=\"100%\" border=\"0\" align=\"center\">";

            sHtml += "<tr>";
            // flag is shared by every check and overwritten by each GetBool call. A false return
            // from GetBool counts as show, and so does a true return with flag true.
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/SerialNumber", out bool flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(248, "Serial number") + "</strong></font></td>";
            }
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/MacAddr", out flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(250, "W-LINK address") + "</strong></font></td>";
            }
            // Inventory number, battery type and the configuration columns also require Filter to
            // be Unknown, as in the Excel export.
            if ((!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/InventoryNumber", out flag) || flag) && (this.Filter == DeviceModel.Unknown))
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(252, "Inventory number") + "</strong></font></td>";
            }
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/SelfTestResult", out flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(83, "Self test") + "</strong></font></td>";
            }
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/BatteryLevel", out flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(84, "Battery") + "</strong></font></td>";
            }
            if ((!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/BatteryType", out flag) || flag) && (this.Filter == DeviceModel.Unknown))
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(846, "Battery Type") + "</strong></font></td>";
            }
            if ((!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/Configuration", out flag) || flag) && (this.Filter == DeviceModel.Unknown))
            {
                // This block writes 22 headings. Row cells come from splitting
                // Configuration.ToString(false, true, true, ';'), an argument set different from
                // the Excel export's, and the fallback writes 22 empty cells to match this heading
                // count.
                sHtml += "<td><font size=\"-4\"><strong>G</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>L</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>PR</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>CO</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>O</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>SV</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>AM</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>TO</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>SL</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>T3</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>V3</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>RT</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>RM</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>GM</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>GT</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>VD</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>V</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>WL</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>DM</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>SM</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>CC</strong></font></td>";
                sHtml += "<td><font size=\"-4\"><strong>RS</strong></font></td>";
            }

            if (showOperatingDuration)
            {
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/DeviceLifeTime", out flag) || flag)
                {
                    sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(842, "Total operating duration (d:hh:mm)") + "</strong></font></td>";
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/DeviceRxTime", out flag) || flag)
                {
                    sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(843, "Time in SEARCH") + "</strong></font></td>";
                }
            }
            if (showBootloaderInfo && (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/BootloaderVersion", out flag) || flag))
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(839, "Bootloader") + "</strong></font></td>";
            }
            if (showControllerInfo && (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/ControllerChip", out flag) || flag))
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(840, "Controller") + "</strong></font></td>";
            }
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/SwVersion", out flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(191, "FW version") + "</strong></font></td>";
            }
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/HwVersion", out flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(192, "HW version") + "</strong></font></td>";
            }
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/WarrantyDate", out flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(188, "Warranty expires") + "</strong></font></td>";
            }
            if (showManufactoringDate && (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/ManufacturingDate", out flag) || flag))
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(189, "Manufacturing") + "</strong></font></td>";
            }
            if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/NextServiceDate", out flag) || flag)
            {
                sHtml += "<td><font size=\"-4\"><strong>" + MultiLang.ml.ml_string(193, "Next maintenance") + "</strong></font></td>";
            }
            sHtml += "</tr>";

            // Each row repeats the header's GetBool and Filter conditions in the same order, so
            // cells line up with their headings.
            for (int i = 0; i < this.Count; i++)
            {
                sHtml += "<tr>";
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/SerialNumber", out flag) || flag)
                {
                    // An empty serial number shows the localized Unknown text, as virtual beacons
                    // do in the address column; an empty inventory number shows None.
                    if (this[i].Information.SerialNumber != "")
                    {
                        sHtml += "<td><font size=\"-4\">" + this[i].Information.SerialNumber + "</font></td>";
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/MacAddr", out flag) || flag)
                {
                    if (this[i].IsVirtual)
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + this[i].MacAddrString + "</font></td>";
                    }
                }
                if ((!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/InventoryNumber", out flag) || flag) && (this.Filter == DeviceModel.Unknown))
                {
                    if (this[i].Information.InventoryNumber != "")
                    {
                        sHtml += "<td><font size=\"-4\">" + this[i].Information.InventoryNumber + "</font></td>";
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(160, "None") + "</font></td>";
                    }
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/SelfTestResult", out flag) || flag)
                {
                    // SelfTestResultString is written directly, with no IsValid test.
                    sHtml += "<td><font size=\"-4\">" + this[i].Information.SelfTestResultString + "</font></td>";
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/BatteryLevel", out flag) || flag)
                {
                    if (this[i].Information.IsValid(2u))
                    {
                        // The battery level gets a percent sign and a tab inside the cell.
                        sHtml += "<td><font size=\"-4\">" + this[i].Information.BatteryLevel.ToString() + "%\t</font></td>";
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if ((!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/BatteryType", out flag) || flag) && (this.Filter == DeviceModel.Unknown))
                {
                    if (this[i].Information.IsValid(524288u))
                    {
                        switch (this[i].Information.BatteryType)
                        {
                            case BatteryType.Alkaline:
                                sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(848, "Alkaline") + "</font></td>";
                                break;
                            case BatteryType.Lithium:
                                sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(849, "Lithium") + "</font></td>";
                                break;
                            default:
                                sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                                break;
                        }
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if ((!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/Configuration", out flag) || flag) && (this.Filter == DeviceModel.Unknown))
                {
                    try
                    {
                        // Each ';' separator becomes a cell boundary, so n separators give n + 1
                        // cells; any exception falls back to the 22 empty cells.
                        sHtml += "<td><font size=\"-4\">" +
                                 this[i].Configuration.ToString(false, true, true, ';').Replace(";", "</font></td><td><font size=\"-4\">") +
                                 "</font></td>";
                    }
                    catch
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int j = 0; j < 22; j++)
                        {
                            sb.Append("<td><font size=\"-4\">" + string.Empty + "</font></td>");
                        }
                        sHtml += sb.ToString();
                    }
                }
                if (showOperatingDuration)
                {
                    if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/DeviceLifeTime", out flag) || flag)
                    {
                        try
                        {
                            sHtml += "<td><font size=\"-4\">" + StringHelper.SecondsToDaysHoursMinutes(this[i].Information.DeviceLifeTime, true) + "</font></td>";
                        }
                        catch
                        {
                            sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                        }
                    }
                    if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/DeviceRxTime", out flag) || flag)
                    {
                        try
                        {
                            sHtml += "<td><font size=\"-4\">" + StringHelper.SecondsToDaysHoursMinutes(this[i].Information.DeviceRxTime, true) + "</font></td>";
                        }
                        catch
                        {
                            sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                        }
                    }
                }
                if (showBootloaderInfo && (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/BootloaderVersion", out flag) || flag))
                {
                    try
                    {
                        // The ?. makes a null BootloaderVersion give an empty cell instead of an
                        // exception; other failures fall back to the Unknown text.
                        sHtml += "<td><font size=\"-4\">" + this[i].Information.BootloaderVersion?.ToString() + "</font></td>";
                    }
                    catch
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if (showControllerInfo && (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/ControllerChip", out flag) || flag))
                {
                    try
                    {
                        sHtml += "<td><font size=\"-4\">" + BeaconInformation.BuildControllerInfo(this[i].Information.ControllerChip) + "</font></td>";
                    }
                    catch
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/SwVersion", out flag) || flag)
                {
                    try
                    {
                        if (showBuildInfo)
                        {
                            sHtml += "<td><font size=\"-4\">" + this[i].Information.SwVersion.ToExtendedString() + "</font></td>";
                        }
                        else
                        {
                            sHtml += "<td><font size=\"-4\">" + this[i].Information.SwVersion.ToString() + "</font></td>";
                        }
                    }
                    catch
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/HwVersion", out flag) || flag)
                {
                    try
                    {
                        sHtml += "<td><font size=\"-4\">" + this[i].Information.HwVersion.ToString() + "</font></td>";
                    }
                    catch
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/WarrantyDate", out flag) || flag)
                {
                    if (this[i].Information.WarrantyDate != DateTime.MinValue)
                    {
                        sHtml += "<td><font size=\"-4\">" + DateTimeHelper.DateToLocalString(this[i].Information.WarrantyDate) + "</font></td>";
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if (showManufactoringDate && (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/ManufacturingDate", out flag) || flag))
                {
                    if (this[i].Information.ManufacturingDate != DateTime.MinValue)
                    {
                        sHtml += "<td><font size=\"-4\">" + DateTimeHelper.DateToLocalString(this[i].Information.ManufacturingDate) + "</font></td>";
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                if (!Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/NextServiceDate", out flag) || flag)
                {
                    if (this[i].Information.NextServiceDate != DateTime.MinValue)
                    {
                        // ServiceAlert colours the date red and wins over ServiceWarning, which
                        // colours it orange; neither is checked when no date is set.
                        if (this[i].ServiceAlert)
                        {
                            sHtml += "<td><font size=\"-4\" color=\"#FF0000\">";
                        }
                        else if (this[i].ServiceWarning)
                        {
                            sHtml += "<td><font size=\"-4\" color=\"#FF8000\">";
                        }
                        else
                        {
                            sHtml += "<td><font size=\"-4\">";
                        }
                        sHtml += DateTimeHelper.DateToLocalString(this[i].Information.NextServiceDate);
                        sHtml += "</font></td>";
                    }
                    else
                    {
                        sHtml += "<td><font size=\"-4\">" + MultiLang.ml.ml_string(159, "Unknown") + "</font></td>";
                    }
                }
                sHtml += "</tr>";
            }
            sHtml += "</table></p></body></html>";
            return sHtml;
        }

        /// <summary>
        /// Removes members one at a time through this class's Remove. Every beacon is detached from
        /// ChangedEvent, has its Index reset when indices are managed, is logged and raises
        /// RemoveEvent. Taking element 0 each time works because each Remove shifts the rest down,
        /// and the loop ends once Count reaches 0.
        /// </summary>
        public void Clear()
        {
            while (this.Count > 0)
            {
                this.Remove(this[0]);
            }
        }

        /// <summary>
        /// Shallow copy: the clone holds the same Beacon objects, filter, index setting and event
        /// subscribers. Members are copied with List&lt;T&gt;.AddRange, which bypasses this class's
        /// Add: no checks, no Index changes, no ChangedEvent subscription and no AddEvent.
        /// beaconChangedDelegate still targets the original list's OnChangedHandler, so changes to
        /// shared beacons are reported through the original, and a Remove on the clone detaches the
        /// original's handler from that beacon.
        /// </summary>
        public object Clone()
        {
            BeaconList clone = new BeaconList(this.ManageBeaconIndices);
            clone.filter = this.filter;
            clone.beaconChangedDelegate = this.beaconChangedDelegate;
            clone.ModifyEvent = this.ModifyEvent;
            clone.AddEvent = this.AddEvent;
            clone.RemoveEvent = this.RemoveEvent;
            clone.AddRange(this);
            return clone;
        }
    }
}

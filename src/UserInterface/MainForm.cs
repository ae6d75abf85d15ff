/*
 * Keeps a device list view in step with the controller's active beacon list and runs menu jobs on
 * the selected devices. The constructor subscribes to the list's add, remove and modify events, to
 * the controller's task and fatal-error events and to the dongle's change event. It then replays
 * the dongle state and the devices already present through the same handlers, and Dispose removes
 * every subscription again. Each event handler checks InvokeRequired and re-queues itself with
 * BeginInvoke, so its work runs on the UI thread. Menu handlers collect the selected devices,
 * check the dongle where a job needs it, and open modal forms through ShowForm, which disposes
 * them afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using System.Reflection;

using MultiLang;
using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.Properties;
using TaldaLia.Scheduling;
using TaldaLia.Scheduling.Tasks;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// The main window: the list of devices of the active beacon list, kept in step with its
    /// events, a status bar that shows the dongle and the running task, and a menu with the jobs,
    /// each acting on the devices selected in the list and enabled by the licence check that
    /// gates it.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Logger for this type; only OnFatalErrorHandler writes to it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Source of the beacon list, the dongle and the task events. Its events are subscribed in
        /// the constructor and unsubscribed in Dispose through this same reference, so it must not
        /// change for the form's lifetime.
        /// </summary>
        private readonly MeltafenControl meltafenControl;
        /// <summary>
        /// Holds the current sort column and direction; the constructor installs it as the list's
        /// item sorter, and column clicks change it.
        /// </summary>
        private readonly ListViewColumnSorter listViewColumnSorter = new ListViewColumnSorter();
        /// <summary>
        /// Holds one ListViewItemBeacon per device; FindItem scans it to map a Beacon to its row.
        /// </summary>
        private ListViewNF listViewBeacons;
        private ProgressStatusBar progressStatusBar;
        private StatusBarPanel statusBarPanelProgress;
        private StatusBarPanel statusBarPanelDongle;
        private StatusBarPanel statusBarPanelPicture;
        private StatusBarPanel statusBarPanelActivity;
        private StatusBarPanel statusBarPanelWarning;
        private MenuStrip menuStrip;
        /// <summary>
        /// Kept as a field between the Print click and its DocumentCompleted event. It is replaced
        /// on each print and disposed on the next print or in Dispose.
        /// </summary>
        private WebBrowser printDocument;
        /// <summary>
        /// Menu items kept as fields are the ones whose Checked or Enabled state is changed after
        /// construction; the rest are only created in InitializeComponent.
        /// </summary>
        private ToolStripMenuItem menuItemSearch;
        private ToolStripMenuItem menuItemFilterAll;
        private ToolStripMenuItem menuItemFilterPulse;
        private ToolStripMenuItem menuItemFilterElement;
        private ToolStripMenuItem menuItemPicture;
        private ToolStripMenuItem menuItemAutoConfiguration;
        private ToolStripMenuItem menuItemFunctionTest;
        private ToolStripMenuItem menuItemGoldenDeviceTest;
        private ToolStripMenuItem menuItemOpenTestReport;
        private ToolStripMenuItem menuItemTesterSelftest;
        private ToolStripMenuItem menuItemLimitEditor;

        /// <summary>
        /// The controller's ActiveBeaconList and ActiveDongle are dereferenced here, so both must
        /// be non-null when the form is built.
        /// </summary>
        public MainForm(MeltafenControl meltafenControl)
        {
            // Must run first: it creates listViewBeacons, progressStatusBar and the menu items
            // that the lines below and the replayed handlers use.
            InitializeComponent();
            this.meltafenControl = meltafenControl;

            listViewBeacons.ListViewItemSorter = listViewColumnSorter;
            // Indexes into the Panels array built in InitializeComponent: 0 is the progress panel,
            // 2 the picture panel and 3 the activity panel. Reordering the panels there means
            // changing these numbers.
            progressStatusBar.SetProgressBarPanel = 0;
            progressStatusBar.SetPictureBoxPanel = 2;
            progressStatusBar.SetActivityTextPanel = 3;

            // Subscribing before the replay loop means a device added meanwhile may reach
            // OnAddHandler twice, once by event and once by the loop; FindItem's check there keeps
            // it to one row.
            meltafenControl.ActiveBeaconList.AddEvent += new BeaconList.AddDelegate(OnAddHandler);
            meltafenControl.ActiveBeaconList.RemoveEvent += new BeaconList.RemoveDelegate(OnRemoveHandler);
            meltafenControl.ActiveBeaconList.ModifyEvent += new BeaconList.ModifyDelegate(OnModifyHandler);
            meltafenControl.TaskStartedEvent += new EventHandler<TaskStartedEventArgs>(OnTaskStartedHandler);
            meltafenControl.TaskProgressEvent += new EventHandler<TaskProgressEventArgs>(OnTaskProgressHandler);
            meltafenControl.TaskCompletedEvent += new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler);
            meltafenControl.FatalErrorEvent += new MeltafenControl.FatalErrorDelegate(OnFatalErrorHandler);
            meltafenControl.ActiveDongle.ChangedEvent += new Dongle.ChangedDelegate(OnDongleChangedHandler);
            // Called once directly so the menu items' Enabled states match the current dongle
            // before any change event arrives.
            OnDongleChangedHandler(meltafenControl.ActiveDongle);

            // Devices already in the list raised their Add event before this form subscribed, so
            // each is passed through OnAddHandler to get its row.
            foreach (Beacon beacon in meltafenControl.ActiveBeaconList)
            {
                OnAddHandler(beacon);
            }
        }

        /// <summary>
        /// Shows whether OpenCommunication found a dongle.
        /// </summary>
        public bool DongleFound
        {
            set
            {
                // Only this setter writes the dongle panel; OnDongleChangedHandler changes menu
                // items, not this text.
                statusBarPanelDongle.Text = value ? ml.ml_string(1200, "Dongle connected") : ml.ml_string(1201, "No dongle found");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate for the same method and target compares equal to the subscribed
                // one, so -= removes it. Without these lines the controller would keep references
                // to the disposed form and keep calling its handlers.
                meltafenControl.ActiveBeaconList.AddEvent -= new BeaconList.AddDelegate(OnAddHandler);
                meltafenControl.ActiveBeaconList.RemoveEvent -= new BeaconList.RemoveDelegate(OnRemoveHandler);
                meltafenControl.ActiveBeaconList.ModifyEvent -= new BeaconList.ModifyDelegate(OnModifyHandler);
                meltafenControl.TaskStartedEvent -= new EventHandler<TaskStartedEventArgs>(OnTaskStartedHandler);
                meltafenControl.TaskProgressEvent -= new EventHandler<TaskProgressEventArgs>(OnTaskProgressHandler);
                meltafenControl.TaskCompletedEvent -= new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler);
                meltafenControl.FatalErrorEvent -= new MeltafenControl.FatalErrorDelegate(OnFatalErrorHandler);
                meltafenControl.ActiveDongle.ChangedEvent -= new Dongle.ChangedDelegate(OnDongleChangedHandler);
                // Null until the first print.
                if (printDocument != null)
                {
                    printDocument.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Device list

        /// <summary>
        /// Linear scan of every row, comparing each row's Beacon with the argument using ==.
        /// Returns null when nothing matches, which the add handler uses to skip duplicates and the
        /// remove and modify handlers use to ignore unknown devices.
        /// </summary>
        private ListViewItemBeacon FindItem(Beacon beacon)
        {
            foreach (ListViewItemBeacon item in listViewBeacons.Items)
            {
                if (item.Beacon == beacon)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The column index given to each setter must match the column order built in
        /// InitializeComponent, from 0 "#" up to 16 "Battery type". A new column has to be added in
        /// both places at the same position.
        /// </summary>
        private void FillItem(ListViewItemBeacon item)
        {
            item.SetIndex(0);
            // SetID compares with the golden device of the dongle's configuration, which is
            // there only once a dongle has been read.
            if (meltafenControl.ActiveDongle.Configuration != null)
            {
                item.SetID(1);
            }
            else
            {
                // Without a configuration, column 1 shows the raw BeaconID text.
                item.SubItems[1].Text = item.Beacon.BeaconID;
            }
            item.SetDeviceStatus(2);
            item.SetSelftest(3);
            item.SetBattery(4);
            item.SetOwner(5);
            item.SetConfiguration(6);
            item.SetRequiredAction(7);
            item.SetLastActivity(8);
            item.SetLastUpdate(9);
            item.SetBootloaderVersion(10);
            item.SetControllerChip(11);
            item.SetSwVersion(12);
            item.SetHwVersion(13);
            item.SetWarranty(14);
            item.SetService(15);
            item.SetBatteryType(16);
        }

        /// <summary>
        /// Matches the three beacon handlers, so each can pass itself to BeginInvoke.
        /// </summary>
        private delegate void BeaconHandlerInvoker(Beacon beacon);

        /// <summary>
        /// The list's events come from the scheduler's thread; they are queued to the UI thread.
        /// </summary>
        private void OnAddHandler(Beacon addedBeacon)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the raising thread does not
                // wait for the UI. The re-queued call runs on the UI thread, where InvokeRequired
                // is false.
                this.BeginInvoke(new BeaconHandlerInvoker(OnAddHandler), new Object[] { addedBeacon });
            }
            else if (FindItem(addedBeacon) == null)
            {
                // Reached only when no row holds this device yet. The item is filled before it is
                // added to the list, so it never shows empty cells.
                ListViewItemBeacon item = new ListViewItemBeacon(addedBeacon, meltafenControl.ActiveDongle);
                FillItem(item);
                listViewBeacons.Items.Add(item);
            }
        }

        /// <summary>
        /// A device with no row, for example one removed already, is ignored.
        /// </summary>
        private void OnRemoveHandler(Beacon removedBeacon)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new BeaconHandlerInvoker(OnRemoveHandler), new Object[] { removedBeacon });
            }
            else
            {
                ListViewItemBeacon item = FindItem(removedBeacon);
                if (item != null)
                {
                    listViewBeacons.Items.Remove(item);
                }
            }
        }

        private void OnModifyHandler(Beacon modifiedBeacon)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new BeaconHandlerInvoker(OnModifyHandler), new Object[] { modifiedBeacon });
            }
            else
            {
                ListViewItemBeacon item = FindItem(modifiedBeacon);
                if (item != null)
                {
                    // The same item object is refilled rather than replaced, so it keeps its place
                    // and its selected state in the list.
                    item.Clear();
                    FillItem(item);
                }
            }
        }

        private void listViewBeacons_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A click on the sorted column reverses the order; another column sorts ascending.
            if (e.Column == listViewColumnSorter.SortColumn)
            {
                listViewColumnSorter.Order = (listViewColumnSorter.Order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                listViewColumnSorter.SortColumn = e.Column;
                listViewColumnSorter.Order = SortOrder.Ascending;
            }
            // Re-sorts through listViewColumnSorter, which the constructor installed as the item
            // sorter.
            listViewBeacons.Sort();
        }

        #endregion

        #region Status

        private void OnTaskStartedHandler(object sender, TaskStartedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<TaskStartedEventArgs>(OnTaskStartedHandler), new Object[] { sender, e });
            }
            else
            {
                // The progress bar started here is stopped in OnTaskCompletedHandler.
                progressStatusBar.WlinkActivityText = e.Task.ToString();
                progressStatusBar.StartProgressBar();
            }
        }

        private void OnTaskProgressHandler(object sender, TaskProgressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<TaskProgressEventArgs>(OnTaskProgressHandler), new Object[] { sender, e });
            }
            else
            {
                // Index is zero-based and shown one-based: Index 0 with Count 3 displays "task
                // (1/3)".
                progressStatusBar.WlinkActivityText = String.Format("{0} ({1}/{2})", e.Task, e.Index + 1, e.Count);
            }
        }

        private void OnTaskCompletedHandler(object sender, TaskCompletedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler), new Object[] { sender, e });
            }
            else
            {
                progressStatusBar.StopProgressBar();
                progressStatusBar.WlinkActivityText = String.Format("{0}: {1}", e.Task, e.Result);
                // Only the tester self test reports through a dialog. Its menu handler starts it
                // without opening a form, so this is where the user learns the outcome.
                if (e.Task is TaskTesterSelftest)
                {
                    MessageBox.Show(this, (e.Result == Result.Success) ? ml.ml_string(1218, "The tester self test passed.") : String.Format(ml.ml_string(1219, "The tester self test failed ({0})."), e.Result),
                        ml.ml_string(1220, "Tester self test"), MessageBoxButtons.OK, (e.Result == Result.Success) ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                }
            }
        }

        private void OnFatalErrorHandler(MeltafenControl.FatalErrors fatalError)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MeltafenControl.FatalErrorDelegate(OnFatalErrorHandler), new Object[] { fatalError });
            }
            else
            {
                // The warning panel keeps this text, because nothing else in this form writes
                // statusBarPanelWarning.
                log.Error("Fatal error: " + fatalError);
                statusBarPanelWarning.Text = fatalError.ToString();
                MessageBox.Show(this, String.Format(ml.ml_string(1202, "The connection to the dongle failed ({0})."), fatalError),
                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Same shape as OnDongleChangedHandler, so it can re-queue itself through BeginInvoke.
        /// </summary>
        private delegate void OnDongleChangedHandlerInvoker(Dongle dongle);

        /// <summary>
        /// A job whose licence check denies it stays disabled.
        /// </summary>
        private void OnDongleChangedHandler(Dongle dongle)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnDongleChangedHandlerInvoker(OnDongleChangedHandler), new Object[] { dongle });
            }
            else
            {
                // The four test menu items all follow LicenceCheckFunctionTest. Menu items not set
                // here are never disabled by the dongle.
                menuItemPicture.Enabled = dongle.LicenceCheckPictureDownload;
                menuItemAutoConfiguration.Enabled = dongle.LicenceCheckAutoConfiguration;
                menuItemFunctionTest.Enabled = dongle.LicenceCheckFunctionTest;
                menuItemGoldenDeviceTest.Enabled = dongle.LicenceCheckFunctionTest;
                menuItemOpenTestReport.Enabled = dongle.LicenceCheckFunctionTest;
                menuItemTesterSelftest.Enabled = dongle.LicenceCheckFunctionTest;
                menuItemLimitEditor.Enabled = dongle.LicenceCheckLimitEditor;
            }
        }

        /// <summary>
        /// The devices selected in the list, in list order; tells the user when none is selected.
        /// </summary>
        private BeaconList SelectedBeacons()
        {
            BeaconList beaconList = new BeaconList();
            foreach (ListViewItemBeacon item in listViewBeacons.SelectedItems)
            {
                beaconList.Add(item.Beacon);
            }
            if (beaconList.Count == 0)
            {
                MessageBox.Show(this, ml.ml_string(1221, "Please select a device in the list first."),
                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return beaconList;
        }

        /// <summary>
        /// A form that finds nothing to offer closes itself in its constructor and is not shown.
        /// </summary>
        private void ShowForm(Form form)
        {
            using (form)
            {
                if (!form.IsDisposed)
                {
                    form.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// The factory is called only when at least one device is selected, so no form is built for
        /// an empty selection.
        /// </summary>
        private void ShowFormForSelected(Func<BeaconList, Form> createForm)
        {
            BeaconList beaconList = SelectedBeacons();
            if (beaconList.Count > 0)
            {
                ShowForm(createForm(beaconList));
            }
        }

        /// <summary>
        /// Jobs that read the dongle's configuration need a dongle that has answered.
        /// </summary>
        private bool DongleAnswered()
        {
            // A null Configuration stands for a dongle that has not been read. The Service job
            // runs this check before the selection, so without a dongle the user sees only this
            // message.
            if (meltafenControl.ActiveDongle.Configuration == null)
            {
                MessageBox.Show(this, ml.ml_string(1254, "No dongle answers. Please connect the dongle and start the program again."),
                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        private void menuItemSearch_Click(object sender, EventArgs e)
        {
            // The menu tick is set from the value read back from the controller, so it shows the
            // state the controller actually holds.
            meltafenControl.Search = !meltafenControl.Search;
            menuItemSearch.Checked = meltafenControl.Search;
        }

        /// <summary>
        /// The W-Link address is typed in hex, as the rescue update reads it.
        /// </summary>
        public void AddDevice(string macAddress)
        {
            uint macAddr;
            try
            {
                // Parses base-16 text: "1A2B" gives 6699 and "FFFFFFFF" gives 4294967295. Invalid
                // digits or values past eight hex digits throw and land in the catch.
                macAddr = Convert.ToUInt32(macAddress, 16);
            }
            catch (Exception)
            {
                MessageBox.Show(this, ml.ml_string(370, "W-LINK Address is invalid. Please try again."),
                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            AddBeacon(new Beacon(macAddr), true);
        }

        /// <summary>
        /// The list refuses a device whose address it holds already, or whose model the filter
        /// excludes; the user is told why.
        /// </summary>
        private void AddBeacon(Beacon beacon, bool manually)
        {
            try
            {
                // Manual adds go through the controller's AddBeaconManually; other adds go
                // straight to the list's Add.
                if (manually)
                {
                    meltafenControl.AddBeaconManually(beacon);
                }
                else
                {
                    meltafenControl.ActiveBeaconList.Add(beacon);
                }
            }
            catch (Exception exception)
            {
                // Any exception from either path is shown with its message and not rethrown, so a
                // refused add leaves the list unchanged and the form running.
                MessageBox.Show(this, exception.Message, ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemAddDevice_Click(object sender, EventArgs e)
        {
            string macAddress = AskText(ml.ml_string(1222, "Add device"), ml.ml_string(1223, "W-LINK address (hex):"));
            // AskText returns null on Cancel, so nothing is added.
            if (macAddress != null)
            {
                AddDevice(macAddress);
            }
        }

        /// <summary>
        /// A virtual device gets no device traffic; its configuration can be edited, saved and
        /// printed offline. The configuration screen reads its software version, taken as the
        /// one that configuration requires.
        /// </summary>
        private void menuItemAddVirtualDevice_Click(object sender, EventArgs e)
        {
            Beacon beacon = new Beacon();
            beacon.Configuration = new BeaconConfig();
            beacon.Information.SwVersion = new SwVersion(Beacon.PulseConfigurationRequiredMajorVersion, Beacon.PulseConfigurationRequiredMinorVersion);
            // Added with manually false, so it skips AddBeaconManually. A refusal by the list's
            // Add still reaches the user through AddBeacon's dialog.
            AddBeacon(beacon, false);
        }

        private void menuItemRemoveDevice_Click(object sender, EventArgs e)
        {
            // Loops over the new list built by SelectedBeacons, not over
            // listViewBeacons.SelectedItems, so rows can disappear during the removals without
            // disturbing the loop.
            foreach (Beacon beacon in SelectedBeacons())
            {
                meltafenControl.ActiveBeaconList.Remove(beacon);
            }
        }

        private void menuItemFilter_Click(object sender, EventArgs e)
        {
            // The sender picks the model. Only the three filter items use this handler, so the All
            // item falls through to DeviceModel.Unknown, which this menu uses for every model.
            meltafenControl.ActiveBeaconList.Filter = (sender == menuItemFilterPulse) ? DeviceModel.Pulse :
                (sender == menuItemFilterElement) ? DeviceModel.Element : DeviceModel.Unknown;
            // Exactly one of the three filter items ends up checked, like a radio group.
            menuItemFilterAll.Checked = (sender == menuItemFilterAll);
            menuItemFilterPulse.Checked = (sender == menuItemFilterPulse);
            menuItemFilterElement.Checked = (sender == menuItemFilterElement);
        }

        /// <summary>
        /// ConfigForm shows and programs the settings read from the devices: it opens only when
        /// every selected device has them (a Pulse read once Search is off, or a virtual device).
        /// </summary>
        private void menuItemConfigure_Click(object sender, EventArgs e)
        {
            BeaconList beaconList = SelectedBeacons();
            // With no selection, Exists is false and Count is 0, so neither branch opens a form
            // and only SelectedBeacons' message appears.
            if (beaconList.Exists(beacon => beacon.Configuration == null))
            {
                MessageBox.Show(this, ml.ml_string(1255, "The settings of the selected devices have not been read. Only devices whose configuration the list shows can be configured."),
                    ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (beaconList.Count > 0)
            {
                ShowForm(new ConfigForm(meltafenControl, beaconList));
            }
        }

        private void menuItemService_Click(object sender, EventArgs e)
        {
            if (DongleAnswered())
            {
                ShowFormForSelected(beaconList => new ServiceForm(meltafenControl, beaconList));
            }
        }

        private void menuItemUpdate_Click(object sender, EventArgs e)
        {
            ShowFormForSelected(beaconList => new UpdateForm(meltafenControl, beaconList));
        }

        private void menuItemRestore_Click(object sender, EventArgs e)
        {
            // Uses the UpdateForm constructor without a device list, so this job needs no
            // selection.
            ShowForm(new UpdateForm(meltafenControl));
        }

        private void menuItemPicture_Click(object sender, EventArgs e)
        {
            ShowFormForSelected(beaconList => new PictureDownloadForm(meltafenControl, beaconList));
        }

        private void menuItemAutoConfiguration_Click(object sender, EventArgs e)
        {
            // Opens without a selection; the form receives only the controller.
            ShowForm(new AutoConfigForm(meltafenControl));
        }

        private void menuItemReset_Click(object sender, EventArgs e)
        {
            // Resets each selected device in list order.
            foreach (Beacon beacon in SelectedBeacons())
            {
                meltafenControl.ResetBeacon(beacon);
            }
        }

        private void menuItemFunctionTest_Click(object sender, EventArgs e)
        {
            // One handler serves three test menu items, and the sender picks the start option. The
            // reference device item gives GoldenDevice, the test report item gives AutoLoad, and
            // the plain function test item gives Normal.
            ShowForm(new FunctionTestForm(meltafenControl, (sender == menuItemGoldenDeviceTest) ? FunctionTestForm.StartOptions.GoldenDevice :
                (sender == menuItemOpenTestReport) ? FunctionTestForm.StartOptions.AutoLoad : FunctionTestForm.StartOptions.Normal));
        }

        private void menuItemTesterSelftest_Click(object sender, EventArgs e)
        {
            // Opens no form; the result dialog comes from OnTaskCompletedHandler when it receives
            // a completed TaskTesterSelftest.
            meltafenControl.StartTesterSelftest();
        }

        private void menuItemLimitEditor_Click(object sender, EventArgs e)
        {
            using (LimitEditorForm limitEditorForm = new LimitEditorForm(Setup.LimitSetList))
            {
                if (limitEditorForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The list is written to the predefines file only when the editor closes with
                    // OK.
                    Setup.LimitSetList.Save(Setup.PredefinesFilePath);
                }
            }
        }

        private void menuItemPrint_Click(object sender, EventArgs e)
        {
            using (PrintOptionsForm printOptionsForm = new PrintOptionsForm(meltafenControl))
            {
                if (printOptionsForm.ShowDialog(this) != DialogResult.OK)
                {
                    // Leaving here on cancel means the previous browser, if any, stays untouched.
                    return;
                }
            }
            // Printed as ConfigForm prints its page: the page goes into a browser, which opens the
            // print dialog once it has loaded it.
            if (printDocument != null)
            {
                printDocument.Dispose();
            }
            printDocument = new WebBrowser();
            // The handler is attached before DocumentText is set, so it is in place when loading
            // completes.
            printDocument.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(printDocument_DocumentCompleted);
            printDocument.DocumentText = GeneratePrintPage();
        }

        public string GeneratePrintPage()
        {
            Dongle dongle = meltafenControl.ActiveDongle;
            // The dongle's five display licence flags are passed in the same order as in
            // ExportList; both calls must change together if a flag is added.
            return meltafenControl.ActiveBeaconList.GeneratePrintPage(dongle.LicenceCheckShowManufactoringDate, dongle.LicenceCheckShowOperatingDuration,
                dongle.LicenceCheckShowBootloaderInfo, dongle.LicenceCheckShowControllerInfo, dongle.LicenceCheckShowBuildInfo);
        }

        private void printDocument_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The browser settings are changed only for the print dialog and restored right after
            // ShowPrintDialog returns; the window title is passed in.
            Auxiliary.PrintHelper.SaveAndPrepareExplorerSettings(this.Text);
            printDocument.ShowPrintDialog();
            Auxiliary.PrintHelper.RestoreExplorerSettings();
        }

        private void menuItemExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                // The dialog starts in the list folder from Setup, and the filter offers .xls
                // files.
                saveFileDialog.InitialDirectory = Setup.ListFolderPath;
                saveFileDialog.Filter = ml.ml_string(1224, "Excel 97 workbook (*.xls)|*.xls");
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    ExportList(saveFileDialog.FileName);
                }
            }
        }

        public bool ExportList(string fileName)
        {
            Dongle dongle = meltafenControl.ActiveDongle;
            // Returns the bool that WriteToFile reports for the given path.
            return meltafenControl.ActiveBeaconList.WriteToFile(fileName, dongle.LicenceCheckShowManufactoringDate, dongle.LicenceCheckShowOperatingDuration,
                dongle.LicenceCheckShowBootloaderInfo, dongle.LicenceCheckShowControllerInfo, dongle.LicenceCheckShowBuildInfo);
        }

        private void menuItemLicence_Click(object sender, EventArgs e)
        {
            ShowForm(new SelectLicenceForm(meltafenControl));
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            ShowForm(new AboutForm(meltafenControl));
        }

        /// <summary>
        /// Asks for one line of text; null when cancelled.
        /// </summary>
        private string AskText(string title, string prompt)
        {
            // The form and its child controls are disposed when the using block ends.
            using (Form form = new Form())
            {
                Label label = new Label();
                TextBox textBox = new TextBox();
                Button buttonOK = new Button();
                Button buttonCancel = new Button();
                label.Text = prompt;
                // The dialog's client area is 284 pixels wide. Label and text box start at x=12
                // with width 260, ending at 272, and Cancel spans 197 to 272, leaving a 12-pixel
                // margin on both sides.
                label.SetBounds(12, 12, 260, 20);
                textBox.SetBounds(12, 36, 260, 20);
                buttonOK.Text = ml.ml_string(1225, "OK");
                buttonOK.DialogResult = DialogResult.OK;
                buttonOK.SetBounds(116, 68, 75, 25);
                buttonCancel.Text = ml.ml_string(1226, "Cancel");
                buttonCancel.DialogResult = DialogResult.Cancel;
                buttonCancel.SetBounds(197, 68, 75, 25);
                form.Text = title;
                form.ClientSize = new Size(284, 105);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.Controls.AddRange(new System.Windows.Forms.Control[] { label, textBox, buttonOK, buttonCancel });
                form.AcceptButton = buttonOK;
                form.CancelButton = buttonCancel;
                // The OK and Cancel buttons close the dialog through their DialogResult, and Enter
                // and Esc trigger them through AcceptButton and CancelButton. The text is read
                // before the using block disposes the text box.
                return (form.ShowDialog(this) == DialogResult.OK) ? textBox.Text : null;
            }
        }

        /// <summary>
        /// Returns the item so callers that later change its Checked or Enabled state can keep it
        /// in a field; other callers drop it.
        /// </summary>
        private ToolStripMenuItem AddMenuItem(ToolStripMenuItem menu, string name, string text, Image image, EventHandler handler)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, image, handler);
            item.Name = name;
            menu.DropDownItems.Add(item);
            return item;
        }

        #endregion

        /// <summary>
        /// Builds four menus, 17 list columns indexed 0 to 16 to match FillItem, and the five
        /// status-bar panels in the order the constructor's panel indexes assume. The list is added
        /// to Controls first with DockStyle.Fill; WinForms docks later-added controls first, so the
        /// menu strip and status bar take their edges and the list fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewBeacons = new ListViewNF();
            this.progressStatusBar = new ProgressStatusBar();
            this.statusBarPanelProgress = new StatusBarPanel();
            this.statusBarPanelDongle = new StatusBarPanel();
            this.statusBarPanelPicture = new StatusBarPanel();
            this.statusBarPanelActivity = new StatusBarPanel();
            this.statusBarPanelWarning = new StatusBarPanel();
            this.menuStrip = new MenuStrip();
            ToolStripMenuItem menuDevices = new ToolStripMenuItem(ml.ml_string(1227, "&Devices"));
            ToolStripMenuItem menuJobs = new ToolStripMenuItem(ml.ml_string(1228, "&Jobs"));
            ToolStripMenuItem menuTest = new ToolStripMenuItem(ml.ml_string(1229, "&Test"));
            ToolStripMenuItem menuHelp = new ToolStripMenuItem(ml.ml_string(1230, "&Help"));
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new ToolStripItem[] { menuDevices, menuJobs, menuTest, menuHelp });
            this.menuStrip.Name = "menuStrip";
            this.menuItemSearch = AddMenuItem(menuDevices, "menuItemSearch", ml.ml_string(1231, "&Search for devices"), Resources.FindHS, new EventHandler(this.menuItemSearch_Click));
            AddMenuItem(menuDevices, "menuItemAddDevice", ml.ml_string(1232, "&Add device..."), Resources.Add, new EventHandler(this.menuItemAddDevice_Click));
            AddMenuItem(menuDevices, "menuItemAddVirtualDevice", ml.ml_string(1233, "Add &virtual device"), Resources.NewDocumentHS, new EventHandler(this.menuItemAddVirtualDevice_Click));
            AddMenuItem(menuDevices, "menuItemRemoveDevice", ml.ml_string(1234, "&Remove device"), Resources.Remove, new EventHandler(this.menuItemRemoveDevice_Click));
            menuDevices.DropDownItems.Add(new ToolStripSeparator());
            this.menuItemFilterAll = AddMenuItem(menuDevices, "menuItemFilterAll", ml.ml_string(1235, "All models"), null, new EventHandler(this.menuItemFilter_Click));
            this.menuItemFilterAll.Checked = true;
            this.menuItemFilterPulse = AddMenuItem(menuDevices, "menuItemFilterPulse", ml.ml_string(1236, "Pulse only"), Resources.DeviceTypeIconPulse, new EventHandler(this.menuItemFilter_Click));
            this.menuItemFilterElement = AddMenuItem(menuDevices, "menuItemFilterElement", ml.ml_string(1237, "Element only"), Resources.DeviceTypeIconElement, new EventHandler(this.menuItemFilter_Click));
            menuDevices.DropDownItems.Add(new ToolStripSeparator());
            AddMenuItem(menuDevices, "menuItemPrint", ml.ml_string(1238, "&Print list..."), Resources.PrintHS, new EventHandler(this.menuItemPrint_Click));
            AddMenuItem(menuDevices, "menuItemExport", ml.ml_string(1239, "&Export list..."), Resources.saveHS, new EventHandler(this.menuItemExport_Click));
            AddMenuItem(menuJobs, "menuItemConfigure", ml.ml_string(1240, "&Configure..."), Resources.PropertiesHS, new EventHandler(this.menuItemConfigure_Click));
            AddMenuItem(menuJobs, "menuItemService", ml.ml_string(1241, "&Service data..."), Resources.Tools_small, new EventHandler(this.menuItemService_Click));
            AddMenuItem(menuJobs, "menuItemUpdate", ml.ml_string(1242, "&Firmware update..."), Resources.DataContainer_MoveNextHS, new EventHandler(this.menuItemUpdate_Click));
            AddMenuItem(menuJobs, "menuItemRestore", ml.ml_string(1243, "&Restore by address..."), null, new EventHandler(this.menuItemRestore_Click));
            this.menuItemPicture = AddMenuItem(menuJobs, "menuItemPicture", ml.ml_string(1244, "Start &picture..."), Resources.InsertPictureHS, new EventHandler(this.menuItemPicture_Click));
            this.menuItemAutoConfiguration = AddMenuItem(menuJobs, "menuItemAutoConfiguration", ml.ml_string(1245, "&Auto-configuration..."), Resources.Import_small1, new EventHandler(this.menuItemAutoConfiguration_Click));
            AddMenuItem(menuJobs, "menuItemReset", ml.ml_string(1246, "Res&tart device"), Resources.RestartHS, new EventHandler(this.menuItemReset_Click));
            this.menuItemFunctionTest = AddMenuItem(menuTest, "menuItemFunctionTest", ml.ml_string(1247, "&Function test..."), Resources.FormRunHS, new EventHandler(this.menuItemFunctionTest_Click));
            this.menuItemGoldenDeviceTest = AddMenuItem(menuTest, "menuItemGoldenDeviceTest", ml.ml_string(1248, "&Reference device test..."), Resources.BreakpointHS, new EventHandler(this.menuItemFunctionTest_Click));
            this.menuItemOpenTestReport = AddMenuItem(menuTest, "menuItemOpenTestReport", ml.ml_string(1249, "&Open test report..."), Resources.Book_StackOfReportsHS, new EventHandler(this.menuItemFunctionTest_Click));
            this.menuItemTesterSelftest = AddMenuItem(menuTest, "menuItemTesterSelftest", ml.ml_string(1250, "&Tester self test"), null, new EventHandler(this.menuItemTesterSelftest_Click));
            this.menuItemLimitEditor = AddMenuItem(menuTest, "menuItemLimitEditor", ml.ml_string(1251, "&Limit editor..."), Resources.EditTableHS, new EventHandler(this.menuItemLimitEditor_Click));
            AddMenuItem(menuHelp, "menuItemLicence", ml.ml_string(1252, "&Licence..."), Resources.OptionsHS, new EventHandler(this.menuItemLicence_Click));
            AddMenuItem(menuHelp, "menuItemAbout", ml.ml_string(1253, "&About..."), Resources.info_icon, new EventHandler(this.menuItemAbout_Click));
            // 
            // listViewBeacons
            // 
            this.listViewBeacons.Dock = DockStyle.Fill;
            this.listViewBeacons.FullRowSelect = true;
            this.listViewBeacons.HideSelection = false;
            this.listViewBeacons.Name = "listViewBeacons";
            this.listViewBeacons.View = View.Details;
            this.listViewBeacons.Columns.Add("#", 30);
            this.listViewBeacons.Columns.Add(ml.ml_string(248, "Serial number"), 110);
            this.listViewBeacons.Columns.Add(ml.ml_string(1203, "Status"), 90);
            this.listViewBeacons.Columns.Add(ml.ml_string(83, "Self test"), 70);
            this.listViewBeacons.Columns.Add(ml.ml_string(1204, "Battery"), 60);
            this.listViewBeacons.Columns.Add(ml.ml_string(1205, "Owner"), 90);
            this.listViewBeacons.Columns.Add(ml.ml_string(1206, "Configuration"), 90);
            this.listViewBeacons.Columns.Add(ml.ml_string(1207, "Required action"), 110);
            this.listViewBeacons.Columns.Add(ml.ml_string(1208, "Last activity"), 90);
            this.listViewBeacons.Columns.Add(ml.ml_string(1209, "Last update"), 90);
            this.listViewBeacons.Columns.Add(ml.ml_string(1210, "Bootloader"), 70);
            this.listViewBeacons.Columns.Add(ml.ml_string(1211, "Controller"), 70);
            this.listViewBeacons.Columns.Add(ml.ml_string(1212, "Software"), 70);
            this.listViewBeacons.Columns.Add(ml.ml_string(1213, "Hardware"), 70);
            this.listViewBeacons.Columns.Add(ml.ml_string(1214, "Warranty"), 80);
            this.listViewBeacons.Columns.Add(ml.ml_string(1215, "Service"), 80);
            this.listViewBeacons.Columns.Add(ml.ml_string(1216, "Battery type"), 80);
            this.listViewBeacons.ColumnClick += new ColumnClickEventHandler(this.listViewBeacons_ColumnClick);
            // 
            // progressStatusBar
            // 
            this.progressStatusBar.Dock = DockStyle.Bottom;
            this.progressStatusBar.Height = 44;
            this.progressStatusBar.Name = "progressStatusBar";
            this.progressStatusBar.ShowPanels = true;
            this.statusBarPanelProgress.Width = 46;
            this.statusBarPanelDongle.Width = 160;
            this.statusBarPanelPicture.Width = 44;
            this.statusBarPanelActivity.AutoSize = StatusBarPanelAutoSize.Spring;
            this.statusBarPanelWarning.Width = 160;
            this.progressStatusBar.Panels.AddRange(new StatusBarPanel[] {
                this.statusBarPanelProgress, this.statusBarPanelDongle, this.statusBarPanelPicture,
                this.statusBarPanelActivity, this.statusBarPanelWarning });
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 560);
            this.Controls.Add(this.listViewBeacons);
            this.Controls.Add(this.progressStatusBar);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = ml.ml_string(1217, "Service Software");
            this.ResumeLayout(false);
        }
    }
}

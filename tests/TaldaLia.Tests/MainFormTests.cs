/*
 * Drives MainForm's menu handlers against a MeltafenControl on which OpenCommunication is never
 * called. The tests therefore check which tasks are queued, which screens open and which messages
 * appear, not device answers. Started and completed tasks are recorded through events into locked
 * lists. WaitFor polls them while pumping the message loop, because the form and its list view
 * live on the test thread. Click invokes a handler by reflection. TestSetup.Dialogs collects the
 * screens a job opens, and Operate acts on each of them and answers its questions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.Predefines;
using TaldaLia.Scheduling;
using TaldaLia.Scheduling.Tasks;
using TaldaLia.UserInterface;
using Xunit;

namespace TaldaLia.Tests
{
    /// <summary>
    /// The main window's jobs, each through its own menu handler, with no dongle and no licence.
    /// Dialogs a job opens are answered and closed as they come up.
    /// </summary>
    [Collection(TestSetup.Collection)]
    public class MainFormTests : IDisposable
    {
        private readonly MeltafenControl meltafenControl;
        private readonly MainForm mainForm;
        private readonly ListView listView;
        /// <summary>
        /// Filled from task threads; WaitForTask reads it under the same lock.
        /// </summary>
        private readonly List<ITask> startedTasks = new List<ITask>();
        private readonly List<TaskCompletedEventArgs> completedTasks = new List<TaskCompletedEventArgs>();

        public MainFormTests()
        {
            TestSetup.Init();
            // Program.Start runs before the main window is built.
            Program.Start();
            meltafenControl = new MeltafenControl();
            meltafenControl.TaskStartedEvent += (sender, e) => { lock (startedTasks) { startedTasks.Add(e.Task); } };
            meltafenControl.TaskCompletedEvent += (sender, e) => { lock (completedTasks) { completedTasks.Add(e); } };
            mainForm = new MainForm(meltafenControl);
            mainForm.Show();
            // Looked up by name among the form's direct controls.
            listView = (ListView)mainForm.Controls["listViewBeacons"];
        }

        public void Dispose()
        {
            // The window is closed before the control it observes is disposed.
            mainForm.Close();
            meltafenControl.Dispose();
        }

        private ToolStripItem MenuItem(string name)
        {
            // Searches each top-level menu's drop-down for the name. Single fails if the item is
            // missing or appears in two menus.
            return mainForm.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Select(menu => menu.DropDownItems[name]).Single(item => item != null);
        }

        private void Click(string menuItem, string handler = null)
        {
            ToolStripItem item = MenuItem(menuItem);
            // The handler itself is called, so a job whose licence check denies it runs all the same.
            mainForm.GetType().GetMethod((handler ?? menuItem) + "_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainForm, new object[] { item, EventArgs.Empty });
        }

        private static void WaitFor(Func<bool> condition)
        {
            // 500 rounds of 10 ms, about 5 s. DoEvents on each round lets invoked updates from
            // other threads reach the list view.
            for (int i = 0; (i < 500) && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        private void WaitForTask<T>()
        {
            // Any task of type T started since construction counts; there is no 'after' index
            // here.
            WaitFor(() => { lock (startedTasks) { return startedTasks.OfType<T>().Any(); } });
        }

        /// <summary>
        /// Runs the job and acts on the screen it opens as a user does, outside the dialog
        /// helper's timer, so that a question the screen asks is answered with messageAnswer.
        /// </summary>
        private static List<Form> Operate(Action job, Action<Form> act, DialogResult messageAnswer)
        {
            // BeginInvoke queues the action on the UI thread to run once the screen is up. Message
            // boxes get messageAnswer and other screens get act. The returned list is in opening
            // order, so index 1 is whatever followed the first screen.
            return TestSetup.Dialogs(job, DialogResult.None, form => form.BeginInvoke((form.GetType().Name == "MessageBoxForm") ?
                new Action(() => form.DialogResult = messageAnswer) : new Action(() => act(form))));
        }

        private Beacon AddVirtualDevice()
        {
            Click("menuItemAddVirtualDevice");
            // Relies on the new device being appended at the end of the list.
            return meltafenControl.ActiveBeaconList.Last();
        }

        private void Select(Beacon beacon)
        {
            foreach (ListViewItemBeacon item in listView.Items)
            {
                // Sets every item, so exactly the given beacon ends up selected.
                item.Selected = (item.Beacon == beacon);
            }
        }

        [Fact]
        public void ListFollowsActiveBeaconListAcrossThreads()
        {
            Beacon beacon = new Beacon(0x11223344, true);
            // Added from another thread; WaitFor's message pumping lets the list view catch up.
            Thread thread = new Thread(() => meltafenControl.ActiveBeaconList.Add(beacon));
            thread.Start();
            thread.Join();
            WaitFor(() => listView.Items.Count == 1);
            Assert.Same(beacon, ((ListViewItemBeacon)listView.Items[0]).Beacon);

            meltafenControl.ActiveBeaconList.Remove(beacon);
            // Removal on the test thread shows in the list view at once, with no wait.
            Assert.Equal(0, listView.Items.Count);
        }

        [Fact]
        public void ColumnClickSortsAndReversesTheList()
        {
            meltafenControl.ActiveBeaconList.Add(new Beacon(0x00000002, true));
            meltafenControl.ActiveBeaconList.Add(new Beacon(0x00000001, true));
            // OnColumnClick is protected, so a header click is simulated through reflection.
            MethodInfo onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);

            onColumnClick.Invoke(listView, new object[] { new ColumnClickEventArgs(1) });
            string first = listView.Items[0].SubItems[1].Text;
            Assert.True(string.Compare(first, listView.Items[1].SubItems[1].Text, StringComparison.OrdinalIgnoreCase) <= 0);
            onColumnClick.Invoke(listView, new object[] { new ColumnClickEventArgs(1) });
            // The second click reverses the order, so the item that came first is now second of
            // two.
            Assert.Equal(first, listView.Items[1].SubItems[1].Text);
        }

        [Fact]
        public void SearchSwitchesOnAndOff()
        {
            Click("menuItemSearch");
            Assert.True(meltafenControl.Search);
            Click("menuItemSearch");
            Assert.False(meltafenControl.Search);
        }

        [Fact]
        public void DeviceAddedByAddressIsQueuedAndRemoved()
        {
            // The hex text is parsed to the address that Search looks up next.
            mainForm.AddDevice("1A2B3C4D");
            Beacon beacon = meltafenControl.ActiveBeaconList.Search(0x1A2B3C4D);
            Assert.NotNull(beacon);
            WaitForTask<TaskBeaconAddDevice>();

            Select(beacon);
            Click("menuItemRemoveDevice");
            Assert.Null(meltafenControl.ActiveBeaconList.Search(0x1A2B3C4D));
            Assert.Equal(0, listView.Items.Count);
        }

        [Fact]
        public void VirtualDevicesGetAConfiguration()
        {
            AddVirtualDevice();
            AddVirtualDevice();
            // Both virtual devices carry a configuration as soon as they are added.
            Assert.Equal(2, meltafenControl.ActiveBeaconList.Count(b => b.IsVirtual && (b.Configuration != null)));
            Assert.Equal(2, listView.Items.Count);
        }

        [Fact]
        public void FilterChoosesTheModel()
        {
            Click("menuItemFilterElement", "menuItemFilter");
            Assert.Equal(DeviceModel.Element, meltafenControl.ActiveBeaconList.Filter);
            Click("menuItemFilterAll", "menuItemFilter");
            Assert.Equal(DeviceModel.Unknown, meltafenControl.ActiveBeaconList.Filter);
        }

        [Fact]
        public void DeviceJobsOpenTheirScreenForTheSelectedDevices()
        {
            Beacon beacon = AddVirtualDevice();
            Select(beacon);
            // Without a dongle configuration, the Service job shows a message instead of its
            // screen, as JobsThatCannotRunTellTheUser checks.
            meltafenControl.ActiveDongle.Configuration = new DongleConfig();

            Assert.IsType<ConfigForm>(TestSetup.Dialogs(() => Click("menuItemConfigure"))[0]);
            Assert.IsType<ServiceForm>(TestSetup.Dialogs(() => Click("menuItemService"))[0]);
            Assert.IsType<UpdateForm>(TestSetup.Dialogs(() => Click("menuItemUpdate"))[0]);
            // Restore opens the same UpdateForm as Update.
            Assert.IsType<UpdateForm>(TestSetup.Dialogs(() => Click("menuItemRestore"))[0]);
            Assert.IsType<PictureDownloadForm>(TestSetup.Dialogs(() => Click("menuItemPicture"))[0]);
            Assert.IsType<AutoConfigForm>(TestSetup.Dialogs(() => Click("menuItemAutoConfiguration"))[0]);
        }

        [Fact]
        public void ConfigurationIsProgrammedIntoTheSelectedDevice()
        {
            Select(AddVirtualDevice());
            // Ticks the owner box, which counts as a change, then either programs or closes
            // without programming.
            Action<Form, bool> changeOwner = (form, program) =>
            {
                ((CheckBox)form.Controls.Find("checkBoxOwnerSetOnProgramming", true)[0]).Checked = true;
                if (program)
                {
                    ((Button)form.Controls.Find("buttonProgram", true)[0]).PerformClick();
                }
                else
                {
                    form.Close();
                }
            };
            // Once programmed, the screen closes without asking.
            Assert.Single(Operate(() => Click("menuItemConfigure"), form => changeOwner(form, true), DialogResult.Yes));
            WaitForTask<TaskBeaconWriteConfiguration>();

            // A change that was not programmed is dropped only when the user says so.
            Assert.Equal("MessageBoxForm", Operate(() => Click("menuItemConfigure"), form => changeOwner(form, false), DialogResult.Yes)[1].GetType().Name);
        }

        [Fact]
        public void JobsThatCannotRunTellTheUser()
        {
            // Service data needs a dongle that answered.
            Select(AddVirtualDevice());
            Assert.Equal("MessageBoxForm", TestSetup.Dialogs(() => Click("menuItemService")).Single().GetType().Name);

            // Configure needs devices whose settings were read; this one has none.
            Beacon beacon = new Beacon(0x4D00ABCD);
            meltafenControl.ActiveBeaconList.Add(beacon);
            Select(beacon);
            Assert.Equal("MessageBoxForm", TestSetup.Dialogs(() => Click("menuItemConfigure")).Single().GetType().Name);
        }

        [Fact]
        public void RestartQueuesAResetForTheSelectedDevice()
        {
            mainForm.AddDevice("0A0B0C0D");
            Select(meltafenControl.ActiveBeaconList.Search(0x0A0B0C0D));
            Click("menuItemReset");
            WaitForTask<TaskBeaconReset>();
        }

        [Fact]
        public void FunctionTestsOpenTheTestScreen()
        {
            foreach (string item in new string[] { "menuItemFunctionTest", "menuItemGoldenDeviceTest", "menuItemOpenTestReport" })
            {
                // All three items share the menuItemFunctionTest handler and are told apart by
                // sender.
                Assert.IsType<FunctionTestForm>(TestSetup.Dialogs(() => Click(item, "menuItemFunctionTest"))[0]);
            }
        }

        [Fact]
        public void TesterSelftestReportsItsResult()
        {
            List<Form> dialogs = TestSetup.Dialogs(() =>
            {
                Click("menuItemTesterSelftest");
                WaitFor(() => { lock (completedTasks) { return completedTasks.Any(c => c.Task is TaskTesterSelftest); } });
                // Pumps for about half a second after completion so the result message opens
                // inside Dialogs.
                for (int i = 0; i < 50; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            });
            // Without an opened dongle the self test does not succeed.
            Assert.NotEqual(Result.Success, completedTasks.First(c => c.Task is TaskTesterSelftest).Result);
            Assert.Equal("MessageBoxForm", dialogs.Single().GetType().Name);
        }

        [Fact]
        public void LimitEditorWritesTheLimitSetsBackOnOk()
        {
            LimitSetList limitSetList = new LimitSetList();
            LimitSet limitSet = new LimitSet();
            limitSet.HwVersion = new BeaconHwVersion(2);
            limitSet.SwVersion = new SwVersion(4, 20);
            limitSetList.Add(limitSet);
            Setup.LimitSetList = limitSetList;
            // Deleted so the Load below can only succeed from what OK wrote.
            File.Delete(Setup.PredefinesFilePath);

            Assert.IsType<LimitEditorForm>(TestSetup.Dialogs(() => Click("menuItemLimitEditor"), DialogResult.OK)[0]);
            LimitSetList saved = new LimitSetList();
            Assert.True(saved.Load(Setup.PredefinesFilePath));
            // Compared as text, since SwVersion equality is not relied on.
            Assert.Equal(limitSet.SwVersion.ToString(), saved[0].SwVersion.ToString());

            // With no limit sets, as when the file did not load, OK checks the entries all the same.
            Setup.LimitSetList = new LimitSetList();
            Assert.Equal("MessageBoxForm", Operate(() => Click("menuItemLimitEditor"), form =>
            {
                try
                {
                    // Calls the OK handler directly with a null sender. The finally closes the
                    // screen even if the handler throws.
                    form.GetType().GetMethod("buttonOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                }
                finally
                {
                    form.Close();
                }
            }, DialogResult.OK)[1].GetType().Name);
        }

        [Fact]
        public void ListIsPrintedAndExported()
        {
            Beacon beacon = new Beacon(0x12345678);
            beacon.Information.SerialNumber = "SN-4711";
            meltafenControl.ActiveBeaconList.Add(beacon);

            Assert.IsType<PrintOptionsForm>(TestSetup.Dialogs(() => Click("menuItemPrint"), DialogResult.OK)[0]);
            Assert.Contains("SN-4711", mainForm.GeneratePrintPage());

            // The export is expected to write a non-empty file at the given path.
            string path = Path.Combine(Setup.ListFolderPath, "list.xls");
            Assert.True(mainForm.ExportList(path));
            Assert.True(new FileInfo(path).Length > 0);
        }

        [Fact]
        public void LicenceAndAboutScreens()
        {
            // Without a licence read from a dongle the licence screen closes itself at once.
            Assert.Empty(TestSetup.Dialogs(() => Click("menuItemLicence")));
            Assert.IsType<AboutForm>(TestSetup.Dialogs(() => Click("menuItemAbout"))[0]);
        }

        [Fact]
        public void JobsDeniedByTheLicenceStayDisabled()
        {
            // Only Enabled is checked; Click would bypass it by calling the handler directly.
            foreach (string item in new string[] { "menuItemPicture", "menuItemAutoConfiguration", "menuItemFunctionTest", "menuItemLimitEditor" })
            {
                Assert.False(MenuItem(item).Enabled);
            }
        }
    }
}

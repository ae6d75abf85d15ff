/*
 * Tests that drive MeltafenControl's device jobs end to end against simulated devices, from dongle
 * start-up and beacon search through configuration, service log, firmware, picture,
 * auto-configuration, licence, function test, tester self-test and restart. Each test gets a new
 * control from the constructor, which opens communication and waits until the dongle's
 * configuration has been read; Dispose closes it again and waits for the HID link to drop. A test
 * notes CompletedCount, starts one job, then calls Completed<T> to wait for that job's
 * TaskCompletedEventArgs among those recorded after that point. WaitFor pumps window messages
 * while it polls, so forms and WinForms timers keep running on the test thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.HID;
using TaldaLia.Scheduling;
using TaldaLia.Scheduling.Tasks;
using TaldaLia.UserInterface;
using Xunit;

namespace TaldaLia.Tests
{
    /// <summary>
    /// The device jobs through MeltafenControl, as the main window starts them, against the
    /// simulated dongle and beacons (DEVICE_STANDIN=1).
    /// </summary>
    [Collection(TestSetup.Collection)]
    public class DeviceTests : IDisposable
    {
        private readonly MeltafenControl meltafenControl;
        /// <summary>
        /// Every completion the control reports, in arrival order; all reads and writes lock the
        /// list so the event handler's additions never interleave with the test's reads.
        /// </summary>
        private readonly List<TaskCompletedEventArgs> completedTasks = new List<TaskCompletedEventArgs>();

        public DeviceTests()
        {
            TestSetup.Init();
            // CloseCommunication closes the drivers 100 ms later: an earlier test's must not close
            // this test's dongle.
            Thread.Sleep(200);
            // Set before the control is created and communication opened, so the control works
            // with the simulated dongle and beacons.
            Environment.SetEnvironmentVariable("DEVICE_STANDIN", "1");
            meltafenControl = new MeltafenControl();
            // Subscribed before OpenCommunication so the dongle's first read is recorded and can
            // be awaited at index 0.
            meltafenControl.TaskCompletedEvent += (sender, e) => { lock (completedTasks) { completedTasks.Add(e); } };
            Assert.True(meltafenControl.OpenCommunication());
            // With after at 0 any recorded completion counts, so each test starts only once the
            // dongle's configuration is known.
            Completed<TaskDongleReadConfiguration>(0);
        }

        public void Dispose()
        {
            meltafenControl.Dispose();
            // The drivers close a moment after CloseCommunication.
            WaitFor(() => !HidWrapper.Instance().DeviceConnected);
            // Cleared only after the link is down, so no test outside this class runs with the
            // simulation switched on.
            Environment.SetEnvironmentVariable("DEVICE_STANDIN", null);
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls for up to 1500 rounds of 20 ms, about 30 seconds; DoEvents lets pending window
            // messages and form timers run between checks.
            for (int i = 0; (i < 1500) && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checks once more after the loop, so a timeout fails the test here instead of letting
            // it go on with the condition false.
            Assert.True(condition());
        }

        private int CompletedCount
        {
            // Used as the 'after' index: taken just before a job starts, it makes Completed skip
            // everything reported earlier, such as the dongle read and the search reads.
            get { lock (completedTasks) { return completedTasks.Count; } }
        }

        /// <summary>
        /// Waits for the first task of type T completed after the first 'after' completions and
        /// asserts that it succeeded.
        /// </summary>
        private T Completed<T>(int after, Func<T, bool> match = null) where T : ITask
        {
            TaskCompletedEventArgs completed = null;
            WaitFor(() =>
            {
                lock (completedTasks)
                {
                    // Skip(after) drops the earlier completions; the first later one of type T
                    // that passes the predicate is taken, even if it failed.
                    completed = completedTasks.Skip(after).FirstOrDefault(e => (e.Task is T) && ((match == null) || match((T)e.Task)));
                }
                return completed != null;
            });
            // A failed completion is not skipped in favour of a later success; the first match
            // must itself be a success.
            Assert.Equal(Result.Success, completed.Result);
            return (T)completed.Task;
        }

        /// <summary>
        /// Search on until the beacons are listed, then off, as the Search menu item does; returns
        /// them once their information is read.
        /// </summary>
        private List<Beacon> Search()
        {
            meltafenControl.Search = true;
            // The simulation offers three beacons, so the list is complete once it holds three;
            // search then goes off before the reads are awaited.
            WaitFor(() => meltafenControl.ActiveBeaconList.Count == 3);
            meltafenControl.Search = false;
            // Waits until every listed beacon reports both its software version and serial number
            // as valid, because the tests below use them.
            WaitFor(() => meltafenControl.ActiveBeaconList.All(beacon => beacon.Information.IsValid(BeaconInformation.DataSelectionSwVersion | BeaconInformation.DataSelectionSerialNumber)));
            return meltafenControl.ActiveBeaconList.ToList();
        }

        /// <summary>
        /// Brings the beacon's next cyclic read forward to now, as a mode indication does.
        /// </summary>
        private void ReadNow(Beacon beacon)
        {
            // The beacon's scheduled read task then starts without waiting for the rest of its
            // cycle.
            beacon.TaskReadInformation.StartTime = DateTime.UtcNow;
        }

        private Beacon ConfiguredPulse()
        {
            Beacon beacon = Search().First(b => b.Model == DeviceModel.Pulse);
            // Search only waits for the information; the configuration is read separately and is
            // still null when Search returns.
            WaitFor(() => beacon.Configuration != null);
            return beacon;
        }

        [Fact]
        public void StartFindsTheDongleWithTheUnknownLicence()
        {
            Dongle dongle = meltafenControl.ActiveDongle;
            Assert.Equal(Dongle.LicenceTypes.LicenceUnknown, dongle.Licence);
            Assert.Equal(10, dongle.DongleSerialNb.Length);
            Assert.NotNull(dongle.DongleSwVersion);
            Assert.Equal(10, dongle.Configuration.GoldenDeviceSerialNb.Length);
            // Every public Dongle property whose name starts with LicenceCheck is cast to bool and
            // must be false under the unknown licence.
            Assert.Empty(typeof(Dongle).GetProperties().Where(p => p.Name.StartsWith("LicenceCheck") && (bool)p.GetValue(dongle)));
        }

        [Fact]
        public void SearchListsTheBeacons()
        {
            List<Beacon> beacons = Search();
            Assert.Equal(2, beacons.Count(beacon => beacon.Model == DeviceModel.Pulse));
            Assert.Equal(1, beacons.Count(beacon => beacon.Model == DeviceModel.Element));
            // Three different serial numbers show that the three list entries are three separate
            // beacons.
            Assert.Equal(3, beacons.Select(beacon => beacon.Information.SerialNumber).Distinct().Count());
            Assert.All(beacons, beacon => Assert.InRange(beacon.Information.BatteryLevel, 1, 100));
        }

        /// <summary>
        /// With the list filtered to one model, search lists that model's beacons and the others'
        /// announcements leave the link working.
        /// </summary>
        [Fact]
        public void SearchWithAFilterListsOnlyThatModel()
        {
            // The filter is set before search starts, so the Pulse beacons' announcements arrive
            // while only Element beacons are listed.
            meltafenControl.ActiveBeaconList.Filter = DeviceModel.Element;
            meltafenControl.Search = true;
            WaitFor(() => meltafenControl.ActiveBeaconList.Count == 1);
            meltafenControl.Search = false;
            WaitFor(() => meltafenControl.ActiveBeaconList.Single().Information.IsValid(BeaconInformation.DataSelectionSerialNumber));
            Assert.Equal(DeviceModel.Element, meltafenControl.ActiveBeaconList.Single().Model);
        }

        [Fact]
        public void OwnerProgrammedIntoABeaconReadsBack()
        {
            Beacon beacon = ConfiguredPulse();
            BeaconConfig configuration = beacon.Configuration;
            // A value that changes from run to run, so the read-back cannot pass on an owner left
            // by an earlier test.
            string owner = "Owner " + Environment.TickCount % 100000;
            configuration.Owner = owner;
            configuration.Profile = BeaconConfig.Profiles.Advanced;
            int after = CompletedCount;
            // The flags limit the write to the owner and the profile; the rest of the
            // configuration object is not selected.
            meltafenControl.WriteBeaconConfiguration(beacon, configuration, BeaconConfig.DataSelectionOwner | BeaconConfig.DataSelectionProfile);
            Completed<TaskBeaconWriteConfiguration>(after);

            after = CompletedCount;
            // Clearing the configuration makes the assertions below read the object the new read
            // creates, not the one just written.
            beacon.Configuration = null;
            ReadNow(beacon);
            Completed<TaskBeaconReadConfiguration>(after);
            Assert.Equal(owner, beacon.Configuration.Owner);
            Assert.Equal(BeaconConfig.Profiles.Advanced, beacon.Configuration.Profile);

            // The settings screen opened again shows them.
            BeaconList selected = new BeaconList(false);
            selected.Add(beacon);
            using (ConfigForm form = new ConfigForm(meltafenControl, selected))
            {
                // The private radio button is reached through reflection; its Checked state shows
                // what the form loaded from the beacon.
                FieldInfo advanced = typeof(ConfigForm).GetField("radioButtonProfileAdvanced", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True(((RadioButton)advanced.GetValue(form)).Checked);
            }
        }

        [Fact]
        public void ClearedServiceLogReadsBackEmpty()
        {
            Beacon beacon = ConfiguredPulse();
            // The simulated Pulse starts with service log entries, so an empty log afterwards
            // shows the clear took effect.
            Assert.NotEmpty(beacon.Information.BeaconServiceLogList);
            int after = CompletedCount;
            meltafenControl.ClearBeaconInformation(beacon, BeaconInformation.DataSelectionServiceLogList);
            Completed<TaskBeaconClearInformation>(after);

            after = CompletedCount;
            // Invalidating the log makes the next information read include it; the predicate below
            // waits for a read whose selection covers the log, not for some other information
            // read.
            beacon.Information.Invalidate(BeaconInformation.DataSelectionServiceLogList);
            ReadNow(beacon);
            Completed<TaskBeaconReadInformation>(after, task => (task.DataSelection & BeaconInformation.DataSelectionServiceLogList) != 0);
            Assert.Equal(0, beacon.Information.BeaconServiceLogList.Count);
        }

        /// <summary>
        /// A firmware update as UpdateForm starts it, with a file in BeaconFirmware's format: the
        /// beacon then reports the version of the image it received, and the screen finishes the
        /// run even when the report cannot be written for want of its logo.
        /// </summary>
        [Fact]
        public void UpdateToANewVersionReadsBack()
        {
            Beacon beacon = Search().First(b => b.Model == DeviceModel.Element);
            // The image starts with the ASCII text 04301200, which the final assertion expects
            // back as version 4.30.1200, followed by 300 filler bytes counting 0 to 255 and
            // wrapping round to 0.
            byte[] code = Encoding.ASCII.GetBytes("04301200").Concat(Enumerable.Range(0, 300).Select(i => (byte)i)).ToArray();
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, BeaconFirmwareTests.FirmwareFile("0430", DeviceModel.Element, 1, code));
            BeaconFirmware firmware = new BeaconFirmware(path);
            // The file is deleted straight after construction, so everything after this uses what
            // the constructor read.
            File.Delete(path);
            // The unknown licence does not cover this firmware, which is why the form's status is
            // set directly below instead of going through its licence check.
            Assert.False(firmware.CheckLicence(meltafenControl.ActiveDongle.Licence));
            // Removing the logo makes the report fail, so the test checks that the form still
            // reaches Finished.
            File.Delete(Path.Combine(Setup.ApplicationDataFolderPath, "zennebex_logo_new.png"));

            BeaconList list = new BeaconList();
            list.Add(beacon);
            using (UpdateForm form = new UpdateForm(meltafenControl, list))
            {
                // Shown modeless so the test thread keeps control; WaitFor's DoEvents keeps the
                // form's messages and timers running.
                form.Show();
                // The state Update sets behind the licence check.
                FieldInfo status = typeof(UpdateForm).GetField("status", BindingFlags.NonPublic | BindingFlags.Instance);
                status.SetValue(form, Enum.Parse(status.FieldType, "Running"));
                int after = CompletedCount;
                meltafenControl.UpdateBeacon(beacon, firmware);
                Completed<TaskBeaconUpdate>(after);
                // The form's own status must reach Finished, beyond the task's completion.
                WaitFor(() => status.GetValue(form).ToString() == "Finished");
            }
            SwVersion version = beacon.Information.SwVersion;
            Assert.Equal(new[] { 4, 30, 1200 }, new[] { version.Major, version.Minor, version.Build });
        }

        [Fact]
        public void StartPictureDownloadCompletes()
        {
            Beacon beacon = Search().First(b => b.Model == DeviceModel.Pulse);
            // A 100 by 84 white image with one black rectangle, which BeaconPicture accepts as
            // valid.
            Bitmap image = new Bitmap(100, 84);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, 10, 10, 30, 20);
            }
            BeaconPicture picture = new BeaconPicture(image);
            Assert.Equal(BeaconPicture.Stati.Valid, picture.Status);

            int after = CompletedCount;
            meltafenControl.DownloadPicture(beacon, picture);
            Completed<TaskBeaconPictureDownload>(after);
            Assert.Equal(Beacon.LastActivities.PictureDownloadSuccess, beacon.LastActivity);
        }

        /// <summary>
        /// An auto-configuration read from a .bac file as AutoConfigForm reads it; the settings
        /// read back from the beacon are the file's.
        /// </summary>
        [Fact]
        public void AutoConfigurationSettingsReadBack()
        {
            // Last picks the second Pulse, the one the other tests' First does not use.
            Beacon beacon = Search().Last(b => b.Model == DeviceModel.Pulse);
            string path = Path.GetTempFileName();
            // The file names this beacon's serial number, so ReadFromBacFile yields exactly one
            // entry for it, as Single checks.
            File.WriteAllText(path, "<AutoConfiguration><Device>"
                + "<Identifier><SerialNumber>" + beacon.Information.SerialNumber + "</SerialNumber></Identifier>"
                + "<Configuration><Owner>Auto owner</Owner><Language>Fre</Language><Profile>Advanced</Profile><InventoryNumber>AUTO-7</InventoryNumber></Configuration>"
                + "</Device></AutoConfiguration>");
            List<BeaconAutoConfiguration> autoConfigurations;
            string failed;
            Assert.True(BeaconConfig.ReadFromBacFile(path, meltafenControl.ActiveDongle, out autoConfigurations, out failed));
            File.Delete(path);

            int after = CompletedCount;
            meltafenControl.BeaconAutoConfiguration(beacon, autoConfigurations.Single());
            Completed<TaskBeaconAutoConfiguration>(after);

            after = CompletedCount;
            beacon.Configuration = null;
            // The inventory number is held in the information, not the configuration, so it is
            // invalidated separately to be read again.
            beacon.Information.Invalidate(BeaconInformation.DataSelectionInventoryNumber);
            ReadNow(beacon);
            Completed<TaskBeaconReadConfiguration>(after);
            Assert.Equal("Auto owner", beacon.Configuration.Owner);
            Assert.Equal(BeaconConfig.Languages.Fre, beacon.Configuration.Language);
            Assert.Equal("AUTO-7", beacon.Information.InventoryNumber);
        }

        [Fact]
        public void LicenceWriteIsAcknowledgedAndTheLicenceStaysUnknown()
        {
            int after = CompletedCount;
            meltafenControl.WriteDongleInformation(Dongle.LicenceTypes.ServiceDongle);
            Completed<TaskDongleWriteInformation>(after);

            // Connecting again reads the dongle's information again.
            after = CompletedCount;
            // Opening again while connected starts a new dongle information read, whose task
            // carries the licence read back.
            Assert.True(meltafenControl.OpenCommunication());
            Assert.Equal(Dongle.LicenceTypes.LicenceUnknown, Completed<TaskDongleReadInformation>(after).Licence);
        }

        /// <summary>
        /// A function test as the main window's Function test items start it, on a new
        /// installation's limit sets, with the given device on the tester's adapter: Continue is
        /// clicked where the test screen asks for it and its messages are answered; both screens
        /// close once the test is over.
        /// </summary>
        private BeaconFunctionTestResult FunctionTest(FunctionTestForm.StartOptions option, string deviceOnAdapter)
        {
            // Without the predefines file, Program.Start sets up the limit sets afresh.
            File.Delete(Setup.PredefinesFilePath);
            Program.Start();
            // Names the simulated device placed on the tester's adapter; the serial number chosen
            // decides which result the simulation gives.
            Environment.SetEnvironmentVariable("DEVICE_STANDIN_ADAPTER", deviceOnAdapter);
            BindingFlags privateMember = BindingFlags.NonPublic | BindingFlags.Instance;
            // After this deadline the timer stops clicking Continue and closes the step screen,
            // then the test form, so a stuck test cannot block the run.
            DateTime deadline = DateTime.Now.AddMinutes(4);
            try
            {
                using (FunctionTestForm form = new FunctionTestForm(meltafenControl, option))
                using (System.Windows.Forms.Timer operatorTimer = new System.Windows.Forms.Timer())
                {
                    bool stepsShown = false;
                    operatorTimer.Interval = 100;
                    operatorTimer.Tick += (sender, e) =>
                    {
                        // Setting DialogResult closes each open message box as if OK were clicked.
                        foreach (Form message in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                        {
                            message.DialogResult = DialogResult.OK;
                        }
                        FunctionTestStepFormBNG steps = Application.OpenForms.OfType<FunctionTestStepFormBNG>().FirstOrDefault();
                        if ((steps != null) && (DateTime.Now < deadline))
                        {
                            stepsShown = true;
                            Button next = (Button)typeof(FunctionTestStepFormBNG).GetField("buttonContinue", privateMember).GetValue(steps);
                            // Continue is clicked only when the step screen offers it; on other
                            // ticks the test is still running.
                            if (next.Visible && next.Enabled)
                            {
                                next.PerformClick();
                            }
                        }
                        else if (steps != null)
                        {
                            steps.Close();
                        }
                        else if (stepsShown || (DateTime.Now > deadline))
                        {
                            form.Close();
                        }
                    };
                    operatorTimer.Start();
                    // ShowDialog runs a modal message loop on this thread, in which the timer's
                    // ticks run until the form is closed.
                    form.ShowDialog();
                    // The result is read from the form's private field after it has closed, when
                    // the test is over.
                    return (BeaconFunctionTestResult)typeof(FunctionTestForm).GetField("beaconFunctionTestResult", privateMember).GetValue(form);
                }
            }
            finally
            {
                // Cleared in finally so a failed function test does not leave the adapter device
                // set for later tests.
                Environment.SetEnvironmentVariable("DEVICE_STANDIN_ADAPTER", null);
            }
        }

        [Fact]
        public void GoodDevicePassesTheFunctionTest()
        {
            BeaconFunctionTestResult result = FunctionTest(FunctionTestForm.StartOptions.Normal, "P240315001");
            Assert.Equal(BeaconFunctionTestResult.TestResults.Passed, result.TestOverAllResult);
            Assert.True(File.Exists(result.FileFullName));
            // The finished test leaves nothing behind for the other kind's abort.
            meltafenControl.BeaconFunctionTestAbortMELTAFEN();
        }

        [Fact]
        public void FaultyDeviceFailsTheFunctionTestAtSelfTest()
        {
            // This adapter serial number makes the simulated device fail its self-test, and with
            // it the overall result.
            BeaconFunctionTestResult result = FunctionTest(FunctionTestForm.StartOptions.Normal, "P240315002");
            Assert.Equal(BeaconFunctionTestResult.TestResults.Failed, result.SelfTest);
            Assert.Equal(BeaconFunctionTestResult.TestResults.Failed, result.TestOverAllResult);
        }

        [Fact]
        public void TesterSelfTestPasses()
        {
            int after = CompletedCount;
            meltafenControl.StartTesterSelftest();
            Completed<TaskTesterSelftest>(after);
        }

        [Fact]
        public void RestartCompletes()
        {
            // Any listed beacon will do, so the first one found is restarted.
            Beacon beacon = Search().First();
            int after = CompletedCount;
            meltafenControl.ResetBeacon(beacon);
            Completed<TaskBeaconReset>(after);
        }
    }
}

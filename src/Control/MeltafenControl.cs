/*
 * Runs a beacon station over a dongle reached through HID or FTDI, plus an optional tester. Public
 * methods turn requests into scheduler tasks. The task-completed handler copies each task's
 * results into the Beacon, Dongle and Tester objects and sets or clears each beacon's required
 * user actions. Beacons join the active list through dongle add indications while Search is on, or
 * through AddBeaconManually; the list's add and remove events create and cancel each beacon's
 * periodic read and WLink activation tasks. Dongle start-up is a chain of tasks: read information,
 * then read configuration, then write a corrected configuration, and driver or protocol errors
 * come out as FatalErrorEvent.
 */
using System;
using System.Collections;
using TaldaLia.Device;
using TaldaLia.Protocol;
using TaldaLia.Scheduling;
using TaldaLia.Scheduling.Tasks;
using System.Threading;
using TaldaLia.FTDI;
using TaldaLia.HID;
using TaldaLia.Auxiliary;
using log4net;
using System.Reflection;

namespace TaldaLia.Control
{
    /// <summary>
    /// Creates its own scheduler, beacon list, dongle and tester in the constructor and exposes the
    /// last three through read-only properties; Dispose just calls CloseCommunication.
    /// </summary>
    public class MeltafenControl : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Passed to FatalErrorEvent: DongleReset comes from a TC_RESET with MAC 0, DongleRead from
        /// a failed dongle read task or an FTDI read error, and DongleWrite and DongleStatus from
        /// FTDI errors.
        /// </summary>
        public enum FatalErrors { DongleReset, DongleRead, DongleWrite, DongleStatus, TesterRead };
        public delegate void FatalErrorDelegate(FatalErrors fatalError);
        /// <summary>
        /// Raised by FatalError after the message is logged at Fatal level; with no subscribers the
        /// error is only logged.
        /// </summary>
        public event FatalErrorDelegate FatalErrorEvent;

        private readonly Scheduler scheduler;
        private readonly BeaconList activeBeaconList;
        private readonly Dongle activeDongle;
        private readonly Tester activeTester;
        /// <summary>
        /// Broadcast activation task with a null target, created by OpenCommunication and repeated
        /// every 30 s; a successful dongle MAC write restarts it by moving its StartTime to now.
        /// </summary>
        private TaskBeaconActivateWLink taskActivateWLinkBroadcast;
        /// <summary>
        /// Function tests that were started but have not completed. The start methods add to it,
        /// the completion handler removes from it and the abort methods iterate it, each under a
        /// lock on the list itself.
        /// </summary>
        private readonly ArrayList beaconFunctionTestTaskList;
        /// <summary>
        /// Backing field for Search; it also gates add indications from the dongle and the
        /// configuration reads after a successful information read.
        /// </summary>
        private bool search;

        /// <summary>
        /// Forwarded unchanged from the scheduler. TaskCompletedEvent fires only after the
        /// completion handler has updated the device objects, so subscribers see the new state.
        /// </summary>
        public event EventHandler<TaskStartedEventArgs> TaskStartedEvent;
        public event EventHandler<TaskProgressEventArgs> TaskProgressEvent;
        public event EventHandler<TaskCompletedEventArgs> TaskCompletedEvent;

        public BeaconList ActiveBeaconList { get { return activeBeaconList; } }
        public Dongle ActiveDongle { get { return activeDongle; } }
        public Tester ActiveTester { get { return activeTester; } }

        /// <summary>
        /// Setting the current value again does nothing. Turning it on cancels every non-virtual
        /// beacon's cyclic read and schedules a dongle device-list reset; turning it off gives each
        /// non-virtual beacon a fresh dynamic read task and rescales the intervals for the list
        /// size.
        /// </summary>
        public bool Search
        {
            get
            {
                return search;
            }
            set
            {
                if (search != value)
                {
                    search = value;

                    if (search == true)
                    {
                        log.InfoFormat("Serach On");

                        foreach (Beacon beacon in activeBeaconList)
                        {
                            if (!beacon.IsVirtual)
                            {
                                // The reference is cleared along with the removal, so
                                // UpdateCyclicBeaconTasks and OnRemoveHandler skip the beacon
                                // while searching.
                                scheduler.Remove(beacon.TaskReadInformation);
                                beacon.TaskReadInformation = null;
                            }
                        }

                        scheduler.Add(new TaskDongleResetDeviceList());
                    }
                    else
                    {
                        log.InfoFormat("Serach Off");

                        foreach (Beacon beacon in activeBeaconList)
                        {
                            if (!beacon.IsVirtual)
                            {
                                // The old read task, such as the search-selection read from
                                // OnAddHandler, is removed first so it does not keep running next
                                // to its replacement.
                                scheduler.Remove(beacon.TaskReadInformation);
                                beacon.TaskReadInformation = new TaskBeaconReadInformation(beacon,
                                    BeaconInformation.DataSelectionSetDynamic,
                                    0);
                                // A starting value only; UpdateCyclicBeaconTasks below sets the
                                // final interval for the whole list.
                                beacon.TaskReadInformation.IntervalSpan = new TimeSpan(0, 0, 30);
                                scheduler.Add(beacon.TaskReadInformation);
                            }
                        }

                        UpdateCyclicBeaconTasks();
                    }
                }
            }
        }

        /// <summary>
        /// Scheduler and list events are wired before any task can be scheduled. The protocol and
        /// FTDI handlers are attached to process-wide instances, so every MeltafenControl reacts to
        /// their events.
        /// </summary>
        public MeltafenControl()
        {
            this.beaconFunctionTestTaskList = new ArrayList();
            search = false;
            this.scheduler = new Scheduler();
            this.activeBeaconList = new BeaconList(true);
            this.activeDongle = new Dongle();
            this.activeTester = new Tester();

            this.scheduler.TaskStarted += new EventHandler<TaskStartedEventArgs>(OnTaskStartedHandler);
            this.scheduler.TaskProgress += new EventHandler<TaskProgressEventArgs>(OnTaskProgressHandler);
            this.scheduler.TaskCompleted += new EventHandler<TaskCompletedEventArgs>(OnTaskCompletedHandler);
            this.activeBeaconList.AddEvent += new BeaconList.AddDelegate(OnAddHandler);
            this.activeBeaconList.RemoveEvent += new BeaconList.RemoveDelegate(OnRemoveHandler);
            this.activeBeaconList.ModifyEvent += new BeaconList.ModifyDelegate(OnModifyHandler);

            DongleCommandProtocol.Instance().ReceiveDcCommandEvent += new DongleCommandProtocol.ReceiveDcCommandDelegate(OnReceiveDcCommandHandler);
            MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent += new MeltafenMonProtocol.ReceiveMeltafenMonCommandDelegate(OnReceiveMeltafenMonCommandHandler);
            FtdiDriver.Instance().FtdiErrorEvent += new FtdiDriver.FtdiErrorDelegate(OnFtdiErrorHandler);
        }

        // public methods
        public bool OpenCommunication()
        {
            // Makes up to 100 back-to-back attempts with no delay between them and returns true on
            // the first attempt that opens a dongle; the tester is optional and never decides the
            // result.
            try
            {
                for (int i = 0; i < 100; i++)
                {
                    // Each attempt in which the tester connects schedules a tester information
                    // read, whether or not the dongle connects in that attempt.
                    if (HidWrapper.Instance().ConnectTester())
                    {
                        activeTester.IsTesterConnected = HidWrapper.Instance().HidDriverInstanceTester.DeviceConnected;
                        scheduler.Add(new TaskTesterReadInformation());
                    }

                    // The || short-circuits, so FTDI is opened only when the HID dongle connect
                    // fails. IsUSBStickDongle records the HID wrapper's connection state at that
                    // moment.
                    if (HidWrapper.Instance().Connect() || FtdiDriver.Instance().OpenDongle())
                    {
                        activeDongle.IsUSBStickDongle = HidWrapper.Instance().DeviceConnected;
                        // Starts the dongle chain: its completion queues a configuration read,
                        // whose completion in turn queues a configuration write.
                        scheduler.Add(new TaskDongleReadInformation());

                        taskActivateWLinkBroadcast = new TaskBeaconActivateWLink(null);
                        taskActivateWLinkBroadcast.IntervalSpan = new TimeSpan(0, 0, 30);
                        scheduler.Add(taskActivateWLinkBroadcast);

                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception ends all remaining attempts; it is logged at Info level and the
                // method returns false.
                log.Info("OpenCommunication Failed", exception);
            }

            return false;
        }

        public void CloseCommunication()
        {
            // Pending tasks are cleared first so nothing more is sent. FTDI closes at once, while
            // the HID dongle and tester close 100 ms later on a one-shot thread-pool timer.
            scheduler.Clear();

            FtdiDriver.Instance().CloseDongle();
            // Declared before it is assigned so the callback can capture the variable and dispose
            // its own timer after closing the HID devices.
            Timer timer = null;

            timer = new Timer(delegate(object obj)
            {
                HidWrapper.Instance().Close();
                HidWrapper.Instance().HidDriverInstanceTester.Close();
                timer.Dispose();
            }, null, 100, Timeout.Infinite);
        }

        public void WriteDongleInformation(Dongle.LicenceTypes licence)
        {
            scheduler.Add(new TaskDongleWriteInformation(licence));
        }

        public void WriteDongleConfiguration(DongleConfig configuration, uint dataSelection)
        {
            scheduler.Add(new TaskDongleWriteConfiguration(configuration, dataSelection));
        }

        public void WriteBeaconConfiguration(Beacon beacon, BeaconConfig configuration, uint dataSelection)
        {
            // Setting LastActivity to Nothing before scheduling hides the previous result until
            // the completion handler records the new one; the other beacon operations below do the
            // same.
            beacon.LastActivity = Beacon.LastActivities.Nothing;
            scheduler.Add(new TaskBeaconWriteConfiguration(beacon, configuration, dataSelection));
        }

        public void BeaconAutoConfiguration(Beacon beacon, BeaconAutoConfiguration autoConfiguration)
        {
            beacon.LastActivity = Beacon.LastActivities.Nothing;
            scheduler.Add(new TaskBeaconAutoConfiguration(beacon, autoConfiguration));
        }

        public void ClearBeaconInformation(Beacon beacon, uint dataSelection)
        {
            beacon.LastActivity = Beacon.LastActivities.Nothing;
            scheduler.Add(new TaskBeaconClearInformation(beacon, dataSelection));
        }

        public void WriteBeaconInformation(Beacon beacon, BeaconInformation information, uint dataSelection)
        {
            beacon.LastActivity = Beacon.LastActivities.Nothing;
            scheduler.Add(new TaskBeaconWriteInformation(beacon, information, dataSelection));
        }

        public void StartTesterSelftest()
        {
            // The self test targets a new blank Beacon that is not in the active list; the
            // completion handler has no branch for this task, so its result only reaches
            // TaskCompletedEvent.
            scheduler.Add(new TaskTesterSelftest(new Beacon()));
        }

        public void BeaconFunctionTestStart(Beacon beacon, TaskBeaconFunctionTestMELTAFEN.Parts part, BeaconFunctionTestResult functionTestResult)
        {
            TaskBeaconFunctionTestMELTAFEN taskFunctionTest = new TaskBeaconFunctionTestMELTAFEN(beacon, part, functionTestResult);

            // The task is listed before it is scheduled, so a fast completion always finds it to
            // remove and an abort issued meanwhile still reaches it.
            lock (beaconFunctionTestTaskList)
            {
                beaconFunctionTestTaskList.Add(taskFunctionTest);
            }

            scheduler.Add(taskFunctionTest);
        }

        public void BeaconFunctionTestStart(Beacon beacon, TaskBeaconFunctionTestBNG.Parts part, BeaconFunctionTestResult functionTestResult)
        {
            TaskBeaconFunctionTestBNG taskFunctionTest = new TaskBeaconFunctionTestBNG(beacon, part, functionTestResult);

            lock (beaconFunctionTestTaskList)
            {
                beaconFunctionTestTaskList.Add(taskFunctionTest);
            }

            scheduler.Add(taskFunctionTest);
        }

        public void BeaconFunctionTestAbortMELTAFEN()
        {
            // Aborts every listed MELTAFEN test, while the type test skips BNG tests in the same
            // list. Entries stay listed until their completion arrives in the handler.
            lock (beaconFunctionTestTaskList)
            {
                foreach (object item in beaconFunctionTestTaskList)
                {
                    TaskBeaconFunctionTestMELTAFEN taskFunctionTest = item as TaskBeaconFunctionTestMELTAFEN;
                    if (taskFunctionTest != null)
                    {
                        taskFunctionTest.Abort();
                    }
                }
            }
        }
        public void BeaconFunctionTestAbortBNG()
        {
            // Counterpart of the MELTAFEN abort, touching only BNG tests.
            lock (beaconFunctionTestTaskList)
            {
                foreach (object item in beaconFunctionTestTaskList)
                {
                    TaskBeaconFunctionTestBNG taskFunctionTest = item as TaskBeaconFunctionTestBNG;
                    if (taskFunctionTest != null)
                    {
                        taskFunctionTest.Abort();
                    }
                }
            }
        }

        public void UpdateBeacon(Beacon beacon, BeaconFirmware firmware)
        {
            beacon.LastActivity = Beacon.LastActivities.Nothing;
            // The update task receives the dongle's WLink region from Setup and the downgrade
            // check of the dongle licence, both read at the moment of scheduling.
            scheduler.Add(new TaskBeaconUpdate(beacon, firmware, Setup.Configuration.WLinkRegionDongle, activeDongle.LicenceCheckFirmwareDowngrade));
        }

        public void DownloadPicture(Beacon beacon, BeaconPicture picture)
        {
            beacon.LastActivity = Beacon.LastActivities.Nothing;
            scheduler.Add(new TaskBeaconPictureDownload(beacon, picture));
        }

        public void ResetBeacon(Beacon beacon)
        {
            beacon.LastActivity = Beacon.LastActivities.Nothing;
            scheduler.Add(new TaskBeaconReset(beacon));
        }

        public void AddBeaconManually(Beacon beacon)
        {
            // The add-device task is queued before the list entry is made. OnAddHandler,
            // subscribed to the list's AddEvent, sets up search-mode tasks; with Search off, the
            // read task is then swapped for a dynamic one and all intervals are rescaled.
            scheduler.Add(new TaskBeaconAddDevice(beacon));
            activeBeaconList.Add(beacon);

            if (search == false)
            {
                scheduler.Remove(beacon.TaskReadInformation);
                beacon.TaskReadInformation = new TaskBeaconReadInformation(beacon,
                    BeaconInformation.DataSelectionSetDynamic,
                    0);
                beacon.TaskReadInformation.IntervalSpan = new TimeSpan(0, 0, 30);
                scheduler.Add(beacon.TaskReadInformation);

                UpdateCyclicBeaconTasks();
            }
        }

        // private methods
        private void FatalError(FatalErrors fatalError)
        {
            // Logs at Fatal level, then raises FatalErrorEvent if anyone subscribed.
            log.Fatal("FATAL ERROR (" + fatalError.ToString() + ")");

            if (FatalErrorEvent != null)
            {
                FatalErrorEvent(fatalError);
            }
        }

        void HandleBeaconReadResult(Beacon beacon, ITask task, Result result)
        {
            // RestartCommunication is set on a timeout and cleared on every other result, success
            // included.
            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.RestartCommunication, (result == Result.ErrorTimeout));
        }

        void HandleBeaconWriteResult(Beacon beacon, ITask task, Result result)
        {
            // Same timeout rule as reads. SwitchToSend is then cleared when the beacon reports
            // sending, set on an error response from a beacon that is not sending, and otherwise
            // left as it was.
            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.RestartCommunication, (result == Result.ErrorTimeout));

            if (beacon.Sending)
            {
                beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.SwitchToSend, false);
            }
            else if (result == Result.ErrorResponse)
            {
                beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.SwitchToSend, true);
            }
        }

        void UpdateCyclicBeaconTasks()
        {
            // Up to 10 beacons each read every 30 s; above that the interval is 3 s per beacon, so
            // the list as a whole averages one read every 3 s. For example, 20 beacons give 60 s
            // each. The two rules meet at 10 beacons, because 3 × 10 = 30 s.
            TimeSpan baseInterval;

            if (activeBeaconList.Count <= 10)
            {
                baseInterval = new TimeSpan(0, 0, 30);
            }
            else
            {
                baseInterval = TimeSpan.FromSeconds(3 * activeBeaconList.Count);
            }

            foreach (Beacon beacon in activeBeaconList)
            {
                // Beacons without a read task are skipped, but they still count toward the list
                // size used above.
                if (beacon.TaskReadInformation != null)
                {
                    beacon.TaskReadInformation.IntervalSpan = baseInterval;
                }
            }
        }

        // private event handlers
        private void OnAddHandler(Beacon addedBeacon)
        {
            // Virtual beacons get no tasks. A real beacon gets a WLink activation repeated every 6
            // minutes and a read with the search data selection; no interval is set on that read
            // here.
            if (!addedBeacon.IsVirtual)
            {
                addedBeacon.TaskActivateWLink = new TaskBeaconActivateWLink(addedBeacon);
                addedBeacon.TaskActivateWLink.IntervalSpan = new TimeSpan(0, 6, 0);
                scheduler.Add(addedBeacon.TaskActivateWLink);

                addedBeacon.TaskReadInformation = new TaskBeaconReadInformation(addedBeacon,
                    BeaconInformation.DataSelectionSetSearch, 0xfffffff5);
                scheduler.Add(addedBeacon.TaskReadInformation);
            }
        }

        private void OnRemoveHandler(Beacon removedBeacon)
        {
            // Both per-beacon tasks are cancelled and their references cleared, then the intervals
            // are rescaled for the smaller list.
            if (removedBeacon.TaskReadInformation != null)
            {
                scheduler.Remove(removedBeacon.TaskReadInformation);
                removedBeacon.TaskReadInformation = null;
            }

            if (removedBeacon.TaskActivateWLink != null)
            {
                scheduler.Remove(removedBeacon.TaskActivateWLink);
                removedBeacon.TaskActivateWLink = null;
            }

            UpdateCyclicBeaconTasks();
        }

        private void OnModifyHandler(Beacon modifiedBeacon)
        {
        }

        private void OnTaskStartedHandler(object source, TaskStartedEventArgs e)
        {
            if (TaskStartedEvent != null)
            {
                TaskStartedEvent(source, e);
            }
        }

        private void OnTaskProgressHandler(object source, TaskProgressEventArgs e)
        {
            if (TaskProgressEvent != null)
            {
                TaskProgressEvent(source, e);
            }
        }

        private void OnTaskCompletedHandler(object source, TaskCompletedEventArgs e)
        {
            // Dispatches on the exact runtime type, so a subclass of any of these task types
            // matches no branch. Beacon branches look the target up by MAC and do nothing when it
            // is no longer in the active list. Every task, whatever its type, is forwarded to
            // TaskCompletedEvent at the end.
            if (e.Task.GetType() == typeof(TaskBeaconReadInformation))
            {
                TaskBeaconReadInformation task = (TaskBeaconReadInformation)e.Task;
                Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                if (beacon != null)
                {
                    HandleBeaconReadResult(beacon, e.Task, e.Result);

                    if (e.Result == Result.Success)
                    {
                        // If mode was read and the beacon is in Shutdown, Unknown or Startup, its
                        // cached configuration is dropped; the readback check further down fetches
                        // it again once the mode is operational.
                        if ((task.DataSelection & BeaconInformation.DataSelectionMode) != 0)
                        {
                            if ((task.Information.Mode == BeaconInformation.Modes.Shutdown) ||
                                (task.Information.Mode == BeaconInformation.Modes.Unknown) ||
                                (task.Information.Mode == BeaconInformation.Modes.Startup))
                            {
                                beacon.Configuration = null;
                            }
                        }

                        // Only the fields named in the task's DataSelection are merged into the
                        // stored information.
                        beacon.Information.Update(task.Information, task.DataSelection);
                        beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                        
                        // CalibrateCompass is set for an invalid calibration state and cleared for
                        // any other state, but only when the compass state was part of this read.
                        if ((task.DataSelection & BeaconInformation.DataSelectionCompassState) != 0)
                        {
                            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.CalibrateCompass,
                                (task.Information.CompassState == BeaconInformation.CompassStates.CalibrationStateInvalid));
                        }

                        if ((task.DataSelection & BeaconInformation.DataSelectionSelftest) != 0)
                        {
                            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.ReplaceBatteries,
                                task.Information.SelfTestResult.IsBatteryEmpty());
                        }

                        // Rechecked after every good read so the flag follows the freshly merged
                        // version and serial number.
                        CheckUserActionUpdateFirmware(beacon);

                        // Runs only under a licence that shows production warnings. val starts
                        // false and only the firmware and bootloader checks can set it; the
                        // golden-device rule can then clear it. Under other licences the warning
                        // is always cleared.
                        if (activeDongle.LicenceCheckShowProductionWarning)
                        {
                            bool val = false;

                            // The version checks need the software version and both raw selection
                            // bits 0x00020000 and 0x00040000 to be valid; otherwise val stays
                            // false.
                            if (beacon.Information.IsValid(BeaconInformation.DataSelectionSwVersion) &&
                                beacon.Information.IsValid(0x00020000u) &&
                                beacon.Information.IsValid(0x00040000u))
                            {
                                if (beacon.Model == DeviceModel.Pulse)
                                {
                                    // For Pulse this means any firmware up to 3.20 except exactly
                                    // 3.20 build 820. For example, 3.20.819 and 2.5 warn, while
                                    // 3.20.820 and 3.21.0 do not. The build is only compared for
                                    // equality, so 3.20.900 also warns.
                                    if ((beacon.Information.SwVersion.Major <= 3) &&
                                        ((beacon.Information.SwVersion.Major != 3) || (beacon.Information.SwVersion.Minor <= 20)) &&
                                        ((beacon.Information.SwVersion.Major != 3) || (beacon.Information.SwVersion.Minor != 20) || (beacon.Information.SwVersion.Build != 820)))
                                    {
                                        val = true;
                                    }
                                }
                                else if (beacon.Model == DeviceModel.Element)
                                {
                                    // Same shape as the Pulse check, with 1.0 build 805 as the
                                    // only exempt version: 0.9 and 1.0.804 warn, 1.0.805 and 1.1.0
                                    // do not, and 1.0.900 also warns.
                                    if ((beacon.Information.SwVersion.Major <= 1) &&
                                        ((beacon.Information.SwVersion.Major != 1) || (beacon.Information.SwVersion.Minor <= 0)) &&
                                        ((beacon.Information.SwVersion.Major != 1) || (beacon.Information.SwVersion.Minor != 0) || (beacon.Information.SwVersion.Build != 805)))
                                    {
                                        val = true;
                                    }
                                }

                                // These checks can only set val, so they never clear a warning
                                // raised by the firmware check. Controller chips not listed here
                                // add no bootloader warning.
                                switch (beacon.Information.ControllerChip)
                                {
                                    case ControllerChip.Unkown:
                                    case ControllerChip.Nrf2510:
                                        // Accepted are major 2, 3.4 and above, and any major above
                                        // 3. For example, 1.9 and 3.3 warn, while 2.0, 3.4 and 4.0
                                        // pass.
                                        if ((beacon.Information.BootloaderVersion.Major == 2) ||
                                            ((beacon.Information.BootloaderVersion.Major == 3) && (beacon.Information.BootloaderVersion.Minor >= 4)) ||
                                            (beacon.Information.BootloaderVersion.Major > 3))
                                        {
                                            // bootloader 2.xx or >= 3.4xx is ok
                                        }
                                        else
                                        {
                                            val = true;
                                        }
                                        break;
                                    case ControllerChip.Nrf2550:
                                    case ControllerChip.Nrf2555:
                                        // Warns when the bootloader is below 3.4 and its major is
                                        // at most 3, e.g. 2.9 or 3.3; 3.4 and any 4.x pass. Unlike
                                        // the branch above, major 2 warns here.
                                        if ((beacon.Information.BootloaderVersion.Major != 3) ||
                                            (beacon.Information.BootloaderVersion.Minor < 4))
                                        {
                                            if (beacon.Information.BootloaderVersion.Major <= 3)
                                            {
                                                val = true;
                                            }
                                        }
                                        break;
                                }
                            }

                            // The dongle's golden device never shows the warning, but only once
                            // its serial number has been read.
                            if (beacon.Information.IsValid(BeaconInformation.DataSelectionSerialNumber) &&
                                (ActiveDongle.Configuration.GoldenDeviceSerialNb == beacon.Information.SerialNumber))
                            {
                                val = false;
                            }

                            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.ProductionWarning, val);
                        }
                        else
                        {
                            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.ProductionWarning, false);
                        }

                        // Once CheckActivateWlinkBroadcast returns true for a freshly read
                        // software version, the beacon's 6-minute WLink task is cancelled and
                        // cleared.
                        if (((task.DataSelection & BeaconInformation.DataSelectionSwVersion) != 0) &&
                            (beacon.TaskActivateWLink != null) &&
                            (Beacon.CheckActivateWlinkBroadcast(beacon.Model, beacon.Information.SwVersion)))
                        {
                            scheduler.Remove(beacon.TaskActivateWLink);
                            beacon.TaskActivateWLink = null;
                        }

                        // A configuration read is queued only outside search, for beacons that
                        // have a configuration, firmware that is not outdated, an operational mode
                        // and nothing cached. Each good read that meets all of these queues
                        // another until a configuration arrives.
                        if (!search &&
                            beacon.HasConfiguration &&
                            !Beacon.CheckOutdated(beacon.Model, beacon.Information.SwVersion) &&
                            (beacon.Information.Mode != BeaconInformation.Modes.Unknown) &&
                            (beacon.Information.Mode != BeaconInformation.Modes.Startup) &&
                            (beacon.Information.Mode != BeaconInformation.Modes.Shutdown) &&
                            (beacon.Configuration == null))

                        {
                            TaskBeaconReadConfiguration taskReadConfiguration = new TaskBeaconReadConfiguration(beacon);
                            scheduler.Add(taskReadConfiguration);
                        }

                        // Unknown becomes Nothing after the first good read; other values, such as
                        // a recent write result, are kept.
                        if (beacon.LastActivity == Beacon.LastActivities.Unknown)
                        {
                            beacon.LastActivity = Beacon.LastActivities.Nothing;
                        }
                    }
                    else
                    {
                        // A failed read sets mode Unknown and drops the configuration, so the next
                        // good read that shows an operational mode triggers a configuration read
                        // again.
                        beacon.LastActivity = Beacon.LastActivities.ReadInformationError;
                        beacon.Information.Mode = BeaconInformation.Modes.Unknown;
                        beacon.Configuration = null;
                    }
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconWriteInformation))
            {
                TaskBeaconWriteInformation task = (TaskBeaconWriteInformation)e.Task;
                Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                if (beacon != null)
                {
                    HandleBeaconWriteResult(beacon, e.Task, e.Result);

                    // Switching to the configured state asks for a settings restart and drops the
                    // cached configuration, whatever the write result.
                    if ((task.DataSelection & BeaconInformation.DataSelectionSwitchToConfigured) != 0)
                    {
                        beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.RestartSettings, true);
                        beacon.Configuration = null;
                    }

                    if (e.Result == Result.Success)
                    {
                        beacon.Information.Update(task.Information, task.DataSelection);
                        beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                        beacon.LastActivity = Beacon.LastActivities.WriteInformationSuccess;
                    }
                    else
                    {
                        // On failure only the fields in the write's selection are invalidated; all
                        // other fields keep their values.
                        beacon.Information.Invalidate(task.DataSelection);
                        beacon.LastActivity = Beacon.LastActivities.WriteInformationFailed;
                    }
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconReadConfiguration))
            {
                TaskBeaconReadConfiguration task = (TaskBeaconReadConfiguration)e.Task;
                Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                if (beacon != null)
                {
                    HandleBeaconReadResult(beacon, e.Task, e.Result);

                    if (e.Result == Result.Success)
                    {
                        beacon.Configuration = task.Configuration;
                        beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                        
                        if (beacon.LastActivity == Beacon.LastActivities.ReadConfigurationFailed)
                        {
                            beacon.LastActivity = Beacon.LastActivities.Nothing;
                        }

                        // ConfigureLanguage is set while the language is still Default and cleared
                        // otherwise.
                        beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.ConfigureLanguage,
                            (task.Configuration.Language == BeaconConfig.Languages.Default));
                    }
                    else
                    {
                        beacon.LastActivity = Beacon.LastActivities.ReadConfigurationFailed;
                    }
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconWriteConfiguration))
            {
                TaskBeaconWriteConfiguration task = (TaskBeaconWriteConfiguration)e.Task;
                Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                if (beacon != null)
                {
                    HandleBeaconWriteResult(beacon, e.Task, e.Result);

                    if (e.Result == Result.Success)
                    {
                        beacon.Configuration = task.Configuration;
                        beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                        beacon.LastActivity = Beacon.LastActivities.WriteConfigurationSuccess;

                        // A settings restart is requested only when the selection includes the
                        // normal-mode or sent-mode bits, taken here from DongleConfig.
                        if ((task.DataSelection & (DongleConfig.DataSelectionNormalMode | DongleConfig.DataSelectionSentMode)) != 0)
                        {
                            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.RestartSettings, true);
                        }
                    }
                    else
                    {
                        // On failure the cache is dropped and a fresh read is queued, so the
                        // configuration shown next comes from the beacon again.
                        beacon.Configuration = null;
                        beacon.LastActivity = Beacon.LastActivities.WriteConfigurationFailed;

                        TaskBeaconReadConfiguration taskReadConfiguration = new TaskBeaconReadConfiguration(beacon);
                        scheduler.Add(taskReadConfiguration);
                    }
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconAutoConfiguration))
            {
                TaskBeaconAutoConfiguration task = (TaskBeaconAutoConfiguration)e.Task;
                Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                if (beacon != null)
                {
                    HandleBeaconWriteResult(beacon, e.Task, e.Result);

                    if (e.Result == Result.Success)
                    {
                        // Applies both halves of the auto-configuration, with the information
                        // limited to its ValidatedData bits, and a success always asks for a
                        // settings restart.
                        beacon.Configuration = task.AutoConfiguration.Configuration;
                        beacon.Information.Update(task.AutoConfiguration.Information, task.AutoConfiguration.Information.ValidatedData);
                        beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                        beacon.LastActivity = Beacon.LastActivities.WriteConfigurationSuccess;
                        beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.RestartSettings, true);
                    }
                    else
                    {
                        beacon.Configuration = null;
                        beacon.LastActivity = Beacon.LastActivities.WriteConfigurationFailed;

                        TaskBeaconReadConfiguration taskReadConfiguration = new TaskBeaconReadConfiguration(beacon);
                        scheduler.Add(taskReadConfiguration);
                    }
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconUpdate))
            {
                TaskBeaconUpdate task = (TaskBeaconUpdate)e.Task;
                Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                if (beacon != null)
                {
                    HandleBeaconWriteResult(beacon, e.Task, e.Result);

                    if (e.Result == Result.Success)
                    {
                        // After Reset, the information returned with the update, if any, is
                        // applied and the firmware flag is rechecked against the new version.
                        beacon.Reset();
                        beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                        beacon.LastActivity = Beacon.LastActivities.UpdateSuccess;

                        if (task.Information != null)
                        {
                            beacon.Information.Update(task.Information, task.DataSelection);
                            beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                            CheckUserActionUpdateFirmware(beacon);
                        }
                    }
                    else
                    {
                        beacon.LastActivity = Beacon.LastActivities.UpdateFailed;

                        // Besides marking the update failed, a battery error also raises
                        // ReplaceBatteries; it is not cleared here on other results.
                        if (e.Result == Result.ErrorBattery)
                        {
                            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.ReplaceBatteries, true);
                        }
                    }

                    // RestartUpdate is cleared on success and on ErrorNotAllowed, and set for any
                    // other failure.
                    beacon.RequiredUserActionUpdate(
                        Beacon.RequiredUserActions.RestartUpdate,
                        (e.Result != Result.Success) && (e.Result != Result.ErrorNotAllowed));
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconPictureDownload))
            {
                TaskBeaconPictureDownload task = (TaskBeaconPictureDownload)e.Task;
                Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                if (beacon != null)
                {
                    HandleBeaconWriteResult(beacon, e.Task, e.Result);

                    if (e.Result == Result.Success)
                    {
                        beacon.LastBeaconInfoUpdateTime = DateTime.Now;

                        // A null picture selects the reset activity values and a non-null one the
                        // download values, for success and failure alike.
                        if (task.Picture == null)
                        {
                            beacon.LastActivity = Beacon.LastActivities.PictureResetSuccess;
                        }
                        else
                        {
                            beacon.LastActivity = Beacon.LastActivities.PictureDownloadSuccess;
                        }
                    }
                    else
                    {
                        if (task.Picture == null)
                        {
                            beacon.LastActivity = Beacon.LastActivities.PictureResetFailed;
                        }
                        else
                        {
                            beacon.LastActivity = Beacon.LastActivities.PictureDownloadFailed;
                        }
                    }
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconActivateWLink))
            {
                TaskBeaconActivateWLink task = (TaskBeaconActivateWLink)e.Task;

                // The broadcast task has a null target and needs no bookkeeping; a per-beacon
                // success only refreshes the update time.
                if (task.Target != null)
                {
                    Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);

                    if (beacon != null)
                    {
                        if (e.Result == Result.Success)
                        {
                            beacon.LastBeaconInfoUpdateTime = DateTime.Now;
                        }
                    }
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconFunctionTestMELTAFEN))
            {
                TaskBeaconFunctionTestMELTAFEN task = (TaskBeaconFunctionTestMELTAFEN)e.Task;

                if (e.Result == Result.Success)
                {
                    // Only the UpdateNextService part carries a value back, namely the next
                    // service date held in the shared result object.
                    if (task.Part == TaskBeaconFunctionTestMELTAFEN.Parts.UpdateNextService)
                    {
                        Beacon beacon = ActiveBeaconList.Search(task.Target.MacAddr);
                        if (beacon != null)
                        {
                            beacon.Information.NextServiceDate = task.FunctionTestResult.NextServiceDateTime;
                        }
                    }
                }

                // Every finished test leaves the list whatever its result, so later aborts no
                // longer reach it.
                lock (beaconFunctionTestTaskList)
                {
                    beaconFunctionTestTaskList.Remove(task);
                }
            }
            else if (e.Task.GetType() == typeof(TaskBeaconFunctionTestBNG))
            {
                // BNG tests carry nothing back and are only removed from the list.
                lock (beaconFunctionTestTaskList)
                {
                    beaconFunctionTestTaskList.Remove(e.Task);
                }
            }
            else if (e.Task.GetType() == typeof(TaskDongleReadInformation))
            {
                TaskDongleReadInformation task = (TaskDongleReadInformation)e.Task;

                if (e.Result == Result.Success)
                {
                    // Copies the dongle's identity and licence from the task; the tester rule
                    // below may then replace the licence.
                    activeDongle.Type = task.Type;
                    activeDongle.DongleSerialNb = task.DongleSerialNb;
                    activeDongle.DongleSwVersion = task.DongleSwVersion;
                    activeDongle.DongleServiceDate = task.DongleServiceDate;
                    activeDongle.Licence = task.Licence;

                    // With a tester connected, each dongle licence becomes its test-system
                    // counterpart. For example, DealerDongle becomes DealerTestSystem; licences
                    // not listed are kept as they are.
                    if (activeTester.IsTesterConnected)
                    {
                        switch (activeDongle.Licence)
                        {
                            case Dongle.LicenceTypes.DevelopmentDongle:
                                activeDongle.Licence = Dongle.LicenceTypes.DevelopmentTestSystem;
                                break;
                            case Dongle.LicenceTypes.OrganizationDongle:
                                activeDongle.Licence = Dongle.LicenceTypes.OrganizationTestSystem;
                                break;
                            case Dongle.LicenceTypes.OrganizationPlusDongle:
                                activeDongle.Licence = Dongle.LicenceTypes.OrganizationPlusTestSystem;
                                break;
                            case Dongle.LicenceTypes.DealerDongle:
                                activeDongle.Licence = Dongle.LicenceTypes.DealerTestSystem;
                                break;
                            case Dongle.LicenceTypes.ProductionDongle:
                                activeDongle.Licence = Dongle.LicenceTypes.ProductionTestSystem;
                                break;
                            case Dongle.LicenceTypes.ServiceDongle:
                                activeDongle.Licence = Dongle.LicenceTypes.ServiceTestSystem;
                                break;
                        }
                    }

                    // A US dongle switches the setup's WLink region to US before the configuration
                    // read below compares against that region.
                    if (activeDongle.Type == DeviceType.Usa)
                    {
                        Setup.Configuration.WLinkRegionDongle = DongleConfig.WlinkMacs.RegionUs;
                    }

                    // The configuration is read only when none is cached yet, so later information
                    // reads do not restart the chain.
                    if (activeDongle.Configuration == null)
                    {
                        TaskDongleReadConfiguration taskReadConfiguration = new TaskDongleReadConfiguration();
                        scheduler.Add(taskReadConfiguration);
                    }
                }
                else
                {
                    // A failed information read is fatal, and no configuration read follows.
                    FatalError(FatalErrors.DongleRead);
                }
            }
            else if (e.Task.GetType() == typeof(TaskDongleReadConfiguration))
            {
                TaskDongleReadConfiguration task = (TaskDongleReadConfiguration)e.Task;

                if (e.Result == Result.Success)
                {
                    // Checks the read configuration against the required values: the setup's
                    // region MAC, the EU normal channel on the EU region only, high power and
                    // normal mode. It corrects the cached copy and collects one selection bit per
                    // changed field. For example, a dongle that is correct except for low power
                    // yields only DataSelectionWLinkPower.
                    uint dataSelection = 0;

                    activeDongle.Configuration = task.Configuration;
                    DongleConfig.WlinkMacs regionDongle = Setup.Configuration.WLinkRegionDongle;
                    DongleConfig.WlinkChannels channel = DongleConfig.WlinkChannels.RegionEuNormal;
                    DongleConfig.WlinkPowers power = DongleConfig.WlinkPowers.High;
                    DongleConfig.Modes mode = DongleConfig.Modes.Normal;

                    if (activeDongle.Configuration.WlinkMac != regionDongle)
                    {
                        activeDongle.Configuration.WlinkMac = regionDongle;
                        dataSelection |= DongleConfig.DataSelectionWLinkMac;
                    }

                    if ((regionDongle == DongleConfig.WlinkMacs.RegionEu) && (activeDongle.Configuration.WlinkChannel != channel))
                    {
                        activeDongle.Configuration.WlinkChannel = channel;
                        dataSelection |= DongleConfig.DataSelectionWLinkChannel;
                    }

                    if (activeDongle.Configuration.WlinkPower != power)
                    {
                        activeDongle.Configuration.WlinkPower = power;
                        dataSelection |= DongleConfig.DataSelectionWLinkPower;
                    }

                    if (activeDongle.Configuration.Mode != mode)
                    {
                        activeDongle.Configuration.Mode = mode;
                        dataSelection |= DongleConfig.DataSelectionMode;
                    }

                    // The write is queued even when nothing differed, with a selection of 0; its
                    // completion lands in the branch below.
                    WriteDongleConfiguration(activeDongle.Configuration, dataSelection);
                }
                else
                {
                    // A failed configuration read reports the same fatal error as a failed
                    // information read.
                    FatalError(FatalErrors.DongleRead);
                }
            }
            else if (e.Task.GetType() == typeof(TaskDongleWriteConfiguration))
            {
                TaskDongleWriteConfiguration task = (TaskDongleWriteConfiguration)e.Task;

                // After a successful region MAC change, the beacon list is cleared and the
                // broadcast activation's next start moves to now. The broadcast task was created
                // by OpenCommunication before the dongle chain began.
                if ((e.Result == Result.Success) && ((task.DataSelection & DongleConfig.DataSelectionWLinkMac) != 0))
                {
                    activeBeaconList.Clear();
                    taskActivateWLinkBroadcast.StartTime = DateTime.UtcNow;
                }
            }
            else if (e.Task.GetType() == typeof(TaskTesterReadInformation))
            {
                TaskTesterReadInformation task = (TaskTesterReadInformation)e.Task;

                // Serial number and software version are copied only on success; on failure the
                // tester keeps its earlier values.
                if (e.Result == Result.Success)
                {
                    activeTester.TesterSerialNb = task.TesterSerialNb;
                    activeTester.TesterSwVersion = task.TesterSwVersion;
                }
            }

            // Runs after every branch, so subscribers also receive task types that have no branch
            // above.
            if (TaskCompletedEvent != null)
            {
                TaskCompletedEvent(source, e);
            }
        }

        private void CheckUserActionUpdateFirmware(Beacon beacon)
        {
            // Leaves the flag alone until the version is known. Otherwise it asks for an update
            // when CheckOutdated says so, except for the dongle's golden device; a beacon whose
            // serial number is not yet valid counts as not golden.
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionSwVersion))
            {
                beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.UpdateFirmware,
                        (!beacon.Information.IsValid(BeaconInformation.DataSelectionSerialNumber) || (ActiveDongle.Configuration.GoldenDeviceSerialNb != beacon.Information.SerialNumber)) &&
                        (Beacon.CheckOutdated(beacon.Model, beacon.Information.SwVersion)));

            }
        }

        private void OnReceiveDcCommandHandler(uint timeStamp, DongleCommandProtocol.DC_COMMAND command, byte[] parameter, byte parameterLength)
        {
            // Only add and mode indications change state; the remaining listed commands and any
            // other command are ignored.
            switch (command)
            {
                case DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_ADD_IND:
                    if (search)
                    {
                        // The MAC is read from the first four parameter bytes in machine byte
                        // order. Add indications are ignored unless Search is on, and unknown
                        // models, models the list's filter excludes and MACs already in the list
                        // are skipped.
                        Beacon addedBeacon = new Beacon(BitConverter.ToUInt32(parameter, 0));

                        if ((addedBeacon.Model != DeviceModel.Unknown) && activeBeaconList.Search(addedBeacon.MacAddr) == null &&
                            ((activeBeaconList.Filter == DeviceModel.Unknown) || (addedBeacon.Model == activeBeaconList.Filter)))
                        {
                            activeBeaconList.Add(addedBeacon);
                        }
                    }
                    break;

                case DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_MODE_IND:
                    // The MAC comes from bytes 0–3 in little-endian order and the new mode from
                    // byte 4; indications for MACs not in the list are dropped.
                    uint macAddr = ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0);
                    Beacon beacon = activeBeaconList.Search(macAddr);

                    if (beacon != null)
                    {
                        BeaconInformation.Modes mode = (BeaconInformation.Modes)parameter[4];

                        // Both transition checks compare the stored mode with the new one, so they
                        // must stay ahead of the assignment below. On entering Startup, WLink
                        // activation and the information read move to now; a beacon whose WLink
                        // task was cancelled gets a new one-off task that is neither stored nor
                        // given an interval.
                        if ((beacon.Information.Mode != BeaconInformation.Modes.Startup) && (mode == BeaconInformation.Modes.Startup))
                        {
                            // Startup reset information and configuration
                            beacon.Reset();

                            if (beacon.TaskActivateWLink != null)
                            {
                                beacon.TaskActivateWLink.StartTime = (DateTime.Now).ToUniversalTime();
                            }
                            else
                            {
                                scheduler.Add(new TaskBeaconActivateWLink(beacon));
                            }

                            if (beacon.TaskReadInformation != null)
                            {
                                beacon.TaskReadInformation.StartTime = (DateTime.Now).ToUniversalTime();
                            }
                        }

                        // Leaving Startup also moves the read to now, so the new mode's data is
                        // fetched without waiting a full interval.
                        if ((beacon.Information.Mode == BeaconInformation.Modes.Startup) && (mode != BeaconInformation.Modes.Startup) && (beacon.TaskReadInformation != null))
                        {
                            beacon.TaskReadInformation.StartTime = (DateTime.Now).ToUniversalTime();
                        }

                        beacon.Information.Mode = mode;
                        log.InfoFormat("<-  {0} Mode Indication: {1}", beacon, mode);

                        // A beacon that reports sending no longer needs the SwitchToSend prompt,
                        // so any mode indication clears it.
                        if (beacon.Sending)
                        {
                            beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.SwitchToSend, false);
                        }
                    }
                    break;

                case DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_REMOVE_IND:
                    break;

                case DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_MODE_CONFIG:
                    break;

                case DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_MODE_REQ:
                    break;
            }
        }

        private void OnReceiveMeltafenMonCommandHandler(uint timeStamp, uint macAddr, MeltafenMonProtocol.NBVMON_COMMAND command, byte[] parameter, byte parameterLength)
        {
            // Only a reset command with MAC 0 has an effect, raising DongleReset; every other
            // monitor command is ignored.
            if ((macAddr == 0) && (command == MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET))
            {
                FatalError(FatalErrors.DongleReset);
            }
        }

        private void OnFtdiErrorHandler(FtdiDriver.Errors error)
        {
            // FTDI read, write and status errors map one-to-one onto fatal errors; any other error
            // value is ignored.
            switch (error)
            {
                case FtdiDriver.Errors.ReadError:
                    FatalError(FatalErrors.DongleRead);
                    break;
                case FtdiDriver.Errors.WriteError:
                    FatalError(FatalErrors.DongleWrite);
                    break;
                case FtdiDriver.Errors.StatusError:
                    FatalError(FatalErrors.DongleStatus);
                    break;
            }
        }

        public void Dispose()
        {
            // Closes the drivers through CloseCommunication, including the delayed HID close.
            CloseCommunication();
        }
    }
}

/*
 * Writes chosen parts of a DongleConfig to the dongle. Four flags in dataSelection select the
 * mode, W-Link power, W-Link MAC and W-Link channel, each sent as its own command in that order.
 * The first failure is returned, and the remaining parts are not sent.
 */
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleWriteConfiguration : TaskDongle
    {

        private DongleConfig configuration;

        private uint dataSelection;

        public DongleConfig Configuration
        {
            get { return configuration; }
        }

        public uint DataSelection
        {
            get { return dataSelection; }
        }

        public TaskDongleWriteConfiguration(DongleConfig configuration, uint dataSelection)
        {
            this.configuration = configuration;
            this.dataSelection = dataSelection;
            Priority = TaskPriorities.Highest;
        }

        /// <summary>
        /// A mask of 0 sends nothing and still returns Success. Bits other than these four flags
        /// have no effect here.
        /// </summary>
        protected override Result ExecuteTask()
        {
            Result result;
            
            if ((dataSelection & DongleConfig.DataSelectionMode) != 0)
            {
                CommandDCMode command1 = new CommandDCMode(configuration.Mode);
                result = ExecuteCommand(command1);
                if (result != Result.Success) return result;
            }

            if ((dataSelection & DongleConfig.DataSelectionWLinkPower) != 0)
            {
                CommandDCWlinkPower command2 = new CommandDCWlinkPower(configuration.WlinkPower);
                result = ExecuteCommand(command2);
                if (result != Result.Success) return result;
            }

            if ((dataSelection & DongleConfig.DataSelectionWLinkMac) != 0)
            {
                CommandDCWlinkMac command3 = new CommandDCWlinkMac(configuration.WlinkMac);
                result = ExecuteCommand(command3);
                if (result != Result.Success) return result;
            }

            if ((dataSelection & DongleConfig.DataSelectionWLinkChannel) != 0)
            {
                CommandDCWlinkChannel command4 = new CommandDCWlinkChannel(configuration.WlinkChannel);
                result = ExecuteCommand(command4);
                if (result != Result.Success) return result;
            }

            return Result.Success;
        }
        
        
        public override string ToString()
        {
            return MultiLang.ml.ml_string(485, "Write configuration");
        }

    }
}

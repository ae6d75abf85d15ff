namespace TaldaLia.Device
{
    public abstract class DeviceConfig
    {
        public delegate void ChangedDelegate();

        // to allow GUI elements adapting themselves if something was changed
        public event ChangedDelegate ChangedEvent;

        public DeviceConfig()
        {
        }

        /// <summary>
        /// Does nothing when no handler is attached to the event.
        /// </summary>
        protected void TriggerChanged()
        {
            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }
    }
}

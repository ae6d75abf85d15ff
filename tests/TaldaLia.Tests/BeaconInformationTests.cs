/*
 * Checks that Update copies from another BeaconInformation only the fields named by the
 * DataSelection flags, and that IsValid reports which fields hold a value.
 */
using TaldaLia.Device;
using Xunit;

namespace TaldaLia.Tests
{
    public class BeaconInformationTests
    {
        [Fact]
        public void UpdateMergesOnlyTheSelectedFields()
        {
            BeaconInformation target = new BeaconInformation();
            target.SerialNumber = "OLD-SN";
            target.Mode = BeaconInformation.Modes.TransmitNormal;
            BeaconInformation read = new BeaconInformation();
            read.SerialNumber = "NEW-SN";
            read.Mode = BeaconInformation.Modes.ReceivePrimarySearch;
            read.BatteryLevel = 55;
            read.InventoryNumber = "INV-9";
            read.DeviceRxTime = 3600;

            // Serial number, battery and receive time are selected. The mode and inventory number
            // set on read are not, so target keeps its own mode and gets no inventory number.
            target.Update(read, BeaconInformation.DataSelectionSerialNumber | BeaconInformation.DataSelectionBattery | BeaconInformation.DataSelectionDeviceRxTime);

            Assert.Equal("NEW-SN", target.SerialNumber);
            Assert.Equal(55, target.BatteryLevel);
            Assert.Equal(3600u, target.DeviceRxTime);
            Assert.Equal(BeaconInformation.Modes.TransmitNormal, target.Mode);
            Assert.Equal("", target.InventoryNumber);
            // Mode counts as valid because it was set on target directly, while InventoryNumber
            // was never given to target.
            Assert.True(target.IsValid(BeaconInformation.DataSelectionSerialNumber | BeaconInformation.DataSelectionBattery | BeaconInformation.DataSelectionDeviceRxTime | BeaconInformation.DataSelectionMode));
            Assert.False(target.IsValid(BeaconInformation.DataSelectionInventoryNumber));
        }
    }
}

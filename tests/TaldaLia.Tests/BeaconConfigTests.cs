using System.IO;
using TaldaLia.Device;
using Xunit;

namespace TaldaLia.Tests
{
    public class BeaconConfigTests
    {
        /// <summary>
        /// A configuration saved as .bmc, as the configuration screen saves it, loads back with the
        /// selected settings; a setting left out of the file keeps the loading side's value.
        /// </summary>
        [Fact]
        public void BmcFileLoadsBackTheSavedSettings()
        {
            BeaconConfig config = new BeaconConfig();
            config.Owner = "Mountain rescue 7";
            config.Language = BeaconConfig.Languages.Swe;
            config.Profile = BeaconConfig.Profiles.Advanced;
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(config.WriteToBmcFile(path, BeaconConfig.DataSelectionOwner | BeaconConfig.DataSelectionLanguage));

                BeaconConfig loaded = new BeaconConfig();
                loaded.Profile = BeaconConfig.Profiles.Basic;
                string failedNode;
                Assert.True(loaded.ReadFromBmcFile(path, new Dongle(), out failedNode));
                Assert.Equal("Mountain rescue 7", loaded.Owner);
                Assert.Equal(BeaconConfig.Languages.Swe, loaded.Language);
                Assert.Equal(BeaconConfig.Profiles.Basic, loaded.Profile);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

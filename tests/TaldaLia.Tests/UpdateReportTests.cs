using System.IO;
using System.Reflection;
using TaldaLia.Device;
using TaldaLia.UserInterface;
using Xunit;

namespace TaldaLia.Tests
{
    [Collection(TestSetup.Collection)]
    public class UpdateReportTests
    {
        /// <summary>
        /// The firmware update report of a device: a PDF in the update report folder, drawn with
        /// the font resolver and the logo a new installation gets.
        /// </summary>
        [Fact]
        public void UpdateReportIsWrittenAsPdf()
        {
            TestSetup.Init();
            Program.Start();
            Beacon beacon = new Beacon(0x12345678);
            beacon.Information.SerialNumber = "SN-0815";
            beacon.Information.SwVersion = new SwVersion(4, 20);
            beacon.Configuration = new BeaconConfig();

            string path = (string)typeof(UpdateForm).GetMethod("CreateUpdateReport", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { beacon });

            Assert.Contains("SN-0815", path);
            Assert.StartsWith("%PDF", File.ReadAllText(path).Substring(0, 4));
        }
    }
}

/*
 * Checks that Setup.Init creates one folder under each of the two temporary shell folders and that
 * the folder paths Setup reports lie inside them.
 */
using System.IO;
using Xunit;

namespace TaldaLia.Tests
{
    [Collection(TestSetup.Collection)]
    public class SetupTests
    {
        [Fact]
        public void InitMakesItsFoldersWhereTheShellFolderSettingsPoint()
        {
            // Setup.Init runs only on the first call in a test run, after both folder variables
            // point into a fresh temporary root.
            TestSetup.Init();

            Assert.StartsWith(TestSetup.CommonAppDataFolder + "\\", Setup.ApplicationDataFolderPath);
            Assert.StartsWith(TestSetup.CommonDocumentsFolder + "\\", Setup.UserDataFolderPath);
            // Each folder holds exactly one subfolder, written here with forward slashes to match
            // how Directory.GetDirectories reports it.
            Assert.Equal(new[] { Setup.ApplicationDataFolderPath.Replace('\\', '/') }, Directory.GetDirectories(TestSetup.CommonAppDataFolder));
            Assert.Equal(new[] { Setup.UserDataFolderPath.Replace('\\', '/') }, Directory.GetDirectories(TestSetup.CommonDocumentsFolder));
        }
    }
}

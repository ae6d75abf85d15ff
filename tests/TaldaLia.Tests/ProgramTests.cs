using System;
using System.IO;
using System.Linq;
using Xunit;

namespace TaldaLia.Tests
{
    [Collection(TestSetup.Collection)]
    public class ProgramTests
    {
        /// <summary>
        /// Main on a new installation whose agreement was accepted: the folders are made, the
        /// shipped limit set is loaded, and closing the main window writes the settings with its
        /// window place.
        /// </summary>
        [Fact]
        public void MainRunsTheMainWindowAndSavesSettingsOnExit()
        {
            TestSetup.Init();
            Setup.Configuration.SetBool("/Configuration/License/Agreed", true);
            Setup.Save();
            File.Delete(Setup.PredefinesFilePath);

            Assert.Equal(new[] { "MainForm" }, TestSetup.Dialogs(Program.Main).Select(form => form.GetType().Name));
            Assert.True(Directory.Exists(Setup.ListFolderPath));
            Assert.True(Directory.Exists(Setup.TestReportFolderPath));
            Assert.Single(Setup.LimitSetList);
            Configuration saved = new Configuration();
            Assert.True(saved.LoadFile(Setup.UserDataFolderPath + "\\Settings.xml"));
            Assert.True(saved.Exists("/Configuration/Window/MainForm.Left"));
        }

        [Fact]
        public void MainEndsWhenTheAgreementIsNotAccepted()
        {
            TestSetup.Init();
            Setup.Configuration.SetBool("/Configuration/License/Agreed", false);
            Setup.Save();

            Assert.Equal(new[] { "DisclaimerForm" }, TestSetup.Dialogs(Program.Main).Select(form => form.GetType().Name));
        }
    }
}

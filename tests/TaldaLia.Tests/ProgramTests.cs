using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TaldaLia.UserInterface;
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

            Assert.Equal(new[] { "MainForm" }, RunMain());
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

            Assert.Equal(new[] { "DisclaimerForm" }, RunMain());
        }

        /// <summary>
        /// Runs Main and closes each window it opens; returns the windows' type names.
        /// </summary>
        private static string[] RunMain()
        {
            System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => (f is MainForm) || (f is DisclaimerForm)).ToArray())
                    {
                        shown.Add(form.GetType().Name);
                        form.Close();
                    }
                };
                timer.Start();
                Program.Main();
            }
            return shown.ToArray();
        }
    }
}

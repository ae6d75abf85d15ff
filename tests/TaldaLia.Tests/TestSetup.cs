using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TaldaLia.Tests
{
    /// <summary>
    /// The one Setup state all tests share: the shell32 stand-in's two folder settings point into
    /// one temporary root, then Setup.Init runs, once per test run.
    /// </summary>
    public static class TestSetup
    {
        /// <summary>
        /// Test classes that use Setup join this xunit collection, so they never run side by side.
        /// </summary>
        public const string Collection = "Setup";

        private static readonly object sync = new object();
        private static string root;

        public static string CommonAppDataFolder { get { return Path.Combine(Root, "CommonAppData"); } }

        public static string CommonDocumentsFolder { get { return Path.Combine(Root, "CommonDocuments"); } }

        private static string Root
        {
            get
            {
                Init();
                return root;
            }
        }

        public static void Init()
        {
            lock (sync)
            {
                if (root != null)
                {
                    return;
                }
                string folder = Path.Combine(Path.GetTempPath(), "TaldaLia.Tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("CSIDL_COMMON_APPDATA", Path.Combine(folder, "CommonAppData"));
                Environment.SetEnvironmentVariable("CSIDL_COMMON_DOCUMENTS", Path.Combine(folder, "CommonDocuments"));
                Setup.Init();
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(folder, true); } catch (Exception) { } };
                root = folder;
            }
        }

        /// <summary>
        /// Runs the job and answers each window it brings up with the given result (a window
        /// not shown as a dialog is closed); returns the windows in the order they came up.
        /// </summary>
        public static List<Form> Dialogs(Action job, DialogResult answer = DialogResult.Cancel, Action<Form> use = null)
        {
            Form[] earlier = Application.OpenForms.Cast<Form>().ToArray();
            List<Form> shown = new List<Form>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !earlier.Contains(f) && !shown.Contains(f)).ToArray())
                    {
                        shown.Add(form);
                        if (use != null)
                        {
                            use(form);
                        }
                        form.DialogResult = answer;
                        if (!form.Modal)
                        {
                            form.Close();
                        }
                    }
                };
                timer.Start();
                job();
            }
            return shown;
        }
    }

    [CollectionDefinition(TestSetup.Collection)]
    public class SetupCollection
    {
    }
}

using System;
using System.IO;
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
    }

    [CollectionDefinition(TestSetup.Collection)]
    public class SetupCollection
    {
    }
}

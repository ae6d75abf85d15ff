/*
 * Exercises Configuration, a store of typed values under slash-separated paths that can be saved
 * to and loaded from a file. One test round-trips string, bool and 64-bit values through Save and
 * LoadFile. One checks how each read form reports a missing key. One checks that a failed load
 * leaves the values already held unchanged.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TaldaLia.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void SettingsSavedLoadBack()
        {
            Configuration configuration = new Configuration();
            configuration.SetString("/Configuration/Tester/Mail", "service@example.org");
            configuration.SetBool("/Configuration/License/Agreed", true);
            // A value far beyond the int range checks that 64-bit numbers survive the file.
            configuration.SetInt64("/Configuration/Dongle/TestAdapterCheckup", 638000000000000000L);
            configuration.SetInt64("/Configuration/Window/MainForm.Left", -120);
            string path = Path.GetTempFileName();
            try
            {
                configuration.Save(path);

                Configuration loaded = new Configuration();
                Assert.True(loaded.LoadFile(path));
                Assert.Equal("service@example.org", loaded.GetString("/Configuration/Tester/Mail"));
                // Exists formats its path with the arguments, so {0} becomes Tester.
                Assert.True(loaded.Exists("/Configuration/{0}/Mail", "Tester"));
                bool agreed;
                Assert.True(loaded.GetBool("/Configuration/License/Agreed", out agreed));
                Assert.True(agreed);
                long ticks;
                Assert.True(loaded.GetInt64("/Configuration/Dongle/TestAdapterCheckup", out ticks));
                Assert.Equal(638000000000000000L, ticks);
                int left;
                // A value stored with SetInt64 can be read back with GetInt when it fits, here a
                // negative one.
                Assert.True(loaded.GetInt("/Configuration/Window/MainForm.Left", out left));
                Assert.Equal(-120, left);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingKeyInEveryReadForm()
        {
            Configuration configuration = new Configuration();
            const string key = "/Configuration/Missing";
            string text;
            bool flag;
            int number;
            long bigNumber;

            Assert.False(configuration.Exists(key));
            // Only the plain GetString throws on a missing key. The option form returns an empty
            // string, and the out forms return false.
            Assert.Throws<KeyNotFoundException>(() => configuration.GetString(key));
            Assert.Equal("", configuration.GetString(key, Configuration.GetValueOptions.EmptyStringIfNotFound));
            Assert.False(configuration.GetString(key, out text));
            Assert.False(configuration.GetBool(key, out flag));
            Assert.False(configuration.GetInt(key, out number));
            Assert.False(configuration.GetInt64(key, out bigNumber));
        }

        [Fact]
        public void MissingOrBrokenFileDoesNotLoadAndKeepsTheSettings()
        {
            Configuration configuration = new Configuration();
            configuration.SetString("/Configuration/Language", "de");
            string path = Path.GetTempFileName();
            try
            {
                // An unclosed element makes the file unreadable as XML.
                File.WriteAllText(path, "<Configuration><Language>");
                Assert.False(configuration.LoadFile(path));
                Assert.False(configuration.LoadFile(path + ".missing"));
                // Neither failed load clears or replaces the value set before.
                Assert.Equal("de", configuration.GetString("/Configuration/Language"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

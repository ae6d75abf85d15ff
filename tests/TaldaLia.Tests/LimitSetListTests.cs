/*
 * Saves a LimitSetList with one LimitSet, loads it into a new list and checks that the list
 * settings and the limit set's values come back. The set is found by its tester model, device
 * model and versions. A load from a path with no file returns false.
 */
using System.IO;
using TaldaLia.Device;
using TaldaLia.Predefines;
using Xunit;

namespace TaldaLia.Tests
{
    public class LimitSetListTests
    {
        [Fact]
        public void SavedLimitSetsLoadBack()
        {
            LimitSetList list = new LimitSetList();
            list.FileVersion = 7;
            list.TestAdapterCheckupInterval = 30;
            LimitSet limitSet = new LimitSet();
            limitSet.Model = DeviceModel.Element;
            limitSet.TesterModel = TesterModel.Tester_1_0;
            limitSet.HwVersion = new BeaconHwVersion(3);
            limitSet.SwVersion = new SwVersion(4, 2);
            limitSet.DeviceServiceInterval = 365;
            limitSet.CurrentValueMax = 1234;
            limitSet.FrequencyValueMin = 456789;
            list.Add(limitSet);
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(list.Save(path));
                Assert.DoesNotContain("LimitSet", File.ReadAllText(path));

                LimitSetList loaded = new LimitSetList();
                Assert.True(loaded.Load(path));
                Assert.Equal(7, loaded.FileVersion);
                Assert.Equal(30, loaded.TestAdapterCheckupInterval);
                // The arguments match the saved set: tester and device model, hardware version 3,
                // and software version parts 4 and 2.
                LimitSet found = loaded.Find(TesterModel.Tester_1_0, DeviceModel.Element, 3, 4, 2);
                Assert.NotNull(found);
                Assert.Equal(365, found.DeviceServiceInterval);
                Assert.Equal(1234, found.CurrentValueMax);
                // FrequencyValueMin is unsigned, hence the u suffix.
                Assert.Equal(456789u, found.FrequencyValueMin);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingFileDoesNotLoad()
        {
            Assert.False(new LimitSetList().Load(Path.Combine(Path.GetTempPath(), "no-such-predefines.pbp")));
        }
    }
}

/*
 * Writes a one-beacon BeaconList to an Excel file and reads it back with NPOI to check that each
 * value lands under the header naming it. Cells are matched by the header row's text rather than
 * by column position, so columns can be added or moved without breaking the test.
 */
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using TaldaLia.Device;
using Xunit;

namespace TaldaLia.Tests
{
    public class BeaconListTests
    {
        [Fact]
        public void DeviceListWrittenToExcelReadsBackWithTheDeviceRow()
        {
            Beacon beacon = new Beacon(0x4D012345);
            beacon.Information.SerialNumber = "SN-0001";
            beacon.Information.InventoryNumber = "INV-7";
            beacon.Information.BatteryLevel = 80;
            beacon.Information.SwVersion = new SwVersion(4, 20);
            beacon.Information.HwVersion = new BeaconHwVersion(3);
            BeaconList list = new BeaconList();
            list.Add(beacon);
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(list.WriteToFile(path, false, false, false, false, false));

                using (FileStream stream = File.OpenRead(path))
                {
                    // HSSFWorkbook reads the binary .xls format, so the file must be written in
                    // that format; the first sheet is the one named Devices.
                    ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                    Assert.Equal("Devices", sheet.SheetName);
                    // Header in row 4, the device in row 5: every value must sit under its header,
                    // also behind the 21 configuration columns left empty for a beacon without one.
                    IRow header = sheet.GetRow(3);
                    IRow device = sheet.GetRow(4);
                    Dictionary<string, string> row = new Dictionary<string, string>();
                    foreach (ICell cell in header.Cells)
                    {
                        ICell value = device.GetCell(cell.ColumnIndex);
                        // A header with no cell below it reads as an empty string, which is how
                        // the empty RS column passes.
                        row[cell.StringCellValue] = (value == null) ? "" : value.StringCellValue;
                    }
                    Assert.Equal("SN-0001", row["Serial number"]);
                    // The address 0x4D012345 is shown as its four bytes in hex, highest first,
                    // separated by colons.
                    Assert.Equal("4D:01:23:45", row["W-LINK address"]);
                    Assert.Equal("INV-7", row["Inventory number"]);
                    Assert.Equal("80", row["Battery"]);
                    Assert.Equal("", row["RS"]);
                    Assert.Equal("4.20", row["FW version"]);
                    Assert.Equal("3", row["HW version"]);
                    // No sixth row: the single beacon fills exactly one data row.
                    Assert.Null(sheet.GetRow(5));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

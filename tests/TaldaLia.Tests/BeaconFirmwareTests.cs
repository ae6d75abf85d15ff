using System;
using System.IO;
using System.Text;
using TaldaLia.Auxiliary;
using TaldaLia.Device;
using Xunit;

namespace TaldaLia.Tests
{
    public class BeaconFirmwareTests
    {
        /// <summary>
        /// A version 2 file as BeaconFirmware reads it: the 100-byte header (CRC32 at 92 over
        /// byte 100 to the end, first element at 96), then the element chain ImageStart,
        /// ImageHwIndex 3, ImageData of 4 code bytes, ImageEnd.
        /// </summary>
        private static byte[] FirmwareFile()
        {
            byte[] file = new byte[156];
            Put(file, 0, 2);
            Encoding.ASCII.GetBytes("0420" + "01062026").CopyTo(file, 4);
            Put(file, 24, (uint)DeviceModel.Element);
            Put(file, 96, 100);
            Element(file, 100, 1, 0, 112);
            Element(file, 112, 2, 1, 128);
            file[124] = 3;
            Element(file, 128, 3, 4, 144);
            new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }.CopyTo(file, 140);
            Element(file, 144, 4, 0, 0xFFFFFFFF);
            Put(file, 92, CRC32.Calculate(file, 100, file.Length - 100));
            return file;
        }

        private static void Element(byte[] file, int offset, uint type, uint size, uint next)
        {
            Put(file, offset, type);
            Put(file, offset + 4, size);
            Put(file, offset + 8, next);
        }

        private static void Put(byte[] file, int offset, uint value)
        {
            BitConverter.GetBytes(value).CopyTo(file, offset);
        }

        [Fact]
        public void FileWithMatchingCrcLoadsAndChangedByteIsRefused()
        {
            byte[] file = FirmwareFile();
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, file);
                BeaconFirmware firmware = new BeaconFirmware(path);
                Assert.Equal(DeviceModel.Element, firmware.Model);
                Assert.Equal("4.20", firmware.Version.ToString());
                Assert.Equal(new DateTime(2026, 6, 1), firmware.ReleaseDate);
                BeaconFirmware.BeaconFirmwareDataset dataset = firmware.GetDataset(3);
                Assert.Equal(140u, dataset.CodeOffset);
                Assert.Equal(4u, dataset.CodeSize);

                file[141] ^= 0x01;
                File.WriteAllBytes(path, file);
                Exception refused = Assert.Throws<Exception>(() => new BeaconFirmware(path));
                Assert.Contains("CRC32", refused.Message);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

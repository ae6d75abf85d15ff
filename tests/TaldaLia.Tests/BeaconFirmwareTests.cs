/*
 * Builds a small version 2 firmware image in memory, writes it to a temporary file and checks that
 * BeaconFirmware reads its model, version and release date and finds the code for a hardware
 * index. FirmwareFile lays out the header and element chain, and Element and Put write 32-bit
 * words at fixed offsets in BitConverter's byte order. The test then flips one code byte, so the
 * stored checksum no longer matches and loading must fail.
 */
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
        /// A version 2 file as BeaconFirmware reads it: the 100-byte header (version, release date
        /// 01.06.2026, model, no licence, CRC32 at 92 over byte 100 to the end, first element at
        /// 96), then the element chain ImageStart, ImageHwIndex, ImageData holding the code,
        /// ImageEnd.
        /// </summary>
        internal static byte[] FirmwareFile(string version, DeviceModel model, byte hardwareIndex, byte[] code)
        {
            // ImageStart at 100 and ImageHwIndex at 112 take 12 bytes each, and the index byte at
            // 124 is padded out to 128. ImageData's header ends at 140, so with 4 code bytes end
            // is 144 and the file is 156 bytes, the last 12 being ImageEnd.
            int end = 140 + code.Length;
            byte[] file = new byte[end + 12];
            Put(file, 0, 2);
            Encoding.ASCII.GetBytes(version + "01062026").CopyTo(file, 4);
            Put(file, 24, (uint)model);
            Put(file, 96, 100);
            Element(file, 100, 1, 0, 112);
            Element(file, 112, 2, 1, 128);
            file[124] = hardwareIndex;
            Element(file, 128, 3, (uint)code.Length, (uint)end);
            code.CopyTo(file, 140);
            Element(file, end, 4, 0, 0xFFFFFFFF);
            // The CRC is written last because it covers every byte from 100 on; the header,
            // including its own slot at 92, stays outside the sum.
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
            byte[] file = FirmwareFile("0420", DeviceModel.Element, 3, new byte[] { 0xDE, 0xAD, 0xBE, 0xEF });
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

                // Byte 141 is the second code byte, inside the checksummed range, so the stored
                // CRC no longer matches.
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

/*
 * Loads a beacon firmware file whole in the constructor and parses it once. A version 1 or 2
 * header yields the software version, release date, start address, release type, device model and
 * sixteen licence keys, and a CRC32 over the bytes after the header is then checked. Open then
 * follows a chain of elements from the header's first-element offset and groups them into
 * datasets. Each dataset locates one hardware index's code inside the shared file buffer.
 * CheckLicence and GetDataset only read the keys and datasets that Open has already filled.
 */
using System;
using System.IO;
using TaldaLia.Auxiliary;
using System.Collections;

namespace TaldaLia.Device
{
    public class BeaconFirmware
    {
        /// <summary>
        /// Type codes are stored as a 32-bit little-endian value at the start of each element;
        /// numbering starts at 1, so ImageStart is 1 through ImageEnd at 4.
        /// </summary>
        private enum ElementTypes
        {
            ImageStart = 1,
            ImageHwIndex,
            ImageData,
            ImageEnd
        }

        public enum Results
        {
            Success = 0,
            ErrorNotFound,
            ErrorCRC,
            ErrorTooShort,
            ErrorFormat
        }


        /// <summary>
        /// One image for one hardware index; CodeData references the whole file buffer, and the
        /// code bytes run from CodeData[CodeOffset] for CodeSize bytes.
        /// </summary>
        public class BeaconFirmwareDataset
        {
            public byte HardwareIndex { get; set; }
            public byte[] CodeData { get; set; }
            public UInt32 CodeOffset { get; set; }
            public UInt32 CodeSize { get; set; }

            public BeaconFirmwareDataset(byte[] codeData)
            {
                CodeData = codeData;
            }
        };

        /// <summary>
        /// Byte offsets from the start of the file; multi-byte numbers are read little-endian, and
        /// the first four bytes select which header layout applies.
        /// </summary>
        private const int FirmwareHeaderFileVersionOffset = 0;
        private const int FirmwareHeaderFileVersionSize = 4;

        /// <summary>
        /// Version 1 layout: software version at 4-7, release date at 8-15, start address at 16-19,
        /// release type at 20-23, sixteen 4-byte licence keys at 24-87, CRC32 at 88-91 and first
        /// element offset at 92-95.
        /// </summary>
        private const int FirmwareHeaderV1SwVersionOffset = 4;
        private const int FirmwareHeaderV1SwVersionSize = 4;
        private const int FirmwareHeaderV1ReleaseDateOffset = 8;
        private const int FirmwareHeaderV1ReleaseDateSize = 8;
        private const int FirmwareHeaderV1StartAddressOffset = 16;
        private const int FirmwareHeaderV1StartAddressDateSize = 4;
        private const int FirmwareHeaderV1ReleaseTypeOffset = 20;
        private const int FirmwareHeaderV1ReleaseTypeSize = 4;
        private const int FirmwareHeaderV1LicenceNb = 16;
        private const int FirmwareHeaderV1LicenceOffset = 24;
        private const int FirmwareHeaderV1LicenceSize = 64;
        private const int FirmwareHeaderV1Crc32Offset = 24 + 64;
        private const int FirmwareHeaderV1Crc32DateSize = 4;
        private const int FirmwareHeaderV1FirstElementOffset = 24 + 64 + 4;
        private const int FirmwareHeaderV1FirstElementSize = 4;

        /// <summary>
        /// Version 2 inserts a 4-byte device model at 24-27, which shifts the licence keys to
        /// 28-91, CRC32 to 92-95 and the first element offset to 96-99.
        /// </summary>
        private const int FirmwareHeaderV2SwVersionOffset = 4;
        private const int FirmwareHeaderV2SwVersionSize = 4;
        private const int FirmwareHeaderV2ReleaseDateOffset = 8;
        private const int FirmwareHeaderV2ReleaseDateSize = 8;
        private const int FirmwareHeaderV2StartAddressOffset = 16;
        private const int FirmwareHeaderV2StartAddressDateSize = 4;
        private const int FirmwareHeaderV2ReleaseTypeOffset = 20;
        private const int FirmwareHeaderV2ReleaseTypeSize = 4;
        private const int FirmwareHeaderV2DeviceModelOffset = 24;
        private const int FirmwareHeaderV2DeviceModelSize = 4;
        private const int FirmwareHeaderV2LicenceNb = 16;
        private const int FirmwareHeaderV2LicenceOffset = 28;
        private const int FirmwareHeaderV2LicenceSize = 64;
        private const int FirmwareHeaderV2Crc32Offset = 24 + 4 + 64;
        private const int FirmwareHeaderV2Crc32DateSize = 4;
        private const int FirmwareHeaderV2FirstElementOffset = 24 + 4 + 64 + 4;
        private const int FirmwareHeaderV2FirstElementSize = 4;

        /// <summary>
        /// First byte after the version 2 header, where CRC coverage begins: 24 + 4 + 64 + 8 = 100.
        /// </summary>
        private const int FirmwareV2DataOffset = 24 + 4 + 64 + 8;

        /// <summary>
        /// Entire file contents, shared by every dataset built from it.
        /// </summary>
        private byte[] firmwareData;
        /// <summary>
        /// Sixteen keys filled by Open from the header and scanned by CheckLicence.
        /// </summary>
        private UInt32[] licenceKey;
        private UInt32 firmwareCrc32;
        /// <summary>
        /// Holds BeaconFirmwareDataset objects in the order their ImageEnd elements appear.
        /// </summary>
        private ArrayList firmwareDatasetList;


        public string Filename { get; private set; }
        public UInt32 FileVersion { get; private set; }
        public DeviceModel Model { get; private set; }
        public SwVersion Version { get; private set; }
        public DateTime ReleaseDate { get; private set; }
        public UInt32 StartAddress { get; private set; }
        public UInt32 ReleaseType { get; private set; }


        /// <summary>
        /// Parsing happens here, so an unreadable file, an unsupported version, bad date digits or
        /// a CRC mismatch surfaces as an exception from the constructor.
        /// </summary>
        public BeaconFirmware(string filename)
        {
            this.Filename = filename;
            this.firmwareDatasetList = new ArrayList();
            this.licenceKey = new UInt32[16];
            Open();
        }

        /// <summary>
        /// Returns true if any of the sixteen header keys equals the numeric value of the given
        /// licence type.
        /// </summary>
        public bool CheckLicence(Dongle.LicenceTypes donleLicence)
        {

            for (int i = 0; i < 16; i++)
            {
                if (licenceKey[i] == (UInt32)donleLicence)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Linear search that returns the first dataset with a matching index, so if two images
        /// share an index the earlier one wins; returns null when none matches.
        /// </summary>
        public BeaconFirmwareDataset GetDataset(byte hardwareIndex)
        {
            foreach (BeaconFirmwareDataset dataset in firmwareDatasetList)
            {
                if(dataset.HardwareIndex == hardwareIndex)
                    return dataset;
            }

            return null;
        }


        private void Open()
        {
            UInt32 firstElementOffset;

            // The whole file is read at once, and closing the BinaryReader also closes the
            // underlying FileStream.
            FileStream fStream = new FileStream(Filename, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fStream);
            this.firmwareData = reader.ReadBytes((int)fStream.Length);
            reader.Close();

            this.FileVersion = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderFileVersionOffset);

            if (this.FileVersion == 1)
            {
                // Four ASCII digits form two two-digit numbers: the bytes "0312" give SwVersion(3,
                // 12).
                this.Version = new SwVersion((this.firmwareData[FirmwareHeaderV1SwVersionOffset] - '0') * 10 + (this.firmwareData[FirmwareHeaderV1SwVersionOffset + 1] - '0'),
                                        (this.firmwareData[FirmwareHeaderV1SwVersionOffset + 2] - '0') * 10 + (this.firmwareData[FirmwareHeaderV1SwVersionOffset + 3] - '0'));

                // Eight ASCII digits in day, month, four-digit year order; DateTime throws on
                // out-of-range values, which non-digit bytes also produce.
                int day = (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset] - '0') * 10 + (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset + 1] - '0');
                int month = (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset + 2] - '0') * 10 + (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset + 3] - '0');
                int year = (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset + 4] - '0') * 1000 + (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset + 5] - '0') * 100 + (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset + 6] - '0') * 10 + (this.firmwareData[FirmwareHeaderV1ReleaseDateOffset + 7] - '0');
                this.ReleaseDate = new DateTime(year, month, day);

                this.StartAddress = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV1StartAddressOffset);
                this.ReleaseType = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV1ReleaseTypeOffset);
                // Version 1 headers carry no model field, so the model is fixed.
                this.Model = DeviceModel.Pulse;

                for (int i = 0; i < FirmwareHeaderV1LicenceNb; i++)
                    this.licenceKey[i] = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV1LicenceOffset + 4 * i);

                this.firmwareCrc32 = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV1Crc32Offset);
                firstElementOffset = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV1FirstElementOffset);

                // The CRC covers everything from offset 96, the byte after the version 1
                // first-element field, to the end of the file.
                int firmwareDataOffset = FirmwareHeaderV2FirstElementOffset;
                UInt32 firmwareCrc32Calc = CRC32.Calculate(this.firmwareData, firmwareDataOffset, this.firmwareData.Length - firmwareDataOffset);

                if (this.firmwareCrc32 != firmwareCrc32Calc)
                {
                    throw new Exception("CRC32 Value of the Firmware is invalid!");
                }
            }
            else if (this.FileVersion == 2)
            {
                this.Version = new SwVersion((this.firmwareData[FirmwareHeaderV2SwVersionOffset] - '0') * 10 + (this.firmwareData[FirmwareHeaderV2SwVersionOffset + 1] - '0'),
                                        (this.firmwareData[FirmwareHeaderV2SwVersionOffset + 2] - '0') * 10 + (this.firmwareData[FirmwareHeaderV2SwVersionOffset + 3] - '0'));

                int day = (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset] - '0') * 10 + (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset + 1] - '0');
                int month = (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset + 2] - '0') * 10 + (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset + 3] - '0');
                int year = (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset + 4] - '0') * 1000 + (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset + 5] - '0') * 100 + (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset + 6] - '0') * 10 + (this.firmwareData[FirmwareHeaderV2ReleaseDateOffset + 7] - '0');
                this.ReleaseDate = new DateTime(year, month, day);

                this.StartAddress = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV2StartAddressOffset);
                this.ReleaseType = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV2ReleaseTypeOffset);
                // The 32-bit value is cast directly to DeviceModel.
                this.Model = (DeviceModel)(int)ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV2DeviceModelOffset);

                for (int i = 0; i < FirmwareHeaderV2LicenceNb; i++)
                    this.licenceKey[i] = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV2LicenceOffset + 4 * i);

                this.firmwareCrc32 = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV2Crc32Offset);
                firstElementOffset = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, FirmwareHeaderV2FirstElementOffset);

                // Coverage starts at 100, right after the version 2 first-element field.
                int firmwareDataOffset = FirmwareV2DataOffset;
                UInt32 firmwareCrc32Calc = CRC32.Calculate(this.firmwareData, firmwareDataOffset, this.firmwareData.Length - firmwareDataOffset);

                if (this.firmwareCrc32 != firmwareCrc32Calc)
                {
                    throw new Exception("CRC32 Value of the Firmware is invalid!");
                }
            }
            else
            {
                throw new Exception("Version of firmware file is not supported!");
            }

            // Each element has its type at +0, its size at +4, the offset of the next element at
            // +8 and its payload from +12; a next offset of 0xffffffff ends the chain.
            BeaconFirmwareDataset currentFirmwareDataset = null;
            // The do-while reads at least one element, so the header's first-element offset must
            // point at an element.
            do
            {
                ElementTypes type = (ElementTypes)(int)ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, (int)firstElementOffset);
                UInt32 size = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, (int)firstElementOffset + 4);
                UInt32 nextElement = ByteArrayHelper.ReadUInt32LittleEndian(this.firmwareData, (int)firstElementOffset + 8);

                switch (type)
                {
                    // A new ImageStart discards any dataset still being built that no ImageEnd has
                    // added.
                    case ElementTypes.ImageStart:
                        currentFirmwareDataset = new BeaconFirmwareDataset(this.firmwareData);
                        break;
                    // The hardware index is the first payload byte; elements that come before any
                    // ImageStart are ignored.
                    case ElementTypes.ImageHwIndex:
                        if (currentFirmwareDataset != null)
                            currentFirmwareDataset.HardwareIndex = this.firmwareData[firstElementOffset + 12];
                        break;
                    case ElementTypes.ImageData:
                        if (currentFirmwareDataset != null)
                        {
                            // The code is not copied; only its position and the element's size
                            // field are recorded.
                            currentFirmwareDataset.CodeOffset = firstElementOffset + 12;
                            currentFirmwareDataset.CodeSize = size;
                        }
                        break;
                    // A dataset is kept only with a nonzero hardware index and a nonzero code
                    // size; otherwise it stays current until the next ImageStart replaces it, and
                    // unknown element types fall through the switch untouched.
                    case ElementTypes.ImageEnd:
                        if (currentFirmwareDataset != null && currentFirmwareDataset.HardwareIndex != 0 && currentFirmwareDataset.CodeSize != 0 && currentFirmwareDataset.CodeSize != 0)
                        {
                            firmwareDatasetList.Add(currentFirmwareDataset);
                            currentFirmwareDataset = null;
                        }
                        break;
                }

                // Next offsets are absolute file positions, not relative to the current element.
                firstElementOffset = nextElement;
            } while (firstElementOffset != 0xffffffff);
        }
    }
}

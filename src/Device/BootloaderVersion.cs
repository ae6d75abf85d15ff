/*
 * Holds a bootloader version as major and minor numbers, built from two ints or from one packed
 * byte, and orders versions by major first, then minor.
 */
using System;

namespace TaldaLia.Device
{
    /// <summary>
    /// Representation of a bootloader version
    /// </summary>
    public class BootloaderVersion : IComparable
    {
        public int Major { get; private set; }
        public int Minor { get; private set; }
        public BootloaderVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        /// <summary>
        /// The high nibble becomes the major and the low nibble the minor, so 0x23 gives major 2
        /// and minor 3.
        /// </summary>
        public BootloaderVersion(byte version)
        {
            Major = version / 0x10;
            Minor = version % 0x10;
        }

        /// <summary>
        /// Minor is zero-padded to two digits, so version 2.3 prints as "2.03".
        /// </summary>
        public override string ToString()
        {
            return Major.ToString() + "." + Minor.ToString("D2");
        }

        /// <summary>
        /// Null or any object that is not a BootloaderVersion throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if(obj is BootloaderVersion)
            {
                BootloaderVersion info = (BootloaderVersion)obj;

                if(this.Major > info.Major)
                {
                    return 1;
                }
                else if(this.Major < info.Major)
                {
                    return -1;
                }
                else if(this.Minor > info.Minor)
                {
                    return 1;
                }
                else if(this.Minor < info.Minor)
                {
                    return -1;
                }

                return 0;
            }

            throw new ArgumentException("object is not a BootloaderVersion");
        }
    }
}

/*
 * Checks that an image is exactly 100 by 84 pixels and only black and white, then packs it into a
 * one-bit-per-pixel byte array for the device. Reading Status runs the size check, the colour
 * check and the conversion in that order and stops at the first that fails. After that, the packed
 * bytes are read from Data, and Header gives the leading bytes 0, width and height. All three
 * steps read the same bitmap passed to the constructor, and the conversion writes into one array
 * that lives as long as the object.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO.Ports;

namespace TaldaLia.Device
{
    public class BeaconPicture
    {
        private const int xSize = 100;
        private const int ySize = 84;
        private const int bitBlack = 0;
        private const int bitWhite = 1;

        private Bitmap picture;
        private Stati status;
        /// <summary>
        /// 1100 bytes: 100 columns of 11 bytes each, because (84 + 7) / 8 rounds the 84 rows up to
        /// 11 whole bytes; the array starts zeroed.
        /// </summary>
        private byte[] data = new byte[xSize * ((ySize + 7) / 8)];

        public enum Stati
        {
            Valid,
            SizeInvalid,
            ColorsInvalid,
            ConversionFailed
        }

        /// <summary>
        /// The image must be a Bitmap or the cast throws; the object keeps a reference to it, not a
        /// copy.
        /// </summary>
        public BeaconPicture(Image actPicture)
        {
            picture = (Bitmap)actPicture;
        }


        public Stati Status
        {
            // Each read repeats every check and runs Convert again into the same data array, so
            // Data holds nothing converted until Status has been read.
            get
            {
                if (!IsDimensionValid())
                {
                    status = Stati.SizeInvalid;
                    return status;
                }

                if (!AreColorsValid())
                {
                    status = Stati.ColorsInvalid;
                    return status;
                }

                if (!Convert())
                {
                    status = Stati.ConversionFailed;
                    return status;
                }

                status = Stati.Valid;
                return status;
            }
        }              

        public byte[] Header
        {
            get 
            {
                // Width and height both fit in a byte, so they are sent as their plain values.
                return new byte[] { 0, xSize, ySize };
            }
        }

        public byte[] Data
        {
            get
            {
                return data;
            }
        }

        private bool IsDimensionValid()
        {
            if (picture.Width != xSize || picture.Height != ySize)
            {
                return false;
            }

            return true;
        }

        private bool AreColorsValid()
        {
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    Color pixel = picture.GetPixel(x, y);

                    // Only red, green and blue are compared, so the alpha channel is ignored.
                    if ((pixel.R == Color.White.R) &&
                        (pixel.G == Color.White.G) &&
                        (pixel.B == Color.White.B))
                    {
                        continue;
                    }

                    if ((pixel.R == Color.Black.R) &&
                        (pixel.G == Color.Black.G) &&
                        (pixel.B == Color.Black.B))
                    {
                        continue;
                    }

                    return false;
                }
            }

            return true;
        }

        private bool Convert()
        {
            try
            {
                // One bit represents one pixel. Eight bits fits in one byte.  
                // If the number of pixels in the height direction cannot be devided by 8,
                // the remaining bits will be filled up by zeros.
                for (int x = 0; x < xSize; x++)
                {
                    for (int y = 0; y < ySize; y++)
                    {
                        // Bytes are laid out column by column: for x = 2, y = 19 the index is 2 *
                        // 11 + 19 / 8 = 24 and the remainder is 3.
                        int indexX = x * ((ySize+7) / 8) + y/8;
                        int remainder;
                        Math.DivRem(y, 8, out remainder);
                        byte bitmask;

                        Color pixel = picture.GetPixel(x, y);
                        if ((pixel.R == Color.White.R) &&
                            (pixel.G == Color.White.G) &&
                            (pixel.B == Color.White.B))
                        {
                            // The top pixel of each byte goes into the highest bit, so with
                            // remainder 3 a white pixel gives 1 << 4 = 0x10.
                            bitmask = (byte)(bitWhite << (7 - remainder));
                        }
                        else if ((pixel.R == Color.Black.R) &&
                                 (pixel.G == Color.Black.G) &&
                                 (pixel.B == Color.Black.B))
                        {
                            // Black shifts a zero, so the OR below leaves that bit unchanged and
                            // it keeps whatever value the array already holds.
                            bitmask = (byte)(bitBlack << (7 - remainder));
                        }
                        else
                        {
                            return false;
                        }

                        data[indexX] |= bitmask;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while reading pixels is reported as a failed conversion instead of
                // being thrown.
                return false;
            }

            return true;
        }
    }
}

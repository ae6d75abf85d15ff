/*
 * Measures, wraps and converts text for a device that stores each character as one byte, using a
 * 256-entry table that maps each device byte to a character code and a pixel width. Text moves
 * between three forms: device text with "\n" breaks, application text where "¶" marks a break the
 * user asked for, and text-box text where Environment.NewLine pairs are also inserted wherever a
 * line is too wide to display. ConvertToTextBoxString turns device text into text-box text through
 * WrapOwnerText, which breaks lines by summed pixel width. ConvertToDeviceString goes the other
 * way by dropping display newlines and turning markers back into "\n". The table is static and
 * filled by the constructor, so an instance must have been created before any lookup reads it.
 */
using System;

namespace TaldaLia.Device
{
    public class BeaconFont
    {
        /// <summary>
        /// One table entry: the character code a device byte stands for and how many pixels it
        /// takes on a line.
        /// </summary>
        private class Character
        {
            private ushort uniCode;
            private int width;

            public Character(ushort uniCode, int width)
            {
                this.UniCode = uniCode;
                this.Width = width;
            }

            public ushort UniCode
            {
                get { return uniCode; }
                set { uniCode = value; }
            }
            public int Width
            {
                get { return width; }
                set { width = value; }
            }
        };

        /// <summary>
        /// One entry per possible byte value, so any byte read from the device can index the table
        /// directly.
        /// </summary>
        private const int NumberOfDeviceCharacters = 256;

        /// <summary>
        /// Limits for owner text: at most 80 characters in total, 98 pixels per line and 4 lines.
        /// </summary>
        private const int OwnerMaxNumberOfCharacters = 80;
        private const int OwnerMaxNumberOfPixelsPerLine = 98;
        private const int OwnerMaxNumberOfLines = 4;
        /// <summary>
        /// Marks a user-entered line break inside application and text-box strings; it is stored as
        /// "\n" on the device.
        /// </summary>
        private const string NewLineCharacterApplication = "¶";
        private const string NewLineCharacterDevice = "\n";
        private const string CarriageReturnCharacterDevice = "\r";
        /// <summary>
        /// Characters after which WrapOwnerText prefers to break a line: space, hyphen, comma and
        /// semicolon.
        /// </summary>
        private const string WrappingCharacters = " -,;";

        /// <summary>
        /// Indexed by device byte; entries are created by the constructor, so the array holds nulls
        /// until an instance exists.
        /// </summary>
        private static readonly Character[] characters = new Character[NumberOfDeviceCharacters];

        /// <summary>
        /// Created on the first call to Instance and returned by every later call.
        /// </summary>
        private static BeaconFont uniqueInstance = null;

        /// <summary>
        /// Fills the shared static table, so every construction writes the same values again into
        /// the one array that all instances read.
        /// </summary>
        public BeaconFont()
        {
            // Control codes have width zero, so they add no pixels when a line is measured.
            characters[0x00] = new Character(0x00, 0);
            characters[0x01] = new Character(0x01, 0);
            characters[0x02] = new Character(0x02, 0);
            characters[0x03] = new Character(0x03, 0);
            characters[0x04] = new Character(0x04, 0);
            characters[0x05] = new Character(0x05, 0);
            characters[0x06] = new Character(0x06, 0);
            characters[0x07] = new Character(0x07, 0);
            characters[0x08] = new Character(0x08, 0);
            characters[0x09] = new Character(0x09, 0);
            characters[0x0A] = new Character(0x0A, 0);
            characters[0x0B] = new Character(0x0B, 0);
            characters[0x0C] = new Character(0x0C, 0);
            characters[0x0D] = new Character(0x0D, 0);
            characters[0x0E] = new Character(0x0E, 0);
            characters[0x0F] = new Character(0x0F, 0);
            characters[0x10] = new Character(0x10, 0);
            characters[0x11] = new Character(0x11, 0);
            characters[0x12] = new Character(0x12, 0);
            characters[0x13] = new Character(0x13, 0);
            characters[0x14] = new Character(0x14, 0);
            characters[0x15] = new Character(0x15, 0);
            characters[0x16] = new Character(0x16, 0);
            characters[0x17] = new Character(0x17, 0);
            characters[0x18] = new Character(0x18, 0);
            characters[0x19] = new Character(0x19, 0);
            characters[0x1A] = new Character(0x1A, 0);
            characters[0x1B] = new Character(0x1B, 0);
            characters[0x1C] = new Character(0x1C, 0);
            characters[0x1D] = new Character(0x1D, 0);
            characters[0x1E] = new Character(0x1E, 0);
            characters[0x1F] = new Character(0x1F, 0);
            // From here widths are nonzero; for example "Hi" measures 8 + 3 = 11 pixels.
            characters[0x20] = new Character(0x20, 0x04);
            characters[0x21] = new Character(0x21, 0x03);
            characters[0x22] = new Character(0x22, 0x07);
            characters[0x23] = new Character(0x23, 0x09);
            characters[0x24] = new Character(0x24, 0x07);
            characters[0x25] = new Character(0x25, 0x0C);
            characters[0x26] = new Character(0x26, 0x08);
            characters[0x27] = new Character(0x27, 0x03);
            characters[0x28] = new Character(0x28, 0x04);
            characters[0x29] = new Character(0x29, 0x04);
            characters[0x2A] = new Character(0x2A, 0x08);
            characters[0x2B] = new Character(0x2B, 0x07);
            characters[0x2C] = new Character(0x2C, 0x04);
            characters[0x2D] = new Character(0x2D, 0x06);
            characters[0x2E] = new Character(0x2E, 0x03);
            characters[0x2F] = new Character(0x2F, 0x05);
            characters[0x30] = new Character(0x30, 0x08);
            characters[0x31] = new Character(0x31, 0x08);
            characters[0x32] = new Character(0x32, 0x08);
            characters[0x33] = new Character(0x33, 0x08);
            characters[0x34] = new Character(0x34, 0x08);
            characters[0x35] = new Character(0x35, 0x08);
            characters[0x36] = new Character(0x36, 0x08);
            characters[0x37] = new Character(0x37, 0x08);
            characters[0x38] = new Character(0x38, 0x08);
            characters[0x39] = new Character(0x39, 0x08);
            characters[0x3A] = new Character(0x3A, 0x03);
            characters[0x3B] = new Character(0x3B, 0x04);
            characters[0x3C] = new Character(0x3C, 0x07);
            characters[0x3D] = new Character(0x3D, 0x07);
            characters[0x3E] = new Character(0x3E, 0x07);
            characters[0x3F] = new Character(0x3F, 0x07);
            characters[0x40] = new Character(0x40, 0x0C);
            characters[0x41] = new Character(0x41, 0x08);
            characters[0x42] = new Character(0x42, 0x08);
            characters[0x43] = new Character(0x43, 0x08);
            characters[0x44] = new Character(0x44, 0x08);
            characters[0x45] = new Character(0x45, 0x08);
            characters[0x46] = new Character(0x46, 0x08);
            characters[0x47] = new Character(0x47, 0x08);
            characters[0x48] = new Character(0x48, 0x08);
            characters[0x49] = new Character(0x49, 0x03);
            characters[0x4A] = new Character(0x4A, 0x07);
            characters[0x4B] = new Character(0x4B, 0x08);
            characters[0x4C] = new Character(0x4C, 0x08);
            characters[0x4D] = new Character(0x4D, 0x09);
            characters[0x4E] = new Character(0x4E, 0x08);
            characters[0x4F] = new Character(0x4F, 0x08);
            characters[0x50] = new Character(0x50, 0x08);
            characters[0x51] = new Character(0x51, 0x08);
            characters[0x52] = new Character(0x52, 0x08);
            characters[0x53] = new Character(0x53, 0x08);
            characters[0x54] = new Character(0x54, 0x07);
            characters[0x55] = new Character(0x55, 0x08);
            characters[0x56] = new Character(0x56, 0x08);
            characters[0x57] = new Character(0x57, 0x08);
            characters[0x58] = new Character(0x58, 0x08);
            characters[0x59] = new Character(0x59, 0x07);
            characters[0x5A] = new Character(0x5A, 0x08);
            characters[0x5B] = new Character(0x5B, 0x04);
            characters[0x5C] = new Character(0x5C, 0x05);
            characters[0x5D] = new Character(0x5D, 0x04);
            characters[0x5E] = new Character(0x5E, 0x06);
            characters[0x5F] = new Character(0x5F, 0x09);
            characters[0x60] = new Character(0x60, 0x05);
            characters[0x61] = new Character(0x61, 0x08);
            characters[0x62] = new Character(0x62, 0x08);
            characters[0x63] = new Character(0x63, 0x07);
            characters[0x64] = new Character(0x64, 0x08);
            characters[0x65] = new Character(0x65, 0x08);
            characters[0x66] = new Character(0x66, 0x06);
            characters[0x67] = new Character(0x67, 0x08);
            characters[0x68] = new Character(0x68, 0x08);
            characters[0x69] = new Character(0x69, 0x03);
            characters[0x6A] = new Character(0x6A, 0x04);
            characters[0x6B] = new Character(0x6B, 0x08);
            characters[0x6C] = new Character(0x6C, 0x03);
            characters[0x6D] = new Character(0x6D, 0x09);
            characters[0x6E] = new Character(0x6E, 0x08);
            characters[0x6F] = new Character(0x6F, 0x08);
            characters[0x70] = new Character(0x70, 0x08);
            characters[0x71] = new Character(0x71, 0x08);
            characters[0x72] = new Character(0x72, 0x06);
            characters[0x73] = new Character(0x73, 0x07);
            characters[0x74] = new Character(0x74, 0x06);
            characters[0x75] = new Character(0x75, 0x08);
            characters[0x76] = new Character(0x76, 0x08);
            characters[0x77] = new Character(0x77, 0x08);
            characters[0x78] = new Character(0x78, 0x08);
            characters[0x79] = new Character(0x79, 0x08);
            characters[0x7A] = new Character(0x7A, 0x08);
            characters[0x7B] = new Character(0x7B, 0x05);
            characters[0x7C] = new Character(0x7C, 0x03);
            characters[0x7D] = new Character(0x7D, 0x05);
            characters[0x7E] = new Character(0x7E, 0x06);
            characters[0x7F] = new Character(0x7F, 0x00);
            characters[0x80] = new Character(0x80, 0x00);
            // From here some device bytes map to a character code different from their own index,
            // which is why lookups by character search the table instead of indexing it.
            characters[0x81] = new Character(0xFF61, 0x06);
            characters[0x82] = new Character(0xFF62, 0x06);
            characters[0x83] = new Character(0xFF63, 0x06);
            characters[0x84] = new Character(0xFF64, 0x05);
            characters[0x85] = new Character(0xFF65, 0x05);
            characters[0x86] = new Character(0xFF66, 0x07);
            characters[0x87] = new Character(0xFF67, 0x07);
            characters[0x88] = new Character(0xFF68, 0x07);
            characters[0x89] = new Character(0xFF69, 0x07);
            characters[0x8A] = new Character(0xFF6A, 0x07);
            characters[0x8B] = new Character(0xFF6B, 0x07);
            characters[0x8C] = new Character(0xFF6C, 0x07);
            characters[0x8D] = new Character(0xFF6D, 0x07);
            characters[0x8E] = new Character(0xFF6E, 0x05);
            characters[0x8F] = new Character(0xFF6F, 0x07);
            characters[0x90] = new Character(0xFF70, 0x07);
            characters[0x91] = new Character(0xFF71, 0x09);
            characters[0x92] = new Character(0xFF72, 0x08);
            characters[0x93] = new Character(0xFF73, 0x07);
            characters[0x94] = new Character(0xFF74, 0x09);
            characters[0x95] = new Character(0xFF75, 0x09);
            characters[0x96] = new Character(0xFF76, 0x07);
            characters[0x97] = new Character(0xFF77, 0x09);
            characters[0x98] = new Character(0xFF78, 0x08);
            characters[0x99] = new Character(0xFF79, 0x09);
            characters[0x9A] = new Character(0xFF7A, 0x07);
            characters[0x9B] = new Character(0xFF7B, 0x09);
            characters[0x9C] = new Character(0xFF7C, 0x08);
            characters[0x9D] = new Character(0xFF7D, 0x09);
            characters[0x9E] = new Character(0xFF7E, 0x08);
            characters[0x9F] = new Character(0xFF7F, 0x07);
            characters[0xA0] = new Character(0xA0, 0x04);
            characters[0xA1] = new Character(0xA1, 0x03);
            characters[0xA2] = new Character(0xFF82, 0x09);
            characters[0xA3] = new Character(0xFF83, 0x09);
            characters[0xA4] = new Character(0xFF84, 0x08);
            characters[0xA5] = new Character(0xFF85, 0x09);
            characters[0xA6] = new Character(0xFF86, 0x09);
            characters[0xA7] = new Character(0xFF87, 0x07);
            characters[0xA8] = new Character(0xFF88, 0x09);
            characters[0xA9] = new Character(0xFF89, 0x07);
            characters[0xAA] = new Character(0xFF8A, 0x09);
            characters[0xAB] = new Character(0xFF8B, 0x07);
            characters[0xAC] = new Character(0xAC, 0x07);
            characters[0xAD] = new Character(0xAD, 0x04);
            characters[0xAE] = new Character(0xFF8E, 0x09);
            characters[0xAF] = new Character(0xFF8F, 0x09);
            characters[0xB0] = new Character(0xFF90, 0x07);
            characters[0xB1] = new Character(0xFF91, 0x08);
            characters[0xB2] = new Character(0xFF92, 0x08);
            characters[0xB3] = new Character(0xFF93, 0x08);
            characters[0xB4] = new Character(0xFF94, 0x08);
            characters[0xB5] = new Character(0xFF95, 0x08);
            characters[0xB6] = new Character(0xFF96, 0x07);
            characters[0xB7] = new Character(0xFF97, 0x07);
            characters[0xB8] = new Character(0xFF98, 0x06);
            characters[0xB9] = new Character(0xFF99, 0x09);
            characters[0xBA] = new Character(0xFF9A, 0x07);
            characters[0xBB] = new Character(0xFF9B, 0x07);
            characters[0xBC] = new Character(0x0152, 0x09);
            characters[0xBD] = new Character(0x0153, 0x0A);
            characters[0xBE] = new Character(0x0178, 0x07);
            characters[0xBF] = new Character(0xBF, 0x07);
            characters[0xC0] = new Character(0xC0, 0x08);
            characters[0xC1] = new Character(0xC1, 0x08);
            characters[0xC2] = new Character(0xC2, 0x08);
            characters[0xC3] = new Character(0xC3, 0x08);
            characters[0xC4] = new Character(0xC4, 0x08);
            characters[0xC5] = new Character(0xC5, 0x08);
            characters[0xC6] = new Character(0xC6, 0x0A);
            characters[0xC7] = new Character(0xC7, 0x07);
            characters[0xC8] = new Character(0xC8, 0x06);
            characters[0xC9] = new Character(0xC9, 0x06);
            characters[0xCA] = new Character(0xCA, 0x06);
            characters[0xCB] = new Character(0xCB, 0x06);
            characters[0xCC] = new Character(0xCC, 0x04);
            characters[0xCD] = new Character(0xCD, 0x04);
            characters[0xCE] = new Character(0xCE, 0x05);
            characters[0xCF] = new Character(0xCF, 0x07);
            characters[0xD0] = new Character(0xFF80, 0x07);
            characters[0xD1] = new Character(0xD1, 0x08);
            characters[0xD2] = new Character(0xD2, 0x08);
            characters[0xD3] = new Character(0xD3, 0x08);
            characters[0xD4] = new Character(0xD4, 0x08);
            characters[0xD5] = new Character(0xD5, 0x08);
            characters[0xD6] = new Character(0xD6, 0x08);
            characters[0xD7] = new Character(0xFF81, 0x09);
            characters[0xD8] = new Character(0xD8, 0x0A);
            characters[0xD9] = new Character(0xD9, 0x08);
            characters[0xDA] = new Character(0xDA, 0x08);
            characters[0xDB] = new Character(0xDB, 0x08);
            characters[0xDC] = new Character(0xDC, 0x08);
            characters[0xDD] = new Character(0xFF8C, 0x07);
            characters[0xDE] = new Character(0xFF8D, 0x09);
            characters[0xDF] = new Character(0xDF, 0x08);
            characters[0xE0] = new Character(0xE0, 0x08);
            characters[0xE1] = new Character(0xE1, 0x08);
            characters[0xE2] = new Character(0xE2, 0x08);
            characters[0xE3] = new Character(0xE3, 0x08);
            characters[0xE4] = new Character(0xE4, 0x08);
            characters[0xE5] = new Character(0xE5, 0x08);
            characters[0xE6] = new Character(0xE6, 0x09);
            characters[0xE7] = new Character(0xE7, 0x07);
            characters[0xE8] = new Character(0xE8, 0x08);
            characters[0xE9] = new Character(0xE9, 0x08);
            characters[0xEA] = new Character(0xEA, 0x08);
            characters[0xEB] = new Character(0xEB, 0x08);
            characters[0xEC] = new Character(0xEC, 0x04);
            characters[0xED] = new Character(0xED, 0x05);
            characters[0xEE] = new Character(0xEE, 0x05);
            characters[0xEF] = new Character(0xEF, 0x05);
            characters[0xF0] = new Character(0xFF9C, 0x07);
            characters[0xF1] = new Character(0xF1, 0x08);
            characters[0xF2] = new Character(0xF2, 0x08);
            characters[0xF3] = new Character(0xF3, 0x08);
            characters[0xF4] = new Character(0xF4, 0x08);
            characters[0xF5] = new Character(0xF5, 0x08);
            characters[0xF6] = new Character(0xF6, 0x08);
            characters[0xF7] = new Character(0xFF9D, 0x08);
            characters[0xF8] = new Character(0xF8, 0x09);
            characters[0xF9] = new Character(0xF9, 0x08);
            characters[0xFA] = new Character(0xFA, 0x08);
            characters[0xFB] = new Character(0xFB, 0x08);
            characters[0xFC] = new Character(0xFC, 0x08);
            characters[0xFD] = new Character(0xFF9E, 0x06);
            characters[0xFE] = new Character(0xFF9F, 0x06);
            characters[0xFF] = new Character(0xFF, 0x08);
        }

        /// <summary>
        /// Sums the pixel widths of every character in one line and checks the total against the
        /// 98-pixel limit; characters not found in the table add no width.
        /// </summary>
        private bool IsOwnerTextLineValid(string input)
        {
            int textNumberOfPixels = 0;

            for (int j = 0; j < input.Length; j++)
            {
                ushort character = input[j];

                // The search does not stop at the first match, so a code listed under several
                // bytes would add its width once per listing.
                for (int i = 0; i < NumberOfDeviceCharacters - 1; i++)
                {
                    if (character == characters[i].UniCode)
                    {
                        textNumberOfPixels += characters[i].Width;
                    }
                }
            }

            // Twelve digits at 8 pixels each give 96 and pass; a thirteenth gives 104 and fails.
            return (textNumberOfPixels <= OwnerMaxNumberOfPixelsPerLine);
        }

        /// <summary>
        /// Counts the positions where newLine occurs in input, checking every starting index in
        /// turn.
        /// </summary>
        private int GetNumberOfNewlines(string input, string newLine)
        {
            int numberOfNewlines = 0;

            for (int i = 0; i < input.Length; i++)
            {
                // Near the end of input Substring throws because fewer than newLine.Length
                // characters remain; the empty catch lets those positions count as no match.
                try
                {
                    if (input.Substring(i, newLine.Length) == newLine)
                    {
                        numberOfNewlines++;
                    }
                }
                catch (Exception)
                {
                }
            }

            return numberOfNewlines;
        }

        /// <summary>
        /// Reports whether the character code appears in the table, that is, whether it can be
        /// stored on the device.
        /// </summary>
        public bool IsCharacterValid(ushort character)
        {
            for (int i = 0; i < NumberOfDeviceCharacters - 1; i++)
            {
                if (character == characters[i].UniCode)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts characters with display newlines removed, so "¶" markers still count toward the
        /// 80-character limit.
        /// </summary>
        public bool IsOwnerNumberOfCharactersValid(string text)
        {
            if (text.Replace(Environment.NewLine, "").Length > OwnerMaxNumberOfCharacters)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds text so no line exceeds the pixel limit, inserting Environment.NewLine after
        /// the last wrapping character where the next word fits on a line of its own, at the
        /// overflowing character otherwise, and after each "¶" marker. cursorOffset is set to 2
        /// when an inserted newline lands at or before the cursor, so the caller can move the
        /// cursor past it.
        /// </summary>
        public string WrapOwnerText(string inputString, int cursorPosition, ref int cursorOffset)
        {
            int newLinesAdded = 0;
            string result = "";
            // Existing "\r" and "\n" are stripped so lines are measured only on visible
            // characters; "¶" markers stay and drive the breaks again.
            string input = inputString.Replace(CarriageReturnCharacterDevice, "");
            input = input.Replace(NewLineCharacterDevice, "");
            // Each stripped "\r\n" pair removes two characters, so halving gives the number of
            // breaks already present: "ab\r\ncd" has length 6, the stripped text 4, giving 1.
            int numOfNewLines = (inputString.Length - input.Length) / 2;
            int newLinePrevPos = 0;
            int prevWrappingPositionOriginal = 0;

            // i is the end index of the candidate line input[newLinePrevPos, i), so each step
            // measures the current line with one more character added.
            for (int i = 1; i <= input.Length; i++)
            {
                // Holds the index just after the last wrapping character seen, where a soft break
                // can go.
                if (WrappingCharacters.IndexOf(input.Substring(i - 1, 1)) != -1)
                {
                    //remember the position after the last wrapping character
                    prevWrappingPositionOriginal = i;
                }
                // Only the current line since the last break is measured, so the cost grows with
                // line length, not with the whole text.
                if (IsOwnerTextLineValid(input.Substring(newLinePrevPos, i - newLinePrevPos)) == false)
                {
                    //check for the next whitespace characters to divide
                    int getNextWrappingPositionOriginal = input.IndexOfAny(WrappingCharacters.ToCharArray(), prevWrappingPositionOriginal);
                    //if char found is before the whitesapce original
                    if (getNextWrappingPositionOriginal < prevWrappingPositionOriginal)
                        getNextWrappingPositionOriginal = prevWrappingPositionOriginal;
                    // Soft break: with "aaaaaaaaaa bbb" the line overflows at the second b (100
                    // pixels), the last space ends at 11 and no later wrapping character exists,
                    // so the next word is measured as empty and fits; "aaaaaaaaaa " is emitted
                    // with a newline and "bbb" starts the next line.
                    if ((prevWrappingPositionOriginal > newLinePrevPos) && IsOwnerTextLineValid(input.Substring(prevWrappingPositionOriginal, getNextWrappingPositionOriginal - prevWrappingPositionOriginal)) == true)
                    {
                        result += input.Substring(newLinePrevPos, prevWrappingPositionOriginal - newLinePrevPos);
                        result += Environment.NewLine;
                        // Each newline added so far is two characters, so this gives the break
                        // position in the cursor's text; it only counts once more breaks have been
                        // added than the input already held.
                        if ((cursorPosition >= prevWrappingPositionOriginal + (2 * newLinesAdded)) && newLinesAdded + 1 > numOfNewLines)
                        {
                            cursorOffset = 2;
                        }
                        newLinesAdded++;
                        // i is not reset, so measuring goes on from the new line start with the
                        // characters already scanned.
                        newLinePrevPos = prevWrappingPositionOriginal;
                    }
                    // Do not break already wrapped newline.
                    else if (i < input.Length - 1 && input.Substring(i - 1, 1) == NewLineCharacterApplication)
                    {
                        // The line ends exactly at a "¶" marker: it is emitted through the marker
                        // and the next line starts right after it.
                        result += input.Substring(newLinePrevPos, i - newLinePrevPos);
                        if (i <= input.Length - 1)
                        {
                            result += Environment.NewLine;
                            newLinesAdded++;
                        }
                        // The extra step skips the wrapping-character check for the character just
                        // after the marker.
                        i++;
                        newLinePrevPos = i - 1;
                        prevWrappingPositionOriginal = newLinePrevPos;
                    }
                    else
                    {
                        // Hard break: the character that caused the overflow is left out and
                        // starts the next line; thirteen digits give twelve digits, a newline and
                        // one digit.
                        result += input.Substring(newLinePrevPos, i - newLinePrevPos - 1);
                        if (i <= input.Length)
                        {
                            result += Environment.NewLine;
                            // Here the cursor must sit exactly at the break, unlike the soft-break
                            // test above.
                            if ((cursorPosition == i + (2 * newLinesAdded)))
                            {
                                cursorOffset = 2;
                            }
                            newLinesAdded++;
                        }
                        // The new line begins at the overflowing character, and the soft-break
                        // anchor moves with it so no break falls before the line start.
                        newLinePrevPos = i - 1;
                        prevWrappingPositionOriginal = newLinePrevPos;
                    }
                }
                else //IsOwnerTextLineValid
                {
                    // A fitting line still breaks right after a "¶" marker, keeping the user's own
                    // line breaks.
                    if (input.Substring(i - 1, 1) == NewLineCharacterApplication)
                    {
                        result += input.Substring(newLinePrevPos, i - newLinePrevPos);
                        result += Environment.NewLine;
                        if ((cursorPosition == i + (2 * newLinesAdded)))
                        {
                            cursorOffset = 2;
                        }
                        newLinesAdded++;
                        // The marker stays at the end of the emitted line, and the next line
                        // begins after it.
                        newLinePrevPos = i;
                        prevWrappingPositionOriginal = newLinePrevPos;
                    }
                }
            }

            // The rest after the last break is trimmed from the right until it fits; any cut-off
            // part goes on one more line without being measured again.
            int length = input.Length - newLinePrevPos;
            bool lineTooLong = false;
            while (!IsOwnerTextLineValid(input.Substring(newLinePrevPos, length)))
            {
                length--;
                lineTooLong = true;
            }
            result += input.Substring(newLinePrevPos, length);
            if (lineTooLong)
            {
                result += Environment.NewLine;
                result += input.Substring(newLinePrevPos + length);
            }
            // Once four or more breaks were added a trailing newline is dropped; the 2 matches the
            // length of a two-character Environment.NewLine.
            if ((newLinesAdded >= OwnerMaxNumberOfLines) && (result.Substring(result.Length - 2) == Environment.NewLine))
                result = result.Substring(0, result.Length - 2);

            return result;
        }

        /// <summary>
        /// Allows at most three breaks, that is four lines, counted as markers and as display
        /// newlines separately; when newAdded is true a break is about to be added, so three
        /// existing breaks already fail.
        /// </summary>
        public bool IsNumberOfLinesValid(string input, bool newAdded)
        {
            if ((GetNumberOfNewlines(input, NewLineCharacterApplication) >= 3) & newAdded)
            {
                return false;
            }
            if ((GetNumberOfNewlines(input, Environment.NewLine) >= 3) & newAdded)
            {
                return false;
            }
            if (GetNumberOfNewlines(input, NewLineCharacterApplication) > 3)
            {
                return false;
            }
            if (GetNumberOfNewlines(input, Environment.NewLine) > 3)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the two characters at position with a "¶" marker: "ab\r\ncd" at position 2
        /// gives "ab¶cd"; position plus 2 must not pass the end of input.
        /// </summary>
        public string InsertNewline(string input, int position)
        {
            return (input.Substring(0, position) + NewLineCharacterApplication + input.Substring(position + 2));
        }

        /// <summary>
        /// Drops the newlines added for display and turns each marker into the device newline, so
        /// only the user's breaks reach the device.
        /// </summary>
        public string ConvertToDeviceString(string input)
        {
            string result = input.Replace(Environment.NewLine, "");

            return result.Replace(NewLineCharacterApplication, NewLineCharacterDevice);
        }

        /// <summary>
        /// Device newlines become a marker followed by a display newline, then the text is wrapped
        /// with the cursor at 0, so cursorOffset is discarded.
        /// </summary>
        public string ConvertToTextBoxString(string input)
        {
            int cursorOffset = 0;
            string result = WrapOwnerText(input.Replace(NewLineCharacterDevice, (NewLineCharacterApplication + Environment.NewLine)), 0, ref cursorOffset);

            // Cuts at the last display newline until at most three remain; for five newlines it
            // cuts twice, dropping the text after each removed one.
            while (GetNumberOfNewlines(result, Environment.NewLine) > 3)
            {
                result = result.Substring(0, result.LastIndexOf(Environment.NewLine));
            }

            return result;
        }

        /// <summary>
        /// Replaces "\n" and "\r" separately, so a "\r\n" pair becomes two copies of replace:
        /// "a\r\nb" with " " gives "a  b".
        /// </summary>
        public string ReplaceDeviceNewlines(string input, string replace)
        {
            string result = input.Replace(NewLineCharacterDevice, replace);

            return result.Replace(CarriageReturnCharacterDevice, replace);
        }
        public string ReplaceApplicationNewlines(string input, string replace)
        {
            return input.Replace(NewLineCharacterApplication, replace);
        }

        /// <summary>
        /// Turns a device byte buffer into text by indexing the table with each byte, reading up to
        /// the first zero byte or the end of the buffer.
        /// </summary>
        public string ConvertByteArrayToString(byte[] input)
        {
            string result = "";

            for (int j = 0; j < input.Length; j++)
            {
                // A zero byte ends the text, so bytes after it are ignored even if nonzero.
                if (input[j] == 0) break;
                ushort character = characters[input[j]].UniCode;
                result += Convert.ToChar(character).ToString();
            }

            return result;
        }

        /// <summary>
        /// Builds a zero-filled buffer of the given length and writes each character's table index
        /// at the same position; characters not in the table stay 0, which ConvertByteArrayToString
        /// reads as the end of the text.
        /// </summary>
        public byte[] ConvertStringToByteArray(string input, int length)
        {
            byte[] result = new byte[length];

            for (int i = 0; i < length; i++)
            {
                result[i] = 0;
            }

            // The input must be no longer than length, since matched characters are written at
            // their own positions in the buffer.
            for (int j = 0; j < input.Length; j++)
            {
                ushort character = input[j];

                for (int i = 0; i < NumberOfDeviceCharacters - 1; i++)
                {
                    if (character == characters[i].UniCode)
                    {
                        result[j] = (byte)i;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the shared instance, creating it on the first call, which also fills the static
        /// table.
        /// </summary>
        public static BeaconFont Instance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new BeaconFont();
            }

            return uniqueInstance;
        }
    }
}

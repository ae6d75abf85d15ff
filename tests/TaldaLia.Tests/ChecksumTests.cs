/*
 * Checks CRC16 and CRC32 against their check values for the ASCII digits 1 to 9, fed in pieces or
 * taken from inside a larger buffer.
 */
using System.Text;
using TaldaLia.Auxiliary;
using Xunit;

namespace TaldaLia.Tests
{
    public class ChecksumTests
    {
        private static readonly byte[] checkInput = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void Crc16BuiltUpPacketByPacketGivesTheCheckValue()
        {
            CRC16 crc = new CRC16();
            // State carries across Update calls until Complete.
            crc.Update(checkInput, 0, 4);
            crc.Update(checkInput, 4, 5);
            Assert.Equal(0x29B1, crc.Complete());
        }

        [Fact]
        public void Crc32GivesTheCheckValue()
        {
            // Offset 2 and count 9 skip the framing bytes.
            byte[] framed = Encoding.ASCII.GetBytes("xx123456789x");
            Assert.Equal(0xCBF43926u, CRC32.Calculate(framed, 2, 9));
        }
    }
}

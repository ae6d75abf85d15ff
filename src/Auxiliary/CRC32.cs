using System;

namespace TaldaLia.Auxiliary
{
	/// <summary>
	/// CRC-32/ISO-HDLC, the CRC-32 of zlib and Ethernet: polynomial 0x04C11DB7 (reflected
	/// 0xEDB88320), initial value 0xFFFFFFFF, input and output reflected, final XOR 0xFFFFFFFF.
	/// Check value: 0xCBF43926 for the ASCII bytes "123456789". A firmware file stores it little
	/// endian in its header.
	/// </summary>
	public abstract class CRC32
	{
		private const UInt32 PolynomialReflected = 0xEDB88320;

		private static readonly UInt32[] table = CreateTable();

		/// <summary>
		/// The checksum of length bytes of data, starting at offset.
		/// </summary>
		public static UInt32 Calculate(byte[] data, int offset, int length)
		{
			UInt32 crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + length; i++)
			{
				crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFF;
		}

		private static UInt32[] CreateTable()
		{
			UInt32[] crcTable = new UInt32[256];
			for (UInt32 n = 0; n < 256; n++)
			{
				UInt32 c = n;
				for (int bit = 0; bit < 8; bit++)
				{
					if ((c & 1) != 0)
						c = PolynomialReflected ^ (c >> 1);
					else
						c = c >> 1;
				}
				crcTable[n] = c;
			}
			return crcTable;
		}
	}
}

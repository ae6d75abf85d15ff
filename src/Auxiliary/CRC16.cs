using System;

namespace TaldaLia.Auxiliary
{
	/// <summary>
	/// CRC-16/CCITT-FALSE: polynomial 0x1021, initial value 0xFFFF, no reflection, no final XOR.
	/// Check value: 0x29B1 for the ASCII bytes "123456789". The checksum of a firmware or picture
	/// upload is built up packet by packet with Update and read once with Complete; the finish
	/// commands send it big endian.
	/// </summary>
	public class CRC16
	{
		private const ushort Polynomial = 0x1021;
		private const ushort InitialValue = 0xFFFF;

		private ushort crc;

		public CRC16()
		{
			crc = InitialValue;
		}

		/// <summary>
		/// Adds count bytes of data, starting at offset.
		/// </summary>
		public void Update(byte[] data, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= (ushort)(data[i] << 8);
				for (int bit = 0; bit < 8; bit++)
				{
					if ((crc & 0x8000) != 0)
						crc = (ushort)((crc << 1) ^ Polynomial);
					else
						crc = (ushort)(crc << 1);
				}
			}
		}

		/// <summary>
		/// The checksum of all bytes added so far. The state is kept, so later Update calls go on
		/// from it.
		/// </summary>
		public UInt16 Complete()
		{
			return crc;
		}
	}
}

/*
 * Static helpers that pack and unpack 16- and 32-bit unsigned integers into byte arrays at a given
 * offset, in either little-endian or big-endian byte order. A reader and a writer of the same
 * width and order undo each other. No method checks bounds, so offset plus width must fit in the
 * array, otherwise the indexer throws IndexOutOfRangeException.
 */
namespace TaldaLia.Auxiliary
{
	public abstract class ByteArrayHelper
	{
		public static uint ReadUInt32LittleEndian(byte[] bufferData, int bufferOffset)
		{
			// Example: bytes 0x78,0x56,0x34,0x12 give 0x12345678. Shifting the last byte left by
			// 24 can produce a negative int, and the uint cast reinterprets it back to the
			// intended bit pattern.
			return (uint)(bufferData[bufferOffset] | (bufferData[bufferOffset + 1] << 8) | (bufferData[bufferOffset + 2] << 16) | (bufferData[bufferOffset + 3] << 24));
		}

		public static ushort ReadUInt16LittleEndian(byte[] bufferData, int bufferOffset)
		{
			return (ushort)(bufferData[bufferOffset] | (bufferData[bufferOffset + 1] << 8));
		}

		public static uint ReadUInt32BigEndian(byte[] bufferData, int bufferOffset)
		{
			// The most significant byte comes first, so bytes 0x12,0x34,0x56,0x78 give 0x12345678.
			return (uint)((bufferData[bufferOffset] << 24) | (bufferData[bufferOffset + 1] << 16) | (bufferData[bufferOffset + 2] << 8) | bufferData[bufferOffset + 3]);
		}

		public static ushort ReadUInt16BigEndian(byte[] bufferData, int bufferOffset)
		{
			return (ushort)((bufferData[bufferOffset] << 8) | bufferData[bufferOffset + 1]);
		}

		public static void WriteUInt32LittleEndian(uint data, byte[] bufferData, int bufferOffset)
		{
			// Each cast to byte keeps only the low eight bits of the shifted value, so buffer byte
			// k receives bits 8k to 8k+7.
			bufferData[bufferOffset + 0] = (byte)(data >> 0);
			bufferData[bufferOffset + 1] = (byte)(data >> 8);
			bufferData[bufferOffset + 2] = (byte)(data >> 16);
			bufferData[bufferOffset + 3] = (byte)(data >> 24);
		}

		public static void WriteUInt16LittleEndian(ushort data, byte[] bufferData, int bufferOffset)
		{
			bufferData[bufferOffset + 0] = (byte)(data >> 0);
			bufferData[bufferOffset + 1] = (byte)(data >> 8);
		}

		public static void WriteUInt32BigEndian(uint data, byte[] bufferData, int bufferOffset)
		{
			bufferData[bufferOffset + 0] = (byte)(data >> 24);
			bufferData[bufferOffset + 1] = (byte)(data >> 16);
			bufferData[bufferOffset + 2] = (byte)(data >> 8);
			bufferData[bufferOffset + 3] = (byte)(data >> 0);
		}

		public static void WriteUInt16BigEndian(ushort data, byte[] bufferData, int bufferOffset)
		{
			bufferData[bufferOffset + 0] = (byte)(data >> 8);
			bufferData[bufferOffset + 1] = (byte)(data >> 0);
		}
	}
}

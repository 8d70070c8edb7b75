using System;
using System.Text;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Reads fields from a de-armoured AIS payload: one element per payload character, six bits
    /// each, bit 0 the highest bit of element 0. Bit ranges are first and last bit, both included.
    /// Bits past the end of the payload read as 0.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Turns the armoured payload text into six-bit values, one per character.
        /// </summary>
        public static byte[] Dearmour(string payload)
        {
            var result = new byte[payload.Length];
            for (int i = 0; i < payload.Length; i++)
            {
                int v = payload[i] - 48;
                if (v > 40)
                    v -= 8;
                if (v < 0 || v > 63)
                    throw new AisParserException("invalid payload character '" + payload[i] + "'");
                result[i] = (byte)v;
            }
            return result;
        }

        /// <summary>
        /// Unsigned value of the bits first..last, highest bit first.
        /// </summary>
        public static ulong GetULong(byte[] msgBytes, int first, int last)
        {
            ulong value = 0;
            for (int i = first; i <= last; i++)
            {
                int index = i / 6;
                int bit = index < msgBytes.Length ? (msgBytes[index] >> (5 - i % 6)) & 1 : 0;
                value = (value << 1) | (uint)bit;
            }
            return value;
        }

        public static uint GetUInt(byte[] msgBytes, int first, int last)
        {
            return (uint)GetULong(msgBytes, first, last);
        }

        public static byte GetByte(byte[] msgBytes, int first, int last)
        {
            return (byte)GetULong(msgBytes, first, last);
        }

        /// <summary>
        /// Signed two's complement value over the width of the field.
        /// </summary>
        public static int GetInt(byte[] msgBytes, int first, int last)
        {
            int width = last - first + 1;
            long value = (long)GetULong(msgBytes, first, last);
            if ((value & (1L << (width - 1))) != 0)
                value -= 1L << width;
            return (int)value;
        }

        /// <summary>
        /// Six-bit text: values below 32 are '@', 'A'..'_', the rest are ' '..'?'. Padding is kept.
        /// </summary>
        public static string GetString(byte[] msgBytes, int first, int last)
        {
            var text = new StringBuilder();
            for (int i = first; i + 5 <= last; i += 6)
            {
                int v = (int)GetULong(msgBytes, i, i + 5);
                text.Append(v < 32 ? (char)(v + 64) : (char)v);
            }
            return text.ToString();
        }

        /// <summary>
        /// As GetString, but stops at the end of the payload less its fill bits.
        /// </summary>
        public static string GetString(byte[] msgBytes, int first, int last, int fillBits)
        {
            return GetString(msgBytes, first, Math.Min(last, msgBytes.Length * 6 - fillBits - 1));
        }

        /// <summary>
        /// The bits first..last packed eight to a byte, highest bit first; the last byte is padded
        /// with 0 bits.
        /// </summary>
        public static byte[] GetRawData(byte[] msgBytes, int first, int last)
        {
            int count = Math.Max(0, last - first + 1);
            var result = new byte[(count + 7) / 8];
            for (int i = 0; i < count; i++)
            {
                if (GetULong(msgBytes, first + i, first + i) != 0)
                    result[i / 8] |= (byte)(0x80 >> (i % 8));
            }
            return result;
        }
    }
}

using System;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// DGNSS correction data carried by message 17 from bit 80: a header followed by N data
    /// words of 24 bits.
    /// </summary>
    public class AisGNSSData
    {
        public byte MessageType { get; set; }

        public ushort StationId { get; set; }

        public ushort ZCount { get; set; }

        public byte SequenceNumber { get; set; }

        /// <summary>
        /// Number of data words announced in the header
        /// </summary>
        public byte N { get; set; }

        public byte Health { get; set; }

        /// <summary>
        /// The data words that are present in the payload
        /// </summary>
        public uint[] DataWords { get; set; }

        public static AisGNSSData Parse(Byte[] msgBytes)
        {
            var result = new AisGNSSData();
            result.MessageType = StringHelper.GetByte(msgBytes, 80, 85);
            result.StationId = (ushort)StringHelper.GetUInt(msgBytes, 86, 95);
            result.ZCount = (ushort)StringHelper.GetUInt(msgBytes, 96, 108);
            result.SequenceNumber = StringHelper.GetByte(msgBytes, 109, 111);
            result.N = StringHelper.GetByte(msgBytes, 112, 116);
            result.Health = StringHelper.GetByte(msgBytes, 117, 119);
            int words = Math.Max(0, Math.Min(result.N, (msgBytes.Length * 6 - 120) / 24));
            result.DataWords = new uint[words];
            for (int i = 0; i < words; i++)
                result.DataWords[i] = StringHelper.GetUInt(msgBytes, 120 + i * 24, 143 + i * 24);
            return result;
        }
    }
}

using System;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Class B static data, sent in two parts: part A (PartNumber 0) carries the name, part B
    /// (PartNumber 1) the ship type, call sign and dimensions. Fields of the other part stay empty.
    /// </summary>
    public class AisMessage_24 : AisMessage
    {
        public AisMessage_24()
        {
        }

        public byte PartNumber { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Type of ship and cargo
        /// </summary>
        public byte TypeOfShip { get; set; }

        public string CallSign { get; set; }

        /// <summary>
        /// Distance from the reference point to bow, stern, port and starboard in m
        /// </summary>
        public UInt16 PosrefA { get; set; }
        public UInt16 PosrefB { get; set; }
        public UInt16 PosrefC { get; set; }
        public UInt16 PosrefD { get; set; }

        /// <summary>
        /// Part B's vendor id, unit model and serial number (48..89) are not read here.
        /// </summary>
        public static AisMessage_24 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_24();
            result.PartNumber = StringHelper.GetByte(msgBytes, 38, 39);
            if (result.PartNumber == 0)
            {
                result.Name = StringHelper.GetString(msgBytes, 40, 159).TrimEnd('@', ' ');
            }
            else
            {
                result.TypeOfShip = StringHelper.GetByte(msgBytes, 40, 47);
                result.CallSign = StringHelper.GetString(msgBytes, 90, 131).TrimEnd('@', ' ');
                result.PosrefA = (ushort)StringHelper.GetUInt(msgBytes, 132, 140);
                result.PosrefB = (ushort)StringHelper.GetUInt(msgBytes, 141, 149);
                result.PosrefC = (ushort)StringHelper.GetUInt(msgBytes, 150, 155);
                result.PosrefD = (ushort)StringHelper.GetUInt(msgBytes, 156, 161);
            }
            return result;
        }
    }
}

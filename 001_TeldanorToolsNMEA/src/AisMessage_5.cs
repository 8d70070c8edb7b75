using System;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Class A static and voyage related data. Text fields are returned without their '@'
    /// padding and trailing spaces.
    /// </summary>
    public class AisMessage_5 : AisMessage
    {
        public AisMessage_5()
        {
        }

        /// <summary>
        /// IMO number, 0 when not available
        /// </summary>
        public uint IMO { get; set; }

        public string CallSign { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Type of ship and cargo
        /// </summary>
        public byte TypeOfShip { get; set; }

        /// <summary>
        /// Distance from the reference point to bow, stern, port and starboard in m
        /// </summary>
        public UInt16 PosrefA { get; set; }
        public UInt16 PosrefB { get; set; }
        public UInt16 PosrefC { get; set; }
        public UInt16 PosrefD { get; set; }

        /// <summary>
        /// Estimated time of arrival in UTC: month 0, day 0, hour 24 and minute 60 are not available
        /// </summary>
        public byte EtaMonth { get; set; }
        public byte EtaDay { get; set; }
        public byte EtaHour { get; set; }
        public byte EtaMinute { get; set; }

        /// <summary>
        /// Maximum present static draught in 1/10 m
        /// </summary>
        public byte AisDraught { get; set; }

        /// <summary>
        /// Maximum present static draught in m
        /// </summary>
        public double Draught
        {
            get { return AisDraught / 10.0; }
        }

        public string Destination { get; set; }

        /// <summary>
        /// Bits before 40 and from 270 to 273 (position fixing device) are not read here.
        /// </summary>
        public static AisMessage_5 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_5();
            result.IMO = StringHelper.GetUInt(msgBytes, 40, 69);
            result.CallSign = StringHelper.GetString(msgBytes, 70, 111).TrimEnd('@', ' ');
            result.Name = StringHelper.GetString(msgBytes, 112, 231).TrimEnd('@', ' ');
            result.TypeOfShip = StringHelper.GetByte(msgBytes, 232, 239);
            result.PosrefA = (ushort)StringHelper.GetUInt(msgBytes, 240, 248);
            result.PosrefB = (ushort)StringHelper.GetUInt(msgBytes, 249, 257);
            result.PosrefC = (ushort)StringHelper.GetUInt(msgBytes, 258, 263);
            result.PosrefD = (ushort)StringHelper.GetUInt(msgBytes, 264, 269);
            result.EtaMonth = StringHelper.GetByte(msgBytes, 274, 277);
            result.EtaDay = StringHelper.GetByte(msgBytes, 278, 282);
            result.EtaHour = StringHelper.GetByte(msgBytes, 283, 287);
            result.EtaMinute = StringHelper.GetByte(msgBytes, 288, 293);
            result.AisDraught = StringHelper.GetByte(msgBytes, 294, 301);
            result.Destination = StringHelper.GetString(msgBytes, 302, 421).TrimEnd('@', ' ');
            return result;
        }
    }
}

using System.Linq;
namespace Teldanor.Tools.NMEA {
    /// <summary>
    /// Clomms on management 
    /// </summary>
    public class AisMessage_20 : AisMessage {
        #region properties
        /// <summary>
        /// Slot Increment among the periodic Reservation requests for Transmission Group 4
        /// </summary>
        public ushort Increment4 { get; set; }
        /// <summary>
        /// Transmission time-out
        /// </summary>
        public byte TimeOut4 { get; set; }
        /// <summary>
        /// Number of consecutive slots for transmission group 4
        /// </summary>
        public byte NumberOfSlots4 { get; set; }
        /// <summary>
        /// Offset number from beginning of message to first slot in transmission group 4
        /// </summary>
        public ushort OffsetNumber4 { get; set; }
        /// <summary>
        /// Slot Increment among the periodic Reservation requests for Transmission Group 3
        /// </summary>
        public ushort Increment3 { get; set; }
        /// <summary>
        /// Transmission time-out
        /// </summary>
        public byte TimeOut3 { get; set; }
        /// <summary>
        /// Number of consecutive slots for transmission group 3
        /// </summary>
        public byte NumberOfSlots3 { get; set; }
        /// <summary>
        /// Offset number from beginning of message to first slot in transmission group 3
        /// </summary>
        public ushort OffsetNumber3 { get; set; }
        /// <summary>
        /// Slot Increment among the periodic Reservation requests for Transmission Group 2
        /// </summary>
        public ushort Increment2 { get; set; }
        /// <summary>
        /// Transmission time-out
        /// </summary>
        public byte TimeOut2 { get; set; }
        /// <summary>
        /// Number of consecutive slots for transmission group 2
        /// </summary>
        public byte NumberOfSlots2 { get; set; }
        /// <summary>
        /// Offset number from beginning of message to first slot in transmission group 2
        /// </summary>
        public ushort OffsetNumber2 { get; set; }
        /// <summary>
        /// Slot Increment among the periodic Reservation requests for Transmission Group 1
        /// </summary>
        public ushort Increment1 { get; set; }
        /// <summary>
        /// Transmission time-out
        /// </summary>
        public byte TimeOut1 { get; set; }
        /// <summary>
        /// Number of consecutive slots for transmission group 1
        /// </summary>
        public byte NumberOfSlots1 { get; set; }
        /// <summary>
        /// Offset number from beginning of message to first slot in transmission group 1
        /// </summary>
        public ushort OffsetNumber1 { get; set; }
        #endregion

        #region ctor
        /// <summary>
        /// creates an empty AisMessage 20
        /// </summary>
        public AisMessage_20() : base() {
        }
        #endregion

        /// <summary>
        /// Reads four transmission groups of 30 bits each, laid out back to back from bit 40 to bit
        /// 159. Each group holds a 12-bit offset, a 4-bit slot count, a 3-bit time-out and an
        /// 11-bit increment. Bit positions appear to be inclusive at both ends, so 40..51 is 12
        /// bits. The groups are always read, whatever the message length, so unused trailing groups
        /// come back as whatever StringHelper yields past the data.
        /// </summary>
        public static AisMessage_20 Parse(byte[] msgBytes) {
            AisMessage_20 m = new AisMessage_20();
            // The casts to ushort cannot lose bits here because no field is wider than 12 bits; a
            // 12-bit offset is at most 4095.
            m.OffsetNumber1 = (ushort)StringHelper.GetUInt(msgBytes, 40, 51);
            m.NumberOfSlots1 = StringHelper.GetByte(msgBytes, 52, 55);
            m.TimeOut1 = StringHelper.GetByte(msgBytes, 56, 58);
            m.Increment1 = (ushort)StringHelper.GetUInt(msgBytes, 59, 69);
            // Group 2 starts exactly 30 bits after group 1 (70 = 40 + 30). Groups 3 and 4 follow
            // the same step, at 100 and 130.
            m.OffsetNumber2 = (ushort)StringHelper.GetUInt(msgBytes, 70, 81);
            m.NumberOfSlots2 = StringHelper.GetByte(msgBytes, 82, 85);
            m.TimeOut2 = StringHelper.GetByte(msgBytes, 86, 88);
            m.Increment2 = (ushort)StringHelper.GetUInt(msgBytes, 89, 99);
            m.OffsetNumber3 = (ushort)StringHelper.GetUInt(msgBytes, 100, 111);
            m.NumberOfSlots3 = StringHelper.GetByte(msgBytes, 112, 115);
            m.TimeOut3 = StringHelper.GetByte(msgBytes, 116, 118);
            m.Increment3 = (ushort)StringHelper.GetUInt(msgBytes, 119, 129);
            m.OffsetNumber4 = (ushort)StringHelper.GetUInt(msgBytes, 130, 141);
            m.NumberOfSlots4 = StringHelper.GetByte(msgBytes, 142, 145);
            m.TimeOut4 = StringHelper.GetByte(msgBytes, 146, 148);
            m.Increment4 = (ushort)StringHelper.GetUInt(msgBytes, 149, 159);
            return m;
        }
    }
}

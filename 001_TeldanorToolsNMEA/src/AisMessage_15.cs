namespace Teldanor.Tools.NMEA {
    /// <summary>
    /// Message type 15: <IRA STM-136>. 
    /// Interrogation 
    /// On the call: FIND_ALTERNATIVE_1: 
    /// Contained 40 bit contains MMSI Of the destination on whom will be the query directed. 
    /// In case of the alternative behavior, 
    /// it can still be used for still different purposes, 
    /// (For example, a message about ice conditions for the ice breakers or of something in that kind, but not some normal navigation safety message).
    /// </summary>
    public class AisMessage_15 : AisMessage {
        #region properties
        /// <summary>
        /// MMSI1
        /// </summary>
        public uint DestinationId1 { get; set; }
        /// <summary>
        /// Slot offset 11: Optional slot, offset1 for first interrogation request.
        /// One (n) interrogation message is coded in 12 bits
        /// </summary>
        public ushort SlotOffset11 { get; set; }
        /// <summary>
        /// Message ID 11. Telegram number one an a single rate request (first day rate)
        /// </summary>
        public byte MessageId11 { get; set; }
        /// <summary>
        /// Slot offset 12: Optional slot, offset 2 for first interrogation request.
        /// One (n) interrogation message is coded in 12 bits
        /// </summary>
        public ushort SlotOffset12 { get; set; }
        /// <summary>
        /// Message ID 12. Telegram number 2 In a single rate interrogation (second day rate)
        /// </summary>
        public byte MessageId12 { get; set; }
        /// <summary>
        /// MMSI2. Optional. 
        /// This MMSI address should not be used to request the same information that the first  MMSI address is requesting.
        /// </summary>
        public uint DestinationId2 { get; set; }
        /// <summary>
        /// Slot offset 21. Optional. 
        /// The same coding as the slot offset and the message id on MMSI No1
        /// </summary>
        public ushort SlotOffset21 { get; set; }
        /// <summary>
        /// Message ID 21. Optional (see slot offset 21).
        /// The same coding as message id 1 (slot offset 1) on MMSI address 1.
        /// </summary>
        public byte MessageId21 { get; set; }
        #endregion

        #region ctor
        /// <summary>
        /// creates an empty AisMessage 15
        /// </summary>
        public AisMessage_15()
            : base() {
        }
        #endregion

        /// <summary>
        /// Reads up to two interrogated stations and three requests. The first destination has two
        /// message ID and slot offset pairs, and the second destination has one. Two-bit gaps at
        /// 88..89 and 108..109 are skipped. The optional fields are always read, so a short message
        /// leaves them at whatever StringHelper returns for missing bits.
        /// </summary>
        public static AisMessage_15 Parse(byte[] msgBytes) {
            AisMessage_15 m = new AisMessage_15();
            // The 30-bit destination MMSI fits in a uint with no sign handling.
            m.DestinationId1 = StringHelper.GetUInt(msgBytes, 40, 69);
            m.MessageId11 = StringHelper.GetByte(msgBytes, 70, 75);
            m.SlotOffset11 = (ushort)StringHelper.GetUInt(msgBytes, 76, 87);
            // The second request for the first station starts at 90, not at 88, because of the
            // skipped spare bits.
            m.MessageId12 = StringHelper.GetByte(msgBytes, 90, 95);
            m.SlotOffset12 = (ushort)StringHelper.GetUInt(msgBytes, 96, 107);
            // The second destination begins after the two-bit gap at 108..109.
            m.DestinationId2 = StringHelper.GetUInt(msgBytes, 110, 139);
            m.MessageId21 = StringHelper.GetByte(msgBytes, 140, 145);
            m.SlotOffset21 = (ushort)StringHelper.GetUInt(msgBytes, 146, 157);
            return m;
        }
    }
}

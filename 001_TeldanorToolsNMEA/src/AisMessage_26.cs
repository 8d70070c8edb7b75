namespace Teldanor.Tools.NMEA {
    /// <summary>
    /// Message type 26: <MULTI SLOT BINARY MESSAGE>
    /// </summary>
    public class AisMessage_26 : AisMessage {
        #region properties
        /// <summary>
        /// Communications state. By means of the communication state are allocated TDMA  slots (Base station) reported with increments.  When increment value is 0, the slot is reported once per frame, when increment is 1 every second frame etc.  See also message type 20. Unit slot numbers.
        /// </summary>
        public int CommunicationState { get; set; }
        /// <summary>
        /// Communication state selector flag. From the spreadsheet the students should  decided whether the communication state is coded or if time of day is coded.
        /// 	0 = SOTDMA communication state
        /// 	1= ITDMA communication state
        /// </summary>
        public AisCommunicationStateSelectorFlag CommunicationStateSelectorFlag { get; set; }
        /// <summary>
        /// MMSI. Used as a source and/or destination address field in all following physical short and long AIS messages. (30 bit identity consisting of MIDD-CUX)
        /// </summary>
        public uint DestinationId { get; set; }
        /// <summary>
        /// Binary Data Flag. Reserved for future use.
        /// 0 or absent = structured binary message 
        /// 1 = BinaryData is raw binary which is not specified
        /// </summary>        
        public AisBinaryDataFlag BinaryDataFlag { get; set; }
        /// <summary>
        /// Indicates this message is for broadcast. If this bit is off, then there
        /// will be a destination MMSI included in the data.
        /// </summary>
        public AisDestinationIndicator DestinationIndicator { get; set; }
        /// <summary>
        /// Up to 5 Binary Data slots each of length 24 - 168 bits in length are    transmitted within the Binary AIS Message  
        /// </summary>
        public byte[] BinaryDataSlot1 { get; set; }
        /// <summary>
        /// Up to 5 Binary Data slots each of length 24 - 168 bits in length are    transmitted within the Binary AIS Message  
        /// </summary>
        public byte[] BinaryDataSlot2 { get; set; }
        /// <summary>
        /// Up to 5 Binary Data slots each of length 24 - 168 bits in length are    transmitted within the Binary AIS Message  
        /// </summary>
        public byte[] BinaryDataSlot3 { get; set; }
        /// <summary>
        /// Up to 5 Binary Data slots each of length 24 - 168 bits in length are    transmitted within the Binary AIS Message  
        /// </summary>
        public byte[] BinaryDataSlot4 { get; set; }
        /// <summary>
        /// Up to 5 Binary Data slots each of length 24 - 168 bits in length are    transmitted within the Binary AIS Message  
        /// </summary>
        public byte[] BinaryDataSlot5 { get; set; }
        #endregion

        #region ctor
        /// <summary>
        /// creates an empty AisMessage 26
        /// </summary>
        public AisMessage_26()
            : base() {
        }
        #endregion

        /// <summary>
        /// Decodes up to five binary data slots whose positions depend on the addressing mode. The
        /// communication state is read from the last 20 bits of the payload.
        /// </summary>
        public static AisMessage_26 Parse(byte[] msgBytes, int fillBits = 0) {
            AisMessage_26 m = new AisMessage_26();

            // Bit 38 chooses between broadcast and addressed mode, and this has to be known before
            // any slot offsets can be computed.
            m.DestinationIndicator = (AisDestinationIndicator)StringHelper.GetUInt(msgBytes, 38, 38);
            m.BinaryDataFlag = (AisBinaryDataFlag)StringHelper.GetUInt(msgBytes, 39, 39);
            int start;
            int stop;

            // A broadcast message has no destination MMSI, so data starts right after the flags at
            // bit 40. An addressed message puts a 30-bit MMSI at 40..69, and data starts at 70.
            if (m.DestinationIndicator == AisDestinationIndicator.BroadCast) {
                start = 40;
                // stop is the absolute last bit of slot 1: 147 for a broadcast.
                stop = start + 107;
                m.DestinationId = 0;
            }
            else {
                start = 70;
                stop = start + 77;
                m.DestinationId = StringHelper.GetUInt(msgBytes, 40, 69);
            }
            // Slot 1 is always read, even on a short message.
            m.BinaryDataSlot1 = StringHelper.GetRawData(msgBytes, start, stop);
            // The next slot begins right after slot 1's stop, at 148 for a broadcast or 148 for
            // addressed (70 + 77 + 1).
            start = stop + 1;

            // A further slot is read only if the payload, at 6 bits per byte, extends more than 20
            // bits past the slot's start. Otherwise the remaining slot properties stay null.
            int test = start + 20;
            if ((msgBytes.Length * 6) > test) {
                // Slots 2 to 5 are a fixed 224 bits each (8 * 28). The next start moves by 224
                // each time, so with a broadcast slot 2 covers 148..371 and slot 3 starts at 372.
                stop = start + (8 * 28) - 1;
                m.BinaryDataSlot2 = StringHelper.GetRawData(msgBytes, start, stop);
                start = stop + 1;
                test = start + 20;
            }
            if ((msgBytes.Length * 6) > test) {
                stop = start + (8 * 28) - 1;
                m.BinaryDataSlot3 = StringHelper.GetRawData(msgBytes, start, stop);
                start = stop + 1;
                test = start + 20;
            }
            if ((msgBytes.Length * 6) > test) {
                stop = start + (8 * 28) - 1;
                m.BinaryDataSlot4 = StringHelper.GetRawData(msgBytes, start, stop);
                start = stop + 1;
                test = start + 20;
            }
            if ((msgBytes.Length * 6) > test) {
                stop = start + (8 * 28) - 1;
                m.BinaryDataSlot5 = StringHelper.GetRawData(msgBytes, start, stop);
                start = stop + 1;
                test = start + 20;
            }
            // The selector flag and the 19-bit communication state are the last 20 bits before
            // the fill bits.
            start = msgBytes.Length * 6 - fillBits - 20;
            m.CommunicationStateSelectorFlag = (AisCommunicationStateSelectorFlag)StringHelper.GetUInt(msgBytes, start, start);
            start++;
            m.CommunicationState = (int)StringHelper.GetUInt(msgBytes, start, start + (19 - 1));

            return m;
        }
    }
}

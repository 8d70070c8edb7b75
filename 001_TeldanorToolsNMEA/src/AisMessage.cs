namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Base of every AIS message: the message type (bits 0..5), the repeat indicator (6..7) and
    /// the MMSI (8..37), set by AisVDMMessage.Parse before the message class reads the rest.
    /// </summary>
    public class AisMessage
    {
        public AisMessage()
        {
        }

        public byte MessageType { get; set; }

        public byte RepeatIndicator { get; set; }

        /// <summary>
        /// MMSI of the sending station
        /// </summary>
        public uint UserId { get; set; }
    }
}

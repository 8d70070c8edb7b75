namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Base class for all messages with a position, held in 1/10000 minute (600000 is one degree).
    /// </summary>
    public class ALatLonMessage : AisMessage
    {
        public ALatLonMessage()
        {
            // Until a parser sets them, Longitude reads 181 and Latitude 91 (not available).
            AisLongitude = (int)AisPositionLimits.NotAvailableLon;
            AisLatitude = (int)AisPositionLimits.NotAvailableLat;
        }

        /// <summary>
        /// Copy CTor
        /// </summary>
        public ALatLonMessage(ALatLonMessage source)
        {
            MessageType = source.MessageType;
            RepeatIndicator = source.RepeatIndicator;
            UserId = source.UserId;
            AisLongitude = source.AisLongitude;
            AisLatitude = source.AisLatitude;
        }

        public int AisLongitude { get; set; }

        public int AisLatitude { get; set; }

        /// <summary>
        /// Longitude in degrees, east positive
        /// </summary>
        public double Longitude
        {
            get { return AisLongitude / 600000.0; }
        }

        /// <summary>
        /// Latitude in degrees, north positive
        /// </summary>
        public double Latitude
        {
            get { return AisLatitude / 600000.0; }
        }
    }
}

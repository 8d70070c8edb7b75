/*
 * Decodes a position message with optional GNSS data: Parse reads a signed longitude and latitude,
 * then passes the whole payload to AisGNSSData.Parse only when bits follow.
 */
namespace Teldanor.Tools.NMEA {
    public class AisMessage_17 : ALatLonMessage {
        #region properties
        /// <summary>
        /// Gnss data
        /// </summary>
        public AisGNSSData Data { get; set; }
        #endregion

        #region ctor
        public AisMessage_17()
            : base() {
        }
        #endregion

        public static AisMessage_17 Parse(byte[] msgBytes) {
            AisMessage_17 m = new AisMessage_17();

            // The raw fields are multiplied by 1000 before being stored.
            m.AisLongitude = StringHelper.GetInt(msgBytes, 40, 57) * 1000;
            m.AisLatitude = StringHelper.GetInt(msgBytes, 58, 74) * 1000;
            // Each byte holds 6 bits, so 14 bytes (84 bits) yields Data, while 13 bytes (78 bits)
            // leaves it null.
            if ((msgBytes.Length * 6) > 80) {
                m.Data = AisGNSSData.Parse(msgBytes);
            }
            else
                m.Data = null;
            return m;
        }
    }
}

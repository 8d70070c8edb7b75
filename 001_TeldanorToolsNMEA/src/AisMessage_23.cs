using System;
using System.Linq;
namespace Teldanor.Tools.NMEA {
    /// <summary>
    /// Message 23 assigns a reporting interval and quiet time to stations inside a rectangle,
    /// optionally filtered by station type and ship type.
    /// </summary>
    public class AisMessage_23 : AisMessage {
        #region properties
        /// <summary>
        /// Longitude of south west corner from resticting rectangle (1/10 min., East = positive, West = negative, 181 de active), Unit: 1/10 min.
        /// </summary>
        public double Longitude1 {
            // Raw values are in tenths of a minute, so dividing by 10 and then by 60 gives
            // degrees. For example, 6000 / 10 / 60 = 10.0 degrees.
            get {
                return this.AisLongitude1 / 10.0 / 60.0;
            }
        }
        /// <summary>
        /// Latitude of south west corner from resticting rectangle (1/10 min., East = positive, West = negative, 181 de active), Unit: 1/10 min.
        /// </summary>
        public double Latitude1 {
            get {
                return this.AisLatitude1 / 10.0 / 60.0;
            }
        }
        /// <summary>
        /// Raw Longitude of south west corner from resticting rectangle (1/10 min., East = positive, West = negative, 181 de active), Unit: 1/10 min.
        /// </summary>
        public int AisLongitude1 { get; set; }
        /// <summary>
        /// Raw Latitude of south west corner from resticting rectangle (1/10 min., East = positive, West = negative, 181 de active), Unit: 1/10 min.
        /// </summary>
        public int AisLatitude1 { get; set; }

        /// <summary>
        /// North east X (North positive, south negative)
        /// </summary>
        public double Longitude2 {
            // This uses the same tenth-of-minute scaling as the south-west corner. The raw field
            // is signed, so west and south come out negative.
            get {
                return this.AisLongitude2 / 10.0 / 60.0;
            }
        }
        /// <summary>
        /// North east Y (East positive, west negative)
        /// </summary>
        public double Latitude2 {
            get {
                return this.AisLatitude2 / 10.0 / 60.0;
            }
        }
        /// <summary>
        /// North east X (North positive, south negative)
        /// </summary>
        public int AisLongitude2 { get; set; }
        /// <summary>
        /// North east Y (East positive, west negative)
        /// </summary>
        public int AisLatitude2 { get; set; }
        /// <summary>
        /// QuietTime (00 – 14 min) 
        /// </summary>
        public int QuietTime { get; set; }
        /// <summary>
        /// ReportingInterval (000’ = Autonomous mode, 0001 - 1111 = 5,10,15,20 sec.  -  10 min.)
        /// </summary>
        public int ReportingInterval { get; set; }
        /// <summary>
        /// TxRxMode (0 = Tx and Rx in Slots of new reported TDMA slots for this station type, 1 = Tx in Slots reported, Rx all.)
        /// </summary>
        public int TxRxMode { get; set; }
        /// <summary>
        /// Type of ship Code (see Message type 5, Value 0 = All types of ship, 30 – 32 way to high for ordinary AIS Station packages)
        /// </summary>
        public int TypeOfShip { get; set; }
        /// <summary>
        /// Station type code (see Message type 5, Value 0 = All types)
        /// </summary>
        public int StationType { get; set; }
        #endregion

        #region ctor
        /// <summary>
        /// creates an empty AisMessage 23
        /// </summary>
        public AisMessage_23()
            : base() {
        }
        #endregion

        /// <summary>
        /// parses AisMessage 23 from message bytes
        /// </summary>
        /// <param name="msgBytes">Message bytes</param>
        /// <returns></returns>
        public static AisMessage_23 Parse(byte[] msgBytes) {
            // Only the fields shown are decoded. Bits 122..143 and anything after bit 153 are
            // skipped, so the stored bit ranges are not contiguous.
            AisMessage_23 m = new AisMessage_23();

            // The corner longitudes are 18-bit signed and the latitudes 17-bit signed. GetInt is
            // used so the sign is kept for west and south.
            m.AisLongitude1 = StringHelper.GetInt(msgBytes, 40, 57);
            m.AisLatitude1 = StringHelper.GetInt(msgBytes, 58, 74);
            m.AisLongitude2 = StringHelper.GetInt(msgBytes, 75, 92);
            m.AisLatitude2 = StringHelper.GetInt(msgBytes, 93, 109);
            m.StationType = (int)StringHelper.GetUInt(msgBytes, 110, 113);
            m.TypeOfShip = (int)StringHelper.GetUInt(msgBytes, 114, 121);
            // The two-bit range 144..145 is read as one value, so TxRxMode can be as large as 3
            // even though the property comment lists only 0 and 1.
            m.TxRxMode = (int)StringHelper.GetUInt(msgBytes, 144, 145);
            // ReportingInterval is a 4-bit code where 0 means autonomous mode; the value is stored
            // undecoded rather than as seconds.
            m.ReportingInterval = (int)StringHelper.GetUInt(msgBytes, 146, 149);
            m.QuietTime = (int)StringHelper.GetUInt(msgBytes, 150, 153);
            return m;
        }
    }
}

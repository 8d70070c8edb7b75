using System;
namespace Teldanor.Tools.NMEA {
    /// <summary>
    ///  <POSITION REPORT CLASS A>. Regular intervals from 2 - 10 sec. 
    /// </summary>
    public class AisMessage_1_2_3 : AAISShipPositionMessage {
        #region properties
        /// <summary>
        /// Rate of Turn Indicator
        /// </summary>
        public short AISRot {
            get;
            set;
        }
        /// <summary>
        /// Navigational Status
        /// </summary>
        public AisNavigationalStatus NavigationalStatus { get; set; }

        /// <summary>
        /// Rate of Turn mpm
        /// </summary>
        public static double AisRotToRot(short aisrot) {
            // This is the inverse of RotToAisRot: the raw value divided by 4.733, squared, with
            // the sign restored. For example, raw 47 gives (47 / 4.733)^2 ≈ 98.6. Special raw
            // codes such as the extremes of the 8-bit range are converted like any other value.
            double v = Math.Pow(aisrot / 4.733, 2);
            if (aisrot < 0)
                return -v;
            return v;
        }/// <summary>
        /// Rate of Turn mpm
        /// </summary>
        public static short RotToAisRot(double rot) {
            // The magnitude is encoded as 4.733 * sqrt(|rot|), rounded, and the sign is then
            // reapplied. For example, 10 gives 4.733 * 3.162 ≈ 14.97, which rounds to 15. Large
            // inputs overflow the 8-bit field without any check.
            short v = (short)Math.Round(Math.Sqrt(Math.Abs(rot)) * 4.733, 0);
            if (rot < 0)
                return (short)(v * -1);
            return v;
        }

        /// <summary>
        /// Rate of Turn mpm
        /// </summary>
        public double Rot {
            get {
                return AisRotToRot(this.AISRot);
            }
        }
        /// <summary>
        /// Communications state
        /// </summary>
        public int CommunicationState { get; set; }
        /// <summary>
        /// Spare. Not used.
        /// </summary>
        public byte Spare { get; set; }
        /// <summary>
        /// Blue Sign. Reserved for national / military use.
        /// </summary>
        public AisBlueSign BlueSign { get; set; }

        #endregion

        /// <summary>
        /// Position report layout from bit 38 to bit 167. The message type and MMSI in the first 38
        /// bits are not read here.
        /// </summary>
        public static AisMessage_1_2_3 Parse(byte[] msgBytes) {
            AisMessage_1_2_3 m = new AisMessage_1_2_3();
            m.NavigationalStatus = (AisNavigationalStatus)StringHelper.GetUInt(msgBytes, 38, 41);
            // Rate of turn is a signed 8-bit field, so GetInt keeps negative values for turning to
            // port.
            m.AISRot = (short)StringHelper.GetInt(msgBytes, 42, 49);
            m.AisSog = (ushort)StringHelper.GetUInt(msgBytes, 50, 59);
            m.PositionAccuracy = (AisPositionAccuracy)StringHelper.GetUInt(msgBytes, 60, 60);
            // The 28-bit longitude and 27-bit latitude are signed raw values. Unlike message 17,
            // no scaling is done here.
            m.AisLongitude = StringHelper.GetInt(msgBytes, 61, 88);
            m.AisLatitude = StringHelper.GetInt(msgBytes, 89, 115);
            m.AisCog = (ushort)StringHelper.GetUInt(msgBytes, 116, 127);
            m.TrueHeading = (ushort)StringHelper.GetUInt(msgBytes, 128, 136);
            m.TimeStamp = (byte)StringHelper.GetUInt(msgBytes, 137, 142);
            m.BlueSign = (AisBlueSign)StringHelper.GetUInt(msgBytes, 143, 144);
            m.Spare = (byte)StringHelper.GetUInt(msgBytes, 145, 147);
            m.RaimFlag = (AisRAIMFlag)StringHelper.GetUInt(msgBytes, 148, 148);
            m.CommunicationState = (int)StringHelper.GetUInt(msgBytes, 149, 167);
            return m;
        }
    }
}

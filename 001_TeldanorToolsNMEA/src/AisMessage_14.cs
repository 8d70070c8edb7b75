using System;
using System.Text;
namespace Teldanor.Tools.NMEA {
    /// <summary>
    /// Application message demo1: Safety Related Message and Addressed Safety Related Message <SAF-TEXT-USERX> 
    /// This message can be exchanged among NAVSIM students as an application message. In AIS there are also 
    /// standardized application messages. With application messages vectors of information can be exchanged.
    /// Standard AIS is text oriented and there is no particular reason not to use human readable texts in these 
    /// application messages if the amount of bits is limited.
    /// </summary>
    public class AisMessage_14 : AisMessage {
        #region properties

        /// <summary>
        /// Safety Related Text
        /// </summary>
        public string SafetyText { get; set; }
        #endregion

        #region ctor
        /// <summary>
        /// creates an empty AisMessage 14
        /// </summary>
        public AisMessage_14()
            : base() {
        }

        #endregion


        /// <summary>
        /// Reads text from bit 40 up to 1007 bits, with fillBits telling GetString how many
        /// trailing padding bits to ignore. Trailing '@' characters are removed because they encode
        /// padding or empty positions in the 6-bit character set, so genuine trailing '@' in the
        /// text is lost.
        /// </summary>
        public static AisMessage_14 Parse(byte[] msgBytes, int fillBits) {
            AisMessage_14 m = new AisMessage_14();

            m.SafetyText = StringHelper.GetString(msgBytes, 40, 40 + 967, fillBits).TrimEnd(new[] { '@' });

            return m;
        }
    }
}

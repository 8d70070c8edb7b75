/*
 * Hands the message content from bit 40 onward to AisFunctionMessage.Parse.
 */
using System;

namespace Teldanor.Tools.NMEA
{
    public class AisMessage_8 : AisMessage
    {
        private AisFunctionMessage data;

        public AisMessage_8()
        {
        }

        public AisFunctionMessage Data
        {
            get { return data; }
            set { data = value; }
        }



        public static AisMessage_8 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_8();

            // The array length times 6 gives the bit count: 7 bytes give 42 bits and are parsed,
            // while 6 bytes give 36 and leave Data null.
            if ((msgBytes.Length * 6) > 40)
            {

                result.Data = AisFunctionMessage.Parse(msgBytes, 40);

            }
            else
                result.Data = null;

            return result;

        }


    }
}

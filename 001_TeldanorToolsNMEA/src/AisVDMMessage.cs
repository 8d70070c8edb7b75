using System;
using System.Globalization;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// One !AIVDM or !AIVDO sentence: !AIVDM,total,number,sequence id,channel,payload,fill bits*hh.
    /// Parse decodes the payload into the message class for its type.
    /// </summary>
    public class AisVDMMessage
    {
        public int TotalSentences { get; set; }

        public int SentenceNumber { get; set; }

        /// <summary>
        /// Sequential message identifier, -1 when the field is empty
        /// </summary>
        public int SequentialMessageIdentifier { get; set; }

        public string Channel { get; set; }

        /// <summary>
        /// Armoured payload
        /// </summary>
        public string DataMessage { get; set; }

        /// <summary>
        /// Number of bits added to the end of the payload to fill the last character
        /// </summary>
        public int FillBits { get; set; }

        /// <summary>
        /// The decoded message once Parse has run; a plain AisMessage for a type without its own
        /// class.
        /// </summary>
        public AisMessage Message { get; set; }

        /// <summary>
        /// Reads the fields of a whole sentence. Returns null when the checksum is missing or does
        /// not match (XOR of the characters between '!' or '$' and '*'), or a field is malformed.
        /// </summary>
        public static AisVDMMessage Read(string sentence)
        {
            int star = sentence.LastIndexOf('*');
            if (star < 1 || star + 3 > sentence.Length)
                return null;
            int checkSum = 0;
            for (int i = 1; i < star; i++)
                checkSum ^= sentence[i];
            int given;
            if (!int.TryParse(sentence.Substring(star + 1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out given) || given != checkSum)
                return null;

            string[] fields = sentence.Substring(0, star).Split(',');
            int total, number, fillBits;
            int sequence = -1;
            if (fields.Length != 7 ||
                !int.TryParse(fields[1], NumberStyles.None, CultureInfo.InvariantCulture, out total) ||
                !int.TryParse(fields[2], NumberStyles.None, CultureInfo.InvariantCulture, out number) ||
                (fields[3].Length > 0 && !int.TryParse(fields[3], NumberStyles.None, CultureInfo.InvariantCulture, out sequence)) ||
                !int.TryParse(fields[6], NumberStyles.None, CultureInfo.InvariantCulture, out fillBits))
                return null;

            var m = new AisVDMMessage();
            m.TotalSentences = total;
            m.SentenceNumber = number;
            m.SequentialMessageIdentifier = sequence;
            m.Channel = fields[4];
            m.DataMessage = fields[5];
            m.FillBits = fillBits;
            return m;
        }

        /// <summary>
        /// De-armours the payload, hands it to the message class for its type and keeps the result
        /// in Message.
        /// </summary>
        public AisMessage Parse()
        {
            byte[] b = StringHelper.Dearmour(DataMessage);
            AisMessage m;
            switch (StringHelper.GetUInt(b, 0, 5))
            {
                case 1:
                case 2:
                case 3:
                    m = AisMessage_1_2_3.Parse(b);
                    break;
                case 4:
                case 11:
                    m = AisMessage_4_11.Parse(b);
                    break;
                case 5:
                    m = AisMessage_5.Parse(b);
                    break;
                case 7:
                case 13:
                    m = AisMessage_7_13.Parse(b);
                    break;
                case 8:
                    m = AisMessage_8.Parse(b);
                    break;
                case 9:
                    m = AisMessage_9.Parse(b);
                    break;
                case 14:
                    m = AisMessage_14.Parse(b, FillBits);
                    break;
                case 15:
                    m = AisMessage_15.Parse(b);
                    break;
                case 17:
                    m = AisMessage_17.Parse(b);
                    break;
                case 18:
                    m = AisMessage_18.Parse(b);
                    break;
                case 19:
                    m = AisMessage_19.Parse(b);
                    break;
                case 20:
                    m = AisMessage_20.Parse(b);
                    break;
                case 22:
                    m = AisMessage_22.Parse(b);
                    break;
                case 23:
                    m = AisMessage_23.Parse(b);
                    break;
                case 24:
                    m = AisMessage_24.Parse(b);
                    break;
                case 26:
                    m = AisMessage_26.Parse(b, FillBits);
                    break;
                default:
                    m = new AisMessage();
                    break;
            }
            m.MessageType = StringHelper.GetByte(b, 0, 5);
            m.RepeatIndicator = StringHelper.GetByte(b, 6, 7);
            m.UserId = StringHelper.GetUInt(b, 8, 37);
            Message = m;
            return m;
        }
    }
}

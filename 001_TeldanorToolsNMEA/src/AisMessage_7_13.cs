/*
 * Decodes four pairs of a destination ID and a sequence number from a bit-packed message. The
 * pairs sit 32 bits apart starting at bit 40, and Parse reads all four on every call.
 */
using System;

namespace Teldanor.Tools.NMEA
{
    public class AisMessage_7_13 : AisMessage
    {

        int destinationID4;
        int destinationID3;
        int destinationID2;
        int destinationID1;
        int sequenceNr1;
        int sequenceNr2;
        int sequenceNr3;
        int sequenceNr4;

        public AisMessage_7_13()
        {
        }

        public int DestinationID4
        {
            get { return destinationID4; }
            set { destinationID4 = value; }
        }

        public int DestinationID3
        {
            get { return destinationID3; }
            set { destinationID3 = value; }
        }

        public int DestinationID2
        {
            get { return destinationID2; }
            set { destinationID2 = value; }
        }

        public int DestinationID1
        {
            get { return destinationID1; }
            set { destinationID1 = value; }
        }

        public int SequenceNr1
        {
            get { return sequenceNr1; }
            set { sequenceNr1 = value; }
        }

        public int SequenceNr2
        {
            get { return sequenceNr2; }
            set { sequenceNr2 = value; }
        }

        public int SequenceNr3
        {
            get { return sequenceNr3; }
            set { sequenceNr3 = value; }
        }

        public int SequenceNr4
        {
            get { return sequenceNr4; }
            set { sequenceNr4 = value; }
        }


        /// <summary>
        /// Each ID is 30 bits, read with GetULong and cast to int. Thirty bits top out at
        /// 1073741823, which is below int.MaxValue, so the cast keeps the value.
        /// </summary>
        public static AisMessage_7_13 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_7_13();

            result.DestinationID1 = (int)StringHelper.GetULong(msgBytes, 40, 69);
            // Sequence numbers are 2 bits, so each runs from 0 to 3.
            result.SequenceNr1 = (int)StringHelper.GetUInt(msgBytes, 70, 71);
            // The second pair starts 32 bits after the first (72 = 40 + 32), and the third and
            // fourth start at 104 and 136 in the same way.
            result.DestinationID2 = (int)StringHelper.GetULong(msgBytes, 72, 101);
            result.SequenceNr2 = (int)StringHelper.GetUInt(msgBytes, 102, 103);
            result.DestinationID3 = (int)StringHelper.GetULong(msgBytes, 104, 133);
            result.SequenceNr3 = (int)StringHelper.GetUInt(msgBytes, 134, 135);
            result.DestinationID4 = (int)StringHelper.GetULong(msgBytes, 136, 165);
            result.SequenceNr4 = (int)StringHelper.GetUInt(msgBytes, 166, 167);

            return result;

        }

    }


}

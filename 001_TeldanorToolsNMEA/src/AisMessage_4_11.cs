/*
 * Decodes a bit-packed report holding a UTC date and time, a position, a fixing device type, a
 * RAIM flag and a communication state into an AisMessage_4_11. Parse fills a new object from fixed
 * bit ranges. The protected copy constructor lets a derived type start from an object that has
 * already been decoded.
 */
using System;

namespace Teldanor.Tools.NMEA
{
    public class AisMessage_4_11 : ALatLonMessage
    {
        private AisRAIMFlag raimFlag;
        private AisPositionAccuracy positionAccuracy;
        private int communicationState;
        private AisTypeOfElectronicPositionFixingDevice positionFixingDevice;
        /// <summary>
        /// Date and time parts are kept as separate raw numbers; nothing here checks them against
        /// calendar limits or builds a DateTime.
        /// </summary>
        private byte utcSecond;
        private byte utcMinute;
        private byte utcHour;
        private byte utcDay;
        private byte utcMonth;
        private ushort utcYear;

        public AisMessage_4_11()
        {
        }

        /// <summary>
        /// Copies the ten fields declared in this class one by one. All of them are value types, so
        /// the copy shares nothing with source. A null source fails on the first read.
        /// </summary>
        protected AisMessage_4_11(AisMessage_4_11 source)
        {
            RaimFlag = source.RaimFlag;
            PositionAccuracy = source.PositionAccuracy;
            CommunicationState = source.CommunicationState;
            PositionFixingDevice = source.PositionFixingDevice;
            UtcMinute = source.UtcMinute;
            UtcSecond = source.UtcSecond;
            UtcHour = source.UtcHour;
            UtcDay = source.UtcDay;
            UtcMonth = source.UtcMonth;
            UtcYear = source.UtcYear;
        }

        public AisRAIMFlag RaimFlag
        {
            get { return raimFlag; }
            set { raimFlag = value; }
        }

        public AisPositionAccuracy PositionAccuracy
        {
            get { return positionAccuracy; }
            set { positionAccuracy = value; }
        }

        public int CommunicationState
        {
            get { return communicationState; }
            set { communicationState = value; }
        }

        public AisTypeOfElectronicPositionFixingDevice PositionFixingDevice
        {
            get { return positionFixingDevice; }
            set { positionFixingDevice = value; }
        }

        public byte UtcSecond
        {
            get { return utcSecond; }
            set { utcSecond = value; }
        }

        public byte UtcMinute
        {
            get { return utcMinute; }
            set { utcMinute = value; }
        }

        public byte UtcHour
        {
            get { return utcHour; }
            set { utcHour = value; }
        }

        public byte UtcDay
        {
            get { return utcDay; }
            set { utcDay = value; }
        }

        public byte UtcMonth
        {
            get { return utcMonth; }
            set { utcMonth = value; }
        }

        public ushort UtcYear
        {
            get { return utcYear; }
            set { utcYear = value; }
        }

        /// <summary>
        /// Bit ranges are given as first and last bit, both included, which is why single-bit
        /// fields use the same start and end. Bits before 38 and bits 138 to 147 are not read here.
        /// </summary>
        public static AisMessage_4_11 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_4_11();

            // Fourteen bits give 0 to 16383, which fits the ushort cast.
            result.UtcYear = (ushort)StringHelper.GetUInt(msgBytes, 38, 51);
            // Month is 4 bits (0 to 15), day 5 bits (0 to 31), hour 5 bits (0 to 31), and minute
            // and second 6 bits each (0 to 63).
            result.UtcMonth = StringHelper.GetByte(msgBytes, 52, 55);
            result.UtcDay = StringHelper.GetByte(msgBytes, 56, 60);
            result.UtcHour = StringHelper.GetByte(msgBytes, 61, 65);
            result.UtcMinute = StringHelper.GetByte(msgBytes, 66, 71);
            result.UtcSecond = StringHelper.GetByte(msgBytes, 72, 77);
            result.PositionAccuracy = (AisPositionAccuracy)StringHelper.GetByte(msgBytes, 78, 78);
            // Longitude is 28 bits and latitude 27, the same widths as in the position reports but
            // starting 22 bits later.
            result.AisLongitude = StringHelper.GetInt(msgBytes, 79, 106);
            result.AisLatitude = StringHelper.GetInt(msgBytes, 107, 133);
            // Four bits, so device codes run from 0 to 15.
            result.PositionFixingDevice = (AisTypeOfElectronicPositionFixingDevice)StringHelper.GetByte(msgBytes, 134, 137);
            result.RaimFlag = (AisRAIMFlag)StringHelper.GetUInt(msgBytes, 148, 148);
            // Bits 149 to 167 are 19 bits, at most 524287, so the cast to int keeps the value.
            result.CommunicationState = (int)StringHelper.GetUInt(msgBytes, 149, 167);

            return result;

        }
    }
}

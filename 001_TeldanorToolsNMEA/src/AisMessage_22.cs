/*
 * Decodes a bit-packed message holding two channel numbers, a transmit and receive mode, power,
 * two coordinate pairs, a destination indicator, two bandwidth flags and a transitional zone size.
 * It derives from AisMessage rather than ALatLonMessage, so it keeps its own two coordinate pairs
 * and converts each one to degrees in its getters.
 */
using System;

namespace Teldanor.Tools.NMEA
{
    public class AisMessage_22 : AisMessage
    {

        int aisLongitude1;
        int aisLatitude1;

        int aisLongitude2;
        int aisLatitude2;

        byte transitionalZoneSize;
        AisChannelBandwith channelBBandwidth;
        AisChannelBandwith channelABandwidth;
        AisDestinationIndicator addressedOrBroadcast;

        AisPowerMode power;
        AisTxRxMode txRxMode;

        ushort channelB;
        ushort channelA;


        public AisMessage_22()
        {
        }

        /// <summary>
        /// Divides the raw integer by 10 and then by 60, which is 600 overall. A raw value of 6000
        /// gives 10.0, and a negative raw value gives a negative result. The double cast makes the
        /// division floating-point, so no fraction is lost.
        /// </summary>
        public double Longitude1
        {
            get { return (double)AisLongitude1 / 10.0f / 60.0f; }

        }

        public double Latitude1
        {
            get { return (double)AisLatitude1 / 10.0f / 60.0f; }

        }

        public int AisLongitude1
        {
            get { return aisLongitude1; }
            set { aisLongitude1 = value; }
        }

        public int AisLatitude1
        {
            get { return aisLatitude1; }
            set { aisLatitude1 = value; }
        }

        /// <summary>
        /// Uses the same scaling as Longitude1, applied to the second pair.
        /// </summary>
        public double Longitude2
        {
            get { return (double)AisLongitude2 / 10.0f / 60.0f; }

        }

        public double Latitude2
        {
            get { return (double)AisLatitude2 / 10.0f / 60.0f; }

        }

        public int AisLongitude2
        {
            get { return aisLongitude2; }
            set { aisLongitude2 = value; }
        }

        public int AisLatitude2
        {
            get { return aisLatitude2; }
            set { aisLatitude2 = value; }
        }

        public byte TransitionalZoneSize
        {
            get { return transitionalZoneSize; }
            set { transitionalZoneSize = value; }
        }

        public AisChannelBandwith ChannelBBandwidth
        {
            get { return channelBBandwidth; }
            set { channelBBandwidth = value; }
        }

        public AisChannelBandwith ChannelABandwidth
        {
            get { return channelABandwidth; }
            set { channelABandwidth = value; }
        }

        public AisDestinationIndicator AddressedOrBroadcast
        {
            get { return addressedOrBroadcast; }
            set { addressedOrBroadcast = value; }
        }

        public AisPowerMode Power
        {
            get { return power; }
            set { power = value; }
        }

        public AisTxRxMode TxRxMode
        {
            get { return txRxMode; }
            set { txRxMode = value; }
        }

        public ushort ChannelB
        {
            get { return channelB; }
            set { channelB = value; }
        }

        public ushort ChannelA
        {
            get { return channelA; }
            set { channelA = value; }
        }



        /// <summary>
        /// Reads from bit 40 onward and leaves the bits before 40 unread. These positions are
        /// narrower than in the position reports: 18 bits for each longitude and 17 bits for each
        /// latitude.
        /// </summary>
        public static AisMessage_22 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_22();

            // Each channel number is 12 bits wide, so it runs from 0 to 4095.
            result.ChannelA = (ushort)StringHelper.GetUInt(msgBytes, 40, 51);
            result.ChannelB = (ushort)StringHelper.GetUInt(msgBytes, 52, 63);
            // TxRxMode is 4 bits (0 to 15), and power is one bit.
            result.TxRxMode = (AisTxRxMode)StringHelper.GetByte(msgBytes, 64, 67);
            result.Power = (AisPowerMode)StringHelper.GetByte(msgBytes, 68, 68);
            result.AisLongitude1 = StringHelper.GetInt(msgBytes, 69, 86);
            result.AisLatitude1 = StringHelper.GetInt(msgBytes, 87, 103);
            result.AisLongitude2 = StringHelper.GetInt(msgBytes, 104, 121);
            result.AisLatitude2 = StringHelper.GetInt(msgBytes, 122, 138);
            result.AddressedOrBroadcast = (AisDestinationIndicator)StringHelper.GetByte(msgBytes, 139, 139);
            result.ChannelABandwidth = (AisChannelBandwith)StringHelper.GetByte(msgBytes, 140, 140);
            result.ChannelBBandwidth = (AisChannelBandwith)StringHelper.GetByte(msgBytes, 141, 141);
            // Three bits, so the zone size runs from 0 to 7; bits after 144 are not read.
            result.TransitionalZoneSize = StringHelper.GetByte(msgBytes, 142, 144);

            return result;

        }
    }
}

using System;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Binary data of message 8: the designated area code (DAC, 10 bits), the function identifier
    /// (FI, 6 bits) and the data after them. Known DAC/FI pairs get their own class.
    /// </summary>
    public class AisFunctionMessage
    {
        public AisFunctionMessage()
        {
        }

        /// <summary>
        /// Designated area code
        /// </summary>
        public ushort DAC { get; set; }

        /// <summary>
        /// Function identifier
        /// </summary>
        public byte FI { get; set; }

        /// <summary>
        /// The bits after the FI up to the end of the payload, packed 8 to a byte
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Reads DAC and FI at startBit and the data from startBit + 16.
        /// </summary>
        public static AisFunctionMessage Parse(Byte[] msgBytes, int startBit)
        {
            ushort dac = (ushort)StringHelper.GetUInt(msgBytes, startBit, startBit + 9);
            byte fi = StringHelper.GetByte(msgBytes, startBit + 10, startBit + 15);
            int dataStart = startBit + 16;

            AisFunctionMessage result;
            if (dac == 200 && fi == 10)
                result = AisFunctionMessage_200_10.Parse(msgBytes, dataStart);
            else if (dac == 200 && fi == 55)
                result = AisFunctionMessage_200_55.Parse(msgBytes, dataStart);
            else
                result = new AisFunctionMessage();

            result.DAC = dac;
            result.FI = fi;
            result.Data = StringHelper.GetRawData(msgBytes, dataStart, msgBytes.Length * 6 - 1);
            return result;
        }
    }

    /// <summary>
    /// Inland ship static and voyage related data (DAC 200, FI 10).
    /// </summary>
    public class AisFunctionMessage_200_10 : AisFunctionMessage
    {
        /// <summary>
        /// Length of ship in 1/10 m
        /// </summary>
        public ushort AisLength { get; set; }

        /// <summary>
        /// Beam of ship in 1/10 m
        /// </summary>
        public ushort AisBeam { get; set; }

        /// <summary>
        /// ERI ship or combination type
        /// </summary>
        public ushort TypeOfShipInland { get; set; }

        public AisHazardousCargo HazardousCargo { get; set; }

        /// <summary>
        /// Draught in 1/100 m
        /// </summary>
        public ushort AisDraught { get; set; }

        public AisLoadStatus Loaded { get; set; }

        public double Length
        {
            get { return AisLength / 10.0; }
        }

        public double Beam
        {
            get { return AisBeam / 10.0; }
        }

        public double Draught
        {
            get { return AisDraught / 100.0; }
        }

        /// <summary>
        /// The ENI (8 characters) takes the first 48 bits and is skipped here.
        /// </summary>
        public static new AisFunctionMessage_200_10 Parse(Byte[] msgBytes, int startBit)
        {
            var result = new AisFunctionMessage_200_10();
            result.AisLength = (ushort)StringHelper.GetUInt(msgBytes, startBit + 48, startBit + 60);
            result.AisBeam = (ushort)StringHelper.GetUInt(msgBytes, startBit + 61, startBit + 70);
            result.TypeOfShipInland = (ushort)StringHelper.GetUInt(msgBytes, startBit + 71, startBit + 84);
            result.HazardousCargo = (AisHazardousCargo)StringHelper.GetUInt(msgBytes, startBit + 85, startBit + 87);
            result.AisDraught = (ushort)StringHelper.GetUInt(msgBytes, startBit + 88, startBit + 98);
            result.Loaded = (AisLoadStatus)StringHelper.GetUInt(msgBytes, startBit + 99, startBit + 100);
            return result;
        }
    }

    /// <summary>
    /// Inland number of persons on board (DAC 200, FI 55).
    /// </summary>
    public class AisFunctionMessage_200_55 : AisFunctionMessage
    {
        public int CrewMembers { get; set; }

        public int Passengers { get; set; }

        public int ShipBoardPersonnel { get; set; }

        public static new AisFunctionMessage_200_55 Parse(Byte[] msgBytes, int startBit)
        {
            var result = new AisFunctionMessage_200_55();
            result.CrewMembers = (int)StringHelper.GetUInt(msgBytes, startBit, startBit + 7);
            result.Passengers = (int)StringHelper.GetUInt(msgBytes, startBit + 8, startBit + 20);
            result.ShipBoardPersonnel = (int)StringHelper.GetUInt(msgBytes, startBit + 21, startBit + 28);
            return result;
        }
    }
}

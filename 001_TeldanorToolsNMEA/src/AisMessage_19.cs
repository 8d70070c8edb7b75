/*
 * Decodes a longer bit-packed position report. It adds a name, a ship type byte, four dimension
 * fields and a position fixing device to the shared course, speed, heading and position fields. Up
 * to bit 138, Parse follows the same layout as AisMessage_18; it then skips bits 139 to 142 and
 * reads the extra fields up to bit 307.
 */
using System;
using System.Text;

namespace Teldanor.Tools.NMEA
{
    public class AisMessage_19 : AAISShipPositionMessage
    {
        AisAssignedModeFlag assignedModeFlag;    //307
        string name;                           //143..262
        AisDTEFlag dte;                          //306
        byte typeOfShip;
        AisTypeOfElectronicPositionFixingDevice positionFixingDevice;
        UInt16 posrefD;
        UInt16 posrefC;
        UInt16 posrefB;
        UInt16 posrefA;

        public AisMessage_19()
        {
        }

        public AisAssignedModeFlag AssignedModeFlag
        {
            get { return assignedModeFlag; }
            set { assignedModeFlag = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public AisDTEFlag Dte
        {
            get { return dte; }
            set { dte = value; }
        }

        public byte TypeOfShip
        {
            get { return typeOfShip; }
            set { typeOfShip = value; }
        }

        public AisTypeOfElectronicPositionFixingDevice PositionFixingDevice
        {
            get { return positionFixingDevice; }
            set { positionFixingDevice = value; }
        }

        public UInt16 PosrefD
        {
            get { return posrefD; }
            set { posrefD = value; }
        }

        public UInt16 PosrefC
        {
            get { return posrefC; }
            set { posrefC = value; }
        }

        public UInt16 PosrefB
        {
            get { return posrefB; }
            set { posrefB = value; }
        }

        public UInt16 PosrefA
        {
            get { return posrefA; }
            set { posrefA = value; }
        }



        /// <summary>
        /// Each call returns a new object, and fields are read in bit order, not in declaration
        /// order.
        /// </summary>
        public static AisMessage_19 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_19();

            result.AisSog = (ushort)StringHelper.GetUInt(msgBytes, 46, 55);
            result.PositionAccuracy = (AisPositionAccuracy)StringHelper.GetByte(msgBytes, 56, 56);
            result.AisLongitude = StringHelper.GetInt(msgBytes, 57, 84);
            result.AisLatitude = StringHelper.GetInt(msgBytes, 85, 111);
            result.AisCog = (ushort)StringHelper.GetUInt(msgBytes, 112, 123);
            result.TrueHeading = (ushort)StringHelper.GetUInt(msgBytes, 124, 132);
            result.TimeStamp = StringHelper.GetByte(msgBytes, 133, 138);
            // Bits 143 to 262 are 120 bits. Trailing '@' and space characters are removed, so a
            // field made up only of them gives an empty string.
            result.Name = StringHelper.GetString(msgBytes, 143, 262).TrimEnd('@', ' ');
            result.TypeOfShip = StringHelper.GetByte(msgBytes, 263, 270);
            // The four fields are 9, 9, 6 and 6 bits wide, so A and B run from 0 to 511 and C and
            // D from 0 to 63.
            result.PosrefA = (ushort)StringHelper.GetUInt(msgBytes, 271, 279);
            result.PosrefB = (ushort)StringHelper.GetUInt(msgBytes, 280, 288);
            result.PosrefC = (ushort)StringHelper.GetUInt(msgBytes, 289, 294);
            result.PosrefD = (ushort)StringHelper.GetUInt(msgBytes, 295, 300);
            // Four bits give device codes 0 to 15, and the next three single bits are RAIM, DTE
            // and assigned mode.
            result.PositionFixingDevice = (AisTypeOfElectronicPositionFixingDevice)StringHelper.GetByte(msgBytes, 301, 304);
            result.RaimFlag = (AisRAIMFlag)StringHelper.GetByte(msgBytes, 305, 305);
            result.Dte = (AisDTEFlag)StringHelper.GetByte(msgBytes, 306, 306);
            result.AssignedModeFlag = (AisAssignedModeFlag)StringHelper.GetByte(msgBytes, 307, 307);

            return result;

        }


    }
}

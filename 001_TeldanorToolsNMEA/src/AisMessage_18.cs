/*
 * Decodes a bit-packed position report into an AisMessage_18. It reads fixed bit ranges through
 * StringHelper and stores each value either on the inherited course, speed, heading and position
 * fields or on its own flag fields. The static Parse is the only entry point, and it builds a new
 * object on each call with no shared state.
 */
using System;

namespace Teldanor.Tools.NMEA
{
    public class AisMessage_18 : AAISShipPositionMessage
    {

        AisAssignedModeFlag modeFlag;    //146
        AisClassBMessage22Flag classBMessage22Flag;//145
        AisClassBBandFlag classBBandFlag;//144
        AisClassBDSCFlag classBDSCFlag;//143
        AisClassBDisplayFlag classBDisplayFlag;//142
        AisClassBUnitFlag classBUnitFlag;//141
        Int32 communicationState;   //149..167
        AisCommunicationStateSelectorFlag communicationStateSelectorFlag;//148


        public AisMessage_18()
        {
        }

        public AisAssignedModeFlag ModeFlag
        {
            get { return modeFlag; }
            set { modeFlag = value; }
        }

        public AisClassBMessage22Flag ClassBMessage22Flag
        {
            get { return classBMessage22Flag; }
            set { classBMessage22Flag = value; }
        }

        public AisClassBBandFlag ClassBBandFlag
        {
            get { return classBBandFlag; }
            set { classBBandFlag = value; }
        }

        public AisClassBDSCFlag ClassBDSCFlag
        {
            get { return classBDSCFlag; }
            set { classBDSCFlag = value; }
        }

        public AisClassBDisplayFlag ClassBDisplayFlag
        {
            get { return classBDisplayFlag; }
            set { classBDisplayFlag = value; }
        }

        public AisClassBUnitFlag ClassBUnitFlag
        {
            get { return classBUnitFlag; }
            set { classBUnitFlag = value; }
        }

        public int CommunicationState
        {
            get { return communicationState; }
            set { communicationState = value; }
        }

        public AisCommunicationStateSelectorFlag CommunicationStateSelectorFlag
        {
            get { return communicationStateSelectorFlag; }
            set { communicationStateSelectorFlag = value; }
        }


        /// <summary>
        /// Reads fields in bit order and skips the bits before 46 and bits 139 to 140. Every
        /// inherited field it sets is overwritten, so none of the constructor defaults survive.
        /// </summary>
        public static AisMessage_18 Parse(Byte[] msgBytes)
        {
            var result = new AisMessage_18();

            // Ten bits, so the raw speed runs from 0 to 1023; Sog divides it by 10, so 102 becomes
            // 10.2.
            result.AisSog = (ushort)StringHelper.GetUInt(msgBytes, 46, 55);
            result.PositionAccuracy = (AisPositionAccuracy)StringHelper.GetByte(msgBytes, 56, 56);
            // Longitude takes 28 bits and latitude the next 27, and both are read with GetInt
            // rather than GetUInt.
            result.AisLongitude = StringHelper.GetInt(msgBytes, 57, 84);
            result.AisLatitude = StringHelper.GetInt(msgBytes, 85, 111);
            // Course takes twelve bits (0 to 4095) and heading nine (0 to 511); for example, a raw
            // course of 4095 becomes a Cog of 409.5.
            result.AisCog = (ushort)StringHelper.GetUInt(msgBytes, 112, 123);
            result.TrueHeading = (ushort)StringHelper.GetUInt(msgBytes, 124, 132);
            result.TimeStamp = StringHelper.GetByte(msgBytes, 133, 138);

            // From here on, each flag is a single bit read with the same start and end index.
            result.ClassBUnitFlag = (AisClassBUnitFlag)StringHelper.GetByte(msgBytes, 141, 141);
            result.ClassBDisplayFlag = (AisClassBDisplayFlag)StringHelper.GetByte(msgBytes, 142, 142);
            result.ClassBDSCFlag = (AisClassBDSCFlag)StringHelper.GetByte(msgBytes, 143, 143);
            result.ClassBBandFlag = (AisClassBBandFlag)StringHelper.GetByte(msgBytes, 144, 144);
            result.ClassBMessage22Flag = (AisClassBMessage22Flag)StringHelper.GetByte(msgBytes, 145, 145);
            result.ModeFlag = (AisAssignedModeFlag)StringHelper.GetUInt(msgBytes, 146, 146);
            result.RaimFlag = (AisRAIMFlag)StringHelper.GetByte(msgBytes, 147, 147);
            result.CommunicationStateSelectorFlag = (AisCommunicationStateSelectorFlag)StringHelper.GetByte(msgBytes, 148, 148);
            // Bits 149 to 167 are 19 bits, so the state runs from 0 to 524287.
            result.CommunicationState = (int)StringHelper.GetUInt(msgBytes, 149, 167);

            return result;

        }
    }
}

/*
 * Adds a RAIM flag, a position accuracy and a time stamp to the heading, course, speed and
 * position fields it inherits through AHeadingMessage, so the position report decoders can share
 * them.
 */
namespace Teldanor.Tools.NMEA
{
    public class AAISShipPositionMessage : AHeadingMessage
    {
        private AisRAIMFlag raimFlag;
        private AisPositionAccuracy positionAccuracy;
        private byte timeStamp;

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
        
        public byte TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }
        
    }
}

using System;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Base class for all messages with course, speed and true heading
    /// </summary>
    public class AHeadingMessage : ACourseSpeedMessage
    {

        UInt16 trueHeading;

        public AHeadingMessage()
            : base()
        {
            // 511 is the TrueHeading default until a parser sets one.
            TrueHeading = (ushort)AisTrueHeadinglimits.HEANotAvailable;
        }

        /// <summary>
        /// Copy CTor
        /// </summary>
        /// <param name="source"></param>
        public AHeadingMessage(AHeadingMessage source) :
            base(source) //base target constructor
        {
            TrueHeading = source.TrueHeading;
        }

        /// <summary>
        /// Builds from a message that has no heading, so TrueHeading gets the same 511 default as
        /// the parameterless constructor.
        /// </summary>
        public AHeadingMessage (ACourseSpeedMessage source) :
            base(source) //base target constructor
        {
            TrueHeading = (ushort)AisTrueHeadinglimits.HEANotAvailable;
        }


        public ushort TrueHeading
        {
            get { return trueHeading; }
            set { trueHeading = value; }
        }
    }
}

/*
 * Stores course and speed as raw unsigned integers and exposes them as floats divided by ten. New
 * objects start at the not-available markers, and the copy constructor copies both raw values
 * after the base part.
 */
using System;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Base class for all messages with course and speed
    /// </summary>
    public class ACourseSpeedMessage : ALatLonMessage
    {



        /// <summary>
        /// Raw values are tenths, so AisCog 1234 gives Cog 123.4. A not-available marker is also
        /// divided by ten and is not reported in any special way.
        /// </summary>
        public static readonly float AisCogCalculationFactor = 10;
        public static readonly float AisSogCalculationFactor = 10;


        private UInt16 aisCog;
        private UInt16 aisSog;


       
        public ACourseSpeedMessage()
        {

            AisCog = (ushort)AisCOGlimits.COGNotAvailable;
            AisSog = (ushort)AisSOGlimits.SOGNotAvailable;
        }

       
        public ACourseSpeedMessage(ACourseSpeedMessage source) :
            base(source) 
        {

            AisCog = source.AisCog;

            AisSog = source.AisSog;
        }

        


        public float Cog
        {
            get { return this.AisCog / AisCogCalculationFactor; }

        }

        public virtual float Sog
        {
            get { return this.AisSog / AisSogCalculationFactor; }

        }

        public UInt16 AisCog
        {
            get { return aisCog; }
            set { aisCog = value; }
        }

        public UInt16 AisSog
        {
            get { return aisSog; }
            set { aisSog = value; }
        }

        
    }
}

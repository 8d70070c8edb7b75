/*
 * Holds one position record as six double properties, Lat, Lon, Cog, Sog, Heading and Rot.
 * XmlSerializer writes each one as a child element named after the property. Lat, Lon and Cog read
 * and write private fields, and the other three are auto-properties.
 */
namespace Teldanor.Mobile.Common
{

      public class Positie
      {
            /// <summary>
            /// Backing field for Lat. The setter stores any double without a check, so any range
            /// limit is left to callers.
            /// </summary>
            double lat;
            double lon;
            double cog;

            [System.Xml.Serialization.XmlElement]
            public double Lat
            {
                  get
                  {
                        return lat;
                  }
                  set
                  {
                        lat = value;
                  }
            }

            [System.Xml.Serialization.XmlElement]
            public double Lon
            {
                  get
                  {
                        return lon;
                  }
                  set
                  {
                        lon = value;
                  }
            }

            [System.Xml.Serialization.XmlElement]
            public double Cog
            {
                  get
                  {
                        return cog;
                  }
                  set
                  {
                        cog = value;
                  }
            }

            [System.Xml.Serialization.XmlElement]
            public double Sog { get; set; }

            [System.Xml.Serialization.XmlElement]
            public double Heading { get; set; }

            [System.Xml.Serialization.XmlElement]
            public double Rot { get; set; }
      
      }

}

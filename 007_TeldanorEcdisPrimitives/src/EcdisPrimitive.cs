/*
 * Describes one chart primitive by its EcdisPrimitiveType, a description, a LatLonPoint and the
 * EcdisFeature list attached to it. The constructor fills every field, so none starts null, and
 * the coordinates start at the GpsConst not-defined values.
 */
using System.Collections.Generic;

namespace Teldanor.Ecdis.Primitives
{
    public class EcdisPrimitive
    {
        EcdisPrimitiveType _type;
        string _description;
        LatLonPoint _coordinates;
        List<EcdisFeature> _features;

        public EcdisPrimitive()
        {
            // default gives 0, which is none of the four named members (4 to 7) until Type is set.
            _type = default(EcdisPrimitiveType);
            _description = "";
            _coordinates = new LatLonPoint();
            _features = new List<EcdisFeature>();
        }

        public EcdisPrimitiveType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public LatLonPoint Coordinates
        {
            get { return _coordinates; }
            set { _coordinates = value; }
        }

        public List<EcdisFeature> Features
        {
            get { return _features; }
            set { _features = value; }
        }
    }
}

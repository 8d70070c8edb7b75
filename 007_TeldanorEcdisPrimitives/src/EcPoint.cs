using System.Runtime.Serialization;

namespace Teldanor.Ecdis.Primitives
{
    /// <summary>
    /// Base of the points a region can be asked to contain.
    /// </summary>
    [DataContract(Namespace = "http://data.teldanor.be")]
    public abstract class EcPoint
    {
    }
}

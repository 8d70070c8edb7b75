/*
 * Pairs a class name with a list of EcdisAttribute entries. The constructor starts with an empty
 * name and an empty list, so attributes can be added without a null check.
 */
using System.Collections.Generic;

namespace Teldanor.Ecdis.Primitives
{
    public class EcdisFeature
    {
        string _className;
        List<EcdisAttribute> _attributes;

        public EcdisFeature()
        {
            _className = "";
            _attributes = new List<EcdisAttribute>();
        }

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        public List<EcdisAttribute> Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }
    }
}

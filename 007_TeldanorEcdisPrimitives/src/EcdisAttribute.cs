/*
 * Holds one attribute, as kept in EcdisFeature's list, as three unchecked strings: a description,
 * a value and a code. The three-argument constructor takes them in the order description, value,
 * code, and the parameterless one leaves all three null.
 */
namespace Teldanor.Ecdis.Primitives
{
    public class EcdisAttribute
    {
        string _ecdisCode;
        string _description;
        string _value;

        public EcdisAttribute()
        {
        }

        public EcdisAttribute(string description, string value, string ecdisCode)
        {
            _description = description;
            _ecdisCode = ecdisCode;
            _value = value;
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string EcdisCode
        {
            get { return _ecdisCode; }
            set { _ecdisCode = value; }
        }
    }
}

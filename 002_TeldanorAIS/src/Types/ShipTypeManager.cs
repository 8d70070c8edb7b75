using System.Collections.Generic;

namespace Teldanor.AIS.Types
{
    /// <summary>
    /// A ship type code with its description in the user's language
    /// </summary>
    public class ShipType
    {
        public ShipType(int code, string description)
        {
            Code = code;
            Description = description;
        }

        public int Code { get; private set; }
        public string Description { get; private set; }

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// Lists of the IMO (AIS type of ship and cargo) and ERI (inland) ship types. The description
    /// of each is fetched through OnGetLanguage with the type code as language id.
    /// </summary>
    public class ShipTypeManager
    {
        /// <summary>
        /// ERI ship and convoy type codes
        /// </summary>
        private static readonly int[] EriCodes =
        {
            8000, 8010, 8020, 8021, 8022, 8023, 8030, 8040, 8050, 8060, 8070, 8080, 8090, 8100,
            8110, 8120, 8130, 8140, 8150, 8160, 8161, 8162, 8163, 8170, 8180, 8210, 8220, 8230,
            8240, 8250, 8260, 8270, 8280, 8290, 8310, 8320, 8330, 8340, 8350, 8360, 8370, 8380,
            8390, 8400, 8410, 8420, 8430, 8440, 8441, 8442, 8443, 8444, 8450, 8460, 8470, 8480,
            8490, 8500, 1500, 1510, 1520, 1530, 1540, 1850, 1900, 1910, 1920
        };

        public event OnGetLanguage OnGetLanguage;

        public ShipTypeManager()
        {
            ERITypes = new List<ShipType>();
            IMOTypes = new List<ShipType>();
        }

        public List<ShipType> ERITypes { get; private set; }
        public List<ShipType> IMOTypes { get; private set; }

        /// <summary>
        /// Fills both lists anew; run once the language strings are loaded.
        /// </summary>
        public void Init()
        {
            ERITypes.Clear();
            IMOTypes.Clear();
            foreach (int code in EriCodes)
                ERITypes.Add(new ShipType(code, Describe(code)));
            // AIS type of ship and cargo codes 20 to 99
            for (int code = 20; code <= 99; code++)
                IMOTypes.Add(new ShipType(code, Describe(code)));
        }

        private string Describe(int code)
        {
            return OnGetLanguage != null ? OnGetLanguage(code) : code.ToString();
        }
    }
}

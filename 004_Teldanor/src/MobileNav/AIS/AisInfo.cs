/*
 * Holds the database folder path given at construction and a settable selected AIS target of type
 * AIS_NMEA.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Teldanor.Mobile.AIS;

namespace Teldanor.MobileNav.AIS
{
    public class AisInfo
    {
        private AisDB DbObj;

        public string DbFolder { get; set; }
        public AIS_NMEA SelectedTarget { get; set; }

        public AisInfo(string folder)
        {
            DbFolder = folder;
        }
    }

}

using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Teldanor.Mobile.AIS;

namespace Teldanor.MobileNav.AIS
{
    /// <summary>
    /// Lists the AIS targets found where the chart was tapped, one line per target.
    /// </summary>
    public class AisInfoDialog : Android.Support.V4.App.DialogFragment
    {
        public List<AIS_NMEA> ListItems { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.SetTitle("AIS");
            var listView = new ListView(Activity);
            listView.Adapter = new AisNmeaListViewAdapter(Activity, ListItems);
            return listView;
        }
    }
}

/*
 * Binds a list of AIS targets to an Android list view and shows each as one line of text in the
 * platform's single-choice dialog row layout. Count and the indexer read the list given to the
 * constructor.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Teldanor.Mobile.AIS
{
    class AisNmeaListViewAdapter:Android.Widget.BaseAdapter<AIS_NMEA>
    {
        Activity _context;
        List<AIS_NMEA> _lstDataItem;

        public AisNmeaListViewAdapter(Activity context, List<AIS_NMEA> lstDataItem) : base()
	    {
	        this._context = context;
            this._lstDataItem = lstDataItem;
	    }


    
	    /// <summary>
	    /// The row id is simply the position.
	    /// </summary>
	    public override long GetItemId(int position)
	    {
	        return position;
	    }


	    public override View GetView(int position, View convertView, ViewGroup parent)
	    {
	        // A recycled row is reused, and only a missing one is inflated.
	        if (convertView == null)
	        {
	            convertView = _context.LayoutInflater.Inflate(Android.Resource.Layout.SelectDialogSingleChoice, null);
	        }


	        // For position 3 the text is "3|", then Update, UserId, Name and Destination joined by
	        // " | ".
	        convertView.FindViewById<TextView>(Android.Resource.Id.Text1).SetText(position.ToString() +"|"+ this[position].Update + " | " + this[position].UserId+" | "+this[position].Name+" | "+this[position].Destination, TextView.BufferType.Normal);

	        return convertView;
	    }


	    public override int Count
	    {
	        get { return this._lstDataItem.Count; }
	    }

	    public override AIS_NMEA this[int index]
	    {
	        get { return this._lstDataItem[index]; }
	    }
    }
}

/*
 * Shows a list of strings in a ListView as single-choice rows. Each row uses the platform's
 * single-choice dialog layout, with the string set in its Text1 view. Count and the indexer read
 * the caller's list on every call, and a row's id is its position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Teldanor.Mobile
{
    /// <summary>
    /// Single-choice list of strings. The caller's list is kept, not copied, so changes to it show
    /// after the list is redrawn.
    /// </summary>
    class AlertListViewAdapter : Android.Widget.BaseAdapter<string>
    {
        Activity _context;
        List<string> _lstDataItem;

        public AlertListViewAdapter(Activity context, List<string> lstDataItem) : base()
        {
            this._context = context;
            this._lstDataItem = lstDataItem;
        }

        public override long GetItemId(int position)
        {
            // Because the id is the position, a row's id moves when items are inserted or removed
            // ahead of it.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                // A row is inflated only when no recycled view is handed in; a recycled view keeps
                // its layout and only its text is replaced below.
                convertView = _context.LayoutInflater.Inflate(Android.Resource.Layout.SelectDialogSingleChoice, null);
            }
            convertView.FindViewById<TextView>(Android.Resource.Id.Text1).SetText(this[position], TextView.BufferType.Normal);
            return convertView;
        }

        public override int Count
        {
            get { return this._lstDataItem.Count; }
        }

        public override string this[int index]
        {
            get { return this._lstDataItem[index]; }
        }
    }
}

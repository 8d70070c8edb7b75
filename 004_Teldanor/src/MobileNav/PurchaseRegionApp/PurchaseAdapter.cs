/*
 * Shows one plain text row per purchase, using the platform's one-line list item layout with the
 * purchase's ProductId as its text. The indexer and Items return the purchases, and positions
 * double as row ids.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.InAppBilling;


namespace Teldanor.MobileNav.PurchaseRegionApp
{
    class PurchaseAdapter : BaseAdapter<Purchase>
    {
        Activity _context;
        IList<Purchase> _purchases;

        public override Purchase this[int position]
        {
            get { return _purchases[position]; }
        }

        public IList<Purchase> Items
        {
            get { return _purchases; }
        }

        public override int Count
        {
            get { return _purchases.Count; }
        }

        public PurchaseAdapter(Activity context, IList<Purchase> purchases)
        {
            _context = context;
            _purchases = purchases;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A reused row only has its text replaced; a new row is inflated without a parent.
            if (view == null) // no view to re-use, create new
                view = _context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = _purchases[position].ProductId;
            return view;
        }
    }

}

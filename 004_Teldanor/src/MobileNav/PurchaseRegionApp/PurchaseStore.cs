/*
 * The region catalogue is read once in OnCreate and mapped into products. The lists stay empty
 * until the billing connection reports that it is connected. Then the purchases are fetched, the
 * owned regions are picked out, and both adapters are set on the UI thread. openRegionRow is what
 * makes the first tap on a row open it and a second tap on the same row buy it. OnDestroy closes
 * the billing connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Xamarin.InAppBilling;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    /// <summary>
    /// The chart store: the region catalogue above, with the owned regions marked; the owned
    /// regions below, with their expiry. Tapping a row opens its details; tapping the open row of
    /// the catalogue asks the billing service to buy its product.
    /// </summary>
    [Activity(Label = "PurchaseStore")]
    public class PurchaseStore : Activity
    {
        InAppBillingServiceConnection _serviceConnection;
        List<Region> regions;
        List<Product> products;
        ListView regionsListView;
        ListView purchasesListView;
        /// <summary>
        /// Last opened catalogue row, -1 for none, so the very first tap on any row always opens
        /// rather than buys.
        /// </summary>
        int openRegionRow = -1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            regions = new RegionManager().GetAllRegions();
            products = regions.Select(r => new Product { ProductId = r.ProductId, Title = r.title, Description = r.description }).ToList();
            regionsListView = new ListView(this);
            regionsListView.ItemClick += regionsListView_ItemClick;
            purchasesListView = new ListView(this);
            purchasesListView.ItemClick += purchasesListView_ItemClick;

            var layout = new LinearLayout(this);
            layout.AddView(regionsListView);
            layout.AddView(purchasesListView);
            SetContentView(layout);

            _serviceConnection = new InAppBillingServiceConnection(this, MainActivity.testingKey);
            // Purchases are read only from this callback, that is, after the service reports it is
            // connected.
            _serviceConnection.OnConnected += () => {
                _serviceConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) => {
                    RunOnUiThread(() => Toast.MakeText(this, "Purchase refused: " + sku, ToastLength.Short).Show());
                };
                ShowPurchases();
            };
            _serviceConnection.Connect();
        }

        void ShowPurchases()
        {
            var purchases = _serviceConnection.BillingHandler.GetPurchases(ItemType.Product);
            // A region is owned when any purchase carries its ProductId; regions with no matching
            // purchase stay out of the lower list.
            var owned = regions.Where(r => purchases.Any(p => p.ProductId == r.ProductId)).ToList();
            // RunOnUiThread puts the adapter change on the UI thread, whichever thread the
            // connected callback runs on.
            RunOnUiThread(() => {
                regionsListView.Adapter = new CustomBuyOptionsListAdapter(this, products, purchases);
                purchasesListView.Adapter = new CustomAvailableListAdapter(this, owned, new List<RegionExtraInfo>(), DateTime.Today);
            });
        }

        void regionsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var adapter = (CustomBuyOptionsListAdapter)regionsListView.Adapter;
            // Example: tap row 2, then row 2 again. The first tap sets openRegionRow to 2 and
            // redraws; the second finds it equal and buys. A tap on row 3 in between would only
            // reopen.
            if (openRegionRow != e.Position)
            {
                openRegionRow = e.Position;
                adapter.SetCurrentPositionOpen(e.Position);
                regionsListView.InvalidateViews();
            }
            else if (_serviceConnection.Connected)
            {
                _serviceConnection.BillingHandler.BuyProduct(adapter.GetItemAtPosition(e.Position));
            }
        }

        void purchasesListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ((CustomAvailableListAdapter)purchasesListView.Adapter).SetCurrentPositionOpen(e.Position);
            // Unlike the catalogue, a tap here only opens the row and never buys.
            purchasesListView.InvalidateViews();
        }

        protected override void OnDestroy()
        {
            _serviceConnection.Disconnect();
            base.OnDestroy();
        }
    }
}

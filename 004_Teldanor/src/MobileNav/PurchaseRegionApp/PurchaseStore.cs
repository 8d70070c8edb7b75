using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Xamarin.InAppBilling;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    /// <summary>
    /// The chart store: the region catalogue above, the purchases below. Tapping a region asks
    /// the billing service to buy its product.
    /// </summary>
    [Activity(Label = "PurchaseStore")]
    public class PurchaseStore : Activity
    {
        InAppBillingServiceConnection _serviceConnection;
        List<Region> regions;
        ListView purchasesListView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            regions = new RegionManager().GetAllRegions();
            var regionsListView = new ListView(this);
            regionsListView.Adapter = new CustomAvailableListAdapter(this, regions, new List<RegionExtraInfo>(), DateTime.Today);
            regionsListView.ItemClick += regionsListView_ItemClick;
            purchasesListView = new ListView(this);

            var layout = new LinearLayout(this);
            layout.AddView(regionsListView);
            layout.AddView(purchasesListView);
            SetContentView(layout);

            _serviceConnection = new InAppBillingServiceConnection(this, MainActivity.testingKey);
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
            RunOnUiThread(() => purchasesListView.Adapter = new PurchaseAdapter(this, purchases));
        }

        void regionsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_serviceConnection.Connected)
            {
                Region region = regions[e.Position];
                _serviceConnection.BillingHandler.BuyProduct(new Product { ProductId = region.ProductId, Title = region.title, Description = region.description });
            }
        }

        protected override void OnDestroy()
        {
            _serviceConnection.Disconnect();
            base.OnDestroy();
        }
    }
}

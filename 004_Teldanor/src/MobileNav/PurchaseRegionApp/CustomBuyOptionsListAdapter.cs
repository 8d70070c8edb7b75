/*
 * Fills the rows of a purchase-options list from store products and marks each product already
 * owned, meaning one with a purchase of the same ProductId in the purchases list. GetView reuses
 * or inflates a CustomListViewBuyOptions row and fills its icon, cart button, title, description
 * and price. It expands the detail part only for the row set through SetCurrentPositionOpen. Owned
 * rows then override that: they get a checkmark and a fixed label in place of the price, and stay
 * collapsed even when selected. ShowImgFullScreen opens a bitmap in a full-screen dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System.Net;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    /// <summary>
    /// Positions index the product list. Purchases are searched by ProductId, so their order and
    /// count do not matter.
    /// </summary>
    class CustomBuyOptionsListAdapter : BaseAdapter
    {
        private Activity context;
        private ImageView previewImg1;
        public IList<Xamarin.InAppBilling.Product> products;
        public IList<Xamarin.InAppBilling.Purchase> purchases;

        public CustomBuyOptionsListAdapter(Activity context, IList<Xamarin.InAppBilling.Product> products, IList<Xamarin.InAppBilling.Purchase> purchases)
            
        {
            this.context = context;
            this.products = products;
            this.purchases = purchases;
        }

        public override int Count
        {
            get { return products.Count; }
        }


        /// <summary>
        /// -1 matches no position, so no row starts expanded.
        /// </summary>
        private  int currentSelectedRow = -1;

        /// <summary>
        /// Returns the position itself; GetItemAtPosition gives the product.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// GetView reads this at bind time, so the change shows once the rows are redrawn.
        /// </summary>
        public void SetCurrentPositionOpen(int position)
        {
            currentSelectedRow = position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // We start with the item at this position
            Xamarin.InAppBilling.Product product = products[position];

            // then look to see if we have a recyclable view available to reuse
            // if not then we'll create a new one from the layout XML
            LinearLayout view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CustomListViewBuyOptions, parent, false)) as LinearLayout;

            // we assign all the UI elems of the view to local vars just for convenience:
            var regionImage = view.FindViewById<ImageView>(Resource.Id.list_image);
            var regionTitle = view.FindViewById<TextView>(Resource.Id.regionTitle);
            var regionDescription = view.FindViewById<TextView>(Resource.Id.regionDescription);
            view.FindViewById<TextView>(Resource.Id.regionFullDescription);
            var regionPrice = view.FindViewById<TextView>(Resource.Id.regionPrice);
            var buttonImage = view.FindViewById<ImageView>(Resource.Id.buttonImage);
            var detailView = view.FindViewById<RelativeLayout>(Resource.Id.detailView);
            
         
            previewImg1 = view.FindViewById<ImageView>(Resource.Id.buttonInfo);
            
            regionImage.SetImageResource(GetRandomListImage());
            // Every bind resets the cart icon here and the price text below, so a recycled row
            // that showed an owned product does not keep its checkmark or label.
            buttonImage.SetImageResource(Resource.Drawable.button_cart);
            regionTitle.SetText(RemoveAppNameFromTitle(product.Title), TextView.BufferType.Normal);
            regionDescription.SetText( product.Description, TextView.BufferType.Normal);
            regionPrice.SetText(product.Price, TextView.BufferType.Normal);
          
         
            // show the details only for the row that is selected
            if (currentSelectedRow != position)
            {
                // Collapsed unless this is the selected row; the ownership check below may hide it
                // again.
                detailView.Visibility = ViewStates.Gone;
            }
            else
            {
                detailView.Visibility = ViewStates.Visible;
            }

            bool owned = false;
            // Any single matching purchase marks the product owned; extra matches change nothing.
            foreach (Xamarin.InAppBilling.Purchase purchase in purchases)
            {

                if (purchase.ProductId == product.ProductId)
                {
                    owned = true;
               
                }

            }
            // This step runs after the selection step, so an owned product stays collapsed even
            // when it is the selected row.
            if (owned)
            {
                buttonImage.SetImageResource(Resource.Drawable.checkmark);
                regionPrice.SetText("Aangekocht", TextView.BufferType.Normal);
                detailView.Visibility = ViewStates.Gone;
            }


            // Finally return the view
            return view;
        }


        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (WebClient wc = new WebClient())
            {
                byte[] imageBytes = wc.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }



        private void previewImg2_Click(object sender, EventArgs e)
        {
            ImageView iv = (ImageView)sender;
            Bitmap bm = ((BitmapDrawable)(iv.Drawable)).Bitmap;


            ShowImgFullScreen(bm);
        }

        private void previewImg1_Click(object sender, EventArgs e)
        {
            ImageView iv = (ImageView)sender;
            Bitmap bm = ((BitmapDrawable)(iv.Drawable)).Bitmap;

            ShowImgFullScreen( bm);
        }

        /// <summary>
        /// Creates a new full-screen dialog on each call, sets the PreviewImg layout and shows the
        /// bitmap in its imgTablet view.
        /// </summary>
        public void ShowImgFullScreen(Bitmap imgRsrc)
        {
     
            Dialog preview_dialog = new Dialog(context,Android.Resource.Style.ThemeBlackNoTitleBarFullscreen);
            preview_dialog.SetContentView(Resource.Layout.PreviewImg);
             
            ImageView image = (ImageView)preview_dialog.FindViewById(Resource.Id.imgTablet);
            image.SetImageBitmap(imgRsrc);

            preview_dialog.Show();
        }

        /// <summary>
        /// Removes every occurrence of a fixed suffix; other titles come back unchanged.
        /// </summary>
        public  string RemoveAppNameFromTitle(string title)
        {
            title = title.Replace(" (PC-Navigo Mobile Navigation)", "");

            return title;
        }

        /// <summary>
        /// Next(1, 15) excludes its upper bound, so the index runs from 1 to 14. That means
        /// list_icon_01 to list_icon_14 can come back, but bg_new at index 0 cannot. A new icon is
        /// drawn on every bind.
        /// </summary>
        public int GetRandomListImage()
        {

            List<int> list = new List<int>
                {   Resource.Drawable.bg_new,
                    Resource.Drawable.list_icon_01,
                    Resource.Drawable.list_icon_02,
                    Resource.Drawable.list_icon_03,
                    Resource.Drawable.list_icon_04,
                    Resource.Drawable.list_icon_05,
                    Resource.Drawable.list_icon_06,
                    Resource.Drawable.list_icon_07,
                    Resource.Drawable.list_icon_08,
                    Resource.Drawable.list_icon_09,
                    Resource.Drawable.list_icon_10,
                    Resource.Drawable.list_icon_11,
                    Resource.Drawable.list_icon_12,
                    Resource.Drawable.list_icon_13,
                    Resource.Drawable.list_icon_14
                  
            };
            

            Random random = new Random();
            int index = random.Next(1, 15); // creates a number between 1 and 14

            return list[index];


        }

        /// <summary>
        /// Returns the product for a row; positions outside 0 to Count - 1 make the indexer throw.
        /// </summary>
        public Xamarin.InAppBilling.Product GetItemAtPosition(int position)
        {
            return products[position];
        }     

    }

}

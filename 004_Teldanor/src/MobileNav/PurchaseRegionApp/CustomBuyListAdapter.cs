/*
 * Fills the rows of a purchasable-region list from store products. Each product is paired by
 * ProductId with an optional RegionExtraInfo entry that supplies a longer description. GetView
 * reuses or inflates a CustomListViewBuy row and fills its title, price, short and full
 * description and a random icon. It expands the detail part only for the row stored by
 * SetCurrentPositionOpen. Rows with a matching entry wire their info button to open that button's
 * image in a full-screen dialog, and rows without one hide the button.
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
using Teldanor.MobileNav.Purchases;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    /// <summary>
    /// Positions index both the product list and the rows. The extra-info list is searched rather
    /// than indexed, so its order and length do not matter.
    /// </summary>
    class CustomBuyListAdapter : BaseAdapter
    {
        private Activity context;
        private ImageView previewImg1;
        public IList<Xamarin.InAppBilling.Product> regions;
        public IList<RegionExtraInfo> regionsExtraInfo;
        

        public CustomBuyListAdapter(Activity context, IList<Xamarin.InAppBilling.Product> regions, IList<RegionExtraInfo> regionsExtraInfo)
        
        {
            this.context = context;
            this.regions = regions;
            this.regionsExtraInfo = regionsExtraInfo;
        }

        /// <summary>
        /// The row count follows the product list only, so extra-info entries with no product are
        /// never shown.
        /// </summary>
        public override int Count
        {
            get { return regions.Count; }
        }


        /// <summary>
        /// -1 matches no position, so no row starts expanded.
        /// </summary>
        private  int currentSelectedRow = -1;

        /// <summary>
        /// Returns the position itself, not the product; GetItemAtPosition gives the product.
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
        /// Only stores the index. Rows take the new state when GetView next binds them.
        /// </summary>
        public void SetCurrentPositionOpen(int position)
        {
            currentSelectedRow = position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // We start with the item at this position
            Xamarin.InAppBilling.Product region = regions[position];

            // then look to see if we have a recyclable view available to reuse
            // if not then we'll create a new one from the layout XML
            LinearLayout view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CustomListViewBuy, parent, false)) as LinearLayout;

            // we assign all the UI elems of the view to local vars just for convenience:
            var regionImage = view.FindViewById<ImageView>(Resource.Id.list_image);
            var regionTitle = view.FindViewById<TextView>(Resource.Id.regionTitle);
            var regionDescription = view.FindViewById<TextView>(Resource.Id.regionDescription);
            var regionFullDescription = view.FindViewById<TextView>(Resource.Id.regionFullDescription);
            var regionPrice = view.FindViewById<TextView>(Resource.Id.regionPrice);
            var detailView = view.FindViewById<RelativeLayout>(Resource.Id.detailView);
            
         
            // The field is overwritten on every bind, so it points at the info button of the row
            // bound last. The click handler reads its sender instead, so a tap acts on the button
            // that was tapped.
            previewImg1 = view.FindViewById<ImageView>(Resource.Id.buttonInfo);
          
            
            // A new random icon is drawn on each bind, so a row's icon can change when it scrolls
            // back into view.
            regionImage.SetImageResource(GetRandomListImage());
            regionTitle.SetText(RemoveAppNameFromTitle(region.Title), TextView.BufferType.Normal);
            regionDescription.SetText( region.Description, TextView.BufferType.Normal);
            regionPrice.SetText(region.Price, TextView.BufferType.Normal);

            bool found = false;
            string fullDescription;
            // The loop does not stop at the first match, so if several entries share a ProductId,
            // the last one's description is shown.
            foreach (RegionExtraInfo info in regionsExtraInfo)
            {

                if (region.ProductId == info.productid)
                {
                    // An empty extended description falls back to the store's short description.
                    if (info.fullDescription != "")
                    {
                        fullDescription = info.fullDescription;
                        // The verbatim pattern is the two characters backslash and n, so stored
                        // text such as 'North\nSouth' shows on two lines.
                        fullDescription = fullDescription.Replace( @"\n", System.Environment.NewLine);
                        regionFullDescription.SetText( fullDescription, TextView.BufferType.Normal);
                    }
                    else
                    {
                        regionFullDescription.SetText(region.Description, TextView.BufferType.Normal);
                    }


                    // Removing before adding keeps exactly one handler on a recycled button.
                    // Without the removal, each rebind would add another handler and one tap would
                    // open that many dialogs.
                    previewImg1.Click -= previewImg1_Click;
                    previewImg1.Click += previewImg1_Click; 

                    
                 
                    found = true;
                }
            }
            if (!found)
            {
                // With no matching entry there is no preview to open, so the button is hidden and
                // the short description also fills the full-description field.
                previewImg1.Visibility = ViewStates.Gone;
                regionFullDescription.SetText(region.Description, TextView.BufferType.Normal);
            }

            // show the details only for the row that is selected
            if (currentSelectedRow != position)
            {
                // Collapsed row: the short text is shown and the detail and full text are hidden.
                // Both branches set all three views because a recycled row may arrive in the other
                // state.
                detailView.Visibility = ViewStates.Gone;
                regionDescription.Visibility = ViewStates.Visible;
                regionFullDescription.Visibility = ViewStates.Gone;
            }
            else
            {
                detailView.Visibility = ViewStates.Visible;
                regionDescription.Visibility = ViewStates.Gone;
                regionFullDescription.Visibility = ViewStates.Visible;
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

        /// <summary>
        /// Shows the bitmap of the tapped image view. Its drawable must be a BitmapDrawable, or the
        /// cast throws InvalidCastException.
        /// </summary>
        private void previewImg1_Click(object sender, EventArgs e)
        {
            ImageView iv = (ImageView)sender;
            Bitmap bm = ((BitmapDrawable)(iv.Drawable)).Bitmap;

            ShowImgFullScreen( bm);
        }

        /// <summary>
        /// Builds a new full-screen dialog on each call, sets the PreviewImg layout and puts the
        /// bitmap into its imgTablet view.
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
        /// Removes every occurrence of a fixed suffix text; a title without it comes back
        /// unchanged.
        /// </summary>
        public  string RemoveAppNameFromTitle(string title)
        {
            title = title.Replace(" (PC-Navigo Mobile Navigation)", "");

            return title;
        }

        /// <summary>
        /// The list is rebuilt and a new Random is created on each call. Next excludes its upper
        /// bound, so Next(1, 15) yields 1 to 14. That returns list_icon_01 to list_icon_14, while
        /// bg_new at index 0 is not picked.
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
        /// Returns the product for a row. The position must lie in 0 to Count - 1, or the list
        /// indexer throws.
        /// </summary>
        public Xamarin.InAppBilling.Product GetItemAtPosition(int position)
        {
            return regions[position];
        }     

    }

}

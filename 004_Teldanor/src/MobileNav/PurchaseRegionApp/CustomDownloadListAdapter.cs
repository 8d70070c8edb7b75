/*
 * Fills the rows of the downloadable-regions list from Region objects. Each row shows the region's
 * expiry date and a full description taken from the RegionExtraInfo entry with the same ProductId.
 * GetView reuses or inflates a CustomListViewDownload row and shows a checkmark for downloaded
 * regions or a download icon otherwise. It expands the download panel only for the row stored by
 * SetCurrentPositionOpen, and only if that region is not yet downloaded. Expanding resets the
 * panel's progress bars, result icon, result text and start button to their starting state.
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
using Android.Provider;
using Android.Database;
using Android.Webkit;
using Android.Content.PM;
using Java.IO;
using Android.Support.V4.Content;
using Java.Net;
using Android.Accounts;

using Android.Util;
using Java.Util;
using Java.Util.Zip;

using System.Xml.Serialization;
using Teldanor.MobileNav.Purchases;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    class CustomDownloadListAdapter : BaseAdapter
    {
        private Activity context;
        public IList<Region> regions;
        private IList<RegionExtraInfo> regionsExtraInfo;

        /// <summary>
        /// These widget fields are reassigned on every GetView call. After a layout pass they hold
        /// the widgets of the row bound last, which need not be the selected row.
        /// </summary>
        private ImageView list_image;
        private TextView regionTitle;
        private TextView regionDescription;
        private TextView regionFullDescription;
        private TextView regionExpiration;
        private ImageView downloadIcon;

        

        private RelativeLayout detailView;
        private ImageView imgDownloadResultIcon;
        private ProgressBar pgbInitializeProgress;
        private ProgressBar pgbDownloadProgress;
        private TextView txtDownloadRegionTitle;
        private Button btnStartDownload;
        private TextView txtDownloadResult;

       

        private RegionManager regionManager;


        public CustomDownloadListAdapter(Activity context, IList<Region> regions, IList<RegionExtraInfo> regionsExtraInfo)
           
        {
            this.context = context;
            this.regions = regions;
            this.regionsExtraInfo = regionsExtraInfo;
            this.regionManager = new RegionManager();

        }

        public override int Count
        {
            get { return regions.Count; }
        }


        /// <summary>
        /// -1 matches no position, so every row starts collapsed.
        /// </summary>
        private int currentSelectedRow = -1;

        /// <summary>
        /// Returns the position, not the region; GetItemAtPosition returns the region.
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
        /// Only stores the index; rows take the new state when GetView next binds them.
        /// </summary>
        public void SetCurrentPositionOpen(int position)
        {
            currentSelectedRow = position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            Region region = regions[position];


            // then look to see if we have a recyclable view available to reuse
            // if not then we'll create a new one from the layout XML
            LinearLayout view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CustomListViewDownload, parent, false)) as LinearLayout;

            // we assign all the UI elems of the view to local vars just for convenience:
            list_image = view.FindViewById<ImageView>(Resource.Id.list_image);
            regionTitle = view.FindViewById<TextView>(Resource.Id.regionTitle);
            regionDescription = view.FindViewById<TextView>(Resource.Id.regionDescription);
            regionFullDescription = view.FindViewById<TextView>(Resource.Id.regionFullDescription);
            regionExpiration = view.FindViewById<TextView>(Resource.Id.regionExpiration);
            downloadIcon = view.FindViewById<ImageView>(Resource.Id.downloadIcon);

            detailView = view.FindViewById<RelativeLayout>(Resource.Id.detailView);

            imgDownloadResultIcon = view.FindViewById<ImageView>(Resource.Id.imgDownloadResultIcon);

            pgbInitializeProgress = view.FindViewById<ProgressBar>(Resource.Id.pgbInitializeProgress);
            pgbDownloadProgress = view.FindViewById<ProgressBar>(Resource.Id.pgbDownloadProgress);
            txtDownloadRegionTitle = view.FindViewById<TextView>(Resource.Id.txtDownloadRegionTitle);
            btnStartDownload = view.FindViewById<Button>(Resource.Id.btnStartDownload);
            txtDownloadResult = view.FindViewById<TextView>(Resource.Id.txtDownloadResult);
            
            var region2 = regions.FirstOrDefault(p => p.ProductId == region.ProductId);



            list_image.SetImageResource(GetRandomListImage());
            regionTitle.SetText(RemoveAppNameFromTitle(region.title), TextView.BufferType.Normal);
            regionDescription.SetText(region.description, TextView.BufferType.Normal);
            // The date is shown as stored, after an 'Exp. ' prefix.
            regionExpiration.SetText("Exp. " + region.experationDate, TextView.BufferType.Normal);


            bool found = false;
            string fullDescription;
            // A matching entry's text is used even when it is empty. If several entries match, the
            // last one is shown.
            foreach (RegionExtraInfo info in regionsExtraInfo)
            {

                if (region.ProductId == info.productid)
                {
                    fullDescription = info.fullDescription;
                    // The verbatim pattern is a literal backslash followed by n, so text stored as
                    // 'A\nB' shows on two lines.
                    fullDescription = fullDescription.Replace(@"\n", System.Environment.NewLine);
                    regionFullDescription.SetText(fullDescription, TextView.BufferType.Normal);
                    found = true;
                }




               
            }

            // With no matching entry, the short description also fills the full-description field.
            if (!found)
            {
                regionFullDescription.SetText(region.description, TextView.BufferType.Normal);
            }

            // The icon is set in both branches, so a recycled row never keeps another region's
            // icon.
            if (region.downloaded == true)
            {
                downloadIcon.SetImageResource(Resource.Drawable.checkmark);
            }
            else
            {
                downloadIcon.SetImageResource(Resource.Drawable.download_green_icon);
            }

            // show the details only for the selected row that is not downloaded yet
            if (currentSelectedRow != position || region.downloaded == true)
            {
                // A downloaded region stays collapsed even when it is the selected row.
                detailView.Visibility = ViewStates.Gone;
                regionDescription.Visibility = ViewStates.Visible;
                regionFullDescription.Visibility = ViewStates.Gone;
            }
            else
            {
                // Each time the selected row is bound, the panel returns to its idle state. The
                // result icon is hidden but preset to the cross, the initialize spinner is hidden
                // and the download bar shows 0. The start button is enabled and the result text is
                // empty, which also clears progress left in a recycled row.
                detailView.Visibility = ViewStates.Visible;
                regionDescription.Visibility = ViewStates.Gone;
                regionFullDescription.Visibility = ViewStates.Visible;
                imgDownloadResultIcon.Visibility = ViewStates.Gone;
                imgDownloadResultIcon.SetImageResource(Resource.Drawable.cross_circle_icon);
                pgbInitializeProgress.Visibility = ViewStates.Gone;
                pgbDownloadProgress.Visibility = ViewStates.Visible;
                btnStartDownload.Enabled = true;
                txtDownloadResult.Text = "";
                pgbDownloadProgress.Progress = 0;


            }

            // Finally return the view
            return view;
        }
       



        /// <summary>
        /// Removes every occurrence of a fixed suffix; titles without it are returned unchanged.
        /// </summary>
        public string RemoveAppNameFromTitle(string title)
        {
            title = title.Replace(" (PC-Navigo Mobile Navigation)", "");



            return title;
        }
        /// <summary>
        /// This version draws an index from 0 to 14, so bg_new and list_icon_14 can both be picked.
        /// </summary>
        public int GetRandomListImage()
        {

            List<int> list = new List<int>
                {
                    Resource.Drawable.bg_new,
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


            // A new Random and a new list are made on each call, so a row's icon is picked again
            // whenever the row is bound.
            System.Random random = new System.Random();
            int index = random.Next(0, 15); // creates a number between 0 and 14

            return list[index];


        }

        /// <summary>
        /// The position must lie in 0 to Count - 1, or the indexer throws.
        /// </summary>
        public Region GetItemAtPosition(int position)
        {
            return regions[position];
        }

    }

}

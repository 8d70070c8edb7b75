/*
 * Fills each row of a region list from a Region and its matching RegionExtraInfo. A row shows the
 * title stripped of a suffix, the short and full descriptions, the expiration, an update indicator
 * and a randomly chosen picture. At most one row, the one given to SetCurrentPositionOpen, shows
 * its detail panel with update and delete buttons, and the others show only the short description.
 * Rows are reused through convertView, so GetView resets every state it sets on each call. The
 * widget fields hold only the views of the row drawn last.
 */
namespace Teldanor.MobileNav.PurchaseRegionApp
{
      using System;
      using Android.Content;
      using Android.Views;
      using Android.Widget;
      using System.Collections.Generic;
      using Android.App;
      using Teldanor.Mobile.Common.MobileNav;
      using Teldanor.Mobile;
      using Java.Lang;
      using Teldanor.MobileNav.Purchases;
      using Teldanor.Mobile.Common;
      using Android.Content.PM;
      using Java.IO;
      using Android.OS;
         
   class CustomAvailableListAdapter : BaseAdapter

   {
         private Activity context;

         /// <summary>
         /// Rows are drawn from this list; Count and GetItemAtPosition read it directly.
         /// </summary>
         public IList<Region> regions;
         /// <summary>
         /// Each region's expiration date is compared with this date, and earlier dates show
         /// Expired!.
         /// </summary>
         public DateTime dateToday;
         public IList<RegionExtraInfo> regionsExtraInfo;

      private ImageView list_image;
      private TextView regionTitle;
      private TextView regionDescription;
         private TextView regionFullDescription;
      private TextView regionExpiration;
         private ImageView regionUpdateImg;
      
         TextView txtRegionManageExpDate;
         Button btnUpdateRegion;
         Button btnDeleteRegion;
         ProgressBar pgbManageProgress;
         TextView txtManageResult;
         RelativeLayout detailView;
         ImageView rightEndArrow;

         /// <summary>
         /// Position of the expanded row. The start value -1 matches no position, so every row
         /// starts collapsed.
         /// </summary>
         int currentSelectedRow = -1;
         
         public CustomAvailableListAdapter(Activity context, IList<Region> regions, IList<RegionExtraInfo> regionsExtraInfo, DateTime dateToday)
         : base()
      {
         this.context = context;
            this.regions = regions;
            this.regionsExtraInfo = regionsExtraInfo;
            this.dateToday = dateToday;

            
      }
         public override int Count
         {

            get
            {
               return regions.Count;

            }
         }

         public override Java.Lang.Object GetItem(int position)
         {
            // Returns the position itself, converted to a Java object, not the region.
            return position;
         }

      public override long GetItemId(int position)
      {
            return position;
      }

        public void SetCurrentPositionOpen(int position)
         {
             // The value is only stored here; a row changes the next time the list redraws it.
             currentSelectedRow = position;
         }

         public override View GetView(int position, View convertView, ViewGroup parent)
      {

            Region reg = this.regions[position];
            
         // convertView is reused when the list passes one; otherwise a new row is inflated without
         // attaching it to parent.
         var item = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.RegionAvailableRow, parent, false);
         // The row layout's root must be a LinearLayout, or listrow is null and the lookups below
         // fail.
         var listrow = item as LinearLayout;

         list_image = listrow.FindViewById<ImageView>(Resource.Id.list_image);
            regionTitle = listrow.FindViewById<TextView>(Resource.Id.regionTitle);
         regionDescription = listrow.FindViewById<TextView>(Resource.Id.regionDescription);
            regionFullDescription = listrow.FindViewById<TextView>(Resource.Id.regionFullDescription);
            regionExpiration = listrow.FindViewById<TextView>(Resource.Id.regionExpiration);
            regionUpdateImg = listrow.FindViewById<ImageView>(Resource.Id.regionUpdateImg);
            btnUpdateRegion = listrow.FindViewById<Button>(Resource.Id.btnUpdateRegion);
            btnDeleteRegion = listrow.FindViewById<Button>(Resource.Id.btnDeleteRegion);
            pgbManageProgress = listrow.FindViewById<ProgressBar>(Resource.Id.pgbManageProgress);
            txtManageResult = listrow.FindViewById<TextView>(Resource.Id.txtManageResult);
            detailView = listrow.FindViewById<RelativeLayout>(Resource.Id.detailView);
            rightEndArrow = listrow.FindViewById<ImageView>(Resource.Id.rightEndArrow);
       

         // Defaults for a reused row, set before the update and expiration checks, which may turn
         // the update button off.
         btnUpdateRegion.Enabled = true;
         btnDeleteRegion.Enabled = true;
         pgbManageProgress.Progress = 0;
         txtManageResult.Text = "";

         if (checkForUpdates(reg))
         {
               btnUpdateRegion.Enabled = true;
               regionTitle.SetTextColor(Android.Graphics.Color.ParseColor("#43CC37"));
               regionUpdateImg.SetImageResource(Resource.Drawable.green_refresh);
         }
         else
         {
               btnUpdateRegion.Enabled = false;
               regionTitle.SetTextColor(Android.Graphics.Color.ParseColor("#6d6a6a"));
               regionUpdateImg.SetImageResource(Resource.Drawable.grey_refresh);
         }

         //expand or close
         if (currentSelectedRow != position)
         {
            detailView.Visibility = ViewStates.Gone;
            regionDescription.Visibility = ViewStates.Visible;
            regionFullDescription.Visibility = ViewStates.Gone;
            rightEndArrow.SetImageResource(Resource.Drawable.arrow_down);
         }
         else
         {
            detailView.Visibility = ViewStates.Visible;
            regionDescription.Visibility = ViewStates.Gone;
            regionFullDescription.Visibility = ViewStates.Visible;

            pgbManageProgress.Visibility = ViewStates.Visible;
            btnDeleteRegion.Enabled = true;
            txtManageResult.Text = "";
            pgbManageProgress.Progress = 0;

            rightEndArrow.SetImageResource(Resource.Drawable.arrow_up);
         }

            // A new picture is drawn each time the row is rendered, so a row's picture can change
            // when it is redrawn.
            list_image.SetImageResource(GetRandomListImage());

            regionTitle.SetText(RemoveAppNameFromTitle(reg.title), TextView.BufferType.Normal);
            regionDescription.SetText(reg.description, TextView.BufferType.Normal);

            // The date is parsed with the current culture. An expired region has its update button
            // turned off even when an update is available.
            DateTime expirationDate = Convert.ToDateTime(reg.experationDate);
            if (expirationDate < dateToday)
            {
                  regionExpiration.SetText("Expired!", TextView.BufferType.Normal);
                  btnUpdateRegion.Enabled = false;
            }
            else
            {
                  regionExpiration.SetText("Exp. " + reg.experationDate, TextView.BufferType.Normal);
            }

         bool found = false;
         // Every match is applied, so with several entries for one ProductId the last one wins.
         // Literal backslash-n pairs become line breaks.
         foreach (RegionExtraInfo r in this.regionsExtraInfo)
         {
               if (reg.ProductId == r.productid)
               {
                  string fullDescription = r.fullDescription;
                  fullDescription = fullDescription.Replace("\\n", System.Environment.NewLine);
                  regionFullDescription.SetText(fullDescription, TextView.BufferType.Normal);
                  found = true;
               }
         }
         if (found == false)
         {
               // With no extra info, the full view repeats the short description.
               regionFullDescription.SetText(reg.description, TextView.BufferType.Normal);
         }


         return item;


      }

        public string RemoveAppNameFromTitle(string title)
        {
            // Removes the fixed suffix, leading space included, only where it matches exactly,
            // because string.Replace compares ordinally.
            string newTitle = title.Replace(" (PC-Navigo Mobile Navigation)", "");
            return newTitle;
        }

      public int GetRandomListImage()
      {
         List<int> images = new List<int> { Resource.Drawable.eusrc, Resource.Drawable.baltic_sea, Resource.Drawable.us_gulf_w, Resource.Drawable.us_east_coast, Resource.Drawable.us_gulf_e, Resource.Drawable.florida_keys, Resource.Drawable.us_west_coast,
            Resource.Drawable.mediterranean_e, Resource.Drawable.puerto_rico, Resource.Drawable.charleston, Resource.Drawable.miami, Resource.Drawable.namerica, Resource.Drawable.ny, Resource.Drawable.hawaii, Resource.Drawable.sf}; 
         Random rnd = new Random();
         // Next(0, 15) yields 0 to 14, so any of the 15 images can be chosen.
         int randomNumber = rnd.Next(0, 15);
         return images[randomNumber];
      }

      public Region GetItemAtPosition(int position)
      {
         // Unlike GetItem, this returns the Region itself.
         return this.regions[position];
      }

      public bool checkForUpdates(Region reg)
      {
         // Both strings go through Convert.ToDateTime, which turns null into DateTime.MinValue and
         // throws FormatException on text it cannot parse. Equal dates count as no update.
         DateTime updateAvailable = Convert.ToDateTime(reg.lastAvailableUpdate);
         DateTime lastUpdated = Convert.ToDateTime(reg.lastUpdated);

         // Returns true when the latest available update is newer than the last local update.
         if (updateAvailable > lastUpdated)
         {
            return true;
         }
         else
         {
            return false;
         }
      }

   }

}

using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Java.Lang;
using System.Timers;
using Android.Gms.Common;
using Android.Locations;
using Teldanor.Mobile;

namespace Teldanor.MobileNav
{
    /// <summary>
    /// Tells the user the current area has no coverage and hands the shop and go-to-position
    /// choices back to the caller through events.
    /// </summary>
    public class NoChartsDialogFragment : Android.Support.V4.App.DialogFragment
    {
        // References to widgets on custom layout
        private Button btnGoToTeldanorShopNS;
        private Button btnGoToPositionNS;
        private Button btnCancelNS;
        private TextView txtNoChartsMessage;

        bool ChartModeOn;

        public event TeldanorShopPressedNoChartsHandler teldanorShopPressed;

        public event GoToPositionPressedNoChartsHandler goToPositionPressed;

        /// <summary>
        /// The system makes the fragment again with this constructor after a rotation or a process
        /// restore; the mode then comes from the saved state. The style is set here, before the
        /// dialog is created.
        /// </summary>
        public NoChartsDialogFragment()
        {
            SetStyle(Android.Support.V4.App.DialogFragment.StyleNormal, Android.Resource.Style.ThemeDeviceDefaultDialog);
        }

        public NoChartsDialogFragment(bool chartModeOn) : this()
        {
            this.ChartModeOn = chartModeOn;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutBoolean("chartModeOn", ChartModeOn);
            base.OnSaveInstanceState(outState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (savedInstanceState != null)
            {
                ChartModeOn = savedInstanceState.GetBoolean("chartModeOn");
            }

            //Set the title for this dialog
            string dialogTitle = GetString(Resource.String.NoCharts_title);
            Dialog.Window.SetTitle(dialogTitle);

            // Inflate this Dialog from our custom layout file
            var view = inflater.Inflate(Resource.Layout.NoCharts_Dialog, container, true);

            // Text message that explains the absence of charts for the selected area
            txtNoChartsMessage = view.FindViewById<TextView>(Resource.Id.txtNoChartsMessage);


            // The same dialog serves both display modes: true means no vector chart covers the
            // area, false means no satellite layer does.
            if (ChartModeOn)
            {
                txtNoChartsMessage.Text = GetString(Resource.String.dlgNoChart);
            }
            else
            {
                txtNoChartsMessage.Text = GetString(Resource.String.dlgNoSatLayer);
            }
            

            // Find this dialogs' three buttons from within our custom layout file
            btnGoToTeldanorShopNS = view.FindViewById<Button>(Resource.Id.btnGoToTeldanorShopNS);
            btnGoToPositionNS = view.FindViewById<Button>(Resource.Id.btnGoToPositionNS);
            btnCancelNS = view.FindViewById<Button>(Resource.Id.btnCancelNS);

            // Add click event to the Teldanor Charts button
            btnGoToTeldanorShopNS.Click += btnGoToTeldanorShopNS_Click;

            // Add click event to the GoTo button
            btnGoToPositionNS.Click += btnGoToPositionNS_Click;

            // Add click event to the Cancel button
            btnCancelNS.Click += btnCancelNS_Click;

            return view;
        }

        void btnCancelNS_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        void btnGoToPositionNS_Click(object sender, EventArgs e)
        {
            // A fragment the system made again has no subscriber.
            if (goToPositionPressed != null)
            {
                goToPositionPressed(this);
            }

            Dismiss();
        }

        void btnGoToTeldanorShopNS_Click(object sender, EventArgs e)
        {
            if (teldanorShopPressed != null)
            {
                teldanorShopPressed(this);
            }

            Dismiss();
        }

        public override void OnResume()
        {
            // Sets the width of the dialog window to the amount of space provided by the three buttons
            Dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);

            base.OnResume();
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on explicit disposal, and the button fields are used
            // without null checks, so this assumes OnCreateView has already run.
            base.Dispose(disposing);
            if (disposing)
            {
                // Remove the three event listeners that were associated with each of the three buttons
                btnGoToTeldanorShopNS.Click -= btnGoToTeldanorShopNS_Click;
                btnGoToPositionNS.Click -= btnGoToPositionNS_Click;
                btnCancelNS.Click -= btnCancelNS_Click;
            }
        }

    }
}

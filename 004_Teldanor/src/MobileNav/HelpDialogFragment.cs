/*
 * Shows a help dialog in the device's default dialog theme, titled from a string resource, with
 * one button that closes it. The dismiss handler is attached when the view is inflated and
 * detached when the fragment is disposed. The window is sized to its content each time the
 * fragment resumes.
 */
using System;
using Android.App;
using Android.OS;
using Java.Lang;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Content;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using System.Timers;

namespace Teldanor.MobileNav
{
    public class HelpDialogFragment : Android.Support.V4.App.DialogFragment
    {
        private Button Button_Dismiss;

        /// <summary>
        /// The style is set here, before the dialog is created.
        /// </summary>
        public HelpDialogFragment()
        {
            SetStyle(Android.Support.V4.App.DialogFragment.StyleNormal, Android.Resource.Style.ThemeDeviceDefaultDialog);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            
            //Set the title for this dialog
            string dialogTitle = GetString(Resource.String.HelpDialog_title);
            // StyleNormal keeps the dialog's title area, so the title text set here is shown.
            Dialog.Window.SetTitle(dialogTitle);

            // Inflate this Dialog from our custom layout file
            var view = inflater.Inflate(Resource.Layout.HelpDialogFragment, container, true);

            Button_Dismiss = view.FindViewById<Button>(Resource.Id.btnDismiss);
            Button_Dismiss.Click += Button_Dismiss_Click;
            
            return view;
        }

       
        public override void OnResume()
        {
            // Wrap-content in both directions makes the dialog no larger than the inflated help
            // layout.
            Dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);

            base.OnResume();
        }

        private void Button_Dismiss_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Detaching here drops the reference that the button's Click event holds to this
                // fragment.
                Button_Dismiss.Click -= Button_Dismiss_Click;
            }
        }
    }
}

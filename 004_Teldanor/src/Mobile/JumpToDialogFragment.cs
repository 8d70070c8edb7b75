/*
 * Shows a small input dialog with one text field and two buttons, and hands the typed text to
 * whoever subscribed. Each button raises its own event carrying the current text and then closes
 * the dialog. OnCreateView sets the title and a fixed size, wires the buttons and keeps the field.
 * OnResume then resizes the window to fit its content and clears its background. Dispose unhooks
 * the button handlers.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace Teldanor.Mobile
{
    public class JumpToDialogFragment : Android.Support.V4.App.DialogFragment
    {
        Button Button_Dismiss;
        Button Button_ok;
        EditText textView;

        public event DialogEventHandler Dismissed;
        public event DialogEventHandler OkPressed;

        /// <summary>
        /// The style is set here, before the dialog is created.
        /// </summary>
        public JumpToDialogFragment()
        {
            SetStyle((int)DialogFragmentStyle.Normal, 16974126);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.SetTitle("Jump to");
            // This fixed 200 by 200 size only lasts until OnResume, which resizes the window to
            // wrap its content.
            Dialog.Window.SetLayout(200, 200);
            View view = inflater.Inflate(Resource.Layout.simple_input_dialog, container, true);
            Button_Dismiss = view.FindViewById<Button>(Resource.Id.Button_Dismiss);
            Button_Dismiss.Click += Button_Dismiss_Click;
            Button_ok = view.FindViewById<Button>(Resource.Id.Button_Ok);
            Button_ok.Click += Button_ok_Click;
            textView = view.FindViewById<EditText>(Resource.Id.jumpTo_ETxt);


            return view;

        }

        public override void OnResume()
        {
            Dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            base.OnResume();
        }

        /// <summary>
        /// The event is raised before Dismiss, so subscribers can still read the field's text.
        /// Neither event has a default handler, so the null check is needed when nobody subscribed.
        /// </summary>
        void Button_Dismiss_Click(object sender, EventArgs e)
        {
            if (Dismissed != null)
                Dismissed(this, new DialogEventArgs() { Text = textView.Text });
            this.Dismiss();
        }


        /// <summary>
        /// Works the same way as the dismiss handler, but raises OkPressed instead of Dismissed.
        /// </summary>
        void Button_ok_Click(object sender, EventArgs e)
        {
            if (OkPressed != null)
                OkPressed(this, new DialogEventArgs() {Text = textView.Text });
            this.Dismiss();
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The button handlers are only unhooked on an explicit dispose, not when the runtime
            // finalizes the object.
            if (disposing)
            {
                Button_Dismiss.Click -= Button_Dismiss_Click;
                Button_ok.Click -= Button_ok_Click;
              
            }
        }
    }
}

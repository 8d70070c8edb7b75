/*
 * Shows the AIS connection settings in a frameless dialog and saves them to the private shared
 * preferences file "MyAisAppSettings". The caller sets the public properties before showing it.
 * Host, port and range are read from the preferences, with those properties as fallbacks, while
 * the checkboxes take their states only from the properties. Saving requires host, port and range
 * to be non-empty, writes every field to the preferences, raises okPressed and closes. Cancel
 * closes without writing anything.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Teldanor.Mobile;
using Android.Content;

namespace Teldanor.MobileNav
{
    class AisSettingsDialogFragment : Android.Support.V4.App.DialogFragment
    {
        public event OkPressed okPressed;
        public string Host { get; set; }
        public int Port { get; set; }
        public int Range { get; set; }
        public bool AllowVDO { get; set; }
        public bool AllowVDM { get; set; }
        public bool AndroidAccessoryFT312D { get; set; }
         public bool IsAisActive;
        private Button btnSaveSettings;
        private Button btnCancelSettings;


		private EditText portText;
		private EditText hostText;
		private EditText rangeText;
		private CheckBox aisActive;
		private CheckBox allowVDOCheckBox;
		private CheckBox allowVDMCheckBox;
		private CheckBox chkbxAndroidAccessoryFT312D;
        private TextView aisSettingsEmptyFields;

        /// <summary>
        /// The style is set here, before the dialog is created.
        /// </summary>
        public AisSettingsDialogFragment()
        {
            SetStyle((int)DialogFragmentStyle.NoFrame, 16973829); //overriding the default theme
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Android accepts window features only before content is added, so the title is
            // removed here, ahead of inflating the layout.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            View view = inflater.Inflate(Resource.Layout.layout_aissettings, container, true);

            btnSaveSettings = view.FindViewById<Button>(Resource.Id.btnSaveAisSettings);
            btnCancelSettings = view.FindViewById<Button>(Resource.Id.btnCancelAisSettings);

            portText = view.FindViewById<EditText>(Resource.Id.txtPortAis);
            hostText = view.FindViewById<EditText>(Resource.Id.txtHostAis);
            rangeText = view.FindViewById<EditText>(Resource.Id.txtAisRange);
            aisActive = view.FindViewById<CheckBox>(Resource.Id.chkbxAisActive);
            allowVDOCheckBox = view.FindViewById<CheckBox>(Resource.Id.chkbxAllowVDO);
            allowVDMCheckBox = view.FindViewById<CheckBox>(Resource.Id.chkbxAllowVDM);
            chkbxAndroidAccessoryFT312D = view.FindViewById<CheckBox>(Resource.Id.chkbxAndroidAccessoryFT312D);
            aisSettingsEmptyFields = view.FindViewById<TextView>(Resource.Id.aisSettingsEmptyFields);

            btnSaveSettings.Click += saveSettings;
            btnCancelSettings.Click += cancelSettings;
            // This handler is attached before the checkbox is restored below, so restoring a
            // checked FT312D state also disables the host and port fields.
            chkbxAndroidAccessoryFT312D.CheckedChange += chkbxAndroidAccessoryFT312D_CheckedChange;

            ISharedPreferences sharedPref = Application.Context.GetSharedPreferences("MyAisAppSettings", FileCreationMode.Private);
            // GetString returns the fallback when no value is saved; with no stored port and Port
            // left at 0, the field shows "0". The port is stored as a string, not a number.
            portText.Text = sharedPref.GetString("port", Port.ToString());
            hostText.Text = sharedPref.GetString("host", Host);
            rangeText.Text = sharedPref.GetString("range", Range.ToString());
            aisActive.Checked = IsAisActive;
            allowVDOCheckBox.Checked = AllowVDO;
            allowVDMCheckBox.Checked = AllowVDM;
            chkbxAndroidAccessoryFT312D.Checked = AndroidAccessoryFT312D;

            return view;
        }

       

        /// <summary>
        /// Disabling the fields keeps their text, and saveSettings still requires host and port to
        /// be non-empty even while they are disabled.
        /// </summary>
        void chkbxAndroidAccessoryFT312D_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                portText.Enabled = false;
                hostText.Enabled = false;
            }
            else
            {
                portText.Enabled = true;
                hostText.Enabled = true;
            }
        }

        void saveSettings(object sender, EventArgs e)
        {
            // Only emptiness is checked, so each value is stored exactly as typed.
            if (hostText.Text != "" && portText.Text != "" && rangeText.Text != "")
            {
                aisSettingsEmptyFields.Visibility = ViewStates.Gone;
                ISharedPreferences sharedPref = Application.Context.GetSharedPreferences("MyAisAppSettings", FileCreationMode.Private);
                
                ISharedPreferencesEditor settingEditor = sharedPref.Edit();
                settingEditor.PutBoolean("ft312d", chkbxAndroidAccessoryFT312D.Checked);
                settingEditor.PutString("host", hostText.Text);
                settingEditor.PutString("port", portText.Text);
                settingEditor.PutString("range", rangeText.Text);
                settingEditor.PutBoolean("allowVDO", allowVDOCheckBox.Checked);
                settingEditor.PutBoolean("allowVDM", allowVDMCheckBox.Checked);
                settingEditor.PutBoolean("aisActive", aisActive.Checked);

                // Only IsAisActive is copied back onto this object; the other new values reach the
                // caller only through the preferences.
                IsAisActive = aisActive.Checked;

                // Commit writes synchronously, so an okPressed handler that reads the preferences
                // sees the values just saved.
                settingEditor.Commit();
                if (okPressed != null)
                    okPressed(this);
                Dismiss();
            }
            else
            { 
                // The dialog stays open with the empty-fields notice shown until all three text
                // fields are filled or the user cancels.
                aisSettingsEmptyFields.Visibility = ViewStates.Visible;
            }
        }

        void cancelSettings(object sender, EventArgs e)
        {
            Dismiss();
        }
      
        public override void OnResume()
        {
            // The dialog exists by OnResume, so its window is sized to its content here, and its
            // background is made transparent so only the inflated layout is visible.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            base.OnResume();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

    }
}

// Stand-in for the Android support library (Android.Support.V4.App.DialogFragment): a fragment shown in a dialog.
namespace Android.Support.V4.App
{
	using Android.App;
	using Android.OS;
	using Android.StandIn;
	using Android.Views;

	public class DialogFragment : Fragment
	{
		public const int StyleNormal = 0;
		public const int StyleNoFrame = 2;

		int theme;
		bool shown;

		/// <summary>The dialog while the fragment is shown (its content is the view OnCreateView gave).</summary>
		public Dialog Dialog { get; private set; }

		public void SetStyle(int style, int theme)
		{
			this.theme = theme;
		}

		/// <summary>
		/// Shows the fragment after the current work on the UI thread, as a committed transaction
		/// does: the dialog is made, OnCreateView fills it, the dialog opens, then OnResume.
		/// </summary>
		public void Show(FragmentManager manager, string tag)
		{
			Show(manager, tag, null);
		}

		/// <summary>Shows the fragment with the state a fragment of its class saved (Device.Recreate).</summary>
		internal void Show(FragmentManager manager, string tag, Bundle savedInstanceState)
		{
			Tag = tag;
			Device.Post(() =>
			{
				Activity = manager.Activity;
				Dialog = new Dialog(Activity, theme);
				Dialog.DismissEvent += (sender, e) => Dismiss();
				View view = OnCreateView(Activity.LayoutInflater, null, savedInstanceState);
				if (view != null)
					Dialog.SetContentView(view);
				manager.Add(this);
				shown = true;
				Dialog.Show();
				OnResume();
			});
		}

		/// <summary>Closes the dialog and removes the fragment (OnStop runs); also when the dialog is closed by back.</summary>
		public void Dismiss()
		{
			if (!shown)
				return;
			shown = false;
			Dialog.Dismiss();
			OnStop();
			FragmentManager.Remove(this);
		}
	}
}

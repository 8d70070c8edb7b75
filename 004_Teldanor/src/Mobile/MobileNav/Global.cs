namespace Teldanor.Mobile.MobileNav
{
	/// <summary>
	/// The app's data folder on external storage, filled from App_Data.zip at the first start.
	/// </summary>
	public static class Global
	{
		public static Java.IO.File TeldanorFolder
		{
			get { return new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "Teldanor"); }
		}
	}
}

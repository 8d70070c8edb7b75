// Stand-in for the Android platform (Java.Util.Zip.ZipEntry): one entry of a ZipInputStream.
namespace Java.Util.Zip
{
	public class ZipEntry : Java.Lang.Object
	{
		public ZipEntry(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>An entry whose name ends in '/' is a folder, as in Java.</summary>
		public bool IsDirectory { get { return Name.EndsWith("/"); } }
	}
}

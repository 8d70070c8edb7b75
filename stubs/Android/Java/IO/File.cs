// Stand-in for the Android platform (Java.IO.File): a path on the device's storage.
using System.IO;

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path) { Path = path; }
		public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }
		public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }

		public string Path { get; }
		public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }
		public string Name { get { return System.IO.Path.GetFileName(Path); } }
		public File CanonicalFile { get { return new File(AbsolutePath); } }
		public bool IsDirectory { get { return Directory.Exists(Path); } }

		public bool Exists() { return Directory.Exists(Path) || System.IO.File.Exists(Path); }

		public bool Mkdirs()
		{
			if (Directory.Exists(Path))
				return false;
			// Where the folder can't be made, Directory.CreateDirectory throws here, while Java's
			// mkdirs returns false.
			Directory.CreateDirectory(Path);
			return true;
		}

		public override string ToString() { return Path; }
	}
}

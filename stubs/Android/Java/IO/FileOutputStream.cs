// Stand-in for the Android platform (Java.IO.FileOutputStream): writes a file through a .NET FileStream.
namespace Java.IO
{
	public class FileOutputStream : Java.Lang.Object
	{
		readonly System.IO.FileStream stream;

		public FileOutputStream(string path)
		{
			stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			stream.Write(buffer, offset, count);
		}

		public void Close()
		{
			stream.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				stream.Dispose();
			base.Dispose(disposing);
		}
	}
}

// Stand-in for the Android platform (Java.Util.Zip.ZipInputStream), over System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace Java.Util.Zip
{
	public class ZipInputStream : Java.Lang.Object
	{
		readonly ZipArchive archive;
		int next;
		Stream entryStream;

		public ZipInputStream(Stream stream)
		{
			archive = new ZipArchive(stream, ZipArchiveMode.Read);
		}

		/// <summary>Moves to the next entry (closing the current one); null after the last.</summary>
		public ZipEntry NextEntry
		{
			get
			{
				CloseEntry();
				if (next >= archive.Entries.Count)
					return null;
				ZipArchiveEntry entry = archive.Entries[next++];
				entryStream = entry.Open();
				return new ZipEntry(entry.FullName.Replace('\\', '/'));
			}
		}

		/// <summary>Reads from the current entry; -1 at its end, as in Java.</summary>
		public int Read(byte[] buffer)
		{
			if (entryStream == null)
				return -1;
			int n = entryStream.Read(buffer, 0, buffer.Length);
			return n == 0 && buffer.Length > 0 ? -1 : n;
		}

		public void CloseEntry()
		{
			if (entryStream != null)
				entryStream.Dispose();
			entryStream = null;
		}

		public void Close()
		{
			CloseEntry();
			archive.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}
	}
}

// Stand-in for the Android platform (Java.IO.IOException).
namespace Java.IO
{
	public class IOException : System.Exception
	{
		public IOException(string message) : base(message) { }
	}
}

// Stand-in for the Android platform (Java.Lang.OutOfMemoryError): what the app catches around bitmap work.
namespace Java.Lang
{
	public class OutOfMemoryError : System.Exception
	{
		public OutOfMemoryError() { }

		public OutOfMemoryError(string message) : base(message) { }
	}
}

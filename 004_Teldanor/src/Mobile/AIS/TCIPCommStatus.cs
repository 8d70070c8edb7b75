/*
 * Status codes plus error and status handler delegates. Their event args carry either a message
 * string or one status value as a public field.
 */
namespace Teldanor.Mobile.AIS
{
	public enum TCIPCommStatus
	{ 	
		cmOK, 
		cmError, 
		cmNoConnection, 
		cmReadFailure,
		cmNoDataAvailable,
		cmResponseTimeout,
		cmConnectionTimeout
	}

	public delegate void TCIPCommErrorHandler(object sender, TCIPCommErrorEventArgs args);
	public delegate void TCIPCommStatusHandler(object sender, TCIPCommStatusEventArgs args);

	public class TCIPCommErrorEventArgs : System.EventArgs
	{
		public string Message;
	}

	public class TCIPCommStatusEventArgs : System.EventArgs
	{
		public TCIPCommStatus Status;
	}
}

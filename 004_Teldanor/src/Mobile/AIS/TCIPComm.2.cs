namespace Teldanor.Mobile.AIS
{
	/// <summary>
	/// Result of a TCP/IP exchange with the transponder; cmOK means success.
	/// </summary>
	public enum TCIPCommStatus
	{ 	
		cmOK, 
		cmError, 
		cmNoConnection, 
		cmReadFailure,
		cmNoDataAvailable
	}

	public delegate void TCIPCommErrorHandler(object sender, TCIPCommErrorEventArgs args);
	public delegate void TCIPCommStatusHandler(object sender, TCIPCommStatusEventArgs args);
}

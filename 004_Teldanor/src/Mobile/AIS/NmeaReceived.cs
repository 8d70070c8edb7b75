/*
 * Three handler delegate types, each taking a sender and its own matching event-args type.
 */
namespace Teldanor.Mobile.AIS
{
	public delegate void NmeaReceivedHandler(object sender, NmeaReceivedEventArgs args);
	public delegate void NmeaReceivedStatusHandler(object sender, NmeaReceivedStatusEventArgs args);
	public delegate void NmeaReceivedErrorhandler(object sender, NmeaReceivedErrorEventArgs args);
}

/*
 * Two handler delegate types with the same signature, each taking a sender and
 * NmeaMessIdReceivedEventArgs.
 */
namespace Teldanor.Mobile.AIS
{
	public delegate void NmeaVDMReceivedHandler(object sender, NmeaMessIdReceivedEventArgs args);
	public delegate void NmeaVDOReceivedHandler(object sender, NmeaMessIdReceivedEventArgs args);
}

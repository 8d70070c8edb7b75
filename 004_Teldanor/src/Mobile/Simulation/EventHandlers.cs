/*
 * Delegate types spread over three namespaces. There is a sender-and-EventArgs handler for
 * simulation, sender-only connect and disconnect handlers for AIS services, and sender-free
 * callbacks for download and region removal. Only the progress callback carries a value, an int
 * percentage.
 */
using System;

namespace Teldanor.Mobile.Simulation
{
	public delegate void PosChangedEventHandler(object sender, EventArgs e);
}

namespace Teldanor.Mobile.AIS
{
	public delegate void AisServiceConnectionHandler(object sender);
	public delegate void AisServiceDisConnectionHandler(object sender);
	public delegate void AisTransponderServiceConnectionHandler(object sender);
    public delegate void AisTransponderServiceDisConnectionHandler(object sender);
}

namespace Teldanor.MobileNav.PurchaseRegionApp
{
	public delegate void OnDownloadCompleted();
	public delegate void OnDownloadProgressChanged(int percentage);
	public delegate void OnRemoveRegionCompleted();
	public delegate void OnRemoveRegionFailed();
}

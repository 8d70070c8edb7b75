/*
 * Two sender-only handler delegate types, so the event carries no payload and handlers must get
 * any data from the sender.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using System.Net.Sockets;
using Teldanor.MobileNav;

namespace Teldanor.MobileNav.Service
{
	public delegate void VDMReceivedEventHandler(object sender);
	public delegate void VDOReceivedEventHandler(object sender);

}

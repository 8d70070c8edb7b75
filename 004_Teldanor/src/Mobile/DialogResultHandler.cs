/*
 * One handler delegate type taking a sender and DialogEventArgs.
 */
namespace Teldanor.Mobile
{
	public delegate void DialogEventHandler(object sender, DialogEventArgs args);
}

/*
 * One handler delegate type that passes only the sender.
 */
namespace Teldanor.MobileNav
{
	public delegate void PlaceSelectedHandler(object sender);
}

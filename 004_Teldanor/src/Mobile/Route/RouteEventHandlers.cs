/*
 * Three route handler delegate types, each passing only the sender.
 */
namespace Teldanor.Mobile.Route
{
	public delegate void RouteRemoveHandler(object sender);
	public delegate void RouteOnSelectNextWpHandler(object sender);
	public delegate void RouteOpenHandler(object sender);
}

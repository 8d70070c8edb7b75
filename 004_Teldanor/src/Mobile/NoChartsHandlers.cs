/*
 * Two handler delegate types that pass only the sender.
 */
namespace Teldanor.Mobile
{
	public delegate void TeldanorShopPressedNoChartsHandler(object sender);
	public delegate void GoToPositionPressedNoChartsHandler(object sender);
}

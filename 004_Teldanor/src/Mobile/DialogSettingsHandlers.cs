/*
 * Three dialog handler delegate types: two share DialogAisVoyageArgs and one takes
 * DialogAppSettingsArgs.
 */
namespace Teldanor.Mobile
{
	public delegate void DialogLoadAisVoyagesSettingsHandler(object sender, DialogAisVoyageArgs args);
	public delegate void DialogAisVoyagesSettingsHandler(object sender, DialogAisVoyageArgs args);
	public delegate void DialogAppSettingsHandler(object sender, DialogAppSettingsArgs args);
}

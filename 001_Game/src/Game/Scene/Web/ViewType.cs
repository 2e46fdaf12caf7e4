/*
 * Whether web content is shown in a rect or in an external browser.
 */
namespace Game.Scene.Web
{
	public enum ViewType
	{
		Rect = 0,
		ExternalBrowser = 1,
	}
}

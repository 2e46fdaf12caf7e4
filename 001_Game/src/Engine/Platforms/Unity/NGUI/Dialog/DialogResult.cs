/*
 * Empty base type that every dialog submits; subclasses add the data.
 */
namespace Engine.Platforms.Unity.NGUI.Dialog
{
	public class DialogResult
	{
	}
}

/*
 * Result of a two-choice dialog; isYes is true for the submit choice.
 */
namespace Engine.Platforms.Unity.NGUI.Dialog
{
	public class ConfirmDialogResult : DialogResult
	{
		public bool isYes;

		public ConfirmDialogResult(bool isYes)
		{
			this.isYes = isYes;
		}
	}
}

/*
 * Confirmation dialog for a hunter rank rise, showing the points involved and the rank before and
 * after. OK submits a ConfirmDialogResult of true and cancel one of false. Back goes through the
 * cancel button's Tap, so it answers false.
 */
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HuntersGuildRankUpDialogView : DialogView
	{
		[SerializeField]
		private UILabel _body;
		[SerializeField]
		private UILabel _before;
		[SerializeField]
		private UILabel _after;
		[SerializeField]
		private InteractionView _okButton;
		[SerializeField]
		private InteractionView _cancelButton;
		
		public static HuntersGuildRankUpDialogView Create()
		{
			return PrefabInstantiate.Create<HuntersGuildRankUpDialogView>("Scene/HuntersGuild/HuntersGuildRankUpDialog");
		}
		
		public void Init(int point, int before, int after)
		{
			this._okButton.tappedAction += this.OnSubmit;
			this._cancelButton.tappedAction += this.OnCancel;

			if (this._body != null)
			{
				// The body label's prefab text serves as the format template, with point in place
				// of {0}; the result overwrites that text.
				this._body.text = string.Format(this._body.text, point);
			}

			if (this._before != null)
			{
				this._before.text = before.ToString();
			}

			if (this._after != null)
			{
				this._after.text = after.ToString();
			}
		}

		private void OnSubmit(InteractionView view)
		{
			this.Submit(new ConfirmDialogResult(true));
		}

		private void OnCancel(InteractionView view)
		{
			this.Submit(new ConfirmDialogResult(false));
		}
		
		public override void OnBack()
		{
			this._cancelButton.Tap();
		}
	}
}

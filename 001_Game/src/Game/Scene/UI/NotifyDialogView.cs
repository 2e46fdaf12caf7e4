// Base of the game's one-button notice dialogs: a title, a body and a button that submits.
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;

namespace Game.Scene.UI
{
	public class NotifyDialogView : DialogView
	{
		[SerializeField] protected UILabel _title;
		[SerializeField] protected UILabel _body;
		[SerializeField] protected InteractionView _button;

		protected void OnSubmit(InteractionView view)
		{
			Submit(new DialogResult());
		}

		public override void OnBack()
		{
			OnSubmit(null);
		}
	}
}

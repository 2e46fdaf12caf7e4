/*
 * A yes/no dialog that fills its four labels in Init and submits a ConfirmDialogResult of true or
 * false from the matching button, with back treated as no.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Engine.Platforms.Unity.NGUI.Dialog
{
	public class ConfirmDialogView : DialogView
	{
		[SerializeField]
		protected UILabel _title;

		[SerializeField]
		protected UILabel _body;

		[SerializeField]
		protected UILabel _yesText;

		[SerializeField]
		protected UILabel _noText;

		[SerializeField]
		protected InteractionView _yesButton;

		[SerializeField]
		protected InteractionView _noButton;

		public void Init(string title, string body, string yesText, string noText)
		{
			_title.text = title;
			_body.text = body;
			_yesText.text = yesText;
			_noText.text = noText;
			_yesButton.tappedAction += OnYes;
			_noButton.tappedAction += OnNo;
		}

		protected virtual void OnYes(InteractionView obj)
		{
			Submit(new ConfirmDialogResult(true));
		}

		protected virtual void OnNo(InteractionView obj)
		{
			Submit(new ConfirmDialogResult(false));
		}

		/// <summary>
		/// Passes a null view, so an override of OnNo must not rely on its argument.
		/// </summary>
		public override void OnBack()
		{
			OnNo(null);
		}
	}
}

/*
 * Builds a dialog from a prefab that shows a title, a body and one or two buttons, and submits a
 * ConfirmDialogResult whose flag says whether Yes or No was chosen. Call Create, then Init to fill
 * the labels and hook both buttons to their handlers.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI.Dialog
{
	/// <summary>
	/// エラーメッセージを出すためのダイアログです.
	/// </summary>
	public class ErrorDialogView : DialogView
	{
		[SerializeField]
		UILabel _title = null;

		[SerializeField]
		UILabel _body = null;

		[SerializeField]
		UILabel _yesText = null;

		[SerializeField]
		UILabel _noText = null;

		[SerializeField]
		InteractionView _yesButton = null;

		[SerializeField]
		InteractionView _noButton = null;

		[SerializeField]
		UIGrid _grid = null;

		public static ErrorDialogView Create()
		{
			return PrefabInstantiate.Create<ErrorDialogView>("Scene/UICommon/ErrorDialog");
		}

		/// <param name="noText">空ならボタンなし</param>
		public void Init(string title, string body, string yesText, string noText = "")
		{
			_title.text = title;
			_body.text = body;
			_yesText.text = yesText;
			_noText.text = noText;

			_yesButton.tappedAction += OnYes;
			_noButton.tappedAction += OnNo;

			// A null or empty noText hides the No button and leaves Yes as the only choice;
			// Reposition runs after this toggle so the grid lays out the changed button set.
			_noButton.SetActive(!string.IsNullOrEmpty(noText));

			_grid.Reposition();
		}

		protected virtual void OnYes(InteractionView obj)
		{
			// Yes/Noは結果を区別する必要はないので、ConfirmDialogResultを返す
			Submit(new ConfirmDialogResult(true));
		}

		protected virtual void OnNo(InteractionView obj)
		{
			Submit(new ConfirmDialogResult(false));
		}

		/// <summary>
		/// Back never chooses No: it is answered through the Yes button even when a No button is
		/// shown.
		/// </summary>
		public override void OnBack()
		{
			// Fire yes button
			_yesButton.Tap();
		}
	}
}

/*
 * A dialog with optional submit and cancel buttons: a tap on either submits a ConfirmDialogResult,
 * true for submit and false for cancel, and subclasses may override either result.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Engine.Platforms.Unity.NGUI.Dialog
{
	public class CommonConfirmDialogView : DialogView
	{
		[SerializeField]
	    InteractionView _SubmitButton;

		[SerializeField]
	    InteractionView _CancelButton;

		bool _submitEnable = true;

		protected bool submitEnable
		{
			get
			{
				return _submitEnable;
			}
			// Without a ButtonTweener on the button, the setter returns before storing the value,
			// so the flag stays unchanged.
			set
			{
				if (null != _SubmitButton)
				{
					var tweener = _SubmitButton.GetComponent<ButtonTweener>();
					if (null == tweener)
					{
						return;
					}

					if (value)
					{
						tweener.Enable();
					}
					else
					{
						tweener.Disable();
					}
				}
				_submitEnable = value;
			}
		}

		protected virtual void Awake()
		{
			if (null != _SubmitButton)
			{
				_SubmitButton.tappedAction += obj => Submit(submitResult);
			}

			if (null != _CancelButton)
			{
				_CancelButton.tappedAction += obj => Submit(cancelResult);
			}
		}

		protected virtual ConfirmDialogResult submitResult
		{
			get
			{
				return new ConfirmDialogResult(true);
			}
		}

		protected virtual ConfirmDialogResult cancelResult
		{
			get
			{
				return new ConfirmDialogResult(false);
			}
		}

		/// <summary>
		/// Back is routed through the cancel tap so it gives the same result; with no cancel button
		/// it does nothing.
		/// </summary>
		override public void OnBack()
		{
			if (null != _CancelButton)
			{
				_CancelButton.Tap();
			}
		}
	}
}

/*
 * A one-button notice dialog whose submit tap, or the back action, submits a plain DialogResult
 * that subclasses can replace.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Engine.Platforms.Unity.NGUI.Dialog
{
	public class CommonNotifyDialogView : DialogView
	{
		[SerializeField]
		InteractionView _SubmitButton;

		bool _submitEnable = true;

		protected virtual void Awake()
		{
			_SubmitButton.tappedAction += obj => Submit(submitResult);
		}

		override public void OnBack()
		{
			_SubmitButton.Tap();
		}

		protected bool submitEnable
		{
			get
			{
				return _submitEnable;
			}
			// Returns before storing when the button has no ButtonTweener, leaving the flag
			// unchanged.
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

		protected bool submitVisible
		{
			// Shows or hides the button only; the value is not stored.
			set
			{
				_SubmitButton.SetActive(value);
			}
		}

		protected virtual DialogResult submitResult
		{
			get
			{
				return new DialogResult();
			}
		}
	}
}

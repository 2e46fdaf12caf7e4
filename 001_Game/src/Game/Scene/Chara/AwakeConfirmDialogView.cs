/*
 * Confirmation dialog for an awakening that offers up to two item costs plus a cancel button. Set
 * fills the labels from the given items and the counts the user holds, greys out a choice the user
 * cannot afford and hides the slot for a null item. The tap lambdas wired in Awake read the item
 * ids stored by Set and submit them as an AwakingConfirmDialogResult.
 */
namespace Game.Scene.Chara
{
	using UnityEngine;

	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Platforms.Unity.NGUI.Dialog;
	using Engine.Common;

	using Game.Scene.UI;
	using Game.Model.Proxy;

	using Master;
	using Master.Entity;

	public class AwakeConfirmDialogView : DialogView
	{
		[SerializeField]
		private InteractionView _main;
		[SerializeField]
		private InteractionView _sub;
		[SerializeField]
		private InteractionView _cancel;

		[SerializeField]
		private UILabel _text;
		[SerializeField]
		private UILabel _mainText;
		[SerializeField]
		private UILabel _subText;

		private int _mainId;
		private int _subId;

		void Awake()
		{
			// The ids are read when the tap happens, so Set must run before the dialog takes
			// input; cancel submits id 0 with submitted false.
			_main.tappedAction += (obj) => { Submit(new AwakingConfirmDialogResult(_mainId, true)); };
			_sub.tappedAction += (obj) => { Submit(new AwakingConfirmDialogResult(_subId, true)); };
			_cancel.tappedAction += (obj) => { Submit(new AwakingConfirmDialogResult(0, false)); };
		}

		public void Set(string func, Item main, int main_val, Item sub, int sub_val)
		{
			_text.text = func;
			
			if (main != null)
			{
				// Without a user item proxy the held count is treated as 0.
				int main_have = 0;
				UserItemProxy proxy = Engine.Common.Singleton<UserDataProxy>.instance.GetUserItemProxy(main.id);
				if (proxy != null)
				{
					main_have = proxy.userItem.num;
				}
				// For example, 3 required with 1 held disables the button, and the label reads as
				// the item name followed by x3(1).
				if (main_have < main_val)
				{
					_main.GetComponent<ButtonTweener>().Disable();
				}
				_mainText.text = main.name + "x" + main_val + "(" + main_have + ")";
			}
			else
			{
				_main.gameObject.SetActive(false);
			}
			
			if (sub != null)
			{
				int sub_have = 0;
				UserItemProxy proxy = Engine.Common.Singleton<UserDataProxy>.instance.GetUserItemProxy(sub.id);
				if (proxy != null)
				{
					sub_have = proxy.userItem.num;
				}
				if (sub_have < sub_val)
				{
					_sub.GetComponent<ButtonTweener>().Disable();
				}
				_subText.text = sub.name + "x" + sub_val + "(" + sub_have + ")";
			}
			else
			{
				_sub.gameObject.SetActive(false);
			}

			// A missing item stores id 0, the same id cancel uses, but that slot's button is
			// already hidden.
			_mainId = main != null ? main.id : 0;
			_subId = sub != null ? sub.id : 0;
		}

		public override void OnBack()
		{
			// The back action goes through the cancel button, so it yields the same cancel result.
			_cancel.Tap();
		}

		public class AwakingConfirmDialogResult : DialogResult
		{
			public int itemId;
			public bool submitted;

			public AwakingConfirmDialogResult(int itemId, bool submitted)
			{
				this.itemId = itemId;
				this.submitted = submitted;
			}
		}
	}
}

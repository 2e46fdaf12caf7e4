/*
 * Shows the reward earned today as a message with the item's name and a countable item icon built
 * inside the icon container.
 */
using System;
using System.Collections;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.LoginBonus
{
	public class EarnedRewardView : ContentsView
	{
		[SerializeField]
		private UILabel _message;

		[SerializeField]
		private UIWidget _iconContainer;

		public void Init(InventoryProxy model)
		{
			// Position and scale are reset, and the widget's width and height are copied to the
			// transitioner's maximums, before the message and icon are filled in.
			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;

			this.GetComponent<UITransitioner>().maxHeight = this.GetComponent<UIWidget>().height;
			this.GetComponent<UITransitioner>().maxWidth = this.GetComponent<UIWidget>().width;
			// メッセージ設定
			_message.text = model.name + "を獲得しました。";
			// アイテムアイコン
			InventoryIconView iconView = InventoryIconView.CreateCountable(_iconContainer);
			iconView.UpdateData(model);
		}

		public override void PrepareTransition()
		{
			base.PrepareTransition();
		}

		public override IEnumerator ShowTransition(Action onfinish = null)
		{
			return base.ShowTransition(onfinish);
		}

		public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
		{
			return base.HideTransition(onfinish, walkthrough);
		}

		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}

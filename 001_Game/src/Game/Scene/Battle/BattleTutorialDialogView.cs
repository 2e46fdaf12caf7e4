/*
 * Shows one battle tutorial page as a dialog. Create instantiates the prefab. Set fills the title
 * and description and loads an optional middle image. A screen tap or the back action then invokes
 * the close callback. OnDestroy unloads both image slots.
 */
namespace Game.Scene.Battle
{
	using System;
	using UnityEngine;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Platforms.Unity.NGUI.Dialog;
	using Game.Scene.UI;

	public class BattleTutorialDialogView : DialogView
	{
		[SerializeField]
		private UILabel _labelDescription = null;
		[SerializeField]
		private UILabel _labelClose = null;
		[SerializeField]
		private UILabel _labelTitle = null;
		[SerializeField]
		private AssetImage _texImageLarge = null;
		[SerializeField]
		private AssetImage _texImageMiddle = null;
		[SerializeField]
		private InteractionView _tap = null;
		
		private Action<InteractionView> _onClose = null;

		/// <summary>
		/// インスタンスを作る
		/// </summary>
		/// <returns>インスタンス</returns>
		public static BattleTutorialDialogView Create()
		{
			return PrefabInstantiate.Create<BattleTutorialDialogView>("Scene/Battle/BattleTutorialDialogView");
		}

		public void Set(string title, string description, string imageName, Action<InteractionView> onClose)
		{
			this._labelTitle.text = title;
			this._labelDescription.text = description;
			// The large image slot is always hidden. Only the middle slot can show a picture, and
			// only when imageName is not empty.
			this._texImageLarge.gameObject.SetActive(false);
			if (string.IsNullOrEmpty(imageName)) {
				this._texImageMiddle.gameObject.SetActive(false);
			} else {
				// Initialize sets up the asset before the Load coroutine runs on this component.
				this._texImageMiddle.Initialize("bt_tutorial", imageName, string.Empty, string.Empty);
				this.StartCoroutine(this._texImageMiddle.Load());
			}
			// The same callback is stored for OnBack, so a tap and back both close the dialog
			// through it.
			this._tap.tappedAction += onClose; // 画面タップで閉じる
			this._onClose = onClose;
		}

		public override void OnBack()
		{
			// Back passes null where a tap passes the tapped InteractionView.
			this._onClose(null);
		}

		void OnDestroy()
		{
			this._texImageLarge.Unload();
			this._texImageMiddle.Unload();
		}
	}
}

/*
 * Builds one day's cell in the login bonus calendar from a prefab, showing its day number, its
 * state and its reward icon.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using Network.Api;
using UnityEngine;

namespace Game.Scene.LoginBonus
{
	public class LoginBonusIconView : InteractionView
	{
		[SerializeField]
		private UILabel _date;

		[SerializeField]
		private GameObject _currentCursor;

		[SerializeField]
		private GameObject _checkMark;

		[SerializeField]
		private GameObject _overlay;

		[SerializeField]
		private InventoryIconView _iconView;

		[SerializeField]
		private UIWidget _iconContainer;

		public static LoginBonusIconView Create(GameObject parent, LoginBonusItemProxy proxy)
		{
			string path = "Scene/LoginBonus/LoginBonusIconView";
			LoginBonusIconView source = Resources.Load<LoginBonusIconView>(path);
			LoginBonusIconView loginBonusIconView = Instantiate<LoginBonusIconView>(source);
			// The copy is attached to the parent before Init fills it.
			loginBonusIconView.transform.ResetTo(parent);
			loginBonusIconView.Init(parent, proxy);
			return loginBonusIconView;
		}

		private void Init(GameObject parent, LoginBonusItemProxy proxy)
		{
			// dateIndex is zero-based, so index 0 is labelled as day 1.
			this._date.text = (proxy.dateIndex + 1).ToString() + "日目";

			// All three markers start hidden. CLEAR then shows only the today cursor, RECEIVED
			// shows the check mark and the dimming overlay, and any other status shows none.
			this._currentCursor.gameObject.SetActive(false);
			this._checkMark.gameObject.SetActive(false);
			this._overlay.gameObject.SetActive(false);
			if (proxy.status == LoginBonusStatusType.CLEAR)
			{
				// 今日のカーソル表示
				this._currentCursor.gameObject.SetActive(true);
			}
			else if (proxy.status == LoginBonusStatusType.RECEIVED)
			{
				// チェックマークとアイコン暗転
				this._checkMark.gameObject.SetActive(true);
				this._overlay.gameObject.SetActive(true);
			}

			// アイテムアイコン設定
			this._iconView.gameObject.SetActive(true);
			this._iconView.Init(this._iconContainer);
			this._iconView.UpdateData(proxy.model);
		}
	}
}

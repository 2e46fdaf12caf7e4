/*
 * Keeps the singleton header showing the player's name, level, currencies, experience and stamina.
 * SetActive shows or hides the header through the panel's alpha and updates button availability
 * for the tutorial lock. Init subscribes once to user data updates and fills the header right
 * away. Update refreshes stamina once each time the UTC second changes, and only after Init while
 * the header is visible. The header buttons lead to the menu, the shop, or the stamina recovery
 * sequence.
 */
using System;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.UI;
using Game.Scene.Quest;

using UnityEngine;
using Game.Utility;


namespace Game.Scene
{
	/// <summary>
	/// シーン遷移UIビュー
	/// </summary>
	public class HeaderView : SingletonBehaviour<HeaderView>
	{
		/////////////////////////////////////////////////////////////////////
		// Field

		private bool _initialized = false;

		/////////////////////////////////////////////////////////////////////
		// SerializedField

		[SerializeField]
		private UIPanel _content;

		[SerializeField]
		private InteractionView _buttonMenu;

		[SerializeField]
		private InteractionView _staminaButton;

		[SerializeField]
		private InteractionView _hcButton;

		[SerializeField]
		private UILabel _Name;

		[SerializeField]
		private UILabel _Level;

		[SerializeField]
		private UILabel _HC;

		[SerializeField]
		private UILabel _SC;

		[SerializeField]
		private SliderBar _gaugeExp;

		[SerializeField]
		private SliderBar _gaugeStamina;

		[SerializeField]
		private UILabel _staminaCountdown;

		/// <summary>
		/// Invoked on a menu tap, if set, just before navigating to /Menu.
		/// </summary>
		public System.Action onTapMenu { get; set; }

		/// <summary>
		/// The UTC unix second last seen by Update. Starting at 0 makes the first frame refresh.
		/// </summary>
		uint _t = 0;

		/// <summary>
		/// True while the panel alpha is non-zero, so SetActive(false) stops the periodic stamina
		/// refresh.
		/// </summary>
		private bool isEnable
		{
			get
			{
				return System.Math.Abs(_content.alpha) > Mathf.Epsilon ? true : false;
			}
		}

		/////////////////////////////////////////////////////////////////////
		// Method

		private void Start()
		{
		}

		/// <summary>
		/// Refreshes only when the second advances. For example, if _t is 1000 and now is 1001,
		/// stamina refreshes, and later frames within second 1001 skip the refresh.
		/// </summary>
		private void Update()
		{
			if (_t < DateUtility.NowUtcUnixTime())
			{
				UpdateHeaderView();
			}
			_t = DateUtility.NowUtcUnixTime();
		}

		protected override void OnAwake()
		{
			// The optional onTapMenu callback runs before the menu navigation.
			_buttonMenu.tappedAction += (InteractionView obj) =>
			{
				if (onTapMenu != null)
				{
					onTapMenu();
				}
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Menu");
			};

			_hcButton.tappedAction += (InteractionView obj) =>
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Shop");
			};

			_staminaButton.tappedAction += (InteractionView obj) =>
			{
				// The stamina recovery coroutine runs on this header's behaviour.
				StartCoroutine (StaminaRecoveryDialogView.RecoverySequence(this));
			};
		}

		/// <summary>
		/// Repeat calls return early, so the update handler is added only once.
		/// </summary>
		public void Init()
		{
			if (_initialized) return;

			Engine.Common.Singleton<RequestProcessor>.instance.onUpdateUserData += OnUpdateUserDataProxy;
			// Fills the header immediately from current data instead of waiting for the next
			// update event.
			OnUpdateUserDataProxy(Singleton<UserDataProxy>.instance);
			_initialized = true;
		}

		/// <summary>
		/// 有効を設定する.
		/// </summary>
		/// <param name="enable">有効/無効.</param>
		public void SetActive(bool enable)
		{
			if (enable)
			{
				_content.alpha = 1.0f;

				// UserDataProxyの値はまだ存在しないかもしれないので、ガード
				if (0 < Singleton<UserDataProxy>.instance.user.user_id)
				{
					// While the tutorial lock is set, both the stamina and gem buttons are
					// disabled. Otherwise both are enabled each time the header is shown.
					if (Singleton<UserDataProxy>.instance.userUnlock.tutorialLocked)
					{
						_staminaButton.SetButtonEnable(false);
						_hcButton.SetButtonEnable(false);
					}
					else
					{
						_staminaButton.SetButtonEnable(true);
						_hcButton.SetButtonEnable(true);
					}
				}
			}
			else
			{
				// Hiding only zeroes the alpha, so the buttons keep whatever enabled state they
				// had.
				_content.alpha = 0.0f;
			}
		}

		/// <summary>
		/// UI更新.
		/// </summary>
		/// <param name="userDataProxy">ユーザーデータ.</param>
		public void OnUpdateUserDataProxy(UserDataProxy userDataProxy)
		{
			_Name.text = userDataProxy.user.user_name;
			_Level.text = userDataProxy.user.level.ToString();
			// "N0" adds digit grouping with no decimals, e.g. 12345 shows as "12,345" under a
			// culture that uses comma grouping.
			_HC.text = userDataProxy.user.totalGem.ToString("N0");
			_SC.text = userDataProxy.user.gold.ToString("N0");
			// Both gauges are initialized and then set with the same pair of values.
			_gaugeExp.Init(transform, userDataProxy.userProxy.currentLevelEarnedExp, userDataProxy.userProxy.currentLevelRequireExp);
			_gaugeExp.SetValue(userDataProxy.userProxy.currentLevelEarnedExp, userDataProxy.userProxy.currentLevelRequireExp);

			UpdateStamina(userDataProxy.userProxy.currentStamina, userDataProxy.user.stamina_max);
		}

		private void UpdateStamina(int currentStamina, int staminaMax)
		{
			_gaugeStamina.Init(transform, currentStamina, staminaMax);
			_gaugeStamina.SetValue(currentStamina, staminaMax);
			// For example, current 30 and max 50 show "30/50".
			_gaugeStamina.SetText(currentStamina.ToString() + "/" + (float)staminaMax);

			// A negative countdown hides the label, and zero or more shows it.
			int countSecond = Singleton<UserDataProxy>.instance.userProxy.staminaGainSec;

			if (0 <= countSecond)
			{
				// The format is minutes:seconds with padded seconds, e.g. 125 shows "あと2:05".
				_staminaCountdown.text = "あと"
					+ countSecond / 60
					+ ":"
					+ (countSecond % 60).ToString("00");
				_staminaCountdown.SetActive(true);
			}
			else
			{
				_staminaCountdown.SetActive(false);
			}
		}


		//staminaの表示を更新
		public void UpdateHeaderView()
		{
			// Only stamina is refreshed here. Other fields change only through
			// OnUpdateUserDataProxy.
			if (_initialized == false || isEnable == false) {
				return;
			}
			UpdateStamina(Singleton<UserDataProxy>.instance.userProxy.currentStamina, Singleton<UserDataProxy>.instance.user.stamina_max);
		}
	}
}

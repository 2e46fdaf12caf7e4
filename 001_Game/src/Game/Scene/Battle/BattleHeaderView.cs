/*
 * Controls the battle header: the menu button, the map/unit view toggle, the camera near/far
 * toggle, the auto-battle switch and the turn counter. Awake wires the NGUI toggles and buttons to
 * private handlers that update sprites, play sounds and invoke the settable callbacks. It then
 * hides the near/far toggle, the turn notice and the auto-off button. Switching to map view slides
 * the near/far toggle in, forces it on and reports the distance. Switching back slides the toggle
 * out and reports false. Each turn update refreshes the label, plays a flash on
 * textureTurnNumFlash, and runs a coroutine that slides a turn notice in, holds it and slides it
 * out.
 */
namespace Game.Scene.Battle
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using DG.Tweening;
	using Engine.Common;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Sound;
	using Game.Battle.Sound;
	using Game.Scene.UI;

	public class BattleHeaderView : UITransitioner
	{
		[SerializeField]
		private GameObject _offsetNode;

		[SerializeField]
		private InteractionView _buttonMenu;			// メニューボタン
		[SerializeField]
		private UIToggle _toggleControlType;			// 情報画面切り替え
		[SerializeField]
		private InteractionView _autoButton;			// 二人戦時自動オンボタン
		[SerializeField]
		private UISprite _autoOn;						// 二人戦時自動オンスプライト
		[SerializeField]
		private UISprite _autoOnBack;					// 二人戦時自動オン背景スプライト
		[SerializeField]
		private UISprite _autoOff;						// 二人戦時自動オフスプライト
		[SerializeField]
		private UISprite _autoBan;						// 二人戦時自動オフスプライト（使用不可）
		[SerializeField]
		private Collider _autoBattleButtonCollider;	// 自動戦闘スイッチのColider
		[SerializeField]
		private InteractionView _autoOffButton;		// 二人戦時自動オフボタン
		[SerializeField]
		private UIToggle _toggleCameraNearFar;			// カメラの距離ズーム切り替えのトグルボタン
		[SerializeField]
		private UISprite _turnNotifyViewBg;			// ターン数通知背景
		[SerializeField]
		private UILabel _turnNotifyViewText;			// ターン数通知文字列
		[SerializeField]
		private UILabel labelTurn;

		[SerializeField]
		private UITexture textureTurnNumFlash;

		DG.Tweening.Tweener controlTypeTweener;

		private Action<ControlType> _onChangeControlType;
		private Action<bool> _onChangeAutoBattle;
		public Action<ControlType> onChangeControlType { get { return this._onChangeControlType; } set { this._onChangeControlType = value; } }
		public Action<bool> onChangeAutoBattle { get { return this._onChangeAutoBattle; } set { this._onChangeAutoBattle = value; } }
		public Action<bool> onChangeCameraDistance { get; set; }
		public Action onPressMenuButton { get; set; }

		public UILabel labelTurnInfo { get{ return labelTurn; } }

		/// <summary>
		/// The auto state is read from sprite visibility, so it reflects the last OnTapAutoBattle
		/// or SetDisableAutoBattleButtonCollider call.
		/// </summary>
		public bool isAutoBattle { get{ return this._autoOn.gameObject.activeSelf; } }

		/// <summary>
		/// Toggle on means Map view and toggle off means Unit view.
		/// </summary>
		public ControlType currentControllType { get{ return this._toggleControlType.value ? ControlType.Map : ControlType.Unit; } }

		public enum ControlType
		{
			Unit = 0,
			Map,
		}
		void Awake()
		{
			base.Awake();

			if (Screen.width / (Screen.height + 1f) <= 0.46182266f)
			{
				var uiRoot = this.transform.root.GetComponent<UIRoot>();
				// Uses the same half-extra-height formula as the footer, but subtracts the top
				// unsafe-area offset and moves the node up instead of down.
				float u = (uiRoot.activeHeight - Constants.uiHeight) / 2 - (Constants.uiUnsafeAreaUpOffset * uiRoot.activeHeight);
				this._offsetNode.transform.localPosition = new Vector3(0, u);
			}

			// These handlers run whenever the toggle values change, including changes made from
			// code.
			EventDelegate.Add(this._toggleControlType.onChange, this.OnTapControlTypeChange);
			EventDelegate.Add(this._toggleCameraNearFar.onChange, this.OnTapChangeCameraDistance);

			this._toggleCameraNearFar.gameObject.SetActive(false); // 最初は非表示
			this._turnNotifyViewBg.enabled = false;
			this._turnNotifyViewText.enabled = false;

			// メニューボタン
			this._buttonMenu.tappedAction += (InteractionView view) => {
				if (this.onPressMenuButton != null) {
					onPressMenuButton();
				}
				Singleton<BattleSoundPlayer>.instance.PlaySE_OpenMenu();
			};

			// 自動戦闘ボタン
			this._autoButton.tappedAction += (InteractionView view) => {
				this.OnTapAutoBattle(true, true);
			};
			
			// 自動戦闘オフボタン
			this._autoOffButton.tappedAction += (InteractionView view) => {
				this.OnTapAutoBattle(false, true);
			};
			this._autoOffButton.gameObject.SetActive(false);

			this.labelTurn.text = string.Empty;
		}
		
		void Start ()
		{
		}
		
		void Update ()
		{
		}

		/// <summary>
		/// カメラの視点を移動させる
		/// </summary>
		/// <param name="type">操作タイプ</param>
		public void ChangeControlType(ControlType type)
		{
			// Passing true as the second argument lets the toggle's onChange handlers run, so
			// OnTapControlTypeChange reacts as if tapped when the value changes.
			this._toggleControlType.Set(type == ControlType.Map, true);
		}

		/// <summary>視点切り替えボタンをタップした時の処理</summary>
		void OnTapControlTypeChange()
		{
			// A slide that is still running is completed first. Its end state, including hiding
			// the toggle, then applies before the next slide begins.
			if (this.controlTypeTweener != null && this.controlTypeTweener.IsPlaying())
			{
				this.controlTypeTweener.Complete();
			}

			// With no control-type callback set, nothing happens: no slide and no sound.
			if (this.onChangeControlType != null) {
				if (this._toggleControlType.value) {
					this.onChangeControlType(ControlType.Map);

					this._toggleCameraNearFar.gameObject.SetActive(true); // 視点切り替えボタンタップで引き寄せボタンを表示する
					this._toggleCameraNearFar.enabled = true;
					// The toggle is forced on and the handler is called directly, so distance true
					// is reported and its sound plays whatever the previous value was.
					this._toggleCameraNearFar.value = true; // 引き寄せボタンはONにしておく
					this.OnTapChangeCameraDistance();
					// Slides the toggle to y 470 over 0.2 s; leaving map view slides it to y 600
					// instead and deactivates it once the slide ends.
					this.controlTypeTweener = this._toggleCameraNearFar.gameObject.transform.DOLocalMove(new Vector3(-311, 470, 0), 0.2f).OnComplete(() => {
					});
					Singleton<BattleSoundPlayer>.instance.PlaySE(SoundPlayer.SeType.se_ok_m);

				} else {
					this.onChangeControlType(ControlType.Unit);

					this._toggleCameraNearFar.enabled = false; // ダブルタップはタップしてもオフのまま
					this.controlTypeTweener = this._toggleCameraNearFar.gameObject.transform.DOLocalMove(new Vector3(-311, 600, 0), 0.2f).OnComplete(() => {
						this._toggleCameraNearFar.gameObject.SetActive(false);
					});
					// Leaving map view always reports false for the camera distance.
					this.onChangeCameraDistance(false);
					Singleton<BattleSoundPlayer>.instance.PlaySE(SoundPlayer.SeType.se_ng);

				}
			}
		}

		public void OnTapAutoBattle(bool isOn, bool notify)
		{
			// With no auto-battle callback set, the call changes nothing, not even the sprites.
			if (this.onChangeAutoBattle != null) {
				this._autoOn.gameObject.SetActive(isOn);
				this._autoOnBack.gameObject.SetActive(isOn);
				this._autoOff.gameObject.SetActive(!isOn);
				// The off button is active only while auto is on, and tapping it is how auto is
				// switched off.
				this._autoOffButton.gameObject.SetActive(isOn);

				// Passing false for notify updates only the visuals, with no callback and no
				// sound.
				if (notify)
				{
					this.onChangeAutoBattle(this._autoOn.gameObject.activeSelf);
					
					if (this._autoOn.gameObject.activeSelf)
					{
						Singleton<BattleSoundPlayer>.instance.PlaySE_AutoBattleOn();
					}
					else
					{
						Singleton<BattleSoundPlayer>.instance.PlaySE_AutoBattleOff();
					}
				}
			}
		}

		/// <summary>カメラスケール切り替えボタンをタップした時の処理</summary>
		void OnTapChangeCameraDistance()
		{
			if (this._toggleCameraNearFar.value)
			{
				Singleton<BattleSoundPlayer>.instance.PlaySE(SoundPlayer.SeType.se_ok_s);
			}
			else
			{
				Singleton<BattleSoundPlayer>.instance.PlaySE(SoundPlayer.SeType.se_back);
			}

			if(this.onChangeCameraDistance != null) { 
				this.onChangeCameraDistance(this._toggleCameraNearFar.value);
			}
		}

		/// <summary>
		/// 二人以上スタートなど、自動戦闘が利用不可の場合は隠しておく 
		/// </summary>
		public void SetDisableAutoBattleButtonCollider()
		{
			// Disabling the collider stops taps on the switch. All on/off sprites are hidden and
			// only the banned sprite is shown.
			this._autoBattleButtonCollider.enabled = false;
			this._autoOn.gameObject.SetActive(false);
			this._autoOnBack.gameObject.SetActive(false);
			this._autoOff.gameObject.SetActive(false);
			this._autoBan.gameObject.SetActive(true);
		}

		public void SetEnableAutoBattleButton(bool enable)
		{
			// Unlike the method above, this toggles the whole collider object rather than only the
			// collider component.
			this._autoBattleButtonCollider.gameObject.SetActive(enable);
		}

		public void SetEnableCameraModeButton(bool enable)
		{
			this._toggleControlType.gameObject.SetActive(enable);
		}

		public void SetActive(bool active)
		{
			this.gameObject.SetActive(active);
		}

		public void SetTurnCount(int turn)
		{
			// turn is zero-based, so turn 0 is displayed as 1ターン.
			this.labelTurn.text = (turn+1).ToString()+"ターン";
		}

		public void OnUpdateTurnCount(int turn)
		{
			SetTurnCount(turn);

			var baseColor = new Color(1,1,1);
			float intensity = 0.7f;
			
			// Over 0.15 s the flash color, alpha included, rises from 0 to 0.7 in every channel.
			// Its vertical scale then collapses from 1 to 0 over 0.3 s.
			DOTween.To((float val)=>{
				textureTurnNumFlash.color = baseColor * val * intensity;
				this.textureTurnNumFlash.transform.localScale = new Vector3(1,1,1);
			},0,1,0.15f).OnComplete(()=>{
				DOTween.To((float val)=>{
					this.textureTurnNumFlash.transform.localScale = new Vector3(1,val,1);
				},1,0,0.3f);
			});
			
			this.ShowTurnNotity(turn);
		}

		private void ShowTurnNotity(int turn)
		{
			this.StartCoroutine(this.TurnNotifyAnim(turn));
		}
		
		private IEnumerator TurnNotifyAnim (int turn)
		{
			// The notice starts disabled in Awake and is enabled here. At the end it is only faded
			// to alpha 0, not disabled again.
			this._turnNotifyViewBg.enabled = true;
			this._turnNotifyViewText.enabled = true;
			this._turnNotifyViewText.text = (turn + 1).ToString() + "ターン";
			float inDuration = 0.2f;
			float outDuration = 0.2f;
			float wait = 0.8f;
			
			var under = new Vector3(0, -100, 0);	// インアニメーション起点
			var over  = new Vector3(0, 200, 0);		// アウトアニメーション到着点
			// Fade-in: alpha goes from 0 to 1 while the background rises from y -100 to 0 over 0.2
			// s.
			var tween = DOTween.To((val) => {
				var color = new Color(1, 1, 1, val);
				this._turnNotifyViewBg.color = color;
				this._turnNotifyViewText.color = color;
				this._turnNotifyViewBg.transform.localPosition = under * (1.0f - val);
			}, 0, 1, inDuration).SetEase(Ease.InSine);
			
			while (tween.IsPlaying()) {
				yield return null;
			}

			// The notice is held fully visible for 0.8 s.
			yield return new WaitForSeconds(wait);

			// Fade-out: alpha goes from 1 to 0 while the background moves up from 0 to y 200.
			tween = DOTween.To((val) => {
				var color = new Color(1, 1, 1, 1.0f - val);
				this._turnNotifyViewBg.color = color;
				this._turnNotifyViewText.color = color;
				this._turnNotifyViewBg.transform.localPosition = over * val;
			}, 0, 1, outDuration).SetEase(Ease.OutSine);
			
			while (tween.IsPlaying()) {
				yield return null;
			}
		}
	}
}

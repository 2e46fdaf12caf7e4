/*
 * Controls the battle footer: the action button, the end-action button with its skill description
 * panel, the unit status and timeline views, and a full-screen input blocker. Start wires the
 * button taps to the settable callbacks, hides the end action and the skill info, and hands itself
 * to unitStatusView so that status taps can show tooltips. On screens whose width-to-height ratio
 * is at or below a fixed threshold, Awake shifts the content node down before the base Awake runs.
 * Callers drive the visible state through ShowEndAction, SetActionDesc, ShowSkillInfo,
 * isInputBlocked and offsetDown.
 */
namespace Game.Scene.Battle
{
	using System;
	using DG.Tweening;
	using UnityEngine;
	using UI;
	using Engine.Common;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Sound;
	using Game.Battle.Sound;

	public class BattleFooterView : UITransitioner
	{
		[SerializeField]
		private GameObject _offsetNode;

		//	終了アクションのボタン
		[SerializeField]
		private GameObject buttonEndActionRoot;
		[SerializeField]
		private InteractionView buttonEndAction;
		//	終了アクションの説明
		[SerializeField]
		private GameObject skillInfoView;
		[SerializeField]
		private UILabel skillInfoText;
		//	ユニットステータス
		public UnitStatusView unitStatusView;
		//	タイムライン
		public UnitTimelineView timelineView;
		//	行動ボタン
		[SerializeField]
		private InteractionView buttonAction;
		[SerializeField]
		private UISprite spriteAction;
		[SerializeField]
		private UILabel labelAction;

		private Action _onTappedEndAction;
		private Action _onTappedAction;

		//	全操作をブロックする
		[SerializeField]
		private InteractionView inputBlock;

		public Action<UnitStatusCellData> onBattlerTap;

		public Action onTappedEndAction
		{
			get { return _onTappedEndAction; }
			set { _onTappedEndAction = value; }
		}

		public Action onTappedAction
		{
			get { return _onTappedAction; }
			set { _onTappedAction = value; }
		}

		public bool isInputBlocked
		{
			// Reads back whether the blocker is active and enabled, which is what the setter
			// toggles through SetActive.
			get { return this.inputBlock.isActiveAndEnabled; }
			set { this.inputBlock.gameObject.SetActive(value); }
		}

		bool _offsetDown;

		public bool offsetDown
		{
			set
			{
				_offsetDown = value;

				// Setting offsetDown to true hides the whole footer; setting it to false shows the
				// footer again.
				if(_offsetDown) {
					base.gameObject.SetActive(false);
				}else{
					base.gameObject.SetActive(true);
				}
			}
			get
			{
				return _offsetDown;
			}
		}
		
		public bool isShowEndAction {
			get{ return this.buttonEndActionRoot.activeSelf; }
		}

		void Awake()
		{
			// Adding 1 to the height keeps the division in floating point and rules out division
			// by zero.
			if (Screen.width / (Screen.height + 1f) <= 0.46182266f)
			{
				var uiRoot = this.transform.root.GetComponent<UIRoot>();
				// Takes half the height beyond uiHeight, minus the bottom unsafe-area share of
				// activeHeight. For example, activeHeight 1600, uiHeight 1334 and offset 0.02 give
				// 133 - 32 = 101 units down.
				float u = (uiRoot.activeHeight - Constants.uiHeight) / 2 - (Constants.uiUnsafeAreaBottomOffset * uiRoot.activeHeight);
				this._offsetNode.transform.localPosition = new Vector3(0, -u);
			}

			base.Awake();
		}
		
		void Start ()
		{
			ShowEndAction(false);

			this.buttonAction.tappedAction += delegate(InteractionView obj) {
				// A tap is ignored when no callback is set.
				if(this._onTappedAction != null) {
					this._onTappedAction();
				}
			};

			this.buttonEndAction.tappedAction += delegate(InteractionView obj) {
				if(this._onTappedEndAction != null) {
					this._onTappedEndAction();
				}
			};

			HideSkillInfo();

			this.buttonAction.gameObject.SetActive(false);
			isInputBlocked = false;

			// ユニット情報を押したときにツールチップを出すために渡しておく
			unitStatusView.footer = this;
		}

		public void SetActive(bool active)
		{
			unitStatusView.SetActive(active);
			timelineView.gameObject.SetActive(active);
		}

		public void SetActionDesc(Master.Entity.UnitActiveSkill master, bool canUse, bool isSkill)
		{
			this.labelAction.text = master.name;
			// A skill sprite follows the target color, with 2 giving green and anything else red;
			// a non-skill action uses the normal sprite.
			if(isSkill) {
				var skillTarget = Master.UnitSkillTargets.GetById(master.target);
				if(skillTarget.color == 2) {
					spriteAction.spriteName = "btn_attack_skill_green";
				}else{
					spriteAction.spriteName = "btn_attack_skill_red";
				}
			}else{
				spriteAction.spriteName = "btn_attack_normal";
			}
			// An unusable action overrides whichever sprite was chosen above.
			if(!canUse) {
				spriteAction.spriteName = "btn_attack_normal_off";
			}
		}

		public void ShowEndAction(bool show)
		{
			this.buttonEndActionRoot.SetActive(show);
			// The end-action root and the action button are always shown and hidden together.
			this.buttonAction.gameObject.SetActive(show);
		}

		public void ShowSkillInfo(string text)
		{
			this.skillInfoView.SetActive(true);

			this.skillInfoText.text = text;
		}

		public void HideSkillInfo()
		{
			this.skillInfoView.SetActive(false);
		}
	}
}

/*
 * Shows one battle unit's status card: portrait, level, name, role icon, HP gauge and text, rarity
 * badge, turn order, stat up/down arrows, auto-skill slots, continuous-state icons, MP and two
 * active-skill buttons. Set fills all of it from a UnitStatusCellData and resets the widget tint,
 * while UpdateStatus refreshes only name, HP, active skills, states and MP, and starts the
 * grey-out when the unit is dead. Both paths hide the card body and lock every auto-skill slot
 * when given null. Start binds the touch handlers once, and they read _data when they fire, so
 * they follow whichever data was passed in last.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Game.Battle;
using Game.Battle.Skill;
using Game.Scene.UI;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Battle
{
	public class UnitStatusCell : InteractionView
	{
		[SerializeField]
		BattleFooterView _footer = null;

		[SerializeField]
		UILabel _level = null;

		[SerializeField]
		UILabel _name = null;

		[SerializeField]
		UITexture _chara = null;

		[SerializeField]
		InteractionView _charaTouch = null;

		[SerializeField]
		UISlider _hpGauge = null;

        [SerializeField]
		UILabel _hpValue = null;

		[SerializeField]
		UISprite _roleIcon = null;

		[SerializeField]
		UIGrid _instantStateIcons = null;

		[SerializeField]
		UISprite _instantStateIconBase = null;

		[SerializeField]
		MagicPointInfoView _magicPointInfoView = null;

		[SerializeField]
		Transform _rarityIconAnchor = null;

		[SerializeField]
		UnitOrderView _orderView = null;

		[SerializeField]
		ContinuousStateIconView _continuousStateIconView = null;

		[SerializeField]
		ActiveSkillButton[] _activeSkillButtons = null;

		[SerializeField]
		GameObject[] _autoSkillFades = null;

		[SerializeField]
		InteractionView[] _autoSkillButtons = null;

		[SerializeField]
		UISprite[] _upBuf = null;

		[SerializeField]
		UISprite[] _downBuf = null;

		[SerializeField]
		GameObject _rootObj = null;

		/// <summary>
		/// Created by the first Set that receives data and reused after that through UpdateRarity,
		/// so the cell keeps a single badge instance under _rarityIconAnchor.
		/// </summary>
		private RarityIconView _rarityIconView = null;

		private UnitStatusCellData _data;
		public UnitStatusCellData data
		{
			get
			{
				return this._data;
			}
		}

        public ActiveSkillButton[] activeSkillButtons
        {
	        get
	        {
		        return _activeSkillButtons;
	        }
        }

		/// <summary>
		/// The HP or death tween now running; each new tween first kills this one with completion,
		/// so its OnComplete writes final values before the next one starts.
		/// </summary>
		private Tweener _tween = null;
		private ToolTip _toolTip = null;
		/// <summary>
		/// Icon views that are destroyed and cleared on every Set call.
		/// </summary>
		private List<BufIconView> autoSkillIconViewList;

		/// <summary>
		/// Callback given to Initialize; UpdateStatus invokes it every time it receives data marked
		/// dead.
		/// </summary>
		private Action _onDead;

		/// <summary>
		/// Stores the death callback and hides the template instant-state icon.
		/// </summary>
		public void Initialize(ToolTip toolTip, Action onDead)
		{
			this._onDead = onDead;
			this._instantStateIconBase.gameObject.SetActive(false);
		}



		/// <summary>
		/// Full refresh for a newly shown unit. A null texture makes the portrait transparent
		/// instead of white-tinted, and uv_rect selects the region of the texture to draw.
		/// </summary>
		public void Set(UnitStatusCellData data, Texture2D tex, Rect uv_rect)
        {
	        _data = data;

	        // Null data hides the card body, shows the fade over every auto-skill slot and turns
	        // that slot's input off.
	        if ( _data == null )
	        {
		        _rootObj.SetActive(false);
		        for ( int i = 0; i < _autoSkillFades.Length; ++i )
		        {
			        _autoSkillFades[i].gameObject.SetActive(true);
			        _autoSkillButtons[i].enableInput = false;
		        }

		        return;
	        }

	        if ( !_rootObj.activeSelf )
	        {
		        _rootObj.SetActive(true);
	        }

	        _chara.mainTexture = tex;
	        if (null == tex)
	        {
		        _chara.color = Color.clear;
	        }
	        else
	        {
				_chara.color = Color.white;
			}

	        _chara.uvRect = uv_rect;
	        this._level.text = data.lv.ToString();
	        this._name.text = data.name;
	        this._roleIcon.spriteName = data.roleIconName;
	        // The HP ratio is computed in double and clamped: 150/200 gives 0.75, and an hp above
	        // hpMax still fills the gauge to at most 1.
	        this._hpGauge.value = Mathf.Clamp01((float)((double)data.hp / (double)data.hpMax));
	        this._hpValue.text = data.hp + "/" + data.hpMax;

	        if (null == _rarityIconView)
	        {
		        _rarityIconView = RarityIconView.Create(_data.battler.unit, _rarityIconAnchor, 106, 0.6f, true);
	        }
	        else
	        {
		        _rarityIconView.UpdateRarity(_data.battler.unit);
	        }

	        this._orderView.SetCurrentData(data);

	        // Auto-skill slots follow data.autoSkills by index, and an empty entry shows the fade
	        // and blocks input. The fade and button arrays must be at least as long as
	        // data.autoSkills.
	        for (int i = 0; i < data.autoSkills.Length; ++i)
	        {
	        	UnitAutoSkill autoSkill = data.autoSkills[i];
		        _autoSkillFades[i].gameObject.SetActive(autoSkill == null);
		        _autoSkillButtons[i].enableInput = (autoSkill != null);
	        }

	        // Each combat scale becomes a signed percentage around 100. A strength scale of 1.2
	        // gives 120 − 100 = 20 and lights the up arrow, and 0.85 gives −15 and lights the down
	        // arrow. The int cast truncates, so 1.004 gives 0 and shows no arrow.
	        int powerText = (int)(_data.battler.property.combatParameters.strengthScale * 100) - 100;
	        int phyDefText = (int)(_data.battler.property.combatParameters.physicalDefenceScale * 100) - 100;
	        int magDefText = (int)(_data.battler.property.combatParameters.magicalDefenceScale * 100) - 100;
	        int counterText = (int)(_data.battler.property.combatParameters.GetCounterScale(Game.Battle.Controller.BattleRuler.Direction.Front) * 100) - 100;
	        // The critical value has no 100 subtracted, so any positive critical scale shows the
	        // up arrow and only a negative one shows the down arrow.
	        int critText = (int) (_data.battler.property.combatParameters.criticalScale(0,
		        true, false) * 100);
	        // Every arrow is cleared first, so a stat at exactly 100% shows none. Slots 0 to 4 are
	        // strength, physical defence, magical defence, front counter and critical.
	        foreach (var spr in _upBuf)
	        {
		        spr.gameObject.SetActive(false);
	        }

	        foreach (var spr in _downBuf)
	        {
		        spr.gameObject.SetActive(false);
	        }

	        if (0 < powerText)
	        {
		        _upBuf[0].gameObject.SetActive(true);
	        }
	        else if (powerText < 0)
	        {
		        _downBuf[0].gameObject.SetActive(true);
	        }

	        if (0 < phyDefText)
	        {
		        _upBuf[1].gameObject.SetActive(true);
	        }
	        else if (phyDefText < 0)
	        {
		        _downBuf[1].gameObject.SetActive(true);
	        }

	        if (0 < magDefText)
	        {
		        _upBuf[2].gameObject.SetActive(true);
	        }
	        else if (magDefText < 0)
	        {
		        _downBuf[2].gameObject.SetActive(true);
	        }

	        if (0 < counterText)
	        {
		        _upBuf[3].gameObject.SetActive(true);
	        }
	        else if (counterText < 0)
	        {
		        _downBuf[3].gameObject.SetActive(true);
	        }

	        if (0 < critText)
	        {
		        _upBuf[4].gameObject.SetActive(true);
	        }
	        else if (critText < 0)
	        {
		        _downBuf[4].gameObject.SetActive(true);
	        }

	        // Sets every child widget, inactive ones included, back to opaque white. This undoes
	        // the grey left by OnDead when the cell is reused for another unit.
	        foreach (var widget in GetComponentsInChildren<UIWidget>(true))
	        {
		        widget.color = new Color(1, 1, 1, 1);
	        }

	        if (autoSkillIconViewList == null)
	        {
		        autoSkillIconViewList = new List<BufIconView>();
	        }

	        // DestroyImmediate removes each view during this call instead of at the end of the
	        // frame.
	        for (int i = 0; i < autoSkillIconViewList.Count; ++i)
	        {
		        DestroyImmediate(autoSkillIconViewList[i].gameObject);
	        }
	        autoSkillIconViewList.Clear();

	        // day4 継続スキルアイコンの描画
	        _continuousStateIconView.SetData(data);

	        // day6 MP表示と確認
	        _magicPointInfoView.UpdateMpIconStatus(data);

	        // day6 アクティブスキルの表示と制御
	        UpdateActiveSkill(data);
        }

		/// <summary>
		/// Lighter refresh during battle that updates name, HP, active skills, states and MP.
		/// Level, portrait, rarity, order and stat arrows keep the values from Set. When immediate
		/// is false, the HP display is tweened over 0.333 seconds.
		/// </summary>
		public void UpdateStatus(UnitStatusCellData data, bool immediate)
		{
			_data = data;

			if (_data == null)
			{
				_rootObj.SetActive(false);
				for (int i = 0; i < _autoSkillFades.Length; ++i)
				{
					_autoSkillFades[i].gameObject.SetActive(true);
					_autoSkillButtons[i].enableInput = false;
				}

				return;
			}

			if (!_rootObj.activeSelf)
			{
				_rootObj.SetActive(true);
			}

			this._name.text = data.name;

			// Read from the data just assigned; used as the tween's start value.
			int lastHP = _data.hp;
			if (immediate)
			{
				this._hpGauge.value = Mathf.Clamp01((float)((double)this._data.hp / (double)this._data.hpMax));
				this._hpValue.text = _data.hp + "/" + _data.hpMax;
			}
			else
			{
				// Kill(true) completes the previous tween, so its OnComplete writes its final HP
				// before this tween takes over.
				if (this._tween != null)
				{
					this._tween.Kill(true);
					this._tween = null;
				}

				this._tween = DOTween.To(delegate(float pNewValue)
				{
					this._hpGauge.value = Mathf.Clamp01((pNewValue / (float)_data.hpMax));
					this._hpValue.text = (int)pNewValue + "/" + _data.hpMax;
				}, lastHP, (float)_data.hp, 0.333f).OnComplete(new TweenCallback(delegate
				{
					// At the end, writes the exact values so the label does not stay on a
					// truncated in-between value such as (int)149.8 = 149.
					this._hpGauge.value = Mathf.Clamp01((float)this._data.hp / (float)this._data.hpMax);
					this._hpValue.text = _data.hp + "/" + _data.hpMax;
				}));
			}

			UpdateActiveSkill(data);
			 // day5 継続スキルアイコンの描画
	        _continuousStateIconView.SetData(data);
	        // day6 MP表示と確認
	        _magicPointInfoView.UpdateMpIconStatus(data);

			// Runs the external callback first and then the grey-out tween; this happens on every
			// UpdateStatus call that carries dead data.
			if (_data.isDead)
			{
				if (_onDead != null)
				{
					_onDead();
				}

				OnDead();
			}
		}

		/// <summary>
		/// Buttons 0 and 1 show active skills 1 and 2, and entry 0 of activeSkills is not shown
		/// here. A button is usable when mp covers its cost (mp 30 against a cost of 40 is not). It
		/// is marked reserved when reservedActiveSkillIndex equals its skill index.
		/// </summary>
		private void UpdateActiveSkill(UnitStatusCellData data)
		{
			int mpCost1 = BattleActiveSkill.GetMPCost(data.activeSkills[1], data.mpCostRatio);
			int mpCost2 = BattleActiveSkill.GetMPCost(data.activeSkills[2], data.mpCostRatio);

			_activeSkillButtons[0].UpdateStatus(data.activeSkills[1], mpCost1, data.mp >= mpCost1, data.reservedActiveSkillIndex == 1);
			_activeSkillButtons[1].UpdateStatus(data.activeSkills[2], mpCost2, data.mp >= mpCost2, data.reservedActiveSkillIndex == 2);
		}

		/// <summary>
		/// Fades the RGB of every child widget from 1 to 0.5 over one second, keeping each widget's
		/// alpha, and then sets all of them to opaque 50% grey.
		/// </summary>
		private void OnDead()
		{
			if (this._tween != null)
			{
				this._tween.Kill(true);
				this._tween = null;
			}

			this._tween = DOTween.To(
					delegate(float pNewValue)
					{
						foreach (var widget in GetComponentsInChildren<UIWidget>(true))
						{
							widget.color = new Color(Mathf.Clamp01(pNewValue), Mathf.Clamp01(pNewValue),
								Mathf.Clamp01(pNewValue), widget.color.a);
						}
					}, Color.white.a, 0.5f, 1f)
				.OnComplete(
					new TweenCallback(delegate
					{
						foreach (var widget in GetComponentsInChildren<UIWidget>(true))
						{
							widget.color = new Color(0.5f, 0.5f, 0.5f, 1);
						}
					})
				);
		}

		/// <summary>
		/// Binds handlers once. Auto-skill slots 0 to 3 each get a long tap that shows the skill
		/// description from _data and a tap that shows that skill's range. Releasing any slot hides
		/// the description.
		/// </summary>
		private void Start()
		{
			// Tapping the portrait passes the cell's current data to the footer.
			this._charaTouch.tappedAction +=
				new Action<InteractionView>((InteractionView obj) => { this._footer.onBattlerTap(this._data); });
			this._autoSkillButtons[0].longTappedAction += new Action<InteractionView>(
				(InteractionView obj) => { _footer.ShowSkillInfo(_data.autoSkills[0].footerDescriptionText); });
			_autoSkillButtons[0].tappedAction +=
				(InteractionView obj) => { _data.battler.owner.visualizer.ShowAutoSkillRange(_data.battler, 0); };
			this._autoSkillButtons[1].longTappedAction += new Action<InteractionView>(
				(InteractionView obj) => { _footer.ShowSkillInfo(_data.autoSkills[1].footerDescriptionText); });
			_autoSkillButtons[1].tappedAction +=
				(InteractionView obj) => { _data.battler.owner.visualizer.ShowAutoSkillRange(_data.battler, 1); };
			this._autoSkillButtons[2].longTappedAction += new Action<InteractionView>(
				(InteractionView obj) => { _footer.ShowSkillInfo(_data.autoSkills[2].footerDescriptionText); });
			_autoSkillButtons[2].tappedAction +=
				(InteractionView obj) => { _data.battler.owner.visualizer.ShowAutoSkillRange(_data.battler, 2); };
			this._autoSkillButtons[3].longTappedAction += new Action<InteractionView>(
				(InteractionView obj) => { _footer.ShowSkillInfo(_data.autoSkills[3].footerDescriptionText); });
			_autoSkillButtons[3].tappedAction +=
				(InteractionView obj) => { _data.battler.owner.visualizer.ShowAutoSkillRange(_data.battler, 3); };

			for (int i = 0; i < _autoSkillButtons.Length; ++i)
			{
				_autoSkillButtons[i].releasedAction += new Action<InteractionView>(obj => { _footer.HideSkillInfo(); });
			}
		}

		private void Update()
		{
		}
	}
}

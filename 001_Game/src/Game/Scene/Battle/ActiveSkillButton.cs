/*
 * Renders one active-skill button. UpdateStatus hides it when no skill is given. Otherwise it
 * picks a green or red sprite set from the skill target's color, greys the name when the skill
 * can't be used, and lays out one MP icon per 10 cost. Tap, long-tap and release events from the
 * InteractionView base are forwarded to the public callbacks, but a tap is forwarded only while
 * the skill is usable. Update pulses the light between white and light gray while the skill is
 * usable and not selected.
 */
namespace Game.Scene.Battle
{
	using System;
	using UnityEngine;
	using Engine.Common;
	using Engine.Platforms.Unity.NGUI;
	using Game.Battle.Sound;

	public class ActiveSkillButton : InteractionView
	{
		public Action onTappedButton;
		public Action onLongTappedButton;
		public Action onReleasedButton;

		[SerializeField]
		private GameObject _mpIconCell;
		[SerializeField]
		private UISprite _base;
		[SerializeField]
		private UISprite _icon;
		[SerializeField]
		private UISprite _light;
		[SerializeField]
		private UILabel _skillname;
		[SerializeField]
		private GameObject _selected;

		GameObject[] mpIcons;
		
		readonly Color lightGray = new Color(0.75f,0.75f,0.75f,1f);
		
		bool _isPressedButton;
		Vector3 _pressedPos;
		
		Master.Entity.UnitActiveSkill _master;
		bool _canUse;

		public void UpdateStatus(Master.Entity.UnitActiveSkill master, int cost, bool canUse, bool isSelected)
		{
			_master = master;
			if(_master == null) {
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);

			var target = Master.UnitSkillTargets.GetById(master.target);
			// Target color 2 selects the green set; any other value falls back to the red set.
			if(target.color == 2) {
				_light.spriteName = "frm_footer_skill_on_grn";
				_icon.spriteName = canUse ? "icn_ftr_skill_02heal_on" : "icn_ftr_skill_02heal";
				_base.spriteName = "base_ftr_sk_c2";
			} else {
				_light.spriteName = "frm_footer_skill_on_red";
				_icon.spriteName = canUse ? "icn_ftr_skill_01atack_on" : "icn_ftr_skill_01atack";
				_base.spriteName = "base_ftr_sk_c1";
			}
			
			// An unusable skill has its light hidden, so only the name color needs changing in
			// that branch.
			_light.gameObject.SetActive(canUse);
			if(canUse) {
				_light.color = Color.white;
				_skillname.color = Color.white;
			} else {
				_skillname.color = Color.gray;
			}
			_canUse = canUse;
			this.enableInput = true;

			_skillname.text = master.name;
			
			CreateMpIcons(master, cost);

			_selected.SetActive(isSelected);
		}
		
		void CreateMpIcons(Master.Entity.UnitActiveSkill master, int cost)
		{
			DestroyMpIcons();
			
			// One icon per full 10 MP, with a minimum of one: cost 35 gives 3 icons, cost 5 gives
			// 1.
			int iconCount = cost / 10;
			if(iconCount == 0) {
				iconCount = 1;
			}
			mpIcons = new GameObject[iconCount];
			
			// 1個目はプレハブをさわる
			mpIcons[0] = _mpIconCell;

			// 2個目以降はシーン上で複製
			for(var i=1; i<iconCount; ++i)
			{
				mpIcons[i] = GameObject.Instantiate(_mpIconCell, _mpIconCell.transform.parent);
				// Each copy is shifted 15 units right per index, so icon 2 sits 30 units right of
				// the original cell.
				mpIcons[i].transform.localPosition += new Vector3(15f, 0f, 0f) * (float)i;
			}
		}
		
		void DestroyMpIcons()
		{
			if(mpIcons == null) {
				return;
			}

			// Starts at 1 because slot 0 is the serialized cell itself, which is reused on every
			// rebuild rather than destroyed.
			for(var i=1; i<mpIcons.Length; ++i) {
				GameObject.Destroy(mpIcons[i]);
			}
			return;
		}

		protected override void OnTapped()
		{
			// The sound depends on the state before the tap: an already-selected skill plays the
			// unselect sound.
			if(_canUse)
			{
				if (_selected.activeSelf)
				{
					Singleton<BattleSoundPlayer>.instance.PlaySE_UnSelectActiveSkill();
				}
				else
				{
					Singleton<BattleSoundPlayer>.instance.PlaySE_SelectActiveSkill();
				}
				this.onTappedButton();
			}
		}
		protected override void OnLongTapped()
		{
			base.OnLongTapped();
			this.onLongTappedButton();
		}
		protected override void OnReleased()
		{
			base.OnReleased();
			this.onReleasedButton();
		}

		float _t;

		void Update()
		{
			if(_canUse && _selected.activeSelf == false) {
				// Abs(Sin) repeats every π, and _t grows by 2 per second, so the light reaches
				// light gray about every 1.57 seconds.
				_light.color = Color.Lerp(Color.white, lightGray, Mathf.Abs(Mathf.Sin(_t)));
			}
			
			_t += Time.deltaTime * 2.0f;
			// Wrapping keeps _t within [0, 2π) without changing the sine value.
			if(_t >= Mathf.PI * 2.0f) {
				_t -= Mathf.PI * 2.0f;
			}
		}
	}
}

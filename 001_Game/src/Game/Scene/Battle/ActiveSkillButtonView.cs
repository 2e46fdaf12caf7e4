/*
 * Drives the two ActiveSkillButton children from a unit's status data and positions the group over
 * a world point. Button 0 shows activeSkills entry 1 and button 1 shows entry 2. A tap on either
 * button invokes onUseActiveSkill1 or onUseActiveSkill2 respectively.
 */
namespace Game.Scene.Battle
{
	using System;
	using UnityEngine;
	using Game.Battle;
	using Game.Battle.Skill;
	using Game.Scene.UI;
	using Engine.Platforms.Unity.NGUI.Dialog;

	public class ActiveSkillButtonView : MonoBehaviour
	{
		[SerializeField]
		ActiveSkillButton[] activeSkillButtons;

		public Action<bool> onShowActiveSkill1Area { get; set; }
		public Action<bool> onShowActiveSkill2Area { get; set; }
		public Action onUseActiveSkill1 { get; set; }
		public Action onUseActiveSkill2 { get; set; }

		void Awake()
		{
			activeSkillButtons[0].onTappedButton += () => this.onUseActiveSkill1();
			activeSkillButtons[1].onTappedButton += () => this.onUseActiveSkill2();
		}
		public void UpdateStatus(UnitStatusCellData data)
		{
			int cost0 = BattleActiveSkill.GetMPCost(data.activeSkills[1], data.mpCostRatio);
			int cost1 = BattleActiveSkill.GetMPCost(data.activeSkills[2], data.mpCostRatio);
			// A button is usable when current MP covers its ratio-adjusted cost. It is selected
			// when its skill index, 1 or 2, equals reservedActiveSkillIndex.
			activeSkillButtons[0].UpdateStatus(data.activeSkills[1], cost0, (data.mp >= cost0), data.reservedActiveSkillIndex == 1);
			activeSkillButtons[1].UpdateStatus(data.activeSkills[2], cost1, (data.mp >= cost1), data.reservedActiveSkillIndex == 2);
		}

		public void SetWorldPosition(Camera camera, Vector3 position)
		{
			var viewportPos = camera.WorldToViewportPoint(position);
			
			var uiRoot = this.GetComponentInParent<UIRoot>();
			float w = uiRoot.activeHeight * Constants.screenAspect;
			float h = uiRoot.activeHeight;
			
			// The 0..1 viewport value is shifted so that 0.5 becomes the center, then scaled to UI
			// units: with activeHeight 1334, viewport y 0.75 gives local y 333.5.
			var localPos = new Vector3((viewportPos.x - 0.5f) * w, (viewportPos.y - 0.5f) * h, 0);
			
			this.gameObject.transform.localPosition = localPos;
		}
	}
}

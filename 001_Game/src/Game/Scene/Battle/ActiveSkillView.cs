/*
 * Binds two SkillButton entries to skills 1 and 2 of a unit's data with a shared tooltip, then
 * refreshes their MP cost and availability from the unit's current MP.
 */
namespace Game.Scene.Battle
{
	using UnityEngine;

	using Game.Scene.UI;
	using Game.Battle;
	using Game.Battle.Skill;

	public class ActiveSkillView : MonoBehaviour
	{
		[SerializeField]
		private SkillButton activeSkill1;
		[SerializeField]
		private SkillButton activeSkill2;

		public void Initialize(UnitStatusCellData data, ToolTip toolTip)
		{
			// Slot indices 0 and 1 correspond to activeSkills entries 1 and 2. The first status
			// refresh happens here, so Initialize must come before any UpdateStatus call.
			this.activeSkill1.Initialize(0, data.activeSkills[1], data, toolTip);
			this.activeSkill2.Initialize(1, data.activeSkills[2], data, toolTip);
			this.UpdateStatus(data);
		}

		public void UpdateStatus(UnitStatusCellData data)
		{
			this.activeSkill1.UpdateStatus(BattleActiveSkill.GetMPCost(data.activeSkills[1], data.mpCostRatio), data.mp, false);
			this.activeSkill2.UpdateStatus(BattleActiveSkill.GetMPCost(data.activeSkills[2], data.mpCostRatio), data.mp, false);
		}

		void Start()
		{
		
		}
		
		void Update()
		{

		}
	}
}

/*
 * Wraps a BattleAutoSkill so Lua scripts can read its master skill id.
 */
namespace Game.Battle.Skill
{
	public class AutoSkillLuaInterface
	{
		private BattleAutoSkill _skill;

		public int skill_id => _skill.master.id;

		public AutoSkillLuaInterface(BattleAutoSkill skill)
		{
			_skill = skill;
		}
	}
}

/*
 * Gives Lua scripts an active skill's master id through the skill_id property.
 */
using Game.Battle.Skill;

namespace Game.Battle.Script
{
    public class ActiveSkillLuaInterface
    {
        BattleActiveSkill _skill;
        public ActiveSkillLuaInterface(BattleActiveSkill skill)
        {
            _skill = skill;
        }

        public int skill_id { get { return _skill.master.id; } }
    }
}

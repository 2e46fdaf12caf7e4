/*
 * Wraps one script condition. A null master leaves the handle null, and then CheckCondition always
 * passes. Otherwise it calls the Lua "check_cond" function with both battlers, this condition's
 * own argument and the four script arguments.
 */
using Game.Battle.Battler;
using Game.Battle.Script;
using Master.Entity;
namespace Game.Battle.Skill
{
    // スクリプト実行条件
    public class BattleSkillCondition
    {
        private BattleLuaCore _lua;
        private UnitSkillCondition _master;
        private BattleLuaCore.LuaHandle _luaHandle;
        private int _arg;

        public BattleSkillCondition(BattleLuaCore lua, UnitSkillCondition master, int arg)
        {
            _lua = lua;
            _master = master;
            _arg = arg;
            _luaHandle = BattleLuaCore.LuaHandle.Null;

            if (_master != null)
            {
                _luaHandle = new BattleLuaCore.LuaHandle("skill_condition", _master.method);
            }
        }

        // 発動条件を見る。Falseだと実行しない
        public bool CheckCondition(IBattler caster, IBattler target, int script_arg1, int script_arg2, int script_arg3, int script_arg4)
        {
            if (_luaHandle.isNull)
            {
                return true;
            }
            // Casts the first Lua return value to bool, so the Lua function must return a boolean
            // as its first result.
            return (bool)_lua.Call(_luaHandle, "check_cond", caster.luaInterface, target.luaInterface, _arg, script_arg1, script_arg2, script_arg3, script_arg4)[0];
        }
    }
}

using Game.Battle.Battler;
using Game.Battle.Controller.Gambit;
using static Game.Battle.Script.BattleLuaCore;
using Game.Battle.Utility;
using UnityEngine;

namespace Game.Battle.Controller
{
    /// <summary>
    /// Gambit whose scoring and action come from the Lua script's eval and action functions.
    /// </summary>
    public class BattlerGambitScript : BattlerGambitBase
    {
        private LuaHandle _handle;
        private int _arg;

        public BattlerGambitScript(BattleInstance bi, IBattler battler, LuaHandle handle, int arg)
            : base(bi, battler)
        {
            _handle = handle;
            _arg = arg;
        }

        public override float Evaluate()
        {
            // The script's first return value is converted to double (an integer comes back as
            // long), so eval must return a number or this conversion throws.
            double result = System.Convert.ToDouble(_bi.lua.Call(_handle, "eval", _bi.scheduler.currentBattler.luaInterface)[0]);
            Debug.Log(_handle.scriptName + ":" + result);
            return (float)result;
        }

        public override void Execute(IBattleRpcFunction rpc)
        {
            Debug.Log("Execute " + _handle.scriptName);
            // Runs for the scheduler's current battler, not _battler; _arg is passed to the script
            // unchanged.
            _bi.lua.Call(_handle, "action", _bi.scheduler.currentBattler.luaInterface, _arg);
        }

        
        public override string ToString()
        {
            return string.Format(_handle.scriptName);
        }
    }

}

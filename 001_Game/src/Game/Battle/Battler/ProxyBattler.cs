/*
 * Defines a battler that stands in for another unit. Its constructor fills the base-class fields
 * directly: no active skills, four auto-skill lists and fixed Lua handles. Its overridden
 * properties report it as an OTHER_BATTLER that always has an action and never shows an HP bar. It
 * can use and receive active skills and receive auto skills. It also counts in both the damage
 * challenge and the unit-retire challenge.
 */
using System.Collections.Generic;

namespace Game.Battle.Battler
{
    public class ProxyBattler : BattlerBase
    {
        public ProxyBattler( BattleInstance bi , Game.Model.Proxy.BattleUnitProxy bu, int placementIndex ) : base( bi , bu, placementIndex )
        {
            owner = bi;
            _battleUnit = bu;
            _activeSkills = null;
            // Each of the four auto-skill slots starts holding exactly one null entry rather than
            // being empty.
            _autoSkills = new List<Game.Battle.Skill.BattleAutoSkill>[4];
            for (int i = 0; i < _autoSkills.Length; i++)
            {
                _autoSkills[ i ] = new List<Game.Battle.Skill.BattleAutoSkill>();
                _autoSkills[ i ].Add(null);
            }
            // The AI handle is built from the fixed names "battle" and "default", while the
            // behaviour handle is left as the empty LuaHandle.Null.
            _aiScriptHandle = new Game.Battle.Script.BattleLuaCore.LuaHandle("battle", "default");
            _behaviourHandle = Game.Battle.Script.BattleLuaCore.LuaHandle.Null;
        }

        public override BattlerType type
        {
            get
            {
                return BattlerType.OTHER_BATTLER;
            }
        }

        public override bool hasAction
        {
            get
            {
                return true;
            }
        }

        public override bool canShowHPBar
        {
            get
            {
                return false;
            }
        }

        public override bool canUseActiveSkill
        {
            get
            {
                return true;
            }
        }

        public override bool canRecieveAutoSkill
        {
            get
            {
                return true;
            }
        }

        public override bool isRelatedToDamageChallenge
        {
            get
            {
                return true;//ダメージチャレンジで自分のダメージも参照先になる
            }
        }

        public override bool isRelatedToUnitRetireChallenge
        {
            get
            {
                return true;//ユニット配置チャレンジで退避ユニットになれる
            }
        }

        //敵が発動するアクティブスキル(スクリプトが使用しているやつ)
        public override bool canRecieveActiveSkill
        {
            get
            {
                return true;
            }
        }
    }
}

/*
 * Combines a server battle unit with the master Unit and Enemy found by its unit_id and enemy_id.
 * Per-battle stats, scripts and arguments come from the server record through virtual properties
 * that subclasses can override. Static data such as model, types, skills and role comes from the
 * master Unit. Auto-skill ids take the first entry of each id array and resolve to master entities
 * through the UnitAutoSkills dictionary. A missing master Unit is only logged, so construction
 * succeeds but later reads of unit-backed properties throw.
 */
using System.Collections.Generic;

using UnityEngine;


namespace Game.Model.Proxy
{
    public class BattleUnitProxy
    {
        protected global::Network.Api.BattleUnit _battleUnit;

        protected Master.Entity.Unit _unit;
        protected Master.Entity.Enemy _enemy;
        protected global::Network.Api.RewardItem _dropItem;

        protected int _enemyIndex;
        
        /// <summary>
        /// By default there is no drop item and enemyIndex is -1.
        /// </summary>
        public BattleUnitProxy(global::Network.Api.BattleUnit bu, global::Network.Api.RewardItem dropItem = null, int enemyIndex = -1)
        {
            _battleUnit = bu;
            _unit       = Master.Units.GetById(_battleUnit.unit_id);
            // The Enemy can be null, and deathEffectName then returns null.
            _enemy      = Master.Enemies.GetById(_battleUnit.enemy_id);

            if (_unit == null)
            {
                // Logs instead of throwing, so any later property that reads _unit throws
                // NullReferenceException.
                Debug.LogError("unit<" + _battleUnit.unit_id + "> is not found");
            }

            _dropItem       = dropItem;
            _enemyIndex     = enemyIndex;
            _Initialize();
        }

        /// <summary>
        /// Empty, and called last in the constructor after every field is set.
        /// </summary>
        private void _Initialize()
        {
        }

        public int unit_id { get { return _unit.id; } }
        public virtual string name { get { return _battleUnit.name; } }
        public int rarity { get { return _unit.rarity; } }

        public string modelName { get { return _unit.model_name; } }
        
        public string portraitAssetName { get { return _unit.portraitAssetName; } }

        public string voiceName { get { return _unit.voice_name; } }
        
        //  どのエネミーなのか
        public int enemy_index { get { return _enemyIndex; } }

        public Master.Entity.Unit unit { get { return _unit; } }

        //  近接・遠隔
        public Master.Entity.UnitMoveType moveType { get { return _unit.MoveType; } }

        //  バリエーション
        public int variation { get { return _unit.variation; } }

        //  種族１から４
        public int type1 { get { return _unit.type_id; } }
        public int type2 { get { return _unit.type_2_id; } }
        public int type3 { get { return _unit.type_3_id; } }
        public int type4 { get { return _unit.type_4_id; } }

        /// <summary>
        /// These virtual stats read the server record, not the master Unit, so they reflect the
        /// level and stats used for this battle.
        /// </summary>
        public virtual int level { get { return _battleUnit.level; } }

        public virtual int hp           { get { return _battleUnit.param_hp; } }
        public virtual int mp_max       { get { return _battleUnit.param_mp_max; } }
        public virtual int mp_initial   { get { return _battleUnit.param_mp_initialize; } }
        public virtual int strength     { get { return _battleUnit.param_str; } }
        public virtual int defence      { get { return _battleUnit.param_def; } }
        public virtual int magicalDefence { get { return _battleUnit.param_mdef; } }
        public virtual int movementValue { get { return _battleUnit.param_mov; } }
        /// <summary>
        /// Unlike the stats around it, counterRatio comes from the master Unit.
        /// </summary>
        public virtual Master.Entity.UnitCounterRatio counterRatio { get { return _unit.ParamCounterRatio; } }

        //  必殺のクリティカル率
        public virtual int criticalRate { get { return _battleUnit.param_critical_rate; } }

        //  盾　相手の攻撃ダメージを防ぐ確率
        public virtual int blockRate { get { return _battleUnit.param_block_rate; } }

        //  回避　スキル以外の攻撃に対して、命中率を回避する
        public virtual int evasionRate { get { return _battleUnit.param_evasion_rate; } }

        public virtual bool can_leap { get { return _unit.can_leap; } }

        public virtual int penetrationRegistRate { get { return _unit.param_penetration_regist_rate; } }
        
        public virtual int speedValue { get { return _battleUnit.param_agi; } }

        public Master.Entity.UnitActiveSkill normalSkill { get { return _unit.NormalSkill; } }

        public Master.Entity.UnitActiveSkill activeSkill1 { get { return _unit.ActiveSkill1; } }

        public Master.Entity.UnitActiveSkill activeSkill2 { get { return _unit.ActiveSkill2; } }

        /// <summary>
        /// Only the first id is used, and 0 is returned when the array is empty, so any further ids
        /// in these arrays are ignored here.
        /// </summary>
        public int autoSkillId1 { get { return _battleUnit.unit_auto_skill_1_ids.Length == 0 ? 0 : _battleUnit.unit_auto_skill_1_ids[0]; } }
        public int autoSkillId2 { get { return _battleUnit.unit_auto_skill_2_ids.Length == 0 ? 0 : _battleUnit.unit_auto_skill_2_ids[0]; } }
        public int autoSkillId3 { get { return _battleUnit.unit_auto_skill_3_ids.Length == 0 ? 0 : _battleUnit.unit_auto_skill_3_ids[0]; } }
        public int autoSkillId4 { get { return _battleUnit.unit_auto_skill_4_ids.Length == 0 ? 0 : _battleUnit.unit_auto_skill_4_ids[0]; } }


        /// <summary>
        /// Returns the server arrays themselves, so a change made through them also changes the
        /// battle unit's data.
        /// </summary>
        public int[] hiddenAutoSkillIds1 { get { return _battleUnit.other_auto_skill_1_ids; } }
        public int[] hiddenAutoSkillIds2 { get { return _battleUnit.other_auto_skill_2_ids; } }
        public int[] hiddenAutoSkillIds3 { get { return _battleUnit.other_auto_skill_3_ids; } }
        public int[] hiddenAutoSkillIds4 { get { return _battleUnit.other_auto_skill_4_ids; } }

        /// <summary>
        /// An id of 0 or an id missing from the dictionary gives null.
        /// </summary>
        public Master.Entity.UnitAutoSkill autoSkill1 { get { Master.Entity.UnitAutoSkill entity = null; if (Master.UnitAutoSkills.Dictionary.TryGetValue(autoSkillId1, out entity)) { return entity; } return null; } }
        public Master.Entity.UnitAutoSkill autoSkill2 { get { Master.Entity.UnitAutoSkill entity = null; if (Master.UnitAutoSkills.Dictionary.TryGetValue(autoSkillId2, out entity)) { return entity; } return null; } }
        public Master.Entity.UnitAutoSkill autoSkill3 { get { Master.Entity.UnitAutoSkill entity = null; if (Master.UnitAutoSkills.Dictionary.TryGetValue(autoSkillId3, out entity)) { return entity; } return null; } }
        public Master.Entity.UnitAutoSkill autoSkill4 { get { Master.Entity.UnitAutoSkill entity = null; if (Master.UnitAutoSkills.Dictionary.TryGetValue(autoSkillId4, out entity)) { return entity; } return null; } }
        
        public virtual string ai_script { get { return _battleUnit.ai_script; } }

        public virtual string behaviour_script { get { return _battleUnit.behaviour_script; } }

        public string role_icon_name
        {
            get
            {
                // Without a Role the icon name is empty.
                if (_unit.Role != null)
                {
                    return _unit.Role.icon_name;
                }

                return string.Empty;
            }
        }

        //  ドロップアイテムの有無
        public bool hasDropItem { get { return _dropItem != null && _dropItem.id != 0; } }

        /// <summary>
        /// Compares the raw int from the server with the ENEMY value, so any other category,
        /// including an unknown one, gives false.
        /// </summary>
        public bool isEnemy { get { return _battleUnit.enemy_category_type == (int)Master.Entity.EnemyCategoryType.ENEMY; } }

        public string deathEffectName { get { return (_enemy == null ? null : _enemy.death_motion); } }

        /// <summary>
        /// A plain cast with no range check, so any int from the server passes through even if it
        /// matches no named value.
        /// </summary>
        public Master.Entity.EnemyCategoryType enemyCategory { get { return (Master.Entity.EnemyCategoryType)_battleUnit.enemy_category_type; } }

        /// <summary>
        /// Raw server arguments, passed on unchanged.
        /// </summary>
        public int arg1 { get { return _battleUnit.argument1; } }
        public int arg2 { get { return _battleUnit.argument2; } }
        public int arg3 { get { return _battleUnit.argument3; } }
        public int arg4 { get { return _battleUnit.argument4; } }
    }
}//	namespace Game.Model.Proxy

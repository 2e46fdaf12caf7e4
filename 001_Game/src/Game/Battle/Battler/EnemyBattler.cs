/*
 * Defines the standard enemy battler. It builds its own BattlerProperty and reports that it acts,
 * shows an HP bar, uses and receives active skills, receives auto skills, and is subject to both
 * the damage and unit-retire challenge rules. NPCEnemyBattler, NPCInvisibleBattler and
 * ReinforcedEnemyBattler derive from it and override some of these answers.
 */
using UnityEngine;

namespace Game.Battle.Battler
{
    public class EnemyBattler : BattlerBase
	{
        /// <summary>
        /// Built against this battler; subclasses that override property return their own instance
        /// instead.
        /// </summary>
        private BattlerProperty _property;

		public EnemyBattler(BattleInstance bi, Game.Model.Proxy.BattleUnitProxy battleUnit, int placementIndex) : base(bi, battleUnit, placementIndex)
        {
            _property = new BattlerProperty(bi, this);
        }

        public override BattlerType type
        {
            get { return BattlerType.ENEMY_BATTLER; }
        }
        public override BattlerProperty property
        {
            get { return _property; }
            set { _property = value; }
        }
        public override bool hasAction
        {
            get { return true; }
        }

        // ■■■ここから下　ゲームルールとの整合性強度に應じて表示する■■■

        public override bool canShowHPBar
        {
            get { return true; }
        }

        // アクティブスキルを使えるかどうか
        public override bool canUseActiveSkill
        {
            get { return true; }
        }

        public override bool canRecieveAutoSkill
        {
            get { return true; }
        }

        // ■■■ここから下　バフデバフに関わるゲーム定義■■■

        // 与ダメージ上昇デバフを受ける
        public override bool isRelatedToDamageChallenge
        {
            get { return true; }
        }
        // ユニット退場デバフを受ける
        public override bool isRelatedToUnitRetireChallenge
        {
            get { return true; }
        }

        public override bool canRecieveActiveSkill
        {
            get { return true; }
        }
	}
}

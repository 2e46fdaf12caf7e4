/*
 * Declares the player's own battler, reported as PLAYER_BATTLER. It builds its own BattlerProperty
 * and answers yes to every capability check: acting, showing an HP bar, using and receiving active
 * skills, receiving auto skills, and both the damage and unit-retire challenge rules.
 */
using UnityEngine;

namespace Game.Battle.Battler
{
    public class PlayerBattler : BattlerBase
    {
        /// <summary>
        /// Built in the constructor against this battler; the property setter replaces the whole
        /// object, including its HP, MP and states.
        /// </summary>
        private BattlerProperty _property;

        public PlayerBattler(BattleInstance bi, Game.Model.Proxy.BattleUnitProxy battleUnit, int placementIndex) : base(bi, battleUnit, placementIndex)
        {
            _property = new BattlerProperty(bi, this);
        }
        public override BattlerType type
        {
            get { return BattlerType.PLAYER_BATTLER; }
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
        public override bool canShowHPBar
        {
            get { return true; }
        }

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

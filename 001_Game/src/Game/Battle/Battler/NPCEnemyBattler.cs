/*
 * Declares an NPC enemy, reported as NPC_ENEMY_BATTLER, that keeps every EnemyBattler capability
 * except the challenge rules: it is exempt from both the damage and the unit-retire challenge.
 */
using UnityEngine;

namespace Game.Battle.Battler
{
    public class NPCEnemyBattler : EnemyBattler
    {
        /// <summary>
        /// The base constructor has already built a property for this battler; this second one,
        /// bound to the same battler, is the one the property override returns.
        /// </summary>
        private BattlerProperty _property;

        public NPCEnemyBattler(BattleInstance bi, Game.Model.Proxy.BattleUnitProxy bu, int placementIndex) : base(bi, bu, placementIndex)
        {
            _property = new BattlerProperty(bi, this);
        }
        public override BattlerType type
        {
            get { return BattlerType.NPC_ENEMY_BATTLER; }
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
            get { return false; }
        }
        // ユニット退場デバフを受ける
        public override bool isRelatedToUnitRetireChallenge
		{
            get { return false; }
        }
	}
}

/*
 * Declares an enemy-side battler kept out of sight. It hides its footer and timeline entries and
 * its HP bar, takes no cell, cannot be picked by AI, and receives neither auto nor active skills.
 * It still acts and uses active skills, and stays subject to the unit-retire challenge but not the
 * damage one.
 */
using UnityEngine;

namespace Game.Battle.Battler
{
    // ・クエスト画面に見えない
    public class NPCInvisibleBattler : EnemyBattler
    {
        private BattlerProperty _property;

        public NPCInvisibleBattler(BattleInstance bi, Game.Model.Proxy.BattleUnitProxy bu, int placementIndex) : base(bi, bu, placementIndex)
        {
            _property = new BattlerProperty(bi, this);
            // Assigned after the base constructor has finished, so this value replaces any the
            // base set.
            canShowFooterAndTimeline = false;
        }
        public override BattlerType type
        {
            get { return BattlerType.NPC_INVISIBLE_BATTLER; }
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
            get { return false; }
        }

        public override bool canUseActiveSkill
        {
            get { return true; }
        }

        public override bool canRecieveAutoSkill
        {
            get { return false; }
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
            get { return true; }
        }

        public override bool canRecieveActiveSkill
        {
            get { return false; }
        }
        
        /// <summary>
        /// The setter discards writes, so this battler never claims a cell.
        /// </summary>
        public override bool occupyCell
		{
            get { return false; }
            set { }
        }
        public override bool canFindFromAI
        {
            get { return false; }
        }
	}
}

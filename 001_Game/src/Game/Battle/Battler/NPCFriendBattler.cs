/*
 * Declares an NPC on the player side, reported as NPC_PLAYER_BATTLER. It acts, shows an HP bar,
 * uses and receives active skills and receives auto skills, but is exempt from the damage and
 * unit-retire challenge rules. It derives directly from BattlerBase and owns a BattlerProperty
 * built against itself.
 */
using UnityEngine;

namespace Game.Battle.Battler
{
    public class NPCFriendBattler : BattlerBase
    {
        /// <summary>
        /// Built in the constructor against this battler and returned by the property override; the
        /// setter lets callers replace the whole property object.
        /// </summary>
        private BattlerProperty _property;
        public NPCFriendBattler(BattleInstance bi, Game.Model.Proxy.BattleUnitProxy bu, int placementIndex) : base(bi, bu, placementIndex)
        {
            _property = new BattlerProperty(bi, this);
        }
        public override BattlerType type
        {
            get { return BattlerType.NPC_PLAYER_BATTLER; }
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
            get { return false; }
        }
        // ユニット退場デバフを受ける
        public override bool isRelatedToUnitRetireChallenge
		{
            get { return false; }
        }

        public override bool canRecieveActiveSkill
        {
            get { return true; }
        }
	}
}

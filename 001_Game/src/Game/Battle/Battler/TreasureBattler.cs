/*
 * Declares a treasure battler. It never acts, shows no HP bar, uses no active skills and receives
 * no auto skills, but it can receive active skills and is subject to the unit-retire challenge.
 * Its rarity, fixed at construction, picks the treasure drop type it yields.
 */
using UnityEngine;

namespace Game.Battle.Battler
{
    public class TreasureBattler : BattlerBase
    {
        private BattlerProperty _property;
        /// <summary>
        /// Only read by dropItemType.
        /// </summary>
        private int _rarity;

        public TreasureBattler(BattleInstance bi, Game.Model.Proxy.BattleUnitProxy bu, int rarity, int placementIndex) : base(bi, bu, placementIndex)
        {
            _property = new BattlerProperty(bi, this);
            _rarity = rarity;
        }

        public override BattlerType type
        {
            get { return BattlerType.TREASURE_BATTLER; }
        }

        public override BattlerProperty property
        {
            get { return _property; }
            set { _property = value; }
        }

        /// <summary>
        /// Maps rarity 0-4 to TREASURE_1-TREASURE_5, that is rarity + 1; for example, rarity 3
        /// gives TREASURE_4. Negative or larger values fall through to TREASURE_1.
        /// </summary>
        public override BattlerDropItemType dropItemType
        {
            get
            {
                switch(_rarity)
                {
                case 4:
                    return BattlerDropItemType.TREASURE_5;
                case 3:
                    return BattlerDropItemType.TREASURE_4;
                case 2:
                    return BattlerDropItemType.TREASURE_3;
                case 1:
                    return BattlerDropItemType.TREASURE_2;
                case 0:
                default:
                    return BattlerDropItemType.TREASURE_1;
                }
            }
        }

        public override bool hasAction
        {
            get { return false; }
        }

        // ■■■ここから下　ゲームルールとの整合性強度に應じて表示する■■■

        public override bool canShowHPBar
        {
            get { return false; }
        }

        // アクティブスキルを使えるかどうか
        public override bool canUseActiveSkill
        {
            get { return false; }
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
            get { return true; }
        }
    }

}

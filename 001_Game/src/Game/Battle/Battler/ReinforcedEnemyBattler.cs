/*
 * Declares an enemy that keeps every EnemyBattler answer, including its type and property, except
 * that it is exempt from the unit-retire challenge.
 */
using UnityEngine;

namespace Game.Battle.Battler
{
    public class ReinforcedEnemyBattler : EnemyBattler
    {
        public ReinforcedEnemyBattler(BattleInstance bi, Game.Model.Proxy.BattleUnitProxy battleUnit, int placementIndex) : base(bi, battleUnit, placementIndex)
        {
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
            get { return false; }
        }
    }
}

/*
 * Picks a caster's damage multiplier against a target: when a master relation row for the caster's
 * type names the target's type as better_type_id, the caster's own per-type scale is returned;
 * otherwise the result is 1.0.
 */
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Utility;

namespace Game.Battle.Battler
{
    public class BattleUnitRelations
    {
        public static float GetDamageScaleByTypes (IBattler caster, IBattler target)
        {
            var list = global::Master.UnitTypeRelations.GetByTypeId (caster.battleUnit.unit.type_id);
            var dict = caster.property.combatParameters.dictDamageScaleGoodRelations;
            var targetType = target.battleUnit.unit.type_id;

            foreach (var r in list) {
                if (r.better_type_id == targetType) {
                    // A missing entry is seeded with the ruler default, so the dictionary grows on
                    // first use.
                    if (!dict.ContainsKey (targetType)) {
                        dict.Add (targetType, BattleRuler.defaultDamageScaleGoodRelation);
                    }
                    return dict [targetType];
                }
            }

            return 1.0f;
        }
    }
}

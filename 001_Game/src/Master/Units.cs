/*
 * Keeps the unit table as a static list, array and id-keyed dictionary, and answers lookups
 * against them. GetById uses the dictionary and maps 0 to null. The field filters each walk Array
 * once from index 0, compare one field with == and append matches to a new list in array order,
 * while GetByLibrary and GetByVariation walk List instead. The field filters therefore depend on
 * Array and the last two on List, and each view must be assigned before the calls that read it, or
 * those calls throw NullReferenceException.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class Units
    {
        /// <summary>
        /// These three views are public and writable, and nothing here keeps them holding the same
        /// units. When List and Array differ, GetByLibrary and GetByVariation can disagree with the
        /// other filters.
        /// </summary>
        public static List<Unit> List;
        public static Unit[] Array;
        public static Dictionary<int, Unit> Dictionary;
        /// <summary>
        /// Id 0 returns null without touching Dictionary; any other absent id throws
        /// KeyNotFoundException, so a caller holding an id that may be unknown has to check
        /// Dictionary with ContainsKey or TryGetValue first.
        /// </summary>
        public static Unit GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
        /// <summary>
        /// Every filter returns a fresh list, empty rather than null when nothing matches, holding
        /// the same Unit objects as the table; with role_id values [2, 4, 2], GetByRoleId(2)
        /// returns the first and third units.
        /// </summary>
        public static List<Unit> GetByRoleId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].role_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// rarity is compared for exact equality, so GetByRarity(4) leaves out units of rarity 5; a
        /// minimum-rarity query has to call once per rarity or scan Array itself.
        /// </summary>
        public static List<Unit> GetByRarity(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].rarity == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// type_id and type_2_id through type_4_id are four distinct fields with one filter each. A
        /// unit whose type_3_id is 6 is found by GetByType3Id(6) but not by GetByTypeId(6), so a
        /// search across all type slots calls all four and can return a unit more than once after
        /// merging.
        /// </summary>
        public static List<Unit> GetByTypeId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].type_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByType2Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].type_2_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByType3Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].type_3_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByType4Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].type_4_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetBySexId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].sex_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByGrowTypeId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].grow_type_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Unlike GetById, this gives 0 no special case: GetByEvolutionCostId(0) returns every unit
        /// whose evolution_cost_id is 0.
        /// </summary>
        public static List<Unit> GetByEvolutionCostId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].evolution_cost_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByMoveTypeId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].move_type_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Skill ids sit in eleven fields (normal, two active, four auto and four enhanced auto),
        /// each with its own filter. A skill id stored as auto_skill_2_id is returned only by
        /// GetByAutoSkill2Id, so a full search calls all eleven and merges the results.
        /// </summary>
        public static List<Unit> GetByNormalSkillId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].normal_skill_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByActiveSkill1Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].active_skill_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByActiveSkill2Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].active_skill_2_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByAutoSkill1Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].auto_skill_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByAutoSkill2Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].auto_skill_2_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByAutoSkill3Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].auto_skill_3_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByAutoSkill4Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].auto_skill_4_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// The enhanced auto skill fields are distinct from auto_skill_1_id through
        /// auto_skill_4_id; a unit is matched here by enhanced_auto_skill_1_id alone, whatever its
        /// plain auto skill slots hold.
        /// </summary>
        public static List<Unit> GetByEnhancedAutoSkill1Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].enhanced_auto_skill_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByEnhancedAutoSkill2Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].enhanced_auto_skill_2_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByEnhancedAutoSkill3Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].enhanced_auto_skill_3_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByEnhancedAutoSkill4Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].enhanced_auto_skill_4_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Character quest slots 1 to 3 follow the same one-field-per-filter rule; each scan covers
        /// every unit, so several units sharing one character quest id all come back.
        /// </summary>
        public static List<Unit> GetByCharacterQuest1Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].character_quest_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByCharacterQuest2Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].character_quest_2_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByCharacterQuest3Id(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].character_quest_3_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetBySpiritItemId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].spirit_item_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByEquipmentSlotReleaseCostId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].equipment_slot_release_cost_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Unit> GetByNormalSkillVfx(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].normal_skill_vfx == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// param_counter_ratio_id is matched by exact int value; each call rescans all units, so
        /// code looking up many ids in a loop pays one full pass per id.
        /// </summary>
        public static List<Unit> GetByParamCounterRatioId(int param)
        {
            var result = new List<Entity.Unit>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].param_counter_ratio_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Iterates List with foreach rather than Array with an index, so the result follows List's
        /// contents and order. If List is changed while this loop runs, the enumerator throws
        /// InvalidOperationException.
        /// </summary>
        public static List<Unit> GetByLibrary(int library)
        {
            var table = new List<Unit>();
            foreach (var unit in List)
            {
                if (library == unit.library) table.Add(unit);
            }
            return table;
        }
        /// <summary>
        /// Same List-based scan as GetByLibrary but on variation; a variation of 0 returns every
        /// unit in List whose variation is 0.
        /// </summary>
        public static List<Unit> GetByVariation(int variation)
        {
            var table = new List<Unit>();
            foreach (var unit in List)
            {
                if (variation == unit.variation) table.Add(unit);
            }
            return table;
        }
    }
}

/*
 * Keeps the quest table as three static views of the same records (a list, an array and an
 * id-keyed dictionary) and answers lookups against them. GetById goes through the dictionary.
 * Every GetBy filter walks Array from index 0 upward, compares one field with the argument by ==
 * and appends matches to a new list, so each call costs one pass over all quests and returns them
 * in array order. The filters never touch List or Dictionary, and Array must be assigned before
 * any filter runs, or the loop throws NullReferenceException.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class Quests
    {
        /// <summary>
        /// List, Array and Dictionary are public and writable; nothing here keeps them in step, so
        /// a quest added to one view is not seen by lookups that read another.
        /// </summary>
        public static List<Quest> List;
        public static Quest[] Array;
        public static Dictionary<int, Quest> Dictionary;
        /// <summary>
        /// Returns null for 0, so an id field holding 0 can be passed straight through; any other
        /// id absent from Dictionary throws KeyNotFoundException instead of returning null.
        /// </summary>
        public static Quest GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
        /// <summary>
        /// Each call returns a new list holding the same Quest objects the table holds, so changing
        /// a returned quest changes it for later lookups. With area_spot_id values [7, 9, 7],
        /// GetByAreaSpotId(7) returns the first and third quests in that order; an unmatched id
        /// gives an empty list, never null.
        /// </summary>
        public static List<Quest> GetByAreaSpotId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].area_spot_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Matches by enum equality on the underlying value, so a QuestType cast from an int that
        /// names no member still compares and finds nothing unless some quest holds that same
        /// value.
        /// </summary>
        public static List<Quest> GetByType(QuestType param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Passing 0 here is not special as it is in GetById: it returns every quest whose
        /// quest_entry_condition_calendar_id is 0.
        /// </summary>
        public static List<Quest> GetByQuestEntryConditionCalendarId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_entry_condition_calendar_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// The scan continues after a match because several quests can share one term id, and all
        /// of them are returned.
        /// </summary>
        public static List<Quest> GetByQuestEntryConditionTermId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_entry_condition_term_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByReleaseItemId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].release_item_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByCostItemId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].cost_item_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// The three clear-condition slots each get their own filter. A quest whose
        /// quest_clear_condition_2_type equals the argument is found by
        /// GetByQuestClearCondition2Type but not by the slot 1 or slot 3 filters. A search over all
        /// slots must therefore call the three and merge the results, and a quest repeating the
        /// value in two slots then comes back twice.
        /// </summary>
        public static List<Quest> GetByQuestClearCondition1Type(QuestClearCondition param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_clear_condition_1_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByQuestClearCondition2Type(QuestClearCondition param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_clear_condition_2_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByQuestClearCondition3Type(QuestClearCondition param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_clear_condition_3_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// The defeat-condition slots are typed with the same QuestClearCondition enum as the clear
        /// slots, so one value can be searched in all six fields. They are still separate fields,
        /// and a quest matches here only through quest_defeat_condition_1_type.
        /// </summary>
        public static List<Quest> GetByQuestDefeatCondition1Type(QuestClearCondition param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_defeat_condition_1_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByQuestDefeatCondition2Type(QuestClearCondition param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_defeat_condition_2_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByQuestDefeatCondition3Type(QuestClearCondition param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].quest_defeat_condition_3_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// The open-quest slots 1 to 4 follow the same slot rule: GetByOpenQuest1Id(42) finds a
        /// quest holding 42 in open_quest_1_id and misses one holding it in open_quest_3_id.
        /// </summary>
        public static List<Quest> GetByOpenQuest1Id(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].open_quest_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByOpenQuest2Id(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].open_quest_2_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByOpenQuest3Id(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].open_quest_3_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByOpenQuest4Id(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].open_quest_4_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// first_time_reward_set_id and every_time_reward_set_id are searched separately, so
        /// finding which quests use a reward set takes both calls, plus the trial reward filters
        /// below for the trial fields.
        /// </summary>
        public static List<Quest> GetByFirstTimeRewardSetId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].first_time_reward_set_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByEveryTimeRewardSetId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].every_time_reward_set_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Each numbered trial pairs a QuestTrialType field with an int reward set id field, and
        /// each half has its own filter. GetByTrial1Type matches the type field alone and ignores
        /// trial_1_reward_set_id.
        /// </summary>
        public static List<Quest> GetByTrial1Type(QuestTrialType param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].trial_1_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByTrial1RewardSetId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].trial_1_reward_set_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByTrial2Type(QuestTrialType param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].trial_2_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByTrial2RewardSetId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].trial_2_reward_set_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByTrial3Type(QuestTrialType param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].trial_3_type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<Quest> GetByTrial3RewardSetId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].trial_3_reward_set_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// trial_all_reward_set_id is a single field apart from the three numbered trial reward
        /// ids, so a reward set used there is not found by GetByTrial1RewardSetId through
        /// GetByTrial3RewardSetId.
        /// </summary>
        public static List<Quest> GetByTrialAllRewardSetId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].trial_all_reward_set_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Finds quests whose premise_quest_id equals the argument, the reverse of reading one
        /// quest's premise_quest_id and passing it to GetById; calling it with 0 returns every
        /// quest whose premise_quest_id is 0.
        /// </summary>
        public static List<Quest> GetByPremiseQuestId(int param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].premise_quest_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// bgm_id has type Bgm, not int, so callers pass a Bgm value and the match uses that type's
        /// == operator.
        /// </summary>
        public static List<Quest> GetByBgmId(Bgm param)
        {
            var result = new List<Entity.Quest>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].bgm_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
    }
}

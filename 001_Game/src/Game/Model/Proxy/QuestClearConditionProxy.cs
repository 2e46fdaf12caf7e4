/*
 * Holds up to three clear conditions and three defeat conditions for a quest, plus a continue
 * count. Each condition is a condition type, an integer parameter and a display text. The
 * single-int constructor builds a default where wiping out the enemies wins and losing the whole
 * party loses. The Quest constructor forwards the master record's nineteen columns into the full
 * constructor. That constructor copies them and, if no defeat type is above zero, logs an error
 * and falls back to the same party-wipe defeat.
 */
using UnityEngine;
using Network.Api;
using Engine.Common;
using Master.Entity;

namespace Game.Model.Proxy
{
    public class QuestClearConditionProxy
    {
        /// <summary>
        /// 勇者の泉の場合は 0
        /// </summary>
        public int continuableCount;

        /// <summary>
        /// 条件 1
        /// </summary>
        public QuestClearCondition clearCond1;
        public int clearCondParam1;
        public string clearCondFlavor1;

        /// <summary>
        /// 条件 2
        /// </summary>
        public QuestClearCondition clearCond2;
        public int clearCondParam2;
        public string clearCondFlavor2;

        /// <summary>
        /// 条件 3
        /// </summary>
        public QuestClearCondition clearCond3;
        public int clearCondParam3;
        public string clearCondFlavor3;

        /// <summary>
        /// Default used without master data. Only slot 1 of the clear and defeat conditions gets a
        /// type and text. All params stay 0, and slots 2 and 3 keep the enum's default value with
        /// null texts.
        /// </summary>
        public QuestClearConditionProxy(int continuableCount)
        {
            this.continuableCount = continuableCount;
            clearCond1 = QuestClearCondition.ANNIHILATION_ENEMY;
            clearCondFlavor1 = "敵全滅";
            defeatCond1 = QuestClearCondition.ANNIHILATION_FRIEND;
            defeatCondFlavor1 = "味方全滅";
        }
        /// <summary>
        /// The argument order must match the full constructor's parameter list: continue count
        /// first, then clear 1 to 3, then defeat 1 to 3, each given as type, param, flavor.
        /// </summary>
        public QuestClearConditionProxy(Master.Entity.Quest quest) :
            this(quest.continue_num,
                quest.quest_clear_condition_1_type, quest.quest_clear_condition_1_param, quest.quest_clear_condition_1_flavor,
                quest.quest_clear_condition_2_type, quest.quest_clear_condition_2_param, quest.quest_clear_condition_2_flavor,
                quest.quest_clear_condition_3_type, quest.quest_clear_condition_3_param, quest.quest_clear_condition_3_flavor,
                quest.quest_defeat_condition_1_type, quest.quest_defeat_condition_1_param, quest.quest_defeat_condition_1_flavor,
                quest.quest_defeat_condition_2_type, quest.quest_defeat_condition_2_param, quest.quest_defeat_condition_2_flavor,
                quest.quest_defeat_condition_3_type, quest.quest_defeat_condition_3_param, quest.quest_defeat_condition_3_flavor
            )
        {
        }
        /// <summary>
        /// Parameters come in groups of three (type, param, text). The clear groups come first and
        /// the defeat groups after, so a slip in order silently moves a value into the wrong slot.
        /// </summary>
        public QuestClearConditionProxy(int continuableCount
            , QuestClearCondition clcnd1, int clprm1, string clflavor1
            , QuestClearCondition clcnd2, int clprm2, string clflavor2
            , QuestClearCondition clcnd3, int clprm3, string clflavor3
            , QuestClearCondition dfcnd1, int dfprm1, string dfflavor1
            , QuestClearCondition dfcnd2, int dfprm2, string dfflavor2
            , QuestClearCondition dfcnd3, int dfprm3, string dfflavor3)
        {
            this.continuableCount = continuableCount;
            clearCond1 = clcnd1;
            clearCondParam1 = clprm1;
            clearCondFlavor1 = clflavor1;
            clearCond2 = clcnd2;
            clearCondParam2 = clprm2;
            clearCondFlavor2 = clflavor2;
            clearCond3 = clcnd3;
            clearCondParam3 = clprm3;
            clearCondFlavor3 = clflavor3;

            defeatCond1 = dfcnd1;
            defeatCondParam1 = dfprm1;
            defeatCondFlavor1 = dfflavor1;
            defeatCond2 = dfcnd2;
            defeatCondParam2 = dfprm2;
            defeatCondFlavor2 = dfflavor2;
            defeatCond3 = dfcnd3;
            defeatCondParam3 = dfprm3;
            defeatCondFlavor3 = dfflavor3;

            // サーバーサイドで万が一設定されてなかったときの保険
            if((int)defeatCond1 <= 0 && (int)defeatCond2 <= 0 && (int)defeatCond3 <= 0)
            {
                Debug.LogError("敗北条件が設定されてなかったよ!");
                defeatCond1 = QuestClearCondition.ANNIHILATION_FRIEND;
                defeatCondFlavor1 = "味方全滅";
            }
        }

        /// <summary>
        /// 敗北条件 1
        /// </summary>
        public QuestClearCondition defeatCond1;
        public int defeatCondParam1;
        public string defeatCondFlavor1;

        /// <summary>
        /// 敗北条件 2
        /// </summary>
        public QuestClearCondition defeatCond2;
        public int defeatCondParam2;
        public string defeatCondFlavor2;

        /// <summary>
        /// 敗北条件 3
        /// </summary>
        public QuestClearCondition defeatCond3;
        public int defeatCondParam3;
        public string defeatCondFlavor3;
    }
}

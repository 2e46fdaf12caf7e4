/*
 * Wraps one user area spot and answers questions about the quests placed on it. Master spot data
 * is looked up by id on every read. userQuestProxyList filters the shared UserQuestsProxy data to
 * this spot's quests that are set to display. The quest checks and GetUserQuestProxyList all work
 * from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Engine.Common;

using Master;
using Master.Entity;
using Network.Api;

namespace Game.Model.Proxy
{
    [Serializable]
    public class UserAreaSpotProxy
    {
        private UserAreaSpot _userAreaSpot;

        public UserAreaSpotProxy(UserAreaSpot userAreaSpot)
        {
            this._userAreaSpot = userAreaSpot;
        }

        public UserAreaSpot userAreaSpot
        {
            get
            {
                return this._userAreaSpot;
            }
        }

        public AreaSpot areaSpot
        {
            get
            {
                return Master.AreaSpots.GetById(this._userAreaSpot.area_spot_id);
            }
        }

        public int areaId
        {
            get
            {
                return this.areaSpot.area_id;
            }
        }

        public int worldId
        {
            get
            {
                return this.areaSpot.Area.world_id;
            }
        }

        public AreaSpotType type
        {
            get
            {
                return this.areaSpot.type;
            }
        }
        
        /// <summary>
        /// With no types every quest of the spot counts; otherwise only quests of the given types
        /// do. Returns true when any of them has a clear count of 0.
        /// </summary>
        public bool HasNotClearQuest(params QuestType[] types)
        {
            if (types.IsNullOrEmpty())
            {
                return null != this.userQuestProxyList.FirstOrDefault(q => q.userQuest.clear_count == 0);
            }
            else
            {
                return null != this.userQuestProxyList.FirstOrDefault(q => types.Contains(q.quest.type) && q.userQuest.clear_count == 0);
            }
        }
        
        /// <summary>
        /// Same as HasNotClearQuest but uses play count, so a quest that was played and never
        /// cleared is not reported here.
        /// </summary>
        public bool HasNotPlayQuest(params QuestType[] types)
        {
            if (types.IsNullOrEmpty())
            {
                return null != this.userQuestProxyList.FirstOrDefault(q => q.userQuest.play_count == 0);
            }
            else
            {
                return null != this.userQuestProxyList.FirstOrDefault(q => types.Contains(q.quest.type) && q.userQuest.play_count == 0);
            }
        }

        public bool hasHunterTaskQuest
        {
            get
            {
                // Only the two hunter task quest types count, and only while they are uncleared.
                return null != this.userQuestProxyList.FirstOrDefault(q => (q.quest.type == Master.Entity.QuestType.HUNTER_TASK_STORY || q.quest.type == Master.Entity.QuestType.HUNTER_TASK_BATTLE) && q.userQuest.clear_count == 0);
            }
        }
        public bool isNext
        {
            get
            {
                return UserWorldsProxy.nextAreaSpot != null &&
                       UserWorldsProxy.nextAreaSpot.areaSpot.id == this.areaSpot.id;
            }
        }

        public List<UserQuestProxy> userQuestProxyList
        {
            get
            {
                return UserQuestsProxy.GetUserQuestProxyList(q=>q.quest.area_spot_id == this.areaSpot.id && q.display, true);
            }
        }
        /// <summary>
        /// Called with no types, this returns an empty list, since an empty array contains nothing.
        /// </summary>
        public List<UserQuestProxy> GetUserQuestProxyList(params QuestType[] types)
        {
            //group_idを用いて重複を防ぐ
            var ExistGroupIdList = new List<int>();
            var list = new List<UserQuestProxy>();
            foreach (UserQuestProxy q in userQuestProxyList)
            {
                if (!types.Contains(q.quest.type)) continue;

                switch (q.type)
                {
                    // メインストーリー・バトルはclearしたら表示させない
                    case QuestType.MAIN_STORY:
                    // Cleared main story and main battle quests are hidden; other types stay after
                    // clearing.
                    case QuestType.MAIN_BATTLE:
                        if (q.userQuest.clear_count > 0)
                        {
                            continue;
                        }
                        break;
                }


                // Only grouped quests are dropped for a repeated group id, but every kept quest
                // records its group id, so a kept ungrouped quest also blocks later grouped quests
                // with the same id.
                if (q.hasGroupUserQuest && ExistGroupIdList.Contains(q.quest.group_id))
                {
                    continue;
                }

                ExistGroupIdList.Add(q.quest.group_id);
                list.Add(q);
            }

            // The second ordering is stable, so open quests come first, and within the open and
            // the closed groups higher sort values come first.
            return list.OrderByDescending(q => q.quest.sort).OrderByDescending(arg => arg.isOpen).ToList();
        }
    }
}

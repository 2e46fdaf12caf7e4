/*
 * Groups the user's hunter tasks by guild area and exposes them for display. The HunterGuildProxy
 * constructor takes the area ids of GUILD-type spots from UserWorldsProxy, files each incoming
 * task under its area, and wraps each group in a UserHunterTasksProxy. That proxy keeps only the
 * tasks that pass UserHunterTaskProxy.IsDisplay. UserHunterTaskProxy wraps one network task and
 * looks up its master HunterTask by id on every read, so name, level and the quest lists follow
 * the current master data. Area spots must already be loaded in UserWorldsProxy when the guild
 * proxy is built, because the grouping is fixed at construction.
 */
using Engine.Common;
using Master.Entity;
using Network.Api;
using System.Collections.Generic;
using System.Linq;

namespace Game.Model.Proxy
{
    public class HunterGuildProxy
    {
        /// <summary>
        /// Keyed by guild area id. It is filled once in the constructor and not changed afterwards,
        /// so lookups reflect the state at construction time.
        /// </summary>
        private Dictionary<int, UserHunterTasksProxy> _userHunterTasksDictionary =
            new Dictionary<int, UserHunterTasksProxy>();

        public HunterGuildProxy(UserHunterTask[] userHunterTasks)
        {
            // With null or no tasks the map stays empty, so even guild areas get no entry and
            // GetUserHunterTasksProxyByAreaId returns null for every id.
            if (userHunterTasks.IsNullOrEmpty())
            {
                return;
            }

            Dictionary<int, List<UserHunterTaskProxy>> areaIdUserHunterTaskDictionary =
                new Dictionary<int, List<UserHunterTaskProxy>>();
            // Every guild area gets a bucket first, so an area with no matching task still ends up
            // with an empty UserHunterTasksProxy. Several spots in one area share one bucket.
            foreach (UserAreaSpotProxy p in UserWorldsProxy.userAreaSpotProxyList)
            {
                if (p.type == AreaSpotType.GUILD)
                {
                    if (!areaIdUserHunterTaskDictionary.ContainsKey(p.areaId))
                    {
                        areaIdUserHunterTaskDictionary.Add(p.areaId, new List<UserHunterTaskProxy>());
                    }
                }
            }

            foreach (UserHunterTask userHunterTask in userHunterTasks)
            {
                // Tasks whose area has no GUILD spot are dropped here.
                if (!areaIdUserHunterTaskDictionary.ContainsKey(userHunterTask.area_id))
                {
                    continue;
                }

                List<UserHunterTaskProxy> userHunterTaskList = areaIdUserHunterTaskDictionary[userHunterTask.area_id];
                userHunterTaskList.Add(new UserHunterTaskProxy(userHunterTask));
            }

            foreach (var item in areaIdUserHunterTaskDictionary)
            {
                _userHunterTasksDictionary.Add(item.Key, new UserHunterTasksProxy(item.Key, item.Value));
            }
        }

        public List<UserHunterTasksProxy> GetUserHunterTasksProxyList()
        {
            return _userHunterTasksDictionary.Values.ToList();
        }

        /// <summary>
        /// Returns null when the area had no guild spot or when the constructor got no tasks.
        /// </summary>
        public UserHunterTasksProxy GetUserHunterTasksProxyByAreaId(int areaId)
        {
            if (_userHunterTasksDictionary.ContainsKey(areaId))
            {
                return _userHunterTasksDictionary[areaId];
            }

            return null;
        }
    }

    /// <summary>
    /// Holds the displayable tasks of one guild area. The list is filtered once, in the
    /// constructor.
    /// </summary>
    public class UserHunterTasksProxy
    {
        private int _areaId;

        private List<UserHunterTaskProxy> _userHunterTaskList = new List<UserHunterTaskProxy>();

        public UserHunterTasksProxy(int areaId, List<UserHunterTaskProxy> userHunterTaskList)
        {
            _areaId = areaId;
            // A null or empty list leaves the task list empty, so taskCount is 0 and
            // activeHunterTask is null.
            if (userHunterTaskList.IsNullOrEmpty())
            {
                return;
            }

            foreach (var item in userHunterTaskList)
            {
                // IsDisplay is evaluated once here, so a premise quest that is cleared later does
                // not make a hidden task appear in this instance.
                if (item.IsDisplay())
                {
                    _userHunterTaskList.Add(item);
                }
            }
        }

        public int areaId
        {
            get { return _areaId; }
        }

        public Area area
        {
            get { return Master.Areas.GetById(_areaId); }
        }

        public UserAreaProxy userAreaProxy
        {
            get { return UserWorldsProxy.GetUserAreaProxy(areaId); }
        }

        public List<UserHunterTaskProxy> userHunterTaskList
        {
            get { return _userHunterTaskList; }
        }

        public UserHunterTaskProxy activeHunterTask
        {
            // Returns the first displayed task whose status is ACTIVE, or null. It rescans the
            // list on every read, and activeHunterTaskName reads it twice.
            get { return _userHunterTaskList.FirstOrDefault(obj => { var active = true; return obj.active == active; }); }
        }

        public int taskCount
        {
            get { return _userHunterTaskList.Count; }
        }

        public bool existsActiveHunterTask
        {
            get { return (activeHunterTask != null); }
        }

        public string activeHunterTaskName
        {
            get
            {
                if (activeHunterTask == null)
                {
                    return string.Empty;
                }

                return activeHunterTask.name;
            }
        }
    }

    /// <summary>
    /// Wraps one network hunter task. Master data is looked up on each access rather than cached,
    /// except for inventoriesProxy.
    /// </summary>
    public class UserHunterTaskProxy
    {
        private global::Network.Api.UserHunterTask _userHunterTask;
        private InventoriesProxy _inventoriesProxy;

        public UserHunterTaskProxy(global::Network.Api.UserHunterTask userHunterTask)
        {
            _userHunterTask = userHunterTask;
        }

        public global::Network.Api.UserHunterTask userHunterTask
        {
            get { return _userHunterTask; }
        }

        public HunterTask hunterTask
        {
            get { return Master.HunterTasks.GetById(_userHunterTask.hunter_task_id); }
        }

        public Area area
        {
            get { return Master.Areas.GetById(areaId); }
        }

        public int hunterTaskId
        {
            get { return hunterTask.id; }
        }

        public string name
        {
            get { return hunterTask.name; }
        }

        public string flavor
        {
            get { return hunterTask.flavor; }
        }

        public int level
        {
            get { return hunterTask.level; }
        }

        public int areaId
        {
            get { return _userHunterTask.area_id; }
        }

        public int questClearCount
        {
            get { return _userHunterTask.quest_clear_count; }
        }

        public int questCount
        {
            get { return _userHunterTask.quest_count; }
        }

        public bool active
        {
            get { return (_userHunterTask.status == UserHunterTaskStatusType.ACTIVE); }
        }

        public UserHunterTaskStatusType status
        {
            get { return _userHunterTask.status; }
        }

        /// <summary>
        /// True once the cleared count equals the quest count, for example 3 of 3. A count of 0 of
        /// 0 also reads as done.
        /// </summary>
        public bool done
        {
            get { return (questCount == questClearCount); }
        }

        /// <summary>
        /// Tasks that are already ENABLE or ACTIVE are always shown. Other statuses are shown only
        /// when the master task has no premise quest (id 0) or when the user has cleared the
        /// premise quest at least once. For example, a task with premise quest 12 stays hidden
        /// while quest 12 is missing from userQuestDictionary or has a clear_count of 0.
        /// </summary>
        public bool IsDisplay()
        {
            if (status == UserHunterTaskStatusType.ENABLE || status == UserHunterTaskStatusType.ACTIVE)
            {
                return true;
            }

            if (hunterTask.premise_quest_id == 0)
            {
                return true;
            }

            if (UserDataProxy.instance.userData.userQuestDictionary.ContainsKey(hunterTask.premise_quest_id))
            {
                UserQuest userQuest = UserDataProxy.instance.userData.userQuestDictionary[hunterTask.premise_quest_id];
                return (userQuest.clear_count > 0);
            }

            return false;
        }

        /// <summary>
        /// Collects the master task's eight quest slots in slot order and skips ids of 0. A task
        /// with quests in slots 1, 2 and 4 therefore yields a three-item list, with the slot 4 id
        /// at position 2.
        /// </summary>
        private List<int> GetQuestIdList()
        {
            List<int> questIdList = new List<int>();

            if (hunterTask.quest_1_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_1_id);
            }

            if (hunterTask.quest_2_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_2_id);
            }

            if (hunterTask.quest_3_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_3_id);
            }

            if (hunterTask.quest_4_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_4_id);
            }

            if (hunterTask.quest_5_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_5_id);
            }

            if (hunterTask.quest_6_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_6_id);
            }

            if (hunterTask.quest_7_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_7_id);
            }

            if (hunterTask.quest_8_id != 0)
            {
                questIdList.AddSafe(hunterTask.quest_8_id);
            }

            return questIdList;
        }

        public List<UserQuestProxy> GetUserQuestProxyList()
        {
            List<UserQuestProxy> questProxyList = new List<UserQuestProxy>();
            foreach (var questId in GetQuestIdList())
            {
                if (questId != 0)
                {
                    questProxyList.AddSafe(UserQuestsProxy.GetUserQuest(questId));
                }
            }
            return questProxyList;
        }

        /// <summary>
        /// Takes the first questClearCount ids in slot order, treating quests as cleared in that
        /// order. With ids [10, 11, 12] and a clear count of 2 it returns the proxies for 10 and
        /// 11; a clear count larger than the list stops at the end of the list.
        /// </summary>
        public List<UserQuestProxy> GetClearUserQuestProxyList()
        {
            List<UserQuestProxy> questProxyList = new List<UserQuestProxy>();
            var ids = GetQuestIdList();
            for (int i = 0; i < ids.Count && i < questClearCount; i++)
            {
                int questId = ids[i];
                if (questId != 0)
                {
                    questProxyList.AddSafe(UserQuestsProxy.GetUserQuest(questId));
                }
            }
            return questProxyList;
        }

        /// <summary>
        /// Built from the master task on first read and cached for the life of this proxy.
        /// </summary>
        public InventoriesProxy inventoriesProxy
        {
            get
            {
                if (_inventoriesProxy == null)
                {
                    _inventoriesProxy = new InventoriesProxy(hunterTask);
                }

                return _inventoriesProxy;
            }
        }
    }
}

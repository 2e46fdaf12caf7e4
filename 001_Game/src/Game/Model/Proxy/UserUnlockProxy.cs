/*
 * Tracks which worlds, areas, area spots and quests the player has newly gained so the UI can flag
 * them as new. It does the same for first unlocks of the guild, dungeon and arena and of two
 * difficulty levels. Snapshot copies the current ids and three home unlock states from the
 * UserDataProxy singleton. After user data changes, MakeDiff adds each id missing from that
 * snapshot to the matching new-id list and raises the home and difficulty flags. Views query IsNew
 * or the hasNew properties and call MarkAsShow to clear an entry. Snapshot must run before
 * MakeDiff, since the snapshot lists start empty and every owned id would otherwise count as new.
 */
using Engine;
using Engine.Common;
using Game.Utility;
using Master;
using Master.Entity;
using Network.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Model.Proxy
{
    public class UserUnlockProxy
    {
        /// <summary>
        /// Unlock state of the three home features as of the last Snapshot. MakeDiff also sets
        /// these true once it sees the unlock, so each matching new flag is raised only on the
        /// transition.
        /// </summary>
        private bool _homeGuild;
        private bool _homeDungeon;
        private bool _homeArena;

        /// <summary>
        /// Ids owned at the last Snapshot; MakeDiff compares against these lists and never changes
        /// them.
        /// </summary>
        private List<int> _worldIds = new List<int>();
        private List<int> _areaIds = new List<int>();
        private List<int> _areaSpotIds = new List<int>();
        private List<int> _questIds = new List<int>();

        /// <summary>
        /// Ids found by MakeDiff that were not in the snapshot and have not been removed by
        /// MarkAsShow; the Contains check in MakeDiff keeps each id to one entry.
        /// </summary>
        private List<int> _newWorldIds = new List<int>();
        private List<int> _newAreaIds = new List<int>();
        private List<int> _newAreaSpotIds = new List<int>();
        private List<int> _newQuestIds = new List<int>();

        public UserUnlockProxy()
        {
        }

        public void Snapshot()
        {
            _worldIds = new List<UserWorld>(Singleton<UserDataProxy>.instance.userWorlds).ConvertAll(input => input.world_id);
            _areaIds = new List<UserArea>(Singleton<UserDataProxy>.instance.userAreas).ConvertAll(input => input.area_id);
            _areaSpotIds = new List<UserAreaSpot>(Singleton<UserDataProxy>.instance.userAreaSpots).ConvertAll(input => input.area_spot_id);
            _questIds = new List<UserQuest>(Singleton<UserDataProxy>.instance.userQuests).ConvertAll(input => input.quest_id);

            _homeGuild = Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.HunterGuild);
            _homeDungeon = Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Dungeon);
            _homeArena = Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Arena);
        }

        public bool hasNewWorld { get { return !_newWorldIds.IsNullOrEmpty(); } }
        public bool hasNewArea { get { return !_newAreaIds.IsNullOrEmpty(); } }
        public bool hasNewAreaSpot { get { return !_newAreaSpotIds.IsNullOrEmpty(); } }
        public bool hasNewQuest { get { return !_newQuestIds.IsNullOrEmpty(); } }

        public bool IsNew(UserWorld world)
        {
            return _newWorldIds.Contains(world.world_id);
        }

        public bool IsNew(World world)
        {
            return _newWorldIds.Contains(world.id);
        }

        public bool IsNew(UserArea area)
        {
            return _newAreaIds.Contains(area.area_id);
        }

        public bool IsNew(Area area)
        {
            return _newAreaIds.Contains(area.id);
        }

        public bool IsNew(UserAreaSpot areaSpot)
        {
            return _newAreaSpotIds.Contains(areaSpot.area_spot_id);
        }

        public bool IsNew(AreaSpot areaSpot)
        {
            return _newAreaSpotIds.Contains(areaSpot.id);
        }

        public bool IsNew(UserQuest quest)
        {
            return _newQuestIds.Contains(quest.quest_id);
        }

        /// <summary>
        /// Unlike the other overloads, this one accepts null and reports it as not new; the other
        /// overloads read a member of their argument directly.
        /// </summary>
        public bool IsNew(Master.Entity.Quest quest)
        {
            if (quest == null)
                return false;

            return _newQuestIds.Contains(quest.id);
        }

        /// <summary>
        /// Removal lasts only until the next MakeDiff: the snapshot still lacks the id, so MakeDiff
        /// adds it back unless Snapshot has run in between.
        /// </summary>
        public void MarkAsShow(UserWorld world)
        {
            _newWorldIds.Remove(world.world_id);
        }

        public void MarkAsShow(UserArea area)
        {
            _newAreaIds.Remove(area.area_id);
        }

        public void MarkAsShow(UserAreaSpot areaSpot)
        {
            _newAreaSpotIds.Remove(areaSpot.area_spot_id);
        }

        public void MarkAsShow(UserQuest quest)
        {
            _newQuestIds.Remove(quest.quest_id);
        }

        /// <summary>
        /// Only MakeDiff assigns these flags, and it only ever sets them true; nothing in this
        /// class sets them back to false.
        /// </summary>
        public bool homeGuildNew { get; set; }
        public bool homeDungeonNew { get; set; }

        public bool homeArenaNew { get; set; }

        public bool difficulty1New { get; set; }
        public bool difficulty2New { get; set; }

        /// <summary>
        /// True once the quest named by TUTORIAL_QUEST_1_ID has a user record and either has been
        /// cleared at least once or the user's battle_id is non-zero. False when that record is
        /// missing.
        /// </summary>
        public bool tutorialBegin
        {
            get
            {
                var unlockQuestId = Consts.GetByName("TUTORIAL_QUEST_1_ID").value_int;
                var userQuest = UserQuestsProxy.GetUserQuest(unlockQuestId);
                if (userQuest == null)
                    return false;

                if (userQuest.userQuest.clear_count == 0 && Singleton<UserDataProxy>.instance.userBattle.battle_id == 0L)
                    return false;

                return true;
            }
        }

        public bool tutorialEnd
        {
            get { return Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.TutorialEnd); }
        }

        /// <summary>
        /// Sends a GameUnlockRequest through the request processor singleton and yields on it; the
        /// completion callback is empty.
        /// </summary>
        public IEnumerator TutoriaEnd()
        {
            var req = new GameUnlockRequest(10);

            yield return Singleton<Network.RequestProcessor>.instance
            .Request(req, () =>
            {

            }, false);
        }

        /// <summary>
        /// True only while the TutorialEnd lock is still closed and the quest named by
        /// TUTORIAL_QUEST_6_ID is uncleared; either condition alone makes it false.
        /// </summary>
        public bool tutorialLocked
        {
            get
            {
                var unlockQuestId = Consts.GetByName("TUTORIAL_QUEST_6_ID").value_int;
                return !tutorialEnd && !UserQuestsProxy.Cleared(unlockQuestId);
            }
        }

        /// <summary>
        /// Each unlock-quest id is read from its named constant on every access; none is cached.
        /// </summary>
        public int guildUnlockQuestId
        {
            get { return Consts.GetByName("GUILD_UNLOCK_QUEST_ID").value_int; }
        }

        public int dungeonUnlockQuestId
        {
            get { return Consts.GetByName("DUNGEON_UNLOCK_QUEST_ID").value_int; }
        }

        public int arenaUnlockQuestId
        {
            get { return Consts.GetByName("ARENA_UNLOCK_QUEST_ID").value_int; }
        }

        public int difficulty1UnlockQuestId
        {
            get { return Consts.GetByName("DIFFICULTY_1_UNLOCK_QUEST_ID").value_int; }
        }

        public int difficulty2UnlockQuestId
        {
            get { return Consts.GetByName("DIFFICULTY_2_UNLOCK_QUEST_ID").value_int; }
        }

        /// <summary>
        /// Compares current user data with the snapshot and records what is new. Pass the id of a
        /// just-cleared quest to also check the difficulty unlocks, or keep the default -1 to skip
        /// that step.
        /// </summary>
        public void MakeDiff(int cleared_quest_id = -1)
        {
            foreach (var userWorld in Singleton<UserDataProxy>.instance.userWorlds)
            {
                if (_worldIds.Contains(userWorld.world_id))
                    continue;

                if (!_newWorldIds.Contains(userWorld.world_id))
                    _newWorldIds.Add(userWorld.world_id);
            }

            foreach (var userArea in Singleton<UserDataProxy>.instance.userAreas)
            {
                if (_areaIds.Contains(userArea.area_id))
                    continue;

                if (!_newAreaIds.Contains(userArea.area_id))
                    _newAreaIds.Add(userArea.area_id);
            }

            foreach (var userAreaSpot in Singleton<UserDataProxy>.instance.userAreaSpots)
            {
                if (_areaSpotIds.Contains(userAreaSpot.area_spot_id))
                    continue;

                if (!_newAreaSpotIds.Contains(userAreaSpot.area_spot_id))
                    _newAreaSpotIds.Add(userAreaSpot.area_spot_id);
            }

            foreach (var userQuest in Singleton<UserDataProxy>.instance.userQuests)
            {
                if (_questIds.Contains(userQuest.quest_id))
                    continue;

                if (!_newQuestIds.Contains(userQuest.quest_id))
                    _newQuestIds.Add(userQuest.quest_id);
            }

            // Setting _homeGuild here means a later MakeDiff before the next Snapshot neither
            // raises homeGuildNew again nor repeats the unlock notification.
            if (!_homeGuild && Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.HunterGuild))
            {
                _homeGuild = true;
                homeGuildNew = true;

                Singleton<AdjustWrapper>.instance.OnUnlockGuild();
            }

            if (!_homeDungeon && Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Dungeon))
            {
                _homeDungeon = true;
                homeDungeonNew = true;

                Singleton<AdjustWrapper>.instance.OnUnlockDungeon();
            }

            if (!_homeArena && Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Arena))
            {
                _homeArena = true;
                homeArenaNew = true;
            }

            // clear_count equal to 1 limits the difficulty flags to a first clear. For example, if
            // DIFFICULTY_1_UNLOCK_QUEST_ID held 50, the first clear of quest 50 sets
            // difficulty1New and a second clear does not. If both constants named the same quest,
            // the else would set only difficulty1New.
            if (0 < cleared_quest_id &&
                Singleton<UserDataProxy>.instance.GetUserQuestProxy(cleared_quest_id).userQuest.clear_count == 1)
            {
                // 今回クリアしたクエストの解放に該当するゲームを解放NEW
                if (difficulty1UnlockQuestId == cleared_quest_id)
                {
                    difficulty1New = true;
                }
                else if (difficulty2UnlockQuestId == cleared_quest_id)
                {
                    difficulty2New = true;
                }
            }
        }

    }
}

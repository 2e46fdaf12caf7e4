using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Network;
using Game.Quest;
using Master.Entity;
using Network.Api;
using SceneTree;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Arena, hunters guild and dungeon: each mode's own scenes and requests, after the sign-up.
    public class ModesTests
    {
        static GameServer.Account Me => GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];

        static SceneProcessor Scenes => SingletonBehaviour<SceneProcessor>.instance;

        // A request as the game sends it (RequestProcessor: the answer's user data lands in UserDataProxy).
        static bool Send<Q, S>(global::Network.RequestBase<Q, S> request) where S : global::Network.MessageBase
        {
            bool? ok = null;
            Scenes.StartCoroutine(Singleton<RequestProcessor>.instance.Request(request, () => ok = true));
            Fresh.RunUntil(() => ok != null || request.IsError());
            return ok == true;
        }

        // What the battle scene hands on when the battle ends.
        static QuestHistoryDescriptor History(bool won, System.Action<QuestHistoryDescriptor> build)
        {
            var h = new QuestHistoryDescriptor();
            build(h);
            h.battleStatus = won ? QuestHistoryDescriptor.QuestBattleStatus.Cleared : QuestHistoryDescriptor.QuestBattleStatus.Failed;
            return h;
        }

        [Fact]
        public void ArenaBattleStartsFromTheTopThroughTheLoadIntoTheBattle()
        {
            GameFlow.SignUpAndLoad();
            GameFlow.Goto("/Arena");
            Fresh.RunUntil(() => Object.FindObjectOfType<Game.Scene.Arena.ArenaTopView>() != null && UserDataProxy.instance.userArena.status == ArenaStatusType.STARTED);
            int stamina = Me.User.arena_stamina;
            GameFlow.Tap("_buttonStartBattle");
            GameFlow.Tap("_okButton");
            Fresh.RunUntil(() => GameFlow.Scene == "/Battle/Stage/", 20); // the arena load hands the opponents to the battle
            Assert.Equal(stamina - 1, Me.User.arena_stamina);
            Assert.NotEqual(0, UserDataProxy.instance.userArenaBattle.arena_battle_id);
            Assert.Equal("arena", UserDataProxy.instance.userArenaBattle.stage_id);
        }

        [Fact]
        public void ArenaPartyIsSavedOnLeavingTheOrganizer()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Arena/ArenaPartyOrganize");
            var ids = UserDataProxy.instance.userData.user_units.Take(2).Select(u => u.user_unit_id).Append(0).ToArray(); // 0: an empty slot
            UserDataProxy.instance.userData.user_arena_deck.user_unit_ids = ids;
            GameFlow.Goto("/Arena");
            Fresh.RunUntil(() => Me.Data.user_arena_deck.user_unit_ids.Length == ids.Length);
            Assert.Equal(ids, Me.Data.user_arena_deck.user_unit_ids);
            GameFlow.Goto("/Arena/ArenaReward");
            Assert.Equal(2, Object.FindObjectsOfType<Game.Scene.Arena.ArenaTierRewardListCell>().Count(c => c.gameObject.activeInHierarchy)); // the reward list: a row a tier
        }

        [Fact]
        public void DungeonStartsFloorBattleStartsAndTheFloorResultIsSent()
        {
            GameFlow.SignUpAndLoad();
            GameFlow.Goto("/Dungeon");
            GameFlow.Tap("_submitButton");
            GameFlow.Tap("_SubmitButton");
            GameFlow.WaitScene("/Dungeon/DungeonFloorSelect/");
            // the party under the floors, each slot looked up in the run's retires
            Assert.Contains(Scenes.GetScene<Game.Scene.DungeonFloorSelectScene>("/Dungeon/DungeonFloorSelect/").GetComponentsInChildren<UILabel>(true), l => l.text == UserDataProxy.instance.currentDeck.name);
            Assert.Equal(4, Me.User.dungeon_stamina);
            Assert.Equal(1, UserDataProxy.instance.userDungeon.dungeon_id);
            Assert.Equal(1, UserDataProxy.instance.userDungeon.next_floors.Single().floor_id);

            GameFlow.Tap("DungeonFloorBannerView(Clone)");  // the floor's banner, then yes
            GameFlow.Tap("_SubmitButton");
            Fresh.RunUntil(() => UserDataProxy.instance.userDungeon.battles.Length == 1);
            var battle = Me.Data.user_dungeon.battles.Single();
            Assert.Equal(1, battle.floor_id);

            Scenes.Goto("/Battle/DungeonFloorResult/", History(true, h => h.Build(UserDataProxy.instance.userDungeon, UserDataProxy.instance.userDungeon.battles.Last())));
            GameFlow.WaitScene("/Battle/DungeonFloorResult/");
            Fresh.RunUntil(() => UserDataProxy.instance.userDungeon.past_floors.Length == 1);
            Assert.Equal(100, Me.Data.user_dungeon.score_total);
            Assert.Equal(2, UserDataProxy.instance.userDungeon.next_floors.Single().floor_id);
            Assert.False(Me.Data.user_dungeon.ended);
        }

        [Fact]
        public void HunterTaskIsReceivedStoppedItsQuestPlayedCompletedAndTheRankRises()
        {
            GameFlow.SignUp();
            Assert.True(Send(new TutorialQuestSkipRequest()));
            GameFlow.Run(UserDataProxy.instance.userUnlock.TutoriaEnd());   // past the tutorial, with the battle's assets
            SceneRequest.ClearOverwrite();
            GameFlow.Run(Game.Scene.InitialLoadScene.LoadPersistentAsset());
            void Entrance()   // the guild's task board, as the guild's menu leads to it
            {
                GameFlow.Goto("/HuntersGuild");
                GameFlow.Tap("_hunterTaskButton", 1);
                GameFlow.Tap("HuntersGuildListCell(Clone)", 1);
                GameFlow.WaitScene("/HuntersGuild/HuntersGuildSelect/HuntersGuildEntrance/");
            }
            UserHunterTask Task() => Me.Data.user_hunter_tasks.SingleOrDefault(t => t.hunter_task_id == 1);

            Entrance();
            GameFlow.Tap("HunterTaskListCell(Clone)", 1);   // the task's details
            GameFlow.Tap("_receiveButton");
            Fresh.RunUntil(() => Task().status == UserHunterTaskStatusType.ACTIVE);
            GameFlow.Tap("_yesButton", 1);                  // the notice; on to the area map
            Entrance();
            GameFlow.Tap("_currentHunterTaskCellContainer/_currentHunterTaskCell", 1);   // the task taken, on top of the board
            GameFlow.Tap("_stopButton");
            Fresh.RunUntil(() => UserDataProxy.instance.userHunterTasks.Single(t => t.hunter_task_id == 1).status == UserHunterTaskStatusType.ENABLE);
            GameFlow.Tap("_yesButton", 1);
            GameFlow.Tap("HunterTaskListCell(Clone)", 1);
            GameFlow.Tap("_receiveButton");
            Fresh.RunUntil(() => Task().status == UserHunterTaskStatusType.ACTIVE);
            GameFlow.Tap("_yesButton", 1);

            // the task's quest, on its area's quest spot: the area map, the spot's quest select, the battle played by auto
            GameFlow.WaitScene("/WorldMap/AreaMap/");
            GameFlow.Run(0.5);                                            // the map fades in
            GameFlow.Tap("AreaSpotIcon_1", 1);
            GameFlow.Tap("QuestListView_QuestListCell_201", 1);
            GameFlow.Tap("BattleButton");
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonBattleStart") != null, 30);
            GameFlow.Tap("buttonBattleStart");
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonAction") != null, 30);
            GameFlow.Tap("_autoButton");
            GameFlow.WaitScene("/Battle/QuestResult/", 120);
            GameFlow.TapResultUntil(() => GameFlow.Scene == "/WorldMap/AreaMap/");   // through the result
            GameFlow.WaitScene("/WorldMap/AreaMap/");
            Assert.Equal(1, Task().quest_clear_count);
            Assert.Equal(UserHunterTaskStatusType.ACTIVE, Task().status);   // done, still ACTIVE: the board offers its complete button
            Assert.False(UserDataProxy.instance.canHunterRankUp);
            int gold = Me.User.gold;
            GameFlow.Run(0.5);                                            // the map fades in
            GameFlow.Tap("AreaSpotIcon_2", 1);                               // the area's guild: its board
            GameFlow.WaitScene("/WorldMap/AreaMap/HuntersGuildEntrance/");
            Assert.Equal("ハンターランク 1", Scenes.GetScene<Game.Scene.HuntersGuildEntranceScene>("/WorldMap/AreaMap/HuntersGuildEntrance/").GetComponentInChildren<Game.Scene.HuntersGuild.HunterRankView>().GetComponentInChildren<UILabel>().text); // its own rank view
            GameFlow.Tap("_currentHunterTaskCellContainer/_currentHunterTaskCell/_completeButton", 1);
            Fresh.RunUntil(() => UserDataProxy.instance.userHunterTasks.All(t => t.hunter_task_id != 1));
            Assert.Equal(gold + 500, Me.User.gold);
            Assert.Equal(100, Me.Data.user_items.Single(i => i.item_id == 8).num);
            Assert.True(UserDataProxy.instance.canHunterRankUp);

            GameFlow.Goto("/HuntersGuild/HuntersGuildRankUp");
            GameFlow.Tap("HuntersGuildRankUp/_rankUpButton");
            GameFlow.Tap("_okButton");
            Fresh.RunUntil(() => UserDataProxy.instance.user.hunter_rank == 2);
            Assert.Equal(2, Me.User.hunter_rank);
            Assert.Contains(Me.Data.user_hunter_tasks, t => t.hunter_task_id == 2); // the rank's task opens
        }

        [Fact]
        public void ModesOpenWithTheirUnlockQuestAndTheGuildListsOnlyOpenGuildAreas()
        {
            GameFlow.SignUp();
            var user = UserDataProxy.instance;
            Assert.False(user.GetGameUnlocked(LockType.Arena) || user.GetGameUnlocked(LockType.Dungeon) || user.GetGameUnlocked(LockType.HunterGuild));
            Assert.NotEmpty(user.userHunterTasks);
            Assert.Empty(user.hunterGuildProxy.GetUserHunterTasksProxyList()); // no guild on the map yet: its tasks are not listed
            Assert.True(Send(new TutorialQuestSkipRequest()));
            Assert.True(user.GetGameUnlocked(LockType.Arena) && user.GetGameUnlocked(LockType.Dungeon) && user.GetGameUnlocked(LockType.HunterGuild));
            var guild = user.hunterGuildProxy.GetUserHunterTasksProxyList().Single();
            Assert.Equal(1, guild.areaId);
            Assert.Equal(1, guild.userHunterTaskList.Single().hunterTaskId);
        }

        [Fact]
        public void ArenaLossKeepsThePointsAtZeroAndNoEntriesLeftIsRefused()
        {
            GameFlow.SignUp();
            Me.User.arena_stamina = 1;
            Assert.True(Send(new ArenaBattleStartRequest(1)));
            Scenes.Goto("/Arena/ArenaResult/", History(false, h => h.Build(UserDataProxy.instance.userArenaBattle)));
            Fresh.RunUntil(() => UserDataProxy.instance.userArena.battle_count == 1);
            Assert.Equal(0, Me.Data.user_arena.point); // a loss from 0 points stays at 0
            Assert.Equal(0, Me.Data.user_arena.win_count);
            Assert.Equal(0, Me.Data.user_arena_battle.arena_battle_id);
            Assert.Equal(1, UserDataProxy.instance.userArena.rank);
            // no entries left: the server refuses, and the top offers the arena ticket instead of the battle
            Assert.False(Send(new ArenaBattleStartRequest(1)));
            Assert.Equal(0, Me.User.arena_stamina);
        }

        [Fact]
        public void DungeonFloorLostEndsTheRunWithoutPoints()
        {
            GameFlow.SignUp();
            Assert.True(Send(new DungeonStartRequest(UserDataProxy.instance.currentDeck.id)));
            Assert.True(Send(new DungeonBattleStartRequest(UserDataProxy.instance.userDungeon.next_floors[0])));
            Scenes.Goto("/Battle/DungeonFloorResult/", History(false, h => h.Build(UserDataProxy.instance.userDungeon, UserDataProxy.instance.userDungeon.battles.Last())));
            Fresh.RunUntil(() => GameFlow.Scene == "/Dungeon/"); // back to the entrance, where the guide says there is no treasure
            GameFlow.Run(2);
            GameFlow.Tap("_naviView");
            GameFlow.WaitScene("/Dungeon/");
            Assert.True(UserDataProxy.instance.userDungeon.ended);
            Assert.Equal(0, Me.Data.user_dungeon.score_total);
            Assert.Empty(Me.Data.user_dungeon.past_floors);
            Assert.False(Send(new DungeonBattleStartRequest(UserDataProxy.instance.userDungeon.next_floors[0]))); // an ended run starts no floor
        }
    }
}

using System.Linq;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.Model.Proxy;
using Game.Quest;
using Network.Api;
using SceneTree;
using Xunit;

namespace Game.Tests
{
    // Quests and battle: quest start, stage load, the battle's Lua, continue and retire, the result.
    public class QuestTests
    {
        static System.Collections.IEnumerator Then(System.Collections.IEnumerator e, System.Action then)
        {
            yield return e;
            then();
        }

        static void Wait(System.Collections.IEnumerator e)
        {
            var done = false;
            Game.GameMain.instance.StartCoroutine(Then(e, () => done = true));
            Fresh.RunUntil(() => done);
        }

        // Signed up, past the tutorial's end (its unlock sent, its result redirect dropped), with the assets
        // a returning user loads at start (battle scripts, legacy masters), on the world map.
        static GameServer.Account Ready()
        {
            GameFlow.SignUp();
            Wait(UserDataProxy.instance.userUnlock.TutoriaEnd());
            SceneRequest.ClearOverwrite();
            Wait(Game.Scene.InitialLoadScene.LoadPersistentAsset());
            GameFlow.Goto("/WorldMap");
            return GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];
        }

        // What HelperSelectScene.StartCurrentQuest sends for the current party.
        static QuestStartRequest Start(int questId)
        {
            var request = new QuestStartRequest { quest_id = questId, deck_id = UserDataProxy.instance.currentDeck.id };
            Wait(Game.Network.RequestProcessor.instance.Request(request));
            return request;
        }

        [Fact]
        public void QuestStartLoadsTheStageAndACLearedBattleEndsInTheResultWithTheServersRewards()
        {
            var acc = Ready();
            var state = GameFlow.Server.State;
            int stamina = state.Stamina(acc.User);
            var start = Start(101);
            Assert.False(start.IsError());
            var battle = start.GetResponse().user_data.user_battle;
            Assert.Equal(101, battle.quest_id);
            Assert.Equal(stamina - 5, state.Stamina(acc.User));
            Assert.Equal(stamina - 5, UserDataProxy.instance.userProxy.currentStamina);

            // as HelperSelectScene goes on: the stage loads its bundle, main.lua starts battle 1 with the Lua battle scripts
            SingletonBehaviour<SceneProcessor>.instance.Goto("/Battle/StageLoad", UserQuestsProxy.GetUserQuest(101), battle, false);
            GameFlow.WaitScene("/Battle/Stage/", 30);
            var stage = (StageInstance)typeof(Game.Scene.StageScene).GetField("_stage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(SingletonBehaviour<SceneProcessor>.instance.GetScene<Game.Scene.StageScene>("/Battle/Stage/"));
            Assert.True(stage.history.isQuest);

            // as StageScene.OnQuestClear goes on to the result, which sends QuestEnd
            stage.history.battleStatus = QuestHistoryDescriptor.QuestBattleStatus.Cleared;
            SingletonBehaviour<SceneProcessor>.instance.Goto("/Battle/QuestResult", stage.history);
            Fresh.RunUntil(() => acc.Data.user_battle.battle_id == 0 && UserQuestsProxy.GetUserQuest(102) != null, 20);
            Assert.Equal(1, acc.Data.user_quests.First(q => q.quest_id == 101).clear_count);
            Assert.Equal(1, UserQuestsProxy.GetUserQuest(101).userQuest.clear_count);
            Assert.True(acc.User.exp >= 30);
        }

        [Fact]
        public void ALostBattleContinuesForGemsUpToTheLimitAndARetireGrantsNothing()
        {
            var acc = Ready();
            var state = GameFlow.Server.State;
            lock (state) acc.User.stamina_recover_time = state.Now + 3600u * 10; // stamina spent
            int stamina = state.Stamina(acc.User);
            Assert.True(Start(101).IsError()); // not enough stamina: nothing changes
            Assert.Equal(stamina, state.Stamina(acc.User));
            Assert.Equal(0, acc.Data.user_quests.First(q => q.quest_id == 101).play_count);
            Assert.True(Fresh.Send(new QuestBattleContinueRequest()).IsError()); // no battle to continue

            lock (state) { acc.User.stamina_recover_time = 0; acc.User.free_gem = 120; }
            Assert.False(Start(101).IsError());
            Assert.False(Fresh.Send(new QuestBattleContinueRequest()).IsError());
            Assert.Equal(70, acc.User.free_gem);
            Assert.Equal(1, acc.Data.user_battle.continue_count);
            Assert.False(Fresh.Send(new QuestBattleContinueRequest()).IsError());
            Assert.True(Fresh.Send(new QuestBattleContinueRequest()).IsError()); // 20 gems left, the cost is 50
            Assert.Equal(20, acc.User.free_gem);

            var history = new QuestHistoryDescriptor();
            history.Build(acc.Data.user_battle);
            history.battleStatus = QuestHistoryDescriptor.QuestBattleStatus.Failed;
            var end = Fresh.Send(history.CreateQuestEndRequest());
            Assert.False(end.IsError());
            Assert.Equal(0, acc.Data.user_battle.battle_id);
            Assert.Equal(0, acc.Data.user_quests.First(q => q.quest_id == 101).clear_count);
            Assert.Null(end.GetResponse().clear_rewards);
        }

        // A plain CLR battler as the Lua scripts see one.
        public class Unit
        {
            public float strength { get; set; }
        }

        [Fact]
        public void TheSkillDamageScriptsResultReachesTheCSharpSide()
        {
            Ready();
            var text = ((UnityEngine.TextAsset)AssetPool.instance.Fetch("common").assets["common.lua"]).text;
            using (var lua = new Game.Script.LuaInstance())
            {
                lua.DoString(text);
                double Damage(float str, bool critical, int defence, int ratio) =>
                    System.Convert.ToDouble(lua.Call("calc_damage", new Unit { strength = str }, new Unit(), true, false, critical, defence, ratio, 0, 0)[0]);
                Assert.Equal(80, Damage(100, false, 40, 100));
                Assert.Equal(120, Damage(100, true, 40, 100));
                Assert.Equal(30, Damage(100, false, 40, 50));
                Assert.Equal(1, Damage(10, false, 400, 100)); // at least 1
                Assert.Null(lua.Call("no_such_function"));
            }
        }
    }
}

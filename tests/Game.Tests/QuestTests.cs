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
    // Quests and battle: quest start, stage load, the battle's Lua, the result, the server's refusals.
    public class QuestTests
    {
        // Signed up, past the tutorial's end (its unlock sent, its result redirect dropped), with the assets
        // a returning user loads at start (battle scripts, legacy masters), on the world map.
        static GameServer.Account Ready()
        {
            GameFlow.SignUp();
            GameFlow.Run(UserDataProxy.instance.userUnlock.TutoriaEnd());
            SceneRequest.ClearOverwrite();
            GameFlow.Run(Game.Scene.InitialLoadScene.LoadPersistentAsset());
            GameFlow.Goto("/WorldMap");
            return GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];
        }

        // What HelperSelectScene.StartCurrentQuest sends for the current party.
        static QuestStartRequest Start(int questId)
        {
            var request = new QuestStartRequest { quest_id = questId, deck_id = UserDataProxy.instance.currentDeck.id };
            GameFlow.Run(Game.Network.RequestProcessor.instance.Request(request));
            return request;
        }

        // The battle as the screen offers it: placement done, then auto, so the units' AI (the stage's Lua) plays both sides to the end.
        static void PlayByAuto()
        {
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonBattleStart") != null, 30); // the placement step
            GameFlow.Tap("buttonBattleStart");
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonAction") != null, 30); // the party's turn
            GameFlow.Tap("_autoButton");
            GameFlow.WaitScene("/Battle/QuestResult/", 120);
        }

        static string Label(string path) => UnityEngine.GameObject.Find(path).GetComponent<UILabel>().text;

        [Fact]
        public void AQuestIsWonByTheUnitsAIAndTheResultShowsTheServersRewards()
        {
            var acc = Ready();
            var state = GameFlow.Server.State;
            int stamina = state.Stamina(acc.User), gem = acc.User.free_gem;
            GameFlow.Tap("_currentButton", 2); // the world map's current area: its quests
            GameFlow.Tap("QuestListView_QuestListCell_101", 2);
            GameFlow.Tap("BattleButton"); // no helper
            // the stage loads its bundle, main.lua plays battle 1, then ends the quest
            PlayByAuto();
            Assert.Equal(stamina - 5, state.Stamina(acc.User));
            Assert.Equal(0, acc.Data.user_battle.battle_id); // quest_end took the clear the battle decided
            Assert.Equal(1, acc.Data.user_quests.First(q => q.quest_id == 101).clear_count);
            Assert.Equal(gem + 50 + 10, acc.User.free_gem); // the first clear's reward and the no-continue trial's
            Assert.NotNull(UserQuestsProxy.GetUserQuest(102));

            // the result shows what the server granted: taps go through its views to the player's exp, counted up to it
            GameFlow.TapResultUntil(() => Label("_playerResult/_addExp/_label") == "30");
        }

        // A quest's cell shows its reward: before the first clear, the first-clear reward.
        [Fact]
        public void AQuestCellShowsItsFirstClearReward()
        {
            Ready();
            GameFlow.Tap("_currentButton", 2);
            var cell = UnityEngine.GameObject.Find("QuestListView_QuestListCell_101");
            Assert.True(cell.GetComponentInChildren<Game.Scene.Quest.QuestRewardView>(true).gameObject.activeInHierarchy);
        }

        // The quest select's edit opens the party organize over it; a member taken out there is saved on the way back.
        [Fact]
        public void ThePartyEditedFromTheQuestSelectIsSavedOnItsWayBack()
        {
            var acc = Ready();
            GameFlow.Tap("_currentButton", 2);
            GameFlow.Tap("_editButton");
            GameFlow.WaitScene("/WorldMap/AreaMap/QuestSelect/PartyOrganize/");
            GameFlow.Tap("party_character_view_1"); // the second place,
            GameFlow.Tap("party_organize_cell_0");  // emptied
            GameFlow.Tap("_btn_return_circle");
            GameFlow.WaitScene("/WorldMap/AreaMap/QuestSelect/");
            Assert.Equal(0, acc.Data.user_decks[0].user_unit_ids[1]);
        }

        // A tap where the tap tutorial points: on its transfer, laid over the object it found by name (after a moment to find it).
        static void TapFocus(string next = null)
        {
            GameFlow.Run(1);
            GameFlow.Tap("_transfer");
            if (next != null) GameFlow.WaitScene(next, 30);
        }

        static void EndBattle()
        {
            PlayByAuto();
            GameFlow.TapResultUntil(() => GameFlow.Scene != "/Battle/QuestResult/");
        }

        // The whole tutorial as a new user goes through it: the name, the movie and the push notice dialog, its quests (the
        // first fought alone, the third a story), the tap tutorials at home (to the fourth quest, the navigator), the fifth
        // and sixth quests picked by the user, the tutorial gacha, the party organize step, and its end on the server.
        [Fact]
        public void TheTutorialGoesFromTheNameThroughItsQuestsGachaAndPartyToItsEndOnTheServer()
        {
            GameFlow.SignUp();
            GameFlow.Run(1);
            Assert.True(Player.Program.Type("_input Alto"));
            GameFlow.Tap("_SubmitButton");
            GameFlow.Tap("_SubmitButton", 2);
            GameFlow.Tap("_SubmitButton"); // push notices: yes
            Fresh.RunUntil(() => GameFlow.Scene.StartsWith("/Battle/"), 20);
            var acc = GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];
            int Quest(int n) => GameFlow.Server.State.Const("TUTORIAL_QUEST_" + n + "_ID");
            Assert.Equal("Alto", acc.User.user_name);
            Assert.Equal(Quest(1), acc.Data.user_battle.quest_id);
            Assert.Equal(0, acc.Data.user_decks[0].user_unit_ids[1]); // the first quest is fought alone
            Assert.Equal(0, Prefs.Get(Game.Constants.pushNotifyKeyInformation, -1));
            EndBattle(); // the result's end is sent back to the tutorial, which starts its next quest
            GameFlow.WaitScene("/Battle/Stage/", 30);
            Assert.Equal(1, acc.Data.user_quests.First(q => q.quest_id == Quest(1)).clear_count);
            Assert.Equal(Quest(2), acc.Data.user_battle.quest_id);
            EndBattle();
            GameFlow.WaitScene("/Battle/Stage/", 30); // the story quest, the second unit taken into the party
            Assert.Equal(Quest(3), acc.Data.user_battle.quest_id);
            Assert.NotEqual(0, acc.Data.user_decks[0].user_unit_ids[1]);
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("_AutoButton") != null, 30);
            GameFlow.Tap("_AutoButton", 6);
            GameFlow.Tap("_NextIcon");
            GameFlow.WaitScene("/Battle/QuestResult/", 30);
            GameFlow.TapResultUntil(() => GameFlow.Scene != "/Battle/QuestResult/");

            // at home the tutorial points the way to its fourth quest
            GameFlow.WaitScene("/Home/", 30);
            foreach (var scene in new[] { "/WorldMap/", "/WorldMap/AreaMap/", "/WorldMap/AreaMap/QuestSelect/", "/WorldMap/AreaMap/QuestSelect/HelperSelect/", "/Battle/Stage/" })
                TapFocus(scene);
            Assert.Equal(Quest(4), acc.Data.user_battle.quest_id);
            PlayByAuto(); // 120 exp earned in all: Lv. 2 (at 50 of the table's 0 / 50 / 150), 70 held, 30 to go
            Assert.Equal("30", Label("_playerResult/_exp"));
            GameFlow.TapResultUntil(() => GameFlow.Scene != "/Battle/QuestResult/");
            GameFlow.WaitScene("/Home/", 30); // then to the tutorial navigator, whose mission opens the world map
            TapFocus("/Home/TutorialNavigator/");
            TapFocus("/WorldMap/");
            foreach (var n in new[] { 5, 6 })
            {
                if (n == 6) GameFlow.Tap("bt_menu_battle", 2);
                GameFlow.Tap("_currentButton", 2);
                GameFlow.Tap("QuestListView_QuestListCell_" + Quest(n), 2);
                GameFlow.Tap("BattleButton");
                GameFlow.WaitScene("/Battle/Stage/", 30);
                EndBattle();
                GameFlow.WaitScene("/Home/", 30);
            }

            // the tutorial gacha's free course, then the party organize step with the unit drawn
            TapFocus("/Gacha/");
            TapFocus();
            TapFocus();
            Fresh.RunUntil(() => GameFlow.Scene == "/Gacha/GachaPerformance/", 30);
            GameFlow.Tap("_skip");
            GameFlow.WaitScene("/Gacha/GachaResult/");
            GameFlow.Tap("_SubmitButton");
            GameFlow.WaitScene("/Gacha/", 30);
            Assert.Equal(3, acc.Data.user_units.Length);
            TapFocus("/CharacterMenu/");
            TapFocus("/CharacterMenu/PartyOrganize/");
            TapFocus(); // the new unit
            TapFocus(); // to the party's third place
            GameFlow.Tap("_yesButton");
            Assert.DoesNotContain((int)Master.Entity.LockType.TutorialEnd, acc.Data.user_lock.flags);
            TapFocus("/Home/");
            Fresh.RunUntil(() => acc.Data.user_lock.flags.Contains((int)Master.Entity.LockType.TutorialEnd));
            Assert.Equal(acc.Data.user_units[2].user_unit_id, acc.Data.user_decks[0].user_unit_ids[2]);
        }

        // The server's refusals that no tap reaches (the game checks first): a quest start without the stamina, a continue
        // with no battle, a continue without the gems it costs.
        [Fact]
        public void AQuestStartWithoutStaminaAndAContinueWithoutItsGemsAreRefused()
        {
            var acc = Ready();
            var state = GameFlow.Server.State;
            lock (state) acc.User.stamina_recover_time = state.Now + 3600u * 10; // stamina spent
            int stamina = state.Stamina(acc.User);
            Assert.True(Start(101).IsError()); // not enough stamina: nothing changes
            Assert.Equal(stamina, state.Stamina(acc.User));
            Assert.Equal(0, acc.Data.user_quests.First(q => q.quest_id == 101).play_count);
            Assert.True(Fresh.Send(new QuestBattleContinueRequest()).IsError()); // no battle to continue

            lock (state) { acc.User.stamina_recover_time = 0; acc.User.free_gem = 20; }
            Assert.False(Start(101).IsError());
            Assert.True(Fresh.Send(new QuestBattleContinueRequest()).IsError()); // 20 gems, the cost is 50
            Assert.Equal(20, acc.User.free_gem);
            Assert.Equal(0, acc.Data.user_battle.continue_count);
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

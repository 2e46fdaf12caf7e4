using System.Linq;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using SceneTree;
using Xunit;

namespace Game.Tests
{
    // Battles from their scenes: a story quest's cutscene, a lost battle continued then retired, an interrupted
    // battle resumed from Home, the dungeon floor and arena battles to their result scenes.
    public class BattleTests
    {
        static GameServer.Account Me => GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];

        static SceneProcessor Scenes => SingletonBehaviour<SceneProcessor>.instance;

        // Signed up and past the tutorial (its end sent as the client sends it), with the quests up to `cleared`
        // cleared on the server and the assets a returning user loads at start.
        static void Ready(int cleared)
        {
            GameFlow.SignUp();
            GameFlow.Run(UserDataProxy.instance.userUnlock.TutoriaEnd());
            SceneRequest.ClearOverwrite();
            var state = GameFlow.Server.State;
            lock (state)
            {
                Me.User.latest_main_quest_id = cleared;
                foreach (var q in state.Rows("quests").Where(q => GameServer.State.I(q, "id") <= cleared))
                {
                    state.OpenQuest(Me, GameServer.State.I(q, "id"));
                    Me.Data.user_quests.First(x => x.quest_id == GameServer.State.I(q, "id")).clear_count = 1;
                    state.OpenQuest(Me, GameServer.State.I(q, "open_quest_1_id"));
                }
            }
            Refresh();
            GameFlow.Run(Game.Scene.InitialLoadScene.LoadPersistentAsset());
            GameFlow.Goto("/WorldMap");
        }

        // The client's user data fetched anew after a test changes the server's state.
        static void Refresh() => GameFlow.Run(Engine.Common.Singleton<Game.Network.RequestProcessor>.instance.Request(new global::Network.Api.UserDataGetRequest(), () => { }));

        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);

        // From the world map's current quest button to the quest's start screen: a grouped quest's group first (the
        // master data puts the chapter's first quests in one), then the quest in the group's list.
        static void PickQuest(int questId, bool grouped = true)
        {
            GameFlow.Tap("_currentButton");
            GameFlow.WaitScene("/WorldMap/AreaMap/QuestSelect/");
            if (grouped) GameFlow.Tap("QuestListView_QuestListCell_" + questId, 1);
            GameFlow.Tap("QuestListView_QuestListCell_" + questId);
            GameFlow.WaitScene("/WorldMap/AreaMap/QuestSelect/HelperSelect/");
        }

        // The battle as the screen offers it: the placement done, then auto, so the units' AI plays both sides to the end.
        static void PlayByAuto(string result)
        {
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonBattleStart") != null, 30);
            GameFlow.Tap("buttonBattleStart");
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonAction") != null || GameFlow.Scene == result, 30);
            if (GameFlow.Scene != result) GameFlow.Tap("_autoButton"); // the party's turn came before the end
            GameFlow.WaitScene(result, 120);
        }

        // The labels of the dialogue lines shown so far, oldest first.
        static string[] Lines() => UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.name == "_message").Select(l => l.text).ToArray();

        [Fact]
        public void AStoryQuestPlaysItsCutsceneWithItsLinesThenTheQuestEndsInTheResult()
        {
            Ready(102);
            PickQuest(103);
            GameFlow.Tap("BattleButton");
            GameFlow.WaitScene("/Battle/Stage/", 30);
            // the stage's script plays the cutscene q103 from the cutscene bundle, and it plays its line script:
            // the first line shows, auto brings the next, and the lines wait for a tap to close
            Fresh.RunUntil(() => Lines().Length == 1);
            Assert.Equal("The\ngate\nis\nopen.", Lines()[0]);
            GameFlow.Tap("_AutoButton");
            Fresh.RunUntil(() => Lines().Length == 2);
            Assert.Equal("Onward!", Lines()[1]);
            GameFlow.Run(2);
            Assert.Equal("/Battle/Stage/", GameFlow.Scene);
            Assert.NotEqual(0, Me.Data.user_battle.battle_id);
            GameFlow.Tap("_NextIcon");
            GameFlow.WaitScene("/Battle/QuestResult/", 30);
            Fresh.RunUntil(() => Me.Data.user_battle.battle_id == 0);
            Assert.Equal(1, Me.Data.user_quests.First(q => q.quest_id == 103).clear_count);
        }

        // A unit whose voice the voice manifest doesn't list (here it lists none) still fights: its voice player
        // takes the digit default set, which has no cues, and the battle's start voice plays nothing.
        [Fact]
        public void AUnitWithAnUnlistedNumberedVoiceStartsTheBattle()
        {
            Ready(101);
            var names = Master.Units.List.ToDictionary(u => u, u => u.voice_name);
            var exceptions = new System.Collections.Generic.List<string>();
            UnityEngine.Application.LogCallback log = (text, stack, type) => { if (type == UnityEngine.LogType.Exception) exceptions.Add(text); };
            UnityEngine.Application.logMessageReceived += log;
            try
            {
                foreach (var u in names.Keys) u.voice_name = "ch001_01";
                PickQuest(102);
                GameFlow.Tap("BattleButton");
                GameFlow.WaitScene("/Battle/Stage/", 30);
                Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonBattleStart") != null, 30);
                GameFlow.Tap("buttonBattleStart");
                Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonAction") != null || exceptions.Count > 0, 30);
                Assert.Empty(exceptions);
            }
            finally
            {
                UnityEngine.Application.logMessageReceived -= log;
                foreach (var u in names) u.Key.voice_name = u.Value;
            }
        }

        [Fact]
        public void ABattleInterruptedByQuittingIsOfferedFromHomeAndResumes()
        {
            Ready(101);
            PickQuest(102);
            GameFlow.Tap("BattleButton");
            GameFlow.WaitScene("/Battle/Stage/", 30);
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonBattleStart") != null, 30); // the battle is on, at its placement
            var battle = Me.Data.user_battle.battle_id;
            Assert.NotEqual(0, battle);
            // the game quits mid-battle and starts again on the same device
            GameFlow.Boot(UnityEngine.Application.dataPath);
            GameFlow.Tap("Title/_buttonHome");
            // the day's news and login bonus first, then Home offers the battle
            GameFlow.WaitScene("/Home/News/", 30);
            GameFlow.Tap("_closeButton", 1);
            GameFlow.WaitScene("/Home/LoginBonus/");
            GameFlow.Tap("_tapListener", 2);
            GameFlow.WaitScene("/Home/");
            GameFlow.Run(2);
            GameFlow.Tap("_yesButton");
            GameFlow.WaitScene("/Battle/Stage/", 30);
            Assert.Equal(battle, Me.Data.user_battle.battle_id);
            PlayByAuto("/Battle/QuestResult/");
            Fresh.RunUntil(() => Me.Data.user_battle.battle_id == 0);
            Assert.Equal(1, Me.Data.user_quests.First(q => q.quest_id == 102).clear_count);
        }

        [Fact]
        public void AnArenaBattleRunsFromTheTopThroughItsStartAndEndToTheResult()
        {
            Ready(102);
            GameFlow.Goto("/Arena");
            Fresh.RunUntil(() => UnityEngine.Object.FindObjectOfType<Game.Scene.Arena.ArenaTopView>() != null && UserDataProxy.instance.userArena.status == global::Network.Api.ArenaStatusType.STARTED);
            GameFlow.Tap("_buttonStartBattle");
            GameFlow.Tap("_okButton");
            GameFlow.WaitScene("/Battle/Stage/", 30);
            PlayByAuto("/Arena/ArenaResult/");
            Assert.Equal(1, Me.Data.user_arena.battle_count);
        }

        [Fact]
        public void ADungeonFloorBattleRunsFromTheFloorSelectThroughItsStartAndEndToTheFloorResult()
        {
            Ready(102);
            GameFlow.Goto("/Dungeon");
            GameFlow.Tap("_submitButton");
            GameFlow.Tap("_SubmitButton");
            GameFlow.WaitScene("/Dungeon/DungeonFloorSelect/");
            GameFlow.Run(1);
            GameFlow.Tap("DungeonFloorBannerView(Clone)");
            GameFlow.Tap("_SubmitButton");
            GameFlow.WaitScene("/Battle/Stage/", 30);
            Assert.Single(Me.Data.user_dungeon.battles);
            PlayByAuto("/Battle/DungeonFloorResult/");
            Fresh.RunUntil(() => Me.Data.user_dungeon.past_floors.Length == 1);
        }
    
        // Quest 1-2's battle, started from its placement, at the party's first turn: the live battle of its stage.
        static Game.Battle.BattleInstance BattleAtThePartysTurn()
        {
            Ready(101);
            PickQuest(102);
            GameFlow.Tap("BattleButton");
            GameFlow.WaitScene("/Battle/Stage/", 30);
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonBattleStart") != null, 30);
            GameFlow.Tap("buttonBattleStart");
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonAction") != null, 30);
            var stage = Field<Game.Quest.StageInstance>(UnityEngine.Object.FindObjectOfType<Game.Scene.StageScene>(), "_stage");
            return Field<Game.Battle.BattlePlayer>(stage, "_battle_player").battleInstance;
        }

        // A skill's cutscene plays while the battle menu's input is blocked (as during an action): once it has
        // played, the input is blocked still.
        [Fact]
        public void ASkillCutsceneKeepsTheInputBlockedThatWasInPlaceBeforeIt()
        {
            var bi = BattleAtThePartysTurn();
            var caster = bi.scheduler.currentBattler;
            var menu = bi.player.battleMenu;
            menu.isAllInputBlocked = true;
            GameFlow.Run(new Game.Battle.Controller.BattleCinemaPlayer(bi).PlaySkillCinema(caster, new System.Collections.Generic.List<Game.Battle.Battler.IBattler> { caster }, "cinema_default"));
            Assert.True(menu.isAllInputBlocked);
        }

        // A buff line (always made with glow) that is destroyed leaves the glow pass: with no glow object left,
        // the pass is switched off again.
        [Fact]
        public void ADestroyedBuffLineLeavesTheGlowPass()
        {
            var bi = BattleAtThePartysTurn();
            var glow = Engine.Common.Singleton<Game.Studio.ImageEffectGlow>.instance;
            GameFlow.Run(0.5);
            Assert.False(glow.enable);
            var caster = bi.scheduler.currentBattler;
            var line = Game.Battle.Controller.BattleEffectController.instance.GenerateBuffLine(caster, caster, UnityEngine.Vector3.up);
            GameFlow.Run(0.5);
            Assert.True(glow.enable);
            line.Destroy();
            GameFlow.Run(0.5);
            Assert.False(glow.enable);
        }

        // The continue dialog, when the party is wiped out.
        static void WaitContinue() =>
            Fresh.RunUntil(() => UnityEngine.Object.FindObjectOfType<Game.Scene.Battle.ContinueDialogView>() != null, 120);

        // Quest 1-5's ogre wipes the party out: the continue dialog's yes spends the gems on the server and the party
        // revives; wiped out again, the dialog's cancel retires: the quest ends failed on the server, granting nothing,
        // and the game goes back to the quest select.
        [Fact]
        public void ALostBattleIsContinuedForGemsThenRetired()
        {
            Ready(103);
            lock (GameFlow.Server.State)
            {
                GameFlow.Server.State.OpenQuest(Me, 105);
                Me.User.free_gem = 120;
            }
            Refresh();
            PickQuest(105, false);
            GameFlow.Tap("BattleButton");
            GameFlow.WaitScene("/Battle/Stage/", 30);
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonBattleStart") != null, 30);
            GameFlow.Tap("buttonBattleStart");
            Fresh.RunUntil(() => UnityEngine.GameObject.Find("buttonAction") != null, 30);
            GameFlow.Tap("_autoButton");
            WaitContinue();
            GameFlow.Tap("_buttonOK");
            Fresh.RunUntil(() => Me.Data.user_battle.continue_count == 1);
            Assert.Equal(70, Me.User.free_gem);
            Fresh.RunUntil(() => UnityEngine.Object.FindObjectOfType<Game.Scene.Battle.ContinueDialogView>() == null);
            Assert.Equal("/Battle/Stage/", GameFlow.Scene); // the party revived, the battle goes on
            WaitContinue();
            GameFlow.Tap("_buttonCancel");
            GameFlow.WaitScene("/WorldMap/AreaMap/QuestSelect/", 60);
            Assert.Equal(0, Me.Data.user_battle.battle_id); // quest_end took the failure
            Assert.Equal(0, Me.Data.user_quests.First(q => q.quest_id == 105).clear_count);
            Assert.Equal(70, Me.User.free_gem);
        }
    }
}

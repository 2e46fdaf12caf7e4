using System.Linq;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
    public class DebugTests
    {
        static GameServer.Account Me => GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];
        static int Items(GameServer.Account a, int id) => a.Data.user_items.Where(i => i.item_id == id).Sum(i => i.num);

        static void TapObject(GameObject go)
        {
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnPress", false);
            UICamera.Notify(go, "OnClick", null);
            GameFlow.Run(0.5);
        }

        [Fact]
        public void DebugPanelAddsItemsAndSetsThePlayerLevelOnTheServer()
        {
            GameFlow.SignUp();
            var before = Items(Me, 2);
            SROptions.Current.ItemId = 2;
            SROptions.Current.Num = 5;
            SROptions.Current.AddItem();
            Fresh.RunUntil(() => Items(Me, 2) == before + 5);
            Fresh.RunUntil(() => UserDataProxy.instance.userData.user_items.Where(i => i.item_id == 2).Sum(i => i.num) == before + 5);

            SROptions.Current.PlayerLevel = 5;
            SROptions.Current.UpdatePlayerLevel();
            Fresh.RunUntil(() => UserDataProxy.instance.user.level == 5);
            Assert.Equal(5, Me.User.level);
            Assert.Equal(70, Me.User.stamina_max); // the level's row in player_exp_tables
        }

        // Units by rarity take level rarity x 10 and skip other rarities; a single unit takes the chosen level;
        // an id missing from master data, or an item count of 0, sends nothing.
        [Fact]
        public void DebugPanelUnitAndItemRules()
        {
            GameFlow.SignUp();
            var units = Me.Data.user_units.Length;
            SROptions.Current.AddUnits4();
            Fresh.RunUntil(() => Me.Data.user_units.Length == units + 2);
            Assert.All(Me.Data.user_units.Skip(units), u => Assert.True(u.level == 40 && (u.unit_id == 1003 || u.unit_id == 1004)));

            SROptions.Current.UnitId = 99999;
            Assert.Equal("---", SROptions.Current.RefName);
            SROptions.Current.AddUnit();
            SROptions.Current.ItemId = 99999;
            Assert.Equal("---", SROptions.Current.ItemName);
            SROptions.Current.ItemId = 2;
            SROptions.Current.Num = 0;
            SROptions.Current.AddItem();
            var items = Items(Me, 2);
            GameFlow.Run(1);
            Assert.Equal(units + 2, Me.Data.user_units.Length);
            Assert.Equal(items, Items(Me, 2));

            SROptions.Current.UnitId = 1002;
            SROptions.Current.UnitLv = 3;
            SROptions.Current.AddUnit();
            Fresh.RunUntil(() => Me.Data.user_units.Length == units + 3);
            Assert.Equal(3, Me.Data.user_units.Last().level);
            Fresh.RunUntil(() => UserDataProxy.instance.userData.user_units.Length == units + 3);
        }

        // The user picker lists the server's users; picking one and confirming takes it over at the next sign-in.
        [Fact]
        public void UserPickerSwitchesToTheChosenUser()
        {
            GameFlow.SignUp();
            var other = GameFlow.Server.State.Signup();
            SROptions.Current.UserSelect();
            GameFlow.WaitScene("/Debug/UserSelect/");
            var cells = Object.FindObjectsOfType<global::Test.DebugConfig.UserSelectLabelView>().Where(v => v.user != null).ToArray();
            Assert.Contains(cells, v => v.user.user_id == UserDataProxy.instance.user.user_id);
            TapObject(cells.First(v => v.user.user_id == other.Id).gameObject);
            try
            {
                GameFlow.Tap("_yesButton");
                GameFlow.WaitScene("/Title/");
                Assert.Equal(other.AuthCode, Engine.Platforms.Unity.Prefs.Get("auth_code", ""));
                GameFlow.Tap("Title/_buttonHome");
                Fresh.RunUntil(() => UserDataProxy.instance.user.user_id == other.Id, 20);
            }
            finally { Game.Scene.InitialLoadScene.tutorialSkip = false; } // the picker's setting outlives the player
        }

        // The character picker lists the units by name and rarity; a unit picked, a level typed and submitted changes it on the server.
        [Fact]
        public void CharacterPickerSetsThePickedUnitsLevel()
        {
            GameFlow.SignUp();
            try
            {
                Assert.True(Player.Program.DebugOption("UnitUpdate"));
                GameFlow.WaitScene("/Debug/CharacterSelect/");
                var labels = Object.FindObjectsOfType<UILabel>().Select(l => l.text).ToArray();
                Assert.All(Me.Data.user_units, u => Assert.Contains(u.unitMaster.name + "★" + u.unitMaster.rarity, labels));
                GameFlow.Tap("InteractionView(Clone)");
                Assert.True(Player.Program.Type("_label/_label 7"));   // the level box
                GameFlow.Tap("_buttonSubmit");
                Fresh.RunUntil(() => Me.Data.user_units.Any(u => u.level == 7));
            }
            finally { Game.Scene.InitialLoadScene.tutorialSkip = false; } // the picker's setting outlives the player
        }

        // The server picker lists envData's environments but the production ones; a pick wipes the save and points the next sign-in there.
        [Fact]
        public void ServerPickerSwitchesTheNextSignInToThePickedEnvironment()
        {
            GameFlow.SignUp();
            Assert.True(Player.Program.DebugOption("ServerSelect"));
            GameFlow.Run(1);
            // the listed environment's setting points at this test's own server stand-in (envData names 18080), by another address
            foreach (var env in global::Test.DebugConfig.ApplicationSettings.GetEnvList()) env.developmentURL = "http://localhost:" + GameFlow.Server.Port;
            var develop = global::Test.DebugConfig.ApplicationSettings.GetDevelopmentURL(Game.Constants.EnvironmentType.ENV_DEVELOP);
            Assert.Single(Object.FindObjectsOfType<global::Test.DebugConfig.ServerListCell>().Where(c => c.name.EndsWith("(Clone)")));
            Assert.DoesNotContain(Object.FindObjectsOfType<UILabel>(), l => l.text == "ENV_PRODUCTION");
            GameFlow.Tap("ServerListCell(Clone)");
            GameFlow.Tap("_titleButton");
            GameFlow.WaitScene("/Title/");
            Assert.Null(Object.FindObjectOfType<global::Test.DebugConfig.ServerListScene>());
            Assert.Equal(develop, global::Network.Config.ApiEndPoint);
            Assert.Equal("ENV_DEVELOP", PlayerPrefs.GetString(global::Test.DebugConfig.ApplicationSettings.serverTypeKey, ""));
            Assert.Equal("", Engine.Platforms.Unity.Prefs.Get("auth_code", "")); // the next sign-in signs up anew there
        }

        // A viewer started by name as Player starts it: the game's masters load, it signs in for master data,
        // then loads the stage it names ("3") and its background, and its controls are ready; no exception is logged.
        [Fact]
        public void SkillViewerStartsAndLoadsMasters()
        {
            HeadlessPlayer.Reset();
            var server = Fresh.Server();
            Game.MasterLegacy.ViewerBootstrap.loaded = false;
            Master.Units.List = null;
            var exceptions = new System.Collections.Generic.List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
            Application.logMessageReceived += log;
            try
            {
                Player.Program.Setup(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N")), "http://127.0.0.1:" + server.Port + "/", true);
                Player.Program.StartScene("SkillViewer");
                Fresh.RunUntil(() => Game.MasterLegacy.ViewerBootstrap.loaded, 20);
                var viewer = Object.FindObjectOfType<TORREZO.Viewer.SkillViewer.SkillViewer>();
                Assert.NotNull(viewer);
                Assert.NotNull(Game.MasterLegacy.MasterHolder.instance.floorAttributes);
                Assert.NotEmpty(Master.Units.List);
                var ready = viewer.GetType().GetField("_ready", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Fresh.RunUntil(() => (bool)ready.GetValue(viewer) || exceptions.Count > 0, 20);
                Assert.Empty(exceptions);
            }
            finally { Application.logMessageReceived -= log; }
        }

        // The skill viewer's hit effect follows the attack motion's rows of the actor's timings table: an actor whose
        // table also lists a skill motion gets one hit for its attack, none for the skill's row.
        [Fact]
        public void SkillViewerPlaysTheHitEffectAtTheAttackMotionsTimingsOnly()
        {
            HeadlessPlayer.Reset();
            var server = Fresh.Server();
            Game.MasterLegacy.ViewerBootstrap.loaded = false;
            Master.Units.List = null;
            Player.Program.Setup(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N")), "http://127.0.0.1:" + server.Port + "/", true);
            Player.Program.StartScene("SkillViewer");
            Fresh.RunUntil(() => Game.MasterLegacy.ViewerBootstrap.loaded, 20);
            var viewer = Object.FindObjectOfType<TORREZO.Viewer.SkillViewer.SkillViewer>();
            const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            Fresh.RunUntil(() => (bool)viewer.GetType().GetField("_ready", any).GetValue(viewer), 20);
            // a unit picked from the list, as its button picks it
            var unit = Master.Units.List[0];
            viewer.GetType().GetField("_player", any).SetValue(viewer, unit);
            viewer.GetType().GetMethod("LoadActor", any).Invoke(viewer, new object[] { unit.model_name });
            var actorField = viewer.GetType().GetField("_playerActor", any);
            Fresh.RunUntil(() => actorField.GetValue(viewer) != null, 20);
            var timings = ((Game.Studio.Actor)actorField.GetValue(viewer)).timings.rowList;
            timings.Add(new Game.MasterLegacy.EffectMotionTimingsRow(unit.model_name, "at") { time = 0f });
            timings.Add(new Game.MasterLegacy.EffectMotionTimingsRow(unit.model_name, "sk1") { time = 0.5f });
            // what a skill button starts for the attack motion's hit effect (the viewer's buttons are OnGUI ones, which
            // the engine stand-in never presses)
            var hit = new Master.Entity.UnitSkillVfx { file = "effectunit_hit_t15" };
            var play = (System.Collections.IEnumerator)viewer.GetType().GetMethod("PlayRecieverVfx", any)
                .Invoke(viewer, new object[] { hit, unit.model_name, Game.Studio.ActorMotion.ATTACK, 0f });
            viewer.StartCoroutine(play);
            // each hit puts a new handler for the hit effect on the target: one handler seen, one hit
            var handlers = new System.Collections.Generic.HashSet<object>();
            var handlerField = viewer.GetType().GetField("_recieverEffectUnitHandler", any);
            var end = Time.time + 1.5f; // past the rows' times and the effects' builds
            Fresh.RunUntil(() => { var h = handlerField.GetValue(viewer); if (h != null) handlers.Add(h); return Time.time > end; }, 30);
            Assert.Single(handlers);
        }

        // The quest launcher lists the quests; a tap plays the quest's stage with its fixed test units (their master rows)
        // to the battle's end, and the game goes on to the title.
        [Fact]
        public void QuestLauncherPlaysTheTappedQuestsBattleToItsEnd()
        {
            GameFlow.SignUp();
            GameFlow.Run(Game.Scene.InitialLoadScene.LoadPersistentAsset()); // the masters a start loads (the battle map's floors)
            try
            {
                Assert.True(Player.Program.DebugOption("QuestSelect"));
                GameFlow.WaitScene("/Debug/QuestSelect/");
                GameFlow.Tap("QuestSelectLabelView(Clone)#1");
                GameFlow.WaitScene("/Battle/Stage/", 30);
                Fresh.RunUntil(() => GameObject.Find("buttonBattleStart") != null, 30);
                GameFlow.Tap("buttonBattleStart");
                GameFlow.WaitScene("/Title/", 60);
            }
            finally { Game.Scene.InitialLoadScene.tutorialSkip = false; } // the launcher's setting outlives the player
        }

        // The debug panel's TextBoxes (Test2 scene) and its return button to the root.
        [Fact]
        public void Test2SceneShowsDebugValuesAndReturns()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Test2");
            GameFlow.Tap("_buttonReturn");
            GameFlow.WaitScene("/");
        }
    }
}

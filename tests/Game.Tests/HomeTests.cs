using System.Collections;
using System.IO;
using System.Linq;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Master.Entity;
using Network.Api;
using SceneTree;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The tutorial to home, home and its children, the error and maintenance dialogs.
    public class HomeTests
    {
        static GameServer.Account Me => GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];

        // Runs one of the game's coroutines (a request through RequestProcessor) to its end.
        static void Run(IEnumerator e)
        {
            var done = false;
            SingletonBehaviour<SceneProcessor>.instance.StartCoroutine(Then(e, () => done = true));
            Fresh.RunUntil(() => done);
        }

        static IEnumerator Then(IEnumerator e, System.Action after)
        {
            yield return e;
            after();
        }

        // Name input and its check dialog, as the tutorial asks.
        static void EnterName(string name)
        {
            GameFlow.Run(1);
            Assert.True(Player.Program.Type("_input " + name));
            GameFlow.Tap("_SubmitButton");
            GameFlow.Tap("_SubmitButton", 2);
        }

        // A signed-up user past the tutorial (its end flag sent as the client sends it), today's login bonus taken, at /Home.
        static void AtHome()
        {
            GameFlow.SignUp();
            SingletonBehaviour<DialogStack>.instance.Wipe();
            Run(UserDataProxy.instance.userUnlock.TutoriaEnd());
            foreach (var b in Me.Data.user_login_bonuses) b.received_days = b.login_days;
            Run(Engine.Common.Singleton<Game.Network.RequestProcessor>.instance.Request(new UserDataGetRequest(), () => { }));
            GameFlow.Goto("/Home");
        }

        [Fact]
        public void TutorialTakesTheNameThenTheMovieAndPushDialogThenStartsTheFirstQuest()
        {
            GameFlow.SignUp();
            EnterName("Alto");
            GameFlow.Tap("_SubmitButton"); // push notices: yes
            Fresh.RunUntil(() => GameFlow.Scene.StartsWith("/Battle/"), 20);
            Assert.Equal("Alto", Me.User.user_name);
            Assert.Equal(GameFlow.Server.State.Const("TUTORIAL_QUEST_1_ID"), Me.Data.user_battle.quest_id);
            Assert.Equal(0, Me.Data.user_decks[0].user_unit_ids[1]); // the first quest is fought alone
            Assert.Equal(0, Prefs.Get(Constants.pushNotifyKeyInformation, -1));
        }

        [Fact]
        public void TutorialSkipClearsTheTutorialQuestsAndGoesHome()
        {
            GameFlow.SignUp();
            File.WriteAllText(Path.Combine(Application.temporaryCachePath, "tutorial_clear"), "");
            EnterName("Bria");
            GameFlow.Tap("_yesButton"); // skip: yes
            GameFlow.WaitScene("/Home/", 20);
            Assert.All(new[] { 101, 102, 103 }, id => Assert.True(Me.Data.user_quests.First(q => q.quest_id == id).clear_count > 0));
            Assert.True(UserQuestsProxy.Cleared(Game.Scene.TutorialScene.quest6Id));
            Assert.False(UserDataProxy.instance.userUnlock.tutorialLocked);
        }

        [Fact]
        public void LoginBonusIsShownOnArrivalAndReceived()
        {
            GameFlow.SignUp();
            SingletonBehaviour<DialogStack>.instance.Wipe();
            Run(UserDataProxy.instance.userUnlock.TutoriaEnd());
            var gold = Me.User.gold;
            GameFlow.Goto("/Home");
            GameFlow.Goto("/Home/LoginBonus");
            Assert.Equal(gold + 1000, Me.User.gold); // day 1 of the daily bonus
            Assert.All(Me.Data.user_login_bonuses, b => Assert.Equal(b.login_days, b.received_days));
            GameFlow.Tap("_tapListener", 2);
            Assert.False(UserDataProxy.instance.hasLoginBonus);
        }

        [Fact]
        public void PresentBoxTakesAllPresents()
        {
            AtHome();
            var gems = Me.User.free_gem;
            GameFlow.Goto("/Home/PresentBox");
            // the box's cells come from its prefab's cell template (not shipped), so the take-all button's handler is called as it would be
            var box = Object.FindObjectsOfType<Game.Scene.PresentBoxScene>().First();
            typeof(Game.Scene.PresentBoxScene).GetMethod("ReceiveAllPresent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, null);
            GameFlow.Run(2);
            Assert.Empty(Me.Data.user_presents);
            Assert.Equal(gems + 300, Me.User.free_gem);
            Assert.Empty(UserDataProxy.instance.userPresents);
            Assert.Equal(2, Me.Data.user_present_histories.Length);
        }
        [Fact]
        public void FriendsFoundByCodeAreFollowedUntilTheFollowCapThenTheServerErrorIsShown()
        {
            AtHome();
            var other = GameFlow.Server.State.Signup();
            var third = GameFlow.Server.State.Signup();
            GameFlow.Goto("/Home/Friend");
            Assert.True(Player.Program.Type("_input " + other.User.friend_code));
            GameFlow.Tap("_serachButton", 1);
            GameFlow.Tap("_SubmitButton", 1); // follow: yes
            Assert.Equal(new[] { other.Id }, Me.Data.user_follows.Select(f => f.user_id).ToArray());
            Assert.Single(UserDataProxy.instance.userFollows);
            SingletonBehaviour<DialogStack>.instance.Wipe();

            Me.User.follow_max = 1;
            Assert.True(Player.Program.Type("_input " + third.User.friend_code));
            GameFlow.Tap("_serachButton", 1);
            GameFlow.Tap("_SubmitButton", 1);
            Assert.Single(Me.Data.user_follows);
            Assert.Equal("ErrorDialogView", SingletonBehaviour<DialogStack>.instance.Peek().GetType().Name); // the server's error as a notice (its COMMON_DIALOG row)
        }

        [Fact]
        public void MaintenanceAnswerShowsTheMaintenanceDialogThenGoesBackToTheTitle()
        {
            AtHome();
            GameFlow.Server.State.Maintenance = new MaintenanceSetting { title = "Maintenance", message = "Back soon", status = MaintenanceStatusType.IMMEDIATELY };
            try
            {
                SingletonBehaviour<SceneProcessor>.instance.StartCoroutine(Engine.Common.Singleton<Game.Network.RequestProcessor>.instance.Request(new UserDataGetRequest(), () => { }));
                Fresh.RunUntil(() => SingletonBehaviour<DialogStack>.instance.Peek() is Game.Scene.Support.MaintenanceDialogView);
                GameFlow.Server.State.Maintenance = null;
                GameFlow.Tap("_SubmitButton");
                GameFlow.WaitScene("/Title/");
            }
            finally
            {
                GameFlow.Server.State.Maintenance = null;
            }
        }
    }
}

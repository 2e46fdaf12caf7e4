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

        // Name input and its check dialog, as the tutorial asks.
        static void EnterName(string name)
        {
            GameFlow.Run(1);
            Assert.True(Player.Program.Type("_input " + name));
            GameFlow.Tap("_SubmitButton");
            GameFlow.Tap("_SubmitButton", 2);
        }

        // A signed-up user past the tutorial (its end flag sent as the client sends it, its result redirect dropped), today's login bonus
        // taken, the news read, at /Home.
        static void AtHome()
        {
            GameFlow.SignUp();
            SingletonBehaviour<DialogStack>.instance.Wipe();
            GameFlow.Run(UserDataProxy.instance.userUnlock.TutoriaEnd());
            SceneRequest.ClearOverwrite();
            foreach (var b in Me.Data.user_login_bonuses) b.received_days = b.login_days;
            Refresh();
            Prefs.Set(Constants.lastUpdatedInformation, (double)UserDataProxy.instance.user.information_updated_at);
            GameFlow.Run(Game.Scene.InitialLoadScene.LoadPersistentAsset()); // the voices, as a start loads them
            GameFlow.Goto("/Home");
        }

        // Refreshes the client's user data from the server's state after a test changes it.
        static void Refresh() => GameFlow.Run(Engine.Common.Singleton<Game.Network.RequestProcessor>.instance.Request(new UserDataGetRequest(), () => { }));

        [Fact]
        public void MissionRewardsAreReceivedAll()
        {
            AtHome();
            Me.Data.user_missions.First(m => m.mission_id == 1).status = UserMissionStatusType.CLEAR;
            Refresh();
            var gems = Me.User.free_gem;
            GameFlow.Goto("/Home/Mission");
            GameFlow.Tap("_buttons1");               // the second tab: normal missions
            GameFlow.Tap("_recieveAllButton", 2);
            Assert.Equal(UserMissionStatusType.RECEIVED, Me.Data.user_missions.First(m => m.mission_id == 1).status);
            Assert.Equal(gems + 50, Me.User.free_gem);
            Assert.Equal(UserMissionStatusType.RECEIVED, UserDataProxy.instance.userMissions.First(m => m.mission_id == 1).status);
        }

        [Fact]
        public void LuckyBoxDaysAreReceivedOnArrival()
        {
            AtHome();
            Me.Data.user_lucky_boxes = new[] { new UserLuckyBox { lucky_box_id = 1, login_days = 1 } };
            Refresh();
            var gems = Me.User.free_gem;
            GameFlow.Goto("/Home/LuckyBox");
            GameFlow.Run(1);
            Assert.Equal(1, Me.Data.user_lucky_boxes[0].received_days);
            Assert.Equal(gems + 100, Me.User.free_gem);
            Assert.False(UserDataProxy.instance.hasLuckyBoxUnrecieved);
        }

        [Fact]
        public void WithoutALuckyBoxTheAnnounceLeadsToTheShopOrBackHome()
        {
            AtHome();
            GameFlow.Goto("/Home/LuckyBox");
            GameFlow.Tap("_SubmitButton", 1);
            GameFlow.WaitScene("/Shop/");
            GameFlow.Goto("/Home/LuckyBox");
            GameFlow.Tap("_CancelButton", 1);
            Fresh.RunUntil(() => GameFlow.Scene.StartsWith("/Home/") && !GameFlow.Scene.StartsWith("/Home/LuckyBox/")); // home (which may hand on to the news)
        }

        // A gem pack for money from Home's shop button: its confirm dialog's yes, the age asked, the store (set up by Home past
        // the tutorial) answers unpaid; the game shows the store's failure and the server grants nothing.
        [Fact]
        public void GemPackThatTheStoreRefusesGrantsNothing()
        {
            AtHome();
            int gems = Me.User.gem, boxes = Me.Data.user_lucky_boxes.Length;
            GameFlow.Tap("_buttonShop", 1);
            GameFlow.WaitScene("/Shop/");
            GameFlow.Tap("_shopSpecViewSrc(Clone)#2", 1); // the Gem Shop tab
            GameFlow.Tap("_buyButton#1", 1);              // its first pack
            GameFlow.Tap("_SubmitButton", 1);             // confirm: buy
            GameFlow.Tap("_age3Button", 3);               // the age, then the store
            Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.gameObject.activeInHierarchy && l.text == Master.Consts.GetStringByName("ERROR_PURCHASE_OS_MESSAGE"));
            GameFlow.Tap("_yesButton");
            Assert.Equal(gems, Me.User.gem);
            Assert.Equal(boxes, Me.Data.user_lucky_boxes.Length);
            Assert.All(Me.Data.user_hc_shop_items, x => Assert.Equal(0, x.num));
            GameFlow.Tap("_buttonMenu", 1);
            GameFlow.Tap("_HcOwnButton", 1);
            GameFlow.Tap("_buttons1", 1); // the gem history's spent tab: nothing spent, its header row only
            Assert.Single(Object.FindObjectsOfType<Game.Scene.Menu.HcHistoryRowView>(), r => r.gameObject.activeInHierarchy);
        }

        [Fact]
        public void NewsShowsTheInfoPageAndMarksItSeenOnClose()
        {
            AtHome();
            Me.User.information_updated_at++; // news since the last read
            Refresh();
            GameFlow.Goto("/Home/News");
            GameFlow.Run(1);
            Assert.EndsWith("/info.html", Object.FindObjectsOfType<UniWebView>().Last().Url);
            GameFlow.Tap("_closeButton", 1);
            GameFlow.WaitScene("/Home/");
            Assert.Equal((double)UserDataProxy.instance.user.information_updated_at, Prefs.Get(Constants.lastUpdatedInformation, -1.0));
            GameFlow.Tap("1"); // Home's first banner (named by its asset) goes to its scene
            GameFlow.WaitScene("/Gacha/");
        }

        // Alto's character quest, opened by the server as the user holds him at its level: Home's character quests, a tap on him and on
        // his quest go on through the quest select to the helper select, the story plays to its result (the first clear's reward), then
        // back to the quest select; the collection's page of him lists the same quest and its tap goes on the same way.
        [Fact]
        public void ACharacterQuestPlaysFromHomeToItsResultAndOpensFromTheCollection()
        {
            AtHome();
            var gem = Me.User.free_gem;
            GameFlow.Tap("_buttonCharacterQuest", 2);
            GameFlow.Tap("CharacterIconCell(Clone)(Clone)#1", 2);
            GameFlow.Tap("_list_QuestListCell_30101");
            GameFlow.WaitScene("/Home/CharacterQuest/CharacterQuestList/QuestSelect/HelperSelect/");
            GameFlow.Tap("BattleButton");
            Fresh.RunUntil(() => GameObject.Find("_AutoButton") != null, 30); // the story's dialogue
            GameFlow.Tap("_AutoButton", 6);
            GameFlow.Tap("_NextIcon");
            GameFlow.WaitScene("/Battle/QuestResult/", 30);
            Assert.Equal("Memories", GameObject.Find("_clearResultViewSimple/_title").GetComponent<UILabel>().text);
            Assert.Equal(1, Me.Data.user_quests.Single(q => q.quest_id == 30101).clear_count);
            Assert.Equal(gem + 50, Me.User.free_gem);
            GameFlow.TapResultUntil(() => GameFlow.Scene != "/Battle/QuestResult/"); // on through the result
            GameFlow.WaitScene("/WorldMap/AreaMap/QuestSelect/");

            GameFlow.Tap("_buttonMenu", 2);
            GameFlow.Tap("_collectionButton", 2);
            GameFlow.Tap("_cell(Clone)#1", 1);
            GameFlow.Tap("_questButton");
            GameFlow.WaitScene("/Menu/Collection/CharacterQuestList/");
            GameFlow.Tap("_list_QuestListCell_30101");
            GameFlow.WaitScene("/Menu/Collection/CharacterQuestList/QuestSelect/HelperSelect/");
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

        // A user who left after the tutorial's party step (three in the party, its end not yet sent) starts again:
        // the tutorial hands on to Home, and to nothing after it.
        [Fact]
        public void ATutorialResumedWithAFullPartyGoesHomeOnly()
        {
            GameFlow.SignUp();
            Assert.True(Player.Program.DebugOption("UnitId 1003") && Player.Program.DebugOption("AddUnit"));
            GameFlow.Run(2);
            Me.Data.user_decks[0].user_unit_ids = Me.Data.user_units.Select(u => u.user_unit_id).Concat(new long[5]).Take(5).ToArray();
            var arrivals = new System.Collections.Generic.List<string>();
            SingletonBehaviour<SceneProcessor>.instance.onAfterProcess += () => arrivals.Add(GameFlow.Scene);
            Assert.True(Player.Program.DebugOption("GotoTitle"));
            GameFlow.WaitScene("/Title/");
            GameFlow.Tap("Title/_buttonHome");
            Fresh.RunUntil(() => arrivals.Contains("/Home/"), 30);
            GameFlow.Run(3);
            Assert.Equal("/Home/", GameFlow.Scene);
            Assert.DoesNotContain("/Gacha/", arrivals);
        }

        // A user past the tutorial starts the game again (the debug panel's way back to the title): Home hands
        // the arrival on to the unread news, and on the news' close to today's login bonus, which is received.
        [Fact]
        public void AStartPastTheTutorialArrivesHomeThenShowsTheNewsThenTheLoginBonus()
        {
            GameFlow.SignUp();
            GameFlow.Run(UserDataProxy.instance.userUnlock.TutoriaEnd());
            var gold = Me.User.gold;
            var arrivals = new System.Collections.Generic.List<string>();
            SingletonBehaviour<SceneProcessor>.instance.onAfterProcess += () => arrivals.Add(GameFlow.Scene);
            Assert.True(Player.Program.DebugOption("GotoTitle"));
            GameFlow.WaitScene("/Title/");
            GameFlow.Tap("Title/_buttonHome");
            GameFlow.WaitScene("/Home/News/", 30);
            GameFlow.Tap("_closeButton", 1);
            GameFlow.WaitScene("/Home/LoginBonus/");
            Assert.Equal(new[] { "/BackToTitle/", "/Title/", "/InitialLoad/", "/Home/", "/Home/News/", "/Home/", "/Home/LoginBonus/" }, arrivals.ToArray());
            Assert.Equal(gold + 1000, Me.User.gold); // day 1 of the daily bonus
            GameFlow.Tap("_tapListener", 2);
            GameFlow.WaitScene("/Home/");
            Assert.False(UserDataProxy.instance.hasLoginBonus);
        }

        // The name dialog's submit is off, and takes no tap, until a name of 1 to 10 characters is typed.
        [Fact]
        public void TutorialNameSubmitTakesNoTapWithoutAValidName()
        {
            GameFlow.SignUp();
            GameFlow.Run(1);
            Assert.False(Player.Program.Tap("_SubmitButton"));
            Assert.True(Player.Program.Type("_input ABCDEFGHIJK"));
            Assert.False(Player.Program.Tap("_SubmitButton"));
            Assert.IsType<Game.Scene.Tutorial.NameInputDialogView>(SingletonBehaviour<DialogStack>.instance.Peek());
            Assert.True(Player.Program.Type("_input Cid"));
            GameFlow.Tap("_SubmitButton");
            Fresh.RunUntil(() => SingletonBehaviour<DialogStack>.instance.Peek() is Game.Scene.Tutorial.NameCheckDialogView);
        }

        [Fact]
        public void PresentBoxTakesAllPresents()
        {
            AtHome();
            var gems = Me.User.free_gem;
            GameFlow.Goto("/Home/PresentBox");
            GameFlow.Tap("_allReceiveButton", 2);
            Assert.Empty(Me.Data.user_presents);
            Assert.Equal(gems + 300, Me.User.free_gem);
            Assert.Empty(UserDataProxy.instance.userPresents);
            Assert.Equal(2, Me.Data.user_present_histories.Length);
        }

        // The welcome gift's gacha ticket: its draw, the performance (skipped), the result and the list of what the unit drawn
        // (one already held) turned into, then back to the present box.
        [Fact]
        public void PresentBoxGachaTicketDrawsThroughThePerformanceAndResultBackToTheBox()
        {
            AtHome();
            Assert.True(Player.Program.DebugOption("UnitId 1003") && Player.Program.DebugOption("AddUnit")); // every unit the ticket draws is held: it turns to soul stones
            GameFlow.Run(2);
            GameFlow.Tap("_buttonPresentBox");
            GameFlow.WaitScene("/Home/PresentBox/");
            GameFlow.Tap("PresentBoxCell(Clone)", 1); // the ticket
            GameFlow.Tap("_yesButton", 3);             // draw
            Assert.Equal("/Home/PresentBox/GachaPerformance/", GameFlow.Scene);
            GameFlow.Tap("_skip", 1);
            GameFlow.WaitScene("/Home/PresentBox/GachaResult/");
            GameFlow.Tap("_SubmitButton", 1);
            GameFlow.Tap("_SubmitButton", 1);          // the unit's soul stones
            GameFlow.WaitScene("/Home/PresentBox/");
            Assert.Equal(10, Me.Data.user_items.Single(i => i.item_id == 3).num);
            Assert.DoesNotContain(Me.Data.user_presents, p => p.item.id == 4);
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

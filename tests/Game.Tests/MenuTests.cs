using System.IO;
using System.Linq;
using Game.Model.Proxy;
using Master.Entity;
using Network.Api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        static GameServer.Account Me => GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];

        // A typed name renames the player; subscript, superscript and link tags in it are stripped as the bold and colour ones are.
        [Theory]
        [InlineData("Hunter")]
        [InlineData("[sub]Hu[/sub][sup]n[/sup][url=x]ter[/url]")]
        public void NameChangeRenamesThePlayer(string typed)
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Menu");
            GameFlow.Tap("_playerNameChangeButton", 1);
            Assert.True(Player.Program.Type("_input " + typed));
            GameFlow.Tap("_SubmitButton", 2);
            Assert.Equal("Hunter", Me.User.user_name);
            Assert.Equal("Hunter", UserDataProxy.instance.user.user_name);
        }

        [Fact]
        public void NameChangeRefusesNgWordsAndBadLengths()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Menu");
            GameFlow.Goto("/Menu/PlayerNameChange");
            Assert.True(Player.Program.Type("_input myngword"));
            GameFlow.Tap("_SubmitButton", 2);
            Assert.Equal(string.Empty, Me.User.user_name); // the server said NG_WORD; the input dialog comes back
            var tooLong = Fresh.Send(new PlayerNameUpdateRequest("abcdefghijklm"));
            var ng = Fresh.Send(new PlayerNameUpdateRequest("BadWord"));
            Assert.True(tooLong.IsError());
            Assert.Equal(APIErrorType.NG_WORD, ng.GetError().ApiErrorType);
            Assert.Equal(string.Empty, Me.User.user_name);
        }

        [Fact]
        public void DataTransferRegistersAndAnotherDeviceTakesOver()
        {
            GameFlow.SignUp();
            var me = Me;
            GameFlow.Goto("/Menu/DataTranslate");
            Assert.True(Player.Program.Type("_input pass1234"));
            Assert.True(Player.Program.Type("_verifyInput pass1234"));
            GameFlow.Tap("_SubmitButton", 2);
            var code = Player.Program.Show().Single(l => l.StartsWith("_code: ")).Substring("_code: ".Length); // as the user reads it

            // a new device: a fresh data folder, the title's support menu, code and password
            UnityEngine.Headless.HeadlessPlayer.Reset();
            var data = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
            Player.Program.Setup(data, "http://127.0.0.1:" + GameFlow.Server.Port + "/", true);
            Player.Program.StartGame();
            GameFlow.WaitScene("/Title/");
            GameFlow.Goto("/Title/Support");
            GameFlow.Tap("_btnDataTranslate", 1);
            Assert.True(Player.Program.Type("_passwordInput pass1234"));
            Assert.True(Player.Program.Type("_codeInput FFFFFFFF"));
            GameFlow.Tap("_SubmitButton", 3);
            Assert.Contains("_body: The transfer code is wrong.", Player.Program.Show()); // the server's error, as its dialog says it
            GameFlow.Tap("_yesButton", 1);
            GameFlow.Tap("_btnDataTranslate", 1);
            Assert.True(Player.Program.Type("_passwordInput pass1234"));
            Assert.True(Player.Program.Type("_codeInput " + code));
            GameFlow.Tap("_SubmitButton", 3);
            Assert.Null(me.TransferCode); // used up
            Assert.Equal(Engine.Platforms.Unity.Prefs.Get("auth_code", string.Empty), me.AuthCode); // this device now signs in as the old user
        }

        [Fact]
        public void TakeOverErrorsNameTheirCause()
        {
            GameFlow.SignUp();
            var me = Me;
            Fresh.Send(new DeviceChangeRegisterRequest("secret"));
            var auth = me.AuthCode;
            var wrong = Fresh.Send(new DeviceChangeRequest { code = me.TransferCode, password = "nope", auth_code = "other" });
            var unknown = Fresh.Send(new DeviceChangeRequest { code = "FFFFFFFF", password = "secret", auth_code = "other" });
            var notAsked = Fresh.Send(new DeviceChangeRequest { code = me.User.display_id, password = "secret", auth_code = "other" });
            Assert.Equal(APIErrorType.DEVICE_CHANGE_INVALID_PASSWORD, wrong.GetError().ApiErrorType);
            Assert.Equal(APIErrorType.DEVICE_CHANGE_USER_NOT_FOUND, unknown.GetError().ApiErrorType);
            Assert.Equal(APIErrorType.DEVICE_CHANGE_NOT_REQUESTED, notAsked.GetError().ApiErrorType);
            Assert.Equal(auth, me.AuthCode);
        }

        [Fact]
        public void PushSettingOffTellsTheServer()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Menu/PushNotifySetting");
            GameFlow.Tap("_informationToggle", 2);
            Assert.Equal(1, Engine.Platforms.Unity.Prefs.Get(Constants.pushNotifyKeyInformation, 0)); // off
            Assert.True(Me.User.notice_refused);
            Assert.True(UserDataProxy.instance.user.notice_refused);
        }

        [Fact]
        public void ItemListShowsOwnedItems()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Menu/ItemList");
            var shown = Object.FindObjectsOfType<Game.Scene.UI.CountUserItemIconView>().Where(i => i.gameObject.activeInHierarchy && i.transform.parent.name == "_container").Count();
            Assert.Equal(UserDataProxy.instance.userItems.Count(i => i.num > 0), shown);
        }

        [Fact]
        public void ItemSellGivesTheSellPriceAndRefusesMoreThanOwned()
        {
            GameFlow.SignUp();
            int gold = Me.User.gold;
            Steps.Request(new ItemSellRequest(new[] { new ItemSet(2, 2) }));   // Training Book, 20 each
            Assert.Equal(gold + 40, Me.User.gold);
            Assert.Equal(gold + 40, UserDataProxy.instance.user.gold);
            Assert.Equal(3, UserDataProxy.instance.userItems.First(i => i.item_id == 2).num);
            Assert.True(Fresh.Send(new ItemSellRequest(new[] { new ItemSet(2, 4) })).IsError());
            Assert.Equal(3, Me.Data.user_items.First(i => i.item_id == 2).num);
            Assert.Equal(gold + 40, Me.User.gold);
        }

        [Fact]
        public void ConfigSlidersSetTheVolumesWhereTappedAndTheyOutlastARestart()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Menu");
            GameFlow.Tap("_configButton", 1);
            Assert.Equal("/Menu/Config/", GameFlow.Scene);
            GameFlow.Tap("_bgm@1");
            GameFlow.Tap("_se@0.5");
            GameFlow.Tap("_voice@0");
            GameFlow.Tap("ConfigDialog(Clone)/_SubmitButton", 2);
            Assert.Equal("/Menu/", GameFlow.Scene);
            Assert.DoesNotContain(Object.FindObjectsOfType<Game.Scene.Config.ConfigDialogView>(), d => d.gameObject.activeInHierarchy);
            // the game quits and starts again on the same device
            Application.Quit();
            GameFlow.Boot(Application.dataPath);
            var sound = Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance;
            Assert.Equal(new[] { 1f, 0.5f, 0f }, new[] { sound.MasterVolumeBgm, sound.MasterVolumeSe, sound.MasterVolumeVoice });
            GameFlow.Tap("Title/_buttonHome");
            GameFlow.WaitScene("/Tutorial/");
            GameFlow.Goto("/Menu");
            GameFlow.Tap("_configButton", 1);
            GameFlow.Tap("_bgm@0");
            Assert.Equal(0f, sound.MasterVolumeBgm);
        }

        [Fact]
        public void CollectionListsOneEntryPerVariationAndOpensAnOwnedOne()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Menu");
            GameFlow.Tap("_collectionButton", 2);
            Assert.Equal("/Menu/Collection/", GameFlow.Scene);
            var cells = Object.FindObjectsOfType<Game.Scene.UI.UnitCollectionCellView>().Where(c => c.gameObject.activeInHierarchy && c.model != null).ToList();
            Assert.Equal(3, cells.Count);   // Alto and Alto+ share one variation
            Assert.Equal(new[] { true, true, false }, cells.OrderBy(c => c.model.representUnit.library).Select(c => c.model.isOwned));   // Cyan is not owned yet
            var alto = cells.First(c => c.model.isOwned);
            Steps.Tap(alto.gameObject);
            GameFlow.Run(1);
            var detail = Object.FindObjectsOfType<Game.Scene.Chara.UnitCollectionDetailView>().Single();
            Assert.Same(alto.model, Steps.Field<Game.Scene.UI.UnitCollectionCellView.UnitCollectionDesc>(detail, "_model"));
        }

        // Alto's page also holds Alto+, whom the user has never met: his icon's tap shows his name masked, as his flavor is.
        [Fact]
        public void CollectionMasksTheNameOfAnUnknownUnitOnAnOwnedPage()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Menu");
            GameFlow.Tap("_collectionButton", 2);
            var alto = Object.FindObjectsOfType<Game.Scene.UI.UnitCollectionCellView>().First(c => c.gameObject.activeInHierarchy && c.model != null && c.model.representUnit.id == 1001);
            Steps.Tap(alto.gameObject);
            GameFlow.Run(1);
            var detail = Object.FindObjectsOfType<Game.Scene.Chara.UnitCollectionDetailView>().Single();
            var altoPlus = alto.model.collectionList.FindIndex(x => x.unit.id == 1004);
            Steps.Tap(Steps.Field<UIGrid>(detail, "_grid").GetChildList()[altoPlus].gameObject);
            Assert.Equal("？？？", Steps.Field<UILabel>(detail, "_characterNameLabel").text);
        }
    }
}

using System.Linq;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Network.Api;
using ShopItemType = Master.Entity.ShopItemType;
using SceneTree;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Gacha, shop and characters: each job through its scene, then the rules they rest on.
    public class CharaTests
    {
        /// <summary>
        /// The server's record of the user signed in on the client, looked up by the client's
        /// user_id. Asserting on it checks what the server kept, not what the client shows.
        /// </summary>
        static GameServer.Account Me => GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id];

        // Signs up, then loads what the tutorial loads before it first leaves for other scenes (voice manifest, icons).
        static void SignUpAndLoad()
        {
            GameFlow.SignUp();
            GameFlow.Run(Game.Scene.InitialLoadScene.LoadPersistentAsset());
        }

        /// <summary>
        /// Sends press, release and click in that order, as NGUI delivers one touch. It then runs
        /// `seconds` of frames so the handler's scene change can finish before the next step.
        /// </summary>
        static void TapObject(Component c, double seconds = 0.5)
        {
            UICamera.Notify(c.gameObject, "OnPress", true);
            UICamera.Notify(c.gameObject, "OnPress", false);
            UICamera.Notify(c.gameObject, "OnClick", null);
            GameFlow.Run(seconds);
        }

        /// <summary>
        /// Takes the last active object of T that passes `which`. Last throws when nothing matches,
        /// so a scene that failed to show the object fails here.
        /// </summary>
        static T Active<T>(System.Func<T, bool> which = null) where T : Component =>
            Object.FindObjectsOfType<T>().Last(v => v.gameObject.activeInHierarchy && (which == null || which(v)));

        [Fact]
        public void GachaDrawsThroughPerformanceToResultAndBack()
        {
            SignUpAndLoad();
            int units = Me.Data.user_units.Length;
            GameFlow.Goto("/Gacha");
            GameFlow.Tap("gacha_cource_4");      // the free course, once per user
            GameFlow.Tap("btn_02", 3);            // confirm: draw; the performance plays on arrival
            Assert.Equal("/Gacha/GachaPerformance/", GameFlow.Scene);
            // the board, the corridor and the drawn hunter play by themselves, then wait for a tap on the screen: a tap a second
            Fresh.RunUntil(() => { Player.Program.Tap("_tap#1"); GameFlow.Run(1); return GameFlow.Scene == "/Gacha/GachaResult/"; }, 30);
            GameFlow.Tap("_SubmitButton", 1);     // result dialog closes
            GameFlow.WaitScene("/Gacha/");
            // Exactly one unit is added, and a 1003 reaches the client's own list. Course 4's
            // purchase_count of 1 is what makes a second free draw refused.
            Assert.Equal(units + 1, Me.Data.user_units.Length);
            Assert.Contains(UserDataProxy.instance.userUnits, u => u.unit_id == 1003);
            Assert.Equal(1, Me.Data.user_gachas.First(g => g.gacha_course_id == 4).purchase_count);
        }

        [Fact]
        public void ShopBuysAnItemWithGems()
        {
            SignUpAndLoad();
            // Gems are set straight on the server's record. The potion costs 50, so 100 - 50 = 50
            // must be left on both server and client.
            Me.User.free_gem = 100;
            GameFlow.Goto("/Shop");
            GameFlow.Tap("_buyButton#1", 1);     // the Item Shop, shown first: its first row's first item, the stamina potion
            GameFlow.Tap("_SubmitButton", 2);     // confirm: buy
            GameFlow.Tap("_SubmitButton", 1);     // purchased notice
            Assert.Equal(50, Me.User.free_gem);
            Assert.Equal(50, UserDataProxy.instance.user.free_gem);
            Assert.Equal(1, Me.Data.user_shop_items.First(x => x.shop_item_id == 1).num);
        }

        [Fact]
        public void GachaChargesTheFirstDrawPriceThenTheFullOneAndRefusesWhenShort()
        {
            GameFlow.SignUp();
            // 400 gems: the first draw costs 100 (400 to 300), the second 300 (300 to 0), and the
            // third finds none.
            Me.User.free_gem = 400;
            var first = Fresh.Send(new GachaDrawRequest(1, 0));
            Assert.False(first.IsError());
            Assert.Equal(300, Me.User.free_gem);   // first purchase price 100
            Assert.Single(first.GetResponse().rewards);
            Assert.Single(first.GetResponse().bonus_rewards);
            var second = Fresh.Send(new GachaDrawRequest(1, 0));
            Assert.False(second.IsError());
            Assert.Equal(0, Me.User.free_gem);     // then 300
            // Counted before the refused draw, so a refusal must add no unit.
            int units = Me.Data.user_units.Length;
            var third = Fresh.Send(new GachaDrawRequest(1, 0));
            Assert.True(third.IsError());
            Assert.Equal(units, Me.Data.user_units.Length);
            // With 0 gems left, course 4 still draws, because it is the free course.
            Assert.True(Fresh.Send(new GachaDrawRequest(4, 0)) is var once && !once.IsError());
            Assert.True(Fresh.Send(new GachaDrawRequest(4, 0)).IsError()); // the free course is limited to one
        }

        [Fact]
        public void DuplicateUnitsComeBackAsUnitsPairedWithTheirConversion()
        {
            GameFlow.SignUp();
            Me.User.free_gem = 100;
            // Gives whichever of 1001, 1002 and 1003 the user lacks, so all three are owned before
            // the draw.
            foreach (var u in new[] { 1001, 1002, 1003 }.Where(id => !Me.Data.user_units.Any(x => x.unit_id == id)))
                GameFlow.Server.State.Give(new GameServer.Call(GameFlow.Server.State, Me, null, null), ShopItemType.UNIT, u, 1);
            var draw = Fresh.Send(new GachaDrawRequest(1, 0));
            var proxy = new CharacterConvertProxy(draw.GetResponse());
            // A duplicate stays a UNIT reward; its conversion rides beside it.
            Assert.Equal(InventoryProxy.InventoryType.UNIT, proxy.rewardList[0].type);
            Assert.NotNull(proxy.conversionResultListRaw[0]);
            Assert.Equal(3, proxy.conversionResultList.Single().afterItemId);

            // merged per item; paired by spirit item and count, later unit rewards claiming first; non-units paired with nothing
            var mixed = new CharacterConvertProxy(
                new[] { new RewardItem((int)ShopItemType.UNIT, 1002, 1), new RewardItem((int)ShopItemType.ITEM, 2, 1), null, new RewardItem((int)ShopItemType.UNIT, 1003, 1), new RewardItem((int)ShopItemType.UNIT, 1001, 1) },
                new UnitEvolutionResult[0],
                new[] { new UnitConversionResult { before_unit_id = 1002, after_item_id = 3, num = 10 }, new UnitConversionResult { before_unit_id = 1001, after_item_id = 3, num = 10 } });
            // Five entries, one of them null: four rewards are kept.
            Assert.Equal(4, mixed.rewardList.Count);
            // Both conversions turn into item 3 at 10 each, so they merge into one entry of 20.
            Assert.Equal(20, mixed.conversionResultList.Single().num);
            // Conversions match on item 3 and count 10, not on unit id. The last two units, 1003
            // and 1001, claim them, leaving 1002 and the item without one.
            Assert.Equal(new[] { false, false, true, true }, mixed.conversionResultListRaw.Select(x => x != null).ToArray());
        }

        [Fact]
        public void ShopRefusesAChangedPriceAndASoldOutItem()
        {
            GameFlow.SignUp();
            // 300 of item 8 to pay with; shop item 3 costs 100 of it.
            GameFlow.Server.State.Give(new GameServer.Call(GameFlow.Server.State, Me, null, null), ShopItemType.ITEM, 8, 300);
            Assert.True(Fresh.Send(new ShopItemPurchaseRequest(3, 1)).IsError());     // the client's price is not the server's
            Assert.Equal(300, Me.Data.user_items.First(x => x.item_id == 8).num);
            // The server's price is paid: 300 - 100 = 200 left, and equipment 4 is granted.
            Assert.False(Fresh.Send(new ShopItemPurchaseRequest(3, 100)).IsError());
            Assert.Equal(200, Me.Data.user_items.First(x => x.item_id == 8).num);
            Assert.Contains(Me.Data.user_equipments, e => e.equipment_id == 4);
            Assert.True(Fresh.Send(new ShopItemPurchaseRequest(3, 100)).IsError());   // one per user
            Assert.Equal(200, Me.Data.user_items.First(x => x.item_id == 8).num);
        }

        [Fact]
        public void EnhanceFeedsATrainingBookToAUnit()
        {
            SignUpAndLoad();
            int gold = Me.User.gold;
            GameFlow.Goto("/CharacterMenu/Enhance");
            // Read before the tap, while the list is the scene being searched.
            var unit = Active<Game.Scene.Chara.CharacterIconCell>(c => c.model != null).model.userUnitId;
            TapObject(Active<Game.Scene.Chara.CharacterIconCell>(c => c.model != null), 2);
            Assert.Equal("/CharacterMenu/Enhance/EnhanceBase/", GameFlow.Scene);
            Assert.NotNull(Steps.Field<Game.Studio.Actor>(Active<Game.Scene.Chara.CharacterView>(), "_actor"));   // the unit's model (its model_name) is shown
            TapObject(Active<Game.Scene.Chara.EnhancerTapIconCell>(), 2);   // an empty slot: pick enhancers
            Assert.Equal("/CharacterMenu/Enhance/EnhanceBase/EnhancerSelect/", GameFlow.Scene);
            TapObject(Active<Game.Scene.Chara.EnhancerIconCell>(), 1);      // one Training Book
            GameFlow.Tap("_confirmButton", 2);
            Assert.Equal("/CharacterMenu/Enhance/EnhanceBase/", GameFlow.Scene);
            GameFlow.Tap("_buttonExecute", 3);
            var uu = Me.Data.user_units.First(u => u.user_unit_id == unit);
            Assert.Equal((100, 2), (uu.exp, uu.level));   // 200 in all: level 2 at 100, 100 toward level 3
            // Five Training Books after sign-up, one fed: 4 left.
            Assert.Equal(4, Me.Data.user_items.First(x => x.item_id == 2).num);
            Assert.Equal(gold - 10, Me.User.gold);
            // The client's proxy shows the new level too, so the reply refreshed it.
            Assert.Equal(2, UserDataProxy.instance.GetUserCharacterProxy(unit).level);
        }

        [Fact]
        public void CharacterListShowsEveryOwnedUnit()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/CharacterMenu/CharacterList");
            // Only active cells that hold a model count.
            var shown = Object.FindObjectsOfType<Game.Scene.Chara.CharacterIconCell>().Where(c => c.gameObject.activeInHierarchy && c.model != null).Select(c => c.model.userUnitId);
            // Both sides are sorted, so display order does not matter.
            Assert.Equal(Me.Data.user_units.Select(u => u.user_unit_id).OrderBy(x => x), shown.OrderBy(x => x));
        }

        [Fact]
        public void EvolveTurnsAUnitIntoItsEvolvedFormForGoldAndStones()
        {
            SignUpAndLoad();
            // Given on the server only. The data request then brings the 20 soul stones to the
            // client before the scene lists costs.
            GameFlow.Server.State.Give(new GameServer.Call(GameFlow.Server.State, Me, null, null), ShopItemType.ITEM, 3, 20);
            Steps.Request(new UserDataGetRequest());
            int gold = Me.User.gold;
            GameFlow.Goto("/CharacterMenu/Evolve");
            var alto = Active<Game.Scene.Chara.CharacterIconCell>(c => c.model?.master.id == 1001).model.userUnitId;
            TapObject(Active<Game.Scene.Chara.CharacterIconCell>(c => c.model?.master.id == 1001), 2);
            Assert.Equal("/CharacterMenu/Evolve/EvolveBase/", GameFlow.Scene);
            GameFlow.Tap("_evolveItemContainer/_SubmitButton", 1);
            GameFlow.Tap("_yesButton", 4);        // confirm: evolve
            Assert.Equal(1004, Me.Data.user_units.First(u => u.user_unit_id == alto).unit_id);
            // Evolving costs 1000 gold and 5 stones: 20 - 5 = 15.
            Assert.Equal(gold - 1000, Me.User.gold);
            Assert.Equal(15, Me.Data.user_items.First(x => x.item_id == 3).num);
            Assert.Equal(1004, UserDataProxy.instance.GetUserCharacterProxy(alto).master.id);
            Assert.Contains(Me.Data.user_unit_collections, x => x.index == 4 && x.status == CollectionStatusType.Owned);   // by library number
        }

        [Fact]
        public void AwakeOpensABoardCellForGoldAndASoulStone()
        {
            SignUpAndLoad();
            // One soul stone, exactly what the first cell takes: 1 to 0, plus 100 gold.
            GameFlow.Server.State.Give(new GameServer.Call(GameFlow.Server.State, Me, null, null), ShopItemType.ITEM, 3, 1);
            Steps.Request(new UserDataGetRequest());
            int gold = Me.User.gold;
            GameFlow.Goto("/CharacterMenu/Awake");
            var alto = Active<Game.Scene.Chara.CharacterIconCell>(c => c.model?.master.id == 1001).model.userUnitId;
            TapObject(Active<Game.Scene.Chara.CharacterIconCell>(c => c.model?.master.id == 1001), 2);
            Assert.Equal("/CharacterMenu/Awake/AwakeBase/", GameFlow.Scene);
            GameFlow.Tap("1_s/_smallSrc", 1);           // the board's first cell: its details
            GameFlow.Tap("_mainResrouce/_button", 2);   // open it with the soul stone
            Assert.Equal(new[] { 1 }, Me.Data.user_unit_awaking_boards.Single(b => b.user_unit_id == alto).open_indexes);
            Assert.Equal(gold - 100, Me.User.gold);
            Assert.Equal(0, Me.Data.user_items.First(x => x.item_id == 3).num);
        }

        [Fact]
        public void PartyOrganizeSavesTheDecksOnLeaving()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/CharacterMenu");
            GameFlow.Run(0.5);                      // the menu slides in
            GameFlow.Tap("ButtonOrganization", 2);
            Assert.Equal("/CharacterMenu/PartyOrganize/", GameFlow.Scene);
            // Every owned unit's cell must exist and take the tap; Tap returns false when none is
            // found.
            foreach (var u in Me.Data.user_units) Assert.True(Player.Program.Tap("party_organize_cell_" + u.user_unit_id));
            // Decks are joined into strings so the arrays compare by value.
            var client = UserDataProxy.instance.userDecks.Select(d => string.Join(",", d.user_unit_ids)).ToArray();
            Me.Data.user_decks[0].user_unit_ids = new long[5];  // the server forgets; leaving saves the client's decks again
            GameFlow.Tap("SceneBackButtonView/_btn_return_circle", 3);
            Assert.Equal("/CharacterMenu/", GameFlow.Scene);
            Assert.Equal(client, Me.Data.user_decks.Select(d => string.Join(",", d.user_unit_ids)).ToArray());
        }

        [Fact]
        public void EvolveAndAwakeRefuseMissingCostsAndClosedCells()
        {
            GameFlow.SignUp();
            var call = new GameServer.Call(GameFlow.Server.State, Me, null, null);
            var alto = Me.Data.user_units.First(u => u.unit_id == 1001).user_unit_id;
            var bria = Me.Data.user_units.First(u => u.unit_id == 1002).user_unit_id;
            Assert.True(Fresh.Send(new UnitEvoluteRequest(alto)).IsError());        // no soul stones
            Assert.True(Fresh.Send(new UnitEvoluteRequest(bria)).IsError());        // no evolved form
            Assert.Equal(1001, Me.Data.user_units.First(u => u.user_unit_id == alto).unit_id);
            // Three stones, all that cells 1 and 2 take together.
            GameFlow.Server.State.Give(call, ShopItemType.ITEM, 3, 3);
            int gold = Me.User.gold;
            // Refused before anything is paid, so the gold is read just above.
            Assert.True(Fresh.Send(new UnitAwakeRequest(alto, 1, 2, 3)).IsError());  // cell 2 needs cell 1
            Assert.False(Fresh.Send(new UnitAwakeRequest(alto, 1, 1, 3)).IsError());
            Assert.True(Fresh.Send(new UnitAwakeRequest(alto, 1, 1, 3)).IsError());  // already open
            Assert.False(Fresh.Send(new UnitAwakeRequest(alto, 1, 2, 3)).IsError());
            Assert.Equal(new[] { 1, 2 }, Me.Data.user_unit_awaking_boards.Single(b => b.user_unit_id == alto).open_indexes);
            // Cell 1 takes 100 gold and a stone, as in the scene test, so cell 2 takes 200 and
            // two: 300 and 3 in all.
            Assert.Equal(gold - 300, Me.User.gold);
            // The item row may be gone once its count reaches 0, so a missing row reads as 0.
            Assert.Equal(0, Me.Data.user_items.FirstOrDefault(x => x.item_id == 3)?.num ?? 0);
        }
    }
}

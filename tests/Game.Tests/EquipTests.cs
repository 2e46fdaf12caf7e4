using System.Linq;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Steps the tests share: a request as the game sends it, a tap on one of several objects of one name, a field.
    static class Steps
    {
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        // A request through the game's RequestProcessor, which also refreshes the client's user data.
        public static void Request<Q, R>(global::Network.RequestBase<Q, R> request) where R : global::Network.MessageBase
        {
            GameFlow.Run(Game.Network.RequestProcessor.instance.Request(request));
        }

        // What the touch screen delivers through NGUI for one object, where several share a name.
        public static void Tap(GameObject go)
        {
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnPress", false);
            UICamera.Notify(go, "OnClick", null);
            GameFlow.Run(0.3);
        }

        public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
    }

    public class EquipTests
    {
        static global::Network.Api.UserData Data => GameFlow.Server.State.Users[UserDataProxy.instance.user.user_id].Data;

        [Fact]
        public void ListShowsEquipmentAndLocksOne()
        {
            GameFlow.SignUp();
            GameFlow.Goto("/Equipment");
            GameFlow.Tap("_ListButton", 1);
            Assert.Equal("/Equipment/EquipmentList/", GameFlow.Scene);
            GameFlow.Tap("UserEquipmentIconLarge(Clone)(Clone)");
            GameFlow.Tap("_unlockedIcon", 1);
            Assert.Equal(1, Data.user_equipments.Count(e => e.locked));
            Assert.Equal(1, UserDataProxy.instance.userEquipment.Count(e => e.locked));
        }

        [Fact]
        public void AttachPutsAWeaponOnACharacter()
        {
            GameFlow.SignUpAndLoad();
            GameFlow.Goto("/Equipment/EquipmentAttach");
            GameFlow.Tap("CharacterIconCell(Clone)(Clone)", 2);
            GameFlow.Tap("_weapon1", 1);
            GameFlow.Tap("EquipmentAttachIconCell(Clone)", 1); // the newest cell: a sword (the first row takes off)
            GameFlow.Tap("_attachEquipment/_SubmitButton", 2);
            var slot = Data.user_unit_equipments.Single(e => e.weapon1 != 0);
            Assert.Equal(1, Data.user_equipments.Single(e => e.user_equipment_id == slot.weapon1).equipment_id);
            Assert.Equal(slot.user_unit_id, UserDataProxy.instance.GetUserEquipment(slot.weapon1).user_unit_id);
        }

        [Fact]
        public void CraftMakesTheRecipesEquipmentFromItsMaterials()
        {
            GameFlow.SignUpAndLoad();
            var gold = UserDataProxy.instance.user.gold;
            GameFlow.Goto("/Equipment/EquipmentCraft");
            GameFlow.Tap("RecipeBannerView(Clone)", 1);
            GameFlow.Tap("_craft/_SubmitButton", 4);
            Assert.Equal(new[] { 1, 1, 2, 4 }, Data.user_equipments.Select(e => e.equipment_id).OrderBy(x => x));
            Assert.Equal(3, Data.user_items.Single(i => i.item_id == 5).num); // 6 iron ore, 3 used
            Assert.Equal(gold - 500, UserDataProxy.instance.user.gold);
        }

        // A recipe that takes the same equipment in two slots, for a user who holds copies of it: each slot is given its own copy,
        // the craft goes through and uses up two of them.
        [Fact]
        public void CraftFillsTwoSlotsOfOneEquipmentFromTwoCopies()
        {
            GameFlow.SignUpAndLoad();
            var row = GameFlow.Server.State.Row("equipment_recipes", 1);
            row["equipment_2_id"] = 1;
            try
            {
                Master.EquipmentRecipes.GetById(1).equipment_2_id = 1;
                var swords = Data.user_equipments.Count(e => e.equipment_id == 1);
                GameFlow.Goto("/Equipment/EquipmentCraft");
                GameFlow.Tap("RecipeBannerView(Clone)", 1);
                GameFlow.Tap("_craft/_SubmitButton", 4);
                Assert.Equal(swords - 2, Data.user_equipments.Count(e => e.equipment_id == 1));
                Assert.Equal(1, Data.user_equipments.Count(e => e.equipment_id == 4));
            }
            finally
            {
                row.Remove("equipment_2_id");
            }
        }

        [Fact]
        public void EnhanceFeedsOnePieceToAnother()
        {
            GameFlow.SignUpAndLoad();
            GameFlow.Goto("/Equipment/EquipmentEnhance");
            GameFlow.Tap("EquipmentEnhance/SelectList(Clone)/_scroll/_container/UserEquipmentIconLarge(Clone)(Clone)", 1);
            GameFlow.Tap("_cell1", 1);
            GameFlow.Tap("UserEquipmentIconView(Clone)", 1);
            GameFlow.Tap("_submit", 1);
            GameFlow.Tap("_selected/_SubmitButton", 3);
            Assert.Equal(3, Data.user_equipments.Length);
            Assert.Equal(1, Data.user_equipments.Count(e => e.exp > 0));
            Assert.Equal(3, UserDataProxy.instance.userEquipment.Length);
        }

        [Fact]
        public void SellGivesGoldAndRefusesLockedEquipment()
        {
            GameFlow.SignUp();
            var gold = UserDataProxy.instance.user.gold;
            var locked = Data.user_equipments.First(e => e.equipment_id == 2);
            Steps.Request(new global::Network.Api.EquipmentLockRequest(locked.user_equipment_id, true));
            GameFlow.Goto("/Equipment/EquipmentSell");
            foreach (var icon in Object.FindObjectsOfType<Game.Scene.Equipment.UserEquipmentIconView>().Where(i => i.gameObject.activeInHierarchy && i.userEquipmentId != 0).ToList())
                Steps.Tap(icon.gameObject); // every cell: the locked one is refused
            GameFlow.Tap("_sell/_SubmitButton", 3);
            Assert.Contains(Data.user_equipments, e => e.user_equipment_id == locked.user_equipment_id);
            Assert.True(UserDataProxy.instance.user.gold > gold);
            // the server refuses a locked piece even when asked directly
            var direct = Fresh.Send(new global::Network.Api.EquipmentSellRequest(new[] { locked.user_equipment_id }));
            Assert.True(direct.IsError());
            Assert.Contains(Data.user_equipments, e => e.user_equipment_id == locked.user_equipment_id);
        }

        [Fact]
        public void CraftWithoutTheRecipesMaterialsIsRefused()
        {
            GameFlow.SignUp();
            var before = Data.user_equipments.Length;
            var gold = Data.user.gold;
            var leather = Data.user_equipments.First(e => e.equipment_id == 2).user_equipment_id;
            Assert.True(Fresh.Send(new global::Network.Api.EquipmentCreateRequest(1, new[] { leather })).IsError()); // wrong equipment
            Assert.True(Fresh.Send(new global::Network.Api.EquipmentCreateRequest(1, new long[0])).IsError()); // none
            Assert.Equal(before, Data.user_equipments.Length);
            Assert.Equal(gold, Data.user.gold);
        }
    }
}

/*
 * Extends the single-item purchase check dialog with a grid of icons, one for each reward slot of
 * the shop item. Initialize runs the base setup, then checks each of the five fixed slots and adds
 * an icon for every slot with a positive id, and repositions the grid last.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.Equipment;
using Game.Scene.UI;
using Master.Entity;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Shop
{
    /// <summary>
    /// 複数アイテム購入ダイアログ
    /// </summary>
    public class MultipleShopItemCheckDialog : SingleShopItemCheckDialog
    {
        [SerializeField]
        private UIGrid _grid = null;

        /// <summary>
        /// The new modifier hides the base Create; only a call made through this type loads the
        /// multi-item prefab.
        /// </summary>
        public new static MultipleShopItemCheckDialog Create()
        {
            return PrefabInstantiate.Create<MultipleShopItemCheckDialog>("Scene/Shop/MultipleShopItemCheckDialog");
        }

        /// <summary>
        /// Calls to Initialize add icons to the grid without clearing it, so it is meant to run
        /// once per dialog.
        /// </summary>
        public override void Initialize(ShopItemProxy item)
        {
            base.Initialize(item);
            ShopItem shopItem = item.shopItem;
            // Each slot is tested on its own, so an empty slot between filled ones is skipped and
            // leaves no gap in the grid.
            if (0 < shopItem.item_1_id)
            {
                AddIcon(shopItem.item_1_type, shopItem.item_1_id, shopItem.item_1_value);
            }
            if (0 < shopItem.item_2_id)
            {
                AddIcon(shopItem.item_2_type, shopItem.item_2_id, shopItem.item_2_value);
            }
            if (0 < shopItem.item_3_id)
            {
                AddIcon(shopItem.item_3_type, shopItem.item_3_id, shopItem.item_3_value);
            }
            if (0 < shopItem.item_4_id)
            {
                AddIcon(shopItem.item_4_type, shopItem.item_4_id, shopItem.item_4_value);
            }
            if (0 < shopItem.item_5_id)
            {
                AddIcon(shopItem.item_5_type, shopItem.item_5_id, shopItem.item_5_value);
            }
            // The grid is laid out once, after all icons have been added.
            _grid.Reposition();
        }

        /// <summary>
        /// Builds one large icon for a reward and parents it to the grid. Equipment uses a
        /// UserEquipment built from the slot id with fixed other fields, and its value is ignored.
        /// HC and SC show as item icons with the fixed ids -1 and -2 and the value as the count,
        /// ignoring the slot id. ITEM uses both the id and the value. Any other type adds nothing.
        /// </summary>
        private void AddIcon(ShopItemType type, int id, int val)
        {
            switch (type)
            {
                case ShopItemType.EQUIPMENT:
                    UserEquipmentIconView equipmentIcon = UserEquipmentIconView.CreateLarge();
                    equipmentIcon.Initialize(new UserEquipment(0, id, false, 0, 1, 0, false, 0));
                    equipmentIcon.transform.ResetTo(_grid);
                    break;
                case ShopItemType.HC:
                    CountUserItemIconView itemIcon = CountUserItemIconView.CreateLarge();
                    itemIcon.Initialize(new UserItem(-1, val));
                    itemIcon.transform.ResetTo(_grid);
                    break;
                case ShopItemType.ITEM:
                    CountUserItemIconView itemIcon2 = CountUserItemIconView.CreateLarge();
                    itemIcon2.Initialize(new UserItem(id, val));
                    itemIcon2.transform.ResetTo(_grid);
                    break;
                case ShopItemType.SC:
                    CountUserItemIconView itemIcon3 = CountUserItemIconView.CreateLarge();
                    itemIcon3.Initialize(new UserItem(-2, val));
                    itemIcon3.transform.ResetTo(_grid);
                    break;
                default:
                    break;
            }
        }
    }
}

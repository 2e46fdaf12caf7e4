/*
 * Notice dialog for a shop item that carries several rewards. Initialize sets the item name, fills
 * the prefab's info template with the reward type name, shows the overflow alert when asked,
 * requests the item icon from its asset bundle and adds one grid icon for every filled reward
 * slot. The reward icons follow the same per-type rules as the multiple-item check dialog.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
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
    /// 購入確認ダイアログ
    /// </summary>
    public class MultipleShopItemPurchaseDialog : CommonNotifyDialogView
    {
        [SerializeField]
        private UILabel _itemName = null;

        [SerializeField]
        private UITexture _itemIcon = null;

        [SerializeField]
        private UILabel _info = null;

        [SerializeField]
        private UILabel _overflowAlert = null;

        [SerializeField]
        private UIGrid _grid = null;

        public static MultipleShopItemPurchaseDialog Create()
        {
            return Engine.Platforms.Unity.PrefabInstantiate.Create<MultipleShopItemPurchaseDialog>("Scene/Shop/MultipleShopItemPurchaseDialog");
        }

        /// <summary>
        /// The info label's prefab text serves as the format template and is overwritten here, so
        /// Initialize must run once per instance.
        /// </summary>
        public virtual void Initialize(ShopItemProxy item, bool is_overflow)
        {
            _itemName.text = item.name;

            _info.text = string.Format(_info.text, item.rewardTypeName);

            // The overflow alert is optional in the prefab and is shown only when is_overflow is
            // true.
            if (null != _overflowAlert) {
                _overflowAlert.gameObject.SetActive(is_overflow);
            }

            ShopItem shopItem = item.shopItem;

            // The texture is set inside the fetch callback, which may run after Initialize
            // returns; the null check skips the assignment when there is no icon widget.
            AssetPool.instance.Fetch(item.bundleName, (obj) => {
                if (null != _itemIcon && obj.assets.ContainsKey(item.assetName)) {
                    _itemIcon.mainTexture = obj.assets[item.shopItem.iconId] as Texture;
                }
            });

            // The five slots are checked one by one, and only a positive id adds an icon; the grid
            // is repositioned once, after the last slot.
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
            _grid.Reposition();
        }

        /// <summary>
        /// One large icon per reward. Equipment gets a UserEquipment made from the slot id, with
        /// the value ignored. HC and SC use the fixed ids -1 and -2 with the value as the count.
        /// ITEM uses both the id and the value. Unknown types add nothing.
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

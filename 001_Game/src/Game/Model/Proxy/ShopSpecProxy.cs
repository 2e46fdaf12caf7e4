/*
 * Builds the list of purchasable entries for one shop and derives the shop's icon, point currency
 * and flags from it. The constructor collects the user's normal shop items and Hc shop items,
 * keeping only those that belong to this shop and fall inside their start/end window. It then
 * sorts the merged list by each entry's sort value. Every property scans that one list, which is
 * built once, so an entry that leaves its date window later stays until a new proxy is made.
 */
using System.Collections.Generic;
using UnityEngine;

using Network.Api;
using Master.Entity;
using Engine.Common;
using Master;


namespace Game.Model.Proxy
{
    public class ShopSpecProxy
    {

        private ShopSpec _spec;
        private List<ShopItemProxy> _items;
        /// <summary>
        /// user_shop_items may be null, and then only Hc entries are added; null entries and ids
        /// missing from the master ShopItems table are skipped before GetById is called.
        /// </summary>
        public ShopSpecProxy(ShopSpec _spec)
        {
            this._spec = _spec;
            this._items = new List<ShopItemProxy>();

            UserShopItem[] userShopItem = Singleton<UserDataProxy>.instance.userData.user_shop_items;
            if (userShopItem != null)
            {
                foreach (UserShopItem item in userShopItem)
                {
                    if (item == null) continue;
                    if (!Master.ShopItems.Dictionary.ContainsKey(item.shop_item_id)) continue;

                    ShopItem shItem = Master.ShopItems.GetById(item.shop_item_id);
                    if (shItem.shop_id != this._spec.id) continue;
                    if (!Game.Utility.DateUtility.WithInStartEnd(shItem.start_date, shItem.end_date)) continue;

                    this._items.Add(new ShopItemProxy(shItem));
                }
            }

            {
                UserHcShopItem[] userHcShopItems = Singleton<UserDataProxy>.instance.userData.user_hc_shop_items;
                // Hc entries are kept only when enabled, for this shop and within their date
                // window; they are wrapped as UserShopItemProxy and stored in the same list as the
                // ShopItemProxy entries.
                if (!userHcShopItems.IsNullOrEmpty()) { 
                    foreach (UserHcShopItem userHcShopItem in userHcShopItems)
                    {
                        if (userHcShopItem == null || !userHcShopItem.enable || userHcShopItem.hcShopItem.shop_id != this._spec.id) continue;
                        if (!Game.Utility.DateUtility.WithInStartEnd(userHcShopItem.hcShopItem.start_date, userHcShopItem.hcShopItem.end_date)) continue;

                        this._items.Add(new UserShopItemProxy(userHcShopItem));
                    }
                }
                // Sorting happens after both sources are merged, so normal and Hc entries are
                // ordered together by sort, with true as the Sort extension's flag.
                this._items = this._items.Sort(true, new System.Func<ShopItemProxy, int>[] { obj => obj.sort });
            }
        }

        public List<ShopItemProxy> items
        {
            get
            {
                return this._items;
            }
        }

        public ShopSpec model
        {
            get
            {
                return this._spec;
            }
        }

        public bool hasHcShopItem
        {
            get
            {
                // True as soon as any entry carries an Hc shop item; an empty list gives false.
                foreach (ShopItemProxy item in _items)
                {
                    if (item.hcShopItem != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool hasLottery
        {
            get
            {
                foreach (ShopItemProxy item in _items)
                {
                    // Entries without a normal shop item, such as Hc entries, are ignored, and a
                    // weight of 0 or below does not count.
                    if (item.shopItem != null && 0 < item.shopItem.dairy_lottery_weight)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public string iconName
        {
            get
            {
                // Shop type takes precedence over contents: HC and SPECIAL shops return fixed
                // icons without looking at items.
                if (_spec.type == ShopType.HC)
                {
                    return "ico_hc";
                }

                if (_spec.type == ShopType.SPECIAL)
                {
                    return "ico_shop_special";
                }

                // The first entry in sorted order that is priced in a point-type item decides the
                // icon. Entries priced in other item types are passed over, and a shop with no
                // such entry falls back to the default icon name.
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].priceItemType == ShopItemType.ITEM)
                    {
                        if (Master.Items.GetById(_items[i].priceItemId).type == ItemType.CHARACTER_POINT)
                        {
                            return "ico_advent_point";
                        }
                        else if (Master.Items.GetById(_items[i].priceItemId).type == ItemType.DUNGEON_POINT)
                        {
                            return "ico_s_traverse_point";
                        }
                        else if (Master.Items.GetById(_items[i].priceItemId).type == ItemType.FRIEND_POINT)
                        {
                            return "ico_s_friend_point";
                        }
                        else { continue; }
                    }
                }

                return "dummy_drop_item_normal";
            }
        }

        public bool isPointShop
        {
            get
            {
                // Any Hc entry makes the shop a non-point shop whatever else it sells; otherwise
                // one entry priced in a point-type item is enough.
                if (hasHcShopItem)
                {
                    return false;
                }
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].priceItemType == ShopItemType.ITEM)
                    {
                        Master.Entity.Item item = Master.Items.GetById(_items[i].priceItemId);
                        if (item.type == ItemType.CHARACTER_POINT)
                        {
                            return true;
                        }
                        else if (item.type == ItemType.DUNGEON_POINT)
                        {

                            return true;
                        }
                        else if (item.type == ItemType.FRIEND_POINT)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public string pointName
        {
            get
            {
                if (hasHcShopItem)
                {
                    return string.Empty;
                }

                // Mirrors isPointShop: the display name comes from the first entry priced in a
                // point-type item, and an empty string means the shop has no point currency.
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].priceItemType == ShopItemType.ITEM)
                    {
                        Master.Entity.Item item = Master.Items.GetById(_items[i].priceItemId);
                        if (item.type == ItemType.CHARACTER_POINT)
                        {
                            return item.type.GetDisplayName();
                        }
                        else if (item.type == ItemType.DUNGEON_POINT)
                        {
                            return item.type.GetDisplayName();
                        }
                        else if (item.type == ItemType.FRIEND_POINT)
                        {
                            return item.type.GetDisplayName();
                        }
                    }
                }

                return string.Empty;
            }
        }

        public int pointValue
        {
            get
            {
                if (hasHcShopItem)
                {
                    return 0;
                }

                // Unlike pointName, the first item-priced entry decides here whatever its item
                // type. The result is how many of that price item the user holds, or 0 when the
                // master item or the user's item record is missing.
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].priceItemType == ShopItemType.ITEM)
                    {
                        Master.Entity.Item item = Master.Items.GetById(_items[i].priceItemId);
                        if (item == null)
                        {
                            return 0;
                        }
                        UserItemProxy userItem = Singleton<UserDataProxy>.instance.GetUserItemProxy(item.id);
                        if (userItem == null)
                        {
                            return 0;
                        }
                        return userItem.userItem.num;
                    }
                }

                return 0;
            }
        }
    }
}

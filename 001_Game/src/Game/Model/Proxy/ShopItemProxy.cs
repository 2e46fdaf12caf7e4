/*
 * Presents two kinds of shop record through one set of properties. A ShopItem is priced in items,
 * soft currency or hard currency; an HcShopItem is priced in real money. Each constructor sets
 * only one record, and each property reads the hc record when it is set, otherwise the ShopItem.
 * Several properties mix in live data from UserDataProxy.instance: purchase counts, the store
 * price, the player's balance and the player's start time used to cap the end date.
 * UserShopItemProxy wraps a user's hc shop entry and passes its hc record to the base.
 */
using UnityEngine;
using Network.Api;
using Master.Entity;
using Master;
using Engine.Common;
using System;
using Game.Utility;

namespace Game.Model.Proxy
{
    public class UserShopItemProxy : ShopItemProxy
    {
        /// <summary>
        /// The base receives the nested hc record, so every base property takes the hc branch. The
        /// user entry is kept alongside it.
        /// </summary>
        public UserShopItemProxy(UserHcShopItem _userHcShopItem) : base(_userHcShopItem.hcShopItem)
        {
            this._userHcShopItem = _userHcShopItem;
        }

        private UserHcShopItem _userHcShopItem;
        public UserHcShopItem userHcShopItem
        {
            get { return _userHcShopItem; }
        }
    }

    public class ShopItemProxy
    {

        public ShopItemProxy(ShopItem _shopItem)
        {
            this._shopItem = _shopItem;
        }
        public ShopItemProxy(HcShopItem _hcShopItem)
        {
            this._hcShopItem = _hcShopItem;
        }
        private ShopItem _shopItem;
        public ShopItem shopItem
        {
            get { return _shopItem; }
        }

        private HcShopItem _hcShopItem;
        public HcShopItem hcShopItem
        {
            get { return _hcShopItem; }
        }


        public string name
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return this._hcShopItem.name;
                }
                else
                {
                    return this._shopItem.name;
                }
            }
        }

        public string bundleName
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return this._hcShopItem.bundleName;
                }
                else
                {
                    return this._shopItem.bundleName;
                }
            }
        }

        public string assetName
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return this._hcShopItem.iconId;

                }
                else
                {
                    return this._shopItem.iconId;
                }
            }
        }

        public uint startDate
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return this._hcShopItem.start_date;
                }
                else
                {
                    return this._shopItem.start_date;
                }
            }
        }

        /// <summary>
        /// For items limited to a number of days after the player started, the limit is the value
        /// DateUtility.GetPeriodDaysUtcTime gives for gamestarted_at and start_period_days + 1. A
        /// nonzero end_date at or before that limit is returned instead; when end_date is 0, the
        /// computed limit is returned.
        /// </summary>
        public uint endDate
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    if (0 < _hcShopItem.start_period_days)
                    {
                        uint tmpMaxEndTime = DateUtility.GetPeriodDaysUtcTime(UserDataProxy.instance.user.gamestarted_at, _hcShopItem.start_period_days + 1);
                        if (tmpMaxEndTime >= _hcShopItem.end_date && _hcShopItem.end_date != 0)
                        {
                            return _hcShopItem.end_date;
                        }
                        return tmpMaxEndTime;
                    }
                    else
                    {
                        return this._hcShopItem.end_date;
                    }
                }
                else
                {
                    // Same capping rule as the hc branch, applied to the ShopItem's own period and
                    // end date.
                    if (0 < _shopItem.start_period_days)
                    {
                        uint tmpMaxEndTime = DateUtility.GetPeriodDaysUtcTime(UserDataProxy.instance.user.gamestarted_at, _shopItem.start_period_days + 1);
                        if (tmpMaxEndTime >= _shopItem.end_date && _shopItem.end_date != 0)
                        {
                            return _shopItem.end_date;
                        }
                        return tmpMaxEndTime;
                    }
                    else
                    {
                        return this._shopItem.end_date;
                    }
                }
            }
        }

        public int salebleNum
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return this._hcShopItem.saleble_num;
                }
                else
                {
                    return this._shopItem.saleble_num;
                }
            }
        }

        /// <summary>
        /// Hc items report 0. A ShopItem reports the value in its first reward slot.
        /// </summary>
        public int rewardQuantity
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return 0;
                }
                else
                {
                    return this._shopItem.item_1_value;
                }
            }
        }

        /// <summary>
        /// luckyBoxId is only nonzero for hc items, so the lucky-box text takes precedence over the
        /// plain hc text. A ShopItem's name comes from the type of a temporary InventoryProxy built
        /// from reward slot 1.
        /// </summary>
        public string rewardTypeName
        {
            get
            {
                if (0 < luckyBoxId)
                {
                    return "幸運のツボ";//仕様: 文言は規定
                }
                else if (this._hcShopItem != null)
                {
                    return "精霊石";
                }
                else
                {
                    var tmpBuyItem = new InventoryProxy(_shopItem.item_1_type, _shopItem.item_1_id, _shopItem.item_1_value);
                    return tmpBuyItem.type.GetName();
                }
            }
        }

        /// <summary>
        /// The purchase count is found by matching the id in the user's hc or normal purchase list.
        /// It is 0 when no entry matches.
        /// </summary>
        public int saledNum
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    foreach (var userHcShopItem in UserDataProxy.instance.userHcShopItem)
                    {
                        if (userHcShopItem.hc_shop_item_id == _hcShopItem.id)
                        {
                            return userHcShopItem.num;
                        }
                    }
                    return 0;
                }
                else
                {
                    foreach (var userShopItem in UserDataProxy.instance.userShopItem)
                    {
                        if (userShopItem.shop_item_id == _shopItem.id)
                        {
                            return userShopItem.num;
                        }
                    }
                    return 0;
                }
            }
        }

        public bool hasUnit
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return false;
                }
                else if (_shopItem.item_1_type == ShopItemType.UNIT)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// For hc items the price comes from the first user hc entry with the same id. For a
        /// ShopItem it is price_value.
        /// </summary>
        public int priceValue
        {
            get
            {
                if (_hcShopItem != null)
                {
                    foreach (var userHcShopItem in UserDataProxy.instance.userHcShopItem)
                    {
                        if (userHcShopItem.hc_shop_item_id == _hcShopItem.id)
                        {
                            return userHcShopItem.price_google;
                        }
                    }
                }
                return _shopItem.price_value;
            }
        }

        public int sort
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return _hcShopItem.sort;
                }
                else
                {
                    return this._shopItem.sort;
                }
            }
        }

        /// <summary>
        /// A ShopItem with a positive second reward id counts as multi-reward. Hc items always
        /// count as single.
        /// </summary>
        public bool isSingleReward
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return true;
                }
                else
                {
                    if (0 < _shopItem.item_2_id)
                    {
                        return false;
                    }
                    return true;
                }
            }
        }

        public int luckyBoxId
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return _hcShopItem.lucky_box_id;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Hc items throw here, so check priceItemTypeIsMoney before reading this.
        /// </summary>
        public ShopItemType priceItemType
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    throw new Exception();
                }
                else
                {
                    return this._shopItem.price_item_type;
                }
            }
        }

        /// <summary>
        /// True exactly when the hc record is set, meaning the item is priced in real money.
        /// </summary>
        public bool priceItemTypeIsMoney
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return true;
                }
                return false;
            }
        }

        public bool priceItemTypeIsHc
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return false;
                }
                else if (_shopItem.price_item_type == ShopItemType.HC)
                {
                    return true;
                }
                return false;
            }
        }

        public int priceItemId
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return 0;
                }
                else
                {
                    return this._shopItem.price_item_id;
                }
            }
        }

        /// <summary>
        /// The player's balance in the price currency: the owned item count, gold for SC, or
        /// totalGem for HC. An unowned item or any other price type gives 0. Hc items return
        /// int.MaxValue, which no int price can exceed.
        /// </summary>
        public int userPriceValue
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return int.MaxValue;
                }

                switch (_shopItem.price_item_type)
                {
                    case ShopItemType.ITEM:
                        UserItemProxy itemProxy = null;
                        itemProxy = UserDataProxy.instance.GetUserItemProxy(_shopItem.price_item_id);
                        if (itemProxy != null)
                        {
                            return itemProxy.userItem.num;
                        }
                        break;
                    case ShopItemType.SC:
                        return UserDataProxy.instance.user.gold;
                    case ShopItemType.HC:
                        return UserDataProxy.instance.user.totalGem;
                }
                return 0;
            }
        }

        /// <summary>
        /// Only item-priced ShopItems have a name; it is taken from the item master entry for
        /// price_item_id.
        /// </summary>
        public string priceName
        {
            get
            {
                if (_shopItem != null && _shopItem.price_item_type == ShopItemType.ITEM)
                {
                    var tmpItem = Items.GetById(_shopItem.price_item_id);
                    return ItemTypeExtensions.GetDisplayName(tmpItem.type);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup as priceName, but it returns the short form of the item type's name.
        /// </summary>
        public string priceShortName
        {
            get
            {
                if (_shopItem != null && _shopItem.price_item_type == ShopItemType.ITEM)
                {
                    var tmpItem = Items.GetById(_shopItem.price_item_id);

                    return ItemTypeExtensions.GetShortName(tmpItem.type);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Icon sprite name by price kind. For item prices only three item types map to icons; any
        /// other item type or price type gives an empty string.
        /// </summary>
        public string priceIconName
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return "ico_money_mark";
                }
                else if (_shopItem != null)
                {
                    if (_shopItem.price_item_type == ShopItemType.HC)
                    {
                        return "ico_hc";
                    }
                    else if (_shopItem.price_item_type == ShopItemType.SC)
                    {
                        return "ico_sc_coin";
                    }
                    else if (_shopItem.price_item_type == ShopItemType.ITEM)
                    {
                        if (Items.GetById(_shopItem.price_item_id).type == ItemType.CHARACTER_POINT)
                        {
                            return "ico_advent_point";
                        }
                        else if (Items.GetById(_shopItem.price_item_id).type == ItemType.DUNGEON_POINT)
                        {
                            return "ico_s_traverse_point";
                        }
                        else if(Items.GetById(_shopItem.price_item_id).type == ItemType.FRIEND_POINT)
                        {
                            return "ico_s_friend_point";
                        }
                    }
                }

                return string.Empty;
            }
        }

        public string seal
        {
            get
            {
                if (this._hcShopItem != null)
                {
                    return this._hcShopItem.seal;
                }
                else
                {
                    return this._shopItem.seal;
                }
            }
        }

        public override string ToString()
        {
            if (this._hcShopItem != null)
            {
                return this._hcShopItem.ToString();
            }
            else
            {
                return this._shopItem.ToString();
            }
        }
    }
}

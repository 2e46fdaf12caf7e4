/*
 * Turns a user's login bonus record into a per-day view of its reward calendar. The constructor
 * looks up the master LoginBonus. period counts its filled reward slots, todayIndex maps the
 * user's login day count onto those slots, and GetStatus marks each slot as today's, already
 * received or still to come. proxyList builds one LoginBonusItemProxy per master slot, each
 * holding an InventoryProxy for its reward, and GetProxy picks one of them by day index. Members
 * that read the master record need enable to be true.
 */
using Master.Entity;
using Network.Api;
using UnityEngine;
using Master;

namespace Game.Model.Proxy
{
    public class UserLoginBonusProxy
    {
        private global::Network.Api.UserLoginBonus userLoginBonus;
        /// <summary>
        /// Null when the master has no bonus with this id. enable reports that case; period, name
        /// and proxyList dereference this field, so they need enable to be true first.
        /// </summary>
        private LoginBonus _master;

        public UserLoginBonusProxy(global::Network.Api.UserLoginBonus userLoginBonus)
        {

            this.userLoginBonus = userLoginBonus;

            _master = Master.LoginBonuses.GetByIdSafe(userLoginBonus.login_bonus_id);
        }

        public int login_bonus_id
        {
            get { return userLoginBonus.login_bonus_id; }
        }

        /// <summary>
        /// Counts the filled slots up to the first one of type NONE, giving a value from 0 to 10.
        /// Slots after a NONE are not counted, so a bonus with slots 1 to 7 filled has a period of
        /// 7.
        /// </summary>
        public int period
        {
            get
            {
                if (_master.item_1_type == ShopItemType.NONE)
                {
                    return 0;
                }

                if (_master.item_2_type == ShopItemType.NONE)
                {
                    return 1;
                }

                if (_master.item_3_type == ShopItemType.NONE)
                {
                    return 2;
                }

                if (_master.item_4_type == ShopItemType.NONE)
                {
                    return 3;
                }
                if (_master.item_5_type == ShopItemType.NONE)
                {
                    return 4;
                }

                if (_master.item_6_type == ShopItemType.NONE)
                {
                    return 5;
                }

                if (_master.item_7_type == ShopItemType.NONE)
                {
                    return 6;
                }

                if (_master.item_8_type == ShopItemType.NONE)
                {
                    return 7;
                }

                if (_master.item_9_type == ShopItemType.NONE)
                {
                    return 8;
                }

                if (_master.item_10_type == ShopItemType.NONE)
                {
                    return 9;
                }

                return 10;
            }
        }

        /// <summary>
        /// 今日のインデックス
        /// </summary>
        public int todayIndex
        {
            get
            {
                // ログインボーナスが不正な場合は常に0を返す
                if(0 >= userLoginBonus.login_days)
                {
                    return 0;
                }
                
                // period must be above zero here, because the remainder divides by it. Since
                // login_days is positive, the remainder is never negative and the clamp returns it
                // unchanged.
                int tempIndex = Mathf.Clamp(
                    userLoginBonus.login_days % period,
                    0,
                    userLoginBonus.login_days % period
                );
                
                // 今日がログインボーナスの最終日を示している場合
                if(0 == tempIndex)
                {
                    // periodから-1引いた数を返す
                    return period - 1;
                }
                else
                {
                    // With period 7, login day 9 gives remainder 2 and index 1. Login day 7 or 14
                    // gives remainder 0, which is handled above as the last slot, index 6.
                    return tempIndex - 1;
                }
            }
        }
        
        /// <summary>
        /// 受け取り日付インデックス
        /// </summary>
        public int receivedDayIndex
        {
            get
            {
                // Index of the day before today. It is -1 when todayIndex is 0, which makes
                // GetStatus mark no day as received.
                return todayIndex - 1;
            }
        }
        
        /// <summary>
        /// 有効な状態であるか
        /// </summary>
        public bool enable
        {
            get
            {
                if (_master == null) 
                {
                    return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// 受け取り済みであるか
        /// </summary>
        public bool received
        {
            get
            {
                // Received means the received day count has caught up with the login day count,
                // for example 5 and 5. Any difference, in either direction, reads as not received.
                if(userLoginBonus.login_days == userLoginBonus.received_days)
                {
                    return true;
                }
                return false;
            }
        }
        
        public string name
        {
            get
            {
                return _master.name;
            }
        }

        /// <summary>
        /// Rebuilt on every read: ten items, one per master slot, each given its status from
        /// GetStatus. Slots of type NONE still get an entry, but with a null model, so the array
        /// always has ten entries even when period is smaller.
        /// </summary>
        public LoginBonusItemProxy[] proxyList
        {
            get
            {
                System.Collections.Generic.List<LoginBonusItemProxy> list = new System.Collections.Generic.List<LoginBonusItemProxy>();

                LoginBonusItemProxy item_1 = new LoginBonusItemProxy(
                    0, _master.item_1_id, _master.item_1_value, _master.item_1_type);

                if (item_1 != null)
                {
                    item_1.status = this.GetStatus(item_1.dateIndex);
                    list.Add(item_1);
                }

                LoginBonusItemProxy item_2 = new LoginBonusItemProxy(
                    1, _master.item_2_id, _master.item_2_value, _master.item_2_type);
                if (item_2 != null)
                {
                    item_2.status = this.GetStatus(item_2.dateIndex);
                    list.Add(item_2);
                }

                LoginBonusItemProxy item_3 = new LoginBonusItemProxy(
                    2, _master.item_3_id, _master.item_3_value, _master.item_3_type);
                if (item_3 != null)
                {
                    item_3.status = this.GetStatus(item_3.dateIndex);
                    list.Add(item_3);
                }

                LoginBonusItemProxy item_4 = new LoginBonusItemProxy(
                    3, _master.item_4_id, _master.item_4_value, _master.item_4_type);
                if (item_4 != null)
                {
                    item_4.status = this.GetStatus(item_4.dateIndex);
                    list.Add(item_4);
                }

                LoginBonusItemProxy item_5 = new LoginBonusItemProxy(
                    4, _master.item_5_id, _master.item_5_value, _master.item_5_type);
                if (item_5 != null)
                {
                    item_5.status = this.GetStatus(item_5.dateIndex);
                    list.Add(item_5);
                }

                LoginBonusItemProxy item_6 = new LoginBonusItemProxy(
                    5, _master.item_6_id, _master.item_6_value, _master.item_6_type);
                if (item_6 != null)
                {
                    item_6.status = this.GetStatus(item_6.dateIndex);
                    list.Add(item_6);
                }

                LoginBonusItemProxy item_7 = new LoginBonusItemProxy(
                    6, _master.item_7_id, _master.item_7_value, _master.item_7_type);
                if (item_7 != null)
                {
                    item_7.status = this.GetStatus(item_7.dateIndex);
                    list.Add(item_7);
                }

                LoginBonusItemProxy item_8 = new LoginBonusItemProxy(
                    7, _master.item_8_id, _master.item_8_value, _master.item_8_type);
                if (item_8 != null)
                {
                    item_8.status = this.GetStatus(item_8.dateIndex);
                    list.Add(item_8);
                }

                LoginBonusItemProxy item_9 = new LoginBonusItemProxy(
                    8, _master.item_9_id, _master.item_9_value, _master.item_9_type);
                if (item_9 != null)
                {
                    item_9.status = this.GetStatus(item_9.dateIndex);
                    list.Add(item_9);
                }

                LoginBonusItemProxy item_10 = new LoginBonusItemProxy(
                    9, _master.item_10_id, _master.item_10_value, _master.item_10_type);
                if (item_10 != null)
                {
                    item_10.status = this.GetStatus(item_10.dateIndex);
                    list.Add(item_10);
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// Compares a slot index with todayIndex. Today's slot is CLEAR, earlier slots are RECEIVED
        /// only when todayIndex is above 0, and the rest are ENABLE. With todayIndex 2, slots 0 and
        /// 1 are RECEIVED, slot 2 is CLEAR and slots 3 to 9 are ENABLE. With todayIndex 0, only
        /// slot 0 is CLEAR.
        /// </summary>
        private global::Network.Api.LoginBonusStatusType GetStatus(int dateIndex)
        {
            global::Network.Api.LoginBonusStatusType status;

            if(dateIndex == todayIndex)
            {
                status = global::Network.Api.LoginBonusStatusType.CLEAR;
            }
            else if(0 < todayIndex && dateIndex <= receivedDayIndex)
            {
                status = global::Network.Api.LoginBonusStatusType.RECEIVED;
            }
            else
            {
                status = global::Network.Api.LoginBonusStatusType.ENABLE;
            }

            return status;
        }

        /// <summary>
        /// Builds the full array twice per call, once for the null check and once for the lookup. A
        /// negative dayIndex is clamped to 0, but there is no upper clamp, so an index above 9
        /// falls outside the array.
        /// </summary>
        public LoginBonusItemProxy GetProxy(int dayIndex)
        {
            if (proxyList != null)
            {
                return proxyList[Mathf.Clamp(dayIndex, 0, dayIndex)];
            }
            return null;
        }
    }

    public class LoginBonusItemProxy
    {
        public int dateIndex;
        public InventoryProxy model;
        public global::Network.Api.LoginBonusStatusType status;

        /// <summary>
        /// Wraps one reward slot. Unit, equipment and item slots look up their master entity by id,
        /// and SC and HC become gold and gem amounts named through GetName. Any other type,
        /// including NONE, leaves model null.
        /// </summary>
        public LoginBonusItemProxy(int dateIndex, int id, int value, ShopItemType item_type)
        {
            this.dateIndex = dateIndex;
            model = null;
            switch (item_type)
            {
                
                case ShopItemType.UNIT:
                    Unit unit = Units.GetById(id);
                    model = new InventoryProxy(unit, value);
                    break;
                case ShopItemType.EQUIPMENT:
                    Equipment equipment = Equipments.GetById(id);
                    model = new InventoryProxy(equipment, value);
                    break;
                case ShopItemType.ITEM:
                    Item item = Items.GetById(id);
                    model = new InventoryProxy(item, value);
                    break;
                case ShopItemType.SC:
                    model = new InventoryProxy(InventoryProxy.InventoryType.GOLD, value);
                    model.name = model.GetName();
                    break;
                case ShopItemType.HC:
                    model = new InventoryProxy(InventoryProxy.InventoryType.GEM, value);
                    model.name = model.GetName();
                    break;

            }
        }
    }
}

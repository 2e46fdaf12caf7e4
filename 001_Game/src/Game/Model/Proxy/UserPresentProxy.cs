/*
 * Represents one present for display, built either from a pending UserPresent or from a
 * UserPresentHistory entry. Each constructor sets only its own field, and passing null leaves both
 * unset. When the record carries an item, an InventoryProxy is built from it and supplies the
 * name, quantity, label and gacha ticket check. flavor, expiredDate and receivedDate fall back to
 * an empty string for the kind of record that lacks them. present and isExpired read _userPresent
 * directly, so they need the pending-present constructor.
 */
using Engine.Common;
using UnityEngine;
using Master.Entity;
using Game.Utility;
using Network.Api;

namespace Game.Model.Proxy
{
    public class UserPresentProxy
    {
        public global::Network.Api.UserPresent _userPresent;
        public global::Network.Api.UserPresentHistory _userPresentHistory;
        public InventoryProxy _inventoryProxy;

        public UserPresentProxy(global::Network.Api.UserPresent userPresent)
        {
            if (userPresent == null)
            {
                return;
            }

            _userPresent = userPresent;
            if (_userPresent.item != null)
            {
                _inventoryProxy = new InventoryProxy(_userPresent.item);
            }
        }

        public UserPresentProxy(global::Network.Api.UserPresentHistory userPresentHistory)
        {
            if (userPresentHistory == null)
            {
                return;
            }

            _userPresentHistory = userPresentHistory;
            if (userPresentHistory.item != null)
            {
                _inventoryProxy = new InventoryProxy(_userPresentHistory.item);
            }
        }

        public PresentItem present
        {
            get { return Master.PresentItems.GetById(_userPresent.present_item_id); }
        }

        public InventoryProxy inventory
        {
            get { return _inventoryProxy; }
        }
        
        /// <summary>
        /// Returns 0 for a history entry or a null present, since only pending presents carry an
        /// id.
        /// </summary>
        public long userPresentId
        {
            get
            {
                if (_userPresent == null)
                {
                    return 0;
                }

                return _userPresent.user_present_id;
            }
        }
        
        public string name
        {
            get
            {
                if (_inventoryProxy != null)
                {
                    return _inventoryProxy.name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// A pending present's flavor takes priority; a history entry's flavor is used only when no
        /// pending present was given.
        /// </summary>
        public string flavor
        {
            get
            {
                if (_userPresent != null)
                {
                    return _userPresent.flavor;
                }

                if (_userPresentHistory != null)
                {
                    return _userPresentHistory.flavor;
                }

                return string.Empty;
            }
        }
        
        /// <summary>
        /// Quantity is 0 when the record carried no item.
        /// </summary>
        public int quantity
        {
            get
            {
                if (_inventoryProxy == null)
                {
                    return 0;
                }

                return _inventoryProxy.quantity;
            }
        }

        public bool isExpired
        {
            get
            {
                uint nowTime = DateUtility.NowUtcUnixTime();
                // The present counts as expired from the second its expiry time is reached, not
                // only after that second.
                if (nowTime >= _userPresent.expired_at)
                {
                    return true;
                }
                return false;
            }
        }

        public string expiredDate
        {
            get
            {
                if (_userPresent != null)
                {
                    return DateUtility.GetRemainingTimeString(_userPresent.expired_at);
                }

                return string.Empty;
            }
        }

        public string receivedDate
        {
            get
            {
                if (_userPresentHistory != null)
                {
                    return DateUtility.GetDateTimeStringYYYYMD(DateUtility.ToDateTime(_userPresentHistory.received_at));
                }

                return  string.Empty;
            }
        }

        public string GetLabel()
        {
            if (_inventoryProxy == null)
            {
                return string.Empty;
            }

            return _inventoryProxy.GetLabel();
        }


        /// <summary>
        /// Returns the master Item only when the inventory is of type ITEM and its entity is an
        /// Item whose type is GACHA_TICKET. Every other case, including having no inventory,
        /// returns null.
        /// </summary>
        public Master.Entity.Item GetGachaTicket()
        {
            if (inventory == null)
            {
                return null;
            }
            if (inventory.type != InventoryProxy.InventoryType.ITEM || inventory.inventory == null)
            {
                return null;
            }
            Master.Entity.Item itemModel = inventory.inventory as Master.Entity.Item;
            if(itemModel == null || itemModel.type != Master.Entity.ItemType.GACHA_TICKET )
            {
                return null;
            }
            return itemModel;
        }
    }
}

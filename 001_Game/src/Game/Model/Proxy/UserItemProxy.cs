/*
 * Wraps a network UserItem, either passed in directly or built from an item id and a count that
 * defaults to 0, and looks up its master Item by id on each read.
 */
using Engine.Common;
using Master.Entity;

namespace Game.Model.Proxy
{
    public class UserItemProxy
    {
        private global::Network.Api.UserItem _userItem;

        private ItemRoleProxy _roleProxy;

        public UserItemProxy(global::Network.Api.UserItem _userItem){
            this._userItem = _userItem;
        }
        public UserItemProxy(int _itemid, int count = 0)
        {
            this._userItem = new global::Network.Api.UserItem(_itemid, count);
        }

        public global::Network.Api.UserItem userItem
        {
            get { return _userItem; }
        }

        public int itemId
        {
            get { return _userItem.item_id; }
        }

        public Item item
        {
            get { return Master.Items.GetById(_userItem.item_id); }
        }

        public IRoleProxy roleProxy 
        {
            get
            {
                // Builds a new ItemRoleProxy from the current master item on every read and stores
                // the latest one in _roleProxy.
                return _roleProxy = new ItemRoleProxy(item);
            }
            
        }


    }
}

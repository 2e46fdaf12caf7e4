/*
 * Shows an item as a large tile. The tile wraps one UserItemIconSmallView that it creates lazily
 * and reuses on later calls. Initialize places the small icon under the anchor and shows the
 * item's name. model is read through the inner icon, so Initialize must have run before model is
 * used.
 */
using System;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;

namespace Game.Scene.UI
{
    public class UserItemIconLargeView : InteractionView, IInventoryIconView<global::Network.Api.UserItem>
    {
        [SerializeField] private UILabel _nameLabel;

        [SerializeField] private UnityEngine.Transform _iconAnchor;
        [SerializeField] private UISprite _black;

        private UserItemIconSmallView _icon;

        static public UserItemIconLargeView Create()
        {
            var prefab = UnityEngine.Resources.Load<UserItemIconLargeView>("Scene/UI/InventoryIcon/UserItemIconLarge");
            var obj = UnityEngine.Object.Instantiate(prefab);
            obj.SetActive(true);

            return obj;
        }

        public global::Network.Api.UserItem model
        {
            get
            {
                return _icon.model;
            }
        }

        public void Initialize(global::Network.Api.UserItem inventory, TaskExecutor te = null)
        {
            if(null == _icon)
                _icon = UserItemIconSmallView.Create();

            _icon.inputTransfer = this;
            _icon.Initialize(inventory, te);

            _icon.transform.ResetTo(_iconAnchor);

            // The name is read after the inner Initialize because model comes from _icon.
            _nameLabel.text = model.Item.name;
        }
        
        public void ResetTo(Transform parent)
        {
            base.transform.ResetTo(parent);
        }

        /// <summary>
        /// The offset is added after the reset to the parent, in local units, with z left
        /// unchanged.
        /// </summary>
        public void ResetTo(Transform parent, Vector2 offset)
        {
            base.transform.ResetTo(parent);
            base.transform.localPosition += new Vector3(offset.x, offset.y, 0);
        }

        /// <summary>
        /// Disable only turns on the black overlay sprite and Enable turns it off; neither changes
        /// input handling in this class.
        /// </summary>
        public void Disable()
        {
            _black.enabled = true;
        }

        public void Enable()
        {
            _black.enabled = false;
        }
    }
}

/*
 * Renders a small item icon. Initialize stores the item and shows a rarity badge for equipment
 * materials or a role badge for enhancer and evolve materials. It then loads the texture
 * asynchronously from AssetPool. Item ids -1 and -2 use the "ico_gem" and "ico_gold" entries of
 * the "common_icon" bundle; other items use their own icon asset name. Load callbacks check
 * _texture because the view may be destroyed before loading finishes.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Master.Entity;

namespace Game.Scene.UI
{
    /// <summary>
    /// 道具アイコン (小)
    /// </summary>
    public class UserItemIconSmallView : InteractionView, IInventoryIconView<global::Network.Api.UserItem>
    {
        private global::Network.Api.UserItem _model;

        [SerializeField] private RarityIconView _rartyIconView;
        [SerializeField] private RoleIconView _roleIconView;
        [SerializeField] private UITexture _texture;
        [SerializeField] private UISprite _black;

        static public UserItemIconSmallView Create()
        {
            var prefab = Resources.Load<UserItemIconSmallView>("Scene/UI/InventoryIcon/UserItemIconSmall");
            var obj = Instantiate(prefab);
            obj.SetActive(true);

            return obj;
        }

        public global::Network.Api.UserItem model
        {
            get
            {
                return _model;
            }
        }

        /// <summary>
        /// Update image and etc with model.
        /// </summary>
        public void Initialize(global::Network.Api.UserItem inventory, TaskExecutor te = null)
        {
            _model = inventory;

            // Both badges are hidden first so that a reused icon does not keep the previous item's
            // badge.
            _rartyIconView.SetActive(false);
            if (_model.Item.type == ItemType.EQUIPMENT_MATERIAL)
            {
                // For equipment materials, param_1 is passed as the rarity.
                _rartyIconView.UpdateRarity(_model.Item.param_1);
                _rartyIconView.SetActive(true);
            }

            _roleIconView.SetActive(false);
            if (_model.Item.type == ItemType.ENHANCER_MATERIAL || _model.Item.type == ItemType.EVOLVE_MATERIAL)
            {
                _roleIconView.UpdateIcon(_model.Item);
                _roleIconView.SetActive(true);
            }

            // The texture is cleared before loading so the previous item's image does not show
            // while the new one loads. An item with no icon name keeps an empty texture.
            _texture.mainTexture = null;
            if (inventory.item_id == -1)
            {
                AssetPool.instance.Load("common_icon", obj =>
                {
                    // A destroyed Unity object compares equal to null, so this skips the
                    // assignment if the view is already gone.
                    if (null == _texture)
                        return;

                    _texture.mainTexture = obj.assets["ico_gem"] as Texture;
                });
            }
            else if (inventory.item_id == -2)
            {
                AssetPool.instance.Load("common_icon", obj =>
                {
                    if (null == _texture)
                        return;

                    _texture.mainTexture = obj.assets["ico_gold"] as Texture;
                });
            }
            else if (!string.IsNullOrEmpty(_model.Item.iconAssetName))
            {
                AssetPool.instance.Load(Item.iconAssetBundleName, obj =>
                {
                    // If the bundle lacks this asset name, the texture stays empty.
                    if (!obj.assets.ContainsKey(_model.Item.iconAssetName))
                        return;

                    if (null == _texture)
                        return;

                    _texture.mainTexture = obj.assets[_model.Item.iconAssetName] as Texture;
                });
            }
        }

        public void ResetTo(Transform parent)
        {
            base.transform.ResetTo(parent);
        }

        public void ResetTo(Transform parent, Vector2 offset)
        {
            base.transform.ResetTo(parent);
            base.transform.localPosition += new Vector3(offset.x, offset.y, 0);
        }

        /// <summary>
        /// Disable shows the black overlay sprite and Enable hides it again.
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

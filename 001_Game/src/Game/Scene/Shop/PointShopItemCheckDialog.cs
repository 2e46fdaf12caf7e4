/*
 * Confirmation dialog for exchanging points for a point-shop item. Two prefabs share this class,
 * one through Create and one through CreateUnit, and both are set up with Initialize. Initialize
 * shows the name, icon, cost currency, remaining exchanges, flavor text and the user's points
 * against the price. It turns off submitting when the exchange limit is used up or the points fall
 * short.
 */
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.Equipment;
using UnityEngine;

namespace Game.Scene.Shop
{
    /// <summary>
    /// ポイントショップ購入ダイアログ
    /// </summary>
    public class PointShopItemCheckDialog : CommonConfirmDialogView
    {
        [SerializeField]
        private UILabel _nameLabel = null;

        [SerializeField]
        private UILabel _costNameLabel = null;

        [SerializeField]
        private UISprite _costIconSpr = null;

        [SerializeField]
        private UITexture _iconTex = null;

        [SerializeField]
        private UILabel _salebleLabel = null;

        [SerializeField]
        private UILabel _pointLabel = null;

        [SerializeField]
        private UILabel _validNotify = null;

        [SerializeField]
        private UILabel _invalidNotify = null;

        [SerializeField]
        private UILabel _flavor = null;

        public static PointShopItemCheckDialog Create()
        {
            return Engine.Platforms.Unity.PrefabInstantiate.Create<PointShopItemCheckDialog>("Scene/Shop/PointShopItemCheckDialog");
        }

        public static PointShopItemCheckDialog CreateUnit()
        {
            return Engine.Platforms.Unity.PrefabInstantiate.Create<PointShopItemCheckDialog>("Scene/Shop/PointShopUnitCheckDialog");
        }

        public void Initialize(ShopItemProxy item)
        {
            _nameLabel.text = item.name;
            // The icon is assigned whenever the bundle fetch completes, possibly after Initialize
            // has returned.
            AssetPool.instance.Fetch(item.bundleName, (obj) => {
                if (null != _iconTex && obj.assets.ContainsKey(item.assetName)) {
                    _iconTex.mainTexture = obj.assets[item.assetName] as Texture;
                }
            });
            _costNameLabel.text = item.priceShortName;
            _costIconSpr.spriteName = item.priceIconName;

            // A limit of 0 or less counts as unlimited and leaves the label blank. Example: limit
            // 5 with 2 used shows 3/5; with 5 used it shows 0/5 in red and disables submit.
            if (0 < item.salebleNum) {
                _salebleLabel.text = "交換可能回数　" + (item.salebleNum - item.saledNum) + "/" + item.salebleNum;

                //最大数に達していた場合は色を変える
                if (item.salebleNum <= item.saledNum) {
                    submitEnable = false;
                    _salebleLabel.color = Color.red;
                }
            }
            else {
                _salebleLabel.text = string.Empty;
            }

            // Flavor text comes only from the first reward slot, and only when the prefab has a
            // flavor label.
            InventoryProxy inv;
            if (null != _flavor) {
                inv = new InventoryProxy(item.shopItem.item_1_type, item.shopItem.item_1_id, item.shopItem.item_1_value);
                _flavor.text = inv.GetFlavor();
            }

            //交換できない時の表示
            bool isInvalid = false;
            int userPriceValue = item.userPriceValue;
            if (userPriceValue < item.priceValue) {
                //ポイント不足
                isInvalid = true;
            }
            // NGUI color tags: the user's value keeps the label color and "/price" turns white.
            // When points fall short, the whole string is prefixed red, e.g. 80 of 100 becomes
            // "[FF0000]80[FFFFFF]/100".
            _pointLabel.text = userPriceValue + "[FFFFFF]/" + item.priceValue;

            if (isInvalid) {
                _pointLabel.text = "[FF0000]" + _pointLabel.text;
                // The notify labels' prefab texts are format templates, so this setup is expected
                // once per instance.
                _invalidNotify.text = string.Format(_invalidNotify.text, item.priceName);
                _invalidNotify.gameObject.SetActive(true);
                _validNotify.gameObject.SetActive(false);
                // Nothing here sets submitEnable back to true, so submitting stays off when either
                // the limit or the point check fails.
                submitEnable = false;
            }
            else {
                _invalidNotify.gameObject.SetActive(false);
                _validNotify.gameObject.SetActive(true);
                _validNotify.text = string.Format(_validNotify.text, item.priceValue);
            }
        }
    }
}

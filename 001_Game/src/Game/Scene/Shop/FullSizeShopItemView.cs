/*
 * Fills a large shop card after the base ShopItemView setup. It shows the sale deadline and the
 * number of purchases left, enables or disables the buy button from those counts, and takes the
 * banner texture from the "shop_image" bundle in AssetPool. It then dims the card and locks buying
 * when the user already holds the lucky box this item sells.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene;
using Game.Utility;
using Master;
using Master.Entity;
using Network.Api;
using System;
using UnityEngine;

namespace Game.Scene.Shop
{
    public class FullSizeShopItemView : ShopItemView
    {
        [SerializeField]
        private UITexture _banner = null;

        [SerializeField]
        private UILabel _endDateLabel = null;

        [SerializeField]
        private UILabel _bindLabel = null;

        public override void Initialze(InteractionView parent, ShopItemProxy shop_item, Action<ShopItemProxy> on_tap)
        {
            base.Initialze(parent, shop_item, on_tap);
            // An end date counted as "ever" shows no deadline; otherwise the label shows a month,
            // day and hour:minute deadline.
            if (!DateUtility.IsEver(shop_item.endDate)) {
                _endDateLabel.text = "販売期限:" + DateUtility.GetDateTimeStringMDHHmm(shop_item.endDate);
            }
            else {
                _endDateLabel.text = string.Empty;
            }

            // A limit of 0 or less means unlimited, so the label is blank and the button stays on.
            // Example: limit 3 with 1 sold shows 2 left and enables buying; 3 sold shows 0 left
            // and disables it.
            if (0 < shop_item.salebleNum) {
                _bindLabel.text = "あと" + (shop_item.salebleNum - shop_item.saledNum) + "回";
                if (shop_item.saledNum < shop_item.salebleNum) {
                    _buyButton.GetComponent<ButtonTweener>().SetEnable(true);
                }
                else {
                    _buyButton.GetComponent<ButtonTweener>().SetEnable(false);
                }
            }
            else {
                _bindLabel.text = string.Empty;
                _buyButton.GetComponent<ButtonTweener>().SetEnable(true);
            }

            // The bundle is read at once with no callback; if the key is absent the banner keeps
            // its prefab texture.
            IAsset asset = AssetPool.instance.Fetch("shop_image");
            if (asset.assets.ContainsKey("item_icon_" + shop_item.assetName)) {
                _banner.mainTexture = asset.assets["item_icon_" + shop_item.assetName] as Texture;
            }

            // A matching lucky box halves the RGB of every child widget and keeps alpha, e.g. (1,
            // 0.8, 0.6, 1) becomes (0.5, 0.4, 0.3, 1). The break keeps the widgets from being
            // halved again by a second match.
            if (0 < shop_item.luckyBoxId) {
                foreach (var userLuckyBox in UserDataProxy.instance.userLuckyBoxes) {
                    if (userLuckyBox.lucky_box_id == shop_item.luckyBoxId) {
                        var widgets = GetComponentsInChildren<UIWidget>();
                        foreach (var w in widgets) {
                            Color c = (w.color / 2);
                            c.a = w.color.a;
                            w.color = c;
                        }
                        _buyButton.SetButtonEnable(false);
                        break;
                    }
                }
            }
        }
    }
}

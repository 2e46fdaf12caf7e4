/*
 * Fills one cost row of the awakening panel with an item icon, name, required count and gold
 * price, and shows in red any amount the player lacks. ShowMain and ShowSub differ only in which
 * board resource they check, the main one or the substitute, and both compare the player's gold
 * against the same open_sc price. Each works out the two "enough" flags from UserDataProxy and
 * then passes everything to Show. Show disables the button when either amount falls short or valid
 * is false, and otherwise adds on_submit to the button's tap handler.
 */
using System;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Chara
{
    /// <summary>
    /// 限界突破に必要な素材/お金の見た目
    /// </summary>
    public class AwakingRequireResourceView : MonoBehaviour
    {
        //==============================
        // Inspector
        //==============================
        [SerializeField]
        Engine.Platforms.Unity.NGUI.InteractionView _button;
        [SerializeField]
        UITexture _itemTex;
        [SerializeField]
        UILabel _itemName;
        [SerializeField]
        UILabel _itemQuantity;
        [SerializeField]
        UILabel _priceQuantity;
        [SerializeField]
        UILabel _buttonText;



        //==============================
        // Method (public/protected)
        //==============================
        public void ShowMain(AwakingBoard board, bool valid, Action on_submit)
        {
            bool item_enough = true;
            var user_item = Singleton<UserDataProxy>.instance.GetUserItemProxy(board.open_resource_id);
            // A missing item record counts the same as too few. For example, holding 3 against a
            // requirement of 5 sets item_enough to false.
            if (user_item == null || user_item.userItem.num < board.open_resource_value)
            {
                item_enough = false;
            }

            bool price_enough = true;
            // Gold equal to open_sc is enough; only a strictly smaller amount fails.
            if (Singleton<UserDataProxy>.instance.user.gold < board.open_sc)
            {
                price_enough = false;
            }

            Show(board.OpenResource, board.open_resource_value, item_enough, board.open_sc, price_enough, valid, on_submit);
        }

        public void ShowSub(AwakingBoard board, bool valid, Action on_submit)
        {
            bool item_enough = true;
            var user_item = Singleton<UserDataProxy>.instance.GetUserItemProxy(board.open_substitution_resource_id);
            if (user_item == null || user_item.userItem.num < board.open_substitution_resource_value)
            {
                item_enough = false;
            }

            bool price_enough = true;
            // The substitute path charges the same open_sc gold as the main path.
            if (Singleton<UserDataProxy>.instance.user.gold < board.open_sc)
            {
                price_enough = false;
            }

            Show(board.OpenSubstitutionResource, board.open_substitution_resource_value, item_enough, board.open_sc, price_enough, valid, on_submit);
        }

        public void Show(Item item, int item_require, bool item_enough, int price, bool price_enough, bool valid, Action on_submit)
        {
            IAsset icon_asset = Singleton<AssetPool>.instance.Fetch(Item.iconAssetBundleName);
            _itemTex.mainTexture = icon_asset.assets[item.iconAssetName] as Texture;
            _itemName.text = item.name;

            _itemQuantity.text = "x " + item_require;
            if (!item_enough)
            {
                _itemQuantity.color = Color.red;
            }

            // "N0" prints the price with digit grouping and no decimals, so 12500 shows as
            // "12,500" under an English culture.
            _priceQuantity.text = price.ToString("N0");
            if (!price_enough)
            {
                _priceQuantity.color = Color.red;
            }

            // The early return means no tap handler is attached to a disabled button.
            if (!item_enough || !price_enough || !valid)
            {
                _button.GetComponent<ButtonTweener>().Disable();
                return;
            }

            // The handler is added with +=, so each call to Show that reaches this line adds one
            // more subscription on the same button.
            _button.tappedAction += (obj) =>
            {
                on_submit();
            };
        }
    }
}

/*
 * Shows one shop item: price, price icon, name, optional icon, count and seal labels, and a buy
 * button whose tap passes the item to the callback given in Initialze. Awake wires the tap once,
 * and Initialze can then refill the same view; Dispose is a virtual hook that ShopItemRowView
 * calls before destroying the view.
 */
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using System;
using Game.Model.Proxy;

using Engine.Common;
using Engine.Platforms.Unity.Asset;

namespace Game.Scene.Shop
{

	/// <summary>
	/// 商品表示プロトタイプ
	/// </summary>
	public class ShopItemView : MonoBehaviour
	{
		[SerializeField] protected InteractionView _buyButton;
		[SerializeField] UILabel _priceLabel;
		[SerializeField] UISprite _priceTypeSpr;
		[SerializeField] UILabel _nameLabel;
		[SerializeField] UITexture _icon;
		[SerializeField] UILabel _countLabel;
		[SerializeField] UILabel _sealLabel;
		Action<ShopItemProxy> _onTap;
		ShopItemProxy _shopItem;
		void Awake()
		{
			_buyButton.tappedAction += _buyButton_TappedAction;
		}
		/// <summary>
		/// 表示内容の初期化
		/// </summary>
		public virtual void Initialze(InteractionView parent, ShopItemProxy shop_item, Action<ShopItemProxy> on_tap)
		{
			_shopItem = shop_item;
			_onTap = on_tap;
			_priceLabel.text = shop_item.priceValue.ToString("N0");
			_priceTypeSpr.spriteName = shop_item.priceIconName;
			_nameLabel.text = shop_item.name;

			// A salebleNum of zero or less means no limit; otherwise the button is enabled only
			// while saledNum is below it, e.g. 3 sold of 3 disables it.
			if (0 < shop_item.salebleNum)
			{
				if (shop_item.saledNum < shop_item.salebleNum)
				{
					// 購入回数が上限に達していない状態
					_buyButton.GetComponent<ButtonTweener>().SetEnable(true);
				}
				else
				{
					// 購入回数が上限に達している状態
					_buyButton.GetComponent<ButtonTweener>().SetEnable(false);
				}
			}
			else
			{
				// 購入制限なし
				_buyButton.GetComponent<ButtonTweener>().SetEnable(true);
			}

			if (null != _icon)
			{
				var pool = AssetPool.instance;
				pool.Fetch(shop_item.bundleName, (asset) =>
				{
					// The icon loads asynchronously, so the callback checks again that _icon still
					// exists (a destroyed Unity object compares equal to null) and that the bundle
					// holds the asset.
					if (null != _icon && asset.assets.ContainsKey(shop_item.assetName))
					{
						_icon.mainTexture = asset.assets[shop_item.assetName] as Texture;
					}
				});
			}

			if (null != _countLabel)
			{
				// Count text is written only for single-reward items.
				if (shop_item.isSingleReward)
				{
					_countLabel.text = "x" + shop_item.rewardQuantity;
				}
			}

			if (null != _sealLabel)
			{
				if (!string.IsNullOrEmpty(shop_item.seal))
				{
					_sealLabel.gameObject.SetActive(true);
					_sealLabel.text = shop_item.seal;
				}
				else
				{
					_sealLabel.gameObject.SetActive(false);
				}
			}
			_buyButton.inputTransfer = parent;
		}
		void _buyButton_TappedAction (InteractionView obj)
		{
			_onTap(_shopItem);
		}
		/// <summary>
		/// 破棄
		/// </summary>
		public virtual void Dispose()
		{
			
		}
	}
}

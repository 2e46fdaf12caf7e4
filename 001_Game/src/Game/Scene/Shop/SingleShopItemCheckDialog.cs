/*
 * Confirm dialog for buying one shop item, loaded by Create or CreateHc from one of two prefabs
 * that share this component. Initialize fills name, icon, sale end date, remaining purchases,
 * flavor text and price, and clears submitEnable when the purchase limit is used up or the user
 * holds less than the price.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.Asset;
using Game.Model.Proxy;
using Game.Utility;

namespace Game.Scene.Shop
{
	/// <summary>
	/// 単独ショップアイテム確認
	/// </summary>
	public class SingleShopItemCheckDialog : CommonConfirmDialogView
	{
		[SerializeField] UILabel _itemName;
		[SerializeField] UITexture _itemIcon;
		[SerializeField] UILabel _endDate;
		[SerializeField] UILabel _countLabel;
		[SerializeField] UILabel _priceLabel;
		[SerializeField] UISprite _priceTypeSpr;
		[SerializeField] UILabel _quantityLabel;
		[SerializeField] UILabel _flavor;
		[SerializeField] UILabel _hcAlert;
		[SerializeField] UILabel _lessAlert;
		public static SingleShopItemCheckDialog Create()
		{
			return PrefabInstantiate.Create<SingleShopItemCheckDialog>("Scene/Shop/SingleShopItemCheckDialog");
		}
		public static SingleShopItemCheckDialog CreateHc()
		{
			return PrefabInstantiate.Create<SingleShopItemCheckDialog>("Scene/Shop/HcShopItemCheckDialog");
		}
		public virtual void Initialize(ShopItemProxy item)
		{
			_itemName.text = item.name;
			Debug.Log(item.bundleName + "," + item.assetName);
			if (null != _itemIcon)
			{
				var pool = AssetPool.instance;
				pool.Fetch(item.bundleName, (asset) =>
				{
					if (null != _itemIcon && asset.assets.ContainsKey(item.assetName))
					{
						_itemIcon.mainTexture = asset.assets[item.assetName] as Texture;
					}
				});
			}
			// Counts how many of the end-date and purchase-count lines are shown.
			var pivotCount = 0;

			if (!DateUtility.IsEver(item.endDate))
			{
				_endDate.text = "販売期限　" + DateUtility.GetDateTimeStringMDHHmm(item.endDate);
				pivotCount++;
			}
			else
			{
				_endDate.text = string.Empty;
			}

			if (0 < item.salebleNum)
			{
				// Shows remaining over total, e.g. salebleNum 5 with saledNum 2 reads 3/5; once
				// saledNum reaches salebleNum, submit is disabled and the text turns red.
				_countLabel.text = "購入可能回数　" + (item.salebleNum - item.saledNum) + "/" + item.salebleNum;
				if(item.salebleNum <= item.saledNum) {
					submitEnable = false;
					_countLabel.color = Color.red;
				}
				pivotCount++;
			}
			else
			{
				_countLabel.text = string.Empty;
			}

			if (null != _flavor)
			{
				// item_1を参照する
				var inventory = new InventoryProxy(item.shopItem.item_1_type, item.shopItem.item_1_id, item.shopItem.item_1_value);
				// Flavor text comes from the master row's first item (item_1) only.
				_flavor.text = inventory.GetFlavor();
			}

			if (null != _quantityLabel)
			{
				if (item.isSingleReward)
				{
					_quantityLabel.text = "x" + item.rewardQuantity;
				}
			}

			// With only one of the two lines shown, both labels are centered at x 0 instead of
			// keeping their prefab positions.
			if (pivotCount == 1)
			{
				_endDate.pivot = _countLabel.pivot = UIWidget.Pivot.Center;
				_endDate.transform.LocalPositionX(0);
				_countLabel.transform.LocalPositionX(0);
			}

			if (null != _hcAlert)
			{
				_hcAlert.enabled = item.priceItemTypeIsHc;
			}

			// A userPriceValue of -1 skips this check; otherwise holding 50 against a price of 100
			// disables submit, reddens the price and shows _lessAlert.
			if (item.userPriceValue < item.priceValue && item.userPriceValue != -1)
			{
				// プレイヤー所有の値段が商品の値段より低い
				submitEnable = false;
				_priceLabel.color = Color.red;
				if (null != _lessAlert)
				{
					_lessAlert.enabled = true;
				}
			}
			else
			{
				if (null != _lessAlert)
				{
					_lessAlert.enabled = false;
				}
			}
			_priceLabel.text = item.priceValue.ToString("N0");
			_priceTypeSpr.spriteName = item.priceIconName;
		}
	}
}

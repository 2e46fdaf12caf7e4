/*
 * Confirmation dialog for one purchased shop item, built from one of two prefabs. Initialize fills
 * in the name, the reward-type text, an optional overflow warning and the quantity, and loads the
 * icon asynchronously from the item's bundle.
 */
using UnityEngine;

using Game.Model.Proxy;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.Asset;

namespace Game.Scene.Shop
{
	public class SingleShopItemPurchaseDialog : CommonNotifyDialogView
	{
		[SerializeField] private UILabel _itemName;
		[SerializeField] private UITexture _itemIcon;
		[SerializeField] private UILabel _quantityLabel;
		[SerializeField] private UILabel _info;
		[SerializeField] private UILabel _overflowAlert;
		public static SingleShopItemPurchaseDialog Create()
		{
			return PrefabInstantiate.Create<SingleShopItemPurchaseDialog>("Scene/Shop/SingleShopItemPurchaseDialog");
		}
		public static SingleShopItemPurchaseDialog CreateHc()
		{
			return PrefabInstantiate.Create<SingleShopItemPurchaseDialog>("Scene/Shop/HcShopItemPurchaseDialog");
		}
		public virtual void Initialize(ShopItemProxy item, bool is_overflow)
		{
			this._itemName.text = item.name;
			// The label's prefab text is used as the format string, so the reward type name is
			// placed into whatever placeholder that text contains.
			this._info.text = string.Format(_info.text, item.rewardTypeName);

			if (null != _overflowAlert)
			{
				this._overflowAlert.gameObject.SetActive(is_overflow);
			}
			
			Singleton<AssetPool>.instance.Fetch
			(	
				bundleName: item.bundleName,
				loaded: obj =>
				{
					// The icon can arrive after the dialog is gone, so the field is checked first.
					// A missing asset key leaves the icon as it was.
					if (null != this._itemIcon && obj.assets.ContainsKey(item.assetName))
					{
						this._itemIcon.mainTexture = obj.assets[item.assetName] as Texture;
					}
				}
			);

			// Quantity appears only for single rewards, and only when the label exists. For
			// example, a quantity of 5 shows "x5".
			if (null != _quantityLabel && item.isSingleReward)
			{
				this._quantityLabel.text = "x" + item.rewardQuantity;
			}
		}
	}
}

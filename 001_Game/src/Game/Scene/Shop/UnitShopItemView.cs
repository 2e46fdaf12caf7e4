/*
 * List entry for a shop item, extending ShopItemView. Initialze shows the owned amount for
 * item-priced entries and a promotion image from the shared "shop_image" bundle. When the first
 * reward is a unit, it also shows role and rarity icons and an asynchronously loaded portrait. The
 * unit kept in _unit lets Dispose unload that portrait and lets the detail button open the unit's
 * character view.
 */
using System;

using UnityEngine;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI.Dialog;

using Game.Scene.UI;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Game.Studio;

using Master.Entity;

namespace Game.Scene.Shop
{
	public class UnitShopItemView : ShopItemView
	{
		[SerializeField] private InteractionView _detailButton;
		[SerializeField] private UILabel _costNameLabel;
		[SerializeField] private UILabel _costLabel;
		[SerializeField] private UISprite _costTypeSpr;
		[SerializeField] private UIWidget _roleAnchor;
		private RoleIconView _role;
		[SerializeField] private UIWidget _rarityAnchor;
		private RarityIconView _rarity;


		[SerializeField] private UITexture _promotionTex;

		[SerializeField] private UITexture _portraitTex;

		/// <summary>
		/// Set only when the first reward is a unit; otherwise it stays null, so Dispose skips
		/// unloading.
		/// </summary>
		private Unit _unit;

		public override void Initialze(InteractionView parent, ShopItemProxy shop_item, Action<ShopItemProxy> on_tap)
		{
			base.Initialze(parent, shop_item, on_tap);

			// Cleared on every initialization so a reused view doesn't keep the previous item's
			// unit.
			this._unit = null;

			_detailButton.tappedAction += OnDetail;

			//   所持数ラベルの設定
			if (!shop_item.priceItemTypeIsMoney && ShopItemType.ITEM == shop_item.priceItemType)
			{
				// The held amount shows only for item-priced, non-money entries. "N0" adds group
				// separators, so 12345 shows as "12,345".
				this._costNameLabel.text = "所有" + shop_item.priceName;
				this._costLabel.text = shop_item.userPriceValue.ToString("N0");
				this._costTypeSpr.spriteName = shop_item.priceIconName;
			}			

			//	共有画像
			{
				// Fetches from the bundle the shop scene loads before building the view. An absent
				// "item_icon_" key leaves the promotion texture unchanged.
				IAsset shoppAsset = Singleton<AssetPool>.instance.Fetch("shop_image");
				if (shoppAsset.assets.ContainsKey("item_icon_" + shop_item.shopItem.icon_id))
				{
					this._promotionTex.mainTexture = shoppAsset.assets["item_icon_" + shop_item.shopItem.icon_id] as Texture;
				}
			}


			ShopItem shopItem =  shop_item.shopItem;

			if (shopItem.item_1_type == ShopItemType.UNIT)
			{
				this._unit = Master.Units.GetById(shopItem.item_1_id);


				// Icon views are created on the first unit item and only updated afterwards, so
				// reinitializing doesn't create another set.
				if (null == this._role)
				{
					this._role = RoleIconView.Create(this._unit, this._roleAnchor.transform, this._roleAnchor.depth, 2f);
				}
				else
				{
					this._role.UpdateIcon(this._unit);
				}
				if (null == this._rarity)
				{
					this._rarity = RarityIconView.Create(this._unit, this._rarityAnchor.transform, this._rarityAnchor.depth, 0.6f, false);
				}
				else
				{
					this._rarity.UpdateRarity(this._unit);
				}

				this._portraitTex.uvRect = Constants.portraitBattleUV;

				Singleton<AssetPool>.instance.Load(this._unit.portraitAssetName, obj =>
				{
					// If the view has been destroyed or the loaded asset lacks the portrait, the
					// asset is unloaded right away instead of being held.
					if (null != this._portraitTex && obj.assets.ContainsKey(this._unit.portraitAssetName))
					{
						this._portraitTex.mainTexture = obj.assets[this._unit.portraitAssetName] as Texture;
					}
					else
					{
						Singleton<AssetPool>.instance.Unload(this._unit.portraitAssetName);
					}
				}
				);
			}

		}

		public override void Dispose()
		{
			// Detaches the handler added in Initialze before releasing the portrait.
			this._detailButton.tappedAction -= OnDetail;

			//	画像
			if (null != this._unit)
			{
				Singleton<AssetPool>.instance.Unload(this._unit.portraitAssetName);
			}
		}

		private void OnDetail(InteractionView obj)
		{
			CharacterDetailView detail = CharacterDetailView.Create();
			// Wraps the stored unit in a character proxy for the detail dialog. The dialog's close
			// callback pops it from the dialog stack.
			detail.Initialize(new UserCharacterProxy(_unit, 1));
			SingletonBehaviour<DialogStack>.instance.PushInstance(detail, result =>
			{
				SingletonBehaviour<DialogStack>.instance.Pop();
			});
		}
	}
}

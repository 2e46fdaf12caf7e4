/*
 * Builds the shop screen: a left-hand list of shops gathered from the user's shop and paid-shop
 * items, and a scrolling item list for whichever shop is selected. Initialize collects shop ids,
 * creates one ShopSpecView per shop and selects one through OnSelectShop, which highlights it and
 * calls UpdateList. UpdateList packs the shop's items into rows of one or two, rebuilds the cached
 * list and stacks the optional headers above it, shrinking the list by their total height. Tapping
 * an item opens a confirm dialog chosen by its price type and contents, and a yes answer passes
 * the item to the purchase callback given to Initialize.
 */
using UnityEngine;
using System;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Platforms.Unity.Asset;
using Master;
using Master.Entity;
using Network.Api;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.News;
using DG.Tweening;
using System.Collections.Generic;

namespace Game.Scene.Shop
{
	public class ShopContentsView : ContentsView
	{
		[SerializeField] UIWidget _dailyShopHeader;
		[SerializeField] UIWidget _hcShopHeader;
		[SerializeField] InteractionView _hcShopHeaderButton1;
		[SerializeField] InteractionView _hcShopHeaderButton2;
		[SerializeField] UIWidget _costShopHeader;
		[SerializeField] UILabel _costShopHeaderName;
		[SerializeField] UISprite _costShopHeaderIcon;
		[SerializeField] UILabel _costShopHeaderValue;
		[SerializeField] CachedListScroll _itemList;
		[SerializeField] UIGrid _shopListContainer;
		[SerializeField] ShopSpecView _shopSpecViewSrc;
		List<ShopSpecView> _shopSpecViewList;
		[SerializeField] ShopItemRowView _rowSrc;
		ICachedListHandler<ShopItemRowView.RowPair> _handler;
		/// <summary>
		/// List height read once in Awake, so each UpdateList subtracts the header heights from
		/// this starting value rather than from whatever an earlier shop left behind.
		/// </summary>
		int _defaultListHeight;
		/// <summary>
		/// Shop last selected; OnSelectShop sets it and Refresh reads it, so Refresh is only usable
		/// after Initialize has made its initial selection.
		/// </summary>
		ShopSpecProxy _currentShop;
		/// <summary>
		/// Purchase callback from Initialize, invoked only after the user answers yes in a confirm
		/// dialog.
		/// </summary>
		Action<ShopItemProxy> _onPurchase;

        protected override void Awake()
		{
			base.Awake();
			_defaultListHeight = _itemList.height;
		}
        /// <summary>
        /// default_shop_spec_id picks the shop selected at first; with the default of -1, or an id
        /// not in the list, the first shop after sorting is selected.
        /// </summary>
        public void Initialize(Action<ShopItemProxy> on_purchase, int default_shop_spec_id = -1)
		{
			_onPurchase = on_purchase;

			var selectIndex = 0;

			var shop_spec_list = new List<ShopSpec>();

			// ユーザーショップから shopId を収集
			var _shopIdList = new List<int>();
			// Item rows whose master entry is missing are skipped, and Contains keeps each shop id
			// once even when a shop holds many items.
			foreach (UserShopItem userShopItem in UserDataProxy.instance.userShopItem)
			{
				ShopItem masterRow = ShopItems.GetById(userShopItem.shop_item_id);
				if (masterRow == null) continue;
				if (_shopIdList.Contains(masterRow.shop_id)) continue;
				_shopIdList.Add(masterRow.shop_id);
			}

			// 有償ショップから shopId を収集
			foreach (UserHcShopItem userHcShopItem in UserDataProxy.instance.userHcShopItem)
			{
				// Paid-shop items not enabled for the user add no shop id.
				if (!userHcShopItem.enable) continue;
				HcShopItem masterRow = HcShopItems.GetById(userHcShopItem.hc_shop_item_id);
				if (masterRow == null) continue;
				if (_shopIdList.Contains(masterRow.shop_id)) continue;
				_shopIdList.Add(masterRow.shop_id);
			}

			// ショップリストを構成
			foreach (int shop_id in _shopIdList)
			{
				// Ids without a ShopSpec master row are dropped here, after the deduplication
				// above.
				ShopSpec shop_spec = ShopSpecs.GetById(shop_id);
				if (null == shop_spec) continue;
				shop_spec_list.Add(shop_spec);
			}

			// The source view stays hidden as a template; each clone below is activated on its
			// own.
			_shopSpecViewSrc.SetActive(false);

			// 左アイテムリスト
			_shopSpecViewList = new List<ShopSpecView>();
			// Shops are ordered by their sort field before views are made, so selectIndex below is
			// an index into this ordered list.
			shop_spec_list = shop_spec_list.Sort(true, obj => obj.sort);
			for (int i = 0; i < shop_spec_list.Count; i++)
			{
				ShopSpecView view = UnityEngine.Object.Instantiate(_shopSpecViewSrc);
				view.Initialize(shop_spec_list[i], OnSelectShop);
				view.SetActive(true);
				view.transform.ResetTo(_shopListContainer);
				// 指定ショップを記憶する
				if (shop_spec_list[i].id == default_shop_spec_id) {
					// The count before the Add is this view's index, e.g. a match on the third
					// shop gives selectIndex 2.
					selectIndex = _shopSpecViewList.Count;
				}
				_shopSpecViewList.Add(view);
			}
			// Lays out the clones now parented under the grid.
			_shopListContainer.Reposition();

			// ヘッダーボタンの登録
			// 特商法
			_hcShopHeaderButton1.tappedAction += (obj) => {
				if (Consts.GetByName("WEBVIEW_PATH_COMMERCE") != null) {
					var dialog = WebViewDialog.Create("特定商取引法に関する表示", Consts.GetByName("WEBVIEW_PATH_COMMERCE").value_str);
					SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (res) => {
						SingletonBehaviour<DialogStack>.instance.Pop();
					});
				}
			};
			// 資金決済法
			_hcShopHeaderButton2.tappedAction += (obj) => {
				if (Consts.GetByName("WEBVIEW_PATH_SETTLEMENT") != null) {
					var dialog = WebViewDialog.Create("資金決済法に基づく表示", Consts.GetByName("WEBVIEW_PATH_SETTLEMENT").value_str);
					SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (res) => {
						SingletonBehaviour<DialogStack>.instance.Pop();
					});
				}
			};

			// 初期選択
			OnSelectShop(_shopSpecViewList[selectIndex].model);
		}

        /// <summary>
        /// Wraps the current shop's model in a new ShopSpecProxy and redraws the list from it,
        /// keeping the same shop selected.
        /// </summary>
        public void Refresh()
		{
			_currentShop = new ShopSpecProxy(_currentShop.model);
			this.UpdateList(_currentShop);
		}
        /// <summary>
        /// Highlights the view whose proxy is this very object (reference comparison) and blurs the
        /// rest; this matches because the proxy passed in comes from a ShopSpecView's model.
        /// </summary>
        private void OnSelectShop(ShopSpecProxy shop_spec)
		{
			foreach (var specView in _shopSpecViewList)
			{
				if (specView.model == shop_spec) specView.Select();
				else specView.Blur();
			}

			_currentShop = shop_spec;

			this.UpdateList(shop_spec);
		}
		/// <summary>
		/// Rebuilds the whole item area for one shop from scratch: row layout, list handler and
		/// headers.
		/// </summary>
		private void UpdateList(ShopSpecProxy shop)
		{
			// 行リストを構成
			var rowPairList = new List<ShopItemRowView.RowPair>();

			// 常に1行づつ
			var isFull = false;
			// 特殊ショップはtrueにする
			if (shop.model.type == ShopType.SPECIAL) isFull = true;
			var itemProxyList = shop.items.Sort(true, obj => obj.hasUnit ? 0 : 1, obj => obj.sort);
			var itemBuffer = new List<ShopItemProxy>();
			// Half-width items are buffered and paired two per row, while a full-width item
			// flushes the buffer. Example: half A, half B, money C, half D gives rows (A,B), (C
			// full), then (D) after the loop.
			for (int i = 0; i < shop.items.Count; i++)
			{
				itemBuffer.Add(shop.items[i]);
				// Special shops, items priced in money and unit items always take a whole row.
				// A half item still waiting in the buffer first gets a row of its own.
				if (isFull || shop.items[i].priceItemTypeIsMoney || shop.items[i].hasUnit)
				{
					// The buffer now holds the current item too, so a count above one means a half
					// item was waiting; e.g. half A then unit C gives rows (A alone) and (C full).
					if (1 < itemBuffer.Count) rowPairList.Add(new ShopItemRowView.RowPair(itemBuffer[0], null, false));
					rowPairList.Add(new ShopItemRowView.RowPair(shop.items[i], null, true));
					itemBuffer.Clear();
				}
				else if (2 <= itemBuffer.Count)
				{
					// Two half items fill a row flagged not full, so ShopItemRowView draws two
					// half views.
					rowPairList.Add(new ShopItemRowView.RowPair(itemBuffer[0], itemBuffer[1], false));
					itemBuffer.Clear();
				}
			}
			// An odd half item left at the end gets a row with an empty right side.
			if (0 < itemBuffer.Count) rowPairList.Add(new ShopItemRowView.RowPair(itemBuffer[0], null, false));

			// The handler from the previous shop is disposed before the list is rebuilt for the
			// new one.
			if (_handler != null)
			{
				_handler.Dispose();
				_handler = null;
			}

			// The callback fills each recycled row view with its pair; the last argument is built
			// from the shop id, so it differs per shop.
			_handler = _itemList.Initialize(rowPairList, (view, item_pair) =>
			{
				var rowView = (ShopItemRowView)view;
				rowView.Initialize(item_pair, OnSelectShopItem);
			}, "shop_spec_list_" + shop.model.id);

			// Headers stack downward in the order daily, paid, point, and pivotY is their summed
			// height. Example: daily height 60 and paid height 80 place the paid header at 454 -
			// 60 = 394, leave pivotY 140, shrink the list by 140 and place it at 314.
			var pivotY = 0;
			// ショップヘッダーの状態をプロパティから初期化
			_dailyShopHeader.gameObject.SetActive(false);
			_hcShopHeader.gameObject.SetActive(false);
			_costShopHeader.gameObject.SetActive(false);
			if (shop.hasLottery)
			{
				// The daily header keeps its own position; only the headers after it are moved by
				// pivotY.
				_dailyShopHeader.gameObject.SetActive(true);
				pivotY += _dailyShopHeader.height;
			}
			if (shop.hasHcShopItem)
			{
				_hcShopHeader.gameObject.SetActive(true);
				_hcShopHeader.transform.localPosition = new Vector3(_hcShopHeader.transform.localPosition.x, 454 - pivotY, 0);
				pivotY += _hcShopHeader.height;
			}
			if (shop.isPointShop)
			{
				_costShopHeader.gameObject.SetActive(true);
				_costShopHeaderName.text = "所有" + shop.pointName;
				_costShopHeaderIcon.spriteName = shop.iconName;
				// The point balance is formatted with group separators (N0).
				_costShopHeaderValue.text = shop.pointValue.ToString("N0");
				_costShopHeader.transform.localPosition = new Vector3(_costShopHeader.transform.localPosition.x, 454 - pivotY, 0);
				pivotY += _costShopHeader.height;
			}
			// 見出し分リストの高さを変更
			_handler.ModifyHeight(_defaultListHeight - pivotY);
			// リストの表示ポイントをショップ見出しの分下へ
			_itemList.transform.LocalPositionY(454 - pivotY);
			// ビューを一番上に
			_handler.ScrollToDefault();
		}
        /// <summary>
        /// 商品一覧アイテムの項目選択リスナー
        /// </summary>
        private void OnSelectShopItem(ShopItemProxy shop_item)
		{
			// Dialog choice: money-priced items use the paid dialog; items paid with dungeon,
			// character or friend points use a point dialog, with a unit variant; all others use
			// the single or multiple dialog. Each branch pops the dialog before calling the
			// purchase callback, and calls it only on yes.
			if (shop_item.priceItemTypeIsMoney)
			{
				var dialog = SingleShopItemCheckDialog.CreateHc();
				dialog.Initialize(shop_item);
				SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (obj) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
					if (((ConfirmDialogResult)obj).isYes) _onPurchase(shop_item);
				});
				return;
			}
			if (shop_item.priceItemType == ShopItemType.ITEM)
			{
				// The price item's master type decides whether the point dialogs apply; ITEM
				// prices of other types fall through to the single/multiple choice below.
				var priceItem = Items.GetById(shop_item.priceItemId);
				if (
					priceItem.type == ItemType.DUNGEON_POINT
					|| priceItem.type == ItemType.CHARACTER_POINT
					|| priceItem.type == ItemType.FRIEND_POINT
				)
				{
					if (shop_item.hasUnit)
					{
						var dialog = PointShopItemCheckDialog.CreateUnit();
						dialog.Initialize(shop_item);
						SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (obj) =>
						{
							SingletonBehaviour<DialogStack>.instance.Pop();
							if (((ConfirmDialogResult)obj).isYes) _onPurchase(shop_item);
						});
					}
					else
					{
						var dialog = PointShopItemCheckDialog.Create();
						dialog.Initialize(shop_item);
						SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (obj) =>
						{
							SingletonBehaviour<DialogStack>.instance.Pop();
							if (((ConfirmDialogResult)obj).isYes) _onPurchase(shop_item);
						});
					}
					return;
				}
			}

			// isSingleReward picks between the dialog for one reward and the one for several.
			if (shop_item.isSingleReward)
			{
				var dialog = SingleShopItemCheckDialog.Create();
				dialog.Initialize(shop_item);
				SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (obj) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
					if (((ConfirmDialogResult)obj).isYes) _onPurchase(shop_item);
				});
			}
			else
			{
				var dialog = MultipleShopItemCheckDialog.Create();
				dialog.Initialize(shop_item);
				SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (obj) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
					if (((ConfirmDialogResult)obj).isYes) _onPurchase(shop_item);
				});
			}
		}
    }
}

/*
 * Draws one row of the shop list from a RowPair: a full row holds one unit or full-size view,
 * otherwise one or two half-size views side by side. The row can be reused by the cached list, so
 * Initialize disposes and destroys the views it made before, and OnDestroy disposes whatever it
 * still holds.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Shop
{
	/// <summary>
	/// 商品表示行プロトタイプ
	/// </summary>
	public class ShopItemRowView : InteractionView
    {
		/// <summary>
		/// アイテム毎のペア
		/// </summary>
		public class RowPair
		{
			/// <summary>
			/// As built by ShopContentsView, left is always set, while right is set only for a pair
			/// of half items and stays null on full rows.
			/// </summary>
			public ShopItemProxy left;
			public ShopItemProxy right;
			// 1行1項目のときはfull = true
			public bool full;
			// 配置位置は左上から
			public RowPair(ShopItemProxy left, ShopItemProxy right, bool full)
			{
				this.left = left;
				this.right = right;
				this.full = full;
			}
		}
		[SerializeField] FullSizeShopItemView _fullSrc;
		[SerializeField] UnitShopItemView _unitSrc;
		[SerializeField] ShopItemView _halfSrc;
		List<ShopItemView> _instanceList;
		void OnDestroy()
		{
			if (_instanceList != null)
			{
				foreach (var view in _instanceList)
				{
					view.Dispose();
				}
			}
		}
		public void Initialize(ShopItemRowView.RowPair pair, Action<ShopItemProxy> on_select_item)
		{
			// Earlier views are disposed and then destroyed, so a reused row never shows items
			// from its previous pair.
			if (_instanceList != null)
			{
				foreach (var view in _instanceList)
				{
					view.Dispose();
					UnityEngine.Object.Destroy(view.gameObject);
				}
			}
			_instanceList = new List<ShopItemView>();
			// On a full row only left is used; hasUnit picks the unit layout over the generic full
			// one.
			if (pair.full)
			{
				// フルプロパティ
				if (pair.left.hasUnit)
				{
					// ユニットのフルサイズ
					var view = UnityEngine.Object.Instantiate(_unitSrc);
					view.transform.ResetTo(this);
					view.Initialze(this, pair.left, on_select_item);
					view.gameObject.SetActive(true);
					_instanceList.Add(view);
				}
				else
				{
					// その他のフルサイズ
					var view = UnityEngine.Object.Instantiate(_fullSrc);
					view.transform.ResetTo(this);
					view.Initialze(this, pair.left, on_select_item);
					view.gameObject.SetActive(true);
					_instanceList.Add(view);
				}
			}
			else
			{
				// ハーフの左
				var viewL = UnityEngine.Object.Instantiate(_halfSrc);
				viewL.transform.ResetTo(this);
				viewL.Initialze(this, pair.left, on_select_item);
				viewL.gameObject.SetActive(true);
				_instanceList.Add(viewL);
				// ハーフの右
				if (pair.right != null)
				{
					var viewR = UnityEngine.Object.Instantiate(_halfSrc);
					viewR.transform.ResetTo(this);
					// The right half is shifted by half the row width, e.g. 300 units for a
					// 600-wide row.
					viewR.transform.localPosition += (Vector3.right * width / 2.0f);
					viewR.Initialze(this, pair.right, on_select_item);
					viewR.gameObject.SetActive(true);
					_instanceList.Add(viewR);
				}
			}
		}
	}
}

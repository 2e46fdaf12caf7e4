/*
 * One entry in the shop list: it wraps a ShopSpec in a ShopSpecProxy, shows its name and icon, and
 * on tap hands that same proxy to the select callback. ShopContentsView then calls Select on the
 * matching entry and Blur on the others, and these two methods keep exactly one of the two
 * backgrounds enabled.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using System;
using UnityEngine;
using Game.Model;
using Master.Entity;

namespace Game.Scene.Shop
{
	/// <summary>
	/// ショップ一覧の項目
	/// </summary>
	public class ShopSpecView : InteractionView
	{
		[SerializeField] UISprite _inactiveBg;
		[SerializeField] UISprite _activeBg;
		[SerializeField] UILabel _shopNameLabel;
		[SerializeField] UISprite _shopIcon;
		ShopSpecProxy _specProxy;
		Action<ShopSpecProxy> _onSelect;
		/// <summary>
		/// モデルオブジェクト
		/// </summary>
		public ShopSpecProxy model{ get{ return _specProxy; } }
		/// <summary>
		/// 表示内容の初期化
		/// </summary>
		public void Initialize(ShopSpec shop_spec, Action<ShopSpecProxy> on_select)
		{
			// Each entry starts with the unselected look until Select is called.
			_activeBg.enabled = false;
			_inactiveBg.enabled = true;
			_specProxy = new ShopSpecProxy(shop_spec);
			_shopNameLabel.text = shop_spec.name;
			_onSelect = on_select;
			_shopIcon.spriteName = _specProxy.iconName;
		}

		protected override void OnTapped()
		{
			_onSelect(_specProxy);
		}

		public void Select()
		{
			_activeBg.enabled = true;
			_inactiveBg.enabled = false;
		}
		public void Blur()
		{
			_activeBg.enabled = false;
			_inactiveBg.enabled = true;
		}
	}
}

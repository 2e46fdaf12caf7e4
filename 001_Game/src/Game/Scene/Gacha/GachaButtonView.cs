/*
 * Draws one gacha course button from its GachaCourseProxy, showing remaining purchases, draw count
 * and cost, and passes that proxy to the select callback on tap. Initialize must run before any
 * tap, since OnTapped calls _onSelect.
 */
using System;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Master.Entity;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Gacha
{
	public class GachaButtonView : InteractionView
	{
		[SerializeField] UILabel _remainLabel;
		[SerializeField] UILabel _renLabel;
		[SerializeField] UISprite _costSpr;
		[SerializeField] UITexture _costTex;
		[SerializeField] UILabel _costLabel;
		System.Action<GachaCourseProxy> _onSelect;
		GachaCourseProxy _model;

		public GachaCourseProxy model => _model;

		public void Initialize(GachaCourseProxy proxy, Action<GachaCourseProxy> on_select)
		{
			_model = proxy;
			_onSelect = on_select;
			// A limit of 0 or less hides the remaining label. Otherwise the user's purchase count
			// for this course (0 if there is no record) is subtracted. For example, limit 3 with 1
			// purchase shows 2, and reaching the limit disables the button.
			if (0 < proxy.model.purchase_count_limit)
			{
				int current_count = 0;
				foreach (var it in Singleton<UserDataProxy>.instance.userGachas)
				{
					if (it.gacha_course_id == proxy.model.id)
					{
						current_count = it.purchase_count;
						break;
					}
				}
				// The label's own text serves as the format template, so Initialize fills it once
				// per instance.
				_remainLabel.text = string.Format(_remainLabel.text, proxy.model.purchase_count_limit - current_count);
				if (proxy.model.purchase_count_limit <= current_count)
				{
					GetComponent<ButtonTweener>().Disable();
				}
			}
			else
			{
				_remainLabel.gameObject.SetActive(false);
			}
			_renLabel.text = string.Format(_renLabel.text, proxy.model.draw_count);
			if (_model.costsHc)
			{
				_costSpr.SetActive(true);
				_costTex.SetActive(false);
				if (_model.model.cost_type == Master.Entity.GachaCostType.HC_PAYED) {
					_costLabel.text = Constants.payedGemName + " " + _model.model.cost_value;
				}
				else {
					_costLabel.text = Constants.gemName + " " + _model.model.cost_value;
				}
			}
			else
			{
				_costSpr.SetActive(false);
				_costTex.SetActive(true);
				var item = _model.costItem;
				if (item != null)
				{
					// The icon is set later, when the bundle arrives, and only if the bundle holds
					// this item's icon. The cost text is set at once.
					Singleton<AssetPool>.instance.Fetch(
						Item.iconAssetBundleName, (obj) =>
						{
							if (!obj.assets.ContainsKey(item.iconAssetName))
							{
								return;
							}

							_costTex.mainTexture = obj.assets[item.iconAssetName] as UnityEngine.Texture;
						});
					_costLabel.text = item.name + " " + _model.model.cost_value;
				}
			}
		}

		protected override void OnTapped()
		{
			_onSelect(_model);
		}
	}
}

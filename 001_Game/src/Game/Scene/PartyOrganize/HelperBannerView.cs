/*
 * Fills a helper banner prefab with one helper's profile: a character icon built from the helper's
 * unit, the player and unit names, a point label and a follow sprite. Create instantiates the
 * prefab, and Initialize must run before the banner shows data. Initialize can run again on the
 * same instance and reuses the icon made on the first call.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Game.Scene.UI;
using Network.Api;

namespace Game.Scene.PartyOrganize
{
	/// <summary>
	/// ヘルパー用バナービュー
	/// </summary>
	public class HelperBannerView : InteractionView
	{
		[SerializeField]
		private Transform _iconAnchor;
		
		[SerializeField]
		private UISprite _icon1Spr;
		
		[SerializeField]
		private UISprite _icon2Spr;
		
		[SerializeField]
		private UILabel _userNameLabel;
		
		[SerializeField]
		private UILabel _pointLabel;
		
		[SerializeField]
		private UILabel _unitNameLabel;
		
		private CharacterIconView _icon;
		private UserProfile _helper;
		
		/// <summary>
		/// 生成
		/// </summary>
		static public HelperBannerView Create()
		{
			return PrefabInstantiate.Create<HelperBannerView>("Scene/PartyOrganize/HelperBanner");
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(UserProfile helper, bool show_point_label=true)
		{
			_helper = helper;
			
			// キャラアイコン
			if (null == _icon)
			{
				// The icon is created once under the anchor and kept, so later Initialize calls
				// only refresh it.
				_icon = CharacterIconView.Create(_iconAnchor.gameObject);
			}
			UserCharacterProxy userCharacterProxy = new UserCharacterProxy(_helper.unit.unitMaster, _helper.unit.level, _helper.unit.user_unit_id);
			_icon.Initialize(userCharacterProxy, null);
			
			// ユーザー名
			_userNameLabel.text = _helper.player_name;
			
			// ユニット名
			_unitNameLabel.text = _helper.unit.name;
			
			// ポイント表示
			int point = 1;
			// Points are 1 when not followed, 3 when followed and 0 when followed and already
			// helped; e.g. is_follow true and is_helped false shows "+3pt".
			if( _helper.is_follow )
			{
				point = 3;
				if( _helper.is_helped )
				{
					point = 0;
				}
			}
			
			// Hiding only disables the label, and its text is still written.
			_pointLabel.enabled = show_point_label;
			_pointLabel.text = "+"+point+"pt";
			
			// フォローアイコン
			_icon1Spr.enabled = _helper.is_follow;
		}
	}
}

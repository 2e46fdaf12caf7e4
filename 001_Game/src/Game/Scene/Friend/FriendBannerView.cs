/*
 * Banner for a followed user, created from the "Scene/Friend/FriendBanner" prefab. Init builds a
 * character icon from the profile's unit and level. It fills in the name, the level as "Lv." plus
 * the number, an arena tier label, and the elapsed time since the last login.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Friend
{
	public class FriendBannerView : InteractionView
	{
		[SerializeField]
		private Transform _iconAnchor;

		[SerializeField]
		private UILabel _loginLabel;

		[SerializeField]
		private UILabel _levelLabel;

		[SerializeField]
		private UILabel _tierLabel;

		[SerializeField]
		private UILabel _nameLabel;

		private UserProfile _follow;

		public static FriendBannerView Create()
		{
			return PrefabInstantiate.Create<FriendBannerView>("Scene/Friend/FriendBanner");
		}

		public void Init(UserProfile follow)
		{
			var arena = Master.ArenaSpecs.currentArena;
			_follow = follow;

			// unit
			var unit = new Model.Proxy.UserCharacterProxy(follow.unit.unitMaster, follow.unit.level);
			// A new icon is created under the anchor on every Init call.
			var icon = Chara.CharacterIconView.Create(_iconAnchor.gameObject);
			icon.Initialize(unit);

			// name.
			_nameLabel.text = _follow.player_name;
			// level.
			_levelLabel.text = "Lv." + _follow.player_level.ToString();
			// tier.
			if (null == arena)
			{
				_tierLabel.text = "-";
			}
			else if (_follow.arena_rank == 0 && _follow.arena_tier == 0)
			{
				_tierLabel.text = "-";
			}
			else
			{
				var mArenaData = Master.ArenaData.GetByRankTier(arena.arena_data_id, _follow.arena_rank, _follow.arena_tier);
				if (null != mArenaData)
				{
					_tierLabel.text = mArenaData.name;
				}
				else
				{
					_tierLabel.text = string.Empty;
				}
			}

			_loginLabel.text = "最終ログイン " + Utility.DateUtility.GetElapsedTimeString(_follow.last_login_time);
		}
	}
}

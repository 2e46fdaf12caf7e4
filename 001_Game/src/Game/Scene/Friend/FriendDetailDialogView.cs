/*
 * Notify dialog showing a followed user's arena party, a banner built from a serialized prefab,
 * the highest arena point and rank name, and a remove button. Init must run before the remove
 * button is tapped, because the tap passes the stored profile to the on_remove callback supplied
 * there. OnUnder and OnPeek return immediately.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Network.Api;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Scene.Friend
{
	/// <summary>
	/// フレンド詳細ダイアログ.
	/// </summary>
	public class FriendDetailDialogView : CommonNotifyDialogView
	{
		[SerializeField]
		private UILabel _tierLabel;

		[SerializeField]
		private UILabel _pointLabel;

		[SerializeField]
		private Transform _bannerAnchor;

		[SerializeField]
		private FriendBannerView _bannerPrefab;

		[SerializeField]
		private InteractionView _btnRemove;

		private FriendBannerView _banner;

		[SerializeField]
		private Arena.ArenaPartyView _partyView;

		private UserProfile _follow;

		private Action<UserProfile> _onRemove;

		public static FriendDetailDialogView Create()
		{
			return PrefabInstantiate.Create<FriendDetailDialogView>("Scene/Friend/FriendDetailDialog");
		}

		public void Init(UserProfile follow, Action<UserProfile> on_remove)
		{
			_follow = follow;

			// パーティ.
			_partyView.Init(follow.arena_deck);

			// The banner is instantiated from the prefab reference and placed under _bannerAnchor
			// before it is filled from the profile.
			_banner = UnityEngine.Object.Instantiate(_bannerPrefab);
			_banner.transform.ResetTo(_bannerAnchor);
			_banner.Init(follow);

			// "N0" prints the point with group separators and no decimals, e.g. 12345 becomes
			// "12,345" in a culture that uses commas.
			_pointLabel.text = follow.max_arena_point.ToString("N0");
			_tierLabel.text = follow.max_arena_rank_name;

			_onRemove = on_remove;

			// The handler only forwards the profile stored above, so the caller's on_remove
			// decides what removal does.
			_btnRemove.tappedAction += _btnRemove_TappedAction;
		}

		private void _btnRemove_TappedAction(InteractionView obj)
		{
			_onRemove(_follow);
		}

		/// <summary>
		/// Both overrides finish at once without doing any work.
		/// </summary>
		public override IEnumerator OnUnder()
		{
			yield break;
		}

		public override IEnumerator OnPeek()
		{
			yield break;
		}

	}
}

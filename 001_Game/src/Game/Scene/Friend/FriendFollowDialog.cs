/*
 * Confirm dialog for following a user. Init creates a banner from its prefab, places it under
 * _bannerAnchor and fills it from the given profile.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Friend
{
	public class FriendFollowDialog : CommonConfirmDialogView
	{
		[SerializeField]
		private Transform _bannerAnchor;

		public void Init(UserProfile follow)
		{
			var banner = FriendBannerView.Create();
			banner.transform.ResetTo(_bannerAnchor);
			banner.Init(follow);
		}
	}
}

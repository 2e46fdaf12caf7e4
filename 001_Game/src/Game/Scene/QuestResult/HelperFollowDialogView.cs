/*
 * Confirmation dialog for following the quest helper. Init places the helper's banner under the
 * anchor. When the user's follow list is full, it replaces the info text with an alert and
 * disables submit.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.PartyOrganize;
using Network.Api;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class HelperFollowDialogView : CommonConfirmDialogView {
		[SerializeField] private Transform				_bannerAnchor;
		[SerializeField] private UILabel				_infoLabel;
		[SerializeField] private UILabel				_alertLabel;

		public static HelperFollowDialogView Create() {
			return PrefabInstantiate.Create<HelperFollowDialogView>( "Scene/Quest/HelperFollowDialog" );
		}

		public void Init( UserProfile helper ) {
			var banner = HelperBannerView.Create();
			banner.transform.ResetTo( _bannerAnchor );
			banner.Initialize( helper, false );

			// The follow limit is read from the shared user data once, at Init; changes made later
			// do not update the labels or the submit state.
			var max = Singleton<UserDataProxy>.instance.userProxy.isFollowMax;
			_infoLabel.SetActive( !max );
			_alertLabel.SetActive( max );
			submitEnable = !max;
		}
	}
}

/*
 * A confirm dialog that shows one profile as a FriendBannerView placed at _bannerAnchor. A yes
 * result makes FriendScene send a follow request.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;
using Network.Api;

namespace Game.Scene.Friend
{
  public class FriendSearchResultDialog : CommonConfirmDialogView
  {
    [SerializeField] private Transform _bannerAnchor;

    public void Init( UserProfile follow )
    {
      var banner = FriendBannerView.Create();
      banner.transform.ResetTo( this._bannerAnchor );

      banner.Init( follow );
    }
  }
}

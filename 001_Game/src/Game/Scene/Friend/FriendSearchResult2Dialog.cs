/*
 * A notice dialog that shows one profile as a FriendBannerView placed at _bannerAnchor. It is used
 * for a searched user who is already followed.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;
using Network.Api;

namespace Game.Scene.Friend
{
  public class FriendSearchResult2Dialog : CommonNotifyDialogView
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

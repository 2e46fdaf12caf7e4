/*
 * Runs the friend screen. On arrival it shows the header, footer and back button and pushes the
 * friend list dialog, and it turns that dialog's search and remove callbacks into server requests.
 * Each request chains dialogs on the shared DialogStack, every result callback pops its own dialog
 * before acting, and each chain ends by refreshing the list dialog. Leaving the scene wipes any
 * dialogs that remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Network;
using Network.Api;
using UnityEngine;
using SceneTree;
using Game.Scene.UI;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.Friend;

namespace Game.Scene
{
  public class FriendScene : SceneObject
  {
    /// <summary>
    /// The list dialog pushed on arrival; the request callbacks refresh it through this field.
    /// </summary>
    private FriendListDialogView _dialog;

    public override IEnumerator OnPrepare( SceneTree.SceneRequest scene_request )
    {
      return base.OnPrepare( scene_request );
    }

    public override IEnumerator OnLoad( SceneTree.SceneRequest scene_request )
    {
      return base.OnLoad( scene_request );
    }

    public override IEnumerator OnArrive( SceneTree.SceneRequest scene_request )
    {
      SceneTitleView.Hide();

      SceneBackButtonView.SetBack( this.OnBack, true );

      SingletonBehaviour<HeaderView>.instance.SetActive( true );
      SingletonBehaviour<FooterView>.instance.SetActive( true );

      this._dialog = FriendListDialogView.Create();
      this._dialog.Initialize( this.OnSearch, this.OnRemove );
      // Closing the list dialog, including through its back handling, pops it and leaves the scene
      // through OnBack.
      SingletonBehaviour<DialogStack>.instance.PushInstance( this._dialog, ( obj ) => {
        SingletonBehaviour<DialogStack>.instance.Pop();
        this.OnBack();
      } );

      return base.OnArrive( scene_request );
    }

    public override IEnumerator OnLeave( SceneTree.SceneRequest scene_request )
    {
      SceneTitleView.Hide();
      SceneBackButtonView.Hide();

      // Clears any dialogs still on the stack, such as a confirm left open when leaving.
      SingletonBehaviour<DialogStack>.instance.Wipe();

      return base.OnLeave( scene_request );
    }

    public override IEnumerator OnUnload( SceneTree.SceneRequest scene_request )
    {
      return base.OnUnload( scene_request );
    }

    public override IEnumerator OnAbort( Exception e )
    {
      return base.OnAbort( e );
    }

    /// <summary>
    /// Asks for confirmation first and sends FollowRemoveRequest only on yes. After the server
    /// answers and the notice closes, the list dialog refreshes and closes its detail dialog.
    /// </summary>
    private void OnRemove( long user_id )
    {
      SingletonBehaviour<DialogStack>.instance.PushGenericConfirm( string.Empty, "フォローを解除しますか？", "解除する", "キャンセル", ( result ) => {
        SingletonBehaviour<DialogStack>.instance.Pop();

        if ( result.isYes )
        {
          FollowRemoveRequest req = new FollowRemoveRequest( user_id );

          this.StartCoroutine( Singleton<Game.Network.RequestProcessor>.instance.Request( req, ( FollowRemoveProxy response ) => {
            SingletonBehaviour<DialogStack>.instance.PushGenericNotify( string.Empty, "フォローを解除しました", ( obj ) => {
              SingletonBehaviour<DialogStack>.instance.Pop();

              this._dialog.OnRemoved();
            } );
          }, false ) );
        }
      } );
    }

    private void OnSearch( string friend_code )
    {
      // The check ignores case, so an own code ab12cd34 and input AB12CD34 still count as the
      // player's own code and stop before any request.
      if ( Singleton<UserDataProxy>.instance.user.friend_code.ToLower() == friend_code.ToLower() )
      {
        SingletonBehaviour<DialogStack>.instance.PushGenericNotify( "エラー", "自分自身をフォローすることはできません", ( obj ) => {
          SingletonBehaviour<DialogStack>.instance.Pop();
        } );
        return;
      }

      FollowFindRequest req = new FollowFindRequest( friend_code );

      this.StartCoroutine( Singleton<Game.Network.RequestProcessor>.instance.Request( req, ( FollowFindProxy find_res ) => {
        // すでにフォロー済みならば、該当ユーザをリストから検索して詳細表示
        var id = find_res.follow.user_id;
        // A found user who is already in the follow list with is_follow set gets the notice-style
        // result. Anyone else gets the confirm-style one, which can add a follow.
        foreach ( var f in Singleton<UserDataProxy>.instance.userFollows )
        {
          if ( f.is_follow && f.user_id == id )
          {
            Friend.FriendSearchResult2Dialog fd = PrefabInstantiate.Create<Friend.FriendSearchResult2Dialog>( "Scene/Friend/FriendSearchResult2Dialog" );

            fd.Init( find_res.follow );

            SingletonBehaviour<DialogStack>.instance.PushInstance( fd, ( res ) => {
              SingletonBehaviour<DialogStack>.instance.Pop();
            } );

            return;
          }
        }

        // フォロー情報を見つけたので、結果を表示
        Friend.FriendSearchResultDialog fd2 = PrefabInstantiate.Create<Friend.FriendSearchResultDialog>( "Scene/Friend/FriendSearchResultDialog" );

        fd2.Init( find_res.follow );

        SingletonBehaviour<DialogStack>.instance.PushInstance( fd2, ( search_res ) => {
          SingletonBehaviour<DialogStack>.instance.Pop();

          // The result is cast to ConfirmDialogResult. Only yes sends FollowAddRequest, and its
          // success runs OnFollowRequest.
          if ( ( ( ConfirmDialogResult )search_res ).isYes )
          {
            FollowAddRequest add_req = new FollowAddRequest( find_res.follow.user_id );
            this.StartCoroutine( Singleton<Game.Network.RequestProcessor>.instance.Request( add_req, new Action( this.OnFollowRequest ), false ) );
          }
        } );
      }, false ) );
    }

    private void OnFollowRequest()
    {
      // Refreshes the list from UserDataProxy before telling the player the follow succeeded.
      this._dialog.UpdateList();

      SingletonBehaviour<DialogStack>.instance.PushGenericNotify( string.Empty, "フォローしました", ( res ) => {
        SingletonBehaviour<DialogStack>.instance.Pop();
      } );
    }
  }
}

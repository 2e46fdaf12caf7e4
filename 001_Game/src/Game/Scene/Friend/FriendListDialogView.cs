/*
 * Shows the player's follow list and a friend-code search panel in one dialog, and a tab switches
 * between them. Rows come from UserDataProxy.userFollows. Tapping a row opens a detail dialog, and
 * its remove action reaches the on_remove callback. The search button passes a validated code to
 * on_search. The owner makes the network calls and then calls UpdateList or OnRemoved. Initialize
 * must run before any tap, because the stored callbacks are invoked without null checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Friend
{
  public class FriendListDialogView : DialogView
  {
    [SerializeField] private CachedListScroll _list;
    [SerializeField] private UILabel _capacity;
    [SerializeField] private UI.TabButtonGroup _tab;
    [SerializeField] private GameObject _search;
    [SerializeField] private UILabel _inputPlaceholder;
    [SerializeField] private UIInput _input;
    [SerializeField] private UILabel _inputLabel;
    [SerializeField] private InteractionView _serachButton;
    [SerializeField] private InteractionView _copyButton;
    [SerializeField] private UILabel _codeLabel;
    [SerializeField] private UILabel _emptyLabel;

    /// <summary>
    /// Holds the last code that passed validation on submit. It stays null until then, so the
    /// search button does nothing before a valid submit.
    /// </summary>
    private string _friendCode = null;

    private Action<string> _onSearch = null;

    private Action<long> _onRemove = null;

    public static FriendListDialogView Create()
    {
      FriendListDialogView view = PrefabInstantiate.Create<FriendListDialogView>("Scene/Friend/FriendListDialog");
      return view;
    }

    public void Initialize( Action<string> on_search, Action<long> on_remove )
    {
      this.UpdateList();

      this._input.onChange.Add( new EventDelegate( this.OnInputChange ) );
      this._input.onSubmit.Add( new EventDelegate( this.OnInputSubmit ) );
      this._serachButton.tappedAction += this.OnSearch;
      this._copyButton.tappedAction += this.OnCopy;

      this._codeLabel.text = Singleton<UserDataProxy>.instance.user.friend_code;

      // Both panels start hidden, and OnTab decides which one becomes visible.
      this._list.gameObject.SetActive( false );
      this._search.SetActive( false );

      this._tab.Initialize( this.OnTab, 0 );

      this._onRemove = on_remove;
      this._onSearch = on_search;

      // The search button stays disabled until a submit passes OnNameValidate.
      this._serachButton.GetComponent<ButtonTweener>().Disable();
    }

    public void UpdateList()
    {
      // Rebuilds the rows from a copy of the current follow array, so each refresh reads
      // UserDataProxy again. Each row is a FriendBannerView bound to one profile, and its detail
      // dialog gets OnRemove.
      this._list.Initialize( new List<UserProfile>( Singleton<UserDataProxy>.instance.userFollows ), ( view, follow ) =>
      {
        FriendBannerView banner_view = ( FriendBannerView )view;
        banner_view.Init( follow );
      }, "friend_list" )
        .OnTapAction( ( view, follow ) =>
        {
          Singleton<SoundPlayer>.instance.PlaySe( SoundPlayer.SeType.se_ok_s );

          FriendDetailDialogView dialog = FriendDetailDialogView.Create();
          dialog.Init( follow, this.OnRemove );

          SingletonBehaviour<DialogStack>.instance.PushInstance( dialog, ( res ) => {
            SingletonBehaviour<DialogStack>.instance.Pop();
          } );
        } )
        .OnPressAction( ( view, follow ) =>
        {
          Singleton<SoundPlayer>.instance.PlaySe( SoundPlayer.SeType.se_touch );
        } );

      this._emptyLabel.enabled = ( 0 == Singleton<UserDataProxy>.instance.userFollows.Length );

      // With 12 follows and a follow_max of 50, the label ends in 12/50.
      this._capacity.text = "フレンド数 " + Singleton<UserDataProxy>.instance.userFollows.Length + "/" + Singleton<UserDataProxy>.instance.user.follow_max;
    }

    /// <summary>
    /// The owner calls this after a removal succeeds. Its confirm and notice dialogs are already
    /// popped by then, so this Pop closes the detail dialog opened from the list.
    /// </summary>
    public void OnRemoved()
    {
      this.UpdateList();
      SingletonBehaviour<DialogStack>.instance.Pop();
    }

    private void OnRemove( UserProfile follow )
    {
      this._onRemove( follow.user_id );
    }

    /// <summary>
    /// Tab 0 shows the list and refreshes it, and tab 1 shows the search panel. Any other index
    /// leaves both panels as they are.
    /// </summary>
    private void OnTab( int index )
    {
      if ( 0 == index )
      {
        this._list.gameObject.SetActive( true );
        this._search.SetActive( false );

        this.UpdateList();
      }
      else if ( 1 == index )
      {
        this._list.gameObject.SetActive( false );
        this._search.SetActive( true );
      }
    }

    private void OnInputChange()
    {
      this._input.value = this._input.value.Replace( "\t", "　" );
      this._input.value = this._input.value.Replace( " ", "　" );
      this._input.value = this._input.value.Replace( "\r", string.Empty );
      this._input.value = this._input.value.Replace( "\n", string.Empty );
      this._input.value = this._input.value.ToLower();

      if ( string.IsNullOrEmpty( this._input.value ) )
      {
        this._inputPlaceholder.enabled = true;
      }
      else
      {
        this._inputPlaceholder.enabled = false;
      }
    }

    private void OnInputSubmit()
    {
      // Validation runs on the raw value before it is normalized again. A failed submit disables
      // the button but keeps the previous _friendCode.
      if ( !this.OnNameValidate( this._input.value ) )
      {
        this._serachButton.GetComponent<ButtonTweener>().Disable();
        return;
      }

      this.OnInputChange();
      this._friendCode = this._input.value;
      this._serachButton.GetComponent<ButtonTweener>().Enable();
    }

    /// <summary>
    /// Accepts only input whose length equals the player's own friend code and which differs from
    /// it. With an eight-character own code, a seven-character input fails. The equality check here
    /// is case-sensitive.
    /// </summary>
    private bool OnNameValidate( string val )
    {
      if ( string.IsNullOrEmpty( val ) )
      {
        this._inputPlaceholder.enabled = true;
        return false;
      }
      this._inputPlaceholder.enabled = false;

      if ( Singleton<UserDataProxy>.instance.user.friend_code.Length != val.Length )
      {
        return false;
      }
      if ( Singleton<UserDataProxy>.instance.user.friend_code == val )
      {
        return false;
      }

      return true;
    }

    private void OnSearch( InteractionView obj )
    {
      if ( string.IsNullOrEmpty( this._friendCode ) )
      {
        return;
      }

      this._onSearch( this._friendCode );
    }

    private void OnCopy( InteractionView obj )
    {
      DialogView fcdView = Resources.Load<DialogView>( "Scene/Friend/FriendCodeCopiedDialog" );
      SingletonBehaviour<DialogStack>.instance.PushPrefab( fcdView, ( res ) => {
        SingletonBehaviour<DialogStack>.instance.Pop();
      } );

      ClipBoard.Copy( Singleton<UserDataProxy>.instance.user.friend_code );
    }

    public override IEnumerator OnUnder()
    {
      yield break;
    }

    public override IEnumerator OnPeek()
    {
      yield break;
    }

    /// <summary>
    /// Submitting an empty result lets whoever pushed this dialog close it.
    /// </summary>
    public override void OnBack()
    {
      this.Submit( new DialogResult() );
    }
  }
}

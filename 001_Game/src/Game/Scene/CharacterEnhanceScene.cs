/*
 * Shows the character picker for enhancement. On every arrive it builds a list of the user's
 * units, marks those placed in any deck, and on tap opens the EnhanceBase scene with a new
 * description for the chosen character. The list view is created once and reused, while its
 * handler is rebuilt each time the scene is shown. Update pumps the TaskExecutor that the handler
 * receives in Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;

using SceneTree;
using Game.Menu.Character;
using Game.Model.Proxy;

using Network.Api;

namespace Game.Scene
{
  using Chara;
  using UI;

  public class CharacterEnhanceScene : SceneObject
  {
    private SelectListView _list;
    private SelectListViewHandler< UserCharacterProxy, CharacterIconCell > _listHandler;
    
    /// <summary>
    /// Created in OnLoad and handed to the list handler; Update pumps it only once it exists.
    /// </summary>
    private TaskExecutor _te;
    
    public override IEnumerator OnPrepare( SceneRequest scene_request )
    {
      yield return base.OnPrepare( scene_request );
    }

    public override IEnumerator OnLoad( SceneRequest scene_request )
    {
      _te = new TaskExecutor();

      yield return base.OnLoad( scene_request );
    }

    public override IEnumerator OnArrive( SceneRequest scene_request )
    {
      ShowView();
      FirstViewTutorialButtonView.Show( "character_enhance" );
      yield return base.OnArrive( scene_request );
    }

    public override IEnumerator OnLeave( SceneRequest scene_request )
    {
      FirstViewTutorialButtonView.Hide();
      yield return base.OnLeave( scene_request );
    }

    public override IEnumerator OnUnload( SceneRequest scene_request )
    {
      // The list is hidden only on unload; leaving hides just the tutorial button.
      _list.Hide();
      yield return base.OnUnload( scene_request );
    }

    void Update()
    {
      if( _te != null )
        _te.Execute();
    }

    private void ShowView()
    {
      SceneBackButtonView.SetBack( "../", false );
      SceneTitleView.Show( "強化" );

      // Created on the first arrive only; later arrivals rebuild the contents of the same view.
      if( null == _list )
      {
        var prefab = SelectListView.Create( transform, string.Empty );
        _list = prefab;
      }

      var units = new List< UserCharacterProxy >();
      // Null slots in userUnits are copied as null rather than skipped, so units has exactly as
      // many entries as userUnits.
      foreach( var userUnit in Singleton<UserDataProxy>.instance.userUnits )
      {
        if( null == userUnit )
        {
          units.Add( null );
        }
        else
        {
          var unit = Singleton<UserDataProxy>.instance.GetUserCharacterProxy( userUnit.user_unit_id );
          units.Add( unit );
        }
      }

      // Unit ids are gathered from every deck; duplicates do no harm because the list is only
      // searched with Contains.
      var user_unit_ids = new List< long >();
      foreach( var deck in Singleton< UserDataProxy >.instance.userDecks )
      {
        user_unit_ids.AddRange( deck.user_unit_ids );
      }
      _listHandler = new SelectListViewHandler<UserCharacterProxy, CharacterIconCell>( _list );
      _listHandler.SetTitle( "強化キャラクター選択" );
      _listHandler.SetSort( CharacterSortDialogView.GetPrefab(), "enhance" );
      _listHandler.SetCellSourceInstance( CharacterIconCell.Create( _list.gameObject ) );
      // The counter returns the size of units captured when the view was built, null entries
      // included.
      _listHandler.SetCounterFunc( () =>
      {
        return units.Count;
      } );
      _listHandler.SetPadding( new UnityEngine.Vector2( 10, 15 ) );
      // The first callback sets up each cell, making a long tap open the detail view and flagging
      // units that appear in a deck; the second callback handles a normal tap.
      _listHandler.Init( _te, units, obj =>
      {
        obj.longTappedAction += iv => 
        {
          obj.ShowCharacterDetailView();
        };
        obj.SetEmbedded( user_unit_ids.Contains( obj.model.userUnitId ) );
      }, obj =>
      {
        Singleton<SoundPlayer>.instance.PlaySe( SoundPlayer.SeType.se_ok_s, 1f );
        OnTapCharaSelect( obj );
      } ).OnPressAction( ( view, self ) => Singleton<SoundPlayer>.instance.PlaySe( SoundPlayer.SeType.se_touch, 1f ) );


      _list.PrepareTransition();
      _list.Show();
    }

    private void OnTapCharaSelect( CharacterIconCell cell )
    {
      _list.Hide();
      // The list is hidden before moving on, and the new description is built from the tapped
      // cell's model.
      SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto( "./EnhanceBase", new object[] { new CharacterEnhanceDescription( cell.model ) } );
    }
  }
}

/*
 * Lets the user choose enhancement materials for a character while comparing current stats with
 * projected stats. All edits go to a separate description built from the incoming one. Confirm
 * returns the edited description to the parent scene, and cancel or back returns the original. The
 * selection view reports each change through a callback, which refreshes the projected side of the
 * parameter view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;

using SceneTree;
using Game.Menu.Character;

namespace Game.Scene
{
  using Equipment;
  using UI;

  public class CharacterEnhancerSelectScene : SceneObject
  {
    [SerializeField]
    private EnhancerSelectView _enhancerSelectView;
    [SerializeField]
    private ScreenSlideTransitioner _transitioner;
    [SerializeField]
    private ParameterSummaryView _paramView;
    [SerializeField]
    private InteractionView _confirmButton;
    [SerializeField]
    private InteractionView _cancelButton;

    private CharacterEnhanceDescription _desc;
    /// <summary>
    /// Built from _desc in OnLoad and handed to the selection view for editing; _desc itself is
    /// only ever passed back on cancel or back.
    /// </summary>
    private CharacterEnhanceDescription _editingDesc;

    public override IEnumerator OnPrepare( SceneRequest scene_request )
    {
      yield return base.OnPrepare( scene_request );
    }

    public override IEnumerator OnLoad( SceneRequest scene_request )
    {
      _desc = scene_request.args[0] as CharacterEnhanceDescription;
      _editingDesc = new CharacterEnhanceDescription( _desc );

      InitView();

      yield return base.OnLoad( scene_request );
    }

    public override IEnumerator OnArrive( SceneRequest scene_request )
    {
      ShowView();
      yield return base.OnArrive( scene_request );
    }

    public override IEnumerator OnLeave( SceneRequest scene_request )
    {
      _enhancerSelectView.Hide();
      _transitioner.Hide();
      yield return base.OnLeave( scene_request );
    }

    private void InitView()
    {
      // Back behaves like cancel and returns the original description.
      SceneBackButtonView.SetBack( () =>
      {
        SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto( "../", new object[]{ _desc } );
      } );

      // The current side is set once, while the updated side changes with every selection.
      _paramView.SetCurrent( _editingDesc.character );
      _paramView.SetUpdated( _editingDesc.updatedCharacter );

      // Handlers are attached in InitView, which runs from OnLoad.
      _confirmButton.tappedAction += OnTapConfirm;
      _cancelButton.tappedAction += OnTapCancel;

      _enhancerSelectView.Init( _editingDesc, OnUpdateSelection );
      _enhancerSelectView.PrepareTransition();
      _transitioner.PrepareTransition();
    }

    private void ShowView()
    {
      _enhancerSelectView.Show();
      _transitioner.Show();
    }

    /// <summary>
    /// Called by the selection view after each change, and only the projected stats need
    /// refreshing.
    /// </summary>
    private void OnUpdateSelection()
    {
      _paramView.SetUpdated( _editingDesc.updatedCharacter );
    }

    private void OnTapConfirm( InteractionView view )
    {
      SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto( "../", new object[]{ _editingDesc } );
    }

    private void OnTapCancel( InteractionView view )
    {
      SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto( "../", new object[]{ _desc } );
    }
  }
}

/*
 * Runs the enhance screen for one character. OnPrepare downloads the character's assets, OnLoad
 * loads its voice and sets up three views, and arrive and leave run show and hide transitions. The
 * execute callback sends the enhance request. The description is read from args[0] on load and
 * again on every arrive, so coming back from the material selection scene refreshes the base view
 * with whichever description that scene passed back. Transitions and the success sequence are
 * queued on a TaskExecutor that Update pumps each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Network.Api;
using Game.Menu.Character;
using Engine.Sound;
using SceneTree;
using Game.Studio;
using Game.Studio.Voice;
using Game.Model.Proxy;
using Network;
using Game.Network;
using Engine.Platforms.Unity.Asset;

namespace Game.Scene
{
  using Chara;
  using UI;

  public class CharacterEnhanceBaseScene : SceneObject
  {
    [SerializeField]
    private CharacterView _characterView;
    [SerializeField]
    private EnhanceBaseView _enhanceBaseView;
    [SerializeField]
    private EnhanceResultView _enhanceResultView;

    /// <summary>
    /// Created in OnLoad, so it is null before then; Update checks for null and only starts pumping
    /// it once it exists.
    /// </summary>
    private TaskExecutor _te;

    private CharacterEnhanceDescription _desc;

    private VoicePlayer _voicePlayer;
    
    /// <summary>
    /// Set when leaving begins so a model that finishes loading late is not shown; OnArrive clears
    /// it again.
    /// </summary>
    bool _leaving = false;
    
    /// <summary>
    /// Fetches every asset referenced by the character's master before loading; whether the
    /// download failed is checked in OnLoad, not here.
    /// </summary>
    public override IEnumerator OnPrepare(SceneRequest scene_request)
    {
      _desc = scene_request.args[0] as CharacterEnhanceDescription;

      var descripter = new UnitAssetDescripter( _desc.character.master );
      yield return DownloadView.Download( descripter.ReferencedAssetNameList() );
    }
    
    public override IEnumerator OnLoad( SceneRequest scene_request )
    {
      // If the download failed, the error is handed to the installer and loading stops, leaving
      // _te, the voice player and the views uninitialised.
      if( AssetInstaller.instance.error )
      {
        AssetInstaller.instance.OnError();
        yield break;
      }

      _te = new TaskExecutor();

      _desc = scene_request.args[0] as CharacterEnhanceDescription;

      _voicePlayer = new VoicePlayer( _desc.character.master.voice_name );
      yield return _voicePlayer.Load();

      InitView();

      yield return base.OnLoad( scene_request );
    }

    public override IEnumerator OnArrive( SceneRequest scene_request )
    {
      _leaving = false;
      // Reads args[0] again because the material selection scene returns to this scene with either
      // the edited or the original description.
      _desc = scene_request.args[0] as CharacterEnhanceDescription;
      ShowView();
      yield return base.OnArrive( scene_request );
    }

    public override IEnumerator OnLeave( SceneRequest scene_request ) 
    {
      _leaving = true;
      
      // The three hide transitions run in parallel; this coroutine only polls the task status, so
      // the transitions advance solely through Update pumping _te.
      var pe = new ParallelExecutableTask();
      pe.AddTask( new Engine.Platforms.Unity.CoroutineTask( _characterView.HideTransition() ) );
      pe.AddTask( new Engine.Platforms.Unity.CoroutineTask( _enhanceBaseView.HideTransition() ) );
      pe.AddTask( new Engine.Platforms.Unity.CoroutineTask( _enhanceResultView.HideTransition() ) );
      _te.AddTask( pe );
      while( pe.status == TaskStatus.Execute )
        yield return null;

      yield return base.OnLeave( scene_request );
    }

    public override IEnumerator OnUnload( SceneRequest scene_request )
    {
      _voicePlayer.Unload();
      yield break;
    }
    
    void Update()
    {
      if( _te != null )
        _te.Execute();
    }

    private void InitView()
    {
      _characterView.PrepareTransition();
      _enhanceBaseView.PrepareTransition();
      _enhanceResultView.PrepareTransition();
      // The icon callback opens material selection and the execute callback sends the request.
      _enhanceBaseView.Init( _desc, OnTapIconSelect, OnTapExecute );
      LoadCharaView();
    }

    private void ShowView()
    {
      SceneTitleView.Show( "強化" );
      SceneBackButtonView.SetBack( "../", false );

      // Only the character and base views are shown; the result view stays hidden until an enhance
      // succeeds.
      var parallel = new ParallelExecutableTask();
      parallel.AddTask( new CoroutineTask( _characterView.ShowTransition() ) );
      parallel.AddTask( new CoroutineTask( _enhanceBaseView.ShowTransition() ) );
      _te.AddTask( parallel );

      _enhanceBaseView.OnUpdate( _desc );
    }

    private void LoadCharaView()
    {
      _characterView.Init();
      // The model loads asynchronously, so the callback re-checks _leaving before showing it.
      _characterView.SetModel( _desc.character, () =>
      {
        if( !_leaving )
          _characterView.Show();
      } );
    }
    
    private void OnTapIconSelect()
    {
      // Passes the current description so the selection scene starts from the items already
      // chosen.
      SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto( "./EnhancerSelect", new object[]{ _desc } );
      Singleton<SoundPlayer>.instance.PlaySe( SoundPlayer.SeType.se_touch, 1f );
    }
    
    private void OnTapExecute()
    {
      StartCoroutine( EnhanceUnit() );
    }
    
    private IEnumerator EnhanceUnit( System.Action onFinish = null )
    {
      var request = new UnitEnhanceRequest();
      request.user_unit_id = _desc.character.userUnitId;
      request.items = _desc.itemSetArray;
      // The response handler queues the success sequence on _te instead of running it inline, so
      // it starts from Update.
      yield return Singleton<RequestProcessor>.instance.Request( request, ( EnhanceUnitProxy res ) =>
      {
        _te.AddTask( new Engine.Platforms.Unity.CoroutineTask( OnEnhanceUnitSuccess( res, onFinish ) ) );
      } );
    }

    private IEnumerator OnEnhanceUnitSuccess( EnhanceUnitProxy res, System.Action onFinish = null )
    {
      // レスポンス中にダウンロードされると次のStepで実行中に差し替わるので止めておく
      UICameraSet.EnableUI( false );

      // Rebuilds the description from the refreshed character proxy alone, not from the previous
      // description, so the view shows the post-enhance state.
      _desc = new CharacterEnhanceDescription( Singleton< UserDataProxy >.instance.GetUserCharacterProxy( _desc.character.userUnitId ) );

      Singleton< SoundPlayer >.instance.PlaySe( SoundPlayer.SeType.se_chara_enhance, 1f );

      // Serial order: base view animation over the actor texture, then the refresh, bonus popup
      // and level-up voice, a one-second wait, and finally hiding the popup.
      var task = new SerialExecutableTask();
      task.AddTask( new CoroutineTask( _enhanceBaseView.Animation( _characterView.actorTex ) ) );
      task.AddTask( new Task( () =>
      {
        _enhanceBaseView.OnUpdate( _desc );
        _enhanceResultView.Init();
        _enhanceResultView.ShowView( res.bonus );
        _voicePlayer.OnEnhanceLevelUp();
        return true;
      } ) );
      task.AddTask( new CoroutineTask( _enhanceResultView.Wait( 1.0f ) ) );
      task.AddTask( new Task( () => 
      { 
        _enhanceResultView.HideView(); 
        return true;
      } ) );
      // This coroutine drives the serial task itself, one Execute per frame, and UI input stays
      // off until the task leaves the Execute state.
      while( task.status == TaskStatus.Execute )
      {
        task.Execute();
        yield return null;
      }
      // ダウンロードロック解除
      UICameraSet.EnableUI( true );

      // OnTapExecute passes no callback, so this is null on that path.
      if( onFinish != null )
        onFinish.Invoke();
    }
  }
}

/*
 * Runs the evolve screen for one character. It downloads the character's assets, loads its voice,
 * shows the model with the base and summary views, and sends the evolve request after a
 * confirmation dialog. On success it re-fetches the character by its stored unit id and downloads
 * assets for the evolved form. A serial sequence then hides the summary, animates the old model,
 * swaps in the new model and voice, animates again, shows the result for one second and restores
 * the summary. Unload releases the voice and reloads the home background actor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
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

  public class CharacterEvolveBaseScene : SceneObject
  {
    [SerializeField]
    private CharacterView _characterView;
    [SerializeField]
    private EvolveBaseView _evolveBaseView;
    [SerializeField]
    private EvolveResultView _evolveResultView;
    [SerializeField]
    private EvolveSummaryView _evolveSummaryView;

    /// <summary>
    /// Replaced by the evolved character's proxy after success, which is why the unit id is stored
    /// separately.
    /// </summary>
    private UserCharacterProxy _character;
    
    /// <summary>
    /// Kept from OnLoad and used to re-fetch the character once the evolve response arrives.
    /// </summary>
    private long _userUnitId;
    private TaskExecutor _te;

    private VoicePlayer _voicePlayer;

    public override IEnumerator OnPrepare( SceneRequest scene_request )
    {
      _character = scene_request.args[0] as UserCharacterProxy;

      var descripter = new UnitAssetDescripter( _character.master );
      yield return DownloadView.Download( descripter.ReferencedAssetNameList() );
    }

    public override IEnumerator OnLoad( SceneRequest scene_request )
    {
      // If the download in OnPrepare failed, the error is reported and loading stops before _te or
      // the voice player are created.
      if( AssetInstaller.instance.error )
      {
        AssetInstaller.instance.OnError();
        yield break;
      }

      _character = scene_request.args[0] as UserCharacterProxy;
      
      _te = new TaskExecutor();

      _userUnitId = _character.userUnitId;

      _voicePlayer = new VoicePlayer( _character.master.voice_name );
      yield return _voicePlayer.Load();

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
      var pe = new ParallelExecutableTask();
      pe.AddTask( new Engine.Platforms.Unity.CoroutineTask( _characterView.HideTransition() ) );
      pe.AddTask( new Engine.Platforms.Unity.CoroutineTask( _evolveBaseView.HideTransition() ) );
      pe.AddTask( new Engine.Platforms.Unity.CoroutineTask( _evolveResultView.HideTransition() ) );
      pe.AddTask( new Engine.Platforms.Unity.CoroutineTask( _evolveSummaryView.HideTransition() ) );
      _te.AddTask( pe );
      while( pe.status == TaskStatus.Execute )
        yield return null;

      yield return base.OnLeave( scene_request );
    }

    public override IEnumerator OnUnload( SceneRequest scene_request )
    {
      _voicePlayer.Unload();
      // After releasing the voice, the unload waits for the home background to reload its actor.
      yield return Singleton< HomeBackground >.instance.ReloadActor();
    }

    void Update()
    {
      if( _te != null )
        _te.Execute();
    }

    private void InitView()
    {
      _characterView.PrepareTransition();
      _evolveBaseView.PrepareTransition();
      _evolveResultView.PrepareTransition();
      _evolveSummaryView.PrepareTransition();
      _evolveBaseView.Init( _character, OnTapEvolveExecute );
      LoadCharaView();
    }

    private void ShowView()
    {
      SceneBackButtonView.SetBack( "../", false );
      SceneTitleView.Show( "進化" );

      // Unlike the enhance scene, these views are shown directly rather than through transitions
      // queued on _te.
      _characterView.Show();
      _evolveBaseView.Show();
      _evolveSummaryView.Show();
      _evolveSummaryView.Set( _character.master );
    }

    private void LoadCharaView()
    {
      _characterView.Init();
      _characterView.SetModel( _character, () =>
      {
        _characterView.Show();
      } );
    }

    private void OnTapEvolveExecute()
    {
      // The dialog is popped for either answer, and the request starts only when the user
      // confirms.
      SingletonBehaviour<DialogStack>.instance.PushGenericConfirm(
        "進化確認",
        _character.name + "を進化させますか？",
        "進化",
        "キャンセル",
        ( result ) =>
        {
          SingletonBehaviour<DialogStack>.instance.Pop( 1 );

          if( result.isYes )
          {
            StartCoroutine( EvolveUnit() );
          }
        } );
    }

    private IEnumerator EvolveUnit( System.Action onFinish = null )
    {
      var request = new UnitEvoluteRequest();
      request.user_unit_id = _character.userUnitId;
      yield return Singleton<RequestProcessor>.instance.Request( request, ( EvoluteUnitProxy res ) =>
      {
        // The success sequence runs as its own Unity coroutine rather than being queued on _te.
        StartCoroutine( OnEvolveUnitSuccess( res, onFinish ) );
      } );
    }

    private IEnumerator OnEvolveUnitSuccess( EvoluteUnitProxy res, System.Action onFinish = null )
    {
      // レスポンス中にダウンロードされると次のStepで実行中に差し替わるので止めておく
      UICameraSet.EnableUI( false );

      // Re-fetched by the stored id, so _character now carries the evolved master used for assets,
      // model and voice below.
      _character = Singleton<UserDataProxy>.instance.GetUserCharacterProxy( _userUnitId );

      // 次のAvatarが存在する前提でAsset計算する
      var descripter = new UnitAssetDescripter( _character.master );
      // Assets for the evolved form are downloaded before any animation so UpdateModel can load
      // the new model.
      yield return DownloadView.Download( descripter.ReferencedAssetNameList() );

      // On download failure the method stops here, skipping the sequence and the UI re-enable
      // below.
      if( AssetInstaller.instance.error )
      {
        AssetInstaller.instance.OnError();
        yield break;
      }

      // Steps run strictly in order; the model swap sits between the two animations so the change
      // happens while the effect covers it.
      var task = new SerialExecutableTask();
      Singleton<SoundPlayer>.instance.PlaySe( SoundPlayer.SeType.se_chara_evolve, 1f );
      task.AddTask( new CoroutineTask( _evolveSummaryView.HideTransition() ) ); // ストテの非表示
      task.AddTask( new CoroutineTask( _evolveBaseView.AnimationBefore( _characterView.actorTex ) ) ); // モデルのアニメーション
      task.AddTask( new CoroutineTask( UpdateModel() ) ); // モデルの更新
      task.AddTask( new CoroutineTask( _evolveBaseView.AnimationAfter( _characterView.actorTex ) ) ); // モデルのアニメーション
      task.AddTask( new Task( () =>
      {
        _evolveResultView.PrepareTransition();
        return true;
      } ) ); // 上に表示用 view 生成（上に書くとモデルと一緒に消える）
      task.AddTask( new CoroutineTask( _evolveResultView.ShowTransition() ) ); // 上に表示
      task.AddTask( new Task( () =>
      {
        _voicePlayer.OnEvolve();
        return true;
      } ) ); // ボイス再生
      task.AddTask( new CoroutineTask( _evolveResultView.Wait( 1.0f ) ) ); // wait
      task.AddTask( new CoroutineTask( _evolveResultView.HideTransition() ) ); // 上の非表示
      task.AddTask( new CoroutineTask( _evolveSummaryView.ShowTransition() ) ); // ストテの表示
      while( task.status == TaskStatus.Execute )
      {
        task.Execute();
        yield return null;
      }

      // Runs before UI input is re-enabled and before the base view is refreshed;
      // OnTapEvolveExecute passes no callback, so this is null on that path.
      if( onFinish != null )
        onFinish.Invoke();

      // ダウンロードロック解除
      UICameraSet.EnableUI( true );

      // The base view picks up the evolved character only after the whole sequence has finished.
      _evolveBaseView.UpdateView( _character );
    }

    private IEnumerator UpdateModel()
    {
      // Set by the model-loaded callback; the loop below waits on it before the voice is swapped.
      bool loaded = false;

      // The old model is cleared before the evolved one loads into the same view.
      _characterView.Clear();
      _characterView.SetModel( _character, () =>
      {
        loaded = true;
      } );

      // The summary is updated now but stays hidden until the final step of the sequence shows it.
      _evolveSummaryView.Set( _character.master );

      while( !loaded )
        yield return null;

      // The old voice is released and the evolved master's voice loaded, so the later OnEvolve
      // call plays the new voice.
      _voicePlayer.Unload();
      _voicePlayer = new VoicePlayer( _character.master.voice_name );
      yield return _voicePlayer.Load();
    }
  }
}

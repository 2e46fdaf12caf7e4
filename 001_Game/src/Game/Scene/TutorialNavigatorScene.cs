/*
 * Scene that shows the tutorial navigator dialog with the header and footer visible and turns a
 * button choice in it into a scene transition. OnArrive builds the dialog, passes HandleAction as
 * its button callback and pushes it onto the shared dialog stack. Closing the dialog without a
 * choice runs the scene's back action. OnLeave hides the title and back button and wipes the
 * dialog stack.
 */
using System.Collections;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.Mission;
using Game.Scene.UI;
using SceneTree;

namespace Game.Scene
{
  /// <summary>
  /// チュートリアルナビゲーター
  /// </summary>
  public class TutorialNavigatorScene : SceneObject
  {
    /// <summary>
    /// ダイアログ
    /// </summary>
    private TutorialNavigatorDialogView _dialog;

    /// <summary>
    /// リソース読み込み開始
    /// <param name="scene_request">シーンリクエスト</param>
    /// <returns>コルーチン</returns>
    /// </summary>
    public override IEnumerator OnPrepare(SceneRequest scene_request)
    {
      // Nothing to prepare here because the dialog is created in OnArrive.
      yield break;
    }

    /// <summary>
    /// リソース読み込み
    /// <param name="scene_request">シーンリクエスト</param>
    /// <returns>コルーチン</returns>
    /// </summary>
    public override IEnumerator OnLoad(SceneRequest scene_request)
    {
      yield break;
    }

    /// <summary>
    /// 到着
    /// <param name="scene_request">シーンリクエスト</param>
    /// <returns>コルーチン</returns>
    /// </summary>
    public override IEnumerator OnArrive(SceneRequest scene_request)
    {
      SceneTitleView.Hide();

      // チュートリアルナビゲーター自体にバックボタンを設定する
      SceneBackButtonView.SetBack(this.OnBack, true);

      SingletonBehaviour<HeaderView>.instance.SetActive(true);
      SingletonBehaviour<FooterView>.instance.SetActive(true);

      // ダイアログ生成
      this._dialog = TutorialNavigatorDialogView.Create();
      // HandleAction gets the target scene name and an extra int for the button that was tapped.
      this._dialog.Initialize(this.HandleAction);

      // When the dialog closes, the callback pops it first and then calls OnBack, so going back
      // happens with the dialog already off the stack.
      SingletonBehaviour<DialogStack>.instance.PushInstance(this._dialog, _ =>
      {
        SingletonBehaviour<DialogStack>.instance.Pop(1);

        this.OnBack();
      });

      return base.OnArrive(scene_request);
    }

    /// <summary>
    /// 離脱開始
    /// <param name="scene_request">シーンリクエスト</param>
    /// <returns>コルーチン</returns>
    /// </summary>
    public override IEnumerator OnLeave(SceneRequest scene_request)
    {
      SceneTitleView.Hide();
      SceneBackButtonView.Hide();
      // Wipe clears any dialog still on the stack, so none stays on screen after the scene is
      // left.
      SingletonBehaviour<DialogStack>.instance.Wipe();

      return base.OnLeave(scene_request);
    }

    /// <summary>
    /// 離脱
    /// <param name="scene_request">シーンリクエスト</param>
    /// <returns>コルーチン</returns>
    /// </summary>
    public override IEnumerator OnUnload(SceneRequest scene_request)
    {
      return base.OnUnload(scene_request);
    }

    /// <summary>
    /// 異常系
    /// <param name="e">Exception</param>
    /// <returns>コルーチン</returns>
    /// </summary>
    public override IEnumerator OnAbort(System.Exception e)
    {
      return base.OnAbort(e);
    }

    /// <summary>
    /// ボタンアクション
    /// 遷移先はボタンの順番と合わせていることを前提
    /// </summary>
    /// <param name="scene_name">遷移先のシーン名</param>
    /// <param name="param">遷移先のシーンに渡す追加パラメーター</param>
    private void HandleAction(string scene_name, int param)
    {
      // The navigator dialog is popped before Goto, so it is off the stack when the transition
      // begins.
      SingletonBehaviour<DialogStack>.instance.Pop(1);
      // The int is passed as the only element of the argument array, so param 2 becomes new
      // object[] { 2 }.
      SingletonBehaviour<SceneProcessor>.instance.Goto(scene_name, new object[] { param });
    }
  }
}

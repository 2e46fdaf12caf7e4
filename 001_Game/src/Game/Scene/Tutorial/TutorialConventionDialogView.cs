/*
 * Tutorial dialog asking the player to agree to the rules, built from a prefab on top of the
 * common confirm dialog. OnInit adds a tap handler to the agreement interaction that opens the
 * terms web view, then lets the base finish initialization.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;

namespace Game.Scene.Tutorial
{
  /// <summary>
  /// チュートリアルのルール同意ダイアログ
  /// </summary>
  public class TutorialConventionDialogView : CommonConfirmDialogView
  {
    /// <summary>
    /// インタラクション
    /// </summary>
    [SerializeField]
    private InteractionView _agreement;

    /// <summary>
    /// 生成
    /// <returns>View</returns>
    /// </summary>
    public static TutorialConventionDialogView Create()
    {
      return PrefabInstantiate.Create<TutorialConventionDialogView>("Scene/Tutorial/TutorialConventionDialog", null);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void OnInit()
    {
      // 利用規約ポップアップ
      this._agreement.tappedAction += obj =>
      {
        // The terms link is optional: if the WEBVIEW_PATH_TERMS constant is absent, the tap does
        // nothing.
        if (Master.Consts.GetByName("WEBVIEW_PATH_TERMS") != null)
        {
          var webViewDialog = Game.Scene.News.WebViewDialog.Create("利用規約", Master.Consts.GetByName("WEBVIEW_PATH_TERMS").value_str);
          SingletonBehaviour<DialogStack>.instance.PushInstance(webViewDialog, res =>
          {
            // Closing the web view pops one dialog, so this confirmation dialog stays open
            // underneath.
            SingletonBehaviour<DialogStack>.instance.Pop(1);
          });
        }
      };

      base.OnInit();
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public override void OnBack()
    {
      // Backing out submits false, the same result as declining.
      Submit(new ConfirmDialogResult(false));
    }
  }
}

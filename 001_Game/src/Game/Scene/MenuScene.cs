/*
 * Drives the menu scene through the SceneTree lifecycle. OnLoad starts the menu BGM, binds every
 * button's tap to a scene change, a dialog on the DialogStack, a web view or an external URL, and
 * initializes the scroll view. OnArrive hides the shared header title and back button and slides
 * the menu in, and OnLeave slides it out. The other overrides only pass through to the base class.
 * Dialogs pushed here are popped by their own close callbacks. Back, like the close button,
 * returns to Home.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene.UI;
using Game.Utility;
using Master;
using Master.Entity;
using SceneTree;
using UnityEngine;
using DG.Tweening;
using Engine.Utility;
using Game.Scene.Menu;
using Game.Scene.Mission;
using Game.Scene.News;
using UnityEngine.SceneManagement;

namespace Game.Scene
{
    /// <summary>
    /// メニュー画面Scene。
    /// </summary>
    public class MenuScene : SceneObject
    {
        // タイトル、戻るボタン制御用UI
        [SerializeField] private ScreenSlideTransitioner _transitioner;
        /// <summary>
        /// Each button below is given its tap behaviour in OnLoad, not in the inspector.
        /// </summary>
        [SerializeField] private SomehowScrollView _scroll;
        [SerializeField] private InteractionView _dataTranslateButton;
        [SerializeField] private InteractionView _playerNameChangeButton;
        [SerializeField] private InteractionView _HcOwnButton;
        [SerializeField] private InteractionView _pushNofityButton;
        [SerializeField] private InteractionView _itemListButton;
        [SerializeField] private InteractionView _collectionButton;
        [SerializeField] private InteractionView _configButton;
        [SerializeField] private InteractionView _backToTitleButton;
        [SerializeField] private InteractionView _agreementButton;
        [SerializeField] private InteractionView _privacyPolicyButton;
        [SerializeField] private InteractionView _noticeButton;
        [SerializeField] private InteractionView _helpButton;
        [SerializeField] private InteractionView _closeButtom;


        /// <summary>
        /// Start is empty; all setup happens in OnLoad, when the scene is loaded.
        /// </summary>
        private void Start(){
        }
        

        
        /// <summary>
        /// 初期化処理を行う.
        /// </summary>
        /// <param name="scene_request">シーン遷移リクエスト</param>
        /// <returns>コルーチン</returns>
        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            // No preparation is needed beyond what the base class does.
            return base.OnPrepare(scene_request);
        }

        /// <summary>
        /// シーン切替完了後の初期化処理を行う.
        /// </summary>
        /// <param name="scene_request">シーン遷移リクエスト</param>
        /// <returns>コルーチン</returns>
        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
        
            // The BGM starts as soon as the scene loads, before any tap handler is bound.
            Engine.Common.Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut15_operation", 1f);
        
        
            // リスナー登録
            _dataTranslateButton.tappedAction += (view) => SingletonBehaviour<SceneProcessor>.instance.Goto("DataTranslate");
            _playerNameChangeButton.tappedAction += view => SingletonBehaviour<SceneProcessor>.instance.Goto("PlayerNameChange");
            // The menu slides out while the dialog is open. The close callback slides it back in
            // and pops the dialog, so the menu reappears only after the dialog closes.
            _HcOwnButton.tappedAction += view =>
            {
                _transitioner.Hide(false);
                SingletonBehaviour<DialogStack>.instance.PushInstance(HcOwnDialogView.Create(), obj =>
                {
                    _transitioner.Show();
                    SingletonBehaviour<DialogStack>.instance.Pop();
                });
            };
            // Push settings open as a separate scene through Goto, not by pushing
            // PushNotifySettingDialogView here.
            _pushNofityButton.tappedAction += view =>
            {
                SingletonBehaviour<SceneProcessor>.instance.Goto("PushNotifySetting");
            };
            _itemListButton.tappedAction += (view) => SingletonBehaviour<SceneProcessor>.instance.Goto("ItemList");
            _collectionButton.tappedAction += (view) => SingletonBehaviour<SceneProcessor>.instance.Goto("Collection");
            _configButton.tappedAction += (view) => SingletonBehaviour<SceneProcessor>.instance.Goto("Config");
            _backToTitleButton.tappedAction += (view) =>
            {
                // The confirmation dialog is popped for either answer. On Yes, the move to
                // /BackToTitle is requested before the pop.
                SingletonBehaviour<DialogStack>.instance.PushGenericConfirm(string.Empty, "タイトル画面に戻りますか？", "OK",
                    "キャンセル", result =>
                    {
                        if (result.isYes)
                        {
                            SingletonBehaviour<SceneProcessor>.instance.Goto("/BackToTitle");
                        }

                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
            };
            // The close button leads to the same place as OnBack.
            _closeButtom.tappedAction += (obj) =>
            {
                SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
            };

            // The terms URL comes from the master constants. If the entry is missing, the tap does
            // nothing.
            _agreementButton.tappedAction += obj =>
            {
                var consts_terms = Master.Consts.GetByName("WEBVIEW_PATH_TERMS");

                if (consts_terms != null)
                {
                    var webView = WebViewDialog.Create("利用規約", consts_terms.value_str);

                    // The web view is removed from the stack only through its close callback.
                    SingletonBehaviour<DialogStack>.instance.PushInstance(webView, res =>
                    {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
                }
            };
            // Works like the terms button, but reads the privacy policy entry.
            _privacyPolicyButton.tappedAction += obj =>
            {
                var consts_privacy = Master.Consts.GetByName("WEBVIEW_PATH_PRIVACY");

                if (consts_privacy != null)
                {
                    var webView = WebViewDialog.Create("プライバシーポリシー", consts_privacy.value_str);

                    SingletonBehaviour<DialogStack>.instance.PushInstance(webView, res =>
                    {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
                }
            };
            // Works like the terms button, but reads the health notice entry.
            _noticeButton.tappedAction += obj =>
            {
                var consts_health_notice = Master.Consts.GetByName("WEBVIEW_PATH_HEALTH");

                if (consts_health_notice != null)
                {
                    var webView = WebViewDialog.Create("健康のためのご注意", consts_health_notice.value_str);

                    SingletonBehaviour<DialogStack>.instance.PushInstance(webView, res =>
                    {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
                }
            };
            // Unlike the other links, help opens outside the app through Application.OpenURL, not
            // in a WebViewDialog.
            _helpButton.tappedAction += obj =>
            {
                var consts_help = Master.Consts.GetByName("OPEN_URL_PATH_HELP");

                if (consts_help != null)
                {
                    // This is plain string concatenation, so any separator between the endpoint
                    // and the path must already be in one of the two values.
                    Application.OpenURL(Constants.contentsServerEndPoint + consts_help.value_str);
                }
            };
        
            // スクロール初期化
            this._scroll.Initialize();
        
            // The scroll view is initialized after all handlers are bound, before control returns
            // to the base OnLoad.
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            // ヘッダーUIには戻るボタンにもタイトルにも何もつけない
            SceneTitleView.Hide();
            // The menu shows neither a header title nor a back button.
            SceneBackButtonView.Hide();
        
            // 画面遷移
            _transitioner.PrepareTransition();
            _transitioner.Show();
        
            return base.OnArrive(scene_request);
        }
    
        
        
        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            // The menu slides out when the scene is left, the same way it is hidden while the
            // holdings dialog is open.
            _transitioner.Hide(false);

            return base.OnLeave(scene_request);
        }

        /// <summary>
        /// シーン切替前の終了処理を行う.
        /// </summary>
        /// <param name="scene_request">シーン遷移リクエスト</param>
        /// <returns>コルーチン</returns>
        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            // No cleanup is needed beyond what the base class does.
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(System.Exception e)
        {
            // Errors are handled entirely by the base class.
            return base.OnAbort(e);
        }

        /// <summary>
        /// バックボタン.
        /// </summary>
        public override void OnBack()
        {
            // The back action always goes to Home. It does not return to whatever scene came
            // before.
            SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
        }
    }
}

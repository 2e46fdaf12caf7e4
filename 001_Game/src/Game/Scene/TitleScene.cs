/*
 * Runs the title screen and the path from it into the game. Loading reads Prefs, hides the header
 * and footer, wires the home and support buttons and loads the public master data; arriving sets
 * up the labels, title BGM and a fade in. Tapping home runs GotoHome: the agreement dialog on
 * first launch, sign-up when no auth_code is stored, sign-in, then the full master data and a jump
 * to /InitialLoad. Update pumps the task executor once per frame.
 */
using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Network;
using Game.Scene.Title;
using Game.Scene.Tutorial;
using Game.Scene.UI;
using Game.Utility;
using Master;
using SceneTree;
using SmartBeat;
using global::Network;
using global::Network.Api;
using global::Network.Http;
using Master.Util;
using UnityEngine;

namespace Game.Scene {
    public class TitleScene : SceneObject {
        [SerializeField] private UITexture          _pic;
        [SerializeField] private InteractionView    _buttonHome;
        [SerializeField] private InteractionView    _buttonSupport;
        [SerializeField] private VersionView        _versionView;
        [SerializeField] private UITexture           _logo;
        
        private TaskExecutor _taskExecutor = new TaskExecutor();

        public TitleScene() {
            
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request) {
            yield return ShowTask(false);
            
            yield return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request) {
            // Prefs are loaded before anything here reads them, including the auth_code checked in
            // GotoHome and the display_id shown by the version view.
            Prefs.Load();
            base.OnLoad(scene_request);
            
            SingletonBehaviour<HeaderView>.instance.SetActive(false);
            SingletonBehaviour<FooterView>.instance.SetActive(false);

            // The home tap starts GotoHome as a coroutine owned by this scene object.
            _buttonHome.tappedAction += _ => {
                StartCoroutine(GotoHome());
            };

            _buttonSupport.tappedAction += _ => {
                SingletonBehaviour<SceneProcessor>.instance.Goto("Support");
            };

            // 公開マスタ取得
            yield return PublicMasterGet();
            
            // In ship mode the logo replaces the still picture, and the home background is loaded
            // and switched straight to its title loop before loading finishes.
            if (HomeBackground.isShip) {
                _logo.gameObject.SetActive(true);
                _pic.gameObject.SetActive(false);

                yield return Singleton<HomeBackground>.instance.Load();
                
                Singleton<HomeBackground>.instance.TransitInstant(HomeBackground.TransitType.TitleLoop);

            }
            
        }

        public override IEnumerator OnArrive(SceneRequest scene_request) {
            SingletonBehaviour<HeaderView>.instance.SetActive(false);
            SingletonBehaviour<FooterView>.instance.SetActive(false);

            SingletonBehaviour<BgView>.instance.HideAll();
            SceneTitleView.Hide();
            SceneBackButtonView.Hide();

            // The labels are refreshed on each arrival, so a display_id saved by a later sign-in
            // appears after returning to this scene.
            _versionView.Initialize();

            Singleton<Engine.Sound.SoundPlayer>.instance.PlayBgm(SoundPlayer.BgmType.bgm_title);

            Debug.Log("developmentURL:" + Constants.gameServerURL);
            Debug.Log("assetURL:" + Constants.assetURL);

            yield return ShowTask(true);

            yield return SingletonBehaviour<ScreenFade>.instance.StartFade(true, 1.0f);
        }

        public override IEnumerator OnLeave(SceneRequest scene_request) {
            yield return base.OnLeave(scene_request);
        }

        public override IEnumerator OnUnload(SceneRequest scene_request) {
            yield return ShowTask(false);
        }

        public override IEnumerator OnAbort(Exception e) {
            return base.OnAbort(e);
        }

        public override void OnBack() {
            // The confirm dialog is popped for both answers; on yes, Application.Quit runs before
            // the pop.
            SingletonBehaviour<DialogStack>.instance.PushGenericConfirm(string.Empty, "アプリを終了しますか？", "OK", "キャンセル", (result) => {
                if (result.isYes) {
                    Application.Quit();
                }

                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        private void Update() {
            _taskExecutor.Execute();
        }

        /// <summary>
        /// Each step reports failure through a callback flag rather than an exception, and the
        /// coroutine stops at the first failing step. A declined agreement ends silently, and a
        /// sign-in error also hides the screen lock.
        /// </summary>
        private IEnumerator GotoHome() {
            var auth_code = Prefs.Get("auth_code", string.Empty);
            Debug.Log("auth_code : " + (string.IsNullOrEmpty(auth_code) ? "none" : "set"));

            // 利用規約 初回起動時のみAuth_Codeが空
            bool abort = false;
            yield return Agreement(auth_code, () => {
                abort = true;
            });

            if(abort) { yield break; }

            // サインイン
            bool isError = false;
            yield return SignIn(auth_code, (error) => {
                isError = error;
            });

            if(isError) {
                ScreenLock.Hide();
                yield break;
            }

            // 家表示中は画面ロックしない
            if(!HomeBackground.isShip) {
                // UI input is disabled for the length of the fade out and re-enabled after it; in
                // ship mode the fade is skipped.
                UICameraSet.EnableUI(false);
                // ローディング表示（暗転）
                yield return SingletonBehaviour<ScreenFade>.instance.StartFade(false, Constants.viewTransitDuration);
                UICameraSet.EnableUI(true);
            }

            // マスター取得
            yield return GetMaster();

            // The header is initialized only after the master data load has been awaited, and only
            // then does the scene move to /InitialLoad.
            SingletonBehaviour<HeaderView>.instance.Init();

            SingletonBehaviour<SceneProcessor>.instance.Goto("/InitialLoad");

            yield break;
        }

        private IEnumerator Agreement(string auth_code, Action on_abort) {
            // A stored auth_code means the terms were accepted before, so only a first launch sees
            // the agreement dialog.
            if (!string.IsNullOrEmpty(auth_code)) yield break;
            var dialog_view = TutorialConventionDialogView.Create();
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog_view, (obj) => {
                if (!((ConfirmDialogResult) obj).isYes) {
                    on_abort();
                }
                
                SingletonBehaviour<DialogStack>.instance.Pop();
            });

            // Polls once per frame until the dialog stack reports inactive. If the user declined,
            // on_abort has already run in the callback before Pop.
            while (SingletonBehaviour<DialogStack>.instance.isActive) {
                yield return null;
            }            
        }

        private IEnumerator SignIn(string auth_code, Action<bool> onError) {
            if (string.IsNullOrEmpty(auth_code)) {
                // サインアップ
                var request_signup = new SignupRequest();
                // Sign-up sends the device model. The new auth_code arrives only through the
                // success callback, so it stays empty if that callback never runs.
                request_signup.device = SystemInfo.deviceModel;
                yield return Singleton<RequestProcessor>.instance.Request(request_signup, (Game.Model.Proxy.SignUpProxy proxy) => {
                    Debug.Log("#### SignupRequest res");
                    auth_code = proxy.auth_code;
                }, false);
                if (request_signup.IsError() || string.IsNullOrEmpty(auth_code)) {
                    if(onError != null) {
                        onError.Invoke(true);
                    }

                    yield break;
                }

                // auth_code and user_id are saved before sign-in, so a later launch skips both the
                // agreement and the sign-up.
                Prefs.Set("auth_code", auth_code);
                Prefs.Set("user_id", Model.Proxy.UserDataProxy.instance.user.user_id);
                Prefs.Save();
                // Adjust SignUpイベント
                AdjustWrapper.instance.OnSignUp();
            }
            
            // サインイン
            var request_signin = new SigninRequest(auth_code);
            request_signin.auth_code = auth_code;
            // On success, the display_id is stored for the version view and passed to SmartBeat,
            // and the response's session_id goes into the shared RPC request header for later
            // calls.
            yield return Singleton<RequestProcessor>.instance.Request(request_signin, (Game.Model.Proxy.SignInProxy proxy) => {
                Prefs.Set("display_id", proxy.userData.user.display_id);
                Prefs.Save();
                Debug.Log("SmartBeat:" + proxy.userData.user.display_id);
                SmartBeat.SmartBeat.setUserId(proxy.userData.user.display_id);
                // Adjust SignInイベント
                AdjustWrapper.instance.OnSignIn();
                RpcHttpClient.RequestHeader.session_id = request_signin.GetResponse().session_id;
                // ユーザIDを外部クラスで利用する系統が複数あり、
                // それぞれのネームスペースとしての独立性を保つために、都度渡し方を変えている
                // 外部クラス利用箇所(外部が使う隔離層)がこれです
                global::Network.Config.UserIdForMaintenanceThueCheck = Model.Proxy.UserDataProxy.instance.user.user_id;
            }, false);
			// onError receives false on success, so the caller's flag reflects only the sign-in
			// request, which is reached only after any sign-up succeeded.
			if(onError != null) {
				onError(request_signin.IsError());
			}
        }

        public IEnumerator GetMaster() {
            var request = new MasterGetRequest();
            yield return Singleton<RequestProcessor>.instance.GetMaster(request
                , () => {
                //マスターバージョン保存
                Prefs.Set("master_version", request.GetResponse().version);
                Prefs.Save();
                    // マスター読み込み処理
                    Master.Util.Loader.Load(request.GetResponse().data);
                }
                , (progress) => {
                });
        }

        /// <summary>
        /// 公開マスタ取得リクエスト
        /// </summary>
        /// <returns></returns>
        private IEnumerator PublicMasterGet() {
            var req_public = new PublicMasterGetRequest();
            yield return Singleton<RequestProcessor>.instance.Request(req_public, () => {
            }, true);
            // The public master data is loaded only when the request did not fail, and OnLoad
            // continues either way.
            if (!req_public.IsError()) 
                // マスター読み込み処理
                Master.Util.Loader.Load(req_public.GetResponse().data);
        }
    }
}

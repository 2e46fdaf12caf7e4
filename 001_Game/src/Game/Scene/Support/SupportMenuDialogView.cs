/*
 * Builds the support menu dialog: a scrolling list of buttons for clearing saved player data,
 * clearing downloaded resources, taking over data from another device, opening the FAQ, and
 * showing the terms, privacy and health pages in web view dialogs. Create instantiates the prefab
 * and Initialize wires every button to the shared DialogStack. Each confirm-style action pushes a
 * dialog, pops it in the callback and acts only on a yes result. The data takeover runs as a
 * coroutine that signs up first when no auth_code is stored, then sends a device change request.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Network;
using Game.Scene.News;
using Master;
using Network.Api;
using Network.Http;
using UnityEngine;

namespace Game.Scene.Support {
    public class SupportMenuDialogView : CommonNotifyDialogView {
        [SerializeField] private SomehowScrollView _scroll;
        [SerializeField] private InteractionView _btnUserdataClear;
        [SerializeField] private InteractionView _btnResourceClear;
        [SerializeField] private InteractionView _btnDataTranslate;
        [SerializeField] private InteractionView _btnInquiry;
        [SerializeField] private InteractionView _btnAgreement;
        [SerializeField] private InteractionView _btnPrivacyPolicy;
        [SerializeField] private InteractionView _btnNotify;

        public SupportMenuDialogView() {
            
        }
        
        /// <summary>
        /// Use this rather than the constructor, because only Create runs Initialize, which fills
        /// the scroll list and attaches the tap handlers.
        /// </summary>
        public static SupportMenuDialogView Create() {
            var self = PrefabInstantiate.Create<SupportMenuDialogView>("Scene/Support/SupportMenuDialog");
            self.Initialize();
            return self;
        }
        
        /// <summary>
        /// The three dialog prefabs are loaded from Resources on every tap rather than cached, and
        /// the loaded prefab is what PushPrefab receives.
        /// </summary>
        private CommonConfirmDialogView UserdataClearDialogPrefab() {
            return Resources.Load<CommonConfirmDialogView>("Scene/Support/UserdataClearDialog");
        }

        private CommonConfirmDialogView ResourceClearDialogPrefab() {
            return Resources.Load<CommonConfirmDialogView>("Scene/Support/ResourceClearDialog");
        }

        private DataTranslateInputDialogView DataTranslateDialogPrefab() {
            return Resources.Load<DataTranslateInputDialogView>("Scene/Support/DataTranslateInputDialog");
        }

        private void Initialize() {
            // The scroll view is initialized before any widget is added, and widgets are added in
            // this order, so the user-data clear button comes last.
            _scroll.Initialize();

            _scroll.AddWidget(_btnResourceClear.widget);
            _scroll.AddWidget(_btnDataTranslate.widget);
            _scroll.AddWidget(_btnInquiry.widget);
            _scroll.AddWidget(_btnAgreement.widget);
            _scroll.AddWidget(_btnPrivacyPolicy.widget);
            _scroll.AddWidget(_btnNotify.widget);
            _scroll.AddWidget(_btnUserdataClear.widget);

            // Every confirm handler pops its own dialog first and acts only on a yes result, so a
            // no answer just closes the dialog.
            _btnUserdataClear.tappedAction += _ => {
                SingletonBehaviour<DialogStack>.instance.PushPrefab(UserdataClearDialogPrefab(), (res) => {
                    SingletonBehaviour<DialogStack>.instance.Pop();

                    if (((ConfirmDialogResult)res).isYes) {
                        OnUserdataClear();
                    }
                });
            };

            _btnResourceClear.tappedAction += _ => {
                SingletonBehaviour<DialogStack>.instance.PushPrefab(ResourceClearDialogPrefab(), (res) => {
                    SingletonBehaviour<DialogStack>.instance.Pop();

                    if (((ConfirmDialogResult)res).isYes) {
                        // ClearDownloadData returns the number of bytes removed as a long, and
                        // that count is handed to OnResourceClear.
                        var deleted_bytes = AssetInstaller.instance.ClearDownloadData();

                        OnResourceClear(deleted_bytes);
                    }
                });
            };

            _btnDataTranslate.tappedAction += _ => {
                SingletonBehaviour<DialogStack>.instance.PushPrefab(DataTranslateDialogPrefab(), (res) => {
                    SingletonBehaviour<DialogStack>.instance.Pop();

                    if (((ConfirmDialogResult)res).isYes) {
                        // The same result is read both as a confirm result and as the input result
                        // that carries code and passwod. The takeover runs as a coroutine owned by
                        // this view, so Unity stops it if this view's GameObject is destroyed or
                        // deactivated.
                        StartCoroutine(OnDataTranslateInput((DataTranslateInputDialogResult)res));
                    }
                });
            };

            _btnInquiry.tappedAction += _ => {
                // Nothing happens when the FAQ constant is absent; otherwise the URL is opened
                // outside the app through Application.OpenURL.
                if (Consts.GetByName("OPEN_URL_PATH_FAQ") != null) {
                    Application.OpenURL(Consts.GetByName("OPEN_URL_PATH_FAQ").value_str);
                }
            };

            _btnAgreement.tappedAction += _ => {
                // The three page buttons follow the same pattern: skip if the Consts entry is
                // missing, otherwise push a WebViewDialog with a fixed title and pop it when it
                // reports back.
                if (Consts.GetByName("WEBVIEW_PATH_TERMS") != null) {
                    var self = WebViewDialog.Create("利用規約",
                        Consts.GetByName("WEBVIEW_PATH_TERMS").value_str);
                    SingletonBehaviour<DialogStack>.instance.PushInstance(self, res => {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
                }
            };
            
            _btnPrivacyPolicy.tappedAction += _ => {
                if (Consts.GetByName("WEBVIEW_PATH_PRIVACY") != null) {
                    var self = WebViewDialog.Create("プライバシーポリシー",
                        Consts.GetByName("WEBVIEW_PATH_PRIVACY").value_str);
                    SingletonBehaviour<DialogStack>.instance.PushInstance(self, res => {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
                }
            };

            _btnNotify.tappedAction += _ => {
                if (Consts.GetByName("WEBVIEW_PATH_HEALTH") != null) {
                    var self = WebViewDialog.Create("健康のためのご注意",
                        Consts.GetByName("WEBVIEW_PATH_HEALTH").value_str);
                    SingletonBehaviour<DialogStack>.instance.PushInstance(self, res => {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
                }
            };
        }

        /// <summary>
        /// Prefs.DeleteAll also removes auth_code, user_id and display_id. As a result, the next
        /// home tap on the title screen shows the agreement dialog again and signs up as a new
        /// user.
        /// </summary>
        private void OnUserdataClear() {
            // ユーザデータ削除
            Prefs.DeleteAll();
            Prefs.Save();
            SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "プレイヤーデータを\n初期化しました。", _ => {
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        private void OnResourceClear(long deleted_bytes) {
            AssetInstaller.instance.ClearDownloadData();

            SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "リソースデータを削除しました。\n次回ログイン時に再取得されます。", _ => {
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        /// <summary>
        /// The sign-up here mirrors TitleScene.SignIn: an empty stored auth_code means there is no
        /// account, so one is created, and its auth_code and user_id are saved before the takeover
        /// request.
        /// </summary>
        private IEnumerator OnDataTranslateInput(DataTranslateInputDialogResult input) {
            var auth_code = Prefs.Get("auth_code", string.Empty);

            if (string.IsNullOrEmpty(auth_code)) {
                // サインアップ
                var _signupRequest = new SignupRequest();
                yield return Singleton<RequestProcessor>.instance.Request(_signupRequest, (Game.Model.Proxy.SignUpProxy proxy) => {
                    Debug.Log("#### SignupRequest res");
                    auth_code = proxy.auth_code;
                }, false);

                // A failed sign-up, or one that returned no auth_code, ends the coroutine without
                // sending the takeover request or pushing a notice from here.
                if (_signupRequest.IsError() || string.IsNullOrEmpty(auth_code)) {
                    yield break;
                }
                
                Prefs.Set("auth_code", auth_code);
                Prefs.Set("user_id", Model.Proxy.UserDataProxy.instance.user.user_id);
                Prefs.Save();
                // Adjust SignUpイベント
                Game.Utility.AdjustWrapper.instance.OnSignUp();
            }
            
            // The takeover sends the account's auth_code together with the code and password typed
            // into the input dialog, and the success notice is pushed only from the success
            // callback.
            var deviceChangeRequest = new DeviceChangeRequest();
            deviceChangeRequest.auth_code = auth_code;
            deviceChangeRequest.code = input.code;
            deviceChangeRequest.password = input.passwod;
            yield return Singleton<RequestProcessor>.instance.Request(deviceChangeRequest, () => {
                SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "データを引き継ぎました", (res) => {
                    SingletonBehaviour<DialogStack>.instance.Pop();
                });
            }, false);
        }

        public override IEnumerator OnPeek() {
            yield break;
        }

        public override IEnumerator OnUnder() {
            yield break;
        }
    }
}

/*
 * Ties network requests to the UI: input is locked while a request runs, and a failed request gets
 * a dialog chosen from the kind of error. OnRequestStart turns off UI input and shows the
 * connecting lock. On success, OnRequestEnd releases both and copies the server time.
 * OnRequestError sorts failures into network errors, HTTP or unclassified errors, and API errors.
 * Network errors offer a retry or a return to title. API errors are handled by an action read from
 * a master-data row for that error type. Every dialog is pushed onto the shared DialogStack right
 * after the static depth offset is set to 2000. GotoScene does nothing while the title scene is
 * current.
 */
namespace Game.Network
{
    using Engine.Platforms.Unity;
    using Engine.Platforms.Unity.NGUI.Dialog;
    using Game.Scene;
    using Game.Scene.Support;
    using Game.Utility;
    using global::Network;
    using Master;
    using Master.Entity;
    using SceneTree;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// エラーハンドラー
    /// </summary>
    public class ErrorHandler : IRequestProcessorHandler
    {
        /// <summary>
        /// エラー時のデフォルトシーン
        /// </summary>
        private const string _defaultScene = "/BackToTitle";

        /// <summary>
        /// APIエラーアクションタイプ
        /// </summary>
        public enum APIErrorActionType
        {
            /// <summary>
            /// シーン遷移
            /// </summary>
            SCENE_PATH,

            /// <summary>
            /// 共通ダイアログ表示(OK)
            /// </summary>
            COMMON_DIALOG,

            /// <summary>
            /// プレファブダイアログ表示
            /// </summary>
            PREFAB_DIALOG,

            /// <summary>
            /// エラーダイアログ表示(閉じる)
            /// </summary>
            ERROR_DIALOG,

            /// <summary>
            /// ストア遷移
            /// </summary>
            OPEN_STORE,

            /// <summary>
            /// メンテナンス
            /// </summary>
            MAINTENANCE,

            /// <summary>
            /// スルー
            /// </summary>
            THRU
        }

        /// <summary>
        /// リクエスト開始時
        /// </summary>
        public void OnRequestStart<REQUEST, RESPONSE>(RequestBase<REQUEST, RESPONSE> request)
        {
            // Input is turned off before the connecting overlay appears, so nothing can be tapped
            // while the request is in flight.
            UICameraSet.EnableUI(false);

            ScreenLock.ShowConnecting();
        }

        /// <summary>
        /// リクエスト終了時
        /// </summary>
        public void OnRequestEnd<REQUEST, RESPONSE>(RequestBase<REQUEST, RESPONSE> request)
        {
            if (request.IsError())
            {
                OnRequestError(request.GetError());
            }
            else
            {
                ScreenLock.Hide();
                UICameraSet.EnableUI(true);

                // Only a successful request updates the shared server time, which is read from the
                // HTTP client's static ServerTime.
                DateUtility.serverTime = global::Network.Http.RpcHttpClient.ServerTime;
            }
        }

        /// <summary>
        /// リクエストしてエラー時
        /// </summary>
        public IEnumerator OnRequestError(ApiError error, Action<bool> onRetry = null, bool forceRetry = false)
        {
            // Input is forced back on first, because OnRequestStart turned it off and every branch
            // below needs the player to tap a dialog.
            UICameraSet.ForceEnable();

            if (error == null)
            {
                // A null error carries no type to look up, so the generic error dialog is shown.
                ShowUnknownError();
                yield break;
            }

            if (error.HttpErrorType == global::Network.Http.HttpErrorType.NetworkError)
            {
                //通信エラー
                bool wait = false;
                // This is an iterator, so its body runs only when a caller enumerates it, for
                // example as a coroutine. The callback fires when the player closes the dialog,
                // passes the choice on to onRetry and sets wait.
                ShowNetworkError(retry =>
                {
                    onRetry?.Invoke(retry);
                    wait = true;
                }, forceRetry);

                // The coroutine stays suspended until the dialog closes, so a caller that yields
                // on it resumes only after the retry choice has been made.
                yield return new WaitUntil(() => wait);
                yield break;
            }

            if (error.HttpErrorType == global::Network.Http.HttpErrorType.HttpError)
            {
                // HTTP-level errors skip the master-data lookup and get the generic dialog.
                ShowUnknownError();
                yield break;
            }

            if (APIErrorParams.List.IsNullOrEmpty())
            {
                // Without API error master data no action can be chosen, so the generic dialog is
                // shown instead of calling GetAction.
                ShowUnknownError();
                yield break;
            }

            var action = this.GetAction(error);
            action();
            yield break;
        }


        /// <summary>
        /// ネットワークエラー表示
        /// </summary>
        private void ShowNetworkError(Action<bool> onRetry, bool forceRetry)
        {
            string title = "通信エラー";
            string body = "通信エラーが発生しました\n電波のよい場所で再度お試しください";
            string yesButton = "閉じる";
            string noButton = string.Empty;
            // With forceRetry a second button leading to the title is added; otherwise noButton
            // stays empty.
            if (forceRetry)
            {
                noButton = "タイトルへ";
            }

            var dialog = ErrorDialogView.Create();
            dialog.Init(title, body, yesButton, noButton);

            // The offset is static and is set just before each push, so it applies to the dialog
            // pushed next.
            DialogStack.nextDepthOffset = 2000;
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, result =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
                ScreenLock.Hide();

                // isYes corresponds to the close button. False therefore means the title button
                // was pressed: the scene switches to _defaultScene, and only then does onRetry
                // receive the choice.
                var retry = ((ConfirmDialogResult)result).isYes;
                //リトライしないならタイトル
                if (!retry)
                {
                    GotoScene(_defaultScene);
                }
                onRetry?.Invoke(retry);
            });
        }

        /// <summary>
        /// Used when no master-data row matches the error type. It logs the error and shows its
        /// DisplayCode as the inquiry number. Closing pops the dialog, hides the lock and goes to
        /// the default scene.
        /// </summary>
        private void ShowApplicationError(ApiError error)
        {
            Debug.LogWarning(error);

            string title = "エラーが発生しました", body = "お問い合わせ番号\n" + error.DisplayCode;
            var dialog = ErrorDialogView.Create();
            dialog.Init(title, body, "閉じる", string.Empty);

            DialogStack.nextDepthOffset = 2000;
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, obj =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
                ScreenLock.Hide();
                GotoScene(_defaultScene);
            });
        }

        /// <summary>
        /// Generic fallback for null errors, HTTP errors, missing master data and parsed actions
        /// that have no case. It closes the same way as ShowApplicationError but shows no code.
        /// </summary>
        private void ShowUnknownError()
        {
            string title = "エラーが発生しました", body = "タイトルに戻ります\n時間を空けて再度お試しください";
            var dialog = ErrorDialogView.Create();
            dialog.Init(title, body, "閉じる", string.Empty);

            DialogStack.nextDepthOffset = 2000;
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, obj =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
                ScreenLock.Hide();
                GotoScene(_defaultScene);
            });
        }

        /// <summary>
        /// Builds the handler for an API error without running it. The first APIErrorParams row for
        /// the error type decides it: param_1 names an APIErrorActionType, and param_2 to param_4
        /// hold that action's values. Each returned function gives true, except THRU, which gives
        /// false.
        /// </summary>
        private Func<bool> GetAction(ApiError error)
        {
            var errorParam = Master.APIErrorParams.GetByType(error.ApiErrorType).FirstOrDefault();
            if (errorParam == null)
            {
                return () => { ShowApplicationError(error); return true; };
            }

            // The parse ignores case, so "scene_path" selects SCENE_PATH. A name that matches no
            // member makes Enum.Parse throw ArgumentException.
            var action = (APIErrorActionType)Enum.Parse(typeof(APIErrorActionType), errorParam.param_1, true);

            switch (action)
            {
                // param_2 and param_3 are the dialog title and body, and param_4 is the scene path
                // entered after the player dismisses the dialog.
                case APIErrorActionType.SCENE_PATH:
                    return () =>
                    {
                        ScreenLock.Hide();
                        this.PushNotifyDialog(errorParam.param_2, errorParam.param_3, () =>
                        {
                            this.GotoScene(errorParam.param_4);
                        });
                        return true;
                    };

                case APIErrorActionType.COMMON_DIALOG:
                    return () =>
                    {
                        ScreenLock.Hide();
                        this.PushNotifyDialog(errorParam.param_2, errorParam.param_3, null);
                        return true;
                    };

                // param_2 is a prefab path that PushPrefabDialog resolves under "Scene/" in
                // Resources.
                case APIErrorActionType.PREFAB_DIALOG:
                    return () =>
                    {
                        ScreenLock.Hide();
                        PushPrefabDialog(errorParam.param_2);
                        return true;
                    };

                case APIErrorActionType.ERROR_DIALOG:
                    return () =>
                    {
                        ScreenLock.Hide();
                        // The master-data body is shown with the error's inquiry number appended
                        // below it.
                        this.PushErrorDialog(errorParam.param_2, errorParam.param_3 + "\n\nお問い合わせ番号\n" + error.DisplayCode);
                        return true;
                    };

                // After the notice is dismissed, the store URL opens and the default scene is
                // requested.
                case APIErrorActionType.OPEN_STORE:
                    return () =>
                    {
                        ScreenLock.Hide();
                        this.PushNotifyDialog(errorParam.param_2, errorParam.param_3, () =>
                        {
                            this.OpenStore();
                            this.GotoScene(_defaultScene);
                        });
                        return true;
                    };

                case APIErrorActionType.MAINTENANCE:
                    return () =>
                    {
                        ScreenLock.Hide();
                        // The dialog content comes from the error's MaintenanceSetting rather than
                        // from master-data text.
                        PushMaintenanceDialog(error);
                        return true;
                    };

                case APIErrorActionType.THRU:
                    return () =>
                    {
                        // Shows nothing and leaves the screen lock as it is.
                        return false;
                    };
            }

            // Reached when param_1 parses to a value with no case, such as a numeric string
            // outside the defined members.
            return () => { ShowUnknownError(); return true; };
        }

        /// <summary>
        /// complete runs after the dialog has been popped, so any scene change it starts happens
        /// with the notice already removed.
        /// </summary>
        private void PushNotifyDialog(string title, string body, System.Action complete = null)
        {
            DialogStack.nextDepthOffset = 2000;
            SingletonBehaviour<DialogStack>.instance.PushGenericNotify(title, body, result =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();

                complete?.Invoke();
            });
        }

        /// <summary>
        /// プレファブからのダイアログを呼び出し
        /// OKだけほしい場合に便利
        /// </summary>
        private void PushPrefabDialog(string prefab_path)
        {
            // A prefab that is not found produces no dialog and goes straight to the default
            // scene.
            var dialog = Resources.Load<DialogView>("Scene/" + prefab_path);
            if( null == dialog)
            {
                GotoScene(_defaultScene);
                return;
            }

            DialogStack.nextDepthOffset = 2000;
            SingletonBehaviour<DialogStack>.instance.PushPrefab(dialog, result =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        /// <summary>
        /// Closing only pops the dialog: there is no scene change, and hiding the screen lock is
        /// left to the caller.
        /// </summary>
        private void PushErrorDialog(string title, string body)
        {
            var dialog = ErrorDialogView.Create();
            dialog.Init(title, body, "閉じる", string.Empty);

            DialogStack.nextDepthOffset = 2000;
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, obj =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        /// <summary>
        /// Closing the maintenance dialog always leads back to the default scene unless the title
        /// scene is current.
        /// </summary>
        private void PushMaintenanceDialog(ApiError error)
        {
            var dialog = MaintenanceDialogView.Create();
            dialog.Initialize(error.MaintenanceSetting);

            DialogStack.nextDepthOffset = 2000;
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, obj =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
                GotoScene(_defaultScene);
            });
        }

        /// <summary>
        /// The exact path "/Title/" is compared, so an error raised on the title screen leaves the
        /// scene unchanged instead of entering _defaultScene.
        /// </summary>
        private void GotoScene(string scenePath)
        {
            //タイトルにいたら何もしない
            if (SingletonBehaviour<SceneProcessor>.instance.currentScenePath == "/Title/")
            {
                return;
            }

            SingletonBehaviour<SceneProcessor>.instance.Goto(scenePath);
        }

        /// <summary>
        /// ストア情報を開き強制アップデートさせる
        /// </summary>
        private void OpenStore()
        {
            // Only the ANDROID_STORE_URL constant is read, whatever the platform. If that constant
            // is absent, url stays empty.
            string url = string.Empty;
            if (Consts.GetByName("ANDROID_STORE_URL") != null)
            {
                url = Consts.GetByName("ANDROID_STORE_URL").value_str;
            }
            Application.OpenURL(url);
        }
    }
}

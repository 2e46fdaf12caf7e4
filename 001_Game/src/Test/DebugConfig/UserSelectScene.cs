/*
 * Lists users from a debug endpoint and, after confirmation, switches the device to the chosen
 * user. OnLoad signs in, fetches master data, shows the background and list, then ListLoad
 * requests the user list, sorts it and binds it to the scroll. A cell tap shows a confirm dialog
 * naming the stored user_id and the target user. On yes, DebugSignUp requests an auth code for
 * that user, saves it to Prefs and goes to "/BackToTitle". OnLeave hides the views and disposes
 * the list handler that ListLoad created.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game;
using Game.MasterLegacy;
using Game.Model;
using Network;
using Network.Api;
using SceneTree;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine.SceneManagement;
using Game.Scene;
using Game.Studio;
using Game.Network;

namespace Test.DebugConfig
{
    /*
    ユーザ選択シーン
	*/
    
    public class UserSelectScene : SceneObject
	{


        [SerializeField] private UISprite _bg;
        [SerializeField] private CachedListScroll _list;
        /// <summary>ハンドラ</summary>
        private ICachedListHandler<User> _handler = null;
        //---------------------------------------------------------
        
        
        
        public override IEnumerator OnPrepare(SceneRequest scene_request)
	    {
			yield return base.OnPrepare (scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
            //共有環境ログイン・マスター取得
            yield return Engine.Common.Singleton<SyokikaManager>.instance.SignIn();
            // Sign-in and master data are awaited one after the other, both before the user list
            // is requested.
            yield return Engine.Common.Singleton<SyokikaManager>.instance.GetMaster();

            _bg.gameObject.SetActive(true);
            _list.gameObject.SetActive(true);
            yield return ListLoad();
            yield return base.OnLoad (scene_request);
        }
        
        private IEnumerator ListLoad()
        {
            //ユーザリストを取ってくる
            var request = new DebugGetUserListRequest();
            // The callback is empty; the response is read after this yield, so it relies on
            // Request having finished when the coroutine resumes.
            yield return Engine.Common.Singleton<RequestProcessor>.instance.Request(
                request: request,
                callback: () => { }
            );

            var _list1 = request.GetResponse().user_list.ToList();
           
            // Highest user_id first: ids 3, 10, 7 are shown as 10, 7, 3.
            _list1 = _list1.OrderByDescending(arg => arg.user_id).ToList();
            
            //スクロールリストをつくる。
            _handler = _list.Initialize(_list1, (view, user) =>
                        {
                            var cell = view as UserSelectLabelView;
                            cell.UpdateData(user);
                            // The delegate captures this binding's user, so the dialog names the
                            // user of the tapped row.
                            cell.tappedAction +=
                             delegate (InteractionView obj)
                             {
                                                             // Prefs are loaded before reading so the current id
                                                             // comes from stored data; with no stored user_id it
                                                             // shows an empty string.
                                                             Prefs.Load();
                            string currentId = Prefs.Get("user_id", string.Empty);
                            string text1 = "現在のuserId : " + currentId;
                            string text2 = "userId : " + user.user_id.ToString() + "に切り替えます\n" + user.user_name;
                            Debug.Log(text1);
                            Debug.Log(text2);
            SingletonBehaviour<DialogStack>.instance.PushGenericConfirm(text1, text2, "乗っ取る", "やめる",
                                                    (ConfirmDialogResult result) => {
                // The confirm dialog is popped first, whichever button was pressed.
                SingletonBehaviour<DialogStack>.instance.Pop(1);
                if (result.isYes)
                {
                    StartCoroutine(DebugSignUp(user));
                }
            });



                             };
                        }, string.Empty);
        }
        
        /// <summary>
        /// 指定ユーザのauthcodeを取得して保存し、タイトルへ戻る
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        private IEnumerator DebugSignUp(User user)
        {
            var request = new DebugSignupRequest();
                request.user_id = user.user_id;
            yield return Engine.Common.Singleton<RequestProcessor>.instance.Request(
                request: request,
                callback: () =>
                {
                    var response = request.GetResponse();
                    // The auth code is saved and persisted before the scene change, so the title
                    // flow finds it.
                    Prefs.Set("auth_code", response.auth_code);
                    Prefs.Save();
                    SingletonBehaviour<SceneProcessor>.instance.Goto("/BackToTitle");

                }
            );
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
	    {
			yield return SingletonBehaviour<ScreenFade>.instance.StartFade(true, 0.1f, null, 5100);
		}
        
        

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
            _bg.gameObject.SetActive(false);
            // _handler comes from ListLoad, so this assumes OnLoad finished.
            _handler.Dispose();
            _list.gameObject.SetActive(false);
            yield return base.OnLeave (scene_request);
		}

		public override IEnumerator OnUnload (SceneRequest scene_request)
		{
			yield return base.OnUnload (scene_request);
		}

		public override IEnumerator OnAbort(System.Exception e)
		{
            return base.OnAbort(e);
		}
	}
}

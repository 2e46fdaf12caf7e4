/*
 * Shows the news list in a WebViewDialog. On arrival the header and footer are shown. If the
 * WEBVIEW_PATH_INFO_LIST constant exists, the dialog's URL is ApiEndPoint followed by that
 * constant's value_str; if it is missing, no dialog is pushed. When the dialog returns, the user's
 * information_updated_at is saved, the dialog is popped and the scene navigates to "..".
 */
using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;

using Game.Model.Proxy;

using SceneTree;

using Master;
using Network;
namespace Game.Scene
{
    using News;
    public class NewsScene : SceneObject
    {


        void Start()
        {

        }


        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }
        public override IEnumerator OnLoad(SceneRequest scene_request)
        {

            return base.OnLoad(scene_request);
        }
        public override IEnumerator OnArrive(SceneRequest scene_request)
        {

            HeaderView.instance.SetActive(true);
            FooterView.instance.SetActive(true);
          
            // The constant is looked up twice, here as a presence check and again to build the
            // URL.
            if (Consts.GetByName("WEBVIEW_PATH_INFO_LIST") != null)
            {
                var dialog = WebViewDialog.Create("お知らせ", global::Network.Config.ApiEndPoint + Consts.GetByName("WEBVIEW_PATH_INFO_LIST").value_str);
                DialogStack.instance.PushInstance(dialog, (result) =>
                {
                    // Stores information_updated_at as a double under lastUpdatedInformation
                    // before leaving.
                    Prefs.Set(Constants.lastUpdatedInformation, (double)UserDataProxy.instance.user.information_updated_at);
                    DialogStack.instance.Pop();
                    // Navigates with the relative path "..".
                    SingletonBehaviour<SceneProcessor>.instance.Goto("..");

                });

            }
            
            // OnArrive has no yield, so the dialog is pushed as soon as it is called, before the
            // base enumerator is returned.
            return base.OnArrive(scene_request);
        }
        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            return base.OnLeave(scene_request);
        }
        public override IEnumerator OnUnload(SceneRequest scene_request)
        {

            return base.OnUnload(scene_request);
        }
        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }
    }
}

/*
 * Lets the user pick a server environment from a scrolling list and applies it before going to the
 * title scene. Start fills the list from ApplicationSettings.GetEnvList and seeds the selection
 * from the current Game.Constants.gameServerURL. A cell tap only replaces the selection held in
 * _desc and redraws the _currentServer cell. The title button runs GotoTitle, which wipes saved
 * preferences when the chosen URL differs from the current one. It then writes the URL and asset
 * path into Game.Constants and Network.Config, points AssetPool at the bundle URL, records the
 * environment type, unloads the "Debug" scene and goes to "/Title".
 */
using System.Collections;
using System.Collections.Generic;
using Network;
using Network.Api;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.Asset;
using SceneTree;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Engine.Platforms.Unity;

namespace Test.DebugConfig
{
    /*
    サーバー一覧シーン
    */
	public class ServerListScene : MonoBehaviour
    {
        [SerializeField] private ServerListCell _currentServer;
        [SerializeField] private InteractionView _titleButton;
        [SerializeField] private CachedListScroll _scroll;
        /// <summary>
        /// Environment that GotoTitle applies; Start sets it and each cell tap replaces it, so
        /// GotoTitle depends on Start having run first.
        /// </summary>
        private EnvDataDescription _desc = null;
        private ICachedListHandler<EnvDataDescription> _scrollHandler = null;
        private List<EnvDataDescription> _envList = new List<EnvDataDescription>();
        
        // Unity lifecycle

        IEnumerator Start()
        {
            //サーバーの書き換わった事実だけわかればいいので、保存とかはしない。
            _titleButton.tappedAction += GotoTitle;

            //環境設定のリストを取ってくる
            _envList = ApplicationSettings.GetEnvList();
            //スクロールリストをつくる。
            _scrollHandler = _scroll.Initialize(_envList, (view, desc) =>
                        {
                            // The as cast yields null if the scroll's cell view is not a
                            // ServerListCell, and Init would then throw.
                            var cell = view as ServerListCell;
                            cell.Init(desc);
                            cell.Active();
                        }, string.Empty);
            // Taps change only the pending selection; nothing is applied until the title button is
            // pressed.
            _scrollHandler.OnTapAction((view, desc) => OnTapCell(view, desc));

            //選択中のサーバーのデータを作る
            _desc = new EnvDataDescription(Game.Constants.gameServerURL);
            _currentServer.Init(_desc);
            yield break;
        }
        /// <summary>
        /// リストのセルを押したとき
        /// </summary>
        /// <param name="view"></param>
        /// <param name="desc"></param>
        void OnTapCell(InteractionView view, EnvDataDescription desc)
        {
            _desc = desc;
            _currentServer.Init(desc);
        }

        /// <summary>
        /// 決定ボタンを押したとき
        /// </summary>
        /// <param name="view"></param>
        void GotoTitle(InteractionView view)
        {
            Debug.Log(_desc.developmentURL);
            Debug.Log(_desc.rawAssetPath);
            //違うサーバーだったら設定を書き換える

            
            if (Game.Constants.gameServerURL != _desc.developmentURL)
            {
                //セーブけす

                PlayerPrefs.DeleteAll();
                // Both Unity PlayerPrefs and the game's own Prefs store are cleared, and only on a
                // server change; choosing the same URL keeps saved data.
                Prefs.DeleteAll();
                Debug.Log("けした");
            }

            // gameServerURL and assetPath are written before Game.Constants.assetURL is read for
            // the bundle URL.
            Game.Constants.gameServerURL = _desc.developmentURL;
            Game.Constants.assetPath = _desc.rawAssetPath;
            Network.Config.ApiEndPoint = _desc.developmentURL;
            AssetPool.instance.SetBundleUrl(Game.Constants.assetURL);

            ApplicationSettings.SetServerType(_desc.environmentType);

            //このシーンを消して
            SceneManager.UnloadSceneAsync("Debug");
            //タイトルへ飛ぶ
            SingletonBehaviour<SceneProcessor>.instance.Goto("/Title");
        }
    }
}

/*
 * Manual test screen for web pages. Start loads preferences and initializes sound. OnGUI offers
 * three buttons: open the current table entry in the presenter, open it in a dialog, or open a
 * local HTML file. The first two buttons move a shared index through the seven table rows. The
 * OnTap methods pass close, reload and back actions on to the presenter.
 */
using System.Collections;
using UnityEngine;
using Game.Scene.Web;
using Game.Scene.News;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Test
{
    public class WebTest : MonoBehaviour
    {
        [SerializeField]
        WebViewPresenter _webViewPresenter = null;

        /// <summary>
        /// The row of _url to show next; it wraps from 6 back to 0.
        /// </summary>
        int index = 0;

        /// <summary>
        /// Each row holds a title and an address: column 0 titles the dialog, and column 1 is the
        /// page that gets loaded.
        /// </summary>
        string[,] _url = new string[,]
    {
        { "テスト", "http://info.example/info/list" },
        { "利用規約", "https://publisher.example/app-policy/terms/" },
        { "プライバシーポリシー", "https://publisher.example/app-policy/privacy/" },
        { "特定商取引法に関する表示", "https://publisher.example/app-policy/commerce/" },
        { "資金決済法に基づく表示", "https://publisher.example/app-policy/settlement/" },
        { "健康のためのご注意", "https://publisher.example/app-policy/health.html" },
        { "お問い合わせ", "https://support.example/support/faq/" },
    };

        IEnumerator Start()
        {
            Prefs.Load();
            yield return SoundPlayer.instance.Initialize();
        }

        void OnGUI()
        {
            if (GUI.Button(new Rect(0, 0, 200, 80), "ウェブビュー"))
            {
                _webViewPresenter.gameObject.SetActive(true);
                // The final argument is false here and true for the local file below.
                _webViewPresenter.Init(this.gameObject, _url[index, 1], ViewType.Rect, false);
                _webViewPresenter.Show(() =>
                {
                    Debug.Log("Show onFinish");
                }, () =>
                {
                    Debug.Log("OnTapClose Hide");
                });

                // Advances after opening, so the next click shows the next row; after row 6 the
                // index wraps to 0, matching the table's seven rows.
                index++;
                if (index >= 7) { index = 0; }
            }
            if (GUI.Button(new Rect(0, 80, 200, 80), "ダイアログ"))
            {
                // Hides the presenter first. Unlike the first button, this one advances the index
                // only in the dialog's result callback, after the top dialog has been popped.
                _webViewPresenter.gameObject.SetActive(false);
                var dialog = WebViewDialog.Create(_url[index, 0], _url[index, 1]);
                SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (DialogResult res) => {
                    SingletonBehaviour<DialogStack>.instance.Pop(1);

                    index++;
                    if (index >= 7) { index = 0; }
                });
            }
            if (GUI.Button(new Rect(0, 160, 200, 80), "ローカル"))
            {
                _webViewPresenter.gameObject.SetActive(true);
                _webViewPresenter.Init(this.gameObject, "html/info.html", ViewType.Rect, true);
                _webViewPresenter.Show(() => {
                    Debug.Log("Show onFinish");
                }, () => {
                    Debug.Log("OnTapClose Hide");
                });
            }
        }

        void Update()
        {

        }

        void OnTapClose()
        {
            Debug.Log("OnTapClose");
            _webViewPresenter.Hide();
        }

        void OnTapReload()
        {
            Debug.Log("OnTapReload");
            _webViewPresenter.Reload();
        }

        void OnTapGoBack()
        {
            Debug.Log("OnTapGoBack");
            _webViewPresenter.GoBack();
        }
    }
}

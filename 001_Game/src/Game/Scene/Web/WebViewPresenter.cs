/*
 * Prefab-backed front end for WebView. Create loads and instantiates the presenter prefab; Init
 * then parents it, activates the child WebView, sets the view type and initializes it, in that
 * order. The callback properties forward directly to WebView's fields. Show overwrites both
 * onPageFinished and onTapClose on every call.
 */
using UnityEngine;
using UnityEngine.UI;
using Engine.Common;
using System;
using Engine.Platforms.Unity;
using UnityEngine.SceneManagement;

namespace Game.Scene.Web
{
    public class WebViewPresenter : MonoBehaviour
    {
        [SerializeField] private WebView _webView;

        public string Url
        {
            get
            {
                return _webView.url;
            }
        }

        public ViewType ViewType
        {
            get
            {
                return _webView.viewType;
            }
        }

        /// <summary>
        /// The getter and setter read and write the WebView field directly, so values set here and
        /// on the WebView are the same.
        /// </summary>
        public Action onTapClose { get { return _webView.onTapClose; } set { _webView.onTapClose = value; } }
        public Action onTapReload { get { return _webView.onTapReload; } set { _webView.onTapReload = value; } }
        public Action onTapGoBack { get { return _webView.onTapGoBack; } set { _webView.onTapGoBack = value; } }
        public Action onPageFinished { get { return _webView.onPageFinished; } set { _webView.onPageFinished = value; } }

        public static WebViewPresenter Create(GameObject parent, string url, ViewType viewType, bool loadFromLocal = false)
        {
            var path = "Scene/UICommon/WebViewPresenter";
            var prefab = UnityEngine.Resources.Load<WebViewPresenter>(path);
            var obj = UnityEngine.Object.Instantiate(prefab);
            obj.Init(parent, url, viewType, loadFromLocal);

            return obj;
        }

        public void Init(GameObject parent, string url, ViewType viewType, bool loadFromLocal = false)
        {
            // The presenter is attached under parent before the web view is activated.
            base.transform.ResetTo(parent);

            _webView.gameObject.SetActive(true);
            // Initialize reads the view type, so it is assigned first.
            _webView.viewType = viewType;
            _webView.Initialize(url, loadFromLocal);
        }

        /// <summary>
        /// Null arguments clear callbacks that were set earlier through the properties, so those
        /// callbacks must be passed again here.
        /// </summary>
        public void Show(Action completionHandler = null, Action onTapClose = null)
        {
            _webView.onPageFinished = completionHandler;
            _webView.onTapClose = onTapClose;

            _webView.Show();
        }

        public void Hide()
        {
            _webView.Hide();
        }

        public void Reload()
        {
            _webView.Reload();
        }

        public void GoBack()
        {
            _webView.GoBack();
        }

        // Use this for initialization
        void Start ()
        {
        }

        // Update is called once per frame
        void Update ()
        {
        }
    }
}

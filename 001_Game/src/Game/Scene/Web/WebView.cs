/*
 * Wraps a UniWebView component. Initialize must run after viewType is set: it adds a fresh
 * component, sends the session header, makes the background transparent and applies the
 * inline-rect or external-browser settings, then stores the url. Show either opens the URL in the
 * system browser or loads it inline and subscribes to page-finished, should-close and key events.
 * Hide hides the view, fires onTapClose and removes those subscriptions, so each Show should be
 * matched by a Hide.
 */
using System;
using UnityEngine;
using Network.Http;
using DG.Tweening;

namespace Game.Scene.Web
{
    public class WebView : MonoBehaviour
    {
        private ViewType _viewType;
        public ViewType viewType { get { return _viewType; } set{ _viewType = value; } }

        private UniWebView _uniWebView;
        private string _url;
        public string url { get { return _url; } }
        private bool _loadFromLocal;
        public Action onTapClose;
        public Action onTapReload;
        public Action onTapGoBack;
        public Action onPageFinished;

        public void Initialize(string url, bool loadFromLocal = false)
        {
            // Any existing UniWebView on this object is destroyed before a new one is added, so
            // repeated Initialize calls start from fresh settings.
            if (null != GetComponent<UniWebView>())
                Destroy(_uniWebView.GetComponent<UniWebView>());

            _uniWebView = gameObject.AddComponent<UniWebView>();

            RectTransform rectTransform = GetComponent<RectTransform>();
            if (null != rectTransform)
            {
                // When present, the RectTransform sets the web view's on-screen area.
                _uniWebView.ReferenceRectTransform = rectTransform;
            }

            _uniWebView.SetShowSpinnerWhileLoading(false);
            // Requests carry the encrypted session id from RpcHttpClient in the X-Session header.
            _uniWebView.SetHeaderField("X-Session", RpcHttpClient.GetEncryptSessionId());
            _uniWebView.BackgroundColor = new Color(0, 0, 0, 0);

            // View types other than these two get no extra setup.
            switch (_viewType)
            {
                case ViewType.Rect  : SetRectView(); break;
                case ViewType.ExternalBrowser: SetExternalBrowserView(); break;
            }

            _url = url;
            _loadFromLocal = loadFromLocal;
        }

        private void SetRectView()
        {
           _uniWebView.SetHorizontalScrollBarEnabled(false);
           _uniWebView.SetVerticalScrollBarEnabled(false);
           _uniWebView.FullScreen = false;
           _uniWebView.UseToolbar = false;
           _uniWebView.SetOpenLinksInExternalBrowser(false);
        }

        private void SetExternalBrowserView()
        {
           _uniWebView.FullScreen = true;
           _uniWebView.UseToolbar = false;
           _uniWebView.SetOpenLinksInExternalBrowser(true);
        }

        public void Show()
        {
            // Returns before any handler is subscribed, so onPageFinished never fires in this
            // mode.
            if (_viewType == ViewType.ExternalBrowser)
            {
                Application.OpenURL(_url);
                return;
            }

            // The path is converted to a streaming-assets URL once, and the flag is cleared so
            // that a later Show reuses the converted URL.
            if (_loadFromLocal)
            {
                string localUrl = UniWebViewHelper.StreamingAssetURLForPath(_url);
                _url = localUrl;
                _loadFromLocal = false;
                Debug.Log("local Url:" + localUrl);
            }

            _uniWebView.Load(_url);
            _uniWebView.SetBackButtonEnabled(true);
            // Handlers are added on every Show and removed in Hide.
            _uniWebView.OnPageFinished += OnPageFinished;
            _uniWebView.OnShouldClose += OnShouldClose;
            _uniWebView.OnKeyCodeReceived += OnKeyCodeReceived;

            _uniWebView.Show(false, UniWebViewTransitionEdge.None, 0f, () => {});
        }

        public void Hide()
        {
            if (null != _uniWebView)
            {
            _uniWebView.Hide(false, UniWebViewTransitionEdge.None, 0f, () => {});

            if (onTapClose != null)
                onTapClose();

                _uniWebView.OnShouldClose -= OnShouldClose;
                _uniWebView.OnPageFinished -= OnPageFinished;
                _uniWebView.OnKeyCodeReceived -= OnKeyCodeReceived;
            }
        }

        private void OnKeyCodeReceived(UniWebView webView, int keyCode)
        {
            // Back Button
            Debug.Log("OnKeyCodeReceived:" + keyCode);
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            // Only on Android, key code 27 closes the view through Hide.
            if (keyCode == 27)
            {
                Hide();
            }
        }

        /// <summary>
        /// Hide runs first; the component's active state is then returned to UniWebView.
        /// </summary>
        private bool OnShouldClose(UniWebView webView)
        {
            Hide();
            return _uniWebView.isActiveAndEnabled;
        }

        private void OnPageFinished (UniWebView webView, int statusCode, string url) {
            Debug.Log(webView.name + ":" + statusCode);
            if (onPageFinished != null)
                onPageFinished();
        }

        /// <summary>
        /// The native action runs before the callback fires.
        /// </summary>
        public void Reload()
        {
            _uniWebView.Reload();
            if (onTapReload != null)
                onTapReload();
        }

        public void GoBack()
        {
            _uniWebView.GoBack();
            if (onTapGoBack != null)
                onTapGoBack();
        }
    }
}

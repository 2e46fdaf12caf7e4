// Stands in for UniWebView (OneV): records the page and headers it is given, shows nothing, reports each load as finished.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void PlaceholderType() { UnityEngine.Headless.Placeholders.RuntimeOnly.Add(typeof(UniWebView)); }

    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);

    public event PageFinishedDelegate OnPageFinished;
    public event ShouldCloseDelegate OnShouldClose;
    public event KeyCodeReceivedDelegate OnKeyCodeReceived;

    public readonly Dictionary<string, string> headers = new Dictionary<string, string>();
    public string Url { get; private set; }
    public bool isShowing { get; private set; }
    public bool FullScreen { get; set; }
    public bool UseToolbar { get; set; }
    public RectTransform ReferenceRectTransform { get; set; }
    public Color BackgroundColor { get; set; }
    public bool openLinksInExternalBrowser, showSpinnerWhileLoading, backButtonEnabled, horizontalScrollBarEnabled, verticalScrollBarEnabled;

    bool _pageLoading;

    public void Load(string url)
    {
        Url = url;
        _pageLoading = true;
    }

    public void Reload() { _pageLoading = Url != null; }
    public void GoBack() { }

    public void SetHeaderField(string key, string value)
    {
        if (value == null) headers.Remove(key); else headers[key] = value;
    }

    public void SetShowSpinnerWhileLoading(bool flag) { showSpinnerWhileLoading = flag; }
    public void SetOpenLinksInExternalBrowser(bool flag) { openLinksInExternalBrowser = flag; }
    public void SetBackButtonEnabled(bool enabled) { backButtonEnabled = enabled; }
    public void SetHorizontalScrollBarEnabled(bool enabled) { horizontalScrollBarEnabled = enabled; }
    public void SetVerticalScrollBarEnabled(bool enabled) { verticalScrollBarEnabled = enabled; }

    public bool Show(bool fade = false, Enum edge = null, float duration = 0.4f, Action completionHandler = null)
    {
        isShowing = true;
        completionHandler?.Invoke();
        return true;
    }

    public bool Hide(bool fade = false, Enum edge = null, float duration = 0.4f, Action completionHandler = null)
    {
        isShowing = false;
        completionHandler?.Invoke();
        return true;
    }

    void Update()
    {
        if (!_pageLoading) return;
        _pageLoading = false;
        OnPageFinished?.Invoke(this, 200, Url);
    }
}

public static class UniWebViewHelper
{
    public static string StreamingAssetURLForPath(string path)
    {
        return new Uri(System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.streamingAssetsPath, path))).AbsoluteUri;
    }
}

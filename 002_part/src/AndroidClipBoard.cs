/*
 * Reads and writes the Android system clipboard from Unity through JNI. Copy and Paste log the
 * text and hand off to helpers that get the current activity from UnityPlayer and call its
 * clipboard service. Writing runs on the UI thread, and reading runs on the calling thread.
 */
using UnityEngine;

public static class AndroidClipBoard
{
    public static void Copy(string text)
    {
        Debug.Log("AndroidClipBoard Copy:" + text);
        SetText(text);
    }

    public static string Paste()
    {
        string _str = string.Empty;
        _str = GetText();
        Debug.Log("AndroidClipBoard Paste:" + _str);
        return _str;
    }

    static string GetText()
    {
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject systemService = curActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");

        AndroidJavaObject primaryClip = systemService.Call<AndroidJavaObject>("getPrimaryClip");
        // With no clip on the clipboard, an empty string is returned before any item lookup.
        if (primaryClip == null) return string.Empty;

        // Only the first item of the clip is read.
        AndroidJavaObject item = primaryClip.Call<AndroidJavaObject>("getItemAt", 0);

        return item.Call<string>("getText");

    }

    static void SetText(string text)
    {
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        // The clip is set in a runnable posted to the UI thread, so Copy can return before the
        // clipboard changes.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject systemService = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass clipDataClass = new AndroidJavaClass("android.content.ClipData");
            AndroidJavaObject clipData = clipDataClass.CallStatic<AndroidJavaObject>("newPlainText", "simple text", text);
            systemService.Call("setPrimaryClip", clipData);
        }));
    }
}

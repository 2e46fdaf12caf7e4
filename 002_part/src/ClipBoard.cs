/*
 * Copy and paste entry point that passes every call to the Android clipboard helper.
 */
using UnityEngine;

public class ClipBoard
{
    public static void Copy(string text)
    {
        AndroidClipBoard.Copy(text);
    }

    public static string Paste()
    {
        string _str = string.Empty;
        _str = AndroidClipBoard.Paste();
        return _str;
    }

}

using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Game.Utility
{
  /// <summary>
  /// Streaming assets loader.
  /// </summary>
  public static class StreamingAssetsLoader
  {
    /// <summary>
    /// Loads the text.
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="path">Path.</param>
    /// <param name="on_error">On Error.</param>
    /// <param name="on_progress">On Progress.</param>
    /// <param name="on_load">On load.</param>
    public static IEnumerator LoadText(string path, Action<string> on_error, Action<float> on_progress, Action<string> on_load)
    {
      string www_path = string.Empty;
      
      if (Application.platform == RuntimePlatform.Android ) 
      {/// for Android
        // On Android, streaming assets sit inside the APK and are reached through a jar URL.
        www_path = "jar:file://" + Application.dataPath + "!/assets/" + path;
      } 
      else
      {
        www_path = "file://" + Path.Combine(Application.streamingAssetsPath, path);
      }
      
      
      WWW www = new WWW(www_path);
        
      while(!www.isDone)
      {
        yield return null;
        // Progress is reported after each yield, and 1.0 is sent only on success.
        on_progress(www.progress);
      }
      
      if (!string.IsNullOrEmpty (www.error))
      {
        // On error, neither on_load nor the final progress callback is called.
        on_error (www.error);
        yield break;
      }

      on_progress(1.0f);
      on_load (www.text);
    }
  }
 }

/*
 * Extension methods that download an image into a UITexture, using a coroutine run on the
 * texture's own component and showing a loading prefab over it while the request is pending. Both
 * overloads return at once for an inactive object, since a coroutine cannot be started there, and
 * the second also calls onfinish after the texture is assigned.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Engine.Platforms.Unity.NGUI
{
	public static class UITextureExtention {

		public static void AsyncRawLoad(this UITexture tex, string url )
        {
            if( !tex.gameObject.activeInHierarchy )
            {
                return;
            }
            tex.StartCoroutine(AsyncRawLoadProcess( tex, url, null ));
		}

		public static void AsyncRawLoad(this UITexture tex, string url, Action<UITexture> onfinish )
        {
            if( !tex.gameObject.activeInHierarchy )
            {
                return;
            }
            tex.StartCoroutine(AsyncRawLoadProcess( tex, url, onfinish ));
		}

		static IEnumerator AsyncRawLoadProcess( UITexture tex, string url, Action<UITexture> onfinish )
        {
            var loadingevent = Resources.Load("Prefabs/TextureLoading") as GameObject;

            var obj = GameObject.Instantiate(loadingevent);
            obj.transform.ResetTo(tex.gameObject);

            // fetch new texture
            var key = "?version="+Game.Constants.assetVersion;

			WWW www = new WWW( url + key );
			while (!www.isDone) yield return null;

            // The loading indicator is removed before any exit path, including failure.
            GameObject.Destroy(obj);

            // Unity's overloaded null check is true once the texture's object has been destroyed
            // during the download.
            if( null == tex ) // target was destroyed
            {
                yield break;
            }

			// On error only a warning is logged, and onfinish is not called.
			if (www.error != null) 
            {
				Debug.LogWarning( www.error + " " + www.url );
				//ダウンロード失敗
				yield break;
			}

			// onfinish runs only when a texture was actually produced.
			if( null != www.texture ) 
            {
				tex.mainTexture = www.texture;
                if( null != onfinish )
                {
                    onfinish(tex);
                }
			}
		}
	}
}

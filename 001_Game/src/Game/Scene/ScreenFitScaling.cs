/*
 * Scales this object up when the screen is taller for its width than its UITexture, e.g. texture
 * aspect 1.778 and screen aspect 2.165 give about 1.218×.
 */
using Engine.Platforms.Unity;
using UnityEngine;

namespace Game.Scene {
public class ScreenFitScaling : MonoBehaviour {

	//
	// Mono
	//
	private void Awake() {
		UITexture texture = GetComponent<UITexture>();
		if (null == texture) {
			return;
		}
		float textureAspect = (float)texture.height / (float)texture.width;
		float screenAspect = (float)Screen.height / (float)Screen.width;
		if (textureAspect < screenAspect) {
			float fixAspect = screenAspect / textureAspect;		// 作成テクスチャとの上下の比率
			transform.localScale *= fixAspect;
		}
	}
}
}

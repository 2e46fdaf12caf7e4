/*
 * Root scene that, on load, sets every UIRoot among the root objects to fit either width or height
 * from the screen's aspect, initializes the sound player and turns UI input off around each scene
 * transition. A non-empty debug field sends the app to another path on arrival.
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Sound;
using Game.Studio;
using SceneTree;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Scene {
public class RootScene : SceneObject {
	[Header("--Debug--")]
	public string _forceRedirect = string.Empty;

	public override IEnumerator OnPrepare(SceneRequest scene_request) {
		return base.OnPrepare(scene_request);
	}

	public override IEnumerator OnLoad(SceneRequest scene_request) {
		float mobileAspectRatio = (float)Screen.width / (float)Screen.height;
		foreach (GameObject child in transform.FindRootObject()) {
			UIRoot root = child.GetComponent<UIRoot>();
			if (null == root) {
				continue;
			}
			// A screen narrower than Constants.screenAspect fits width, otherwise height; e.g.
			// 1080x1920 gives 0.5625 and fits width whenever the constant is larger. Only one of
			// the two flags ends up set.
			if ((mobileAspectRatio) < Constants.screenAspect) {
				root.fitWidth = true;
			}
			else {
				root.fitWidth = false;
			}
			root.fitHeight = !root.fitWidth;
		}

		yield return Singleton<SoundPlayer>.instance.Initialize();

		// These handlers stop taps and inertial scrolling while the processor switches scenes, for
		// every transition after this load.
		SingletonBehaviour<SceneProcessor>.instance.onBeforeProcess += () => {
			// NGUIによるイベントを制御して、タップ操作や慣性移動を止める
			UICameraSet.EnableUI(false);
		};
		SingletonBehaviour<SceneProcessor>.instance.onAfterProcess += () => {
			// NGUIによるイベントを制御して、タップ操作や慣性移動を再開する
			UICameraSet.EnableUI(true);
		};
	}

	public override IEnumerator OnArrive(SceneRequest scene_request) {
		// A non-empty _forceRedirect sends the app to that path on arrival.
		if (!string.IsNullOrEmpty(_forceRedirect)) {
			SingletonBehaviour<SceneProcessor>.instance.Goto(_forceRedirect);
		}

		return base.OnArrive(scene_request);
	}

	public override IEnumerator OnLeave(SceneRequest scene_request) {
		return base.OnLeave(scene_request);
	}

	public override IEnumerator OnUnload(SceneRequest scene_request) {
		return base.OnUnload(scene_request);
	}

	public override IEnumerator OnAbort(System.Exception e) {
		return base.OnAbort(e);
	}
}
}

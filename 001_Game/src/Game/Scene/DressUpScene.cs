/*
 * A scene node for the costume screen whose lifecycle overrides mostly defer to SceneObject. On
 * arrival it sets the scene title and a back button, and on leaving it hides that back button.
 * Each override returns the base coroutine so the base behaviour still runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using SceneTree;
using Game.Scene.UI;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Master;

namespace Game.Scene {

	public class DressUpScene : SceneObject {
		void Start(){
		}

		public override IEnumerator OnPrepare (SceneRequest scene_request)
		{
			return base.OnPrepare (scene_request);
		}

		public override IEnumerator OnLoad (SceneRequest scene_request)
		{
			return base.OnLoad (scene_request);
		}

		public override IEnumerator OnArrive (SceneRequest scene_request)
		{
			// Title text shown while this scene is active.
			SceneTitleView.Show("衣装変更");
			// The back target is the relative path "../", one level up in the scene tree.
			SceneBackButtonView.SetBack("../", false);

			return base.OnArrive (scene_request);
		}

		public override IEnumerator OnLeave (SceneRequest scene_request)
		{
			// Undoes the back button set up in OnArrive.
			SceneBackButtonView.Hide();

			return base.OnLeave (scene_request);
		}

		public override IEnumerator OnUnload (SceneRequest scene_request)
		{
			return base.OnUnload (scene_request);
		}

		public override IEnumerator OnAbort (Exception e)
		{
			return base.OnAbort (e);
		}
	}
}

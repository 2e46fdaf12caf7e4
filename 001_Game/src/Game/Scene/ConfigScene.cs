/*
 * Scene that shows the settings dialog with the header and footer visible. Arriving sets the
 * title, hides the back button and pushes the options-only ConfigDialogView. Closing the dialog
 * pops it and returns to the parent scene.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.Chara;
using Game.Scene.UI;
using SceneTree;
using Engine.Sound;
using Game.Scene.Config;

namespace Game.Scene
{
	public class ConfigScene : SceneObject
	{
		private void Start()
		{
		}

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			SceneTitleView.Show("環境設定");
			SceneBackButtonView.Hide();
			SingletonBehaviour<HeaderView>.instance.SetActive(true);
			SingletonBehaviour<FooterView>.instance.SetActive(true);
			ConfigDialogView dialog = ConfigDialogView.Create();
			dialog.Initialize();
			// Any result closes the dialog and navigates to "../".
			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (obj) =>
			{
				SingletonBehaviour<DialogStack>.instance.Pop(1);
				SingletonBehaviour<SceneProcessor>.instance.Goto("../");
			});
			return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			// Leaving pops one entry off the dialog stack, whichever way the scene is left.
			SingletonBehaviour<DialogStack>.instance.Pop(1);
			return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(System.Exception e)
		{
			
			return base.OnAbort(e);
		}	
	}
}

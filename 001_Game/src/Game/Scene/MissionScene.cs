/*
 * Hosts the mission screen. On arrival it hides the title, routes the back button to the scene's
 * OnBack, shows the header and footer, and pushes a new MissionDialogView. When that dialog
 * submits a result, for example from its own OnBack, the callback pops it and calls the scene's
 * OnBack. Leaving the scene hides the title and back button and wipes the dialog stack.
 */
using System;
using System.Collections;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.NGUI;

using Game.Model.Proxy;
using Game.Scene.UI;

using SceneTree;

namespace Game.Scene
{ 
	using Mission;

	public class MissionScene : SceneObject
	{
		private MissionDialogView _dialog;

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			yield break;
		}
		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			yield break;
		}
		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			SceneTitleView.Hide();
			SceneBackButtonView.SetBack(OnBack);

			HeaderView.instance.SetActive( true );
			FooterView.instance.SetActive( true );

			_dialog = MissionDialogView.Create();
			_dialog.Initialize();
			DialogStack.instance.PushInstance(_dialog, (obj) =>
			{
				DialogStack.instance.Pop();
				OnBack();
			});

			// OnArrive contains no yield, so the setup above runs as soon as it is called, and the
			// base enumerator is returned.
			return base.OnArrive(scene_request);
		}
		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			SceneTitleView.Hide();
			SceneBackButtonView.Hide();
			// Wiping removes every stacked dialog, including any open reward dialog.
			DialogStack.instance.Wipe();

			yield break;
		}
		public override IEnumerator OnUnload( SceneRequest scene_request )
		{
			yield break;
		}
		public override IEnumerator OnAbort( Exception e )
		{
			yield break;
		}
	}
}

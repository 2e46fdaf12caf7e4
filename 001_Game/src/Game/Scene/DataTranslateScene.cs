/*
 * Runs the data transfer flow through dialogs. A DataTranslateDialogResult from the password
 * dialog sends a device-change registration with that password, and any other result returns to
 * the parent scene. Success shows the returned code in an accepted dialog whose close also returns
 * to the parent. A failed request reopens the password dialog for another try.
 */
using System.Collections;
using Game.Scene.Menu;
using Engine.Common;
using Engine.Platforms.Unity.NGUI.Dialog;
using Network.Api;
using SceneTree;
using Engine.Platforms.Unity;
using Game.Scene.UI;

namespace Game.Scene
{
	/// <summary>
	/// データ引き継ぎ.
	/// </summary>
	public class DataTranslateScene : SceneObject
	{
		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			// The dialog is pushed during load and the coroutine ends at once, so nothing waits on
			// arrival.
			Input();
			yield break;
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			SingletonBehaviour<DialogStack>.instance.Pop (1);
			return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		private void Input()
		{
			SingletonBehaviour<DialogStack>.instance.PushInstance(DataTranslateDialogView.Create(), (result) => {
				SingletonBehaviour<DialogStack>.instance.Pop(1);
				if(result is DataTranslateDialogResult)
				{
					// The request runs as a coroutine on this scene, so the dialog callback
					// returns immediately.
					base.StartCoroutine(Process(((DataTranslateDialogResult)(result)).password));
				}
				else
				{
					SingletonBehaviour<SceneProcessor>.instance.Goto("../");
				}
			});
		}

		private IEnumerator Process(string password)
		{
			var request = new DeviceChangeRegisterRequest (password);
			// Published runs from the success callback; after the request finishes, IsError
			// decides whether the password dialog is shown again.
			yield return Singleton<Game.Network.RequestProcessor>.instance.Request (request, (Game.Model.Proxy.DeviceChangeRegisterProxy proxy) => {
				Published(proxy);
			}, false);
            if (request.IsError())
            {
                Input();
            }
		}

		private void Published(Game.Model.Proxy.DeviceChangeRegisterProxy _proxy)
		{
			var view = DataTranslateAcceptedDialogView.Create();
			// The code from the registration response is displayed, and closing this dialog ends
			// the scene's flow.
			view.Initialize(_proxy.code);
			SingletonBehaviour<DialogStack>.instance.PushInstance(view, (DialogResult result) => {
				SingletonBehaviour<DialogStack>.instance.Pop(1);
				SingletonBehaviour<SceneProcessor>.instance.Goto("../");
			});
		}
	}
}

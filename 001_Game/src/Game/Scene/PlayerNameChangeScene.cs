/*
 * Asks the player for a new name through a dialog as soon as the scene loads, sends it to the
 * server and then returns to the parent scene. A failed request reopens the input dialog once the
 * dialog stack is idle. Success shows a notice and then navigates back. _dialogPopped records
 * whether the last pushed dialog has been closed, so OnLeave pops one only when it is still open.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Network;
using Game.Scene.Menu;
using Network.Api;
using SceneTree;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Scene
{
	/// <summary>
	/// プレイヤー名変更シーン
	/// </summary>
	public class PlayerNameChangeScene : SceneTree.SceneObject
	{
		private bool _dialogPopped;

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			Input();
			yield break;
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			// Covers leaving while the input or notice dialog is still on screen.
			if (!_dialogPopped)
				SingletonBehaviour<DialogStack>.instance.Pop();
			return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		void Input()
		{
			// 新規入力画面へ移動
			_dialogPopped = false;
			SingletonBehaviour<DialogStack>.instance.PushInstance(PlayerNameChangeDialogView.Create(), (result) =>
			{
				// ダイアログを閉じる
				_dialogPopped = true;
				SingletonBehaviour<DialogStack>.instance.Pop();

				// Any other result, such as a cancel, leaves without sending a request.
				if (result is NameChangeResult)
				{
					StartCoroutine(Process(((NameChangeResult)result).name));
				}
				else
				{
					// 別シーンから飛ばされるので、戻る瞬間
					SingletonBehaviour<SceneProcessor>.instance.Goto("../");
				}
			});
		}

		private IEnumerator Process(string new_name)
		{
			// 名前変更をリクエストする
			PlayerNameUpdateRequest req = new PlayerNameUpdateRequest(new_name);
			yield return Singleton<RequestProcessor>.instance.Request(req, () => { }, false);
			
			//リクエスト中にエラーがあったら入力に戻る
			if (req.IsError())
			{
				// Waits until no dialog is active before pushing the input dialog again.
				while (SingletonBehaviour<DialogStack>.instance.isActive) { yield return null; }
				Input();
			}
			else
			{
				// Reset before the notice is pushed, since the input dialog's callback has already
				// set it.
				_dialogPopped = false;
				SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "名前を変更しました", (obj) =>
				{
					_dialogPopped = true;
					SingletonBehaviour<DialogStack>.instance.Pop();
					// 別シーンから飛ばされるので、戻る瞬間
					SingletonBehaviour<SceneProcessor>.instance.Goto("../");
				});
			}
			

		}

		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}

		void OnDestroy()
		{
		}
	}
}

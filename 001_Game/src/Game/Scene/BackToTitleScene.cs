/*
 * Resets the client on the way back to the title screen. It hides the download view, releases and
 * disposes content, unloads pooled assets, the home background and stage assets, and
 * re-initializes user data. It also clears the client, master and asset version headers, wipes
 * dialogs, home state and balloons, and waits for sound to re-initialize. After Unity has finished
 * unloading unused resources, it goes to /Title. OnBack is empty, so back input does nothing here.
 */
using Network.Http;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;

namespace Game.Scene
{
	public class BackToTitleScene : SceneTree.SceneObject
	{
		public override System.Collections.IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			SingletonBehaviour<DownloadView>.instance.Hide();

			// Protection is ended before ReleaseAll and Dispose run on the same manager.
			Singleton<Game.Studio.ContentsManager>.instance.EndProtect(-1);
			Singleton<Game.Studio.ContentsManager>.instance.ReleaseAll();
			Singleton<Game.Studio.ContentsManager>.instance.Dispose();
			Singleton<AssetPool>.instance.UnloadAll();
			//ファセットや背景含め全部解放 //
			Singleton<HomeBackground>.instance.Destroy();
			Singleton<Game.Stage.StageAssetDownloader>.instance.Unload();
			// ユーザーデータを初期化 //
			Singleton<Game.Model.Proxy.UserDataProxy>.instance.Initialize();
			// bundle versionを初期化 //
			RpcHttpClient.RequestHeader.client_version = string.Empty;
			RpcHttpClient.RequestHeader.master_version = string.Empty;
			RpcHttpClient.RequestHeader.asset_version = string.Empty;
			// ダイアログを全部消す //
			SingletonBehaviour<DialogStack>.instance.Wipe();
			Game.Scene.Home.HomeService.Reset();
			// 吹き出しを消す //
			Game.Scene.UI.MessageBalloonView.Wipe();
			yield return Singleton<Engine.Sound.SoundPlayer>.instance.Initialize();

			// メモリ圧迫しないように開放 //
			var unload = Resources.UnloadUnusedAssets();
			// The unload is asynchronous, so this loop polls it once per frame until isDone.
			while (!unload.isDone)
			{
				yield return null;
			}

			// The title scene opens only after every release above has finished.
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Title");
		}

		public override void OnBack()
		{
		}
	}
}

/*
 * Runs the boot sequence: it shows a black background and fades in, and on Android starts copying
 * a fixed list of files from streaming assets into persistent storage in a coroutine that runs
 * alongside the rest. If free disk space is 5 MB or less it shows a storage notice and stays here.
 * Otherwise it shows each logo, then the notice, copies the saved user id into the network config,
 * waits for the Android copy to report completion, fades out and goes to /Title. ShowLogo and
 * ShowNotice share the _input tap handler. Each adds a lambda that zeroes its own countdown and
 * clears the handlers when its display ends.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI.Dialog;

using Game.Scene.Chara;
using Game.Model.Proxy;

using Master;
using Master.Entity;
using Game.Studio;
using Game.Scene;
using Game.Utility;
using Game.Scene.UI;
using Game.Scene.Quest;
using global::Network.Api;
using global::Network;

using UnityEngine.SceneManagement;

namespace Game.Scene
{
	public class BootScene : SceneTree.SceneObject
	{
		[SerializeField]
		private List<UIWidget> _logo;
		[SerializeField]
		private UIWidget _notice;
		[SerializeField]
		private InteractionView _input;
		[SerializeField]
		private float _logoDuration;
		[SerializeField]
		private float _notifyDuration;

		/// <summary>
		/// Handle kept so the copy's error callback can stop its own coroutine; _androidLoaded is
		/// set only by the copy's completion callback and polled before leaving the scene.
		/// </summary>
		private Coroutine _androidLoad;
		private bool _androidLoaded;

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			SingletonBehaviour<BgView>.instance.Show("bgBlack");
			yield break;
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			SingletonBehaviour<ScreenFade>.instance.Fade(true, 0, null, 5100);

			// The copy starts before the disk check and the logos, so it runs while they are on
			// screen; OnArrive waits for it only after the notice.
			if (Application.platform == RuntimePlatform.Android)
			{
				_androidLoad = StartCoroutine(ExtractObbDatasets(() => {
					_androidLoaded = true;
				}, (e) => {
					StopCoroutine(_androidLoad);
					SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "ゲーム起動のためのストレージ容量が不足しています。", (obj) =>
					{
						SingletonBehaviour<DialogStack>.instance.Pop();
					});
				}));
			}

			// When this branch is taken the coroutine ends here, so the scene stays on the dialog
			// with no transition to the title.
			if (DiskUtility.GetAvailableSpaceMByte() <= 5)
			{
				SingletonBehaviour<ScreenFade>.instance.Fade(false, 0, null, 5100);
				SingletonBehaviour<DialogStack>.instance.PushGenericNotify("エラー", "ゲーム起動のためのストレージ容量が不足しています。", (obj) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
				});
				yield break;
			}
			else
			{
				yield return ShowLogo();
				yield return ShowNotice();
			}

			// Falls back to 0 when no user id has been saved.
			global::Network.Config.UserIdForMaintenanceThueCheck = Prefs.Get("user_id", 0L);

			if (Application.platform == RuntimePlatform.Android)
			{
				// After a write error the copy coroutine is stopped before on_complete runs, so on
				// that path this loop keeps waiting.
				while(!_androidLoaded)
				{
					yield return null;
				}			
			}
			
            SingletonBehaviour<ScreenFade>.instance.Fade(false, 0, null, 5100);
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Title");
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			SingletonBehaviour<BgView>.instance.Hide();
			yield break;
		}

		public override void OnBack()
		{

		}

		private IEnumerator ShowLogo()
		{
			// Logo skipping by tap is enabled only once an auth_code has been saved; the notice
			// below can always be skipped.
			string auth_code = Prefs.Get("auth_code", string.Empty);

			foreach (var item in _logo)
			{
				// Declared inside the loop, so each tap lambda captures the countdown of its own
				// logo only.
				var duration = _logoDuration;
				
				// タップしたらスキップ
				if (!string.IsNullOrEmpty(auth_code))
				{
					_input.tappedAction += (obj) => {
						duration = 0;
					};
				}
				
				DOTween.To((pNewValue) =>
				{
					item.alpha = pNewValue;
				}, 0.0f, 1.0f, Constants.viewTransitDuration / 2.0f);

				yield return new WaitForSeconds(Constants.viewTransitDuration / 2.0f);

				// Counts down by frame time after the fade-in; for example _logoDuration 1.5 at 60
				// fps holds about 90 frames, and a tap sets it to 0 so the next check exits.
				while(0<duration)
				{
					yield return null;
					duration -= Time.deltaTime;
				}
				
				DOTween.To((pNewValue) =>
				{
					item.alpha = pNewValue;
				}, 1.0f, 0.0f, Constants.viewTransitDuration / 2.0f);

				yield return new WaitForSeconds(Constants.viewTransitDuration / 2.0f);
				
				// Removes this logo's tap lambda before the next logo adds its own, so old lambdas
				// do not pile up on _input.
				_input.ClearAction();
			}
		}

		private IEnumerator ShowNotice()
		{
			// Same hold-and-fade pattern as each logo, but using screenTransitDuration for the
			// fades and _notifyDuration for the hold.
			var duration = _notifyDuration;
			
			_input.tappedAction += (obj) => {
				duration = 0;
			};

			DOTween.To((pNewValue) =>
			{
				_notice.alpha = pNewValue;
			}, 0.0f, 1.0f, Constants.screenTransitDuration);

			yield return new WaitForSeconds(Constants.screenTransitDuration);

			while(0<duration)
			{
				yield return null;
				duration -= Time.deltaTime;
			}
			
			DOTween.To((pNewValue) =>
			{
				_notice.alpha = pNewValue;
			}, 1.0f, 0.0f, Constants.screenTransitDuration);

			yield return new WaitForSeconds(Constants.screenTransitDuration);
			
			_input.ClearAction();
		}

		/// <summary>
		/// Files already present at the destination are skipped, so each file is copied only once
		/// per install. They are read through WWW because on Android streaming assets sit inside
		/// the package and cannot be opened with File APIs.
		/// </summary>
		private IEnumerator ExtractObbDatasets(System.Action on_complete, System.Action<System.Exception> on_error)
		{
			string[] filesInOBB = new string[]{
				"android_op.usm",
				"cri/a3.acf",
				"cri/bgm_cut91_openning.acb",
				"cri/bgm_cut91_openning.awb",
				"cri/se_system.acb",
			};

			foreach(string filename in filesInOBB)
			{
				string uri = Application.streamingAssetsPath + "/" + filename;
				string outputFilePath = Application.persistentDataPath + "/" + filename;        

				if (File.Exists(outputFilePath))
				{
					continue;
				}

				// Needed for the entries under the cri folder, whose subdirectory may not exist
				// yet.
				if (!Directory.Exists(Path.GetDirectoryName(outputFilePath)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));
				}

				var www = new WWW( uri );
				yield return www;

				// A file that cannot be read is not written, so a later launch copies it again.
				if (!string.IsNullOrEmpty(www.error))
				{
					continue;
				}

				yield return Save(www, outputFilePath, on_error);

				// Waits a frame between files so the copies are spread over several frames.
				yield return new WaitForEndOfFrame();
			}

			// Reached even when some reads failed, because those files are skipped rather than
			// treated as errors.
			on_complete();
		}

		/// <summary>
		/// Writes the file on a background thread so the main thread keeps rendering. If the write
		/// throws, the exception is passed to on_error on the main thread.
		/// </summary>
		IEnumerator Save(WWW www, string outputPath, System.Action<System.Exception> on_error)
		{
			bool write = false;
			System.Exception error = null;
			// The bytes are taken before the thread starts, so the worker touches only the array
			// and the path.
			byte[] buff = www.bytes;
			System.Threading.Thread thread = new System.Threading.Thread(delegate(object obj)
			{
				try{
					File.WriteAllBytes(outputPath,buff);
					write = true;
				}catch(System.Exception e){
					error = e;
				}
			});
			thread.Start();

			// Polls once per frame until the worker sets either flag; one of them is always set
			// because the write either returns or throws.
			while(!write && error == null){ yield return null; }

			if (error != null)
			{
				on_error(error);
				yield break;
			}

			// Only logs the outcome; it does not change what the caller sees.
			if (File.Exists(outputPath))
			{
				Debug.Log("File successfully saved at: "+outputPath);
			}
			else
			{
				Debug.Log("Failure!! - File does not exist at: "+outputPath);
			}
		}
	}
}

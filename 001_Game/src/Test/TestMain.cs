/*
 * A singleton test harness that owns one TaskExecutor, ticked in Update. Start registers the
 * executor with ContentsManager and AssetPool, then queues master loading and the home background
 * on it. Initialize waits for the bundle manifest and then for the permanent "shader" bundle
 * before calling onFinish. InitializeMap adds a constrained BattleCamera as an executor task.
 * InitializeCharacters replaces any current actor with a newly built one, then scales it, rotates
 * it and queues it. These coroutines rely on Start having created the executor.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Engine.Common;
using Engine.Platforms.Unity.Debugger;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity;
using Game;
using Game.Battle.Controller;
using Game.MasterLegacy;
using Game.Scene;
using Game.Studio;

namespace Test
{
	public class TestMain : SingletonBehaviour<TestMain>
	{
		BattleCamera _camera;
		Actor _actor;
		TaskExecutor _executor;

		public BattleCamera battleCamera
		{
			get
			{
				return _camera;
			}
		}

		public Actor actor
		{
			get
			{
				return _actor;
			}
		}

		void Start()
		{
			_executor = new TaskExecutor();

			// Clears Unity's asset bundle cache, so bundles are fetched again on every run.
			Caching.ClearCache();

		    ContentsManager.instance.Initialize(_executor);
		    AssetPool.instance.RegistExecutor(_executor);
		    AssetPool.instance.SetBundleUrl(Constants.assetURL);
		    AssetPool.instance.SetVersionKey(Constants.assetVersion);

			var st = new SerialExecutableTask();
			st.AddTask(new CoroutineTask(MasterHolder.instance.LoadMasters()));
			_executor.AddTask(st);

			var init = DebugInstance.instance;
			init.Initialize();

			Prefs.Load();

			_executor.AddTask(HomeBackground.instance);
		}

		void Update()
		{
			if (_executor != null)
				_executor.Execute();
		}

		public IEnumerator Initialize(Action onFinish = null)
		{
			bool loaded = false;

			AssetPool.instance.LoadManifest(Constants.bundleManifestFileName,
				obj => { loaded = true; },
				err => { });

			// Polls once per frame until the manifest's success callback sets loaded.
			while (!loaded)
			{
				yield return null;
			}

			//　永続アセットのロードが終わるまで待つ
			var load_state = AssetPool.instance.LoadPermanent("shader", _ => { loaded = true; });

			// Completion is judged by the load state's progress reaching 1; the callback's loaded
			// flag is not read here.
			while (load_state.progress < 1)
			{
				yield return null;
			}

			if (onFinish != null)
				onFinish();
		}

		public IEnumerator InitializeMap()
		{
			_camera = new BattleCamera(null);
			_camera.mode = BattleCamera.CameraMode.Constraint;
			_executor.AddTask(new Task(_camera.Update));
			yield return null;
		}

		public IEnumerator InitializeCharacters(string modelName, Action onfinish = null)
		{
			// The old actor is cleared first, so the null-wait loop below only ends once the newly
			// built actor arrives through the callback.
			if (_actor != null)
			{
				_actor.Destroy();
				_actor = null;
			}

			var state = ContentsManager.instance.BuildActor(modelName, (obj) =>
			{
				_actor = obj;
			});

			while (_actor == null)
			{
				yield return null;
			}

			_actor.timeScale = 1f;
			// Enlarges the actor to 1.5 times its size on every axis.
			_actor.transform.localScale = Vector3.one * 1.5f;
			_actor.Rotate(180, 0, 0, 0);
			_executor.AddTask(_actor);

			if (onfinish != null)
				onfinish();
		}
	}
}

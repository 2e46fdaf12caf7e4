/*
 * Plays a cinema script with two built actors as proxies. Start clears the cache, registers an
 * executor with the asset pool and initializes the contents manager. It then loads the manifest
 * and shaders. While no player exists, each OnGUI button queues a Horizon coroutine on the
 * executor. Horizon builds two actors as proxies 0 and 1, waits for both, then initializes and
 * starts the script. When the script ends, it releases and disposes the contents manager and
 * clears _cp. Update steps the executor and the player.
 */
using System.Collections;
using UnityEngine;

using Game.Studio;

using Task = Engine.Common.ITask;
using Executor = Engine.Common.TaskExecutor;
using AssetPool = Engine.Platforms.Unity.Asset.AssetPool;
using Engine.Common;
using CoroutineTask = Engine.Platforms.Unity.CoroutineTask;

namespace Test.Cinema
{
	/// <summary>
	/// Proxy actor test.
	/// </summary>
	public class ProxyActorTest : MonoBehaviour
	{
		[SerializeField]
		private Vector3 offset = Vector3.zero;

		[SerializeField]
		private float rotation = 0f;

		public Object file;

		private Executor _taskExecutor;
		private Game.Cinema.CinemaPlayer _cp;
		private string _filepath;

		private void Start()
		{
			Caching.ClearCache();

			_taskExecutor = new Executor();
			Singleton<AssetPool>.instance.RegistExecutor(_taskExecutor);
			Singleton<AssetPool>.instance.SetBundleUrl(Game.Constants.assetURL);
			Singleton<AssetPool>.instance.SetVersionKey(Game.Constants.assetVersion);
			Singleton<ContentsManager>.instance.Initialize(_taskExecutor);
			// file is required here; a null file throws at this line.
			_filepath = file.name;
			StartCoroutine(Load());
		}

		/// <summary>
		/// Load this instance.
		/// </summary>
		/// <returns>The load.</returns>
		private IEnumerator Load()
		{
			bool loaded = false;

			//manifest 준비
			Singleton<AssetPool>.instance.LoadManifest(
				Game.Constants.bundleManifestFileName,
				(string[] obj) =>
				{
					loaded = true;
				},
				(string obj) =>
				{
						//NOP
				});

			while (!loaded)
			{
				yield return null;
			}

			//셰이더
			Engine.Common.IAssetLoadState load_state = Singleton<AssetPool>.instance.LoadPermanent("shader", (Engine.Common.IAsset obj) =>
			{
				//NOP
			});

			while (load_state.progress < 1.0f)
			{
				yield return null;
			}
			Shader.WarmupAllShaders();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			_taskExecutor.Execute();

			if (null != _cp)
			{
				_cp.Execute();
			}
		}

		/// <summary>
		/// 本番です
		/// </summary>
		private IEnumerator Horizon(string at, string df)
		{
			// _cp is assigned before any build, so the OnGUI buttons vanish as soon as this
			// coroutine is first stepped.
			_cp = new Game.Cinema.CinemaPlayer(offset, rotation, null);

			// A counter, because two independent build callbacks must both finish; the loop waits
			// for it to reach 2.
			int loaded = 0;

			Singleton<ContentsManager>.instance.BuildActor(at, (Actor _obj) =>
			{
				//プロキシ番号0が押されたときは攻撃者を差し替える
				_cp.RegistProxyEntity(0, _obj);
				loaded++;
			});
			Singleton<ContentsManager>.instance.BuildActor(df, (Actor _obj) =>
			{
				//プロキシ番号1が押されたときは防御者を差し替える
				_cp.RegistProxyEntity(1, _obj);
				loaded++;
			});

			while (loaded < 2)
			{
				yield return null;
			}

			_cp.Initialize(_filepath, () =>
			{
				_cp.StartScript(() =>
				{
					Singleton<ContentsManager>.instance.ReleaseAll();
					Singleton<ContentsManager>.instance.Dispose();
					_cp = null;
				});
			});
		}

		/// <summary>
		/// Raises the GU event.
		/// </summary>
		private void OnGUI()
		{
			if (_cp == null)
			{
				if (GUI.Button(new Rect(10f, 10f, 200f, 100f), "エルリザ"))
				{
					// The first name becomes proxy 0 and the second proxy 1.
					_taskExecutor.AddTask(
					new CoroutineTask(
						this.Horizon("c001a_001", "c002a_001")
					));
				}
				if (GUI.Button(new Rect(10f, 110f, 200f, 100f), "ハルセラ"))
				{
					_taskExecutor.AddTask(
					new CoroutineTask(
						this.Horizon("c016a_001", "c017a_001")
					));
				}
			}
		}
	}
}

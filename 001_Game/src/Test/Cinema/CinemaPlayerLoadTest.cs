/*
 * Prepares assets for cinema playback. Start registers a task executor with the asset pool and
 * initializes the contents manager. The Load coroutine then runs in a fixed order: prefs, sound,
 * manifest, the cutscene bundle, masters, shaders, background and proxy actors, and finally sets
 * _loaded. Until then OnGUI draws nothing. After that it shows either a start menu or playback
 * controls, depending on whether _cp exists. Update steps the executor and then either the player
 * or, with no player, the proxies. OnDestroy tears down the singletons.
 */
using System.Collections;
using System.Collections.Generic;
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
	/// Cinema player load test.
	/// </summary>
	public class CinemaPlayerLoadTest : MonoBehaviour
	{
		/// <summary>
		/// A named group of script text assets. Each entry gets a menu button that starts a player
		/// with the names of its assets.
		/// </summary>
		[System.Serializable]
		public class Desc
		{
			public string name;
			public List<TextAsset> files;
		}

		[SerializeField]
		private Vector3 offset = Vector3.zero;

		/// <summary>
		/// Cast to TextAsset in LoadProxy, which throws if it is another type. Its name becomes the
		/// script path passed to Initialize.
		/// </summary>
		public Object file;

		//시네마에 사용할 배경 설정
		public string mapBundleName;

		public string skybox;

		public float height;

		public List<Game.Model.MapLayoutDescription> map;

		public List<Game.Model.PropLayoutDescription> prop;

		private Executor _taskExecutor;
		private Game.Cinema.CinemaPlayer _cp;
		[SerializeField]
		private List<Desc> _desc;
		private string _filepath;

		/// <summary>
		/// Whether 3x speed is on. It selects the speed button label and scales time in Update.
		/// </summary>
		private bool _fast;
		bool _loaded;
		/// <summary>
		/// While false, playback controls are hidden. The Space key in Update or the hide button
		/// flips it.
		/// </summary>
		private bool _show = true;

		/// <summary>
		/// Maps the proxy number from each create_actor line to its built actor. LoadProxy creates
		/// it empty even when there is no file.
		/// </summary>
		private Dictionary<int, Entity> _proxyDict;

		/// <summary>
		/// Play time. It is reset when a script starts and grows only while the player is playing.
		/// </summary>
		private float time;
		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			_taskExecutor = new Executor();
			Singleton<AssetPool>.instance.RegistExecutor(_taskExecutor);
			Singleton<AssetPool>.instance.SetBundleUrl(Game.Constants.assetURL);
			Singleton<AssetPool>.instance.SetVersionKey(Game.Constants.assetVersion);
			Singleton<ContentsManager>.instance.Initialize(_taskExecutor);
			Game.Scene.UI.MessageBalloonView.Caching(Game.Scene.UI.MessageBalloonView.TAIL_DIRECTION.LEFT_RIGHT);
			Actor.LoadShadow();

			// The file is optional. Without it _filepath stays null and LoadProxy adds no proxies.
			if (null != file)
			{
				_filepath = file.name;
			}

			StartCoroutine(Load());
		}

		/// <summary>
		/// Disposes any live player first, then the asset pool, then releases and disposes the
		/// contents manager.
		/// </summary>
		private void OnDestroy()
		{
			Debug.Log("CinemaPlayerLoadTest Destroy");
			if (_cp != null){
				_cp.Dispose();
			}
			Singleton<AssetPool>.instance.Dispose();
			Singleton<ContentsManager>.instance.ReleaseAll();
			Singleton<ContentsManager>.instance.Dispose();
		}

		private IEnumerator Load()
		{
			Engine.Platforms.Unity.Prefs.Load();

			// Sound 초기화
			yield return Singleton<Engine.Sound.SoundPlayer>.instance.Initialize();

			// One flag is reused across the waits below. It is cleared before each request and
			// polled one frame at a time until the callback sets it.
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

			loaded = false;

			Singleton<AssetPool>.instance.Load("cutscene", (Engine.Common.IAsset obj) =>
			{
				loaded = true;
			});

			while (!loaded)
			{
				yield return null;
			}

			//플레이어와 주변 환경에서 사용할 마스터 데이터 준비
			yield return Singleton<Game.MasterLegacy.MasterHolder>.instance.LoadMasters();

			//셰이더
			Engine.Common.IAssetLoadState load_state = Singleton<AssetPool>.instance.LoadPermanent("shader", (Engine.Common.IAsset obj) =>
			{
			});

			// Waits on the load state's progress reaching 1 rather than on the empty callback, and
			// warms shaders only afterward.
			while (load_state.progress < 1.0f)
			{
				yield return null;
			}
			Shader.WarmupAllShaders();

			//시네마가 재생될 배경 로드
			loaded = false;
			Background background = null;
			Background.Load(
				this.mapBundleName,
				this.skybox, this.height,
				this.map, this.prop,
				(Background obj) =>
					{
						background = obj;
					}
				);

			// The background arrives only through the callback. Once it is non-null it is added to
			// the executor so Update steps it.
			while (background == null)
			{
				yield return null;
			}
			_taskExecutor.AddTask(background);

			yield return LoadProxy();

			_loaded = true;
		}

		/// <summary>
		/// Loads the proxy.
		/// </summary>
		/// <returns>The proxy.</returns>
		private IEnumerator LoadProxy()
		{
			_proxyDict = new Dictionary<int, Entity>();

			if (null == file)
			{
				yield break;
			}

			// Splits on '\n' and loads the actor for each line containing create_actor, one after
			// another in file order.
			string[] lines = ((TextAsset)file).text.Split('\n');

			foreach (string line in lines)
			{
				if (line.Contains("create_actor"))
				{
					yield return LoadProxyActor(line);
				}
			}
		}

		/// <summary>
		/// プロキシアクターロード
		/// </summary>
		private IEnumerator LoadProxyActor(string line)
		{
			// 関数部分から引数を取り出す
			string[] spl = line.Split(',');
			// Needs at least three comma-separated parts. For create_actor(a, "b", 3), spl[1] is
			// "b" with quotes, which are stripped for the build name, and spl[2] trims to 3) and
			// then to 3.
			spl[2] = spl[2].Trim();

			// プロキシの場合はロードしない
			if (spl[2].TrimEnd(')') == "-1")
			{
				// A number of -1 builds nothing and adds no dictionary entry.
				yield break;
			}

			bool loaded = false;
			Singleton<ContentsManager>.instance.BuildActor(spl[1].Replace("\"", string.Empty), (Actor obj) =>
			{
				// Dictionary.Add throws if two lines use the same number.
				_proxyDict.Add(int.Parse(spl[2].TrimEnd(')')), obj);
				loaded = true;
			});

			while (!loaded)
			{
				yield return null;
			}
		}	

		/// <summary>
		/// Raises the GU event.
		/// </summary>
		private void OnGUI()
		{
			if (!_loaded)
			{
				return;
			}

			// Scales fonts with screen width; for example, 1600 px gives size 40.
			GUI.skin.label.fontSize = Screen.width / 40;
			GUI.skin.button.fontSize = Screen.width / 40;

			if (_cp == null)
			{
				if (GUI.Button(new Rect(10, 10, 100, 50), "Load"))
				{
					// Proxies are registered on the new player before Initialize. On script end
					// the player is disposed, pool states are logged, and _cp, _fast and _show are
					// reset so the menu returns.
					_cp = new Game.Cinema.CinemaPlayer(offset, 0f, (str, val) =>
					{
						Debug.Log("STR " + str + " , FLOAT " + val);
					});
					foreach (int key in _proxyDict.Keys)
					{
						_cp.RegistProxyEntity(key, _proxyDict[key]);
					}

					_cp.Initialize(_filepath, () =>
					{
						time = 0f;
						_cp.StartScript(() =>
						{
							_cp.Dispose();
							Debug.LogWarning(Singleton<ContentsManager>.instance.ToString());
							Debug.LogWarning(Singleton<AssetPool>.instance.ToString());
							_cp = null;
							_fast = false;
							_show = true;
						});
					});
				}

				for(int i = 0; i < _desc.Count; i++)
				{
					if(GUI.Button(new Rect(10, 60 + 50 * i, 200, 50), _desc[i].name))
					{
						var filenames = new List<string>();
						foreach(var f in _desc[i].files)
						{
							filenames.Add(f.name);
						}

						// Players started from a Desc get no message callback and no registered
						// proxies.
						_cp = new Game.Cinema.CinemaPlayer(offset, 0f, null);
						_cp.Initialize(filenames, () =>
							{
								time = 0f;
								_cp.StartScript(() =>
									{
										_cp.Dispose();
										Debug.LogWarning(Singleton<ContentsManager>.instance.ToString());
										Debug.LogWarning(Singleton<AssetPool>.instance.ToString());
										_cp = null;
										_fast = false;
										_show = true;
									});
							});
						}
				}

				if (GUI.Button(new Rect(110, 10, 150, 50), "Cache Clear"))
				{
					Caching.ClearCache();
				}

				// The toggle shows the inverse of _show, so pressed means the controls will be
				// hidden during playback.
				_show = !GUI.Toggle(new Rect(260, 10, 600, 50), !_show, "自動的に制御ボタンを非表示にします", GUI.skin.button);

				// Draws one button per proxy, starting at y = 260 in 50 px steps, each playing
				// IDLE. The cast relies on LoadProxyActor storing only Actors.
				if (null != _proxyDict)
				{
					int _y = 260;
					foreach (int i in _proxyDict.Keys)
					{
						if (GUI.Button(new Rect(10, _y, 100, 50), i.ToString()))
						{
							//ほかのモーションも使いたかったらここに表示しよう
							((Actor)_proxyDict[i]).Motion(ActorMotion.IDLE, true, 0);
						}
						_y += 50;
					}
				}
			}
			else
			{
				// Once hidden, only the Space key in Update brings the controls back.
				if (!_show)
				{
					return;
				}

				if (GUI.Button(new Rect(110, 10, 100, 50), "Kill"))
				{
					_cp.Dispose();
					Debug.LogWarning(Singleton<ContentsManager>.instance.ToString());
					Debug.LogWarning(Singleton<AssetPool>.instance.ToString());
					_cp = null;
					_fast = false;
					return;
				}

				// Pause and Play share one rectangle; which one is drawn depends on isPlaying or
				// isSleeping.
				if (_cp.isPlaying && GUI.Button(new Rect(10, 60, 200, 50), " Pause  / (Play)"))
				{
					_cp.Pause();
				}

				if (_cp.isSleeping && GUI.Button(new Rect(10, 60, 200, 50), "(Pause) /  Play"))
				{
					_cp.Resume();
				}

				// The else-if draws one speed button per pass and switches the factor between 3
				// and 1.
				if (!_fast && GUI.Button(new Rect(10, 110, 200, 50), "(>) /  >>> "))
				{
					_cp.FastForward(3f);
					_fast = !_fast;
				}
				else
				if (_fast && GUI.Button(new Rect(10, 110, 200, 50), " >  / (>>>)"))
				{
					_cp.FastForward(1f);
					_fast = !_fast;
				}

				if (GUI.Button(new Rect(10, 160, 200, 50), "ぼたん かくす"))
				{
					_show = !_show;
				}

				if (GUI.Button(new Rect(10, 210, 200, 50), "つぎ"))
				{
					_cp.NextCut(); //次のカットに飛ばす
				}
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			if (_cp != null && _cp.isPlaying)
			{
				// For example, a 0.016 s frame adds 0.048 when fast.
				time += Time.smoothDeltaTime * (_fast ? 3 : 1);
			}

			if (Input.GetKeyDown(KeyCode.Space))
			{
				this._show = !this._show;
			}

			// The executor is stepped before the player. With no player, each proxy entity is
			// stepped directly instead.
			_taskExecutor.Execute();

			if (_cp != null)
			{
				_cp.Execute();
			}
			else if(_proxyDict != null)
			{
				foreach(Entity e in _proxyDict.Values)
				{
					e.Execute();
				}
			}
		}
	}
}

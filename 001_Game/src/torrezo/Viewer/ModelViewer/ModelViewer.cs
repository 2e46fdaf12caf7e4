/*
 * Runs a Unity model viewer: it lists model folders and .anim files from the bundle source tree
 * under the working directory, builds the chosen actor, and plays its motions, shared clips, event
 * clips and face animations from GUI buttons. Start creates the task executor, then the Load
 * coroutine boots the game, sets up the camera, scans the disk and waits for the loop-offset
 * master before setting _loaded. Until then OnGUI shows only the boot status. Update pumps the
 * executor, which drives the actor that LoadActor adds, and applies the spin. LoadActor and
 * LoadAnim fill state in callbacks, and OnGUI reads that state on later frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;
using Game.Studio;
using Game.MasterLegacy;
using Game.Battle.Controller;
using Engine.Common;
using Engine.Platforms.Unity.Asset;

namespace TORREZO.Viewer.ModelViewer
{
	public class ModelViewer : MonoBehaviour
	{
		private TaskExecutor _taskExecutor;
		private string _modelFilter = string.Empty;
		private bool _loaded = false;
		private CameraManipulator _cam;
		private Action _camAct;
		[SerializeField]
		private Transform _bg;
		private float _rot;

		private List<string> _modelNameList;
		private Actor _actor;
		/// <summary>
		/// Holds the current actor's assets keyed by name. OnGUI uses it to enable resident motion
		/// buttons and to list the "common_" animation clips.
		/// </summary>
		private Dictionary<string, System.Object> _actorAssetDict;
		private AnimationClip _currentAnimClip;
		private float _loopOffset;

		private string _actorName = string.Empty;
		private Dictionary<string, System.Object> _evAssetDict;
		/// <summary>
		/// Maps an 8-character file-name prefix to the folder names holding .anim files with that
		/// prefix. OnGUI looks it up by _actorName, so event buttons appear only for actors whose
		/// name equals such a prefix.
		/// </summary>
		private Dictionary<string, List<string>> _evAnimDirDict;
		private string _evName = string.Empty;

		/// <summary>
		/// Holds the selected index of the two-entry grid ("0.0", "0.2"), so it is 0 or 1. The
		/// index itself is what gets passed to Motion and AssetMotion.
		/// </summary>
		private int _transitSpeed;
		private bool _weapon = true;

		private Vector2 _modelScrollPos;
		private Vector2 _animScrollPos;
		private Vector2 _evScrollPos;
		private Vector2 _evAnimScrollPos;
		private Vector2 _faceScrollPos;
		private ActorFaceAnimationDescription _faceDesc;
		MotionLoopOffsetMaster _motionLoopOffset;

		// Start is called before the first frame update
		void Start()
		{
			// The executor must exist before Load runs, because GameInitialize takes it and Update
			// returns early while it is null.
			_taskExecutor = new TaskExecutor();
			_evAnimDirDict = new Dictionary<string, List<string>>();

			Actor.LoadShadow();

			StartCoroutine(Load());
		}

		private IEnumerator Load()
		{
			ViewerBootstrap.GameInitialize(_taskExecutor);
			yield return ViewerBootstrap.BuiltLoad(_taskExecutor);

			// The camera factory is used only after BuiltLoad has finished yielding.
			_cam = new CameraManipulator(CameraResourceFactory.instance.Get(CameraName.Main, null));
			_camAct = NormalCam;
			// No actor exists yet, so this only places the camera.
			_camAct();

			string[] dirList = Directory.GetDirectories( System.Environment.CurrentDirectory + "/A3Nene/BundleSource/Model", "*", SearchOption.TopDirectoryOnly);
			// Each top-level folder name becomes one model button.
			_modelNameList = new List<string>(dirList).ConvertAll(Path.GetFileName);

			string[] files = Directory.GetFiles( System.Environment.CurrentDirectory + "/A3Nene/BundleSource/Animation", "*.anim", SearchOption.AllDirectories);
			foreach(string f in files)
			{
				string filename = Path.GetFileNameWithoutExtension(f);
				// The greedy first group runs up to the last separator, so only the last folder
				// name is kept; a file in ".../Animation/anim_x" yields "anim_x".
				string dirPath = Regex.Replace(Path.GetDirectoryName(f), @".+\"+Path.DirectorySeparatorChar+"(.+)", "$1");
				// Event clip names are grouped by their first 8 characters; a .anim file whose
				// name is shorter than 8 characters is grouped under its whole name.
				string id = filename.Substring(0, Math.Min(8, filename.Length));
				if(!_evAnimDirDict.ContainsKey(id))
				{
					_evAnimDirDict.Add(id, new List<string>());
				}
				// Keeps each folder at most once per prefix, even when it holds several matching
				// files.
				if(!_evAnimDirDict[id].Contains(dirPath))
				{
					_evAnimDirDict[id].Add(dirPath);
				}
			}

			_motionLoopOffset = null;
			AssetPool.instance.Load($"master_motion_loopoffset_master", (asset) =>
			{
				TextAsset text = asset.asset as TextAsset;
				_motionLoopOffset = new MotionLoopOffsetMaster();
				_motionLoopOffset.Parse(text.text);
			});
			// The load callback may finish on a later frame, so this polls once per frame. OnGUI
			// keeps showing the status until the master has been parsed.
			while(_motionLoopOffset == null)
			{
				yield return null;
			}

			_loaded = true;
		}

		// Update is called once per frame
		void Update()
		{
			if (_taskExecutor == null)
			{
				return;
			}

			_taskExecutor.Execute();

			if (_actor != null)
			{
				// Adds _rot degrees every frame, so the spin speed depends on frame rate. With
				// _rot at 0 the current angle is simply applied again.
				_actor.Rotate(_actor.angle + _rot, 0.0f, 0.0f, 0.0f, false);
			}
		}

		void OnDestroy()
		{
		}

		void OnGUI()
		{
			if(!_loaded)
			{
				GUILayout.Label(ViewerBootstrap.status);
				return;
			}

			if(_modelNameList == null)
			{
				return;
			}

			GUILayout.BeginVertical();

			GUILayout.BeginHorizontal();
			if(GUILayout.Button("正面カメラ"))
			{
				_camAct = NormalCam;
				_camAct();
			}
			if(GUILayout.Button("戦闘カメラ"))
			{
				_camAct = BattleCam;
				_camAct();
			}
			// While spinning, the stop button is shown; otherwise a new speed of 1 to 4 degrees
			// per frame is drawn at random.
			if(0.0f < _rot)
			{
				if (GUILayout.Button("停止"))
				{
					_rot = 0.0f;
				}
			}
			else
			{
				if (GUILayout.Button("回転に敬意を払う"))
				{
					_rot = UnityEngine.Random.Range(1.0f, 4.0f);
				}
			}
			if(GUILayout.Button("東西南北！"))
			{
				_rot = 0.0f;
				if (_actor != null)
				{
					// Snaps to the next quarter turn. For 135: 135/90=1, +1=2, ×90=180. For 270:
					// 3, 4, 360, %360=0. Integer division truncates, so -45 gives 0, 1, 90.
					int deg = (int)_actor.angle;
					deg /= 90;
					deg++;
					deg *= 90;
					deg %= 360;
					_actor.Rotate(deg, 0.0f, 0.0f, 0.0f, false);
				}
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			_modelScrollPos = GUILayout.BeginScrollView(_modelScrollPos, GUILayout.MaxWidth(Screen.width / 5), GUILayout.MaxHeight(Screen.height / 3));
			for (int i = 0; i < _modelNameList.Count; i++)
			{
				if(!string.IsNullOrEmpty(_modelFilter) && !_modelNameList[i].Contains(_modelFilter))
				{
					continue;
				}
				if(GUILayout.Button(_modelNameList[i]))
				{
					LoadActor(_modelNameList[i]);
					// Stops drawing the rest of the list for this frame once a load has started.
					break;
				}
			}
			GUILayout.EndScrollView();
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			if(_actor != null)
			{
				string[] transStrings = new string[] { "0.0", "0.2" };
				_transitSpeed = GUILayout.SelectionGrid(_transitSpeed, transStrings, 1, "Toggle");
				bool weapon = GUILayout.Toggle(_weapon, "weapon");
				if (weapon != _weapon)
				{
					_weapon = weapon;
					_actor.Weapon(_weapon);
				}

				_animScrollPos = GUILayout.BeginScrollView(_animScrollPos, GUILayout.MaxWidth(Screen.width / 5), GUILayout.MaxHeight(Screen.height / 3));
				foreach (ActorMotion am in Actor.residentMotionNameTable.Keys)
				{
					// The button is enabled only when the actor's assets contain
					// "mot_<actor>_<motion name>".
					if (_actorAssetDict.ContainsKey("mot_" + _actorName + "_" + Actor.residentMotionNameTable[am]))
					{
						GUI.enabled = true;
					}
					else
					{
						GUI.enabled = false;
					}
					if (GUILayout.Button(am.ToString()))
					{
						// A null clip records that a resident motion, not an asset clip, is now
						// playing.
						_currentAnimClip = null;
						_actor.Motion(am, true, 0.0f, 0.0f, null, _transitSpeed, false);
					}
				}
				GUI.enabled = true;
				foreach (string key in _actorAssetDict.Keys)
				{
					if (!key.StartsWith("common_"))
					{
						continue;
					}
					if (!(_actorAssetDict[key] is AnimationClip))
					{
						continue;
					}
					// Drops a fixed 16-character prefix, the length of "common_" plus eight
					// characters plus "_", so "common_abcdefgh_walk" shows as "walk".
					if (GUILayout.Button(key.Substring("common_********_".Length)))
					{
						_currentAnimClip = _actorAssetDict[key] as AnimationClip;
						_actor.AssetMotion(_currentAnimClip, true, 0.0f, 0.0f, null, _transitSpeed);
						_loopOffset = _motionLoopOffset.GetRow(_currentAnimClip.name).offset;
					}
				}

				GUILayout.Space(10);
				if (GUILayout.Button("首left"))
				{
					_actor.NeckHorizontal(UnityEngine.Random.Range(-1.0f, 0.0f), 0.2f);
				}
				if (GUILayout.Button("首center"))
				{
					_actor.NeckHorizontal(0.0f, 0.2f);
				}
				if (GUILayout.Button("首right"))
				{
					_actor.NeckHorizontal(UnityEngine.Random.Range(0.0f, 1.0f), 0.2f);
				}

				if (GUILayout.Button("首up"))
				{
					_actor.NeckVertical(UnityEngine.Random.Range(1.0f, 0.0f), 0.2f);
				}
				if (GUILayout.Button("首midd"))
				{
					_actor.NeckVertical(0.0f, 0.2f);
				}
				if (GUILayout.Button("首down"))
				{
					_actor.NeckVertical(UnityEngine.Random.Range(0.0f, -1.0f), 0.2f);
				}
				// Closes the animation scroll view opened above, so the neck buttons scroll along
				// with the motion list.
				GUILayout.EndScrollView();
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			if(_evAnimDirDict.ContainsKey(_actorName))
			{
				_evScrollPos = GUILayout.BeginScrollView(_evScrollPos, GUILayout.MaxWidth(Screen.width / 5), GUILayout.MaxHeight(Screen.height / 3));
				foreach (string d in _evAnimDirDict[_actorName])
				{
					if(GUILayout.Button(d.Replace("anim_", string.Empty)))
					{
						LoadAnim(d);
					}
				}
				GUILayout.EndScrollView();
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			// _evName is set only in LoadAnim's callback, so this column appears once the event
			// asset has loaded. Only keys containing the actor name are listed, and "<actor>_" is
			// dropped from their labels.
			if(!string.IsNullOrEmpty(_evName))
			{
				_evAnimScrollPos = GUILayout.BeginScrollView(_evAnimScrollPos, GUILayout.MaxWidth(Screen.width / 5), GUILayout.MaxHeight(Screen.height / 3));
				foreach (string key in _evAssetDict.Keys)
				{
					if(!key.Contains(_actorName))
					{
						continue;
					}
					if(GUILayout.Button(key.Replace(_actorName + "_", string.Empty)))
					{
						_currentAnimClip = _evAssetDict[key] as AnimationClip;
						_actor.AssetMotion(_currentAnimClip, true, 0.0f, 0.0f, null, _transitSpeed);
						_loopOffset = _motionLoopOffset.GetRow(_currentAnimClip.name).offset;
					}
				}
				GUILayout.EndScrollView();
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			// Filled from the actor's "face" asset when LoadActor's callback runs.
			if (null != _faceDesc)
			{
				_faceScrollPos = GUILayout.BeginScrollView(_faceScrollPos, GUILayout.MaxWidth(Screen.width / 5), GUILayout.MaxHeight(Screen.height / 3));
				for (int i = 0; i < _faceDesc.animation.Count; i++)
				{
					if (GUILayout.Button(_faceDesc.animation[i].name))
					{
						_actor.Face(_faceDesc.animation[i].name);
					}
				}
				GUILayout.EndScrollView();
			}
			GUILayout.EndVertical();

			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
		}

		private void LoadActor(string actor_name)
		{
			if (_actor != null)
			{
				// Removing the old actor from the executor stops its updates. The cleared fields
				// keep OnGUI from showing the old event and face lists while the new build runs.
				_taskExecutor.RemoveTask(_actor);

				ContentsManager.instance.ReleaseAll();
				ContentsManager.instance.Dispose();

				_actor = null;
				_evName = string.Empty;
				_evAssetDict = null;
				_faceDesc = null;
				_currentAnimClip = null;
			}

			ContentsManager.instance.BuildActor(actor_name, (Actor obj) =>
			{
				// A second click can finish another build first, so any actor set in the meantime
				// is removed here before it is replaced.
				if (_actor != null)
				{
					_taskExecutor.RemoveTask(_actor);
				}

				_actor = obj;
				// Turns the new actor to 180 and applies the current weapon toggle, so it matches
				// the GUI state.
				_actor.Rotate(180.0f, 0.0f, 0.0f, 0.0f, false);
				_actor.Weapon(_weapon);
				_actorName = actor_name;
				_evName = string.Empty;
				_evAssetDict = null;
				_taskExecutor.AddTask(_actor);
				_currentAnimClip = null;

				// Reads the actor's assets from the pool under the same name that BuildActor was
				// given.
				IAsset asset = AssetPool.instance.Fetch(actor_name);
				_actorAssetDict = asset.assets;

				if (_actorAssetDict.ContainsKey("face"))
				{
					_faceDesc = _actorAssetDict["face"] as ActorFaceAnimationDescription;
				}

				if (_camAct != null)
				{
					// Runs the current camera mode again so it focuses and tilts for the new
					// actor.
					_camAct();
				}
			});
		}

		private void LoadAnim(string anim_dir_name)
		{
			// Loads asynchronously; _evName and _evAssetDict change together only when the asset
			// arrives.
			AssetPool.instance.Load(anim_dir_name, (IAsset obj) =>
			{
				_evName = anim_dir_name;
				_evAssetDict = obj.assets;
			});
		}

		private Vector3 normalCameraLookAt
		{
			get
			{
				// Looks 1 unit above the actor, or above the origin when no actor exists.
				Vector3 la = Vector3.up * 1.0f;
				if (_actor != null)
				{
					la += _actor.transform.position;
				}
				return la;
			}
		}

		/// <summary>
		/// Looks 2 units along +z from the actor, or from the origin when no actor exists.
		/// </summary>
		private Vector3 battleCameraLookAt
		{
			get
			{
				Vector3 la = new Vector3(0.0f, 0.0f, 2.0f);
				if (_actor != null)
				{
					la += _actor.transform.position;
				}
				return la;
			}
		}

		private void NormalCam()
		{
			if (_actor != null)
			{
				_actor.Tilt(0.0f, 0.0f);
			}
			// Places the camera 3 units along -z from the look-at point, at the same height.
			_cam.Focus(normalCameraLookAt, normalCameraLookAt + new Vector3(0.0f, 0.0f, -3.0f), 0.0f, 0.0f);
			_cam.FOV(60.0f, 0.0f);
			// Floor drawing separation is off in front view and on in battle view.
			_cam.instance.SetFloorDrawSeparated(false);
		}

		private void BattleCam()
		{
			if (_actor != null)
			{
				// Tilts the actor by the battle controller's angle, matching the battle framing.
				_actor.Tilt(BattleCharacterController.tiltAngle, 0.0f);
			}
			_cam.BattleTilt(0.0f);
			_cam.Slide(battleCameraLookAt, 0.0f);
			_cam.instance.SetFloorDrawSeparated(true);
		}
	}
}

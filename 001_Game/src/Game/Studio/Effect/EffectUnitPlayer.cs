/*
 * Plays a single EffectUnit over time. Each clip descriptor has a slot in clipWorks. Execute
 * clones the clip into that slot when time crosses the clip's start and destroys the instance when
 * time reaches its end. Time advances by frame time while in Play, or is set from outside through
 * currentTime for scrubbing. Stop resets time to startTime and makes weapon renderers visible
 * again, and Play and Destroy both pass through it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Studio.Effect
{
	/// <summary> 再生を管理 </summary>
	public class EffectUnitPlayer
	{
		private EffectUnit _unit;
		/// <summary>
		/// Same indices as _unit.clips; a slot is null when its clip has no live instance.
		/// </summary>
		private IEffectClip[] clipWorks;
		private GameObject _root;
		private Dictionary<string, GameObject> _anchorDict;
		public enum PlayingStatus
		{
			Stop,
			Play,
			Pause
		}

		private PlayingStatus _playingStatus;
		public PlayingStatus playingStatus { get { return _playingStatus; } }
		private float _offsetTime;
		private Vector3 _offsetPos;
		private Quaternion _offsetRot;
		private float _currentTime;
		public EffectUnitPlayer(EffectUnit unit)
		{
			_unit = unit;
			clipWorks = new IEffectClip[_unit.clips.Count];
			// Resets time and sets _prevTime to float.MinValue, so the first evaluation can see
			// every crossing.
			Stop();
		}

		public EffectUnit unit { get { return _unit; } }

		public float currentTime
		{
			get { return _currentTime; }
			set { _prevTime = _currentTime;_currentTime = value; _needExecute = true; }
		}

		/// <summary>
		/// Hidden and null clips are skipped. Example: startTime 0.2, clip offset 0.1 and player
		/// offset 1.0 give 1.3. If every clip is skipped, the result stays float.MaxValue plus the
		/// offset.
		/// </summary>
		public float startTime
		{
			get
			{
				// clipがなければ0を返す
				if (_unit.clips.Count == 0)
				{
					return 0f;
				}

				var ret = float.MaxValue;
				for (int i = 0; i < _unit.clips.Count; i++)
				{
					var desc = _unit.clips[i];
					if (desc == null || desc.clip == null)
					{
						continue;
					}
					if (desc.hide)
					{
						continue;
					}
					float t = desc.startTime + desc.clip.offsetTime;
					if (t < ret)
					{
						ret = t;
					}
				}
				return ret + _offsetTime;
			}
		}

		public float endTime
		{
			get
			{
				// clipがなければ0を返す
				if (_unit.clips.Count == 0)
				{
					return 0f;
				}

				var ret = float.MinValue;
				for (int i = 0; i < _unit.clips.Count; i++)
				{
					var desc = _unit.clips[i];
					if (desc == null || desc.clip == null)
					{
						continue;
					}
					if (desc.hide)
					{
						continue;
					}
					// Adds the clip length: 0.2 + 0.1 + 2.0 = 2.3, before the player offset is
					// added.
					float t = desc.startTime + desc.clip.offsetTime + desc.clip.length;
					if (t > ret)
					{
						ret = t;
					}
				}
				return ret + _offsetTime;
			}
		}

		public void Play(GameObject root, Dictionary<string, GameObject> anchorDict, Vector3 offsetPos, Quaternion offsetRot, float offsetTime)
		{
			// Destroy also calls Stop, which leaves _prevTime at float.MinValue; _currentTime is
			// then set to 0. A clip timed at 0 is not spawned on the first Execute, because 0 > 0
			// fails; it spawns on the next one.
			Destroy();
			_root = root;
			_playingStatus = PlayingStatus.Play;
			_anchorDict = anchorDict;
			_offsetTime = offsetTime;
			_offsetPos = offsetPos;
			_offsetRot = offsetRot;
			_currentTime = 0;
			if (_unit.inweaponVisible)
			{
				UpdateWeaponVisible(false);
			}
		}

		/// <summary>
		/// Covers inactive renderers too. It affects renderers that are not direct children of the
		/// root and direct children whose name contains "weapon"; other direct children are left as
		/// they are.
		/// </summary>
		private void UpdateWeaponVisible(bool visible)
		{
			if (_root != null)
			{
				var trans = _root.gameObject;
				Renderer[] renderers = trans.GetComponentsInChildren<Renderer>(true);
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i].transform.parent != trans.transform || renderers[i].transform.name.Contains("weapon"))
					{
						renderers[i].enabled = visible;
					}
				}
			}
		}

		public void Pause()
		{
			_playingStatus = PlayingStatus.Pause;
		}

		public void Stop()
		{
			_playingStatus = PlayingStatus.Stop;
			_currentTime = startTime;
			_prevTime = float.MinValue;
			if (_unit.inweaponVisible)
			{
				UpdateWeaponVisible(true);
			}
		}

		private float _prevTime;
		private bool _needExecute;
			
		/// <summary>
		/// Runs every frame while playing, otherwise only once after currentTime was set. A clip
		/// spawns when prevTime ≤ timing &lt; currentTime, and an existing instance in its slot is
		/// destroyed first, so scrubbing back over a start re-creates it.
		/// </summary>
		public void Execute(Camera camera)
		{
			if (_playingStatus == PlayingStatus.Play)
			{
				_needExecute = true;
			}
			if (_needExecute)
			{
				_needExecute = false;
				for (int i = 0; i < _unit.clips.Count; i++)
				{
					var desc = _unit.clips[i];
					if (desc.clip == null)
					{
						continue;
					}
					if (desc.hide)
					{
						continue;
					}

					float timing = desc.startTime + desc.clip.offsetTime + _offsetTime;
					if (_prevTime <= timing && _currentTime > timing)
					{
						if (clipWorks[i] != null)
						{
							clipWorks[i].Destroy();
							clipWorks[i] = null;
						}

						clipWorks[i] = desc.clip.Clone();
						// エフェクトの位置は指定の有り無しで等価
						GameObject go = null;
						// Unknown or empty anchor names fall back to the root, or to no parent
						// when the root is null; the rotation is desc.euler composed with the
						// offset rotation.
						if (!string.IsNullOrEmpty(desc.anchorName) && _anchorDict.TryGetValue(desc.anchorName, out go))
						{
							clipWorks[i].Play(go.transform, desc.pos + _offsetPos, (Quaternion.Euler(desc.euler) * _offsetRot).eulerAngles, desc.ignoreGlobalXRotation);
						}
						else
						{
							clipWorks[i].Play(_root == null ? null : _root.transform, desc.pos + _offsetPos, (Quaternion.Euler(desc.euler) * _offsetRot).eulerAngles, desc.ignoreGlobalXRotation);
						}
					}
					if (clipWorks[i] != null)
					{
						// エフェクトの進行度を指定
						clipWorks[i].Execute(camera, currentTime - timing);
						float deadTime = timing + desc.clip.length;
						// Reaching the end exactly counts (>=), while the start needs strict
						// passing (>).
						if (_prevTime <= deadTime && _currentTime >= deadTime)
						{
							clipWorks[i].Destroy();
							clipWorks[i] = null;
						}
					}
				}

				// Stop sets status to Stop and time back to startTime, so the advance below does
				// not run on that frame.
				if (_currentTime >= endTime)
				{
					Stop();
				}
				if (_playingStatus == PlayingStatus.Play)
				{
					_prevTime = _currentTime;
					_currentTime += Time.deltaTime;
				}

			}
		}

		public void Destroy()
		{
			for (int i = 0; i < clipWorks.Length; i++)
			{
				if (clipWorks[i] != null)
				{
					clipWorks[i].Destroy();
					clipWorks[i] = null;
				}
			}
			Stop();
		}
	}

}

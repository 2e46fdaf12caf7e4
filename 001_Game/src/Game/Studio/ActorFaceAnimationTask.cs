/*
 * Plays face animations by moving the renderer's materials onto cells of the face sheet. The
 * constructor indexes each timeline by name, works out each one's length, and copies the
 * renderer's materials along with their original UV offset and scale. Play picks a timeline and a
 * start point, Apply evaluates it and writes the UV offsets, and Execute runs each frame as a task
 * to advance the clock, apply again and wrap looping timelines. Default drops the current timeline
 * and restores the saved UVs.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;

namespace Game.Studio
{
	public class ActorFaceAnimationTask : ITask
	{
		private ActorFaceAnimationDescription _desc;
		private Renderer _renderer;
		private Dictionary<string, ActorFaceAnimationDescription.Timeline> _dict;
		private Dictionary<string, float> _time;

		public Dictionary<string, ActorFaceAnimationDescription.Timeline> dict
		{
			get { return _dict; }
		}

		public Dictionary<string, float> totalTime
		{
			get { return _time; }
		}

		private float _currentTime;
		private float _currentTotalTime;
		private ActorFaceAnimationDescription.Timeline _currentTimeline;
		private float _speed = 1;
		private List<Material> _mat;
		private Texture _tex;
		private Texture _blankTex;
		private List<Rect> _defaultUV;

		public ActorFaceAnimationTask(ActorFaceAnimationDescription _desc, Renderer _renderer)
		{
			// A missing description is replaced with an empty one, which leaves the dictionaries
			// empty, so every Play returns early.
			if (null == _desc)
			{
				_desc = ScriptableObject.CreateInstance<ActorFaceAnimationDescription>();
				_desc.Init();
			}
			this._desc = _desc;
			this._renderer = _renderer;
			_dict = new Dictionary<string, ActorFaceAnimationDescription.Timeline>();
			_time = new Dictionary<string, float>();
			foreach (var item in _desc.animation)
			{
				// Dictionary.Add throws on a second timeline with the same name.
				_dict.Add(item.name, item);
				// A timeline with any empty track gets length 0. Otherwise its length is the
				// latest final key time across the four tracks: face 2.0, eye 1.5, mouse 3.0 and
				// blow 0.5 give 3.0.
				if (item.face.Count <= 0 ||
					item.mouse.Count <= 0 ||
					item.eye.Count <= 0 ||
					item.blow.Count <= 0) {
					_time.Add(item.name, 0);
					continue;
				}
				float current = item.face[item.face.Count - 1].time;
				current = Mathf.Max(current, item.blow[item.blow.Count - 1].time);
				current = Mathf.Max(current, item.mouse[item.mouse.Count - 1].time);
				current = Mathf.Max(current, item.eye[item.eye.Count - 1].time);
				_time.Add(item.name, current);
			}

			_mat = new List<Material>();
			for (int i = 0; i < _renderer.materials.Length; i++)
			{
				_mat.Add(_renderer.materials[i]);
			}

			_defaultUV = new List<Rect>();
			for (int i = 0; i < _mat.Count; i++)
			{
				// The rectangle's position holds the offset and its size holds the scale; Default
				// writes both back.
				_defaultUV.Add(new Rect(_mat[i].GetTextureOffset("_MainTex"), _mat[i].GetTextureScale("_MainTex")));
			}

			_tex = _mat[0].mainTexture;
			// Shown on a material whose part has no mapping at the current time; Apply puts _tex
			// back once a mapping appears again.
			_blankTex = Resources.Load<Texture>("Character/transparent");
		}

		public void Default()
		{
			if (null == _renderer)
			{
				return;
			}

			_currentTimeline = null;
			for (int i = 0; i < _mat.Count; i++)
			{
				_mat[i].SetTextureOffset("_MainTex", _defaultUV[i].position);
				_mat[i].SetTextureScale("_MainTex", _defaultUV[i].size);
			}
		}

		/// <summary>
		/// 再生
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="normalized_time">開始時間(正規化時間)</param>
		/// <param name="duration">演出時間</param>
		public void Play(string key, float normalized_time, float duration)
		{
			if (null == _renderer)
			{
				return;
			}

			if (!_dict.ContainsKey(key))
			{
				return;
			}

			if (duration < 0)
			{
				return;
			}

			_currentTimeline = _dict[key];
			_currentTotalTime = _time[key];
			// A normalized_time of 0.5 on a 3-second timeline starts at 1.5. Speed is set so the
			// whole length plays in duration seconds: length 3 and duration 1.5 give speed 2. A
			// duration of 0 keeps the previous speed, which starts at 1.
			_currentTime = normalized_time * _time[key];
			if (0 < duration)
			{
				_speed = _time[key] / duration;
			}

			Apply();
		}

		private void Apply()
		{
			if (_currentTimeline == null)
			{
				return;
			}
			var timeline = _desc.Evaluate(_currentTimeline.name, _currentTime);
			List<KeyValuePair<Material, ActorFaceAnimationDescription.Mapping>> mat = new List<KeyValuePair<Material, ActorFaceAnimationDescription.Mapping>>();
			mat.Add(new KeyValuePair<Material, ActorFaceAnimationDescription.Mapping>(_mat[0], timeline.face));
			// Per-part materials (eye, mouth, brow at indices 1 to 3) are used only when all four
			// materials exist.
			if (3 < _mat.Count)
			{
				mat.Add(new KeyValuePair<Material, ActorFaceAnimationDescription.Mapping>(_mat[1], timeline.eye));
				mat.Add(new KeyValuePair<Material, ActorFaceAnimationDescription.Mapping>(_mat[2], timeline.mouse));
				mat.Add(new KeyValuePair<Material, ActorFaceAnimationDescription.Mapping>(_mat[3], timeline.blow));
			}

			foreach (var item in mat)
			{
				if (item.Value == null)
				{
					item.Key.mainTexture = _blankTex;
					continue;
				}
				else
				{
					if (_blankTex == item.Key.mainTexture)
					{
						item.Key.mainTexture = _tex;
					}
					// The offset is the cell's corner moved one cell to the right: with 8 columns
					// and rows, cell (2, 3) gives x = 0.25 + 0.125 = 0.375 and y = 1 − 4/8 = 0.5.
					// The scale is reset to one.
					var uv = _desc.TexCoord(item.Value.x, item.Value.y);
					item.Key.mainTextureScale = Vector2.one;
					uv.x = uv.x + 1f / _desc.xDiv;
					item.Key.mainTextureOffset = uv.position;
				}
			}
		}

		public int priority { get; set; }

		public TaskStatus status
		{
			get
			{
				return TaskStatus.Execute;
			}
		}

		public void Execute()
		{
			if (_currentTimeline == null)
			{
				return;
			}
			// Apply runs before the wrap, so a frame that crosses the end still shows the final
			// keys, and the next frame uses the wrapped time.
			_currentTime += Time.deltaTime * _speed;
			Apply();
			while (_currentTimeline.loop)
			{
				// Subtracts the length until the time falls within it: length 3 and time 7.2 give
				// 4.2 and then 1.2. A length of 0 skips wrapping, which keeps this loop from
				// spinning forever. Timelines that do not loop keep counting and hold their last
				// keys.
				if (0 < _currentTotalTime && _currentTotalTime < _currentTime)
				{
					_currentTime -= _currentTotalTime;
					continue;
				}
				break;
			}
		}
	}
}

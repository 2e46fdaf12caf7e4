/*
 * Wraps a scene object whose shaders take an _Intensity colour. The constructor collects each
 * distinct material under the object, inactive children included, and SetColor writes to all of
 * them at once or through a tween. Motion plays a named animator state on a named child, with its
 * speed scaled so the clip lasts the requested duration.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace Game.Studio
{
	/// <summary>
	/// object
	/// </summary>
	public class Prop : CommonEntity
	{
		private int _intensityPropertyId;
		private List<Material> _materials = new List<Material>();

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="_go"></param>
		public Prop(GameObject _go)
				: base(_go)
		{
			_intensityPropertyId = Shader.PropertyToID("_Intensity");

			var renderers = _go.GetComponentsInChildren<Renderer>(true);
			foreach (var renderer in renderers)
			{
				// sharedMaterials are the material assets themselves, so a colour set here also
				// reaches other renderers that use them. Empty slots and repeats are skipped.
				var mats = renderer.sharedMaterials;
				foreach (var mat in mats)
				{
					if (null == mat)
						continue;

					if (_materials.Contains(mat))
						continue;

					_materials.Add(mat);
				}
			}
			SetColor(Color.white);
		}

		/// <summary>
		/// モーション
		/// </summary>
		/// <param name="gameobject_name"></param>
		/// <param name="state_name"></param>
		/// <param name="normalized_time"></param>
		/// <param name="duration"></param>
		/// <param name="apply_root_motion"></param>
		public void Motion(string gameobject_name, string state_name, float normalized_time = 0.0f, float duration = 0.0f, bool apply_root_motion = true)
		{
			if (false == animDictList.ContainsKey(gameobject_name))
			{
				Debug.LogError("Props : Motion : " + _go.name + "." + gameobject_name + " has no anim clip " + state_name);
				return;
			}
			var clip = animDictList[gameobject_name].Find((obj) => obj.name == state_name);
			if (null == clip)
			{
				Debug.LogError("Props : Motion : " + _go.name + "." + gameobject_name + " has no anim clip " + state_name);
				// message
				var msg = _go.name + " has \n";
				foreach (var item in animDictList[gameobject_name])
				{
					msg += "  " + item.name + "\n";
				}
				Debug.LogError(msg);
				return;
			}
			_animTaskDict[gameobject_name].animator.applyRootMotion = apply_root_motion;

			if (0.0f >= duration)
			{
				duration = clip.length;
			}
			// Speed is the clip length divided by the duration, so a 2 s clip with duration 4
			// plays at 0.5. A duration of 0 or less keeps the clip's own length, which gives speed
			// 1.
			_animTaskDict[gameobject_name].speed = clip.length / duration;
			_animTaskDict[gameobject_name].Play(state_name, normalized_time);
		}

		public override void SetColor(UnityEngine.Color color, float duration = 0)
		{
			if (0 >= duration)
			{
				_color = color;
				foreach (var mat in _materials)
				{
					mat.SetColor(_intensityPropertyId, color);
				}
			}
			else
			{
				AddTween(DOTween.To(pNewValue =>
				{
					// Each step lerps from the already-updated _color rather than a fixed start,
					// so the colour's path is not linear in the tween factor. OnComplete sets
					// _color exactly to the target.
					var col = Color.Lerp(_color, color, pNewValue);
					_color = col;

					foreach (var mat in _materials)
						mat.SetColor(_intensityPropertyId, col);
				}, 0.0f, 1.0f, duration).OnComplete(() => _color = color));
			}
		}
	}
}

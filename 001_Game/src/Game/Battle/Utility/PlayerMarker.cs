// Marker under the acting battler: follows it, turns with it and fades in along its curve.
using System.Collections;
using UnityEngine;

namespace Game.Battle.Utility
{
	public class PlayerMarker
	{
		private GameObject _marker;
		private AnimationCurve _curve;
		private Vector3 _scale = Vector3.one;

		public PlayerMarker(GameObject prefab, AnimationCurve curve)
		{
			_curve = curve;
			if (prefab != null)
			{
				_marker = Object.Instantiate(prefab);
				_scale = _marker.transform.localScale;
				_marker.SetActive(false);
			}
		}

		public bool isVisible { get { return _marker != null && _marker.activeSelf; } }

		public void SetVisible(bool visible)
		{
			if (_marker != null)
				_marker.SetActive(visible);
		}

		/// <summary>
		/// The curve scales the marker over the duration, from its value at 0 to its value at 1.
		/// </summary>
		public IEnumerator StartFadeIn(float duration)
		{
			SetVisible(true);
			for (float t = 0f; t < duration && _marker != null; t += Time.deltaTime)
			{
				_marker.transform.localScale = _scale * (_curve != null ? _curve.Evaluate(t / duration) : 1f);
				yield return null;
			}
			if (_marker != null)
				_marker.transform.localScale = _scale * (_curve != null ? _curve.Evaluate(1f) : 1f);
		}

		public void Update(Vector3 pos, float angle)
		{
			if (_marker == null)
				return;
			_marker.transform.position = pos;
			_marker.transform.rotation = Quaternion.Euler(0f, angle, 0f);
		}

		public void Destroy()
		{
			if (_marker != null)
				Object.Destroy(_marker);
			_marker = null;
		}
	}
}

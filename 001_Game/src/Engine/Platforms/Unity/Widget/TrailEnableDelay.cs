/*
 * Keeps a TrailRenderer off and cleared for _delayTime seconds (0.1 by default) after Awake, then
 * enables it with its points cleared, so the trail starts from where the object is at that moment.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.Widget{
	public class TrailEnableDelay : MonoBehaviour {
		TrailRenderer _trail;
		float _time = 0;
		[SerializeField]
		float _delayTime = 0.1f;
		void Awake () {
			_trail = this.gameObject.GetComponent<TrailRenderer> ();
			_trail.enabled = false; 
			_trail.Clear ();
		}
		
		void Update () {
			if (!_trail.enabled) {
				_time += Time.deltaTime;
				if (_delayTime <= _time) {
					_trail.enabled = true;
					_trail.Clear ();
				}
			}
		}
	}
}

/*
 * A test player that moves its transform over the X/Z plane with DOTween, ticking the tweens
 * through its own TaskExecutor each frame. MovePlayerTask starts a Move toward the target, sleeps
 * for the tween's duration, then snaps both the stored pos and the local position onto the target.
 */
using System.Collections;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using DG.Tweening;

namespace Test.Scene
{
	public class TestPlayer : MonoBehaviour
	{
		public Vector3 speed;
		public Vector3 pos;

		public float angle;

		TaskExecutor _te = new TaskExecutor();


		void Start()
		{
			Debug.Log("Test Player");
		}

		void Update()
		{
			if (_te != null)
				_te.Execute();
		}

		public IEnumerator MovePlayerTask(Vector3 to, float duration)
		{
			Vector3 p = pos;

			Vector3 diff = to - p;
			// Moves shorter than 0.1 units (squared length 0.01) are skipped, and pos then stays
			// unchanged.
			if (diff.sqrMagnitude > 0.01f)
			{

				Move(diff.x, diff.z, duration);
				yield return new SleepCoroutine(duration);

				pos = to;
				transform.localPosition = pos;
			}
		}

		public void Move(float x, float y, float duration)
		{
			Vector3 from_pos = transform.localPosition;
			Vector3 to_pos = from_pos + Vector3.right * x + Vector3.forward * y;

			// Clamps the target to half the screen size in each direction; on a 1920x1080 screen,
			// x stays within ±960 and z within ±540.
			to_pos = new Vector3(Mathf.Clamp(to_pos.x, -Screen.width / 2f, Screen.width / 2f), to_pos.y, Mathf.Clamp(to_pos.z, -Screen.height / 2f, Screen.height / 2f));

			var tween = DOTween.To(pNewValue => { transform.localPosition = Vector3.Lerp(from_pos, to_pos, pNewValue); }, 0, 1f, duration).SetEase(Ease.Linear);

			_te.AddTask(new TweenTask(tween));
		}
	}
}

/*
 * Plays a press sound when pressed and, on release, a tap sound only if under _threshold seconds
 * passed, e.g. a release after 0.2 s plays it and one after 0.5 s does not.
 */
using UnityEngine;
using Engine.Common;

namespace Engine.Sound
{
	[RequireComponent(typeof(UIWidget))]
	public class SoundInteraction : MonoBehaviour
	{
		const float _threshold = 0.33333334f;

		float _tapTime;

		[SerializeField]
		SoundPlayer.SeType _pressSound = SoundPlayer.SeType.se_touch;

		[SerializeField]
		SoundPlayer.SeType _tapSound = SoundPlayer.SeType.se_ok_s;

		void OnPress(bool press)
		{
			if (press)
			{
				Singleton<SoundPlayer>.instance.PlaySe(_pressSound);
				// Real time, so the check ignores Time.timeScale.
				_tapTime = Time.realtimeSinceStartup;
			}
			else
			{
				// タップアニメーション時間より押されたボタンをはなす時間少なかったらタップの音をならす。
				// threshold秒はシェイクアニメーションの時間である。
				if (Time.realtimeSinceStartup - _tapTime < _threshold)
				{
					Singleton<SoundPlayer>.instance.PlaySe(_tapSound);
				}
			}
		}
	}
}

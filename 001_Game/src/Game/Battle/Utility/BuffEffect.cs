/*
 * Spawns an effect at the caster and moves it each tween step along an arc to the target, reading
 * both battlers' current positions so it follows them. When the tween ends it removes the glow,
 * destroys the object and reports itself to the optional callback.
 */
using UnityEngine;
using DG.Tweening;

using Game.Studio;
using Game.Battle.Battler;

namespace Game.Battle.Utility
{
	public class BuffEffect
	{
		private static Vector3 position = Vector3.up * 1.2f;
		private GameObject _instance;

		private IBattler _caster;
		private IBattler _target;
		private Tweener _tweener;
		private Vector3 _curveOffset;

		public BuffEffect(GameObject resource, IBattler caster, IBattler target, Vector3 curveOffset, bool glow, float duration, System.Action<BuffEffect> onComplete)
		{
			_instance = Object.Instantiate(resource, caster.controller.pos + position, Quaternion.identity);
			_caster = caster;
			_target = target;
			_curveOffset = curveOffset;
			if (glow)
				ImageEffectGlow.instance.AddGlowObj(_instance);
			// The tween runs from 0 to 2.5 over duration * 2 and t is clamped at 1, so the effect
			// reaches the target after 40% of the time, at 0.8 * duration, and stays there. The
			// sine term adds curveOffset fully at t = 0.5.
			_tweener = DOTween.To(
				delegate(float val) {
					float t = (val >= 1.0f) ? 1.0f : val;			
					_instance.transform.position = 
						(_target.controller.pos - _caster.controller.pos) * t + _caster.controller.pos + 
						(_curveOffset * Mathf.Sin(Mathf.PI * t)) + position;
				},
				0.0f, 2.5f, duration * 2
			).SetEase(Ease.Linear).OnComplete(
				delegate() {
					ImageEffectGlow.instance.RemoveGlowObj(_instance);
					Object.Destroy(_instance);
					if (onComplete != null)
						onComplete(this);
				}
			);
		}

		/// <summary>
		/// Jumps the tween straight to its end.
		/// </summary>
		public void Destroy()
		{
			_tweener.Complete();
		}
	}
}

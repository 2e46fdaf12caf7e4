/*
 * Registers its GameObject with the ImageEffectGlow singleton in Awake and removes it in
 * OnDestroy, which ties the glow to the object's lifetime.
 */
using UnityEngine;
using Engine.Common;

namespace Game.Studio.Effect
{
	/// <summary>
	/// Glowを掛けたいゲームオブジェクトにアタッチする
	/// </summary>
	public class GlowedGameObject : MonoBehaviour
	{
		private void Awake()
		{
			Engine.Common.Singleton<ImageEffectGlow>.instance.AddGlowObj(this.gameObject);
		}

		private void OnDestroy()
		{
			Engine.Common.Singleton<ImageEffectGlow>.instance.RemoveGlowObj(this.gameObject);
		}
	}
}

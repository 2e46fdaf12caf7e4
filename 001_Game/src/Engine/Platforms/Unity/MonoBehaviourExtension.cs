/*
 * Adds a SetActive to any MonoBehaviour that toggles its GameObject, ignoring null behaviours.
 */
using UnityEngine;

namespace Engine.Platforms.Unity
{
	/// <summary>
	/// コンポーネントに対する拡張メソッド
	/// </summary>
	public static class MonoBehaviourExtension
	{
		public static void SetActive(this MonoBehaviour behaviour, bool active)
		{
			if (behaviour != null)
				behaviour.gameObject.SetActive(active);
		}
	}
}

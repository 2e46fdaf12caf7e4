/*
 * Scrolls the renderer's main texture offset over time, with separate horizontal and vertical
 * speeds, in the editor as well.
 */
using UnityEngine;

namespace Game.Cinema.TheaterAnimation
{
	[ExecuteInEditMode]
	public class UVScroll : MonoBehaviour
	{
		/// <summary>
		/// 横のスピード
		/// </summary>
		public float speed;
		
		/// <summary>
		/// 縦のスピード
		/// </summary>
		public float speedY;

		/// <summary>
		/// 画像
		/// </summary>
		private Renderer _ren;

		void Awake()
		{
			_ren = GetComponent<Renderer>();
		}
		
		void Update ()
		{
			// Mathf.Repeatは0～lengthの間をぐるぐる回り続けます。
			// UVのオフセットは0～1なので1で止めます。
			float offset = Mathf.Repeat(Time.time * speed, 1.0f);
			// Offsets are computed from total elapsed time rather than summed deltas. For example,
			// a speed of 0.25 at 6 s gives Repeat(1.5, 1) = 0.5.
			float offsetY = Mathf.Repeat(Time.time * speedY, 1.0f);

			// Vector2はUVを0～1で表した値です。
	        Vector2 v = new Vector2(offset , offsetY);

			// オフセットを変更します。
			_ren.material.SetTextureOffset("_MainTex", v);
		}
	}
}

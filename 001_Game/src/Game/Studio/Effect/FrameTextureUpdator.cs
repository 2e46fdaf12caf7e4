/*
 * Once it exists, replaces the main texture of the first renderer in this object or its children
 * after each default post-render. The texture is the holder's prev or screen1_2, with offset and
 * scale set from the screen aspect ratio. The subscription is made in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using Engine.Common;

namespace Game.Studio.Effect
{
	public class FrameTextureUpdator : MonoBehaviour
	{
		[SerializeField]
		private bool prevTex = false;
		private Renderer _renderer;

		private void Awake()
		{
			_renderer = gameObject.GetComponentInChildren<Renderer>();
			Engine.Common.Singleton<OffScreenHolder>.instance.OnPostRenderDefault += OnFlipFrameBuffer;
		}

		private void OnDestroy()
		{
			Engine.Common.Singleton<OffScreenHolder>.instance.OnPostRenderDefault -= OnFlipFrameBuffer;
		}

		private void OnFlipFrameBuffer(Camera cam)
		{
			if (_renderer != null && _renderer.material != null)
			{
				// Reading Renderer.material gives this renderer its own material instance.
				_renderer.material.mainTexture = prevTex ? Engine.Common.Singleton<OffScreenHolder>.instance.prev : Engine.Common.Singleton<OffScreenHolder>.instance.screen1_2;
				
				// At 1920×1080, s ≈ 1.778, offset ≈ -0.389 and scale 1.778, so u runs from about
				// -0.389 to 1.389, centred on 0.5.
				float s = ((float)Screen.width) / ((float)Screen.height);
				_renderer.material.mainTextureOffset = new Vector2((1f-s)*0.5f, 0f);
				_renderer.material.mainTextureScale = new Vector2(s, 1f);
			}
		}
	}
}

/*
 * Holds a model under a root with its own camera and returns the rendered image as a
 * RenderTexture.
 */
using UnityEngine;


namespace Game.Scene.UI
{
	public interface IUIModelResource
	{
		GameObject root { get; }
		Camera camera { get; }

		void SetModel( GameObject go );
		void ReleaseModel();
		RenderTexture GetRenderedImage();

		void Destroy();
	}
}

/*
 * Test behaviour for screen effects: it places the main camera, shows the previous off-screen
 * frame on a renderer, and applies the inspector depth-of-field settings each frame. Pressing B
 * starts a cross-fade animation, and pressing A starts a rotating blur that reuses the previous
 * screen. The camera resource is deleted when the application quits.
 */
using Engine.Common;
using Game.Studio;
using UnityEngine;
using Game;
using Engine;




namespace Test
{
	public class OffScreenTest : MonoBehaviour
	{
		[SerializeField]
		private Renderer renderer;

		[SerializeField]
		private bool enableDoF;
		[SerializeField]
		private float focalDistance;
		[SerializeField]
		private float focusSize;

		[SerializeField]
		private bool enableCrossFade;

		private ICameraResource _camera;

		void Start()
		{
			_camera = Singleton<CameraResourceFactory>.instance.Get(CameraName.Main);

			_camera.root.transform.position = new Vector3(0, 1, -2);
			// The camera sits two units back and one up, pitched 30 degrees downward.
			_camera.root.transform.rotation = Quaternion.Euler(30, 0, 0);
		}

		void Update()
		{
			renderer.sharedMaterial.mainTexture = Singleton<OffScreenHolder>.instance.prev;

			Singleton<ImageEffectDoF>.instance.enable = enableDoF; 
			Singleton<ImageEffectDoF>.instance.SetFocalDistance(_camera.camera, focalDistance);
			Singleton<ImageEffectDoF>.instance.SetFocusSize(_camera.camera, focusSize);
			Singleton<ImageEffectDoF>.instance.blurSize = 3.0f;

			if (Input.GetKeyDown(KeyCode.B))
			{
				Debug.Log("fade on");
				Singleton<ImageEffectCrossFade>.instance.enable = true;
				Singleton<ImageEffectCrossFade>.instance.additive = false;
				Singleton<ImageEffectCrossFade>.instance.isCrossFade = true;
				Singleton<ImageEffectCrossFade>.instance.StartAnimation(1);
			}

			if (Input.GetKeyDown(KeyCode.A))
			{
				Debug.Log("blur on");
				Singleton<ImageEffectBlur>.instance.enable = true;
				Singleton<ImageEffectBlur>.instance.usePrevScreen = true;
				
				var rot = Quaternion.Euler(0,0,5);
				// Shifts UVs by -0.5, rotates them 5 degrees about z, then shifts them back, so
				// the rotation pivots on the texture centre: (0.5, 0.5) maps to itself.
				Singleton<ImageEffectBlur>.instance.uvTransform = Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0), rot, Vector3.one * 1f) *
				                                                  Matrix4x4.TRS(new Vector3(-0.5f, -0.5f, 0), Quaternion.identity,
					                                                  Vector3.one);

				Singleton<ImageEffectBlur>.instance.StartAnimation(3);
			}
		}

		void OnGUI()
		{
			
		}

		void OnApplicationQuit()
		{
			// Releases the camera resource fetched in Start.
			Singleton<CameraResourceFactory>.instance.Delete(CameraName.Main);
		}
	}
}

/*
 * Requests the main camera resource on load. OnGUI buttons then walk the CameraName enum by index.
 * Create requests the resource for the next value. Delete removes the current one and steps back.
 * The third button flips the current resource's enable flag.
 */
using System.Collections;
using UnityEngine;

using Game.Studio;
using Engine.Common;

namespace Test
{
	/// <summary>
	/// Camera test.
	/// </summary>
	public class CameraTest : SceneTree.SceneObject
	{
		/// <summary>
		/// Index into Enum.GetValues(typeof(CameraName)). 0 is the first declared value, which the
		/// Delete button never removes because it requires an index above 0.
		/// </summary>
		private int _cameraChanel = 0;

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{

			ICameraResource cameraResource = Singleton<CameraResourceFactory>.instance.Get(CameraName.Main, this.gameObject);

			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(System.Exception e)
		{
			return base.OnAbort(e);
		}

		private void Update()
		{
		}

		private void OnGUI()
		{
			if (GUI.Button(new Rect(10, 10, 200, 50), "Create Camera"))
			{
				// Stops at the last value. For example, with three enum values only indices 1 and
				// 2 can be created.
				if (_cameraChanel < System.Enum.GetValues(typeof(CameraName)).Length - 1)
				{
					_cameraChanel++;
					CameraName c = (CameraName)System.Enum.GetValues(typeof(CameraName)).GetValue(_cameraChanel);
					var camera = Singleton<CameraResourceFactory>.instance.Get(c, this.gameObject);
				}
			}

			if (GUI.Button(new Rect(10, 60, 200, 50), "Delete Camera"))
			{
				if (_cameraChanel > 0)
				{
					CameraName c = (CameraName)System.Enum.GetValues(typeof(CameraName)).GetValue(_cameraChanel);
					Singleton<CameraResourceFactory>.instance.Delete(c);
					_cameraChanel--;
				}

			}

			if (GUI.Button(new Rect(10, 110, 200, 50), "Enable current Camera"))
			{
				CameraName c = (CameraName)System.Enum.GetValues(typeof(CameraName)).GetValue(_cameraChanel);
				// Looks up the resource for the current index with a null second argument and
				// flips its enable flag.
				var camera = Singleton<CameraResourceFactory>.instance.Get(c, null);
				camera.enable = !camera.enable;
			}
		}
	}
}

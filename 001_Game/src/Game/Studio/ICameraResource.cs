/*
 * A camera rig made of a root object and a camera, each with world and local position and
 * rotation. It also has a projection matrix that can be set or reset, an enable flag, a CameraName
 * slot and a floor separation switch.
 */
using UnityEngine;

namespace Game.Studio
{
	public interface ICameraResource
	{
		GameObject root { get; }
		Camera camera{ get; }

		Vector3 rootPosition { get; }
		Vector3 rootLocalPosition { get; }

		Vector3 cameraPosition { get; }
		Vector3 cameraLocalPosition { get; }

		Quaternion rootRotation { get; }
		Quaternion rootLocalRotition { get; }

		Quaternion cameraRotation { get; }
		Quaternion cameraLocalRotation { get; }

		void SetProjectionMatrix( Matrix4x4 matrix );
		void ResetProjectionMatrix();

		CameraName name { get; }

		bool enable { get;set; }

		void OnFlipOffScreen();

		void SetFloorDrawSeparated( bool separate );
	}
}

using UnityEngine;

namespace Game.Studio
{
	/// <summary>
	/// Camera extension methods.
	/// </summary>
	public static class CameraExtension
	{
		/// <summary>
		/// Converts a world position to a UI position.
		/// </summary>
		/// <returns>The UI position.</returns>
		/// <param name="camera">Camera.</param>
		/// <param name="root">Root.</param>
		/// <param name="worldpos">World position.</param>
        public static Vector3 WorldToUIPosition( this Camera camera, UIRoot root, Vector3 worldpos )
		{
			// ゲームの仮想画面→実画面の拡大比
			float screenWidth = Screen.width;
			float screenHeight = Screen.height;
			// Ratio of the real aspect to the design aspect; it is 1 when the screen matches
			// Constants.screenAspect.
			float enlarged_ratio = screenWidth / screenHeight / Constants.screenAspect;

			// Shifts the viewport point so that the screen centre is 0, with values from -0.5 to
			// 0.5 on screen.
			Vector3 normalized_world_point = camera.WorldToViewportPoint( worldpos ) - Vector3.one * 0.5f;
			float corrected_width = root.activeHeight * Constants.screenAspect * enlarged_ratio;
			float corrected_height = (float)root.activeHeight;
			// Z is scaled by 0, so depth is dropped from the result.
			return Vector3.Scale( normalized_world_point, new Vector3(corrected_width, corrected_height, 0) );
        }

		/// <summary>
		/// Set16v9s the horizontal fov.
		/// </summary>
		/// <param name="camera">Camera.</param>
		/// <param name="vertical_fov">Vertical_fov.</param>
		public static void Set16v9HorizontalFoV(this Camera camera, float vertical_fov)
		{
			// Wider than portrait 9:16: the vertical FoV is used as given. Narrower screens keep
			// the horizontal FoV a 9:16 screen would have and widen the vertical angle.
			if (9f/16f < camera.aspect)
			{
				camera.fieldOfView = vertical_fov;
				return;
			}
			// Example: vertical 60 gives tan(30°) × 0.5625, about 0.325, so the horizontal angle
			// is about 36°.
			var horizontal_fov_in_16v9 = Mathf.Atan( Mathf.Tan(vertical_fov * Mathf.Deg2Rad / 2f) * 9f/16f ) * Mathf.Rad2Deg * 2f;
			camera.fieldOfView = Mathf.Atan(Mathf.Tan(horizontal_fov_in_16v9 / Mathf.Rad2Deg / 2f) / camera.aspect) / Mathf.Deg2Rad * 2f;
		}

		/// <summary>
		/// Get16v9s the vertical fov.
		/// </summary>
		/// <returns>The vertical fov.</returns>
		/// <param name="camera">Camera.</param>
		public static float Get16v9VerticalFoV(this Camera camera)
		{
			if (9f/16f < camera.aspect)
			{
				return camera.fieldOfView;
			}
			// The reverse of Set16v9HorizontalFoV for narrow screens; on wider screens the stored
			// FoV is returned unchanged.
			return Mathf.Atan(Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f) * camera.aspect / (9f / 16f)) / Mathf.Deg2Rad * 2f;
		}
	}
}

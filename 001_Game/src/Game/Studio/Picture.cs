/*
 * Wraps a mesh-rendered image, changing its renderer's material colour at once or by a linear
 * tween; Snap places it in front of the active camera.
 */
using UnityEngine;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity.Asset;

namespace Game.Studio
{
	/// <summary>
	/// 画像
	/// </summary>
	public class Picture : CommonEntity
	{
		private Material _mat;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="_go"></param>
		public Picture(GameObject _go)
				: base(_go)
		{
			var mr = _go.GetComponent<MeshRenderer>();
			_mat = mr.material;
		}


		public override void SetColor(UnityEngine.Color color, float duration = 0)
		{
			if (0 >= duration)
			{
				_mat.color = color;
				_color = color;
			}
			else
			{
				var bef = _mat.color;
				// The tween drives a factor from 0 to 1, so at 0.5 the colour is halfway between
				// the starting colour and the target.
				AddTween(DOTween.To(pNewValue =>
				{
					var col = Color.Lerp(bef, color, pNewValue);

					_mat.color = col;
					_color = color;
					return;
				}, 0.0f, 1.0f, duration).SetEase(Ease.Linear));
			}
		}

		public void Snap(float offset)
		{
			var pos = new Vector3(0f, 0f, 10f + offset);
			var rot = Quaternion.identity;

			var cam = Singleton<CameraResourceFactory>.instance.FetchActiveCamera();
			if (null != cam)
			{
				// The local offset (0, 0, 10 + offset) is rotated into camera space, so the
				// picture sits that far along the camera's view direction.
				pos = cam.cameraPosition + cam.cameraRotation * pos;
				rot = cam.cameraRotation;
			}
			Position(pos.x, pos.y, pos.z, 0.0f, false, Ease.Linear);
			Rotate(rot, 0.0f, false, Ease.Linear);
		}
	}
}

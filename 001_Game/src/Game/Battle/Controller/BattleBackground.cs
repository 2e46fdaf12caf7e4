// The battle's view of the stage background that the stage loaded, plus the ground collider that taps are cast onto.
using System.Collections;
using Game.Studio;
using UnityEngine;

namespace Game.Battle.Controller
{
	public class BattleBackground
	{
		private BattleCamera _camera;
		private Background _bg;
		private GameObject _ground;
		private float _offsetY;

		public BattleBackground(BattleCamera camera)
		{
			_camera = camera;
		}

		public Collider collider { get; private set; }

		public Color color { get { return _bg != null ? _bg.color : Color.white; } }

		/// <summary>
		/// The stage loads the background before the battle starts; a wide flat box stands for the ground.
		/// </summary>
		public IEnumerator LoadBackground()
		{
			_bg = Background.Fetch();
			_ground = new GameObject("BattleGround");
			var box = _ground.AddComponent<BoxCollider>();
			box.size = new Vector3(1000f, 0.01f, 1000f);
			collider = box;
			yield break;
		}

		/// <summary>
		/// Offsets are absolute: the background moves by the difference from the last one.
		/// </summary>
		public void OffsetY(float offsetY)
		{
			if (_bg != null && _camera != null && _camera.cameraResource != null)
				_bg.OffsetYFromView(_camera.cameraResource, offsetY - _offsetY, 0f);
			_offsetY = offsetY;
		}

		public void Show() { if (_bg != null) _bg.Show(); }
		public void Hide() { if (_bg != null) _bg.Hide(); }
		public void SetActive(bool active) { if (_bg != null) _bg.SetActive(active); }
		public void ShowExtra() { if (_bg != null) _bg.SetActiveExtra(true); }
		public void HideExtra() { if (_bg != null) _bg.SetActiveExtra(false); }
		public void SetExtraMapPosition(Vector3 pos) { if (_bg != null) _bg.SetExtraPosition(pos); }
		public void SetColor(Color color, float duration) { if (_bg != null) _bg.SetColor(color, duration); }
		public void PropShow(string propId) { if (_bg != null) _bg.ShowProp(propId, true); }
		public void PropHide(string propId) { if (_bg != null) _bg.ShowProp(propId, false); }

		public void Destroy()
		{
			if (_ground != null)
				Object.Destroy(_ground);
			_ground = null;
			collider = null;
		}
	}
}

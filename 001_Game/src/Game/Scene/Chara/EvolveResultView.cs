/*
 * Full-screen result panel for an evolution. Awake finds the UICamera under the parent UIRoot when
 * none is set. Show turns that camera off while the panel is up, and Hide turns it back on, always
 * passing true to the base Hide.
 */
namespace Game.Scene.Chara
{
	using UnityEngine;
	using Master;
	using Game.Scene.UI;
	using Game.Model.Proxy;
	using Engine.Platforms.Unity;

	public class EvolveResultView : ContentsView
	{
		#region private
		
		[SerializeField]
		private GameObject _normal;
		#endregion
		#region functions
		/// <summary>
		/// Hides the _normal content; Show switches it on again.
		/// </summary>
		public void Init()
		{
			_normal.gameObject.SetActive(false);
		}

		protected override void Awake()
		{
			base.Awake();
			if (null == _camera)
			{
				_camera = GetComponentInParent<UIRoot>().GetComponentInChildren<UICamera>();
			}
		}

		private UICamera _camera;

		public override void Show()
		{
			_normal.gameObject.SetActive(true);
			base.gameObject.SetActive(true);
			_camera.enabled = false;
			base.Show();
		}
		public override void Hide(bool walkthrough = false)
		{
			base.Hide(true);
			_camera.enabled = true;
			base.gameObject.SetActive(false);
		}
		#endregion
	}
}

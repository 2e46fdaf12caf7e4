/*
 * Builds a standalone camera rig for showing one model: a root object with a child camera that
 * renders only layer 2, into which a model is reparented and moved onto that layer until it is
 * released.
 */
using UnityEngine;

using Game.Studio;
using Engine.Common;
using Engine.Platforms.Unity;

namespace Game.Scene.UI
{
    /// <summary>
    /// UIでのみ使用するモデルリソース
    /// 既存のモデルリソースのCamera設定に問題がありそうだったので
    /// UI専用に作成
    /// </summary>
    public class UIModelResource : IUIModelResource
	{
        protected GameObject _root;
        protected Camera _camera;
        private GameObject _model;
        private int _defaultLayer;

        public UIModelResource()
        {
            _root = new GameObject();

            var age = new GameObject();
            // cullingMask 4 equals 1 << 2, so the camera draws only objects on this object's
            // layer.
            age.layer = 2;
            age.transform.parent = _root.gameObject.transform;

            _camera = age.AddComponent<Camera>();
            _camera.cullingMask = 4;
            _camera.clearFlags = CameraClearFlags.SolidColor;
            // Depth 9 orders this camera after cameras with a lower depth.
            _camera.depth = 9f;
        }

		public GameObject root { get { return _root; } }
		public Camera camera { get { return _camera; } }

		public void SetModel( GameObject go )
		{
            go.transform.ResetTo(_root.transform);
            // The original layer is kept so that ReleaseModel can restore it before destroying the
            // model.
            _defaultLayer = go.layer;
            _model = go;
            // The model takes the camera object's layer, which is the layer the camera renders.
            _model.layer = _camera.gameObject.layer;
		}

		public void ReleaseModel()
		{
			if( null != _model )
			{
				_model.layer = _defaultLayer;
				GameObject.DestroyImmediate( _model.gameObject );
			}
		}

        public Camera GetCamera()
        {
            if (null != _camera)
            {
                return _camera;
            }

            return null;
        }

        public RenderTexture GetRenderedImage()
        {
            if (null != OffScreenHolder.instance.savedImage)
            {
                return OffScreenHolder.instance.savedImage;
            }

            return null;
        }

        public void Destroy()
        {
            if (null != _camera)
			{
				// Removes only the camera's object; the root created in the constructor is left in
				// the scene.
				GameObject.DestroyImmediate(_camera.gameObject);
            }
        }
	}
}

/*
 * Singleton that owns at most one UIModelResource at a time; Create destroys the previous one
 * before building a new rig, and the other methods forward to the current resource, doing nothing
 * or returning null when there is none.
 */
using UnityEngine;

using Engine.Common;

namespace Game.Scene.UI
{
    /// <summary>
    /// UIModelResourceを作成管理するクラス
    /// </summary>
    public class UIModelResourceFactory : Singleton<UIModelResourceFactory>
	{
        private IUIModelResource _resource;

        UIModelResourceFactory()
        {
        }

        /// <summary>
        /// UIModelResource作成
        /// </summary>
        public IUIModelResource Create()
        {
            if (_resource != null)
            {
                _resource.Destroy();
            }

            _resource = new UIModelResource();
            return _resource;
        }

		public void SetModel( GameObject go )
		{
			if( null != _resource )
			{
                _resource.SetModel( go );
			}
		}

		public void ReleaseModel()
		{
			if( null != _resource )
			{
				_resource.ReleaseModel();
			}
		}

        public Camera GetCamera()
        {
            if (_resource != null)
            {
                // Reads the camera property directly rather than calling GetCamera.
                return _resource.camera;
            }

            return null;
        }

        public RenderTexture GetRenderedImage()
        {
            if (null != _resource )
            {
                return _resource.GetRenderedImage();
            }

            return null;
        }


        public void Destroy()
        {
            if (_resource != null)
            {
                _resource.Destroy();
                // Clearing the reference keeps the next Create from destroying the same resource a
                // second time.
                _resource = null;
            }
        }
	}
}

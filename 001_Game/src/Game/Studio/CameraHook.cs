/*
 * Relays the attached camera's pre-render and post-render events to optional callbacks. After each
 * render, it also copies the camera's field of view, clip planes and depth to each camera in
 * syncCameras, offsetting the depth by the matching child hook's depthOffset.
 */
using UnityEngine;

namespace Game.Studio{
    [ExecuteInEditMode]
    public class CameraHook : MonoBehaviour{

        private Camera _camera;

        [HideInInspector]
        public Camera[] syncCameras;

		[HideInInspector]
		public CameraHook[] childrenHooks;

		[HideInInspector]
		public System.Action<Camera> onPreRender;

		[HideInInspector]
		public System.Action<Camera> onPostRender;

        [HideInInspector]
        public float depthOffset = 0;

        public void SetEnable(bool enable){
            foreach(var cam in syncCameras){
                cam.gameObject.SetActive(enable);
            }
            this.gameObject.SetActive(enable);
        }

		void Awake(){
			_camera = this.gameObject.GetComponent<Camera>();
		}

		void OnPreRender(){
			if(null != onPreRender){
				onPreRender(_camera);
			}
		}

        void OnPostRender(){
			if(null != onPostRender){
				onPostRender(_camera);
			}
            // 同期
            if(syncCameras != null){
				int counter = 0;
                foreach(var cam in syncCameras){
                    cam.fieldOfView = _camera.fieldOfView;
                    cam.nearClipPlane = _camera.nearClipPlane;
                    cam.farClipPlane = _camera.farClipPlane;
					// childrenHooks is read at the same index as syncCameras, so it needs at least
					// as many entries; for example, depth 1 with an offset of 0.5 gives 1.5.
					cam.depth = _camera.depth + childrenHooks[counter++].depthOffset;
                }
            }
        }
    }
}

/*
 * After each frame's updates, passes the camera's current fieldOfView to Set16v9HorizontalFoV on
 * the Camera found in Awake.
 */
using Game.Studio;
using UnityEngine;

namespace Game.Scene.UI
{
    public class FovModify : MonoBehaviour
    {
        Camera _cam;

        void Awake()
        {
            _cam = GetComponent<Camera>();
        }

        void LateUpdate()
        {
            _cam.Set16v9HorizontalFoV(_cam.fieldOfView);
        }
    }
}

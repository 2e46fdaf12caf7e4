// The game's own camera registry: the scene's cameras by GameObject name.
using System.Collections.Generic;
using UnityEngine;

namespace Engine.Platforms.Unity
{
    public static class CameraSet
    {
        public static List<Camera> List()
        {
            return new List<Camera>(Camera.allCameras);
        }

        /// <summary>
        /// The camera whose GameObject has this name; one is created when the scene has none.
        /// </summary>
        public static Camera Fetch(string name)
        {
            foreach (var camera in Camera.allCameras)
            {
                if (camera.gameObject.name == name)
                {
                    return camera;
                }
            }
            var created = new GameObject(name).AddComponent<Camera>();
            Object.DontDestroyOnLoad(created.gameObject);
            return created;
        }
    }
}

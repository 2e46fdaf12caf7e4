// The game's own scene tree node: a MonoBehaviour per scene path, stepped by SceneProcessor.
using System;
using System.Collections;
using Engine.Platforms.Unity;
using UnityEngine;

namespace SceneTree
{
    public class SceneObject : MonoBehaviour
    {
        private string _scenePath = "/";

        /// <summary>
        /// Absolute path of this scene, always ending in '/'; SceneProcessor sets it on load.
        /// </summary>
        public virtual string scenePath
        {
            get { return _scenePath; }
            set { _scenePath = value; }
        }

        public virtual SceneObject instance
        {
            get { return this; }
        }

        public virtual IEnumerator OnPrepare(SceneRequest scene_request) { yield break; }

        public virtual IEnumerator OnLoad(SceneRequest scene_request) { yield break; }

        public virtual IEnumerator OnArrive(SceneRequest scene_request) { yield break; }

        public virtual IEnumerator OnLeave(SceneRequest scene_request) { yield break; }

        public virtual IEnumerator OnUnload(SceneRequest scene_request) { yield break; }

        public virtual IEnumerator OnAbort(Exception e) { yield break; }

        public virtual IEnumerator ShowTask(bool isFadeIn = true, float duration = 0f) { yield break; }

        /// <summary>
        /// Back key with no dialog open: goes to the parent scene.
        /// </summary>
        public virtual void OnBack()
        {
            SingletonBehaviour<SceneProcessor>.instance.Goto("..");
        }

        public virtual void OnPause(bool pause) { }
    }
}

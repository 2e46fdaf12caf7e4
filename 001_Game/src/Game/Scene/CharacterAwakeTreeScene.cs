/*
 * A scene object whose lifecycle overrides each return the base implementation unchanged and whose
 * Start method does nothing, so it adds no behaviour of its own.
 */
using SceneTree;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Scene
{
    public class CharacterAwakeTreeScene : SceneObject
    {
        /// <summary>
        /// Empty Unity Start callback; no setup happens when the object starts.
        /// </summary>
        void Start()
        {

        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            return base.OnLoad(scene_request);    
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {

            return base.OnArrive(scene_request);
            
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {

            return base.OnLeave(scene_request);
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {

            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }
    }
}

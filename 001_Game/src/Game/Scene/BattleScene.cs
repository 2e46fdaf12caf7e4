/*
 * Scene object for battle whose lifecycle hooks all defer to the base scene. The one exception is
 * arrival, which first asks the SceneProcessor to go to the QuestSelect scene and then returns the
 * base arrival routine. Activate switches the whole object on or off, and OnBack does nothing.
 */
using Engine.Platforms.Unity;
using SceneTree;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Scene
{
    public class BattleScene : SceneObject
    {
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
            SingletonBehaviour<SceneProcessor>.instance.Goto("QuestSelect");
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

        public override void OnBack()
        {
        }

        void Update()
        {

        }

        public void Activate(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}

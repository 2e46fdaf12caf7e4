/*
 * Scene object whose root InteractionView covers the screen and goes to "/Test2" on tap. Update
 * adds up frame time, which the debug "time" label reads through a getter. OnLoad sizes the button
 * and its BoxCollider from the UIRoot's active height and initializes the debug panel. OnArrive
 * makes all child widgets opaque and adds the debug groups. OnLeave makes the widgets transparent
 * and clears the "common" group.
 */
using System;
using System.Collections;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Debugger;
using Engine.Platforms.Unity.NGUI;
using SceneTree;
using UnityEngine;

namespace Test.Scene
{
    /// <summary>
    /// テスト用リーダー/ 作成者の名前を記載する
    /// チケットのIDも記載しておく
    /// </summary>
    public class Test1Scene : SceneObject
    {
        private DebugInstance debug;
        /// <summary>
        /// Seconds added up from Time.deltaTime on each Update, starting from 0.
        /// </summary>
        private float _deltaTime = 0.0f;

        void Start()
        {
        }
        void Update()
        {
            _deltaTime += Time.deltaTime;
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }
        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            var button = GetComponent<InteractionView>();

            button.ClearAction();
            button.tappedAction += (obj) =>
            {
                SingletonBehaviour<SceneProcessor>.instance.Goto("/Test2");
            };

            var root = GetComponentInParent<UIRoot>();
            // Width is height times the aspect, cut down to an int. For example, activeHeight 1000
            // with aspect 0.5625 gives 562.
            button.width = (int)(root.activeHeight * Game.Constants.screenAspect);
            button.height = root.activeHeight;

            var boxCollider = GetComponent<BoxCollider>();
            // The collider is sized to the button, so the whole covered area takes taps; depth is
            // 0.
            boxCollider.size = new Vector3(button.width, button.height, z: 0);

            // debug is assigned here, and OnArrive and OnLeave use it, so OnLoad must run before
            // them.
            debug = SingletonBehaviour<DebugInstance>.instance;
            debug.Initialize();
            return base.OnLoad(scene_request);
        }
        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            foreach (var widget in GetComponentsInChildren<UIWidget>(true))
            {
                widget.alpha = 1f;
            }

            debug.StartGroup("common");
            // The getter lets the label follow _deltaTime as it grows; the second argument is only
            // the value at the time of the call.
            debug.Label("time",_deltaTime, () => _deltaTime , (obj) => { Debug.Log("time:" + _deltaTime); });
            debug.Button("Execute", (btn) => { Debug.Log("tap"); });
            debug.EndGroup();
            debug.StartGroup("battle_node1");
            debug.EndGroup();
            return base.OnArrive(scene_request);
        }
        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            foreach (var widget in GetComponentsInChildren<UIWidget>(true))
            {
                widget.alpha = 0f;
            }

            // Only "common" is cleared here, and "battle_node1" stays as it is.
            debug.Clear("common");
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

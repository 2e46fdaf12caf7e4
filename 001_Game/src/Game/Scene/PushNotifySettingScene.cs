/*
 * Scene whose only job is to show the push notification settings dialog. Loading pushes the
 * dialog; closing it pops it and goes to the parent path "../". If the scene is left another way,
 * OnLeave pops it instead. _dialogPopped ensures that only one of these two paths pops the dialog.
 */
#region

using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Menu;
using SceneTree;
using UnityEngine;
using UnityEngine.Events;

#endregion

namespace Game.Scene
{
    public class PushNotifySettingScene : SceneObject
    {
        /// <summary>
        /// Set by the close callback so OnLeave knows the dialog is already off the stack.
        /// </summary>
        private bool _dialogPopped;

        // Use this for initialization
        private void Start()
        {
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            // Reset on every load so a reused scene object starts with the dialog counted as still
            // on the stack.
            _dialogPopped = false;
            // OnLoad is not an iterator, so the dialog is pushed as soon as OnLoad is called,
            // before base.OnLoad's enumeration runs.
            SingletonBehaviour<DialogStack>.instance.PushInstance(PushNotifySettingDialogView.Create(), result =>
            {
                _dialogPopped = true;
                SingletonBehaviour<DialogStack>.instance.Pop();
                SingletonBehaviour<SceneProcessor>.instance.Goto("../");
            });

            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            return base.OnArrive(scene_request);
        }

        /// <summary>
        /// Pops the dialog when leaving, unless the close callback has already popped it.
        /// </summary>
        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            if (!_dialogPopped)
                SingletonBehaviour<DialogStack>.instance.Pop();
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

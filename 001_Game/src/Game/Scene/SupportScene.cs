/*
 * Hosts only the support menu: loading pushes the menu dialog, and when the dialog reports back it
 * is popped and the scene processor goes to /Title. Unloading wipes the whole dialog stack, so no
 * dialog outlives this scene.
 */
using System.Collections;
using Engine.Platforms.Unity;
using Game.Scene.Support;

namespace Game.Scene {
    public class SupportScene : SceneTree.SceneObject {
        public SupportScene() {

        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request) {
            SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushInstance(SupportMenuDialogView.Create(), (res) => {
                SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop();
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Title");
            });
            yield break;
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request) {
            SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Wipe();
            yield break;
        }
    }
}

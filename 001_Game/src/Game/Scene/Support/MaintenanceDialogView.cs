/*
 * Shows a maintenance notice built from a prefab. Create instantiates it, and Initialize then
 * fills the title and message from a MaintenanceSetting.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.Arena;
using Game.Studio;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Support
{
    public class MaintenanceDialogView : CommonNotifyDialogView
    {
        [SerializeField]
        private SomehowScrollView _scroll = null;

        [SerializeField]
        private UILabel _message = null;

        [SerializeField]
        private UILabel _title = null;

        public static MaintenanceDialogView Create()
        {
            var view = PrefabInstantiate.Create<MaintenanceDialogView>("Scene/UICommon/MaintenanceDialog");
            return view;
        }

        public void Initialize(MaintenanceSetting setting)
        {
            // The scroll view is set up before the title and message text are assigned.
            _scroll.Initialize();

            _title.text = setting.title;
            _message.text = setting.message;
        }
    }
}

/*
 * Notify dialog loaded from its prefab that shows one code string; Initialize sets that string
 * after Create.
 */
namespace Game.Scene.Menu {
    using Engine.Platforms.Unity;
    using Engine.Platforms.Unity.NGUI;
    using Engine.Platforms.Unity.NGUI.Dialog;
    using global::Network.Api;
    using UnityEngine;

    public class DataTranslateAcceptedDialogView : CommonNotifyDialogView {
        [SerializeField] private UILabel _code;

        public static DataTranslateAcceptedDialogView Create() {
            var view = PrefabInstantiate.Create<DataTranslateAcceptedDialogView>("Scene/Menu/DataTranslateAcceptedDialog");

            return view;
        }

        public void Initialize(string code) {
            _code.text = code;
        }
    }
}

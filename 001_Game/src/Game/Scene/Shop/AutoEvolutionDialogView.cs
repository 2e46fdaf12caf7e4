/*
 * Tells the player that a character evolved. Create loads the prefab from Resources, instantiates
 * it and calls Init, which draws character icons for the before and after states and sets a
 * message naming the character. Both the OK button and the back action submit an empty
 * DialogResult.
 */
using System;
using Game.Scene.UI;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Master.Entity;
using UnityEngine;
using Game.Scene.Chara;
using Game.Model.Proxy;
namespace Game.Scene.Shop
{
    public class AutoEvolutionDialogView : DialogView
    {
        [SerializeField]
        private UIWidget _beforeContainer;

        [SerializeField]
        private UIWidget _afterContainer;

        [SerializeField]
        private UILabel _info;

        [SerializeField]
        private InteractionView _okButton;
        
        public static AutoEvolutionDialogView Create(UserCharacterProxy before, UserCharacterProxy after)
        {
            string path = "Scene/Shop/AutoEvolutionDialog";
            AutoEvolutionDialogView res = Resources.Load<AutoEvolutionDialogView>(path);
            AutoEvolutionDialogView ret = UnityEngine.Object.Instantiate<AutoEvolutionDialogView>(res);
            ret.Init(before,after);
            return ret;
        }
        
        public void Init(UserCharacterProxy before, UserCharacterProxy after)
        {
            // The handler is attached ahead of the null check, so the dialog can still be closed
            // when either proxy is missing and no icons are drawn.
            _okButton.tappedAction += OnClose;
            if (before == null || after == null) {
                Debug.LogWarning("正常に進化できませんでした : " + before + " / " + after);
                return;
            }
            // Each serialized widget is optional; a null reference only skips that part.
            if (_info != null) {
                // The message uses the name from the before proxy, not the evolved one.
                _info.text = string.Format("『{0}』が進化しました！",before.name);
            }
            if (_beforeContainer != null) {
                // Both icons use the same character icon type, each built directly under its
                // container.
                var icon = CharacterIconView.Create(_beforeContainer.gameObject);
                icon.Initialize(before);
            }
            if (_afterContainer != null) {
                var icon = CharacterIconView.Create(_afterContainer.gameObject);
                icon.Initialize(after);
            }
        }
        void OnClose(InteractionView obj)
        {
            Submit(new DialogResult());
        }
        
        public override void OnBack()
        {
            _okButton.Tap();
        }
    }
}

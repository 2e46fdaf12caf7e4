/*
 * Tells the player that a character was converted into an item. Create loads the prefab from
 * Resources, instantiates it and calls Init, which places the character's icon in the before
 * container, the item's icon in the after container and a message naming the character. Both the
 * OK button and the back action submit an empty DialogResult.
 */
using System;
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Master.Entity;
using UnityEngine;
using Game.Scene.Chara;
namespace Game.Scene.Shop
{
    public class AutoConvertDialogView : DialogView
    {
        [SerializeField]
        private UIWidget _beforeContainer;
        
        [SerializeField]
        private UIWidget _afterContainer;
        
        [SerializeField]
        private UILabel _info;

        [SerializeField]
        private InteractionView _okButton;
        
        public static AutoConvertDialogView Create(UserCharacterProxy before, UserItemProxy after)
        {
            string path = "Scene/Shop/AutoConvertDialog";
            AutoConvertDialogView res = Resources.Load<AutoConvertDialogView>(path);
            AutoConvertDialogView ret = UnityEngine.Object.Instantiate<AutoConvertDialogView>(res);
            ret.Init(before,after);
            return ret;
        }
        
        public void Init(UserCharacterProxy before,UserItemProxy after)
        {
            // The handler is attached before the null check, so the dialog can still be closed
            // when the data is missing and nothing else gets filled in.
            _okButton.tappedAction += OnClose;
            if (before == null || after == null) {
                Debug.LogWarning("正常に交換できませんでした : " + before + " / " + after);
                return;
            }
            // Each serialized widget is optional; a null reference only skips that part of the
            // display.
            if (_info != null) {
                // The message says the named character was turned into a soul; the name comes from
                // the before proxy.
                _info.text = string.Format("『{0}』を魂に変換しました",before.name);
            }
            if (_beforeContainer != null) {
                var icon = CharacterIconView.Create(_beforeContainer.gameObject);
                icon.Initialize(before);
            }
            if (_afterContainer != null) {
                // The item icon is created on its own and then moved under the container with
                // ResetTo, whereas the character icon is created directly under its container.
                var icon = CountEvolveItemIconView.CreateSmall();
                icon.Initialize(after.userItem);
                icon.ResetTo(_afterContainer.transform);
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

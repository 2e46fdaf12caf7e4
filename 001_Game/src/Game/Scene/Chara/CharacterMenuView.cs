/*
 * Common menu at the bottom of the character management screen. The buttons property returns the
 * inspector-assigned array itself rather than a copy, and Start has an empty body.
 */
using UnityEngine;

namespace Game.Scene.Chara
{
    /// <summary>
    /// キャラ管理画面下の共通メニュー
    /// </summary>
    public class CharacterMenuView : Game.Scene.UI.ContentsView
    {
        //==============================
        // Inspector
        //==============================
        [SerializeField]
        Engine.Platforms.Unity.NGUI.InteractionView[] _buttons;

        //==============================
        // Property
        //==============================
        public Engine.Platforms.Unity.NGUI.InteractionView[] buttons
        {
            get
            {
                return _buttons;
            }
        }

        //==============================
        // Mono
        //==============================
        void Start()
        {
        }
    }
}

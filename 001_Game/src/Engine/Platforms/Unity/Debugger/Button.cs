/*
 * Debug-menu button created from a Resources prefab and placed under a parent. When its
 * InteractionView is tapped it calls back with itself. Destroy removes tween and interaction
 * components before removing the GameObject immediately.
 */
using Engine.Platforms.Unity.Debugger;
using System;
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
    public class Button : BaseBehaviour, IDebugObject
    {
        public NGUI.InteractionView _button;

        public UILabel _label;

        private Action<Button> _onTapAction;

        public bool _ignore;

        /// <summary>
        /// Explicit interface members pass through to Unity's own gameObject and name.
        /// </summary>
        GameObject IDebugObject.gameObject
        {
            get { return base.gameObject; }
        }

        string IDebugObject.name
        {
            get { return base.name; }
        }

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// Init runs before returning, so the caller gets a parented, named button.
        /// </summary>
        public static Button Create(string objectName, Transform parent)
        {
            Button prefab = (Resources.Load("Test/Debugger/Button") as GameObject).GetComponent<Button>();
            Button comp = Instantiate<Button>(prefab);
            comp.Init(objectName, parent);
            return comp;
        }

        /// <summary>
        /// The reset transform puts the button at the parent's origin at unit scale; the hash code
        /// gives same-label buttons distinct object names.
        /// </summary>
        private void Init(string objectName, Transform parent)
        {
            transform.parent = parent;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            name = objectName + GetHashCode();
        }

        /// <summary>
        /// Each call subscribes OnTapButton again while replacing the callback, so after two calls
        /// one tap runs the callback twice.
        /// </summary>
        public void Set(string buttonText, Action<Button> onTapAction, bool ignore = false)
        {
            _label.text = buttonText;
            _button.tappedAction += OnTapButton;
            _onTapAction = onTapAction;
            _ignore = ignore;
        }

        public bool ignore { get { return _ignore; } set { _ignore = value; } }

        /// <summary>
        /// The true flag includes inactive children; all tween and interaction components go before
        /// the object itself.
        /// </summary>
        public void Destroy()
        {
            {
                var buttonTween = gameObject.GetComponentsInChildren<NGUI.ButtonTweener>(true);
                foreach (var tween in buttonTween)
                {
                    DestroyImmediate(tween);
                }
            }
            {
                var uiTween = gameObject.GetComponentsInChildren<UITweener>(true);
                foreach (var tween in uiTween)
                {
                    DestroyImmediate(tween);
                }
            }
            {
                var buttons = gameObject.GetComponentsInChildren<NGUI.InteractionView>(true);
                foreach (var btn in buttons)
                {
                    DestroyImmediate(btn);
                }
            }
            DestroyImmediate(gameObject);
        }

        /// <summary>
        /// Passes this so a shared handler can tell which button fired.
        /// </summary>
        private void OnTapButton(NGUI.InteractionView btn)
        {
            if (_onTapAction != null)
            {
                _onTapAction(this);
            }
        }
    }
}

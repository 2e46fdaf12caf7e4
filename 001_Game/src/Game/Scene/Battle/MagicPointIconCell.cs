/*
 * One MP pip. SetOn shows or hides the active sprite and resets its alpha to 1, while SetAlpha
 * changes only that sprite's alpha.
 */
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Game.Scene.Battle
{
    public class MagicPointIconCell : MonoBehaviour
    {
        [SerializeField]
        private UISprite iconBase;
        [SerializeField]
        private UISprite iconActive;

        public void SetOn(bool on)
        {
            iconActive.enabled = on;
            SetAlpha(1.0f);
        }

        public void SetAlpha(float alpha)
        {
            iconActive.alpha = alpha;
        }
    }
}

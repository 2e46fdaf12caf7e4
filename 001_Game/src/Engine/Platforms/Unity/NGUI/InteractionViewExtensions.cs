/*
 * Tints or fades every widget under an InteractionView, and switches its input together with a
 * gray tint.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    public static class InteractionViewExtensions
    {
        /// <summary>
        /// Each RGB channel of white is multiplied by this when disabled, giving mid gray (0.5,
        /// 0.5, 0.5) at full alpha.
        /// </summary>
        private static float _disableColorRatio = 0.5f; // 비 활성화시 색 비율

        public static void SetButtonEnable(this InteractionView iv, bool enable)
        {
            iv.enableInput = enable;
            iv.SetEnableColor(enable);
        }

        /// <summary>
        /// Includes inactive children and overwrites each widget's color, so any earlier tint or
        /// alpha is lost.
        /// </summary>
        public static void SetEnableColor(this InteractionView iv, bool enable)
        {
            UIWidget[] widgets = iv.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget w in widgets)
            {
                if (enable == true)
                {
                    w.color = Color.white;
                }
                else
                {
                    w.color = new Color( Color.white.r * _disableColorRatio
                                       , Color.white.g * _disableColorRatio 
                                       , Color.white.b * _disableColorRatio
                                       , Color.white.a);
                }
            }
        }

        /// <summary>
        /// Keeps each widget's RGB and sets alpha to alphaRatio outright, not relative to the
        /// current alpha; 0.4 gives alpha 0.4 whatever it was before.
        /// </summary>
        public static void SetTransparent(this InteractionView iv, float alphaRatio)
        {
            UIWidget[] widgets = iv.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget w in widgets)
            {
               w.color = new Color( w.color.r
                                  , w.color.g 
                                  , w.color.b
                                  , Color.white.a * alphaRatio);
            }
        }
    }
}

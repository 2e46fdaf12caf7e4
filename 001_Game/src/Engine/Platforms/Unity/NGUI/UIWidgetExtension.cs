/*
 * Fades a widget's alpha to 1 or to 0 with DOTween at a constant rate. speed_scale is the alpha
 * change per second, so the duration is the remaining distance divided by it.
 */
using UnityEngine;
using DG.Tweening;

namespace Engine.Platforms.Unity.NGUI
{
	public static class UIWidgetExtension
    {
        public static void FadeInTransit( this UIWidget widget, float speed_scale )
        {
            if (widget == null) 
            {
                return;
            }

            // A non-positive speed, or a widget that is already opaque, snaps straight to 1. From
            // alpha 0.4 at speed 2 the fade takes 0.3 s.
            if (speed_scale <= 0.0f || 1.0f <= widget.alpha) {
                widget.alpha = 1.0f;
                return;
            }

            var from = widget.alpha;
            var duration = (1.0f - widget.alpha) / speed_scale;
            DOTween.To( ( float alpla ) => 
            {
                // Skips the write if the widget is destroyed mid-tween; the tween itself keeps
                // running.
                if( null == widget ) 
                {
                    return;
                }
                widget.alpha = alpla;
            }, from, 1.0f, duration );
            
        }

        public static void FadeOutTransit( this UIWidget widget, float speed_scale )
        {
            if (widget == null) 
            {
                return;
            }
            
            // Same rules toward 0: from alpha 0.5 at speed 2 the fade takes 0.25 s.
            if (speed_scale <= 0.0f || widget.alpha <= 0.0f) 
            {
                widget.alpha = 0.0f;
                return;
            }
            var from = widget.alpha;
            var duration = widget.alpha / speed_scale;

            DOTween.To( ( float alpla ) => 
            {
                if( null == widget ) 
                {
                    return;
                }
                widget.alpha = alpla;
            }, from, 0.0f, duration );
        }

    }
}

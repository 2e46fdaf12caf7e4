/*
 * Every frame, in the editor too, marks the sibling UIWidget as changed. When sizeOverride is set,
 * it first forces the widget's width and height to size times sizeScaling, truncated to whole
 * units.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    [ExecuteInEditMode]
    public class SpriteUpdateNotify : MonoBehaviour 
    {
	    UIWidget widget;
        public bool sizeOverride;
        public Vector2 size;
        /// <summary>
        /// Defaults to 1,1, so size is used unchanged.
        /// </summary>
        public Vector2 sizeScaling = new Vector2(1,1);

        void Awake()
        {
            // Stays null without a UIWidget, and Update then does nothing.
            widget = GetComponent<UIWidget>();
        }

        void Update()
        {
            if( null != widget )
            {
                if( sizeOverride )
                {
                    widget.width = (int)(size.x * sizeScaling.x);
                    widget.height = (int)(size.y * sizeScaling.y);
                }
                widget.MarkAsChanged();
            }
        }
    }
}

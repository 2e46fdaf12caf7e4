/*
 * Invalidates each UIWidget under this object, inactive ones included, whenever its colour
 * changes. The check runs once per frame in LateUpdate, after Update, so colour set earlier in
 * that frame is caught. The set of widgets is fixed in Awake, and widgets added later are not
 * watched.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    public class UIWidgetColorWatcher : MonoBehaviour {
        _WidgetWatcher[] watchers;
	    // Use this for initialization
	    void Awake () {

            var list = gameObject.GetComponentsInChildren<UIWidget>(true);
            watchers = new _WidgetWatcher[list.Length];
            for( int i=0;i<list.Length;++i )
            {
                watchers[i] = new _WidgetWatcher(list[i]);
            }
	    }

	    // Update is called once per frame
	    void LateUpdate () {
            for( int i=0;i<watchers.Length;++i )
            {
                watchers[i].Update();
            }
	    }

        class _WidgetWatcher
        {
            UIWidget _widget;
            Color _prevColor;

            internal _WidgetWatcher( UIWidget w )
            {
                _widget = w;
                _prevColor = _widget.color;
                // Invalidated once at creation as well as on each later colour change.
                _widget.Invalidate(false);
            }

            public void Update()
            {
                var current_color = _widget.color;
                // Each channel is compared with Mathf.Approximately, so float noise does not cause
                // a refresh; the stored colour is replaced every frame either way.
                if( !Mathf.Approximately( current_color.r, _prevColor.r ) ||
                    !Mathf.Approximately( current_color.g, _prevColor.g ) ||
                    !Mathf.Approximately( current_color.b, _prevColor.b ) ||
                    !Mathf.Approximately( current_color.a, _prevColor.a ) )
                {
                    _widget.Invalidate(false);
                }

                _prevColor = current_color;
            }
        }
    }
}

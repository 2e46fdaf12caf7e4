/*
 * Scrollable vertical list for NGUI. Item widgets are direct children of _container, stacked top
 * to bottom with _padding between them. Scrolling moves the container's local y between _scrollTop
 * and _scrollBottom, and both limits come from the panel clip region and the total item height.
 * Initialize or CalculateWidget rebuild the stack from the container's active children; AddWidget
 * appends below it and RemoveWidget hides one item without re-stacking. Finger drags arrive
 * through the overridden InteractionView hooks and may overrun either limit; on release a DOTween
 * tween springs back or carries momentum. Position changes end in UpdateSlider, which sizes and
 * places the slider sprite, and dragging that slider maps back onto the container.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Game;
using DG.Tweening;

namespace Engine.Platforms.Unity.NGUI
{
    public class SomehowScrollView : InteractionView
    {
        [UnityEngine.SerializeField]
        UIPanel _panel;
        [UnityEngine.SerializeField]
        Transform _container;
        [UnityEngine.SerializeField]
        UIWidget _sliderRange;
        [UnityEngine.SerializeField]
        UISprite _sliderSprite;
        [UnityEngine.SerializeField]
        InteractionView _sliderInteraction;
        /// <summary>
        /// Vertical gap between consecutive items in local units; it is never added above the first
        /// item.
        /// </summary>
        [UnityEngine.SerializeField]
        float _padding;
        /// <summary>
        /// Extra x shift applied to every item after it is left-aligned to the view.
        /// </summary>
        [UnityEngine.SerializeField]
        float _leftOffset;

        List<UIWidget> _itemInstanceList;
        /// <summary>
        /// The running spring-back or momentum tween, kept so that a new press or Dispose can stop
        /// it.
        /// </summary>
        DG.Tweening.Tweener _scrollTween;
        /// <summary>
        /// Last delta passed to OnEndDrag, zeroed on each press; OnReleased reads it to decide
        /// whether a settle step is still needed.
        /// </summary>
        Vector2 _recentDelta;

        public List<UIWidget> itemInstanceList
        {
            get
            {
                return _itemInstanceList;
            }
        }

        void Awake()
        {
            _itemInstanceList = new List<UIWidget>();
        }

        public void Initialize()
        {
            // Earlier items are deactivated before Destroy so they vanish at once, because Destroy
            // only takes effect at the end of the frame.
            if( null != _itemInstanceList )
            {
                foreach( var wi in _itemInstanceList )
                {
                    wi.gameObject.SetActive( false );
                    GameObject.Destroy( wi.gameObject );
                }
            }
            _itemInstanceList = new List<UIWidget>();

            // Sizes the view's own widget to the panel clip region and refits its collider, so
            // drags anywhere in the visible area reach this view.
            base.width = (int)_panel.baseClipRegion.z;
            base.height = (int)_panel.baseClipRegion.w;
            NGUITools.UpdateWidgetCollider( gameObject );

            // x is the clip area's left edge plus softness and y is the top limit, so the list
            // starts showing its first item.
            _container.transform.localPosition = new Vector3(
                -_panel.baseClipRegion.z/2 + _panel.baseClipRegion.x + _panel.clipSoftness.x,
                _scrollTop,
                0.0f );

            _sliderSprite.autoResizeBoxCollider = false;
            // The thumb height is computed the same way as in UpdateSlider; the collider is 40
            // units larger than the sprite, widening the grab area by 20 on each side.
            _sliderSprite.height = Mathf.Clamp( (int)(_sliderRange.height * _panelHeight / _totalHeight), 0, _sliderRange.height );
            _sliderInteraction.boxCollider.size = new Vector3( _sliderSprite.width + 40, _sliderSprite.height + 40, 0.0f );
            
            // Actions are cleared before subscribing, so OnDragSlider is attached afresh on each
            // Initialize.
            _sliderInteraction.ClearAction();
            _sliderInteraction.dragAction += OnDragSlider;

            CalculateWidget();
            UpdateSlider();
        }

        public void Dispose()
        {
            if( null != _scrollTween )
            {
                _scrollTween.Kill();
            }

            // Passing true includes inactive children, so items hidden by RemoveWidget are also
            // reactivated and stripped of their actions before destruction.
            foreach( var iv in _container.GetComponentsInChildren<InteractionView>(true) )
            {
                iv.Active(); // active 処理は他でされない前提
                iv.ClearAction();
            }

            NGUITools.DestroyChildren( _container );
            _itemInstanceList.Clear();
        }

        public void CalculateWidget()
        {
            // Rebuilds the list from active direct children only; children deactivated by
            // RemoveWidget drop out here.
            _itemInstanceList = new List<UIWidget>();
            foreach( Transform ch in _container.transform )
            {
                if( !ch.gameObject.activeSelf )
                {
                    continue;
                }
                
                var wi = ch.GetComponent<UIWidget>();
                if( null != wi && wi.transform.parent == _container.transform )
                {
                    _itemInstanceList.Add( wi );
                }
            }

            // Items are ordered by their current local y before stacking, because each item's
            // placement depends on the items placed before it.
            _itemInstanceList = _itemInstanceList.Sort( false, (obj) => obj.transform.localPosition.y );

            // widget
            var next_top = widget.height * (1.0f-widget.pivotOffset.y);

            // next_top starts at the view widget's top edge relative to its pivot and moves down
            // by each item's height plus _padding. Example: the view is pivoted at its top, two
            // items are 50 high and top-pivoted, and _padding is 10; the first item lands at y 0
            // and the second at y -60.
            foreach( var wi in _itemInstanceList )
            {
                // x lines the item's left edge up with the view's left edge; y puts the item's top
                // edge on next_top whatever its pivot.
                wi.transform.localPosition = new Vector3(
                    wi.width * wi.pivotOffset.x - widget.width * widget.pivotOffset.x,
                    next_top - wi.height * (1.0f-wi.pivotOffset.y),
                    0.0f
                    );

                wi.transform.localPosition += Vector3.right * _leftOffset;
                next_top -= wi.height + _padding;
                
                // InteractionViewの入力をencapsulationする
                if( null != wi.GetComponent<InteractionView>() )
                {
                    wi.GetComponent<InteractionView>().inputTransfer = this;
                }
            }

            UpdateSlider();
        }

        public void RemoveWidget( UIWidget wi )
        {
            if( !_itemInstanceList.Contains(wi) )
            {
                return;
            }

            // Only the list entry and the panel registration are removed. The object is hidden,
            // not destroyed, and the other items keep their positions, so the gap stays until
            // CalculateWidget runs again.
            _itemInstanceList.Remove(wi);
            foreach( var widget in wi.GetComponentsInChildren<UIWidget>(true) )
            {
                _panel.RemoveWidget(widget);
            }
            
            wi.gameObject.SetActive(false);

            var interaction_view = wi.GetComponent<InteractionView>();
            // inputTransfer is cleared only while it still points at this view, so any other owner
            // is left in place.
            if( null != interaction_view  &&  interaction_view.inputTransfer == this )
            {
                wi.GetComponent<InteractionView>().inputTransfer = null;
            }
        }

        public void AddWidget( UIWidget wi )
        {
            var padding = 0.0f;
            // Padding is added only when some item already sits above the new one.
            if( 0 < _itemInstanceList.Count ) // is latter
            {
                padding = _padding;
            }

            wi.transform.parent = _container.transform;
            // Puts the new item's top edge _padding below the current content bottom, with the
            // same x alignment as CalculateWidget. Continuing that example (_totalHeight 110,
            // _padding 10), a 50-high top-pivoted item lands at y -120.
            wi.transform.localPosition = new Vector3(
                wi.width * wi.pivotOffset.x - widget.width * widget.pivotOffset.x,
                -padding - _totalHeight - wi.height * (1.0f-wi.pivotOffset.y) + widget.height * (1.0f-widget.pivotOffset.y),
                0.0f );
            wi.transform.localPosition += Vector3.right * _leftOffset;

            // A widget already in the list is only repositioned; its children are not registered
            // with the panel a second time.
            if( !_itemInstanceList.Contains(wi) )
            {
                _itemInstanceList.Add( wi );
                foreach( var widget in wi.GetComponentsInChildren<UIWidget>(true) )
                {
                    _panel.AddWidget(widget);
                }

                // InteractionViewの入力をencapsulationする
                if( null != wi.GetComponent<InteractionView>() )
                {
                    wi.GetComponent<InteractionView>().inputTransfer = this;
                }
            }

            UpdateSlider();
        }

        /// <summary>
        /// Distance from the container origin down to the lowest item's bottom edge, taken as the
        /// largest of -y + height * pivotOffset.y; it is 0 with no items. Items at y 0 and -60, 50
        /// high and top-pivoted, give 110.
        /// </summary>
        float _totalHeight
        {
            get
            {
                float height = 0.0f;
                foreach( var wi in _itemInstanceList )
                {
                    height = Mathf.Max( height, - wi.transform.localPosition.y + wi.height * wi.pivotOffset.y );
                }

                return height;
            } 
        }

        float _scrollPos
        {
            get
            {
                return _container.localPosition.y;
            }
        }

        /// <summary>
        /// Container y at which the first item shows at the top of the clip area: half the clip
        /// height less the softness, shifted by the clip centre. A 400-high clip with softness 10
        /// centred at 0 gives 190.
        /// </summary>
        float _scrollTop
        {
            get
            {
                var vec = _panel.baseClipRegion;
                return vec.w/2 - _panel.clipSoftness.y + _panel.baseClipRegion.y;
            }
        }

        /// <summary>
        /// Grows only when the content is taller than the visible height: 380 visible and 1000
        /// total give 190 + 620 = 810. Shorter content makes it equal to _scrollTop, leaving no
        /// scroll range.
        /// </summary>
        float _scrollBottom
        {
            get
            {
                return _scrollTop + Mathf.Max( 0.0f, _totalHeight - _panelHeight );
            }
        }

        /// <summary>
        /// Clip height minus the softness at top and bottom, e.g. 400 - 20 = 380.
        /// </summary>
        float _panelHeight
        {
            get
            {
                return _panel.baseClipRegion.w - _panel.clipSoftness.y*2;
            }
        }

        /// <summary>
        /// 0 at the top limit and 1 at the bottom. InverseLerp clamps overrun into that range and
        /// returns 0 when the two limits are equal.
        /// </summary>
        public float positionRatio
        {
            get
            {
                return Mathf.InverseLerp( _scrollTop, _scrollBottom, _scrollPos );
            }
        }
        
        /// <summary>
        /// Lerp clamps ratio to 0..1, so a ratio outside that range lands on a limit.
        /// </summary>
        public void ScrollByRatio( float ratio )
        {
            _container.transform.LocalPositionY(  Mathf.Lerp( _scrollTop, _scrollBottom, ratio ) );
            UpdateSlider();

        }

        public float position
        {
            get
            {
                return _scrollPos;
            }
        }
        public void ScrollByPosition( float pos )
        {
            _container.transform.LocalPositionY( Mathf.Clamp( pos, _scrollTop, _scrollBottom ) );
            UpdateSlider();
        }
        
        /// <summary>
        /// Re-anchors the view, its direct child panels and the slider track for the new height,
        /// then jumps to the top because the limits are read again from the panel.
        /// </summary>
        public void ModifyHeight( int h )
        {
            height = h;
            widget.ResetAndUpdateAnchors();
            foreach( Transform ch in transform )
            {
                var panel = ch.GetComponent<UIPanel>();
                if( null != panel )
                {
                    panel.ResetAndUpdateAnchors();
                }
            }

            _sliderRange.ResetAndUpdateAnchors();
            ScrollByRatio( 0.0f );
        }
        
        /// <summary>
        /// scroll_height is the thumb's travel: with a 300 track and a 100 thumb the thumb moves
        /// within -100..100. The mapping runs opposite to positionRatio, so a thumb at +100 gives
        /// ratio 1 and puts the container at _scrollTop, and -100 puts it at _scrollBottom.
        /// </summary>
        void OnDragSlider( InteractionView slider, Vector2 delta )
        {
            float scroll_height = _sliderRange.height - _sliderSprite.height;
            var local_y = Mathf.Clamp( slider.transform.localPosition.y + delta.y, (-scroll_height)/2, scroll_height/2 );

            slider.transform.LocalPositionY( local_y );

            var ratio = Mathf.InverseLerp( (-scroll_height)/2, scroll_height/2, local_y );
            var ypos = Mathf.Lerp( _scrollBottom, _scrollTop, ratio );
            _container.transform.LocalPositionY( ypos );
        }
        
        /// <summary>
        /// Stops any spring-back or momentum tween so the finger takes over from the current
        /// position.
        /// </summary>
        protected override void OnPressed()
        {
            _recentDelta = Vector2.zero;

            if( null != _scrollTween )
            {
                _scrollTween.Kill();
                _scrollTween = null;
            }
        }

        /// <summary>
        /// A nonzero _recentDelta means OnEndDrag has already started settling. Otherwise a
        /// zero-delta settle still springs the view back from any overrun.
        /// </summary>
        protected override void OnReleased()
        {
            if( _recentDelta != Vector2.zero )
            {
                return;
            }
            OnEndDrag( Vector2.zero );
        }

        protected override void OnDragging( Vector2 delta )
        {
            if( 0 == _itemInstanceList.Count )
            {
                return;
            }

            // Past either limit the drag moves at half speed, giving resistance until release
            // springs the view back.
            if( _scrollPos < _scrollTop || _scrollBottom < _scrollPos )
            {
                // overrun
                _container.transform.localPosition += new Vector3( 0.0f, delta.y, 0.0f )/2;
            }
            else
            {
                _container.transform.localPosition += new Vector3( 0.0f, delta.y, 0.0f );
            }

            UpdateSlider();
        }

        protected override void OnEndDrag( Vector2 delta )
        {
            if( 0 == _itemInstanceList.Count )
            {
                return;
            }

            _recentDelta = delta;

            // An overrun past either limit tweens back to that limit over 0.333 s, and each step
            // rewrites y and refreshes the slider.
            if( _scrollPos < _scrollTop )
            {
                _scrollTween = DOTween.To( ( float pNewValue ) => 
                {
                    _container.localPosition = new Vector3( _container.localPosition.x, pNewValue, 0.0f );
                    UpdateSlider();
                }, _container.localPosition.y, _scrollTop, 0.333f );
            }
            else if( _scrollBottom < _scrollPos )
            {
                _scrollTween = DOTween.To( ( float pNewValue ) => 
                {
                    _container.localPosition = new Vector3( _container.localPosition.x, pNewValue, 0.0f );
                    UpdateSlider();
                }, _container.localPosition.y, _scrollBottom, 0.333f );
            }
            else
            {
                // Momentum: the tweened value falls from delta.y to 0 and each update adds it to
                // the position, clamped to the limits, so the motion slows down. Duration grows
                // with the square root of the flick; delta.y 100 gives 1 s and a zero delta gives
                // no duration.
                _scrollTween = DOTween.To( ( float pNewValue ) => 
                {
                    float y = _scrollPos;
                    y += pNewValue;
                    y = Mathf.Clamp( y, _scrollTop, _scrollBottom );
                    _container.LocalPositionY( y );
                    UpdateSlider();
                }, delta.y, 0.0f, 0.1f * Mathf.Sqrt(Mathf.Abs(delta.y)) );
            }
        }

        /// <summary>
        /// Thumb height is the track scaled by visible over total height, e.g. 300 * 380 / 1000 =
        /// 114, clamped to the track when the content is shorter. Its y runs from +(track -
        /// thumb)/2 at ratio 0 to the negative of that at ratio 1.
        /// </summary>
        void UpdateSlider()
        {
            var ratio = Mathf.InverseLerp( _scrollTop, _scrollBottom, _scrollPos );

            _sliderSprite.height = Mathf.Clamp( (int)(_sliderRange.height * _panelHeight / _totalHeight), 0, _sliderRange.height );
            _sliderInteraction.boxCollider.size = new Vector3( _sliderSprite.width + 40, _sliderSprite.height + 40, 0.0f );

            _sliderSprite.transform.LocalPositionY( (_sliderRange.height-_sliderSprite.height)*(0.5f-ratio) );
        }
    }
}

/*
 * A scroll-list cell for one enhancer material: a small item icon, the owned count, and the
 * selected quantity and its exp from the cell's ItemSelectionInfo. Initialize can run again on a
 * reused cell. Each run destroys the previous icon and rebuilds the caches of colour and depth for
 * every widget under _content, hidden ones included. UpdateCountLabel toggles the selection
 * overlays. AddOffsetDepth sets depths relative to the cached values, so offsets never pile up.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Menu.Character;
using Game.Scene.UI;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Scene.Chara
{
    public class EnhancerIconCell : InteractionView, IInventoryIconView<ItemSelectionInfo>
    {
        public ItemSelectionInfo model { get => _model; }

        [PrefabReference]
        [SerializeField]
        private UserItemIconSmallView _iconPrefab = null;

        [SerializeField]
        private Transform _iconAnchor = null;

        [SerializeField]
        private GameObject _content = null;

        [SerializeField]
        private UILabel _count = null;

        [Header("選択時")]
        [SerializeField]
        private GameObject _iconSelect = null;

        [SerializeField]
        private UILabel _dispSelectCount = null;

        [Header("選択後")]
        [SerializeField]
        private GameObject _iconSelected = null;

        [SerializeField]
        private UILabel _dispSelectedCount = null;

        [SerializeField]
        private UILabel _dispSelectedCountTitle = null;

        private UserItemIconSmallView _icon;

        private float _rareOffset = 14f;

        private Dictionary<UIWidget, Color> _cacheColor;

        private Dictionary<UIWidget, int> _cacheDepth;

        private ItemSelectionInfo _model;

        private TaskExecutor _te;

        public void Initialize(ItemSelectionInfo model, TaskExecutor te)
        {
            _te = te;

            _model = model;

            // A reused cell destroys its old icon first, so only one icon sits under the anchor.
            if (null != _icon)
            {
                Destroy(_icon.gameObject);
            }

            _icon = UserItemIconSmallView.Create();
            _icon.ResetTo(_iconAnchor);
            _icon.Initialize(model.userItem, te);
            _icon.inputTransfer = this;

            _icon.SetActive(true);

            // Shows the owned amount, e.g. "x12", not the selected quantity.
            _count.text = "x" + _model.userItem.num;

            _cacheColor = new Dictionary<UIWidget, Color>();

            // Passing true includes inactive widgets, so widgets hidden at this moment get cached
            // as well.
            var widgets1 = _content.GetComponentsInChildren<UIWidget>(true);
            foreach (var widget in widgets1)
            {
                _cacheColor.Add(widget, widget.color);
            }

            _cacheDepth = new Dictionary<UIWidget, int>();
            var widgets2 = _content.GetComponentsInChildren<UIWidget>(true);
            foreach (var widget in widgets2)
            {
                _cacheDepth.Add(widget, widget.depth);
            }

            UpdateCountLabel();
        }

        /// <summary>
        /// Shows the overlays when quantity is above 0, or when forced. EnhancerSelectView forces
        /// them while the counter is open, so a quantity of 0 reads "0". Otherwise it clears the
        /// select count and hides both overlays; the selected exp label keeps its last text but is
        /// hidden.
        /// </summary>
        public void UpdateCountLabel(bool force_display = false)
        {
            if (force_display || 0 < _model.quantity)
            {
                _dispSelectCount.text = _model.quantity.ToString();
                _dispSelectedCount.text = _model.exp.ToString("N0");
                _iconSelect.gameObject.SetActive(true);
                _iconSelected.gameObject.SetActive(true);
            }
            else
            {
                _dispSelectCount.text = string.Empty;
                _iconSelect.gameObject.SetActive(false);
                _iconSelected.gameObject.SetActive(false);
            }
        }

        // オフセットする場合、巻き戻せるように
        public void AddOffsetDepth(int depth, bool init = false)
        {
            var widgets = _content.GetComponentsInChildren<UIWidget>(true);

            foreach (var widget in widgets)
            {
                if (_cacheDepth.TryGetValue(widget, out var cache))
                {
                    if (init)
                    {
                        widget.depth = cache;
                    }
                    else
                    {
                        widget.depth = cache + depth;
                    }
                }
            }
        }
    }
}

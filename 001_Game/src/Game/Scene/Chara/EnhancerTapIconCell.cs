/*
 * One numbered slot in the enhancement summary. Initialize shows the empty look and sets the
 * number sprite by appending the index to "itemchoice_spot", e.g. index 3 gives
 * "itemchoice_spot3". SetIcon replaces any current item icon. Given a model, it builds a fresh
 * icon and shows the selected quantity, e.g. "x2"; given null, it leaves the slot with its
 * selected view hidden.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Menu.Character;
using Game.Scene.UI;
using UnityEngine;
namespace Game.Scene.Chara
{
    public class EnhancerTapIconCell : InteractionView
    {
        public ItemSelectionInfo model { get => _model; }

        [PrefabReference]
        [SerializeField]
        private UserItemIconSmallView _iconPrefab = null;

        [SerializeField]
        private Transform _iconAnchor = null;

        [Header("共通")]
        [SerializeField]
        private UISprite _iconNumber = null;

        [SerializeField]
        private GameObject _emptyView = null;

        [SerializeField]
        private GameObject _selectedView = null;

        [SerializeField]
        private GameObject _focusView = null;

        [Header("選択後")]
        [SerializeField]
        private GameObject _iconSelected = null;

        [SerializeField]
        private UILabel _dispSelectedCount = null;

        private UserItemIconSmallView _icon;

        private ItemSelectionInfo _model;

        private TaskExecutor _te = null;

        private string _prefixNumberImage = "itemchoice_spot";

        /// <summary>
        /// The executor is kept for SetIcon, which builds icons later.
        /// </summary>
        public void Initialize(int index, TaskExecutor te = null)
        {
            _te = te;

            _emptyView.gameObject.SetActive(true);
            _focusView.gameObject.SetActive(false);
            _selectedView.gameObject.SetActive(false);
            _iconNumber.spriteName = _prefixNumberImage + index;
        }

        public void SetIcon(ItemSelectionInfo model)
        {
            _model = model;

            _selectedView.gameObject.SetActive(false);

            // The old icon is destroyed before the model check, so SetIcon(null) clears the slot.
            if (null != _icon)
            {
                Destroy(_icon.gameObject);
            }

            if (null != _model)
            {
                _icon = UserItemIconSmallView.Create();
                _icon.ResetTo(_iconAnchor);
                _icon.Initialize(model.userItem, _te);
                _icon.inputTransfer = this;

                _icon.SetActive(true);

                _dispSelectedCount.text = "x" + _model.quantity;

                _selectedView.gameObject.SetActive(true);
            }
        }
    }
}

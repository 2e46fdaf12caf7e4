/*
 * Lets the player choose enhancement materials and how many of each to spend on a character. Init
 * stores the shared CharacterEnhanceDescription and the change callback, wires the plus and minus
 * buttons, and fills the scroll list with owned enhancer materials. Tapping a list cell adds its
 * entry to the description and lifts the cell onto a focus overlay. Plus and minus taps, or held
 * presses repeated from Update, change the cell's quantity, refresh the currency display and call
 * the callback. Tapping the overlay closes the counter and puts the cell back in the list, so Init
 * must run before any tap.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.Equipment;
using Game.Scene.UI;
using Master.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Menu.Character
{
    public class EnhancerSelectView : ContentsView
    {
        [SerializeField]
        private CachedListScroll _scroll = null;

        [SerializeField]
        private InteractionView _buttonPlus = null;

        [SerializeField]
        private InteractionView _buttonMinus = null;

        [SerializeField]
        private InteractionView _focusTapOverlay = null;

        [SerializeField]
        private UIPanel _focusTapOverlayPanel = null;

        [SerializeField]
        private EnhancerSelectionInfoView _selectionInfo = null;

        private ICachedListHandler<ItemSelectionInfo> _handler = null;

        private CharacterEnhanceDescription _desc;

        private Engine.Common.TaskExecutor _te;

        private Action _onUpdate;

        // 値増減時の
        private Scene.Chara.EnhancerIconCell _currentSelectionCell;
        /// <summary>
        /// Parent the selected cell had before ShowCountModifyView moved it under the overlay
        /// panel; OnCloseMask restores it from here.
        /// </summary>
        private Transform _cellParentCache;

        /// <summary>
        /// Hold-repeat direction: 1 while plus is long-pressed, -1 while minus is, and 0 on release
        /// or when UpdateIncrementButtonEnable disables a button at a limit, which also ends a held
        /// press.
        /// </summary>
        private int _autoDelta = 0;

        /// <summary>
        /// Seconds left until the next repeated step; Update counts it down and adds
        /// _autoDeltaIntervalMax back each time it falls below zero.
        /// </summary>
        private float _autoDeltaInterval = .1f;

        private float _autoDeltaIntervalMax = .1f;

        protected override void Awake()
        {
            base.Awake();

            // The overlay starts hidden and is shown only when ShowCountModifyView focuses a
            // tapped cell.
            _focusTapOverlayPanel.gameObject.SetActive(false);
        }

        public void Init(CharacterEnhanceDescription desc, Action onUpdate)
        {

            // A new executor is made on each Init and handed to every list cell's Initialize.
            _te = new Engine.Common.TaskExecutor();
            _desc = desc;
            _onUpdate = onUpdate;

            // The currency panel shows the requirement for the selection as it stands before any
            // change.
            _selectionInfo.UpdateView(_desc.needCurrentyArray);

            // Each button's actions are cleared before new handlers are added, so a repeated Init
            // replaces its handlers instead of adding a second set.
            _buttonPlus.ClearAction();
            _buttonPlus.tappedAction += _ => OnTapIncrementButton(true);
            // A long press only sets the direction; Update makes the repeated steps until release
            // sets it back to 0.
            _buttonPlus.longTappedAction += obj => _autoDelta = 1;
            _buttonPlus.releasedAction += obj => _autoDelta = 0;


            _buttonMinus.ClearAction();
            _buttonMinus.tappedAction += _ => OnTapIncrementButton(false);
            _buttonMinus.longTappedAction += obj => _autoDelta = -1;
            _buttonMinus.releasedAction += obj => _autoDelta = 0;

            _focusTapOverlay.tappedAction += OnCloseMask;

            InitList();
        }

        private void Update()
        {
            // Example at 60 fps (about 0.0167 s per frame): the countdown from 0.1 drops below
            // zero about every sixth frame, then 0.1 is added back with the remainder kept, so
            // steps come at a steady 0.1 s. Because this is an if, a frame longer than 0.1 s still
            // makes only one step.
            if (0 != _autoDelta)
            {
                _autoDeltaInterval -= Time.deltaTime;
                if (0 > _autoDeltaInterval)
                {
                    _autoDeltaInterval += _autoDeltaIntervalMax;
                    OnTapIncrementButton(0 < _autoDelta);
                }
            }
        }

        /// <summary>
        /// Builds the list only from ENHANCER_MATERIAL items with a nonzero count. An item already
        /// in _desc.selectionList, matched by item_id, reuses that entry so its chosen quantity
        /// shows. Any other item gets a new entry with quantity 0.
        /// </summary>
        private void InitList()
        {
            var selectList = new List<ItemSelectionInfo>();
            var userItems = Engine.Common.Singleton<UserDataProxy>.instance.userItems;
            for (var i = 0; i < userItems.Length; i++)
            {
                var item = userItems[i];
                if (ItemType.ENHANCER_MATERIAL != item.Item.type)
                {
                    continue;
                }

                if (item.num == 0)
                {
                    continue;
                }

                var exists = _desc.selectionList.Find(obj => obj.userItem.item_id == item.item_id);
                if (null != exists)
                {
                    selectList.Add(exists);
                }
                else
                {
                    selectList.Add(new ItemSelectionInfo(_desc.character.master, item, 0));
                }
            }

            // Each cell must be an EnhancerIconCell; for any other type the as-cast yields null
            // and Initialize throws.
            _handler = _scroll.Initialize<ItemSelectionInfo>(selectList, (arg1, arg2) =>
            {
                var icon = arg1 as Scene.Chara.EnhancerIconCell;
                icon.Initialize(arg2, _te);
            }, string.Empty)
            .OnTapAction((arg1, arg2) =>
            {
                // A tap is refused with the error sound in two cases: the selection already holds
                // ENHANCE_MAX_ITEM_COUNT entries and this item is not among them, or the updated
                // character has reached max level and the item is new. For example, with a limit
                // of 5 and five items selected, a sixth item is refused, but tapping one of the
                // five still opens its counter.
                var cell = arg1 as Scene.Chara.EnhancerIconCell;

                // 選択数が上限に達していて新規追加は不可能
                if (Master.Consts.GetByName("ENHANCE_MAX_ITEM_COUNT").value_int <= _desc.selectionList.Count
                    && !_desc.Contains(cell.model.userItem))
                {
                    Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_ng, 1f);
                    return;
                }

                // 最大レベルに達していて、新規追加は不可能
                if (!_desc.Contains(cell.model.userItem) && _desc.updatedCharacter.level == _desc.character.max_level)
                {
                    Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_ng, 1f);
                    return;
                }

                _desc.AddItem(arg2);
                ShowCountModifyView(cell);
                // A newly picked item still at quantity 0 is stepped once, so a new selection
                // starts at 1.
                if (0 == arg2.quantity)
                {
                    OnTapIncrementButton();
                }

                // Sets the button states for the cell that is now focused.
                UpdateIncrementButtonEnable();
            }).OnPressAction((arg1, arg2) =>
            {
                Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_touch, 1f);
            });

            // Hidden again after the list is rebuilt, so no overlay is left over from an earlier
            // focus.
            _focusTapOverlayPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Places the overlay panel at the cell's position and reparents the cell under it, so the
        /// cell keeps its place on screen while drawing with the overlay. SetDirty makes the widget
        /// redraw under its new panel.
        /// </summary>
        private void ShowCountModifyView(Scene.Chara.EnhancerIconCell cell)
        {
            _currentSelectionCell = cell;

            _focusTapOverlayPanel.gameObject.SetActive(true);
            _focusTapOverlayPanel.transform.position = _currentSelectionCell.transform.position;

            _cellParentCache = cell.transform.parent;
            // The old parent must be saved first, because OnCloseMask needs it to put the cell
            // back.
            cell.transform.parent = _focusTapOverlayPanel.transform;

            cell.widget.SetDirty();
        }

        /// <summary>
        /// Plus is disabled when the cell's model is at its max count or the updated character is
        /// at max level. Minus is disabled at the model's min count. Disabling either button zeroes
        /// _autoDelta, so hold-repeat stops at either limit.
        /// </summary>
        private void UpdateIncrementButtonEnable()
        {
            if (_currentSelectionCell.model.IsMaxCount() || _desc.updatedCharacter.level == _desc.character.max_level)
            {
                _buttonPlus.SetButtonEnable(false);
                _autoDelta = 0;
            }
            else
            {
                _buttonPlus.SetButtonEnable(true);
            }

            if (_currentSelectionCell.model.IsMinCount())
            {
                _buttonMinus.SetButtonEnable(false);
                _autoDelta = 0;
            }
            else
            {
                _buttonMinus.SetButtonEnable(true);
            }
        }

        /// <summary>
        /// Shared by button taps, hold-repeat and the first step after a new pick. It needs
        /// _currentSelectionCell to be set by ShowCountModifyView first. The count label is forced
        /// visible so a quantity of 0 still shows while the counter is open.
        /// </summary>
        private void OnTapIncrementButton(bool inclease = true)
        {
            Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_ok_s, 1f);
            if (inclease)
            {
                _currentSelectionCell.model.Increase();
            }
            else
            {
                _currentSelectionCell.model.Decrease();
            }
            _currentSelectionCell.UpdateCountLabel(true);

            UpdateIncrementButtonEnable();

            _selectionInfo.UpdateView(_desc.needCurrentyArray);

            // Called without a null check, so Init must be given a non-null callback.
            _onUpdate();
        }

        /// <summary>
        /// Hides the overlay, redraws the label without forcing it so a zero-quantity cell loses
        /// its count display, and calls TrimZero on the description. It then reparents the cell to
        /// its saved parent and marks the widget dirty so it redraws in the list.
        /// </summary>
        private void OnCloseMask(InteractionView view)
        {
            _focusTapOverlayPanel.gameObject.SetActive(false);
            _currentSelectionCell.UpdateCountLabel(false);
            // TrimZero runs only when the counter closes, not on each step.
            _desc.TrimZero();

            _currentSelectionCell.transform.parent = _cellParentCache;
            _currentSelectionCell.widget.SetDirty();
        }
    }
}

/*
 * Shows up to ten pieces of equipment chosen to be consumed when enhancing a source equipment,
 * along with warnings, the gold cost and a submit button. Awake collects the ten cells and wires
 * their taps. Initialize supplies the source equipment and the callbacks. UpdateView rebuilds the
 * icons, alerts, cost and button state from the current selection. Initialize must run before
 * UpdateView or any tap, since those use the stored equipment and invoke the stored callbacks
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Scene.UI;
using Game.Model.Proxy;
using Network.Api;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;


namespace Game.Scene.Equipment
{
    public class SelectedEnhancerListView : ContentsView
    {
        [SerializeField] private InteractionView _cell1;
        [SerializeField] private InteractionView _cell2;
        [SerializeField] private InteractionView _cell3;
        [SerializeField] private InteractionView _cell4;
        [SerializeField] private InteractionView _cell5;
        [SerializeField] private InteractionView _cell6;
        [SerializeField] private InteractionView _cell7;
        [SerializeField] private InteractionView _cell8;
        [SerializeField] private InteractionView _cell9;
        [SerializeField] private InteractionView _cell10;
        [SerializeField] private UILabel _rarityAlert;
        [SerializeField] private UILabel _levelAlert;
        [SerializeField] private UILabel _costValueLabel;
        [SerializeField] private InteractionView _SubmitButton;

        private List<InteractionView> _cell;
        /// <summary>
        /// Icons created by the last UpdateView, in selection order. They are exposed through
        /// cells, which is null until the first UpdateView.
        /// </summary>
        private List<UserEquipmentIconView> _activeCells;

        private System.Action _onSelectSource;
        private System.Action _onSubmit;

        private TaskExecutor _te;

        private UserEquipment _srcEquipment;

        public List<UserEquipmentIconView> cells { get { return _activeCells; } }

        protected override void Awake()
        {
            // Fixed order of the ten slots; selection index i goes into _cell[i].
            _cell = new List<InteractionView>()
            {
                _cell1,_cell2,_cell3,_cell4,_cell5,
                _cell6,_cell7,_cell8,_cell9,_cell10,
            };

            _rarityAlert.enabled = false;
            _levelAlert.enabled = false;

            foreach (var c in _cell)
            {
                // Tapping any cell, filled or empty, invokes the same on_select_source callback,
                // and the cell itself is not passed on.
                c.tappedAction += OnSourceTapped;
            }
            _SubmitButton.tappedAction += OnSubmit;
        }

        public void Initialize(UserEquipment src_equipment, System.Action on_select_source, System.Action on_submit, TaskExecutor te)
        {
            _srcEquipment = src_equipment;
            _onSelectSource = on_select_source;
            _onSubmit = on_submit;
            _te = te;

            _rarityAlert.enabled = false;
            _levelAlert.enabled = false;
        }

        /// <summary>
        /// Destroys the icon under each cell. _cell is null until Awake has run, so an earlier call
        /// does nothing.
        /// </summary>
        public void Clear()
        {
            if (_cell == null)
            {
                return;
            }
            foreach (var icon in _cell)
            {
                if (icon.GetComponentInChildren<UserEquipmentIconView>())
                {
                    Destroy(icon.GetComponentInChildren<UserEquipmentIconView>().gameObject);
                }
            }
        }

        public void UpdateView(List<UserEquipment> selected_list
            )
        {
            Clear();
            // A selection longer than ten would index past _cell and throw.
            _activeCells = new List<UserEquipmentIconView>();

            for (var i = 0; i < selected_list.Count; ++i)
            {
                var icon = UserEquipmentIconView.CreateLarge();
                icon.ResetTo(_cell[i].transform, new Vector2(-58, 80));
                // Sets the cell as the icon's inputTransfer, linking the icon to the cell whose
                // tap handler was wired in Awake.
                icon.inputTransfer = _cell[i];
                icon.Initialize(selected_list[i], _te);
                icon.DepthOffset(30);
                _activeCells.Add(icon);
            }

            _levelAlert.enabled = false;
            _rarityAlert.enabled = false;
            // Each alert is shown if any selected item is strictly over its threshold, e.g. a
            // level threshold of 20 flags level 21 but not level 20. The |= keeps an alert on once
            // any item matches.
            for (var i = 0; i < selected_list.Count; ++i)
            {
                _levelAlert.enabled |= Constants.equipmentConsumeLevelAlertThreashold < selected_list[i].level;
                _rarityAlert.enabled |= Constants.equipmentConsumeRarityAlertThreashold < selected_list[i].Equipment.rarity;
            }

            // The cost is the source's per-item enhancement cost times the number selected, e.g. 3
            // × 500 = 1,500 gold. An empty selection or a zero unit cost shows the placeholder
            // instead.
            var cost = selected_list.Count * _srcEquipment.Equipment.enhancement_cost_golds;
            if (0 < cost)
            {
                _costValueLabel.text = cost.ToString("N0");
            }
            else
            {
                _costValueLabel.text = "---";
            }
            // Submit is enabled only when something is selected and the user has at least the cost
            // in gold.
            if (0 < selected_list.Count && cost <= Singleton<UserDataProxy>.instance.user.gold)
            {
                _SubmitButton.GetComponent<ButtonTweener>().Enable();
            }
            else
            {
                _SubmitButton.GetComponent<ButtonTweener>().Disable();
            }
        }

        void OnSourceTapped(InteractionView obj)
        {
            _onSelectSource();
        }

        void OnSubmit(InteractionView obj)
        {
            _onSubmit();
        }
    }
}

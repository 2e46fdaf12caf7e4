/*
 * Shows one present row. It fills an inventory icon and whichever text labels are wired from a
 * UserPresentProxy, and forwards taps on its inner button to an action supplied through
 * SetTapAction. Initialize can be called again on the same cell: it reuses the icon it already
 * made and rewrites each assigned label.
 */
#region

using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

#endregion

namespace Game.Scene.PresentBox
{
    public class PresentBoxCell : InteractionView, IInventoryIconView<UserPresentProxy>
    {
        [SerializeField] private UIWidget _iconContainer;
        [SerializeField] private UILabel _name;
        [SerializeField] private UILabel _flavor;
        [SerializeField] private UILabel _quantity;
        [SerializeField] private UILabel _expiredDate;
        [SerializeField] private UILabel _receivedDate;
        [SerializeField] private InteractionView _button;

        private InventoryIconView _icon;

        public UserPresentProxy model { get; set; }

        /// <summary>
        /// Null until SetTapAction is called. While it is null, taps on the button do nothing.
        /// </summary>
        private System.Action _tapAction;

        private void Awake()
        {
            if (_button != null)
            {
                // The handler reads _tapAction at tap time, so an action set after Awake, or
                // replaced later, is the one invoked. With no button assigned, no tap is ever
                // forwarded.
                _button.tappedAction += obj =>
                {
                    if (_tapAction != null)
                    {
                        _tapAction();
                    }
                };
            }
        }

        public void Initialize(UserPresentProxy present, TaskExecutor te = null)
        {
            model = present;

            // The icon is created only on the first call and updated on later ones, so
            // reinitializing a cell never stacks a second icon in the container.
            if (_icon == null)
            {
                _icon = InventoryIconView.Create(_iconContainer);
                _icon.Initialize(model.inventory);
            }
            else
            {
                _icon.UpdateData(model.inventory);
            }

            if (_name != null)
            {
                // Joins name, quantity and label. For example, name "Potion", quantity 3 and label
                // "L" give "Potion 3L". Each label below is filled only when it is assigned in the
                // prefab.
                _name.text = string.Format("{0} {1}{2}", present.name, present.quantity.ToString(), present.GetLabel());
            }

            if (_flavor != null)
            {
                _flavor.text = present.flavor;
            }

            if (_quantity != null)
            {
                _quantity.text = present.quantity.ToString() + present.GetLabel();
            }

            if (_expiredDate != null)
            {
                _expiredDate.text = "受取期間 " + present.expiredDate;
            }

            if (_receivedDate != null)
            {
                _receivedDate.text = present.receivedDate + " 受取済み";
            }
        }

        public void SetTapAction(System.Action action)
        {
            _tapAction = action;
        }
    }
}

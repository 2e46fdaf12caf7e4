/*
 * Single reward entry showing an item icon and its quantity.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaRewardView : BaseBehaviour
    {
        [SerializeField]
        private UILabel _valueLabel;

        [SerializeField]
        private InventoryIconView _iconView;

        void Start()
        {
            
        }

        /// <summary>
        /// A null inventory returns early, leaving the previous text and icon; each widget is also
        /// optional.
        /// </summary>
        public void UpdateData(InventoryProxy inventory)
        {
            if(inventory == null)
            {
                return;
            }


            if(_valueLabel != null)
            {
                _valueLabel.text = inventory.quantity.ToString();
            }

            if(_iconView != null)
            {
                _iconView.UpdateData(inventory);
            }
        }
    }
}

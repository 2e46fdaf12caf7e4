/*
 * List cell that shows the icon of one inventory entry. Initialize stores the entry and chooses
 * the icon kind: a character icon for UNIT, and the generic inventory icon for NONE, GEM, GOLD,
 * ITEM and EQUIPMENT. Each kind is created under the icon container on first use and updated in
 * place when the cell is initialized again.
 */
using Game.Scene.UI;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.Chara;
using Game.Scene.Equipment;
using Game.Model.Proxy;
using Master;
using Network.Api;
using UnityEngine;
using Master.Entity;
namespace Game.Scene.Shop
{
    public class PurchaseListCell : InteractionView, IInventoryIconView<InventoryProxy>
    {
        [SerializeField]
        private UIWidget _iconContainer;
        
        /// <summary>
        /// Set by Initialize and read by both update methods, so it must be assigned before either
        /// of them runs.
        /// </summary>
        public InventoryProxy model { get; set; }
        
        private InventoryIconView _inventoryIcon;
        private CharacterIconView _characterIcon;
        private UserEquipmentIconView _equipmentIcon;
        
        public void Initialize(InventoryProxy inventory, TaskExecutor te = null)
        {
            this.model = inventory;
            switch (model.type) {
                case InventoryProxy.InventoryType.UNIT:
                    UpdateCharacterIcon();
                    break;
                case InventoryProxy.InventoryType.NONE:
                case InventoryProxy.InventoryType.GEM:
                case InventoryProxy.InventoryType.GOLD:
                case InventoryProxy.InventoryType.ITEM:
                case InventoryProxy.InventoryType.EQUIPMENT:
                    UpdateInventoryIcon();
                    break;
                // Types not listed draw no icon.
                default:
                    break;
            }
        }
        
        private void UpdateInventoryIcon()
        {
            // The icon is created lazily and then reused, so a recycled cell updates its existing
            // icon.
            if (_inventoryIcon == null) {
                _inventoryIcon = InventoryIconView.Create(_iconContainer);
                _inventoryIcon.Initialize(model);
            } else {
                _inventoryIcon.UpdateData(model);
            }
        }
        
        private void UpdateCharacterIcon()
        {
            if (_characterIcon == null) {
                _characterIcon = CharacterIconView.Create(_iconContainer.gameObject);
                // The entry's inventory is cast to Unit, so a UNIT entry must hold a Unit or the
                // cast throws; the same second argument of 1 is passed on creation and on update.
                _characterIcon.Initialize(new UserCharacterProxy((Unit)model.inventory,1));
            } else {
                _characterIcon.UpdateData(new UserCharacterProxy((Unit)model.inventory, 1));
            }
        }
    }
}

/*
 * Result dialog listing what was just received. Init writes a summary of the inventory list into
 * the reward label and makes the close button submit the dialog; back does the same.
 * SetAlertActive switches between the alert label and the info label, and the scene turns the
 * alert on for the overflow list.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;

#endregion

namespace Game.Scene.PresentBox
{
    public class PresentBoxReceiveDialogView : DialogView
    {
        [UnityEngine.SerializeField]
        private InteractionView _closeButton;
        [UnityEngine.SerializeField]
        private UILabel _reward;
        [UnityEngine.SerializeField]
        private UILabel _alert;
        [UnityEngine.SerializeField]
        private UILabel _info;

        /// <summary>
        /// Kept from Init. The summary text is built from the argument directly, not from this
        /// field.
        /// </summary>
        private List<InventoryProxy> _inventoryProxyList;

        public static PresentBoxReceiveDialogView Create(List<InventoryProxy> inventoryProxyList)
        {
            string filePath = "Scene/PresentBox/PresentBoxReceiveDialog";
            
            PresentBoxReceiveDialogView original = UnityEngine.Resources.Load<PresentBoxReceiveDialogView>(filePath);
            PresentBoxReceiveDialogView instance = UnityEngine.Object.Instantiate(original);
            instance.Init(inventoryProxyList);
            return instance;
        }

        public void Init(List<InventoryProxy> inventoryProxyList)
        {
            _inventoryProxyList = inventoryProxyList;
            _reward.text = GetRecieveText(inventoryProxyList);
            _closeButton.tappedAction += obj => { Submit(new DialogResult()); };
        }

        public void SetAlertActive(bool active)
        {
            // Exactly one of the two labels is active after this call.
            _alert.SetActive(active);
            _info.SetActive(!active);
        }

        public override void OnBack()
        {
            _closeButton.Tap();
        }

        private string GetRecieveText(List<InventoryProxy> inventoryProxyList)
        {
            // A null or empty list gives an empty reward label.
            if (inventoryProxyList.IsNullOrEmpty())
            {
                return string.Empty;
            }

            // A single item reads "name quantity label", e.g. "Potion 3L" for name Potion,
            // quantity 3, label L.
            if (inventoryProxyList.Count == 1)
            {
                InventoryProxy inventoryProxy = inventoryProxyList[0];
                return string.Format("{0} {1}{2}",
                    inventoryProxy.name,
                    inventoryProxy.quantity,
                    inventoryProxy.GetLabel()
                );
            }
            else
            {
                // Several items are grouped by InventoryType, one line per type, in the order
                // Enum.GetValues returns (ascending underlying value).
                InventoriesProxy inventoriesProxy = new InventoriesProxy(inventoryProxyList);
                StringBuilder text = new StringBuilder();
                foreach (InventoryProxy.InventoryType type in
                   Enum.GetValues(typeof(InventoryProxy.InventoryType)))
                {
                    if (type == InventoryProxy.InventoryType.NONE)
                    {
                        continue;
                    }

                    int quantity;
                    string appendRule;
                    // Gold and gem lines show the value from GetInventoryQuantity. Every other
                    // type shows GetInventoryCount followed by 点, so a count of 2 becomes "<type
                    // name> 2点".
                    if (type == InventoryProxy.InventoryType.GOLD ||
                        type == InventoryProxy.InventoryType.GEM)
                    {
                        quantity = inventoriesProxy.GetInventoryQuantity(type);
                        appendRule = "{0} {1}";
                    }
                    else
                    {
                        quantity = inventoriesProxy.GetInventoryCount(type);
                        appendRule = "{0} {1}点";
                    }

                    // Types whose value is zero get no line, so a list holding only gold yields a
                    // single line.
                    if (quantity == 0)
                    {
                        continue;
                    }

                    // AppendLine leaves a trailing newline after the last line.
                    text.AppendLine(
                        string.Format(
                            appendRule,
                            type.GetName(),
                            quantity)
                    );
                }

                return text.ToString();
            }
        }
    }
}

/*
 * Confirmation dialog for a gacha-ticket present. It shows the ticket's inventory icon and uses
 * the base yes/no handling. Back navigation is ignored, so only the buttons close it. Create
 * builds it from a prefab, and the caller then calls Init.
 */
#region

using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master.Entity;
using UnityEngine;
using UnityEngine.Assertions;

#endregion

namespace Game.Scene.PresentBox
{
    public class PresentBoxGachaTicketDialogView : ConfirmDialogView
    {
        [SerializeField] private UIWidget _iconContainer;
        public static  PresentBoxGachaTicketDialogView Create()
        {
            return PrefabInstantiate.Create<PresentBoxGachaTicketDialogView>(
                "Scene/PresentBox/PresentBoxGachaTicketDialog"
            );
        }

        public void Init(UserPresentProxy userPresent)
        {
            // With a null present, no button handlers are attached and no icon is drawn.
            if (userPresent == null)
            {
                return;
            }

            _yesButton.tappedAction += OnYes;
            _noButton.tappedAction += OnNo;
            if (_iconContainer != null)
            {
                // A new icon is made on every Init, so a second Init adds another icon as well as
                // another pair of button handlers.
                InventoryIconView icon = InventoryIconView.Create(_iconContainer);
                icon.UpdateData(userPresent.inventory);
            }
        }

        protected override void OnYes(InteractionView obj)
        {
            base.OnYes(obj);
        }

        protected override void OnNo(InteractionView obj)
        {
            base.OnNo(obj);
        }

        /// <summary>
        /// このダイアログは戻れないようにする
        /// </summary>
        public override void OnBack()
        {
        }
    }
}

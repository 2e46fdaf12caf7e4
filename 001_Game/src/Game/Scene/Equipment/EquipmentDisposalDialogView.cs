/*
 * A confirmation dialog, built from either the sell or the craft prefab, with separate rarity and
 * level warning labels; callers create it, call SetParam, push it onto the dialog stack and read
 * the yes or no result.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master;
using Master.Entity;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Equipment
{
    public class EquipmentDisposalDialogView : CommonConfirmDialogView
    {
        [SerializeField]
        private UILabel _rarityAlertLabel;
        [SerializeField]
        private UILabel _levelAlertLabel;

        public static EquipmentDisposalDialogView CreateSell()
        {
            return PrefabInstantiate.Create<EquipmentDisposalDialogView>("Scene/UI/Equipment/SellAlertDialogView");
        }

        public static EquipmentDisposalDialogView CreateCraft()
        {
            return PrefabInstantiate.Create<EquipmentDisposalDialogView>("Scene/UI/Equipment/CraftAlertDialogView");
        }

        /// <summary>
        /// Each flag only toggles its own label, so passing both false hides both warnings.
        /// </summary>
        public void SetParam(bool rarity_alert, bool level_alert)
        {
            _rarityAlertLabel.enabled = rarity_alert;
            _levelAlertLabel.enabled = level_alert;
        }
    }
}

/*
 * The dialog shown after crafting equipment, which inherits the common notify dialog. Create
 * instantiates the prefab. SetParam puts the equipment name into the result text, places a small
 * icon at the anchor, and shows either the received label or the alert label.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;

namespace Game.Scene.Equipment
{
  public class EquipmentCraftResultDialogView : CommonNotifyDialogView
  {

    [SerializeField]
    private Transform _iconAnchor;
    [SerializeField]
    private UILabel _validLabel;
    [SerializeField]
    private UILabel _alertLabel;
    [SerializeField]
    private UILabel _resultLabel;

    public EquipmentCraftResultDialogView()
    {
    }

    public static EquipmentCraftResultDialogView Create()
    {
      return PrefabInstantiate.Create<EquipmentCraftResultDialogView>("Scene/UI/Equipment/EquipmentCraftResultDialogView");
    }

    public void SetParam(global::Network.Api.UserEquipment user_equipment,TaskExecutor te, bool recieved)
    {
      // The label's current text is used as the format template, with the equipment name filling
      // {0}. The template is then overwritten by the result.
      _resultLabel.text = string.Format(_resultLabel.text, user_equipment.Equipment.name);

      var icon = UserEquipmentIconView.CreateSmall();
      icon.Initialize(user_equipment, te);
      icon.transform.ResetTo(_iconAnchor);

      // Exactly one of the two labels is shown, chosen by the recieved flag.
      _validLabel.enabled = recieved;
      _alertLabel.enabled = !recieved;
    }

  }
}

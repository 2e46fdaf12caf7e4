/*
 * One inventory slot that shows either an equipment icon or an empty placeholder. Only the
 * equipment id is kept. model looks up the current data in UserDataProxy on each access and
 * returns null while the id is 0. Initialize destroys the previous child before creating the new
 * one, so calling it again replaces the content.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using System;
using UnityEngine;

namespace Game.Scene.Equipment
{
  public class EquipmentAttachIconCell : Engine.Platforms.Unity.NGUI.InteractionView, IInventoryIconView<global::Network.Api.UserEquipment>
  {
    [PrefabReference]
    [SerializeField]
    private UserEquipmentIconView _equipmentSrc;
    [PrefabReference]
    [SerializeField]
    private InteractionView _emplySrc;

    private InteractionView _instance;
    private long _userEquipmentId;

    public EquipmentAttachIconCell()
    {
    }

    /// <summary>
    /// For a nonzero id, the lookup runs on every access, so it reflects the current user data.
    /// </summary>
    public global::Network.Api.UserEquipment model { get { return (_userEquipmentId == 0L) ? null : UserDataProxy.instance.GetUserEquipment(_userEquipmentId); } }

    public void Initialize(global::Network.Api.UserEquipment user_equipment, TaskExecutor te)
    {
      // Without this, calling Initialize again would stack a new child on top of the old one.
      if (null != _instance)
      {
        UnityEngine.Object.Destroy(_instance.gameObject);
      }
      if (user_equipment != null)
      {
        _userEquipmentId = user_equipment.user_equipment_id;

        var icon = UserEquipmentIconView.CreateLarge();
        icon.Initialize(user_equipment, te);
        _instance = icon;
      }
      else
      {
        // For an empty slot the stored id is cleared, so model returns null.
        _userEquipmentId = 0L;
        _instance = UnityEngine.Object.Instantiate(_emplySrc);
      }

      _instance.transform.ResetTo(this);
      _instance.inputTransfer = this;
      // The child is parented to the cell and drawn one depth step above it. Its taps are passed
      // on to this cell.
      _instance.DepthOffset(depth + 1);
      _instance.SetActive(true);
    }

    public void ShowDetail()
    {
      // The cast assumes that a non-null model means _instance is the equipment icon that
      // Initialize created for it.
      if (null != model)
      {
        ((UserEquipmentIconView)_instance).ShowDetail(null);
      }
    }

    public void Disable()
    {
      // Disable and Enable do nothing when the slot holds the empty placeholder.
      if (_instance is UserEquipmentIconView)
      {
        ((UserEquipmentIconView)_instance).Disable();
      }
    }

    public void Enable()
    {
      if (_instance is UserEquipmentIconView)
      {
        ((UserEquipmentIconView)_instance).Enable();
      }
    }
  }
}

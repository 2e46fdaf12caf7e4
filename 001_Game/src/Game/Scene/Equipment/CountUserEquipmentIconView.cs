/*
 * Builds an equipment icon with a count label. A wrapper prefab is loaded by path, which sets its
 * size, and the label is set to "×" plus the count, so 3 gives "×3". A large equipment icon is
 * then attached under the wrapper and passes its input on to it.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using UnityEngine;

namespace Game.Scene.Equipment
{
  public class CountUserEquipmentIconView : Engine.Platforms.Unity.NGUI.InteractionView
  {
    [PrefabReference]
    [SerializeField]
    private UserEquipmentIconView _iconPrefab;
    [SerializeField]
    private UILabel _countLabel;

    public CountUserEquipmentIconView()
    {
    }

    public static CountUserEquipmentIconView CreateSmall(global::Network.Api.UserEquipment user_equipment, int count, TaskExecutor te)
    {
      return Create("Scene/UI/InventoryIcon/CountUserEquipmentIconSmall", user_equipment, count, te);
    }

    public static CountUserEquipmentIconView CreateLarge(global::Network.Api.UserEquipment user_equipment, int count, TaskExecutor te)
    {
      return Create("Scene/UI/InventoryIcon/CountUserEquipmentIconLarge", user_equipment, count, te);
    }

    private static CountUserEquipmentIconView Create(string prefab_path, global::Network.Api.UserEquipment user_equipment, int count, TaskExecutor te)
    {
      var prefab = Resources.Load<CountUserEquipmentIconView>(prefab_path);
      var view = Instantiate(prefab);

      view._countLabel.text = "×" + count.ToString();

      // Both the small and the large wrapper hold the large inner icon; the only difference
      // between them is the wrapper prefab.
      var icon = UserEquipmentIconView.CreateLarge();
      icon.ResetTo(view.transform);
      icon.Initialize(user_equipment, te);
      // Taps on the inner icon are sent on to the wrapper, so tap handlers are attached to the
      // returned view.
      icon.inputTransfer = view;
      icon.SetActive(true);

      return view;
    }

    public void ResetTo(Transform parent)
    {
      transform.ResetTo(parent);
    }

    public void ResetTo(Transform parent, Vector2 offset)
    {
      transform.ResetTo(parent);
      // The offset is added after the reset, so it is applied relative to the new parent's origin.
      transform.localPosition += new Vector3(offset.x, offset.y, 0f);
    }
  }
}

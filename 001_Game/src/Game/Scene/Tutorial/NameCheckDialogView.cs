/*
 * Confirmation dialog showing a name; Initialize uses the label's prefab text as a format string
 * and replaces it, so it fills in only once.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Game.Scene.Tutorial
{
  public class NameCheckDialogView : CommonConfirmDialogView
  {
    [SerializeField] UILabel _name;

    public static NameCheckDialogView Create()
    {
      return PrefabInstantiate.Create<NameCheckDialogView>("Scene/Tutorial/NameCheckDialog");
    }

    public void Initialize(string name)
    {
      _name.text = string.Format(_name.text, name);
    }
  }
}

/*
 * Present list view that binds InventorySelectView to UserPresentProxy items drawn with
 * PresentBoxCell rows; it adds no members.
 */
#region

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

#endregion

namespace Game.Scene.PresentBox
{
    public class PresentBoxView : InventorySelectView<UserPresentProxy, PresentBoxCell>
    {
    }
}

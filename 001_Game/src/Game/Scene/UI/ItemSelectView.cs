/*
 * Binds the generic inventory select view to user items shown as small item icons, and adds no
 * members.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Network.Api;
using UnityEngine;

namespace Game.Scene.UI
{
	public class ItemSelectView : Game.Scene.UI.InventorySelectView<global::Network.Api.UserItem, UserItemIconSmallView>
	{
	}
}

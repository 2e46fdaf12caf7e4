/*
 * Detail dialog showing an item's name, flavor text and icon. The UserItem and UserMission
 * overloads each build an InventoryProxy and pass it to the proxy overload. That overload creates
 * the icon under _iconAnchor on the first call and reuses it afterwards.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game;
using Game.Scene;
using Game.Scene.UI;
using Engine.Platforms;
using DG.Tweening;
using Engine.Common;

namespace Game.Scene.UI
{
	public class MaterialDetailDialogView : CommonNotifyDialogView
	{
		[SerializeField] UILabel _itemName;
	    [SerializeField] UIWidget _iconAnchor;
		[SerializeField] UILabel _flavor;

		private InventoryIconView _icon;


		public static MaterialDetailDialogView Create()
		{
			MaterialDetailDialogView instance = PrefabInstantiate.Create<MaterialDetailDialogView> ("Scene/UI/MaterialDetailDialog");

			return instance;
		}

		public void Initialize(Model.Proxy.InventoryProxy inventory_proxy)
		{
			if(null == _icon)
			{
				_icon = InventoryIconView.Create (_iconAnchor);
			}
			_itemName.text = inventory_proxy.GetName ();
			_flavor.text = inventory_proxy.GetFlavor ();
			_icon.Initialize (inventory_proxy);
		}

		public void Initialize(global::Network.Api.UserItem user_item)
		{
			// The master item is looked up by item_id, and num becomes the quantity.
			Model.Proxy.InventoryProxy inventory = new Model.Proxy.InventoryProxy (Master.Items.GetById (user_item.item_id), user_item.num);
			Initialize (inventory);
		}

		public void Initialize(global::Network.Api.UserMission user_mission)
		{
			// The proxy is built from the mission's item_type, item_id and item_value.
			Model.Proxy.InventoryProxy inventory = new Model.Proxy.InventoryProxy (user_mission.mission.item_type, user_mission.mission.item_id, user_mission.mission.item_value);
			Initialize (inventory);
		}
	}
}

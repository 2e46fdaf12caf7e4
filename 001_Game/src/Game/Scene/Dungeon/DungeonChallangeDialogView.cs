/*
 * A confirmation dialog shown before a dungeon challenge. It displays the player's current dungeon
 * stamina and the value left after one is spent, both measured against the DUNGEON_STAMINA_MAX
 * constant. Create loads it from its prefab, Set fills both gauges, and back closes the dialog.
 */
using UnityEngine;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Network;
using Network.Api;
using Game.Scene.Chara;
using Game.Scene.UI;
using Game.Model.Proxy;
using Master;
using Master.Entity;

namespace Game.Scene.Dungeon{
	public class DungeonChallangeDialogView : CommonConfirmDialogView {
		[SerializeField] CountGaugeView _beforeStamina;
		[SerializeField] CountGaugeView _afterStamina;

		public static DungeonChallangeDialogView Create()
		{
			return PrefabInstantiate.Create<DungeonChallangeDialogView>("Scene/Dungeon/DungeonChallangeDialog");
		}

		public void Set()
		{
			int staminaMax = Consts.GetByName("DUNGEON_STAMINA_MAX").value_int;
			
			_beforeStamina.Set(Singleton<UserDataProxy>.instance.user.dungeon_stamina, staminaMax);
			// The preview deducts exactly one stamina, so with 3 stamina the after gauge shows 2
			// out of the max.
			_afterStamina.Set(Singleton<UserDataProxy>.instance.user.dungeon_stamina-1, staminaMax);
		}

		public override void OnBack(){
			// Pops only this dialog off the dialog stack.
			SingletonBehaviour<DialogStack>.instance.Pop(1);
		}		
	}
}

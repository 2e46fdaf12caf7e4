/*
 * A dialog for when dungeon stamina has run out. Create loads it from its prefab, Set shows the
 * gauge at zero of the given maximum, and back pops only this dialog.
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
	public class DungeonStaminaShortageDialogView : CommonConfirmDialogView {
		[SerializeField] CountGaugeView _stamina;

		public static DungeonStaminaShortageDialogView Create()
		{
			return PrefabInstantiate.Create<DungeonStaminaShortageDialogView>("Scene/Dungeon/DungeonStaminaShortageDialog");
		}

		public void Set(int stamina_max)
		{
			_stamina.Set(0, stamina_max);
		}

		public override void OnBack(){
			SingletonBehaviour<DialogStack>.instance.Pop(1);
		}		
	}
}

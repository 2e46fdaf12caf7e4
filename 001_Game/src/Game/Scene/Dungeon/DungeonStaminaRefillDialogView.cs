/*
 * A dialog for refilling dungeon stamina. It shows an empty stamina gauge against the given
 * maximum and, when the user holds the refill item, a small icon for that item placed at the
 * anchor. Back pops only this dialog.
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
	public class DungeonStaminaRefillDialogView : CommonConfirmDialogView {
		[SerializeField] CountGaugeView _stamina;
		// アイテム表示用の固定位置アンカー
		[SerializeField] Transform _anchor;

		public static DungeonStaminaRefillDialogView Create()
		{
			return PrefabInstantiate.Create<DungeonStaminaRefillDialogView>("Scene/Dungeon/DungeonStaminaRefillDialog");
		}

		public void Set(int stamina_max)
		{
			// The gauge is drawn at 0 of the given maximum.
			_stamina.Set(0, stamina_max);
			
			// No icon is created when the user has no refill item.
			if(Singleton<UserDataProxy>.instance.dungeonStaminaRefillUserItem != null){
				var view = UserItemIconSmallView.Create();
				view.ResetTo(_anchor);
				view.Initialize(Singleton<UserDataProxy>.instance.dungeonStaminaRefillUserItem);
			}
		}

		public override void OnBack(){
			SingletonBehaviour<DialogStack>.instance.Pop(1);
		}		
	}
}

/*
 * A confirmation dialog shown before starting a dungeon floor. Create loads it from its prefab.
 * Set draws the floor banner from a Description and writes each of up to three bonus rule group
 * names into its own label. Back pops only this dialog.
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
	public class DungeonFloorStartDialogView : CommonConfirmDialogView {
		[SerializeField] DungeonFloorBannerView _banner;
		[SerializeField] UILabel _rule1;
		[SerializeField] UILabel _rule2;
		[SerializeField] UILabel _rule3;

		public static DungeonFloorStartDialogView Create()
		{
			return PrefabInstantiate.Create<DungeonFloorStartDialogView>("Scene/Dungeon/DungeonFloorStartDialog");
		}

		public void Set(DungeonFloorBannerView.Description desc){
			_banner.Initialize(desc.dungeonFloor, desc.passed, desc.cleared);
			// A missing rule group leaves its label's existing text unchanged.
			if(desc.dungeonFloor.BonusRuleGroup1 != null){
				_rule1.text = desc.dungeonFloor.BonusRuleGroup1.name;
			}
			if(desc.dungeonFloor.BonusRuleGroup2 != null){
				_rule2.text = desc.dungeonFloor.BonusRuleGroup2.name;
			}
			if(desc.dungeonFloor.BonusRuleGroup3 != null){
				_rule3.text = desc.dungeonFloor.BonusRuleGroup3.name;
			}
		}

		public override void OnBack(){
			SingletonBehaviour<DialogStack>.instance.Pop(1);
		}		
	}
}

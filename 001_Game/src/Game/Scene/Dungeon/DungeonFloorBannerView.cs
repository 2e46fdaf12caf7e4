/*
 * A tappable banner for one dungeon floor that shows its name, treasure box sprite, an enemy
 * counter and a cleared mark. Description bundles the server floor data with the master floor,
 * looked up by floor_id, plus the passed and cleared flags; callers hand these on to Initialize.
 * Floors already passed are greyed out and stop accepting taps.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.UI;

namespace Game.Scene.Dungeon{
	public class DungeonFloorBannerView : InteractionView	{
		[SerializeField] UILabel _floorName;
		[SerializeField] UISprite _treasureSprite;
		[SerializeField] CountGaugeView _lesserEnemy;
		[SerializeField] CountGaugeView _greaterEnemy;
		[SerializeField] GameObject _cleared;

		public class Description{
			public global::Network.Api.Floor floor;
			public Master.Entity.DungeonFloor dungeonFloor;
			public bool passed;
			public bool cleared;

			public Description(global::Network.Api.Floor floor, bool passed, bool cleared){
				this.floor = floor;
				this.passed = passed;
				this.cleared = cleared;
				// Uses the Dictionary indexer, so an unknown floor_id throws KeyNotFoundException.
				this.dungeonFloor = Master.DungeonFloors.Dictionary[floor.floor_id];
			}
		}

		public void Initialize(Master.Entity.DungeonFloor dungeon_floor, bool passed, bool cleared){
			_floorName.text = dungeon_floor.floor_name;
			// treasure_box_quality is used directly as an index into the sprite name table.
			_treasureSprite.spriteName = Constants.treasureBoxSpriteNames[dungeon_floor.treasure_box_quality];
			// A colour of 1 fills the lesser counter and empties the greater one, and any other
			// value does the reverse. Both counters are out of 3, so an enemy_appearance_number of
			// 2 shows 2 of 3.
			if(dungeon_floor.enemy_appearance_color == 1){ // 小カウンタ
				_lesserEnemy.Set(dungeon_floor.enemy_appearance_number, 3);
				_greaterEnemy.Set(0,0);
			}else{ // 大カウンタ
				_greaterEnemy.Set(dungeon_floor.enemy_appearance_number, 3);
				_lesserEnemy.Set(0,0);
			}
			if(null != _cleared){
				_cleared.SetActive(cleared);
			}

			// 挑戦済みのとき
			if(passed){

				// The grey tint covers every UISprite under the banner, including the counters and
				// the treasure sprite.
				var coloredChildren = GetComponentsInChildren<UISprite>();
				foreach(var i in coloredChildren){
					i.color = Color.gray;
				}

				// Disabling the collider stops taps on a passed floor.
				boxCollider.enabled = false;
			}else{
				// Setting every sprite back to white restores the colours when a banner is
				// reinitialized as not passed.
				var coloredChildren = GetComponentsInChildren<UISprite>();
				foreach(var i in coloredChildren){
					i.color = Color.white;
				}

				boxCollider.enabled = true;
			}
		}
	}
}

/*
 * Displays a treasure count as "× " followed by the quantity, for example "× 3", and skips a
 * missing label.
 */
using UnityEngine;
using DG.Tweening;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master;
using Master.Entity;


namespace Game.Scene.Dungeon{
	public class DungeonFloorResultTresureCell : MonoBehaviour {
		[SerializeField] UILabel _quantity;

		public void Init(int quantity){
			if(_quantity != null){
				_quantity.text = "× " + quantity.ToString();
			}
		}
	}
}

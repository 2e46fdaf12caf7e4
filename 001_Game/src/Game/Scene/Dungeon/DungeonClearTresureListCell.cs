/*
 * A treasure list cell that shows a treasure box sprite for the enemy category, with an item icon
 * concealed behind it. Init sets the box sprite, builds a countable icon with a frame chosen by
 * GetBaseSpriteName, and leaves the content transparent. ShowTween then shrinks the box away and
 * pops the content in, so Init must run before the tween is played.
 */
using UnityEngine;
using DG.Tweening;
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Platforms.Unity.NGUI;
using Master;
using Master.Entity;


namespace Game.Scene.Dungeon{
	public class DungeonClearTresureListCell : InteractionView {
		[SerializeField] UISprite _box;
		[SerializeField] UIWidget _content;
		[SerializeField] UIWidget _iconContainer;

		public void Init(TreasureProxy treasureProxy){
			if(treasureProxy == null)
				return;
			if(_content != null)
				_content.alpha = 0;

			if(_box != null)
				_box.spriteName = treasureProxy.enemyCategoryType.GetSpriteName();

			if(_iconContainer != null){
				var view = InventoryIconView.CreateCountable2(_iconContainer);
				view.UpdateData(treasureProxy);
				view.SetBaseSprite(GetBaseSpriteName(treasureProxy));;
			}
		}

		public string GetBaseSpriteName(TreasureProxy treasureProxy){
			var inventory = treasureProxy.inventory;
			// Non-item treasures and treasures with no inventory use the default frame.
			if (treasureProxy.type != InventoryProxy.InventoryType.ITEM || inventory == null){
				return "frm_list_item_s";
			}

			var item = inventory as Item;
			// Only character-point items get the alternate frame.
			if (item.type == ItemType.CHARACTER_POINT){
				return "frm_list_item_s3";
			}else{
				return "frm_list_item_s";
			}
		}

		public Tween ShowTween(){
			if(_content == null || _box == null)
				return DOTween.Sequence();

			var seq = DOTween.Sequence();
			_box.transform.localScale = Vector3.one;
			_content.alpha = 1;
			_content.transform.localScale = Vector3.zero;


			// Appended steps run one after another: the box shrinks to zero over 0.1s, then the
			// content scales from zero to full size over 0.2s with an overshoot, for 0.3s in
			// total.
			seq.Append(
				_box.transform
				.DOScale(Vector3.zero, 0.1f)
				.SetEase(Ease.OutQuad)
			);
			seq.Append(
				_content.transform
				.DOScale(Vector3.one, 0.2f)
				.SetEase(Ease.OutBack)
			);

			return seq;
		}
	}
}

/*
 * Recipe picker list that also shows a selection count.
 */
using UnityEngine;
using Game.Scene.UI;
using Master.Entity;
#pragma warning disable 0219
#pragma warning disable 0649

namespace Game.Scene.Equipment
{
	public class EquipmentRecipeSelectView : InventorySelectView<EquipmentRecipe, RecipeBannerView> {


		[SerializeField]
		UILabel _countNum;

		public void SetCount(int count, int max){

			// Formats the count as count slash max; for example, 3 and 10 give "3/10".
			_countNum.text = "" + count + "/" + max;
		}



		}

}

/*
 * Shows the type name of the cell data's battler unit.
 */
using UnityEngine;

namespace Game.Scene.Battle
{
	public class UnitOrderView : MonoBehaviour
	{
		[SerializeField]
		private UILabel labelOrder;

		public void SetCurrentData(UnitStatusCellData data)
		{
			labelOrder.text = data.battler.unit.Type.name;
		}
	}
}

/*
 * Price-tag overlay that stays hidden from Awake until UpdateView shows it with a formatted
 * number.
 */
using UnityEngine;

namespace Game.Scene.Equipment
{
	public class NamedUserEquipmentSelectCursorView : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private UILabel _num;
		private void Awake()
		{
			gameObject.SetActive(false);
		}

		public void UpdateView(int num)
		{
			gameObject.SetActive(true);
			// "N0" adds group separators and no decimals. For example, 1500 appears as 1,500 with
			// comma grouping.
			_num.text = num.ToString("N0");
		}
	}
}

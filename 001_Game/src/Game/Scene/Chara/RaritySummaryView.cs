/*
 * Shows a unit's rarity icon and the maximum level of that rarity. The icon is created in Awake,
 * so Set must not run before this component has awoken.
 */
namespace Game.Scene.Chara
{
	using Master;
	using Master.Entity;
	using global::Network.Api;
	using Game.Scene.UI;
	using UnityEngine;

	public class RaritySummaryView : MonoBehaviour
	{
		#region private
		[SerializeField]
		private Transform _rarityAnchor;
		[SerializeField]
		private UILabel _level;
		private RarityIconView _rarityIconView;
		#endregion
		#region functions
		void Awake()
        {
			_rarityIconView = RarityIconView.Create(0, _rarityAnchor, 164);
        }
		public void Set(Unit unit)
        {
			_rarityIconView.UpdateRarity(unit);
			_level.text = UnitRarities.GetById(unit.rarity).level_max.ToString();
        }

		#endregion
	}
}

/*
 * Shows a unit's rarity summary beside the summary of the unit it evolves into. Set records
 * _before's layout position on the first call only. It then either hides _after and centres
 * _before at x 0, or restores the recorded position and fills _after.
 */
namespace Game.Scene.Chara
{
	using UnityEngine;
	using Game.Scene.UI;
	using Master.Entity;

	public class EvolveSummaryView : ContentsView
	{
		#region private
		[SerializeField]
		private RaritySummaryView _before;
		[SerializeField]
		private RaritySummaryView _after;
		private Vector3 _beforePosition;
		private bool _beforePositionSaved;
		#endregion
		#region functions
		public void Set(Master.Entity.Unit unit)
        {
			if(!_beforePositionSaved)
			{
				_beforePosition = _before.transform.localPosition;
				_beforePositionSaved = true;
			}
			_before.Set(unit);
			// An id of 0, or one missing from Master.Units, counts as having no evolution target.
			if(unit.evolved_unit_id == 0 || !Master.Units.Dictionary.ContainsKey(unit.evolved_unit_id))
            {
				_after.gameObject.SetActive(false);
				var p = _before.transform.localPosition;
				p.x = 0;
				_before.transform.localPosition = p;
			}
			else
            {
				_after.gameObject.SetActive(true);
				_before.transform.localPosition = _beforePosition;
				_after.Set(Master.Units.Dictionary[unit.evolved_unit_id]);
			}

        }
		#endregion
	}
}

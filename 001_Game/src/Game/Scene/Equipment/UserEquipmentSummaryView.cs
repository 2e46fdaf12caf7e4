/*
 * Fills a stats panel for one user equipment item. Set wraps the item in an EquipmentProxy and
 * writes its name, level, exp progress, stats and flavor text. It then replaces the small
 * equipment icon under its anchor and, when a unit wears the item, adds an icon of that unit. The
 * TaskExecutor is created in Awake, handed to the equipment icon and executed every frame in
 * Update. Set may be called again for another item because it destroys the icons it made before.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.Asset;

using Network.Api;
using Game.Model.Proxy;
using Game.Scene.Chara;

namespace Game.Scene.Equipment
{
	public class UserEquipmentSummaryView : MonoBehaviour
	{
		[SerializeField]
		private UILabel _ItemNameLabel;
		[SerializeField]
		private UILabel _LvValue;
		[SerializeField]
		private UILabel _LvPercentageValue;
		[SerializeField]
		private UISlider _ExpSlider;
		[SerializeField]
		private UILabel _HpValue;
    	[SerializeField]
		private UILabel _StrValue;
    	[SerializeField]
		private UILabel _DefValue;
    	[SerializeField]
		private UILabel _MDefValue;
    	[SerializeField]
		private UILabel _MovValue;
    	[SerializeField]
		private UILabel _AgiValue;
		[SerializeField]
		private UILabel _MpInitialValue;
		[SerializeField]
		private UILabel _MpMaxValue;
        [SerializeField]
		private UILabel _MasteryValue;
		[SerializeField]
		private UILabel _DescriptionLabel;
		[SerializeField]
		private Transform _equipmentAnchor;
		[SerializeField]
		private Transform _unitAnchor;

		private TaskExecutor _te;

		private UserEquipmentIconView _equipmentIcon;
		private CharacterIconView _unitIcon;

        private void Awake()
        {
			_te = new TaskExecutor();
        }

		public void Set(UserEquipment user_equipment)
		{
			EquipmentProxy info = EquipmentProxy.CreateByUserEquipment(user_equipment);

			_ItemNameLabel.text = info.name;
			_LvValue.text = info.level.ToString();
			{
				// Fraction of the current level's required exp already earned; for example, exp
				// 150 of 600 fills the slider to 0.25.
				var value = (float)info.exp / (float)info.currentLevelRequireExp;
				// Below max level, the label shows the remaining exp after a fixed prefix,
				// formatted with group separators: 600 - 150 gives "450", and 1234 gives "1,234".
				// At max level it shows "Max".
				if (info.level < info.maxLevel) {
					_LvPercentageValue.text = "あと" + (info.currentLevelRequireExp - info.exp).ToString("N0");
				} else {
					_LvPercentageValue.text = "Max";
				}
				_ExpSlider.Set(value, true);
			}
			_HpValue.text = info.hp.ToString();
			_StrValue.text = info.strength.ToString();
			_DefValue.text = info.defence.ToString();
			_MDefValue.text = info.magicalDefence.ToString();
			_MovValue.text = info.movementValue.ToString();
			_AgiValue.text = info.agility.ToString();
			_MpMaxValue.text = info.mp_max.ToString();
			_MpInitialValue.text = info.mp_initial.ToString();
			_MasteryValue.text = info.mastery.ToString();
			_DescriptionLabel.text = info.model.flavor;
			
			// The old icon is destroyed first so that repeated Set calls do not stack icons under
			// the anchor.
			if (null != _equipmentIcon) {
				Object.Destroy(_equipmentIcon.gameObject);
			}
			_equipmentIcon = UserEquipmentIconView.CreateSmall();
			_equipmentIcon.Initialize(user_equipment, _te);
			_equipmentIcon.ResetTo(_equipmentAnchor);
			
			// The old unit icon is removed even when the new item is not worn, so an unworn item
			// shows no unit.
			if (null != _unitIcon) {
				Object.Destroy(_unitIcon.gameObject);
			}

			// Only a positive user_unit_id gets a unit icon, drawn at 75% scale and shifted by a
			// depth offset of 12.
			if (0 < user_equipment.user_unit_id)
			{
				UserCharacterProxy user_unit_proxy = Singleton<UserDataProxy>.instance.GetUserCharacterProxy(user_equipment.user_unit_id);
				_unitIcon = CharacterIconView.Create(_unitAnchor.gameObject);
				_unitIcon.UpdateData(user_unit_proxy);
				_unitIcon.transform.localScale = 0.75f * Vector3.one;
				_unitIcon.DepthOffset(12);
			}
		}

        /// <summary>
        /// Runs queued work on the executor shared with the equipment icon, once per frame.
        /// </summary>
        private void Update()
        {
            if (_te != null)
            {
                _te.Execute();
            }
        }
	}
}

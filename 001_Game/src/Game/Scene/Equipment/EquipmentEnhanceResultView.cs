/*
 * Shows the equipment being enhanced: its name, flavor text and icon, the icon of the unit holding
 * it, and a before/after parameter summary. Initialize builds the display and two proxies from the
 * same equipment. UpdateView then applies the exp gain to the after proxy only, so the summary
 * compares the current stats with the preview.
 */
using UnityEngine;
using Network.Api;
using Game.Scene.UI;
using Game.Model.Proxy;
using Engine.Common;
using System.Linq;
using Game.Scene.Chara;
using Engine.Platforms.Unity;
#pragma warning disable 0219
#pragma warning disable 0649

namespace Game.Scene.Equipment
{
	public class EquipmentEnhanceResultView : ContentsView
	{

		[SerializeField]
		ParameterSummaryView _paramView;

		[SerializeField]
		UILabel _descriptionLabel;
		[SerializeField]
		UILabel _equipmentNameLabel;
		[SerializeField]
		UISprite _unitAnchor;
		[SerializeField]
		Transform _equipmentIconAnchor;
		
		EquipmentProxy _before;
		EquipmentProxy _after;
		/// <summary>
		/// Its own executor, driven in Update, runs the icon's tasks.
		/// </summary>
		TaskExecutor _te;

		UserEquipmentIconView _icon;
		CharacterIconView _unitIcon;

		public UserEquipmentIconView equipmentIcon
		{
			get{ return _icon; }
		}

		public void Initialize(UserEquipment user_equipment)
		{
			var equipment = user_equipment.Equipment;

			_before = EquipmentProxy.CreateByUserEquipment (user_equipment);
			_after = EquipmentProxy.CreateByUserEquipment (user_equipment);
			
			_paramView.SetCurrent (_before);
			_paramView.SetUpdated (_after);

			_equipmentNameLabel.text = equipment.name;
			_descriptionLabel.text = equipment.flavor;

			if (null != _icon )
				Destroy (_icon.gameObject);

			_te = new TaskExecutor();

			// アイコン
			
			if (null != _icon)
				Destroy (_icon.gameObject);

			_icon = UserEquipmentIconView.CreateSmall();
			_icon.Initialize(user_equipment, _te);
			_icon.ResetTo (_equipmentIconAnchor, new Vector2 (-53, 58));

			// Finds the highest widget depth under this view so the icon can be drawn above it.
			int depth_max = 0;

			foreach (var widget in GetComponentsInChildren<UIWidget> ())
			{
				depth_max = Mathf.Max(depth_max, widget.depth);
			}
			
			_icon.DepthOffset (depth_max);

			// 所属ユニット
			if (null != _unitIcon)
				Destroy (_unitIcon.gameObject);

			// A unit icon appears only when the equipment is held by a unit, which means a
			// positive id.
			if (0 < user_equipment.user_unit_id) 
			{
				var ownerUnit = Singleton<UserDataProxy>.instance.GetUserCharacterProxy (user_equipment.user_unit_id);
				_unitIcon = CharacterIconView.Create(_unitAnchor.gameObject);
				_unitIcon.UpdateData(ownerUnit);

				_unitIcon.transform.localScale = 0.75f * Vector3.one;
				_unitIcon.DepthOffset (130);
			}
		}

		public void UpdateView(int diff_exp)
		{
			// Always starts from the original level and exp, so repeated calls don't stack; a gain
			// of 0 previews the current state.
			_after.Upgrade (_before.level, _before.exp + diff_exp);
			_paramView.SetUpdated (_after);
		}

		void Update()
		{
			if (_te != null)
				_te.Execute();
		}
		
	}

}

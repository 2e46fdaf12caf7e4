/*
 * Lets the player pick material equipment for enhancement from all owned equipment except the
 * target. Initialize copies the existing selection as ids and fills the list view. Tapping an icon
 * toggles its id, but a new pick is refused with an error sound when the limit is reached, when
 * the preview is already at maximum level, or when the item is locked or held by a unit. Each
 * change runs UpdateView, which refreshes the costs and the stat preview. The submit button turns
 * the ids back into equipment for the callback.
 */
using UnityEngine;
using Game.Scene.UI;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using System.Linq;
using System;
using Engine.Platforms.Unity;
using Network.Api;
using Game.Model.Proxy;
using System.Collections.Generic;
using Engine.Sound;
#pragma warning disable 0219
#pragma warning disable 0649

namespace Game.Scene.Equipment
{
	public class EquipmentEnhancerSelectView : ContentsView
	{
		[SerializeField]
		ParameterSummaryView _param;

		[SerializeField]
		InteractionView _submit;
		[SerializeField]
		SelectListView _select;

		[SerializeField]
		EnhancerSelectionInfoView _info;
		
		[SerializeField]
		NamedUserEquipmentSelectCursorView _NamedUserEquipmentSelectCursor;


		SelectListViewHandler<UserEquipment, UserEquipmentIconView> _selectHandler;

		Action<List<UserEquipment>> _onSubmit;

		/// <summary>
		/// Selected material ids. This is a separate list, so the caller sees changes only through
		/// the submit callback.
		/// </summary>
		List<long> _selectedList;
		EquipmentProxy _before;
		EquipmentProxy _after;

		TaskExecutor _te;

		void Start()
		{
			// The executor is created in Start and driven by Update.
			_te = new TaskExecutor ();

			_submit.tappedAction += OnSubmit;
		}


		public void Initialize(UserEquipment user_equipmnet, List<UserEquipment> selected_list,  System.Action<List<UserEquipment>> on_submit)
		{
			var equipment = user_equipmnet.Equipment;
			_before = EquipmentProxy.CreateByUserEquipment (user_equipmnet);
			_after = EquipmentProxy.CreateByUserEquipment (user_equipmnet);
			_selectedList = selected_list.ConvertAll<long> ((UserEquipment input) => { return input.user_equipment_id; } );
			_onSubmit = on_submit;

			_param.SetCurrent (_before);
			_param.SetUpdated (_after);


			// マテリアル用のアイテム選択		
			var list = new List<UserEquipment>(Singleton<UserDataProxy>.instance.userEquipment);
			// Removes the target so it cannot be chosen as its own material.
			list.Remove (user_equipmnet);

			_selectHandler = new SelectListViewHandler<UserEquipment, UserEquipmentIconView>(_select);

			_selectHandler.SetSort (EquipmentSortDialogView.Prefab (), "enhancer");
			_selectHandler.Init (_te, list, 
				(UserEquipmentIconView icon) => {

				// A long press shows details. The callback's flag decides whether the icon is
				// deselected and disabled, or re-enabled when it is not held by a unit.
				icon.longTappedAction += (InteractionView obj) => {
					icon.ShowDetail( (bool l)=>{
						if(l)
						{
							if (_selectedList.Contains (icon.userEquipmentId))
							{
								_selectedList.Remove (icon.userEquipmentId);
								DelCursor(icon);
							}
							icon.Disable();
						}
						else
						{
							if(icon.model.user_unit_id == 0 )
								icon.Enable();
						}

					UpdateView ();

				});
				
				};
				// Locked or unit-held items are shown disabled. The cursor below mirrors whether
				// the id is already selected, because cells can be re-created.
				if( icon.model.locked || 0 < icon.model.user_unit_id )
				{
					icon.Disable();
				}
				else
				{
					icon.Enable();

				}


				if (_selectedList.Contains (icon.userEquipmentId))
				{
					SetCursor(icon);
				}
				else
				{
					DelCursor(icon);
				}

			},
				(UserEquipmentIconView icon) => {

					 // A second tap on a selected item deselects it, skipping all of the checks
					 // below.
					 if (_selectedList.Contains (icon.userEquipmentId))
					{
						_selectedList.Remove (icon.userEquipmentId);


							Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_back, 1f);

						DelCursor(icon);
					}

						else
					{
						if (Constants.equipmentEnhancerSelectionMax <= _selectedList.Count)
						{
							Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_ng, 1f);
							return;
						}

						// Once the preview already reaches maximum level, further materials are
						// rejected.
						if (_after.level == _after.maxLevel)
						{
							Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_ng, 1f);
							return;
						}

							if (icon.model.locked)
						{
							Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_ng, 1f);
							return;
						}

							if (0 < icon.model.user_unit_id)
						{
							Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_ng, 1f);
							return;
						}

							Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_ok_s, 1f);

						_selectedList.Add (icon.userEquipmentId);
						SetCursor (icon);
					}
					UpdateView ();

				}).OnPressAction ((InteractionView arg1, UserEquipment arg2) => {


					Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_touch, 1f);

				});



			UpdateView ();
		}


		void UpdateView()
		{
			var costs = new List<int>();

			foreach (var i in _selectedList) 
			{
				// Adds one entry per selected id, and each entry is the target equipment's own
				// enhancement cost.
				costs.Add (_before.userEquipment.Equipment.enhancement_cost_golds);
			}

			_info.UpdateView (costs);


			int diff_exp = 0;
			for( int i=0; i<_selectedList.Count; ++i )
			{
				// Looks up each id again to get its exp; for example, ids worth 30 and 70 preview
				// a gain of 100 over the original exp.
				diff_exp += Singleton<UserDataProxy>.instance.GetUserEquipment  (_selectedList[i]).Equipment.exp;
			}

			
			_after.Upgrade (_before.level, _before.exp + diff_exp);

			_param.SetUpdated (_after);
		}

		void Update()
		{
			if (_te != null)
				_te.Execute();
		}



		void DelCursor(UserEquipmentIconView icon){

			var cursor = icon.GetComponentInChildren<NamedUserEquipmentSelectCursorView> ();
			if (null != cursor)
				Destroy (cursor.gameObject);
		}

		void SetCursor(UserEquipmentIconView icon){


			// Removing any cursor first keeps at most one cursor per icon.
			DelCursor (icon);
			var cursor = GameObject.Instantiate (_NamedUserEquipmentSelectCursor);
			cursor.gameObject.SetActive (true);
			cursor.transform.ResetTo (icon);
			// The cursor shows the exp this material would give.
			cursor.UpdateView (icon.model.Equipment.exp);


		}

		/// <summary>
		/// Resolves each id through the user data, in selection order, before handing the list
		/// over.
		/// </summary>
		void OnSubmit(InteractionView obj)
		{
			var list = new List<UserEquipment>();
			foreach (var i in _selectedList) 
			{
				list.Add (Singleton<UserDataProxy>.instance.GetUserEquipment(i));
			}

			_onSubmit (list);
		}

	}
}

/*
 * Lets the player pick owned equipment to sell and gathers the chosen user-equipment ids for a
 * submit callback. Initialize copies the user's equipment, sets up the list handler with the
 * equipment sort dialog and a count-versus-capacity counter, and wires the icon setup and tap
 * handlers. Every path that changes the selection also adds or removes the icon's price cursor and
 * calls UpdateView, which keeps the submit button enabled only while something is selected. Locked
 * equipment and equipment with a positive user_unit_id cannot be selected, and the selection is
 * capped at Constants.equipmentSellSelectionMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Scene.UI;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Equipment
{
	public class EquipmentSellView : Game.Scene.UI.ContentsView
	{
		[SerializeField]
		private NamedUserEquipmentSelectCursorView _NamedUserEquipmentSelectCursor;
		[SerializeField]
		private Engine.Platforms.Unity.NGUI.InteractionView _SubmitButton;
		[SerializeField]
		private Game.Scene.UI.SelectListView _selectView;
		[SerializeField]
		private SellSelectionInfoView _selectionInfo;
		private Game.Scene.UI.SelectListViewHandler<global::Network.Api.UserEquipment, UserEquipmentIconView> _selectViewHandler;
		private System.Action<System.Collections.Generic.List<long>> _onSubmit;
		private Engine.Common.TaskExecutor _te;
		/// <summary>
		/// Ids of the selected user equipment. This same list instance is handed to _onSubmit.
		/// </summary>
		private System.Collections.Generic.List<long> _selected;
		private void Start()
		{
			_SubmitButton.tappedAction += OnSubmit;
		}

		public void Initialize(System.Action<System.Collections.Generic.List<long>> on_submit)
		{
			_onSubmit = on_submit;
			_te = new Engine.Common.TaskExecutor();
			_selected = new System.Collections.Generic.List<long>();
			// The list is a copy of the proxy's array, so the handler works on the items as they
			// were at Initialize.
			System.Collections.Generic.List<global::Network.Api.UserEquipment> equipments = new System.Collections.Generic.List<global::Network.Api.UserEquipment>(Singleton<UserDataProxy>.instance.userEquipment);
			_selectViewHandler = new Game.Scene.UI.SelectListViewHandler<global::Network.Api.UserEquipment, UserEquipmentIconView>(_selectView);
			_selectViewHandler.emptyText = "装備を所持していません";
			_selectViewHandler.SetSort(EquipmentSortDialogView.Prefab(), "sell");
			// Both delegates read live proxy values each time they run, so the counter shows the
			// current equipment count against equipment_max.
			_selectViewHandler.SetCounterFunc(() => Singleton<UserDataProxy>.instance.userEquipment.Length, () => Singleton<UserDataProxy>.instance.user.equipment_max);
			_selectViewHandler.Init(_te, equipments, (UserEquipmentIconView icon) =>
			{
				// A long tap opens the detail view. Locking the item there removes it from the
				// selection along with its cursor, then disables it. Unlocking re-enables it only
				// when user_unit_id is 0.
				icon.longTappedAction += delegate(Engine.Platforms.Unity.NGUI.InteractionView obj)
				{
					icon.ShowDetail((bool locked) =>
					{
						if (locked)
						{
							if (_selected.Contains(icon.userEquipmentId))
							{
								_selected.Remove(icon.userEquipmentId);
								DelCursor(icon);
							}
							icon.Disable();
						}
						else if (icon.model.user_unit_id == 0L)
						{
							icon.Enable();
						}
						UpdateView();
					});
				};
				// Any positive user_unit_id disables the icon, the same as a locked item.
				if (icon.model.locked || 0L < icon.model.user_unit_id)
				{
					icon.Disable();
				}
				else
				{
					icon.Enable();
				}
				// The cursor is restored from _selected, so an icon set up again still shows
				// whether it is selected.
				if (_selected.Contains(icon.userEquipmentId))
				{
					SetCursor(icon);
				}
				else
				{
					DelCursor(icon);
				}
			}, (UserEquipmentIconView icon) =>
			{
				if (_selected.Contains(icon.userEquipmentId))
				{
					_selected.Remove(icon.userEquipmentId);
					Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_back, 1f);
					DelCursor(icon);
				}
				else
				{
					// A new selection is refused with the NG sound if the cap is already reached,
					// if the item is locked, or if it has a positive user_unit_id. Deselecting is
					// never refused, even at the cap.
					if (Constants.equipmentSellSelectionMax <= _selected.Count)
					{
						Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ng, 1f);
						return;
					}
					if (icon.model.locked)
					{
						Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ng, 1f);
						return;
					}
					if (0L < icon.model.user_unit_id)
					{
						Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ng, 1f);
						return;
					}
					Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1f);
					_selected.Add(icon.userEquipmentId);
					SetCursor(icon);
				}
				UpdateView();
			}).OnPressAction((Engine.Platforms.Unity.NGUI.InteractionView arg1, global::Network.Api.UserEquipment arg2) =>
			{
				Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f);
			});
			// The selection starts empty, so this first call disables the submit button.
			UpdateView();
		}

		private void UpdateView()
		{
			_selectionInfo.UpdateView(_selected);
			if (0 < _selected.Count)
			{
				_SubmitButton.GetComponent<ButtonTweener>().Enable();
			}
			else
			{
				_SubmitButton.GetComponent<ButtonTweener>().Disable();
			}
		}

		private void OnSubmit(Engine.Platforms.Unity.NGUI.InteractionView obj)
		{
			// Passes the live selection list rather than a copy.
			_onSubmit(_selected);
		}

		private void DelCursor(UserEquipmentIconView icon)
		{
			NamedUserEquipmentSelectCursorView cursor = icon.GetComponentInChildren<NamedUserEquipmentSelectCursorView>();
			if (cursor != null)
			{
				Destroy(cursor.gameObject);
			}
		}

		private void SetCursor(UserEquipmentIconView icon)
		{
			// Any existing cursor is removed first, so an icon never carries two cursors.
			DelCursor(icon);
			NamedUserEquipmentSelectCursorView cursor = Instantiate(_NamedUserEquipmentSelectCursor);
			cursor.gameObject.SetActive(true);
			TransformExtension.ResetTo(cursor.transform, icon);
			// The cursor shows the sell price of the equipment's master entry.
			cursor.UpdateView(icon.model.Equipment.sell_price);
		}
	}
}

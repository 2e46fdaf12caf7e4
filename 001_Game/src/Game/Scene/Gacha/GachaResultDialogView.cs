/*
 * Builds the dialog that lists the rewards of one draw. For each entry in rewardList it creates an
 * icon by reward type: unit, item or equipment. It lays the icons out in the grid and adds a halo
 * over units above rarity 4. Unit icons whose matching entry in conversionResultListRaw is
 * non-null animate into their spirit item icon. Other unit icons open the player's character
 * detail when tapped. Create must be called before Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Model.Proxy;
using Game.Scene.Chara;
using Game.Scene.Equipment;
using Game.Scene.UI;

using Network.Api;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Game.Scene.Gacha
{ 
	public class GachaResultDialogView : CommonNotifyDialogView
	{
		/////////////////////////////////////////////////////////////////////
		// Field

		[SerializeField]
		private UIGrid _grid;

		/// <summary>
		/// Prefab cloned once for each unit reward above rarity 4. The clone is moved under the
		/// dialog root after the grid is laid out.
		/// </summary>
		[SerializeField]
		private GameObject _halo;

		/////////////////////////////////////////////////////////////////////
		// Method			

		public static GachaResultDialogView Create()
		{
			// Instantiates the dialog prefab from this resource path and returns its
			// GachaResultDialogView component.
			GachaResultDialogView view = PrefabInstantiate.Create<GachaResultDialogView>("Scene/Gacha/GachaResultDialog");
			return view;
		}


		// call after Create()
		public void Initialize(CharacterConvertProxy gacha_draw)
		{
			{
				// Collects every created cell so all of them can be moved into the grid in one
				// pass after the loop, followed by a single Reposition.
				var work = new List<UnityEngine.Transform>();

				var halo_list = new List<UnityEngine.Transform>();
				// The index i is also used to read conversionResultListRaw, so that list is
				// expected to line up entry by entry with rewardList.
				for (int i = 0; i<gacha_draw.rewardList.Count; ++i)
				{
					InventoryProxy inventoryProxy = gacha_draw.rewardList[i];
					if (inventoryProxy.type == InventoryProxy.InventoryType.UNIT)
					{
						// The cell starts under this dialog's own object and is moved into the
						// grid later with the other cells.
						CharacterIconCell cell = CharacterIconCell.Create(gameObject);

						Master.Entity.Unit unit = Master.Units.GetById(inventoryProxy.id);

						cell.Initialize(new UserCharacterProxy(unit, 1), null);
						// A non-null conversion entry marks this unit reward as converted. Its
						// icon gets the flip animation instead of a tap handler.
						if(gacha_draw.conversionResultListRaw[i] != null)
						{
							StartCoroutine(SwapSoulTransit(cell, unit));
						}
						else
						{
							// On tap, scans the player's units for the first with the same unit_id
							// and pushes its detail dialog. If no unit matches, the tap does
							// nothing. Closing the detail pops one dialog.
							cell.tappedAction += (InteractionView obj) =>
							{
								foreach (var uu in Singleton<UserDataProxy>.instance.userUnits)
								{
									if (uu.unit_id == unit.id)
									{
										var detail = CharacterDetailView.Create();
										var ucp = new UserCharacterProxy(Singleton<UserDataProxy>.instance.GetUserCharacterProxy(uu.user_unit_id));
										detail.Initialize(ucp);
										SingletonBehaviour<DialogStack>.instance.PushInstance(detail, (DialogResult res) =>
											{
												SingletonBehaviour<DialogStack>.instance.Pop(1);
											});
										break;
									}
								}
							};
						}

						// Only rarity 5 and above gets a halo. For example, rarity 5 passes (4 <
						// 5) and rarity 4 does not.
						if (4 < unit.rarity)
						{
							var halo = GameObject.Instantiate(_halo);
							// Attaches the halo clone at the cell's icon instance so it sits over
							// that icon.
							halo.transform.ResetTo(cell.iconInstance);

							halo_list.Add(halo.transform);
						}

						// Names the cell object after the unit and its rarity, e.g. a rarity 5
						// unit gets its name followed by " 5".
						cell.gameObject.name = unit.name + " " + unit.rarity;
						work.Add(cell.transform);
					}
					else if (inventoryProxy.type == InventoryProxy.InventoryType.ITEM)
					{
						UserItemIconSmallView cell = UserItemIconSmallView.Create();
						cell.Initialize(new UserItem(inventoryProxy.id, inventoryProxy.quantity), null);

						work.Add(cell.transform);
					}
					else if (inventoryProxy.type == InventoryProxy.InventoryType.EQUIPMENT)
					{
						UserEquipmentIconView cell = UserEquipmentIconView.CreateSmall();

						// Builds a UserEquipment only to drive the icon. Only the reward id varies
						// and every other constructor argument is fixed.
						UserEquipment ue = new UserEquipment(
							0,
							inventoryProxy.id,
							false,
							0,
							1,
							0,
							false,
							0
						);

						cell.Initialize(ue, null);

						work.Add(cell.transform);
					}
				}

				// Cells are parented only after all are created, so one Reposition call arranges
				// the full set.
				foreach (Transform obj in work)
				{
					obj.ResetTo(_grid);
				}
				_grid.Reposition();

				// Halos are reparented to the dialog root after layout. Setting Transform.parent
				// keeps the world position, so each halo stays where its icon ended up.
				foreach (Transform obj in halo_list)
				{
					obj.transform.parent = transform;
					obj.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Overlays the unit's spirit item icon at zero horizontal scale. After one second, the
		/// unit icon is squashed to zero width over 0.25 s, then the spirit icon widens to full
		/// width over 0.25 s, which gives a flip effect.
		/// </summary>
		private IEnumerator SwapSoulTransit(CharacterIconCell icon, Master.Entity.Unit unit)
		{
			InventoryIconView iv = InventoryIconView.Create(icon.widget);
			InventoryProxy ip = new InventoryProxy(unit.SpiritItem, unit.spirit_item_value);
			iv.Initialize(ip, null);
			iv.transform.localScale = new UnityEngine.Vector3(0.0f, 1.0f, 1.0f);
			// Places the overlay half the icon's width to the right and half its height down from
			// the icon widget's origin.
			iv.transform.localPosition = new UnityEngine.Vector3((float)(icon.width / 2), (float)((icon.height / 2) * -1), 0.0f);

			yield return new WaitForSeconds(1.0f);

			DG.Tweening.DOTween.To(
				(float pNewValue) =>
				{
					icon.iconInstance.transform.localScale = new UnityEngine.Vector3(pNewValue, 1.0f, 1.0f);
				},
				1.0f,
				0.00f,
				0.25f);

			// This wait equals the first tween's duration, so the second tween starts only once
			// the unit icon has fully collapsed.
			yield return new WaitForSeconds(0.25f);

			DG.Tweening.DOTween.To(
				(float pNewValue) =>
				{
					iv.transform.localScale = new UnityEngine.Vector3(pNewValue, 1.0f, 1.0f);
				},
				0.00f,
				1.0f,
				0.25f);
		}
	}
}

/*
 * Drives the equipment enhancement screen. Initialize stores the target equipment, the task
 * executor and the back callback, then ShowBase shows the result panel and the selected-list
 * panel. Tapping the source slot swaps to the material picker, whose choice comes back through
 * OnSourceSelected, which trims the list and refreshes both panels. Submit sends the enhance
 * request; on success the selected icons fly to the target icon, a result animation plays, and the
 * equipment is reloaded before returning to the base view or, at maximum level, to the back
 * action. _selectedList is the shared selection that every step reads or replaces.
 */
using UnityEngine;
using System.Collections;
using Game.Scene.UI;
using Network.Api;
using Game.Model.Proxy;
using Game.Network;
using System.Collections.Generic;
using Engine.Common;
using System.Linq;
using System;
using Game.Scene.Chara;
using Engine.Platforms.Unity;
using Engine.Sound;
using Engine.Platforms.Unity.NGUI.Dialog;
using DG.Tweening;
#pragma warning disable 0219
#pragma warning disable 0649

namespace Game.Scene.Equipment
{
	public class EquipmentEnhanceBase : MonoBehaviour {

		[SerializeField]
		EquipmentEnhanceResultView _enhance;
		[SerializeField]
		SelectedEnhancerListView _selected;
		[SerializeField]
		EquipmentEnhancerSelectView _enhancerSelect;

		UserEquipment _userEquipment;
		/// <summary>
		/// Current material selection: created empty in Initialize, replaced by OnSourceSelected
		/// and cleared after a successful enhance.
		/// </summary>
		List<UserEquipment> _selectedList;
		[SerializeField]
		Animator _anim;

		Action _onBack;
		TaskExecutor _te;

		/// <summary>
		/// Prepares all three panels for transitions before Initialize shows or hides them.
		/// </summary>
		void Awake()
		{
			_enhance.PrepareTransition ();
			_selected.PrepareTransition ();
			_enhancerSelect.PrepareTransition ();
		}

		public void Initialize( UserEquipment user_equipment, TaskExecutor te, Action on_back )
		{
			_userEquipment = user_equipment;
			_te = te;
			_onBack = on_back;
			_selectedList = new List<UserEquipment>();
			ShowBase ();
		}

		void ShowBase()
		{
			// Sums the exp each selected material gives; for example, two items worth 100 and 50
			// give a preview gain of 150.
			int diff_exp = 0;
			for (int j = 0; j < _selectedList.Count; ++j)
			{
				diff_exp += _selectedList [j].Equipment.exp;
			}

			_enhance.Initialize (_userEquipment);
			_selected.Initialize (_userEquipment, OnTapSource, OnSubmit, _te);
			_selected.UpdateView (_selectedList);
			_enhance.UpdateView (diff_exp);
			_enhance.Show ();
			_selected.Show ();
			_enhancerSelect.Hide (false);
			// While this view is up, the scene back button leaves the screen through the caller's
			// callback.
			SceneBackButtonView.SetBack (_onBack);

		}

		public void Hide()
		{
			_enhance.Hide(false);
			_selected.Hide(false);
			_enhancerSelect.Hide (false);
			_selected.Clear ();
		}

		public IEnumerator HideTransition()
		{
			// Without an executor from Initialize there is nowhere to run the transitions, so
			// nothing is hidden.
			if (_te == null)
			{
				yield break;
			}

			var pe = new ParallelExecutableTask ();
			pe.AddTask (new CoroutineTask(_enhance.HideTransition(null, false), 0));
			pe.AddTask (new CoroutineTask(_selected.HideTransition(null, false), 0));
			pe.AddTask (new CoroutineTask(_enhancerSelect.HideTransition(null, false), 0));
			_te.AddTask (pe);

			// Waits until all three hide transitions have finished before clearing the selected
			// list view.
			while (pe.status == TaskStatus.Execute)
				yield return null;

			_selected.Clear ();
		}

		void OnTapSource()
		{
			Singleton<SoundPlayer>.instance.PlaySe (SoundPlayer.SeType.se_touch, 1f);
			_enhancerSelect.Initialize (_userEquipment, _selectedList, OnSourceSelected);
			_enhance.Hide ();
			_selected.Hide ();
			_enhancerSelect.Show ();
			// While the picker is open, back returns to the base view instead of leaving the
			// screen.
			SceneBackButtonView.SetBack (ShowBase);
		}

		void OnSourceSelected(List<UserEquipment> list)
		{
			int diff_exp = 0;

			for( int i=0; i<list.Count; ++i )
			{
				diff_exp += list[i].Equipment.exp;
			}

			var proxy = EquipmentProxy.CreateByUserEquipment (_userEquipment);
			// Asks the proxy what Upgrade returns for the current level with the current exp plus
			// the total material exp; a positive result starts the trimming below.
			int diff_level = proxy.Upgrade(proxy.level, proxy.exp + diff_exp);

			if (0 < diff_level)
			{
				var new_list = new List<UserEquipment>(list);

				// Works on a copy sorted by material exp with the Sort extension, so the list
				// passed in stays untouched until it is replaced below.
				new_list = new_list.Sort(true,
					(UserEquipment obj) => { return obj.Equipment.exp; } 
				);

				int old_exp_total = 0 ;
				bool is_over = false;
				
								int now_exp = new_list[0].Equipment.exp;
				// Drops materials from the front while the exp dropped so far plus the next item's
				// exp stays below diff_level. Each dropped item's exp is taken off the preview
				// gain, and is_over records that at least one item was dropped.
				while (old_exp_total + now_exp < diff_level && 0 < new_list.Count )
				{

					old_exp_total += now_exp;
					new_list.RemoveAt(0);
					diff_exp -= now_exp;

										if (0 < new_list.Count )
					{

						now_exp = new_list[0].Equipment.exp;
					}

					is_over = true;

				}
				list = new_list;	
				
				if (is_over)
				{
					// Tells the player that some selections were removed; the dialog's callback
					// pops it.
					SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "最大経験値をこえた分のアイテム選択を解除しました" ,
					(DialogResult res) =>
					{
						SingletonBehaviour<DialogStack>.instance.Pop(1);
					});
					
				}
			}

			// The trimmed list becomes the shared selection that Submit sends.
			_selectedList = list;

			_enhance.UpdateView (diff_exp);
			_selected.UpdateView (list);
			_enhance.Show ();
			_selected.Show ();
			_enhancerSelect.Hide (false);
			
			SceneBackButtonView.SetBack (_onBack);
		}

		void OnSubmit()
		{
			StartCoroutine(Submit ());
		}

		IEnumerator Submit()
		{
			// Sends the target id and the ids of all selected materials, in selection order.
			var request = new EquipmentEnhanceRequest (_userEquipment.user_equipment_id, 
				_selectedList.ConvertAll<long> ((UserEquipment input) => { return input.user_equipment_id; } ).ToArray ());

			yield return StartCoroutine (Singleton<RequestProcessor>.instance.Request (request, () => {
				// Runs only after the request succeeds, passing on the bonus flag and the id to
				// reload.
				StartCoroutine (OnSuccess (request.GetResponse ().bonus, request.GetResponse ().user_equipment_id));
			}));

		}

		IEnumerator OnSuccess(bool bonus, long user_equipment_id)
		{
			// Input stays off from here until the result animation completes.
			UICameraSet.EnableUI (false);

			yield return Animation ();

			_anim.gameObject.SetActive (true);
			var state_name = "EnhanceResult";
			// A bonus plays the alternate result state.
			if (bonus)
			{
				state_name = "EnhanceResult2";
			}
			_anim.Play (state_name);

			_te.AddTask (new AnimationCompleteObserveTask(_anim, state_name,
				() => {
					
					UICameraSet.EnableUI (true);
					_anim.gameObject.SetActive(false);
					
					_selectedList.Clear ();

					// 情報が古いため新しい情報を取得しなおす
					_userEquipment = Singleton<UserDataProxy>.instance.GetUserEquipment(user_equipment_id);
					var proxy = EquipmentProxy.CreateByUserEquipment (_userEquipment);
					// At maximum level there is nothing left to enhance, so the screen is left
					// through _onBack after the notice; otherwise the base view is rebuilt with
					// the now empty selection.
					if (proxy.level == proxy.maxLevel)
					{
						SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "最大レベルに達しました" , (DialogResult  obj) =>
						{
							SingletonBehaviour<DialogStack>.instance.Pop(1);
							_onBack ();
						}); 
					}
					else
					{
						ShowBase ();
					}
				}));


		}

		IEnumerator Animation()
		{
			// Starts one fly-in effect per selected icon, 0.1 s apart, then waits 0.5 s more; with
			// three icons this takes about 0.8 s.
			for (int i = 0; i < _selected.cells.Count; ++i) {
				StartCoroutine (IconTransit (_selected.cells [i]));
				yield return new WaitForSeconds (0.1f);
			}
			yield return new WaitForSeconds (0.5f);
		}

		IEnumerator IconTransit(UserEquipmentIconView cell)
		{
			// Destroy is deferred to the end of the frame, so the cell's position can still be
			// read below.
			Destroy (cell.gameObject);

			GameObject trail = Resources.Load ("ui_eff_trail") as GameObject;
			GameObject trail_instance = Instantiate (trail, cell.transform.position, Quaternion.identity);
			trail_instance.transform.parent = this.transform;
			// Shifts the trail by a fixed local offset, then moves it over 0.3 s to the target
			// icon's parent.
			trail_instance.transform.localPosition += new Vector3 (+58, -80, 0);
			trail_instance.transform.localScale = Vector3.one;

			trail_instance.transform.DOMove (_enhance.equipmentIcon.transform.parent.position, 0.3f).SetEase (Ease.InQuart);

			yield return new WaitForSeconds (0.3f);

			GameObject gain = Instantiate (Resources.Load ("ui_eff_equip_enhance") as GameObject);
			gain.transform.ResetTo (_enhance.equipmentIcon.transform.parent);

			yield return new WaitForSeconds (0.1f);

			Destroy (trail_instance);

			// The trail is removed 0.1 s after the gain effect spawns; the gain effect itself is
			// removed 3 s later.
			Destroy (gain, 3);
		}

	}
}

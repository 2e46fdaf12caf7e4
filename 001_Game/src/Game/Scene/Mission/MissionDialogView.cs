/*
 * Runs the mission screen, which has three tabs: index 0 for DAIRY missions, 1 for NORMAL and 2
 * for EVENT. Initialize wires the tab group and the receive-all button and lights the per-tab
 * badges. Selecting a tab filters the user's mission list, drops unit missions whose unit is no
 * longer owned, sorts what remains, fills the scroll list and enables receive-all when any entry
 * is CLEAR. Receiving one or all missions sends a reward request, then shows
 * MissionRewardRecieveDialog. When that dialog closes, the tab stored in _recentTab is rebuilt and
 * the badges are recomputed from the user mission list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Engine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;

using Game.Network;
using Game.Utility;
using Game.Model.Proxy;

using Network.Api;

using Game.Scene.UI;

using Master;
using Master.Entity;

using Engine.Sound;

namespace Game.Scene.Mission
{
	public class MissionDialogView : DialogView
	{
		[SerializeField]
		private TabButtonGroup _tab;
		[SerializeField]
		private CachedListScroll _list;
		[SerializeField]
		private List<GameObject> _badge;
		[SerializeField]
		private UILabel _empty;
		[SerializeField]
		private InteractionView _recieveAllButton;

		private List<UserMission> _currentList;

		/// <summary>
		/// Index of the last built tab. Starting at 0 makes the first tab the initial one, and the
		/// reward-dialog callback reuses it to rebuild the same tab.
		/// </summary>
		private int _recentTab = 0;

		public static MissionDialogView Create()
		{
			return PrefabInstantiate.Create<MissionDialogView>("Scene/Mission/MissionDialog");
		}

		public void Initialize()
		{
			// _recentTab is passed as the tab the group starts on.
			_tab.Initialize(OnTabSelect, _recentTab);

			_recieveAllButton.tappedAction += OnRecieveAll;
			UpdateBadge();
		}

		/// <summary>
		/// Removes entries in place. Only the four unit rule types (UNIT_LEVEL, UNIT_AWAKEN_BOARD
		/// and their EVENT_ variants) are checked, each against the unit variation in rule_param_1.
		/// Every other rule type is kept.
		/// </summary>
		private void RemoveUnitType(List<UserMission> src)
		{
			src.RemoveAll(obj =>
			{
				//既にユニットを所持していないユニット系のユニット系ミッションは表示しない

				if (obj.mission.rule_type == MissionRuleType.UNIT_LEVEL)
				{
					if (!UserDataProxy.instance.HasVariationUnit(obj.mission.rule_param_1))
					{
						return true;
					}
				}

				if (obj.mission.rule_type == MissionRuleType.UNIT_AWAKEN_BOARD)
				{
					if (!UserDataProxy.instance.HasVariationUnit(obj.mission.rule_param_1))
					{
						return true;
					}
				}

				if (obj.mission.rule_type == MissionRuleType.EVENT_UNIT_LEVEL)
				{
					if (!UserDataProxy.instance.HasVariationUnit(obj.mission.rule_param_1))
					{
						return true;
					}
				}

				if (obj.mission.rule_type == MissionRuleType.EVENT_UNIT_AWAKEN_BOARD)
				{
					if (!UserDataProxy.instance.HasVariationUnit(obj.mission.rule_param_1))
					{
						return true;
					}
				}

				return false;
			});
		}

		/// <summary>
		/// Badge index matches tab index. A badge is lit when at least one mission of that type is
		/// CLEAR, meaning its reward is waiting. _badge needs at least three entries.
		/// </summary>
		private void UpdateBadge()
		{
			List<UserMission> userMissions = new List<UserMission>();

			userMissions = UserDataProxy.instance.userData.userMissionList.FindAll(obj => obj.mission.type == MissionType.DAIRY && obj.status == UserMissionStatusType.CLEAR);
			_badge[0].SetActive(0 < userMissions.Count);

			userMissions = UserDataProxy.instance.userData.userMissionList.FindAll(obj => obj.mission.type == MissionType.NORMAL && obj.status == UserMissionStatusType.CLEAR);
			_badge[1].SetActive(0 < userMissions.Count);

			userMissions = UserDataProxy.instance.userData.userMissionList.FindAll(obj => obj.mission.type == MissionType.EVENT && obj.status == UserMissionStatusType.CLEAR);
			_badge[2].SetActive(0 < userMissions.Count);
		}

		private void OnTabSelect(int index)
		{
			// An index outside 0 to 2 leaves this list empty and _empty unchanged.
			_currentList = new List<UserMission>();

			if (index == 0)
			{
				_currentList = UserDataProxy.instance.userData.userMissionList.FindAll(obj => obj.mission.type == MissionType.DAIRY);
				_empty.enabled = false;
			}
			else if (index == 1)
			{
				_currentList = UserDataProxy.instance.userData.userMissionList.FindAll(obj => obj.mission.type == MissionType.NORMAL);
				_empty.enabled = false;
			}
			else if (index == 2)
			{
				_currentList = UserDataProxy.instance.userData.userMissionList.FindAll(obj => obj.mission.type == MissionType.EVENT);
				// Only the event tab shows the empty label; the other tabs hide it even when they
				// have no entries.
				_empty.enabled = (0 == _currentList.Count);
			}

			// Filtering runs before sorting and before the CLEAR check, so hidden missions are
			// neither shown nor received.
			RemoveUnitType(_currentList);

			// Orders entries by group_id and then mission_id. The returned list replaces
			// _currentList.
			_currentList = _currentList.Sort(true,
				obj => obj.mission.group_id,
				obj => obj.mission_id
				);

			// The key "mission_" plus the index gives each tab its own list key, for example
			// "mission_2" for events.
			_list.Initialize(_currentList, (button, mission) =>
			{
				(button as MissionBannerView).Init(mission);
			}, "mission_" + index)
			.OnTapAction((button, mission) =>
			{
				// Taps on missions that are not CLEAR do nothing.
				if (mission.status == UserMissionStatusType.CLEAR)
				{
					Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
					StartCoroutine(Recieve(new List<UserMission>() { mission }));
				}
			}
			)
			.OnPressAction((button, mission) =>
			{
				if (mission.status == UserMissionStatusType.CLEAR)
				{
					Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch);
				}
			}
			);

			// Works on a copy so _currentList keeps all visible entries.
			List<UserMission> clearList = new List<UserMission>(_currentList);
			clearList.RemoveAll(obj => obj.status != UserMissionStatusType.CLEAR);

			_recieveAllButton.GetComponent<ButtonTweener>().SetEnable(0 < clearList.Count);

			_recentTab = index;
		}

		public override IEnumerator OnUnder()
		{
			yield break;
		}

		public override IEnumerator OnPeek()
		{
			yield break;
		}

		public override void OnBack()
		{
			Submit(new DialogResult());
		}

		//全受取
		private void OnRecieveAll(InteractionView button)
		{
			// Only CLEAR missions of the currently shown tab are sent; cleared missions in other
			// tabs stay untouched.
			List<UserMission> userMissionList = new List<UserMission>(_currentList);
			userMissionList.RemoveAll(obj => obj.status != UserMissionStatusType.CLEAR);
			StartCoroutine(Recieve(new List<UserMission>(userMissionList)));
		}

		//受取
		private IEnumerator Recieve(List<UserMission> user_mission_list)
		{
			// The request carries only the mission ids.
			var req = new MissionRewardReceiveRequest(user_mission_list.ConvertAll(input => input.mission_id).ToArray());

			// The callback runs once the request processor finishes. It pushes the reward dialog,
			// and that dialog's close handler pops it and refreshes this view.
			yield return Singleton<RequestProcessor>.instance.Request(req,
			() =>
			{
				var dialog = MissionRewardRecieveDialog.Create();
				dialog.Initialize(user_mission_list);
				DialogStack.instance.PushInstance(dialog, (obj) =>
				{
					DialogStack.instance.Pop();

					OnTabSelect(_recentTab);
					UpdateBadge();
				});

				foreach (var item in user_mission_list)
				{
					// Each received mission id is reported to AdjustWrapper.
					AdjustWrapper.instance.OnClearMission(item.mission_id);
				}
			}
			);
		}
	}
}

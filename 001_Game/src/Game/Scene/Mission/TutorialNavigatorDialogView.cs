/*
 * Lists the user's TUTORIAL missions in a scroll list. Tapping a CLEAR mission plays a sound and
 * requests its reward. Tapping an ENABLE mission hands its tutorial page id and param to the
 * caller's _onGoto. After the reward dialog closes, Initialize runs again with the same callback
 * so the list is rebuilt from current user data.
 */
using System;
using System.Collections;

using UnityEngine;

using Engine.Platforms.Unity.NGUI;

using Game.Network;
using Game.Utility;
using Game.Model.Proxy;

using Network.Api;
using Engine.Common;
using Engine.Platforms.Unity.NGUI.Dialog;

using Master;
using Master.Entity;
using Engine.Platforms.Unity;
using System.Collections.Generic;
using Engine.Sound;

namespace Game.Scene.Mission
{
	public class TutorialNavigatorDialogView : DialogView
	{
		[SerializeField]
		private CachedListScroll _list;

		/// <summary>
		/// Supplied by the caller and kept so the list can be rebuilt after a reward.
		/// </summary>
		private Action<String, int> _onGoto;

		public static TutorialNavigatorDialogView Create()
		{
			return PrefabInstantiate.Create<TutorialNavigatorDialogView>("Scene/Mission/TutorialNavigatorDialog");
		}

		public void Initialize(Action<String, int> on_goto)
		{ 
			_onGoto = on_goto;

			List<UserMission> userMissionList = UserDataProxy.instance.userData.userMissionList;
			userMissionList = userMissionList.FindAll(obj => obj.mission.type == MissionType.TUTORIAL);
			_list.Initialize(userMissionList, (button, mission) =>
			{
				// Each banner object gets a name that is distinct per mission id.
				button.gameObject.name = "tutorial_navigator_" + mission.mission_id;

				(button as MissionBannerView).Init(mission);
			}
			, "tutorial_navigator")
			.OnTapAction((button, mission) =>
			{
				if (mission.status == UserMissionStatusType.CLEAR)
				{
					Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
					StartCoroutine(Recieve(mission));
				}
				else if(mission.status == UserMissionStatusType.ENABLE)
				{
					// Missions with any other status ignore taps.
					_onGoto(mission.mission.tutorial_page_id, mission.mission.tutorial_page_param);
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

		private IEnumerator Recieve(UserMission user_mission)
		{
			var req = new MissionRewardReceiveRequest(new int[] {user_mission.mission_id});

			yield return Singleton<RequestProcessor>.instance.Request(req,
			() =>
			{
				var dialog = MissionRewardRecieveDialog.Create();
				dialog.Initialize(new List<UserMission>() { user_mission });
				DialogStack.instance.PushInstance(dialog, (obj) =>
				{
					DialogStack.instance.Pop();
					// Rebuilds the list with the stored callback.
					Initialize(_onGoto);
				});
			}
			);
		}
	}
}

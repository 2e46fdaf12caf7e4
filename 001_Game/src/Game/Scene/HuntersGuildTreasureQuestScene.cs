/*
 * Shows the quest list for one quest category taken from the scene request, and sends the player
 * to a quest when one is tapped. OnLoad creates the user-quests proxy. OnPrepare readies the
 * container's show transition. OnArrive reads the category, fills the title and list, wires the
 * sounds and navigation, then plays that transition, and OnLeave plays the hide transition.
 * OnArrive uses the proxy made in OnLoad, so OnLoad has to run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.MasterLegacy;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master.Entity;
using Network.Api;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
	public class HuntersGuildTreasureQuestScene : SceneTree.SceneObject
	{
		[SerializeField]
		private ContentsView _container;
		[SerializeField]
		private Game.Scene.Quest.QuestListView _questListView;
		[SerializeField]
		private UILabel _questListTitle;

		private UserQuestsProxy _userQuestsProxy;

		private void Start()
		{
		}

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			// The container is put into its pre-show state here so that the ShowTransition at the
			// end of OnArrive starts from it.
			_container.PrepareTransition();
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			_userQuestsProxy = new UserQuestsProxy();
			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			SceneTitleView.Hide();
			SceneBackButtonView.SetBack(new Action(OnBack), false);
			SingletonBehaviour<HeaderView>.instance.SetActive(true);
			SingletonBehaviour<FooterView>.instance.SetActive(true);

			// The first request argument is cast to int and converted with Enum.ToObject, which
			// does not check that the value is a defined QuestType.
			QuestType questType = (QuestType)Enum.ToObject(typeof(QuestType), (int)scene_request.GetArg(0));
			List<UserQuestProxy> questList = _userQuestsProxy.GetUserQuestProxyList(questType);
			// カテゴリ名の設定
			_questListTitle.text = questType.GetCategoryName();
			// クエスト一覧の設定
			_questListView.Init(questList, delegate(InteractionView _arg1, UserQuestProxy userQuestProxy)
			{
				Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1f);
				QuestService.GotoQuest(userQuestProxy, QuestViewType.HuntersGuildTresure);
				return;
			}, null).OnPressAction(delegate(InteractionView _arg1, UserQuestProxy _arg2)
			{
				Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f);
			});

			yield return _container.ShowTransition(null);
			yield break;
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			yield return _container.HideTransition(null, false);
			yield break;
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}
	}
}

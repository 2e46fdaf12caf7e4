/*
 * Transition scene between quest selection and battle. On arrival it reads the quest, battle and
 * resume flag from the scene arguments, builds a single-quest room driven by a task executor that
 * Update runs each frame, and sends game start. On leave it hides shared UI, downloads stage data
 * while showing progress and fades out. It then clears the home background and rebuilds actors for
 * the current deck. UI input is off from OnPrepare until the end of OnLeave.
 */
using System;
using System.Collections;

using UnityEngine;

using Network.Api;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;

using SceneTree;

using Game.Studio;
using Game.Quest;
using Game.Scene;
using Game.Scene.UI;
using Game.Stage;
using Game.Model.Proxy;

namespace Game.Scene
{
	public class StageLoadScene : SceneObject
	{
		private UserQuestProxy _userQuest;
		private UserBattle _battle;
		private bool _isResume;
		private TaskExecutor _executor;

		private void Start()
		{
		}
		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			UICameraSet.EnableUI(false);

			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			this._userQuest = scene_request.GetArg(0) as UserQuestProxy;
			this._battle = scene_request.GetArg(1) as UserBattle;
			// Arguments are positional: 0 is the quest, 1 the battle and 2 the resume flag. Index
			// 2 must hold a boxed bool for the cast to succeed.
			this._isResume = (bool)scene_request.GetArg(2);

			//	クエスト情報の取得
			string stage_id = this._userQuest.quest.stage_id;
			// A quest cleared at least once is flagged as a retry for the room.
			bool isRetry = this._userQuest.userQuest.clear_count > 0;

			//	ルームの生成
			this._executor = new TaskExecutor();
			SingleQuestRoom room = new SingleQuestRoom(this._executor, stage_id, isRetry, this._isResume, new QuestClearConditionProxy(this._userQuest.quest), "/Battle/Stage");
			room.SetBattle(this._battle);

			//	ゲーム開始の送信
			room.SendGameStart();

			yield break;
		}

		private void Update()
		{
			// The executor exists only after OnArrive; before that, Update does nothing.
			if(null != this._executor)
			{
				this._executor.Execute();
			}	
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			//	非表示
			SingletonBehaviour<HeaderView>.instance.SetActive(false);
			SingletonBehaviour<FooterView>.instance.SetActive(false);

			SceneTitleView.Hide();
			SceneBackButtonView.Hide();
			
			//	ホームからSelectStageへの遷移。
			if (TaskStatus.Execute == Singleton<HomeBackground>.instance.status)
			{
				// The home-to-world transition runs alongside the download only while the home
				// background is still executing.
				StartCoroutine(Singleton<HomeBackground>.instance.Transit(HomeBackground.TransitType.HomeToWorld));
			}


			//	バトルデータのダウンロード
			StartCoroutine(Singleton<StageAssetDownloader>.instance.LoadQuest(this._userQuest.quest.stage_id, this._battle));
			// The loop ends on completion or on error. Progress appears only after it rises above
			// zero, and the download view is hidden either way.
			while (!Singleton<StageAssetDownloader>.instance.completed && !Singleton<StageAssetDownloader>.instance.error)
			{
				if(0.0f < Singleton<StageAssetDownloader>.instance.progress)
				{
					SingletonBehaviour<DownloadView>.instance.Show(Singleton<StageAssetDownloader>.instance.progress);
				}

				yield return null;
			}
			SingletonBehaviour<DownloadView>.instance.Hide();

			//	背景・ヘッダ・フッタの折りたたみ
			yield return SingletonBehaviour<ScreenFade>.instance.StartFade(false, Constants.screenTransitDuration, null, 5100);

			SingletonBehaviour<BgView>.instance.HideAll();

			//	ホームをクリア
			Singleton<HomeBackground>.instance.Destroy();

			// With protection ended, all held contents are released. Each available deck member's
			// actor is then built in turn, each build awaited before the next, and protection
			// begins again before a final release.
			Singleton<ContentsManager>.instance.EndProtect();
			Singleton<ContentsManager>.instance.ReleaseAll();
			foreach(UserCharacterProxy item in Singleton<UserDataProxy>.instance.currentDeck.GetAvailableMemberList())
			{
				yield return Singleton<ContentsManager>.instance.BuildActorSafe(item.modelName, (actor) => { });
			}

			Singleton<ContentsManager>.instance.Dispose();
			Singleton<ContentsManager>.instance.BeginProtect();
			Singleton<ContentsManager>.instance.ReleaseAll();
			// Re-enables the UI input that OnPrepare disabled.
			UICameraSet.EnableUI(true);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		public override void OnBack()
		{
		}
	}
}

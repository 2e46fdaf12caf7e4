/*
 * Shows the outcome of an arena battle. OnArrive takes the QuestHistoryDescriptor from request
 * argument 0 and sends a battle-end request built from it. Its callback sets up the views and
 * queues them in a ContentsViewSequencer: first the result view, then tier-up and rank-up when
 * those flags are set. Each tap advances one step. When the queue is done, the player is either
 * offered a follow request for the opponent or sent to the arena scene. Leaving clears the scene
 * history and loads the home background for the current deck.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity;
using Game.Battle.Utility;
using Game.Quest;
using Game.Model.Proxy;
using Game.Scene.Arena;
using Game.Scene.Home;
using Game.Scene.Quest;
using Game.Scene.QuestResult;
using Game.Scene.UI;
using Master.Entity;
using Network.Api;

namespace Game.Scene
{
	public class ArenaResultScene : SceneTree.SceneObject
	{
		[SerializeField] private InteractionView _tapListener;
		[SerializeField] private UIWidget _nextLabel;
		[SerializeField] private ArenaResultView _arenaResultView;
		[SerializeField] private ArenaRankUpView _rankUpView;
		[SerializeField] private ArenaTierUpView _tierUpView;

		private ContentsViewSequencer _seq;

		private ArenaBattleEndProxy _battleEndProxy;

		void Start()
		{
		}

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			// Each tap starts ShowNext, which moves the sequencer forward by one view.
			this._tapListener.tappedAction += (v) => { this.StartCoroutine(this.ShowNext()); };
			this._arenaResultView.PrepareTransition();
			this._rankUpView.PrepareTransition();
			this._tierUpView.PrepareTransition();

			yield return SingletonBehaviour<ScreenFade>.instance.StartFade(
				true, Constants.screenTransitDuration, null, 5100);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			// header と footer を消す
			SceneTitleView.Hide();
			SceneBackButtonView.Hide();
			SingletonBehaviour<HeaderView>.instance.SetActive(false);
			SingletonBehaviour<FooterView>.instance.SetActive(false);

			// クエスト結果送信 //
			var questResult = (QuestHistoryDescriptor)scene_request.GetArg(0);
			// Only a null argument is caught here; an argument of another type fails earlier, in
			// the cast.
			if (questResult == null)
			{
				throw new System.Exception("QuestHistoryDescriptor is not found.");
			}
			var requestArena = questResult.CreateArenaBattleEndRequest();

			yield return Engine.Common.Singleton<Game.Network.RequestProcessor>.instance.Request(requestArena,
				(ArenaBattleEndProxy proxy) =>
				{
					this._battleEndProxy = proxy;

					this._arenaResultView.Init(proxy.beforeRank, proxy.afterRank, proxy.pointResult);

					this._rankUpView.Init(proxy.beforeRank.currentTier.name, proxy.afterRank.currentTier.name);

					this._tierUpView.Init(proxy.beforeRank.currentTier, proxy.afterRank.currentTier);

					// The flag is read once when the response arrives, and the completion action
					// below uses that captured value.
					var isFriendRequestAvailable = proxy.IsFriendRequestAvailable();

					this._seq = new ContentsViewSequencer(() =>
					{
						if (isFriendRequestAvailable)
						{
							// フレンド申請クエリ確認
							this.ShowFriendFollowDialog(proxy.opponentsProfile);
						}
						else
						{
							this.End();
						}
					});
					// The queue always starts with the result view. With both flags set it holds
					// three steps in the order result, tier-up, rank-up; with neither set it holds
					// only the result.
					this._seq.Add(this._arenaResultView);
					if (proxy.isTierUp)
					{
						this._seq.Add(this._tierUpView);
					}
					if (proxy.isRankUp)
					{
						this._seq.Add(this._rankUpView);
					}
					// クエスト情報を削除 //
					BattleDataSerializer.DeleteLocalSaveData();

					// Alpha is zeroed before the widget is activated, so the prompt fades in from
					// transparent over 0.2 seconds instead of flashing.
					this._nextLabel.alpha = 0f;
					this._nextLabel.SetActive(true);
					DOTween.ToAlpha(
						() => this._nextLabel.color,
						(color) => this._nextLabel.color = color,
						1f,
						0.2f);
					// The first step runs at once, without waiting for a tap.
					this.StartCoroutine(this.ShowNext());
				},
				true
			);
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			// With the history cleared, a back navigation cannot lead into this result scene
			// again.
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.HistoryClear();

			// The result view's leave transition runs on its own; only the background load is
			// waited for.
			this.StartCoroutine(this._arenaResultView.LeaveTransition());

			yield return Engine.Common.Singleton<HomeBackground>.instance.Load(
				Engine.Common.Singleton<UserDataProxy>.instance.currentDeck);
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override System.Collections.IEnumerator OnAbort(System.Exception e)
		{
			return base.OnAbort(e);
		}

		public override void OnBack()
		{
		}

		private IEnumerator ShowNext()
		{
			// Taps that arrive while a step is still showing are ignored.
			if (this._seq.isProcessing)
			{
				Debug.Log("連打ダメ、絶対！");
				yield break;
			}

			// Input stays off while a step is shown and comes back on only after the sequencer's
			// ShowNext completes.
			this._tapListener.enableInput = false;
			// When the sequencer reports its last step, the next prompt fades out over 0.2
			// seconds.
			if (this._seq.IsLastSequence())
			{
				DOTween.ToAlpha(
					() => this._nextLabel.color,
					(color) => this._nextLabel.color = color,
					0f, 0.2f);
			}

			yield return this._seq.ShowNext();
			this._tapListener.enableInput = true;
		}



		/// <summary>
		/// フレンド申請ダイアログを表示
		/// </summary>
		/// <param name="userProfile"></param>
		private void ShowFriendFollowDialog(UserProfile userProfile)
		{
			// ユーザプロフィールが取れてないときは、表示しない
			if (
				userProfile == null ||
				userProfile.user_id == 0
			)
			{
				// With no profile or a user_id of 0, the dialog is skipped and the arena scene
				// opens directly.
				this.End();
				return;
			}

			var view = HelperFollowDialogView.Create();
			view.Init(userProfile);

			// OKならリクエスト
			SingletonBehaviour<DialogStack>.instance.PushInstance(view, (result) =>
			{
				SingletonBehaviour<DialogStack>.instance.Pop();
				// Closing the dialog pops it first; any answer other than yes goes straight to the
				// arena scene.
				if (!((ConfirmDialogResult)result).isYes)
				{
					this.End();
					return;
				}


				this.StartCoroutine(this.FollowRequest(userProfile.user_id));
			});
		}

		/// <summary>
		/// フレンド申請リクエスト
		/// </summary>
		/// <param name="user_id"></param>
		/// <returns></returns>
		private IEnumerator FollowRequest(long user_id)
		{
			var follow_req = new global::Network.Api.FollowAddRequest(user_id);

			yield return Engine.Common.Singleton<Game.Network.RequestProcessor>.instance.Request(
				follow_req,
				() =>
				{
					// On success a notice is shown, and dismissing it pops the notice and leaves
					// for the arena scene.
					SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "フォローしました", (obj) =>
					{
						SingletonBehaviour<DialogStack>.instance.Pop();
						this.End();
					});
				}
			);

			// エラー
			if (follow_req.IsError())
			{
				// A follow-limit error also leads straight to the arena scene.
				if (follow_req.GetError().ApiErrorType == APIErrorType.FOLLOW_COUNT_OVER)
				{
					this.End();
				}
			}
		}

		/// <summary>
		/// ゲート画面に遷移する
		/// </summary>
		private void End()
		{
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Arena/");
		}
	}
}

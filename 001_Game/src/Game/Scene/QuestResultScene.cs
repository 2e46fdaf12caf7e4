/*
 * Runs the quest-result scene: it sends the finished quest to the server, then plays a tap-driven
 * sequence of result views and chooses the next scene. OnArrive calls SendResult. On success,
 * InitView builds a ContentsViewSequencer from the response, and ShowNext starts alongside
 * UnitAssetDownload. Each tap advances the sequencer, and input stays off until the step and any
 * pending asset download finish. When the sequence ends, a follow dialog may appear. Every exit
 * path reaches End, which picks a destination from the unlock state compared against the snapshot
 * taken on arrival.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Battle.Utility;
using Game.Model;
using Game.Model.Proxy;
using Game.Network;
using Game.Quest;
using Game.Scene.UI;
using Game.Studio;
using Network;
using Network.Api;
using SceneTree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Scene.QuestResult;
using Master.Entity;
using UnityEngine;

namespace Game.Scene
{
    /// <summary>
    /// クエスト結果発表シーン
    /// </summary>
    public class QuestResultScene : SceneObject
    {

        /// <summary>
        /// Taps on this view drive ShowNext, and ShowNext turns its input off while a step is
        /// playing.
        /// </summary>
        [SerializeField]
        private Engine.Platforms.Unity.NGUI.InteractionView _tapListener;

        /// <summary>
        /// 次のビューへ送るアイコン
        /// </summary>
        [SerializeField]
        private UIWidget _nextLabel;

        /// <summary>
        /// クエスト完了演出のView
        /// </summary>
        [SerializeField]
        private Game.Scene.QuestResult.ClearResultView _clearResultView;

        /// <summary>
        /// クエスト完了演出Viewのシンプル
        /// </summary>
        [SerializeField]
        private Game.Scene.QuestResult.ClearResultView _clearResultViewSimple;

        /// <summary>
        /// 経験値獲得演出のView
        /// </summary>
        [SerializeField]
        private Game.Scene.QuestResult.ExpResultView _expResultView;

        /// <summary>
        /// 武器精錬素材獲得演出のView
        /// </summary>
        [SerializeField]
        private Game.Scene.QuestResult.EquipmentMasteryResultView _equipmentMasteryResultView;

        /// <summary>
        /// ドロップ演出View
        /// </summary>
        private Game.Scene.QuestResult.DropResultView _dropResultView;

        /// <summary>
        /// Built only in InitView from a successful cleared response, and read by every ShowNext
        /// call.
        /// </summary>
        private Game.Scene.UI.ContentsViewSequencer _seq;

        private void Start()
        {
        }

        /// <summary>
        /// シーンの初期準備
        /// 演出などの下準備をする
        /// </summary>
        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            yield return base.OnPrepare(scene_request);
        }

        /// <summary>
        /// 演出の準備が終わったらクエストの完了結果をサーバーに送る
        /// </summary>
        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            // Each tap starts a new ShowNext coroutine, and the isProcessing check in ShowNext
            // drops taps that overlap a running step.
            _tapListener.tappedAction += (Engine.Platforms.Unity.NGUI.InteractionView obj) =>
            {
                StartCoroutine(ShowNext());
            };

            Engine.Common.Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut01_areamap");

            // 先に一旦すべて非表示にしておく
            this._clearResultView.PrepareTransition();
            // Every result view is hidden first, and only the ones InitView chooses are switched
            // on again.
            this._clearResultViewSimple.PrepareTransition();
            // Unlike the serialized views, the drop view is created at runtime under this scene's
            // GameObject.
            this._dropResultView = Game.Scene.QuestResult.DropResultView.Create(this.gameObject);
            this._dropResultView.PrepareTransition();
            this._expResultView.PrepareTransition();
            this._equipmentMasteryResultView.PrepareTransition();

            // The screen fades in only after all result views have been hidden.
            yield return Engine.Platforms.Unity.SingletonBehaviour<ScreenFade>.instance.StartFade(true, Constants.screenTransitDuration);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            // シーンタイトルを隠す
            SceneTitleView.Hide();
            // 戻るボタンを隠す
            Game.Scene.UI.SceneBackButtonView.Hide();
            // ヘッダーを消しておく
            Engine.Platforms.Unity.SingletonBehaviour<HeaderView>.instance.SetActive(false);
            // フッターを消しておく
            Engine.Platforms.Unity.SingletonBehaviour<FooterView>.instance.SetActive(false);

            // クエストクリアした時の更新系
            // - ユーザーアンロック
            Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.Snapshot();

            // 遷移時に渡した情報からクエスト結果を取得する
            var history = (Game.Quest.QuestHistoryDescriptor)scene_request.GetArg(0);

            // The server result must be fully handled before base.OnArrive continues the scene's
            // arrival.
            yield return SendResult(history);

            yield return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            // A tutorial destination only fades out. Every other destination also clears scene
            // history and reloads the home background.
            if (scene_request.toPath.EndsWith("Tutorial/"))
            {
                yield return Engine.Platforms.Unity.SingletonBehaviour<ScreenFade>.instance.StartFade(false, Constants.screenTransitDuration);
            } else
            {
                // シーンログをクリアしておく。これをしないと宝箱を開けて、ホームへ行くと、ホームの宝箱が開いた状態になる
                Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.HistoryClear();
                // Fade out first so the home background loads while the screen is hidden.
                yield return Engine.Platforms.Unity.SingletonBehaviour<ScreenFade>.instance.StartFade(false, Constants.screenTransitDuration);
                // The background loads for the current deck, then the screen fades back in.
                yield return Engine.Common.Singleton<HomeBackground>.instance.Load(Engine.Common.Singleton<UserDataProxy>.instance.currentDeck);
                yield return Engine.Platforms.Unity.SingletonBehaviour<ScreenFade>.instance.StartFade(true, Constants.screenTransitDuration);
            }
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }

        public override void OnBack()
        {
        }

        // クエスト結果送信
        private IEnumerator SendResult(Game.Quest.QuestHistoryDescriptor history)
        {
            //　結果送信処理
            var request = history.CreateQuestEndRequest();
            // The callback gets a QuestEndProxy built from the QuestEndResponse and decides the
            // whole flow of the scene.
            yield return Engine.Common.Singleton<RequestProcessor>.instance.Request<QuestEndRequest, QuestEndResponse, Game.Model.Proxy.QuestEndProxy>(
                request,
                (proxy) =>
                {
                    // 結果送信できた（→リザルトをクライアント側に保存しておく必要がなくなったので埋め込みデータを削除しておく)
                    BattleDataSerializer.DeleteLocalSaveData();

                    // クリアしていないなら終了
                    if (request.clear == false)
                    {
                        // A quest that wasn't cleared skips all result views and goes straight to
                        // End.
                        this.End();
                        return;
                    }

                    // ゲット済みUserUnlockを反映する
                    Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.MakeDiff(proxy.questId);

                    // 演出表示
                    this.InitView(proxy);

                    // 演出表示と同時に演出に必要なデータをDLする演出開始
                    StartCoroutine(this.ShowNext());
                    // Both coroutines run at once, and ShowNext waits on AssetInstaller after each
                    // step, so views can play while the reward unit assets download.
                    StartCoroutine(this.UnitAssetDownload(proxy));

                    // Updates review state and the ship quest flag from the same response once the
                    // views are started.
                    ReviewProxy.UpdateState(proxy.userQuest.userQuest);

                    HomeBackground.UpdateShipQuestFlag(proxy);
                },
                true
            );
        }

        /// <summary>
        /// 結果送信のレスポンスで表示用のViewを作成する
        /// </summary>
        private void InitView(Game.Model.Proxy.QuestEndProxy endQuestProxy)
        {
            // Evaluated once here and captured by the sequencer's completion callback below.
            var isFriendRequestAvailable = endQuestProxy.IsFriendRequestAvailable();
            // 順次ダイアログを表示するシーケンサーを作成し、挿入もしていく
            _seq = new ContentsViewSequencer(
                () =>
                {
                    if (isFriendRequestAvailable)
                    {
                        ShowFriendFollowDialog(endQuestProxy.helperProfile);
                    }
                    else
                    {
                        this.End();
                    }
                });

            // The quest type decides both which clear view is used and whether the drop,
            // experience and mastery views are added.
            var questType = endQuestProxy.userQuest.type;

            // クリア報酬がある場合は演出に挿入する
            if (endQuestProxy.clearReward != null && endQuestProxy.clearReward.id != 0)
            {

                // 初クリアの時は、演出を入れる
                if (questType == QuestType.MAIN_BATTLE || questType == QuestType.FREE)
                {
                    // MAIN_BATTLE and FREE quests get the full clear view. Every other type with a
                    // clear reward gets the simple one. A reward id of 0 counts as no reward.
                    this._clearResultView.SetActive(true);
                    this._clearResultView.Init(endQuestProxy);
                    this._seq.Add(this._clearResultView);
                }
                else
                {
                    this._clearResultViewSimple.SetActive(true);
                    this._clearResultViewSimple.Init(endQuestProxy);
                    this._seq.Add(this._clearResultViewSimple);
                }


            }

            // 演習　通常クエスト　ストーリークエストとベースレベルにかかわらないので分岐はパス
            switch (questType)
            {
                // Story quest types add no drop, experience or mastery views, so without a clear
                // reward the sequencer holds no views at all.
                case QuestType.MAIN_STORY:
                case QuestType.CHARA_STORY:
                case QuestType.HUNTER_TASK_STORY:
                    break;
                default:

                    // Views are added in display order: clear, drop, experience, then mastery.
                    // Drop and mastery appear only when the response has results for them.
                    if (endQuestProxy.HasDropResult())
                    {
                        this._dropResultView.SetActive(true);
                        this._dropResultView.Init(endQuestProxy);
                        this._seq.Add(this._dropResultView);
                    }

                    // 演出に突っ込んでいく
                    // 経験値
                    this._expResultView.SetActive(true);
                    // The experience view gets a new UserProxy wrapping the current user,
                    // alongside the end-quest data.
                    this._expResultView.Init(new UserProxy(Engine.Common.Singleton<UserDataProxy>.instance.user), endQuestProxy);
                    this._seq.Add(_expResultView);

                    // 武器精錬
                    if (endQuestProxy.HasEquipmentMasteryResult())
                    {
                        this._equipmentMasteryResultView.SetActive(true);
                        this._equipmentMasteryResultView.Init(endQuestProxy);
                        this._seq.Add(_equipmentMasteryResultView);
                    }
                    break;
            }
        }

        /// <summary>
        /// 画面タップで演出をコントロールする
        /// </summary>
        private IEnumerator ShowNext()
        {
            // Blocks a second tap while a step is still playing.
            if (this._seq.isProcessing)
            {
                Debug.Log("連打ダメ、絶対！");
                yield break;
            }

            // 入力を受け付けなくする
            this._tapListener.enableInput = false;

            // On the first step, with at least one view queued, the next-step label fades in from
            // transparent.
            if (this._seq.IsFirstSequence() && this._seq.viewCount > 0)
            {
                this._nextLabel.alpha = 0.0f;
                this._nextLabel.SetActive(true);
                DOTween.ToAlpha(() => this._nextLabel.color, color => this._nextLabel.color = color, 1.0f, 0.25f);
            }

            // On the last step the label fades out, since no further tap target follows.
            if (this._seq.IsLastSequence())
            {
                DOTween.ToAlpha(() => this._nextLabel.color, (color) => this._nextLabel.color = color, 0.0f, 0.2f);
            }

            // The next tap is enabled only after this step completes and the asset download below
            // finishes.
            yield return this._seq.ShowNext();

            // 演出ごとに必要なアセット読み込みが終わっていなかったらDLまで待つ
            while (!AssetInstaller.instance.completed)
            {
                // The download indicator shows only once progress is above zero.
                if (0.0f < AssetInstaller.instance.progress)
                {
                    Engine.Platforms.Unity.SingletonBehaviour<DownloadView>.instance.Show(AssetInstaller.instance.progress);
                }
                yield return null;
            }

            // Hidden once the installer reports it has completed, whether or not the indicator was
            // ever shown.
            Engine.Platforms.Unity.SingletonBehaviour<DownloadView>.instance.Hide();

            // やっとタップを受け付ける
            this._tapListener.enableInput = true;
        }

        // フォロー追加ダイアログを表示
        private void ShowFriendFollowDialog(UserProfile userProfile)
        {
            // With no helper profile there is nobody to follow, so the scene ends.
            if (userProfile == null)
            {
                this.End();
                return;
            }

            var dialogView = HelperFollowDialogView.Create();
            dialogView.Init(userProfile);

            // The dialog is popped before its result is read. Declining ends the scene, and
            // accepting sends the follow request.
            Engine.Platforms.Unity.SingletonBehaviour<DialogStack>.instance.PushInstance(dialogView, (result) =>
            {
                Engine.Platforms.Unity.SingletonBehaviour<DialogStack>.instance.Pop();

                // フォローを追加しない
                if (!((ConfirmDialogResult)result).isYes)
                {
                    this.End();
                    return;
                }

                StartCoroutine(FollowRequest(userProfile.user_id));
            });
        }

        private IEnumerator FollowRequest(long user_id)
        {
            var follow_req = new FollowAddRequest(user_id);
            // On success a notice is shown, and End runs only after the player dismisses it.
            yield return Engine.Common.Singleton<RequestProcessor>.instance.Request<FollowAddRequest, FollowAddResponse>(
                follow_req,
                () =>
                {
                    Engine.Platforms.Unity.SingletonBehaviour<DialogStack>.instance
                        .PushGenericNotify(string.Empty, "フォローしました", (res) =>
                    {
                        Engine.Platforms.Unity.SingletonBehaviour<DialogStack>.instance.Pop();
                        this.End();
                    });
                }
            );
            // When the follow limit is reached, the scene ends without a notice.
            if (follow_req.IsError() && follow_req.GetError().ApiErrorType == APIErrorType.FOLLOW_COUNT_OVER)
            {
               this.End();
            }
        }

        /// <summary>
        /// クエスト結果が終わったので次の画面へ移動する
        /// </summary>
        private void End()
        {
            // 最終クリアクエストから新しく出現したクエストを選択する
            var userQuest = UserQuestsProxy.GetUserQuest(Engine.Common.Singleton<UserDataProxy>.instance.user.last_quest_id);

            // With no user quest for the last quest id, the player goes home.
            if (userQuest == null)
            {
                // ない場合はホームに飛ばす
                Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
                return;
            }

            // クエストをソートする
            var openableQuestList = userQuest.openQuestList;
            // Sorts the quest's own list in place so main quests come first. Example: [side A,
            // main B, side C] puts B first. List.Sort is unstable, so quests with equal ranking
            // may swap places.
            openableQuestList.Sort((x, y) =>
            {
                if (x.isMainQuest && y.isMainQuest) return 0;
                return (x.isMainQuest) ? -1 : (y.isMainQuest) ? 1 : 0;
            });

            // クエスト一覧をログに出す
            openableQuestList.ForEach((q) => Debug.Log(q.name));
            // 先頭のを使用する
            var newUserQuest = openableQuestList.FirstOrDefault();

            // The unlock checks below run from broadest to narrowest: world goes to /Home/, area
            // to /WorldMap/, area spot to the next area, quest to the next quest.
            var isNewQuestRelease = Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.IsNew(newUserQuest);
            if (isNewQuestRelease)
            {
                // ワールド解放をしているのかどうか
                if (Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.hasNewWorld &&
                    Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.IsNew(newUserQuest.AreaSpot.Area.World))
                {
                    // A newly unlocked world sends the player to the home scene.
                    Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("/Home/");
                    return;
                }

                // エリア解放をしているのかどうか
                if (Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.hasNewArea && 
                    Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.IsNew(newUserQuest.AreaSpot.Area))
                {
                    // A newly unlocked area sends the player to the world map.
                    Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/");
                    return;
                }

                // エリアスポット解放をしているのかどうか
                if (Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.hasNewAreaSpot && 
                    Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.IsNew(newUserQuest.AreaSpot))
                {
                    // エリアスポットまたはクエストを解放している場合は次のエリアへ移動
                    QuestService.GotoNextArea();
                    // A newly unlocked spot moves the player to the next area.
                    return;
                }

                // クエストドロップ解放をしているのかクエスト解放をしているのか
                if (Engine.Common.Singleton<UserDataProxy>.instance.userUnlock.hasNewQuest)
                {
                    if (isNewQuestRelease)
                    {
                        // 新規クエストがあったら次へ移動
                        QuestService.GotoNextQuest();
                        // A newly unlocked quest moves the player to the next quest.
                        return;
                    }
                }
            }

            // 期限切れ、Areaに入れないときはArea選択画面へ戻る
            if (userQuest.isHunterTaskQuest)
            {
                // Reached when nothing new was unlocked or no unlock branch returned. Hunter task
                // quests go back to their area, and all others go to the last quest.
                QuestService.GotoLastArea();
            }
            else
            {
                // 新規クエストではないところへきたらユーザーは最後に遊んだクエストで遊べる
                QuestService.GotoLastQuest();
            }
        }

        /// <summary>
        /// 報酬で貰ったユニットのアセットをダウンロードしておく
        /// </summary>
        private IEnumerator UnitAssetDownload(Game.Model.Proxy.QuestEndProxy quest_end_proxy)
        {
            // Collects asset names from four reward sources: clear reward, trial reward, drop list
            // and trial reward list. Only unit rewards are counted.
            var asset_names = new List<string>();

            // クリア報酬ユニットのアセット追加
            if (quest_end_proxy.clearReward != null && quest_end_proxy.clearReward.type == Game.Model.Proxy.InventoryProxy.InventoryType.UNIT)
            {
                // Each unit reward lists its referenced assets through a UnitAssetDescripter.
                var asset_descriptor = new UnitAssetDescripter(quest_end_proxy.clearReward.inventory as Unit);
                asset_names.AddRange(asset_descriptor.ReferencedAssetNameList());
            }
            if (quest_end_proxy.trialReward != null && quest_end_proxy.trialReward.type == Game.Model.Proxy.InventoryProxy.InventoryType.UNIT)
            {
                var asset_descriptor = new UnitAssetDescripter(quest_end_proxy.trialReward.inventory as Unit);
                asset_names.AddRange(asset_descriptor.ReferencedAssetNameList());
            }

            // ドロップユニットのアセット追加
            foreach (var r in quest_end_proxy.dropRewardList)
            {
                if (r.type == Game.Model.Proxy.InventoryProxy.InventoryType.UNIT)
                {
                    var asset_descriptor = new UnitAssetDescripter(r.inventory as Unit);
                    asset_names.AddRange(asset_descriptor.ReferencedAssetNameList());
                }
            }

            // 試練ドロップユニットのアセット追加
            foreach (var r in quest_end_proxy.trialRewardList)
            {
                if (r.type == Game.Model.Proxy.InventoryProxy.InventoryType.UNIT)
                {
                    var asset_descriptor = new UnitAssetDescripter(r.inventory as Unit);
                    asset_names.AddRange(asset_descriptor.ReferencedAssetNameList());
                }
            }

            // Prepare receives the full name list, and Download then fetches it from the asset
            // bundle path joined with the platform name.
            AssetInstaller.instance.Prepare(asset_names);
            yield return AssetInstaller.instance.Download(Constants.assetBundlePath + Constants.platform);
        }
    }
}

/*
 * Runs the home screen as a SceneTree scene: Awake binds each menu button to a scene path,
 * OnPrepare sets up header, footer, button states and stamina gauges, OnLoad builds the
 * background, one tap area and voice player per party actor, and fades the menus in. OnArrive may
 * redirect to News or LoginBonus and stop there; otherwise it refreshes badges, queues unlock
 * notices and interrupted-battle resumption on the task executor, and may open the review dialog
 * chain. Update pumps that executor every frame. Both _te and _voicePlayer are created only in
 * OnLoad, so OnArrive's AddTask calls need OnLoad to have run first. OnUnload fades the menus out
 * before unloading the voice players.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Common;
using Engine.Sound;
using Game.Scene.Home;
using Game.Scene.UI;
using Game.Battle;
using Game.Battle.Utility;
using Game.Model;
using Game.Model.Proxy;
using Game.Network;
using Game.Studio.Voice;
using Game.Utility;
using Master;
using Master.Entity;
using Network.Api;
using SceneTree;
using DG.Tweening;

namespace Game.Scene
{
    /// <summary>
    /// Scene object for the home menu; the serialized fields below are wired in the inspector and
    /// are dereferenced without null checks from Awake onward.
    /// </summary>
    public class HomeScene : SceneTree.SceneObject
    {
        /// <summary>
        /// Left and right UI groups; ShowTask starts their show or hide transitions and waits for
        /// both to report completion.
        /// </summary>
        [SerializeField]
        private UITransitioner _leftElement;
        [SerializeField]
        private UITransitioner _rightElement;
        [SerializeField]
        private InteractionView _buttonPresentBox;
        [SerializeField]
        private InteractionView _buttonMission;
        [SerializeField]
        private InteractionView _buttonNews;
        [SerializeField]
        private InteractionView _buttonFriend;
        [SerializeField]
        private InteractionView _buttonLuckyBox;
        [SerializeField]
        private InteractionView _buttonTutorialNavigator;
        [SerializeField]
        private InteractionView _buttonCharacterQuest;
        [SerializeField]
        private InteractionView _buttonArena;
        [SerializeField]
        private InteractionView _buttonDungeon;
        [SerializeField]
        private InteractionView _buttonGuild;
        /// <summary>
        /// Badge sprites that UpdateBadge toggles from user data flags; each sits on the matching
        /// button.
        /// </summary>
        [SerializeField]
        private UISprite _badgePresentBox;
        [SerializeField]
        private UISprite _badgeNews;
        [SerializeField]
        private UISprite _badgeTutorialNavigator;
        [SerializeField]
        private UISprite _badgeMission;
        [SerializeField]
        private UISprite _badgeLuckyBox;
        [SerializeField]
        private UISprite _badgeCharacterQuest;
        [SerializeField]
        private CountGaugeView _arenaStaminaView;
        [SerializeField]
        private CountGaugeView _dungeonStaminaView;
        [SerializeField]
        private BannerView _banner;
        /// <summary>
        /// Template tap area; OnLoad clones it once for each party slot that has an actor in the
        /// background.
        /// </summary>
        [SerializeField]
        private InteractionView _actotTapSrc;

        /// <summary>
        /// Maps each cloned tap area to its character's voice player, so the shared tap handler can
        /// find the player from the sender it receives.
        /// </summary>
        Dictionary<InteractionView, VoicePlayer> _voicePlayer;
        /// <summary>
        /// Runs queued coroutine tasks from Update; it stays null until OnLoad creates it, which is
        /// why Update checks for null.
        /// </summary>
        TaskExecutor _te;

        public HomeScene() : base()
        {
        }

        void Awake()
        {
            // Each Goto call returns a separate handler that captures its own path, so every
            // button navigates independently of the sender passed in.
            _buttonPresentBox.tappedAction += Goto("/Home/PresentBox");
            _buttonMission.tappedAction += Goto("/Home/Mission");
            _buttonNews.tappedAction += Goto("/Home/News");
            _buttonFriend.tappedAction += Goto("/Home/Friend");
            _buttonLuckyBox.tappedAction += Goto("/Home/LuckyBox");
            _buttonTutorialNavigator.tappedAction += Goto("/Home/TutorialNavigator");
            _buttonCharacterQuest.tappedAction += Goto("/Home/CharacterQuest");
            _buttonArena.tappedAction += Goto("/Arena");
            _buttonDungeon.tappedAction += Goto("/Dungeon");
            _buttonGuild.tappedAction += Goto("/HuntersGuild");

            // While the tutorial lock is on, the side menus and the banner are disabled; the
            // tutorial navigator and the arena, dungeon and guild buttons are left to other code
            // paths.
            if (Singleton<UserDataProxy>.instance.userUnlock.tutorialLocked)
            {
                _buttonPresentBox.SetButtonEnable(false);
                _buttonMission.SetButtonEnable(false);
                _buttonNews.SetButtonEnable(false);
                _buttonFriend.SetButtonEnable(false);
                _buttonLuckyBox.SetButtonEnable(false);
                _buttonCharacterQuest.SetButtonEnable(false);
                _banner.SetActive(false);
            }
        }

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            var header = SingletonBehaviour<HeaderView>.instance;
            var footer = SingletonBehaviour<FooterView>.instance;

            header.SetActive(true);
            footer.SetActive(true);

            SceneTitleView.Hide();
            SceneBackButtonView.Hide();

            _leftElement.PrepareTransition();
            _rightElement.PrepareTransition();

            // The three feature buttons take their enabled state from the unlock flags and start
            // fully transparent, so ShowTask can fade them to alpha 1 over 0.2 seconds;
            // CheckUnlock applies the enabled state again after its dialogs.
            _buttonArena.GetComponent<Engine.Platforms.Unity.NGUI.ButtonTweener>().SetEnable(Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Arena));
            _buttonDungeon.GetComponent<Engine.Platforms.Unity.NGUI.ButtonTweener>().SetEnable(Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Dungeon));
            _buttonGuild.GetComponent<Engine.Platforms.Unity.NGUI.ButtonTweener>().SetEnable(Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.HunterGuild));
            _buttonArena.widget.alpha = 0.0f;
            _buttonDungeon.widget.alpha = 0.0f;
            _buttonGuild.widget.alpha = 0.0f;

            UserArenaProxy arenaProxy = Singleton<UserDataProxy>.instance.currentArena;
            // The arena gauge uses the current arena's own maximum, and its callback scales each
            // sprite it is handed to 0.3 on every axis; the dungeon gauge takes its maximum from
            // the DUNGEON_STAMINA_MAX master constant and passes no callback.
            _arenaStaminaView.Set(arenaProxy.stamina, arenaProxy.maxStamina, (UISprite obj) => { obj.transform.localScale = Vector3.one * 0.3f; });
            _dungeonStaminaView.Set(Singleton<UserDataProxy>.instance.user.dungeon_stamina, Consts.GetByName("DUNGEON_STAMINA_MAX").value_int, null);

            // Base preparation runs only after this scene's widgets are configured.
            yield return base.OnPrepare(scene_request);
        }
        
        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            // A fresh executor per load, so tasks queued by an earlier visit are not carried over.
            _te = new TaskExecutor();

            Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut15_operation", 1.0f, 0.0f);

            // The background must finish loading the current deck before GetActor and
            // GetActorUIPos are queried in the loop below.
            yield return Singleton<HomeBackground>.instance.Load(Singleton<UserDataProxy>.instance.currentDeck);
            Singleton<HomeBackground>.instance.TransitInstant(HomeBackground.TransitType.HomeLoop);

            _voicePlayer = new Dictionary<InteractionView, VoicePlayer>();

            // Slot index i is used for both the background actor and currentDeck.characterList[i],
            // so the deck order and the actor order must line up; slots with no actor are skipped
            // and get no tap area.
            for (int i = 0; i < Constants.partyMemberMax; i++)
            {
                if (Singleton<HomeBackground>.instance.GetActor(i) == null)
                    continue;

                // Places the tap area over the actor, with an upward offset of 0.5 passed to the
                // position lookup.
                var pos = Singleton<HomeBackground>.instance.GetActorUIPos(i, Vector3.up * 0.5f);

                var area = Instantiate(_actotTapSrc);
                area.transform.ResetTo(this);
                area.SetActive(true);
                area.transform.localPosition = pos;

                var unit = Singleton<UserDataProxy>.instance.currentDeck.characterList[i].master;
                var vp = new VoicePlayer(unit.voice_name);
                // The voice data is loaded before the player is added and before the tap handler
                // is attached, so any tap that reaches the handler finds a loaded entry in the
                // dictionary.
                yield return vp.Load();
                _voicePlayer.Add(area, vp);

                // The handler looks the player up through the sender rather than a captured
                // variable; it stops any playing voice first so taps do not overlap.
                area.tappedAction += (obj) => 
                {
                    Singleton<SoundPlayer>.instance.StopVoice();
                    _voicePlayer[obj].OnHomeTap(); 
                };
            }

            // Fades the menus in and returns only after both side transitions have completed.
            yield return ShowTask(true, 0.0f);
        }

        /// <summary>
        /// Steps run in a fixed order: the News and LoginBonus redirects end the method early, so
        /// in those cases no badges, queued tasks, purchase setup or review dialog happen on this
        /// arrival.
        /// </summary>
        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.Hide();

            // チュートリアルクリア済みであればお知らせシーンへ
            if (Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.TutorialEnd))
            {
                // With the tutorial finished, News is shown either when arriving from a path
                // containing InitialLoad while updated information exists, or whenever
                // firstUpdatedInformation is set, whatever the origin.
                if ((scene_request.fromPath.Contains("InitialLoad") && Singleton<UserDataProxy>.instance.hasUpdatedInformation)
                    || Singleton<UserDataProxy>.instance.firstUpdatedInformation)
                {
                    SingletonBehaviour<SceneProcessor>.instance.Goto("News");
                    yield break;
                }
            }

            // ログインボーナス
            if (Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.TutorialEnd) && Singleton<UserDataProxy>.instance.hasLoginBonus)
            {
                SingletonBehaviour<SceneProcessor>.instance.Goto("LoginBonus");
                yield break;
            }

            // The banner is initialized only for a positive user id and only outside the tutorial
            // lock, matching Awake, which hides it while the lock is on.
            if (0 < Singleton<UserDataProxy>.instance.user.user_id
                && !Singleton<UserDataProxy>.instance.userUnlock.tutorialLocked)
            {
                _banner.Initialize();
            }

            UpdateBadge();
            // Unlock notices are queued before the resume check, and the executor is driven from
            // Update rather than awaited here.
            _te.AddTask(new CoroutineTask(CheckUnlock()));
            _te.AddTask(new CoroutineTask(_Resume()));

            if (Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.TutorialEnd))
            {
                // Purchase and notification setup run one after another, and only once the
                // tutorial has been completed.
                yield return HomeService.PurchaseInitialize();
                yield return HomeService.PurchaseRefresh();
                yield return HomeService.NotificationInitialize();
            }

            // ReviewDialog may return null, in which case no review prompt is shown; the prompt's
            // callbacks do not hold up the end of OnArrive.
            DialogView review_dialog = ReviewProxy.ReviewDialog();
            if (review_dialog != null)
            {
                SingletonBehaviour<DialogStack>.instance.PushInstance(review_dialog, review_res => {
                    // Declined is recorded as soon as the first prompt is answered, whichever
                    // button was used; Accepted is recorded later only if the follow-up confirm is
                    // also answered yes.
                    ReviewProxy.Declined();
                    if (((ConfirmDialogResult)review_res).isYes)
                    {
                        SingletonBehaviour<DialogStack>.instance.PushInstance(ReviewProxy.ReviewConfirmDialog(), confirm_res => {
                            if (((ConfirmDialogResult)confirm_res).isYes)
                            {
                                ReviewProxy.Accepted();
                                // The store link is opened only when the ANDROID_STORE_URL
                                // constant exists, so a missing entry skips the link instead of
                                // dereferencing null.
                                if (Consts.GetByName("ANDROID_STORE_URL") != null)
                                {
                                    Application.OpenURL(Consts.GetByName("ANDROID_STORE_URL").value_str);
                                }
                            }
                            // Wipe clears the whole stack, removing both the first prompt and this
                            // follow-up in one step.
                            SingletonBehaviour<DialogStack>.instance.Wipe();
                        });
                    }
                    else
                    {
                        // On a no answer the player is offered the FAQ page instead, again opened
                        // only if its constant exists, and the stack is wiped afterwards.
                        SingletonBehaviour<DialogStack>.instance.PushInstance(ReviewProxy.ReviewInquiryDialog(), inquiry_res => {
                            if (((ConfirmDialogResult)inquiry_res).isYes)
                            {
                                if (Consts.GetByName("OPEN_URL_PATH_FAQ") != null)
                                {
                                    Application.OpenURL(Consts.GetByName("OPEN_URL_PATH_FAQ").value_str);
                                }
                            }
                            SingletonBehaviour<DialogStack>.instance.Wipe();                            
                        });
                    }
                });
            }

        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            yield return base.OnLeave(scene_request);
        }

        /// <summary>
        /// Fades the menus out and waits for both transitions before releasing the voice data; the
        /// null check covers an unload that happens before OnLoad built the dictionary.
        /// </summary>
        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            yield return ShowTask(false);

            if (_voicePlayer != null)
            {
                foreach (var vp in _voicePlayer.Values)
                {
                    vp.Unload();
                }
            }

           yield return base.OnUnload(scene_request);
        }

        /// <summary>
        /// Returns the base enumerator directly, so abort handling is entirely the base class's.
        /// </summary>
        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }

        public override void OnBack()
        {
            // Back asks for confirmation before going to the title screen; Pop runs for either
            // answer, so the dialog closes even when the player cancels.
            SingletonBehaviour<DialogStack>.instance.PushGenericConfirm(string.Empty, "タイトル画面に戻りますか？", "OK", "キャンセル", (result) =>
            {
                if (result.isYes)
                {
                    SingletonBehaviour<SceneProcessor>.instance.Goto("/BackToTitle");
                }
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        public override void OnPause(bool pause)
        {
            // Only a resume (pause false) is handled; pausing itself does nothing here.
            if (pause == false)
            {
                // The gap is measured against GameMain.pausedTime; for example now 1000 and
                // pausedTime 400 give 600, which refetches user data only if
                // applicationResumeDuration is below 600.
                long now = DateUtility.NowUtcUnixTime();
                Debug.Log($"{now} : {DateUtility.ToDateTime(now)}");
                Debug.Log(now - SingletonBehaviour<GameMain>.instance.pausedTime);

                //ポーズ復帰 一定時間以上間隔が空いて復帰した場合はサーバーから取ってくる
                if (now - SingletonBehaviour<GameMain>.instance.pausedTime > Constants.applicationResumeDuration)
                {
                    Debug.Log("ユーザーデータを更新します");
                    StartCoroutine(GetUserData());
                }
            }
        }
        
        /// <summary>
        /// Asks the server for updated user data and passes UpdateBadge as the request callback, so
        /// the badges are redrawn from the refreshed data.
        /// </summary>
        IEnumerator GetUserData()
        {
            UpdatedUserDataGetRequest request = new UpdatedUserDataGetRequest();
            yield return Singleton<RequestProcessor>.instance.Request(request, () => { UpdateBadge(); });
        }

        /// <summary>
        /// Refreshes the badges, then starts both side transitions, each of which decrements count
        /// once it finishes; count goes 2 to 1 to 0 and the loop then exits.
        /// </summary>
        public override IEnumerator ShowTask(bool enable, float duration = 0)
        {
            UpdateBadge();

            int count = 2;

            if (enable)
            {
                StartCoroutine(_leftElement.ShowTransition(() => count--));
                StartCoroutine(_rightElement.ShowTransition(() => count--));

                // These 0.2 second alpha tweens run on their own and are not counted, so ShowTask
                // can return before they finish.
                DOTween.ToAlpha(() => { return _buttonArena.widget.color; }, (color) => { _buttonArena.widget.color = color; }, 1.0f, 0.2f);
                DOTween.ToAlpha(() => { return _buttonDungeon.widget.color; }, (color) => { _buttonDungeon.widget.color = color; }, 1.0f, 0.2f);
                DOTween.ToAlpha(() => { return _buttonGuild.widget.color; }, (color) => { _buttonGuild.widget.color = color; }, 1.0f, 0.2f);
            }
            else
            {
                StartCoroutine(_leftElement.HideTransition(() => count--));
                StartCoroutine(_rightElement.HideTransition(() => count--));

                DOTween.ToAlpha(() => { return _buttonArena.widget.color; }, (color) => { _buttonArena.widget.color = color; }, 0.0f, 0.2f);
                DOTween.ToAlpha(() => { return _buttonDungeon.widget.color; }, (color) => { _buttonDungeon.widget.color = color; }, 0.0f, 0.2f);
                DOTween.ToAlpha(() => { return _buttonGuild.widget.color; }, (color) => { _buttonGuild.widget.color = color; }, 0.0f, 0.2f);
            }

            // Polls once per frame until both transition callbacks have fired.
            while (0 < count)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Scans missions for CLEAR status, splitting them into tutorial missions and all others,
        /// and then sets every badge from the proxy flags.
        /// </summary>
        void UpdateBadge()
        {
            bool tutorialMission = false;
            bool mission = false;

            foreach (UserMission um in Singleton<UserDataProxy>.instance.userMissions)
            {
                if (um.status == UserMissionStatusType.CLEAR)
                {
                    if (um.mission.type == MissionType.TUTORIAL)
                        tutorialMission = true;
                    else
                        mission = true;
                }

                // Stops scanning once both kinds have been found; for example a cleared tutorial
                // mission followed by a cleared normal mission ends the loop after the second one.
                if (tutorialMission == mission && mission == true)
                    break;
            }

            _badgeTutorialNavigator.SetActive(tutorialMission);
            _badgeMission.SetActive(mission);
            _badgeNews.SetActive(Singleton<UserDataProxy>.instance.hasUpdatedInformation);
            // The present badge shows whenever at least one present is pending.
            _badgePresentBox.SetActive(0 < Singleton<UserDataProxy>.instance.userPresents.Length);
            _badgeLuckyBox.SetActive(Singleton<UserDataProxy>.instance.hasLuckyBoxUnrecieved);
            _badgeCharacterQuest.SetActive(Singleton<UserDataProxy>.instance.hasNotClearedCharacterQuest);
        }

        /// <summary>
        /// Builds a tap handler that ignores the tapped view and navigates to the captured path.
        /// </summary>
        System.Action<InteractionView> Goto(string scene_path)
        {
            return obj => SingletonBehaviour<SceneProcessor>.instance.Goto(scene_path);
        }

        void Update()
        {
            if (_te != null)
                _te.Execute();
        }

        /// <summary>
        /// Offers to resume an interrupted quest; the coroutine waits on the wait flag until the
        /// dialog is answered, and if the player does not accept it ends the quest on the server
        /// with fixed arguments.
        /// </summary>
        IEnumerator _TryResumeQuestBattle()
        {
            bool resumeFailed = true;
            UserBattle userBattle = Singleton<UserDataProxy>.instance.userBattle;
            bool wait = true;

            SingletonBehaviour<DialogStack>.instance.PushGenericConfirm(
                "中断データが見つかりました",
                "前回のクエストを再開します",
                (result) =>
                {
                    if (result.isYes)
                    {
                        bool is_high_spec = false;

                        // The resume flag is set only when a valid local save exists and its
                        // battle id, quest id and battle type all match the server's interrupted
                        // quest battle.
                        if (BattleDataSerializer.hasValidLocalSaveData
                            && BattleDataSerializer.savedBattleId == userBattle.battle_id
                            && BattleDataSerializer.savedQuestId == userBattle.quest_id
                            && BattleDataSerializer.battleType == BattleDataSerializer.BattleType.Quest)
                        {
                            is_high_spec = true;
                        }

                        // Looks the quest up by the interrupted battle's quest id; the entry is
                        // expected to exist in userQuestDictionary.
                        UserQuestProxy q = new UserQuestProxy(Singleton<UserDataProxy>.instance.userData.userQuestDictionary[userBattle.quest_id]);
                        SingletonBehaviour<SceneProcessor>.instance.Goto("/Battle/StageLoad", q, userBattle, is_high_spec);
                        resumeFailed = false;
                    }
                    // The dialog is popped for either answer, and clearing wait lets the coroutine
                    // continue.
                    SingletonBehaviour<DialogStack>.instance.Pop();
                    wait = false;
                }
            );

            while (wait)
                yield return null;

            if (resumeFailed)
            {
                QuestEndRequest questEndReq = new QuestEndRequest(
                    false,
                    0,
                    1,
                    new bool[] { true, true, true, true, true },
                    new int[] { 0, 0, 0, 0, 0 },
                    new bool[32]
                );
                yield return Singleton<RequestProcessor>.instance.Request(questEndReq, null, true);
            }
        }

        /// <summary>
        /// Both branches show the same notice and then load the dungeon floor; the third argument
        /// to LoadFloor is true only when a valid local dungeon save exists.
        /// </summary>
        IEnumerator _TryResumeDungeonBattle()
        {
			UserDataProxy userData = Singleton<UserDataProxy>.instance;
			// Resumes the last entry in battles; _Resume calls this only when
			// hasActiveDungeonBattle is set, and an empty array would throw here.
			DungeonBattle dungeonBattle = userData.userDungeon.battles[userData.userDungeon.battles.Length - 1];

            if (BattleDataSerializer.hasValidLocalSaveData && BattleDataSerializer.battleType == BattleDataSerializer.BattleType.Dungeon)
            {
                bool wait = true;
                SingletonBehaviour<DialogStack>.instance.PushGenericNotify(
				    "ダンジョン挑戦中",
				    "ダンジョンに戻りましょう",
                    (result) =>
                    {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                        wait = false;
                    }
                );

                while (wait)
                    yield return null;

                yield return DungeonFloorSelectScene.LoadFloor(dungeonBattle, _te, true);
            }
            else
            {
                bool wait = true;
                SingletonBehaviour<DialogStack>.instance.PushGenericNotify(
				    "ダンジョン挑戦中",
				    "ダンジョンに戻りましょう",
                    (result) =>
                    {
                        SingletonBehaviour<DialogStack>.instance.Pop();
                        wait = false;
                    }
                );

                while (wait)
                    yield return null;

                yield return DungeonFloorSelectScene.LoadFloor(dungeonBattle, _te, false);
            }
        }

        IEnumerator _TryResumeArenaBattle()
        {
            // 強制終了させたときは、負けたことにする
            ArenaBattleEndRequest arenaEndReq = new ArenaBattleEndRequest(false, 0, 0, 0);
            // Reports the interrupted arena battle to the server with fixed arguments and waits
            // for the request.
            yield return Singleton<RequestProcessor>.instance.Request(arenaEndReq, null, true);
        }

        /// <summary>
        /// At most one interruption is handled, checked in priority order: quest battle, then
        /// dungeon trial, then arena battle.
        /// </summary>
        IEnumerator _Resume()
        {
            if (Singleton<UserDataProxy>.instance.hasQuestBattle)
            {
                yield return _TryResumeQuestBattle();
            }
            else if (Singleton<UserDataProxy>.instance.hasDungeonTrial)
            {
                // バトル中でない場合
                if (Singleton<UserDataProxy>.instance.hasActiveDungeonBattle == false)
                {
                    // With a dungeon trial under way but no battle active, this notice goes to the
                    // floor select scene once it is closed; it is not waited on, so _Resume ends
                    // while the notice is still open.
                    SingletonBehaviour<DialogStack>.instance.PushGenericNotify(
				        "古代王の地下遺跡に挑戦中",
				        "古代王の地下遺跡に戻りましょう",
                        (result) =>
                        {
                            SingletonBehaviour<SceneProcessor>.instance.Goto("/Dungeon/DungeonFloorSelect/");
                            SingletonBehaviour<DialogStack>.instance.Pop();
                        }
                    );
                }
                else
                {
                yield return _TryResumeDungeonBattle();
                }
            }
            else if (Singleton<UserDataProxy>.instance.hasArenaBattle)
            {
                yield return _TryResumeArenaBattle();
            }
        }

        /// <summary>
        /// Each newly unlocked flag is cleared before its notice is shown, so each notice appears
        /// once, and each notice must be closed before the next flag is checked.
        /// </summary>
        IEnumerator CheckUnlock()
        {
            if (Singleton<UserDataProxy>.instance.userUnlock.homeArenaNew)
            {
                Debug.Log("Arena Unlocked New");
                Singleton<UserDataProxy>.instance.userUnlock.homeArenaNew = false;
                yield return ShowUnlockDialog("闘技場が解放されました");
            }

            if (Singleton<UserDataProxy>.instance.userUnlock.homeDungeonNew)
            {
                Debug.Log("Dungeon Unlocked New");
                Singleton<UserDataProxy>.instance.userUnlock.homeDungeonNew = false;
                yield return ShowUnlockDialog("古代王の地下遺跡が解放されました");
            }

            if (Singleton<UserDataProxy>.instance.userUnlock.homeGuildNew)
            {
                Debug.Log("Guild Unlocked New");
                Singleton<UserDataProxy>.instance.userUnlock.homeGuildNew = false;
                yield return ShowUnlockDialog("ハンターズギルドが解放されました");
            }

            if (Singleton<UserDataProxy>.instance.userUnlock.difficulty1New)
            {
                Debug.Log("Difficulty 1 New");
                Singleton<UserDataProxy>.instance.userUnlock.difficulty1New = false;
                yield return ShowUnlockDialog("新しい難易度が解放されました");
            }

            if (Singleton<UserDataProxy>.instance.userUnlock.difficulty2New)
            {
                Debug.Log("Difficulty 2 New");
                Singleton<UserDataProxy>.instance.userUnlock.difficulty2New = false;
                yield return ShowUnlockDialog("新しい難易度が解放されました");
            }

            // Applies the button enabled state again, since unlock states may have changed since
            // OnPrepare set them.
            _buttonArena.GetComponent<Engine.Platforms.Unity.NGUI.ButtonTweener>().SetEnable(Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Arena));
            _buttonDungeon.GetComponent<Engine.Platforms.Unity.NGUI.ButtonTweener>().SetEnable(Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.Dungeon));
            _buttonGuild.GetComponent<Engine.Platforms.Unity.NGUI.ButtonTweener>().SetEnable(Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.HunterGuild));
        }

        /// <summary>
        /// Shows a notice with an empty title and the given body, then waits until its close
        /// callback has popped it.
        /// </summary>
        private IEnumerator ShowUnlockDialog(string body)
        {
            bool complete = false;

            SingletonBehaviour<DialogStack>.instance.PushGenericNotify(
                string.Empty,
                body,
                (result) =>
                {
                    SingletonBehaviour<DialogStack>.instance.Pop();
                    complete = true;
                });

            yield return new WaitUntil(() => complete);
        }
    }
}

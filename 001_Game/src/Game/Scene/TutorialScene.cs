/*
 * Drives a new player through the tutorial. On arrival, Process works out how far the player has
 * progressed from the unlock flag, deck and unit counts, cleared quests and the quest of the
 * battle in progress. It then either sends the player to Home, Gacha or a battle, or runs the
 * first-time flow. That flow covers name entry, an optional skip, the opening movie, a loading
 * slideshow, the push-notification prompt and the first quest. CacheAsset runs alongside that flow
 * and shares two fields with the other steps. The _caching field tells the movie and slideshow
 * steps whether downloads are still running. The _onBack field holds the current back-key handler,
 * which changes from blocked, to movie skip, to none.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Tutorial;
using Master;
using Network.Api;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;


namespace Game.Scene
{
    public class TutorialScene : SceneTree.SceneObject
    {
        /// <summary>
        /// Dialog prefab pushed by PushNotifyConfirm; it is expected to return a
        /// ConfirmDialogResult.
        /// </summary>
        [SerializeField]
        private DialogView _pushDialog;

        /// <summary>
        /// Each of these tutorial ids is looked up by name in Consts on every read, not cached, so
        /// the master data must hold the named entry by then.
        /// </summary>
        public static int quest1Id
        {
            get
            {
                return Consts.GetByName("TUTORIAL_QUEST_1_ID").value_int;
            }
        }

        public static int quest2Id
        {
            get
            {
                return Consts.GetByName("TUTORIAL_QUEST_2_ID").value_int;
            }
        }

        public static int quest3Id
        {
            get
            {
                return Consts.GetByName("TUTORIAL_QUEST_3_ID").value_int;
            }
        }

        public static int quest4Id
        {
            get
            {
                return Consts.GetByName("TUTORIAL_QUEST_4_ID").value_int;
            }
        }

        public static int quest5Id
        {
            get
            {
                return Consts.GetByName("TUTORIAL_QUEST_5_ID").value_int;
            }
        }

        public static int quest6Id
        {
            get
            {
                return Consts.GetByName("TUTORIAL_QUEST_6_ID").value_int;
            }
        }

        public static int gachaCourseId
        {
            get
            {
                return Consts.GetByName("TUTORIAL_GACHA_COURSE_ID").value_int;
            }
        }

        public static int navigatorId
        {
            get
            {
                return Consts.GetByName("TUTORIAL_NAVIGATOR_ID").value_int;
            }
        }

        /// <summary>
        /// Keeps the path the scene came from, so that OnLeave can tell whether the player arrived
        /// straight from /InitialLoad.
        /// </summary>
        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            _fromPath = scene_request.fromPath;

            yield break;
        }

        /// <summary>
        /// Starts Process as a separate coroutine and returns at once, so arrival does not wait for
        /// the whole tutorial to finish.
        /// </summary>
        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            StartCoroutine(Process(scene_request));

            yield break;
        }

        /// <summary>
        /// Leaving for Home right after InitialLoad needs its own transition; every other exit only
        /// hides the backgrounds.
        /// </summary>
        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            if (_fromPath.Contains("/InitialLoad") &&
                scene_request.toPath.Contains("/Home"))
            {
                // With the ship background, the current deck's actor must finish loading before
                // the title-to-home transition is awaited; otherwise a plain screen fade is used.
                if(HomeBackground.isShip)
                {
                    yield return HomeBackground.instance.LoadActor(UserDataProxy.instance.currentDeck);
                    yield return HomeBackground.instance.TransitWait(HomeBackground.TransitType.TitleToHome);
                }
                else
                {
                    ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                }

            }
            // Runs on every exit, including the bgBlack background shown by the first-time flow.
            BgView.instance.HideAll();
            yield break;
        }

        /// <summary>
        /// Delegates to whatever handler CacheAsset or SlideshowProcess last stored; a null handler
        /// makes the back key do nothing.
        /// </summary>
        public override void OnBack()
        {
            if(_onBack != null)
            {
                _onBack();
            }
        }

        /// <summary>
        /// The checks run from most advanced progress to least, so the first match wins. For
        /// example, a player who has cleared quest 4 but not quest 5 and has no battle on quest 5
        /// falls through quests 6 and 5 and takes the quest-4 branch. Only when nothing matches
        /// does the first-time flow run.
        /// </summary>
        private IEnumerator Process(SceneTree.SceneRequest scene_request)
        {
            // Once the tutorial-end lock is open, the scene just forwards to Home.
            if (UserDataProxy.instance.GetGameUnlocked(Master.Entity.LockType.TutorialEnd))
            {
                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");

                yield break;
            }

            // Three or more available members in the current deck also count as finished. The
            // overwrite is cleared so that quest results no longer route back here.
            if (3 <= UserDataProxy.instance.currentDeck.GetAvailableMemberList().Count)
            {
                SceneTree.SceneRequest.ClearOverwrite();

                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");

                yield break;
            }

            // Registers /Tutorial against /Battle/QuestResult for every branch below; the branch
            // above removes this pairing again with ClearOverwrite.
            SceneTree.SceneRequest.GotoOverwrite("/Battle/QuestResult", "/Tutorial");

            // Owning three or more units means the gacha step is done, so the organize tutorial is
            // set up and the player goes to Gacha.
            if (3 <= UserDataProxy.instance.userUnits.Length)
            {
                Tutorial.TapTutorialView.SetupOrganizeTutorial();

                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Gacha");
            }
            else if (UserQuestsProxy.Cleared(quest6Id))
            {
                // After quest 6 the gacha tutorial is armed, and /Tutorial is registered against
                // /Gacha/GachaResult as well.
                Tutorial.TapTutorialView.SetupGachaTutorial();

                SceneTree.SceneRequest.GotoOverwrite("/Gacha/GachaResult", "/Tutorial");

                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
            }
            else if (quest6Id == UserDataProxy.instance.userData.user_battle.quest_id)
            {
                // An unfinished battle on quest 5 or 6 also goes to Home rather than restarting it
                // from here.
                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
            }
            else if (UserQuestsProxy.Cleared(quest5Id))
            {
                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
            }
            else if (quest5Id == UserDataProxy.instance.userData.user_battle.quest_id)
            {
                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
            }
            else if (UserQuestsProxy.Cleared(quest4Id))
            {
                // The navigator and home tap tutorials are armed only when no quest battle is
                // pending.
                if (!UserDataProxy.instance.hasQuestBattle)
                {
                    Tutorial.TapTutorialView.SetupNaviTutorial();
                }

                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
            }
            else if (quest4Id == UserDataProxy.instance.userData.user_battle.quest_id)
            {
                // Unlike the neighbouring branches, this one goes to Home without starting a fade.
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
            }
            else if (UserQuestsProxy.Cleared(quest3Id))
            {
                if (!UserDataProxy.instance.hasQuestBattle)
                {
                    Tutorial.TapTutorialView.SetupHomeTutorial();
                }

                ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
            }
            else if (quest3Id == UserDataProxy.instance.userData.user_battle.quest_id)
            {
                yield return StartQuest(quest3Id);
            }
            else if (UserQuestsProxy.Cleared(quest2Id))
            {
                // パーティー編成保存
                UserDataProxy.instance.userDecks[0].user_unit_ids[1] = UserDataProxy.instance.userDecks[1].user_unit_ids[1];
                // The line above copies slot 1 of deck 1 into slot 1 of deck 0, and the changed
                // decks are saved before quest 3 starts.
                DeckSaveRequest deck = new DeckSaveRequest(UserDataProxy.instance.userDecks);
                yield return RequestProcessor.instance.Request(deck, () => { });

                yield return StartQuest(quest3Id);
            }
            else if (quest2Id == UserDataProxy.instance.userData.user_battle.quest_id)
            {
                yield return StartQuest(quest2Id);
            }
            else if (UserQuestsProxy.Cleared(quest1Id))
            {
                yield return StartQuest(quest2Id);
            }
            else if (quest1Id == UserDataProxy.instance.userData.user_battle.quest_id)
            {
                yield return StartQuest(quest1Id);
            }
            else
            {
                // First-time flow: it starts from a black background with the BGM stopped.
                BgView.instance.Show("bgBlack");

                SoundPlayer.instance.StopBgm(0.1f);

                // Asset caching starts now and runs alongside name entry, the skip prompt and the
                // movie; _caching stays non-null until it finishes.
                _caching = StartCoroutine(CacheAsset());

                // Repeats until a name was chosen and the server holds a user name.
                // NameUpdateRequest empties _inputName on error, which forces another round of
                // input.
                while (string.IsNullOrEmpty(_inputName) || string.IsNullOrEmpty(UserDataProxy.instance.user.user_name))
                {
                    yield return NameInputProcess();

                    yield return NameUpdateRequest(_inputName);

                    // A tutorial_clear file in the temporary cache is the only condition for
                    // offering the skip prompt.
                    string path = Path.Combine(Application.temporaryCachePath, "tutorial_clear");

                    if (File.Exists(path))
                    {
                        var skip = false;
                        // The callback only sets a flag; TutorialSkipConfirm returns once the
                        // dialog stack is idle, and the flag is read after that.
                        yield return TutorialSkipConfirm(() =>
                        {
                            skip = true;
                        });

                        if (skip)
                        {
                            // Skipping asks the server to skip the tutorial quests, then waits for
                            // caching through the slideshow and loads persistent assets. It ends
                            // on the same gacha-tutorial setup as the quest-6 branch.
                            TutorialQuestSkipRequest req = new TutorialQuestSkipRequest();
                            yield return RequestProcessor.instance.Request(req, () => { });
                            HomeBackground.UpdateToCommandShip();

                            yield return SlideshowProcess();

                            yield return InitialLoadScene.LoadPersistentAsset();
                            yield return InitialLoadScene.ProtectCurrentDeckActorModels();

                            Tutorial.TapTutorialView.SetupGachaTutorial();

                            SceneTree.SceneRequest.GotoOverwrite("/Gacha/GachaResult", "/Tutorial");

                            ScreenFade.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
                            SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
                            yield break;
                        }
                    }
                }

                // Order matters: the movie runs while caching may still be in progress, and the
                // slideshow then waits for caching to end before assets are loaded.
                yield return MovieProcess();

                yield return SlideshowProcess();

                yield return PushNotifyConfirm();

                yield return InitialLoadScene.LoadPersistentAsset();
                yield return InitialLoadScene.ProtectCurrentDeckActorModels();

                // パーティー編成保存
                UserDataProxy.instance.userDecks[0].user_unit_ids[1] = 0;
                // The line above sets slot 1 of deck 0 to 0, and this save completes before quest
                // 1 starts.
                DeckSaveRequest deck = new DeckSaveRequest(UserDataProxy.instance.userDecks);
                yield return RequestProcessor.instance.Request(deck, () => { });

                yield return StartQuest(quest1Id);
            }
        }

        /// <summary>
        /// Sends the chosen name and, on error, clears _inputName and waits until the dialog stack
        /// is inactive, presumably an error dialog, so Process's loop asks again.
        /// </summary>
        private IEnumerator NameUpdateRequest(string input_name)
        {
            PlayerNameUpdateRequest name_update_req = new PlayerNameUpdateRequest(input_name);
            yield return RequestProcessor.instance.Request(name_update_req, () => { });
            if (name_update_req.IsError())
            {
                _inputName = string.Empty;
                while (SingletonBehaviour<DialogStack>.instance.isActive)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Clearing _inputName first makes the wait at the end block until the check dialog is
        /// confirmed.
        /// </summary>
        private IEnumerator NameInputProcess()
        {
            _inputName = string.Empty;

            var nameinput = NameInputDialogView.Create();
            // This flag is set before each PushInstance and so applies to the next push.
            DialogStack.nextFadeDisable = true;
            DialogStack.instance.PushInstance(nameinput, obj =>
            {
                // A null result leaves the name input and goes to /Title.
                if (obj == null)
                {
                    DialogStack.instance.Pop(1);
                    SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Title");
                }
                else
                {
                    var checkd = NameCheckDialogView.Create();
                    checkd.Initialize(((NameInputResult)obj).name);
                    DialogStack.nextFadeDisable = true;
                    DialogStack.instance.PushInstance(checkd, res =>
                    {
                        // Answering no pops only the check dialog, which returns to name input.
                        // Answering yes stores the name and wipes the whole stack.
                        if (!((ConfirmDialogResult)res).isYes)
                        {
                            DialogStack.instance.Pop(1);
                        }
                        else
                        {
                            _inputName = ((NameInputResult)obj).name;
                            DialogStack.instance.Wipe();
                        }
                    });
                }
            });

            // Polled each frame, because the choice arrives through the dialog callbacks above.
            while(string.IsNullOrEmpty(_inputName))
            {
                yield return null;
            }
        }

        private IEnumerator MovieProcess()
        {
            FgView.instance.Show();
            _movieObject.gameObject.SetActive(true);

            // Starts the movie file from the start; taps open the skip prompt only after caching
            // has finished.
            _movieObject.player.SetFile(null, "android_op.usm");
            _movieObject.player.Prepare();
            _movieObject.player.Start();

            var interaction = _movieObject.GetComponent<InteractionView>();
            interaction.tappedAction += obj =>
            {
                if(_caching != null)
                {
                    return;
                }
                MovieSkipDialog();
            };

            // Ends when the player reaches PlayEnd or when the skip prompt set _movieSkip.
            while (_movieObject.player.status != CriMana.Player.Status.PlayEnd && !_movieSkip)
            {
                yield return null;
            }

            // Wipes any skip prompt still open when the movie ends by itself.
            DialogStack.instance.Wipe();

            _movieObject.player.Stop();
            FgView.instance.Hide();
        }

        private IEnumerator SlideshowProcess()
        {
            // A loading slideshow covers the wait only while CacheAsset is still running; it is
            // destroyed once _caching becomes null.
            if (_caching != null)
            {
                var slide = LoadingSlideshowView.Create();
                slide.transform.ResetTo(this);
                while (_caching != null)
                {
                    yield return null;
                }
                Destroy(slide.gameObject);
            }

            // Removes the back-key handler, since the movie-skip prompt no longer applies past
            // this point.
            _onBack = null;
        }

        private IEnumerator PushNotifyConfirm()
        {
            var push = false;
            DialogStack.nextFadeDisable = true;
            // The callback pops the dialog and writes both push preferences, then sets push to
            // release the wait below.
            DialogStack.instance.PushPrefab(_pushDialog, obj =>
            {
                DialogStack.instance.Pop(1);

                // Stores 0 in both keys when the player accepts, which also starts
                // NotificationService initialization, and 1 when the player declines.
                int v = 1;
                if (((ConfirmDialogResult)obj).isYes)
                {
                    StartCoroutine(Engine.Platforms.Unity.NotificationService.NotificationService.Initialize());
                    v = 0;
                }
                Prefs.Load();
                Prefs.Set(Constants.pushNotifyKeyInformation, v);
                Prefs.Set(Constants.pushNotifyKeyStamina, v);
                Prefs.Save();

                push = true;
            });

            while (!push)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The quest_id argument is used only when no battle is in progress. Otherwise the ongoing
        /// battle's quest is loaded. For example, StartQuest(quest3Id) with battle.quest_id equal
        /// to quest2Id loads quest 2.
        /// </summary>
        IEnumerator StartQuest(int quest_id)
        {
            var battle = UserDataProxy.instance.userData.user_battle;
            if (battle.quest_id == 0)
            {
                //クエスト開始リクエスト
                QuestStartRequest request = new QuestStartRequest();
                request.quest_id = quest_id;
                request.deck_id = UserDataProxy.instance.currentDeck.id;
                yield return RequestProcessor.instance.Request(request);
                // On a failed start request the scene stops here, without fading or changing
                // scene.
                if (request.IsError())
                    yield break;

                // Takes the battle from the start response, because the cached user_battle still
                // shows quest_id 0.
                battle = request.GetResponse().user_data.user_battle;
            }

            // The fade-out completes before StageLoad is requested.
            yield return ScreenFade.instance.StartFade(false, Constants.screenTransitDuration, null, 5100);

            // クエスト開始
            UserQuestProxy q = UserQuestsProxy.GetUserQuest(battle.quest_id);
            SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Battle/StageLoad", q, battle, false);
        }

        /// <summary>
        /// Downloads the assets of timing 0 and clears _caching at the end, which releases the
        /// movie tap and the slideshow.
        /// </summary>
        private IEnumerator CacheAsset()
        {
            // Yields once so _caching is assigned before an install with nothing to fetch ends.
            yield return null;
            if (!Constants.isDummyAssets)
            {
                // Prepare works out needInstallBytes from this list before the download starts.
                List<string> list = AssetCategories.GetByTiming(0).ConvertAll(input => input.asset_name);
                AssetInstaller.instance.Prepare(list);
                // Keeps the screen awake during the download and restores the system setting
                // afterwards.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                // The back key is blocked only when there is something to download.
                if (0 < AssetInstaller.instance.needInstallBytes)
                {
                    _onBack = BackDisable;
                }

                StartCoroutine(AssetInstaller.instance.Download(Constants.assetBundlePath + Constants.platform));
                while (!AssetInstaller.instance.completed)
                {
                    // The progress view appears only after progress has moved above zero.
                    if (0f < AssetInstaller.instance.progress)
                    {
                        DownloadView.instance.Show(AssetInstaller.instance.progress);
                    }
                    yield return null;
                }

                DownloadView.instance.Hide();
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

            // These two fields are updated before the error check, so the waiting loops are
            // released even when the install failed.
            _onBack = MovieSkipDialog;
            _caching = null;

            if (AssetInstaller.instance.error)
            {
                AssetInstaller.instance.OnError();
                yield break;
            }
        }

        /// <summary>
        /// Back-key handler used while assets download; it shows a notice that the popup itself
        /// dismisses.
        /// </summary>
        private void BackDisable()
        {
            DialogStack.instance.PushGenericNotify(string.Empty, "現在バックキーは使用できません", obj =>
            {
                DialogStack.instance.Pop(1);
            });
        }

        /// <summary>
        /// Does nothing while caching runs, and opens the confirm dialog only while the movie is in
        /// the Playing state.
        /// </summary>
        private void MovieSkipDialog()
        {
            if (_caching != null)
            {
                return;
            }

            var interaction = _movieObject.GetComponent<InteractionView>();
            if (null != _movieObject && _movieObject.player != null && _movieObject.player.status == CriMana.Player.Status.Playing)
            {
                DialogStack.instance.PushGenericConfirm(string.Empty, "ムービーをスキップしますか？", res =>
                {
                    DialogStack.instance.Pop(1);

                    if (res.isYes)
                    {
                        _movieSkip = true;
                    }
                });
            }
        }

        /// <summary>
        /// Seeks only after the player has fully reached Stop, then plays from frameNo.
        /// </summary>
        IEnumerator MovieSeek(int frameNo)
        {
            _movieObject.player.Stop();
            while (_movieObject.player.status != CriMana.Player.Status.Stop)
            {
                yield return null;
            }

            _movieObject.player.SetSeekPosition(frameNo);
            _movieObject.player.Start();
        }

        /// <summary>
        /// Returns once the dialog stack is inactive, after the callback has run on_confirm for a
        /// yes.
        /// </summary>
        IEnumerator TutorialSkipConfirm(Action on_confirm)
        {
            DialogStack.instance.PushGenericConfirm(string.Empty, "チュートリアルを\nスキップしますか？", (obj) =>
            {
                if (obj.isYes)
                {
                    on_confirm();
                }
                DialogStack.instance.Pop(1);
            });

            while (DialogStack.instance.isActive)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Starts questId with the current deck, waits 0.1 s, then ends it with a QuestEndRequest.
        /// That request is built from true, 0, 1, two empty 5-element arrays and the 32-element
        /// array below. The response updates the ship quest flag.
        /// </summary>
        IEnumerator ClearQuest(int questId)
        {
            // クエスト開始
            QuestStartRequest startRequest = new QuestStartRequest();
            startRequest.quest_id = questId;
            startRequest.deck_id = UserDataProxy.instance.currentDeck.id;
            yield return RequestProcessor.instance.Request(startRequest, () => { });

            // ウェイト
            yield return new WaitForSeconds(0.1f);

            // クエストクリア
            var enemie_retris = new bool[32];
            // Every entry of the 32-element array is set to true.
            for (int i = 0; i< enemie_retris.Length; ++i)
            {
				enemie_retris[i] = true;
            }
			QuestEndRequest endRequest = new QuestEndRequest(true, 0, 1, new bool[5], new int[5], enemie_retris);
            yield return RequestProcessor.instance.Request(endRequest, (QuestEndProxy proxy) =>
            {
                HomeBackground.UpdateShipQuestFlag(proxy);
            }, false);

            // ウェイト
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Movie component used by MovieProcess, MovieSkipDialog and MovieSeek; its InteractionView
        /// takes taps.
        /// </summary>
        [SerializeField]
        private CriManaMovieController _movieObject;

        /// <summary>
        /// Non-null while CacheAsset runs; the movie tap, MovieSkipDialog and SlideshowProcess read
        /// it as "still downloading".
        /// </summary>
        private Coroutine _caching = null;
        /// <summary>
        /// Set only by a yes in the movie skip confirm, and ends MovieProcess's loop.
        /// </summary>
        private bool _movieSkip = false;
        /// <summary>
        /// Stored in OnPrepare and read in OnLeave; OnPrepare must run first, or OnLeave's Contains
        /// call meets a null.
        /// </summary>
        private string _fromPath = null;

        /// <summary>
        /// Back-key handler: BackDisable during a download, MovieSkipDialog once caching ends, and
        /// null after SlideshowProcess.
        /// </summary>
        private Action _onBack = null;
        /// <summary>
        /// Empty while no name is confirmed; set in the name check dialog and cleared when the
        /// update request fails.
        /// </summary>
        private string _inputName = null;
    }
}

/*
 * Runs the dungeon floor selection screen and holds the shared routine that loads a chosen floor
 * and starts its battle. OnLoad and OnArrive take one of two paths from
 * userDungeon.allow_extra_floor. Normally they build the floor banner list from past and next
 * floors, the party view with retired members darkened, and the clear count gauge, then show the
 * screen. With an extra floor allowed they skip all of that and show a navigator that starts the
 * first next floor when tapped. Tapping an uncleared banner and confirming, or tapping the
 * navigator, sends a battle start request and then runs LoadFloor on the newest battle. LoadFloor
 * queues its work on the TaskExecutor created in OnLoad, which Update pumps every frame.
 */
namespace Game.Scene
{
    using Engine.Common;
    using Engine.Platforms.Unity;
    using Engine.Platforms.Unity.NGUI;
    using Engine.Platforms.Unity.NGUI.Dialog;
    using Engine.Sound;
    using Game.Battle;
    using Game.Model.Proxy;
    using Game.Network;
    using Game.Quest;
    using Game.Scene.Dungeon;
    using Game.Scene.PartyOrganize;
    using Game.Scene.UI;
    using Game.Stage;
    using Master;
    using Master.Entity;
    using global::Network.Api;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class DungeonFloorSelectScene : SceneTree.SceneObject
    {
        [SerializeField]
        private ContentsView _transit;
        [SerializeField]
        private PartyView _partyView;
        [SerializeField]
        private UILabel _partyNameLabel;
        [SerializeField]
        private CountGaugeView _clearCount;
        [SerializeField]
        private CachedListScroll _list;
        [SerializeField]
        private ContentsView _naviView;
        [SerializeField]
        private PagingSerifView _serif;
        [SerializeField]
        private UITexture _naviTex;
        [SerializeField]
        private AlphaTransitioner _bg;
        /// <summary>
        /// Created in OnLoad and executed from Update; the parallel fade and download task that
        /// LoadFloor adds here only advances while this scene's Update runs.
        /// </summary>
        private TaskExecutor _te;

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            this._transit.PrepareTransition();
            this._naviView.PrepareTransition();
            this._bg.PrepareTransition();
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            // Must exist before any coroutine calls LoadFloor; Update skips the executor while it
            // is null.
            this._te = new TaskExecutor();
            SceneBackButtonView.Hide();
            SingletonBehaviour<HeaderView>.instance.SetActive(false);
            SingletonBehaviour<FooterView>.instance.SetActive(false);
            Singleton<HomeBackground>.instance.Destroy();
            Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_ui04_dungeon", 1f, 0f);
            // In extra-floor mode the list, party view and gauge are never built; OnArrive shows
            // the navigator instead.
            if (Singleton<UserDataProxy>.instance.userDungeon.allow_extra_floor)
            {
                yield break;
            }
            // Collects the floor ids of every cleared battle; an id may appear more than once,
            // which Contains below handles the same.
            List<int> bangsiteru = new List<int>();
            foreach (DungeonBattle battle in Singleton<UserDataProxy>.instance.userDungeon.battles)
            {
                if (battle.clear)
                {
                    bangsiteru.Add(battle.floor_id);
                }
            }
            List<DungeonFloorBannerView.Description> data = new List<DungeonFloorBannerView.Description>();
            // Past floors are marked as passed and count as cleared only if some cleared battle
            // has their floor id.
            foreach (Floor floor in Singleton<UserDataProxy>.instance.userDungeon.past_floors)
            {
                bool cleared = false;
                if (bangsiteru.Contains(floor.floor_id))
                {
                    cleared = true;
                }
                data.Add(new DungeonFloorBannerView.Description(floor, true, cleared));
            }
            // Next floors are appended after all past floors and are always shown as neither
            // passed nor cleared.
            foreach (Floor floor2 in Singleton<UserDataProxy>.instance.userDungeon.next_floors)
            {
                data.Add(new DungeonFloorBannerView.Description(floor2, false, false));
            }
            // Items run past floors first, then next floors, so index past_floors.Length is the
            // first next floor; e.g. with 3 past and 2 next floors, items 0 to 2 are past and the
            // list scrolls to item 3. Presses play the touch sound and taps go to
            // OnTapFloorBanner.
            this._list.Initialize<DungeonFloorBannerView.Description>(data, delegate (InteractionView arg1, DungeonFloorBannerView.Description arg2) {
                ((DungeonFloorBannerView) arg1).Initialize(arg2.dungeonFloor, arg2.passed, arg2.cleared);
            }, string.Empty).OnTapAction(new Action<InteractionView, DungeonFloorBannerView.Description>(this.OnTapFloorBanner)).OnPressAction((arg1, arg2) => Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f)).ScrollByItemIndex(Singleton<UserDataProxy>.instance.userDungeon.past_floors.Length);
            UserDeckProxy proxy = Singleton<UserDataProxy>.instance.GetUserDeckProxy(Singleton<UserDataProxy>.instance.userDungeon.deck_id);
            this._partyView.Init(proxy, delegate (PartyCharacterView obj) {
                // Slots with no character are skipped. retires is indexed by the slot index, and
                // each child widget of a retired member has its RGB halved with alpha kept; e.g.
                // white (1,1,1,1) becomes (0.5,0.5,0.5,1).
                if ((obj.userCharacterProxy != null) && Singleton<UserDataProxy>.instance.userDungeon.retires[obj.index])
                {
                    foreach (UIWidget widget in obj.GetComponentsInChildren<UIWidget>(true))
                    {
                        widget.color = new Color(widget.color.r / 2f, widget.color.g / 2f, widget.color.b / 2f, widget.color.a);
                    }
                }
            });
            this._partyNameLabel.text = proxy.name;
            // The gauge compares the number of battles fought so far with the DUNGEON_BATTLE_MAX
            // master constant; e.g. 4 battles against a max of 10.
            this._clearCount.Set(Singleton<UserDataProxy>.instance.userDungeon.battles.Length, Consts.GetByName("DUNGEON_BATTLE_MAX").value_int, null);
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            // Extra-floor mode re-enables UI input and shows only the navigator; the title,
            // background and list transition are left hidden.
            if (Singleton<UserDataProxy>.instance.userDungeon.allow_extra_floor)
            {
                UICameraSet.EnableUI(true);
                yield return this.ShowNaivgator();
                yield break;
            }
            SceneTitleView.Show("フロア選択");
            this._bg.Show();
            yield return this._transit.ShowTransition(null);
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            this._bg.Hide(false);
            yield return this._transit.HideTransition(null, false);
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        public override void OnBack()
        {
            // The back key opens a notice dialog that pops itself when closed; no navigation
            // happens.
            SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "現在バックキーは使用できません", delegate (DialogResult obj) {
                SingletonBehaviour<DialogStack>.instance.Pop(1);
            });
        }

        /// <summary>
        /// Pumps the executor every frame; LoadFloor's wait loop depends on this to see its task
        /// reach End.
        /// </summary>
        private void Update()
        {
            if (this._te != null)
            {
                this._te.Execute();
            }
        }

        private IEnumerator ShowNaivgator()
        {
            this._naviTex.alpha = 1f;
            // The serif and the tap handler are set from the navigator's show-transition callback
            // instead of before the transition starts.
            yield return this._naviView.ShowTransition(delegate {
                this._serif.Set(new List<string> { "お宝とりほうだいじゃあああああ！！！" }, 0);
                this._naviView.tappedAction += delegate (InteractionView _) {
                    base.StartCoroutine(this.OnTapNagigator());
                };
            });
        }

        private IEnumerator OnTapNagigator()
        {
            // Always starts next_floors[0], so extra-floor mode needs at least one next floor.
            DungeonBattleStartRequest req = new DungeonBattleStartRequest(Singleton<UserDataProxy>.instance.userDungeon.next_floors[0]);
            yield return Singleton<RequestProcessor>.instance.Request<DungeonBattleStartRequest, DungeonBattleStartResponse>(req, delegate {
                this._naviView.Hide(false);
                UserDungeon dungeon = Singleton<UserDataProxy>.instance.userData.user_dungeon;
                // The battle just started is taken as the last entry of the dungeon's battles
                // array and loaded as a fresh battle, not a resumed one.
                base.StartCoroutine(LoadFloor(dungeon.battles[dungeon.battles.Length - 1], this._te, false));
            }, false);
        }

        private void OnTapFloorBanner(InteractionView bnr, DungeonFloorBannerView.Description floor_desc)
        {
            // Cleared floors only play the NG sound and cannot be started again.
            if (floor_desc.cleared)
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ng, 1f);
            }
            else
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1f);
                DungeonFloorStartDialogView component = DungeonFloorStartDialogView.Create();
                component.Set(floor_desc);
                // The dialog is popped before its result is read, and only a Yes answer on the
                // ConfirmDialogResult starts the floor.
                SingletonBehaviour<DialogStack>.instance.PushInstance(component, delegate (DialogResult obj) {
                    SingletonBehaviour<DialogStack>.instance.Pop(1);
                    if (((ConfirmDialogResult) obj).isYes)
                    {
                        base.StartCoroutine(this.StartFloor(floor_desc));
                    }
                });
            }
        }

        private IEnumerator StartFloor(DungeonFloorBannerView.Description desc)
        {
            DungeonBattleStartRequest req = new DungeonBattleStartRequest(desc.floor);
            yield return Singleton<RequestProcessor>.instance.Request<DungeonBattleStartRequest, DungeonBattleStartResponse>(req, delegate {
                UserDungeon dungeon = Singleton<UserDataProxy>.instance.userData.user_dungeon;
                base.StartCoroutine(LoadFloor(dungeon.battles[dungeon.battles.Length - 1], this._te, false));
            }, false);
        }

        /// <summary>
        /// Public and static, so other code can load a dungeon floor with its own executor;
        /// isResumeBattle is passed through to the quest room.
        /// </summary>
        public static IEnumerator LoadFloor(DungeonBattle dungeon_battle, TaskExecutor executor, bool isResumeBattle)
        {
            // UI input stays off for the whole load and is turned back on once both tasks have
            // ended.
            UICameraSet.EnableUI(false);
            // The screen fade-out and the stage asset download run in parallel, and the loop below
            // polls each frame until both have finished.
            ParallelExecutableTask task = new ParallelExecutableTask();
            task.AddTask(new CoroutineTask(SingletonBehaviour<ScreenFade>.instance.StartFade(false, Constants.screenTransitDuration, null, 0x13ec), 0));
            task.AddTask(new CoroutineTask(Singleton<StageAssetDownloader>.instance.LoadDungeon(dungeon_battle), 0));
            executor.AddTask(task);
            while (task.status != TaskStatus.End)
            {
                // The download view appears only once progress is above zero and is refreshed each
                // frame with the current value.
                if (0f < Singleton<StageAssetDownloader>.instance.progress)
                {
                    SingletonBehaviour<DownloadView>.instance.Show(Singleton<StageAssetDownloader>.instance.progress);
                }
                yield return null;
            }
            SingletonBehaviour<DownloadView>.instance.Hide();
            UICameraSet.EnableUI(true);
            UserDungeon userDungeon = Singleton<UserDataProxy>.instance.userData.user_dungeon;
            DungeonFloor floor = DungeonFloors.Dictionary[dungeon_battle.floor_id];
            string stageId = floor.stage_id;
            // Copies the floor's three clear conditions and three defeat conditions from master
            // data, each as type, parameter and flavor, in order.
            QuestClearConditionProxy clearCond = new QuestClearConditionProxy(0, floor.floor_clear_condition_1_type, floor.floor_clear_condition_1_param, floor.floor_clear_condition_1_flavor, floor.floor_clear_condition_2_type, floor.floor_clear_condition_2_param, floor.floor_clear_condition_2_flavor, floor.floor_clear_condition_3_type, floor.floor_clear_condition_3_param, floor.floor_clear_condition_3_flavor, floor.floor_defeat_condition_1_type, floor.floor_defeat_condition_1_param, floor.floor_defeat_condition_1_flavor, floor.floor_defeat_condition_2_type, floor.floor_defeat_condition_2_param, floor.floor_defeat_condition_2_flavor, floor.floor_defeat_condition_3_type, floor.floor_defeat_condition_3_param, floor.floor_defeat_condition_3_flavor);
            SingleQuestRoom data = new SingleQuestRoom(executor, stageId, true, isResumeBattle, clearCond, "/Battle/Stage");
            // The room is bound to the last battle in the user dungeon data read after loading,
            // rather than to the dungeon_battle argument.
            data.SetDungeonBattle(userDungeon, userDungeon.battles[userDungeon.battles.Length - 1]);
            data.SendGameStart();
            Singleton<HomeBackground>.instance.Destroy();
        }
    }
}

/*
 * Shows the result of one dungeon floor battle and sends the player onward. OnArrive reads the
 * quest history passed as the first scene argument and sends a dungeon battle end request.
 * Everything after that happens in the request callback, which deletes the local battle save and
 * either returns to the dungeon scene on a failed battle or fills the floor result view and starts
 * StartResult. Taps go to the handler hooked up in OnLoad, which runs EndResult; that hides the
 * view and goes to the clear result or back to floor selection. Input is off while each transition
 * plays.
 */
namespace Game.Scene
{
    using DG.Tweening;
    using Engine.Common;
    using Engine.Platforms.Unity;
    using Engine.Platforms.Unity.NGUI;
    using Engine.Sound;
    using Game.Battle.Utility;
    using Game.Model.Proxy;
    using Game.Network;
    using Game.Quest;
    using Game.Scene.Dungeon;
    using Game.Scene.UI;
    using global::Network.Api;
    using System;
    using System.Collections;
    using UnityEngine;

    public class DungeonFloorResultScene : SceneTree.SceneObject
    {
        [SerializeField]
        private InteractionView _tapListener;
        [SerializeField]
        private UIWidget _nextLabel;
        [SerializeField]
        private DungeonFloorResultView _floorResultView;
        /// <summary>
        /// Assigned in OnArrive and read inside the end-request callback to choose between the
        /// failure path and the result view.
        /// </summary>
        private QuestHistoryDescriptor _history;

        private void Start()
        {
        }

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            // Tapping is the only way past this screen; the handler starts EndResult as a
            // coroutine owned by this scene object.
            this._tapListener.tappedAction += delegate (InteractionView obj) {
                base.StartCoroutine(this.EndResult());
            };
            // Readies the result view before the fade-in; the matching ShowTransition runs later
            // from StartResult, once the server has answered.
            this._floorResultView.PrepareTransition();
            Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_ui04_dungeon", 1f, 0f);
            // The fade is yielded, so OnLoad does not finish until the screen has faded in.
            yield return SingletonBehaviour<ScreenFade>.instance.StartFade(true, Constants.screenTransitDuration, null, 0x13ec);
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.Hide();
            SingletonBehaviour<HeaderView>.instance.SetActive(false);
            SingletonBehaviour<FooterView>.instance.SetActive(false);
            // Callers must pass the QuestHistoryDescriptor as argument 0; a value of another type
            // makes the cast throw, and null is turned into the explicit exception below.
            this._history = (QuestHistoryDescriptor) scene_request.GetArg(0);
            if (this._history == null)
            {
                throw new Exception("QuestHistoryDescriptor is not found.");
            }
            DungeonBattleEndRequest request = this._history.CreateDungeonBattleEndRequest();
            // Nothing is shown until the end request's callback runs, so the result view reflects
            // state after the server has processed the battle end.
            yield return Singleton<RequestProcessor>.instance.Request<DungeonBattleEndRequest, DungeonBattleEndResponse>(request, delegate {
                BattleDataSerializer.DeleteLocalSaveData();
                if (this._history.battleStatus == QuestHistoryDescriptor.QuestBattleStatus.Failed)
                {
                    // A failed battle skips the result view entirely and returns to the dungeon
                    // root with false as its argument.
                    SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Dungeon/", new object[] { false });
                }
                else
                {
                    // The proxy is read inside the callback, after the end request has completed.
                    UserDungeonProxy dungeonProxy = Singleton<UserDataProxy>.instance.userDungeonProxy;
                    this._floorResultView.Init(dungeonProxy);
                    base.StartCoroutine(this.StartResult());
                }
            }, true);
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            // Clears the scene processor's history before the base leave runs.
            SingletonBehaviour<SceneTree.SceneProcessor>.instance.HistoryClear();
            return base.OnLeave(scene_request);
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        /// <summary>
        /// Left empty, so the back key has no effect on this screen.
        /// </summary>
        public override void OnBack()
        {
        }

        private IEnumerator StartResult()
        {
            this._tapListener.enableInput = false;
            // Alpha is zeroed before activating so the label fades in from transparent instead of
            // appearing at full opacity.
            this._nextLabel.alpha = 0f;
            this._nextLabel.SetActive(true);
            // Tweens the label's alpha to 1 over 0.2 seconds; it is not awaited and runs alongside
            // the view's show transition.
            DOTween.ToAlpha(() => this._nextLabel.color, delegate (Color color) {
                this._nextLabel.color = color;
            }, 1f, 0.2f);
            yield return this._floorResultView.ShowTransition(null);
            // Taps are accepted only after the result view has finished showing.
            this._tapListener.enableInput = true;
        }

        private IEnumerator EndResult()
        {
            // Input goes off first so that further taps can't start another EndResult while the
            // hide transition runs.
            this._tapListener.enableInput = false;
            yield return this._floorResultView.HideTransition(null, true);
            UserDungeon userDungeon = Singleton<UserDataProxy>.instance.userDungeon;
            // A finished dungeon goes to the clear result, with the next label widget passed as
            // its argument; otherwise the player returns to floor selection with no arguments.
            if (userDungeon.ended)
            {
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("./DungeonClearResult", new object[] { this._nextLabel });
            }
            else
            {
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Battle/DungeonFloorSelect", new object[0]);
            }
        }
    }
}

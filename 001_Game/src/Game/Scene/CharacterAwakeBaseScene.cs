/*
 * Runs the awakening board screen for one character through the scene lifecycle. OnPrepare hides
 * the shared header and footer, downloads the assets referenced by the character's master data,
 * and waits until the portrait is pooled. OnLoad fades the content in, fills the four boards and
 * the header, and hooks swipes. OnUnload releases the portrait and restores the header and footer.
 * A node press on any board calls OnAwake, which sends an awake request and, on success, runs
 * AwakeTransit to refresh the character, play the node effect, show the morph dialog for evolution
 * nodes, and redraw the boards.
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Chara;
using Game.Scene.UI;
using Game.Studio;
using Master.Entity;
using Network;
using Network.Api;
using SceneTree;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene
{
    public class CharacterAwakeBaseScene : SceneObject
    {

        /// <summary>
        /// Set from the scene argument, then replaced in AwakeTransit with fresh data from
        /// UserDataProxy after each awakening.
        /// </summary>
        UserCharacterProxy _character;

        [SerializeField]
        AwakingBoardView _boardRare3;
        [SerializeField]
        AwakingBoardView _boardRare4;
        [SerializeField]
        AwakingBoardView _boardRare5;
        [SerializeField]
        AwakingBoardView _boardAwaking;
        [SerializeField]
        AwakingHeaderView _header;
        [SerializeField]
        Engine.Platforms.Unity.NGUI.InteractionView _content;
        [SerializeField]
        UITexture _shadow;

        /// <summary>
        /// Index into the four boards in on-screen order; OnSwipe clamps it to 0..3.
        /// </summary>
        int _index;
        /// <summary>
        /// The current scroll tween, which is killed before a new swipe starts another one.
        /// </summary>
        Tween _tween;

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            // The as cast leaves _character null if the first argument is not a
            // UserCharacterProxy.
            _character = scene_request.args[0] as UserCharacterProxy;

            SceneTitleView.Hide();
            HeaderView.instance.SetActive(false);
            FooterView.instance.SetActive(false);
            _header.PrepareTransition();

            _content.alpha = 0;
            _shadow.alpha = 0;

            UnitAssetDescripter unit_asset_descriptor = new UnitAssetDescripter(_character.master);
            yield return DownloadView.Download(unit_asset_descriptor.ReferencedAssetNameList());
            if (AssetInstaller.instance.error)
            {
                AssetInstaller.instance.OnError();
                yield break;
            }

            bool loaded = false;
            // The callback only sets a flag, and the loop below polls it each frame, so OnPrepare
            // finishes only after the portrait is in the pool.
            AssetPool.instance.Load(_character.portraitAssetName, obj => {
                loaded = true;
            });

            while (!loaded)
            {
                yield return null;
            }
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            _character = scene_request.args[0] as UserCharacterProxy;

            // Fades content and shadow together up from the zero alpha set in OnPrepare; the tween
            // is not awaited, so it overlaps the header transition.
            DOTween.To(
                (pNewValue) => 
                {
                    _content.alpha = pNewValue;
                    _shadow.alpha = pNewValue;
                },
                0, 1, Constants.viewTransitDuration
            );

            // Every board gets the same OnAwake callback, so a node press on any board goes
            // through one request path.
            _boardRare3.Show(_character, _character.recursiveAwakingBoardId1, OnAwake, _content);
            _boardRare4.Show(_character, _character.recursiveAwakingBoardId2, OnAwake, _content);
            _boardRare5.Show(_character, _character.recursiveAwakingBoardId3, OnAwake, _content);
            _boardAwaking.Show(_character, _character.recursiveAwakingBoardId3, OnAwake, _content);

            _header.Set(_character);
            _content.swipeAction += OnSwipe;

            SoundPlayer.instance.PlayBgm("bgm", "bgm_ui03_stepup", 1, 0);
            yield return _header.ShowTransition();
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            SceneBackButtonView.SetBack("../", false);

            return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            DOTween.To(
                (pNewValue) =>
                {
                    _content.alpha = pNewValue;
                    _shadow.alpha = pNewValue;
                },
                1, 0, Constants.viewTransitDuration
            );

            yield return _header.HideTransition();
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            // Releases the portrait loaded in OnPrepare and shows the header and footer that
            // OnPrepare hid.
            AssetPool.instance.Unload(_character.portraitAssetName);
            HeaderView.instance.SetActive(true);
            FooterView.instance.SetActive(true);

            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        public void OnAwake(AwakingNodeView node, bool is_sub)
        {
            Debug.Log(node.model.id + "," + is_sub);

            // The request sends the node's substitution resource when is_sub is true, and its
            // normal open resource otherwise.
            UnitAwakeRequest req = new UnitAwakeRequest(_character.userUnitId, node.model.awaking_board_id, node.model.elements_id, !is_sub ? node.model.open_resource_id : node.model.open_substitution_resource_id);
            // A copy of the character taken before the request, used as the before side of the
            // evolution morph dialog.
            UserCharacterProxy before = new UserCharacterProxy(_character);
            StartCoroutine(RequestProcessor.instance.Request<UnitAwakeRequest, UnitAwakeResponse>(req,
                () =>
                {
                    StartCoroutine(AwakeTransit(before, node));
                },
                false
            ));
        }

        IEnumerator AwakeTransit(UserCharacterProxy before, AwakingNodeView node)
        {
            UICameraSet.EnableUI(false);

            // The character is re-read after the request succeeds, and the assets referenced by
            // the refreshed master are downloaded before anything is shown with it.
            _character = UserDataProxy.instance.GetUserCharacterProxy(_character.userUnitId);

            UnitAssetDescripter unit_asset_descriptor = new UnitAssetDescripter(_character.master);
            yield return DownloadView.Download(unit_asset_descriptor.ReferencedAssetNameList());
            if (AssetInstaller.instance.error)
            {
                AssetInstaller.instance.OnError();
                yield break;
            }

            yield return NodeTransit(node);

            // Input is turned back on while the morph dialog is open, so the player can close it,
            // and turned off again afterwards.
            if (node.model.function_type == AwakingBoardFunctionType.UNIT_EVOLUTION)
            {
                UICameraSet.EnableUI(true);
                yield return FirstAwakingTransit(before, _character);
                UICameraSet.EnableUI(false);
            }

            _header.Set(_character);

            // The boards are redrawn from the refreshed character, so node states match the
            // completed awakening.
            _boardRare3.Show(_character, _character.recursiveAwakingBoardId1, OnAwake, _content);
            _boardRare4.Show(_character, _character.recursiveAwakingBoardId2, OnAwake, _content);
            _boardRare5.Show(_character, _character.recursiveAwakingBoardId3, OnAwake, _content);
            _boardAwaking.Show(_character, _character.recursiveAwakingBoardId3, OnAwake, _content);

            UICameraSet.EnableUI(true);

            // 進化したら詳細モーダルを出す
            if (node.model.function_type == AwakingBoardFunctionType.UNIT_EVOLUTION)
            {
                var dialog = CharacterDetailView.Create();
                dialog.Initialize(_character);
                DialogStack.instance.PushInstance(dialog, (obj) => {
                    DialogStack.instance.Pop(1);
                });
            }
        }

        IEnumerator NodeTransit(AwakingNodeView node)
        {
            UICameraSet.EnableUI(false);

            SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_chara_awake, 1.0f);
            GameObject eff = GameObject.Instantiate(Resources.Load<GameObject>("ui_eff_awake"));
            eff.transform.ResetTo(node);

            // The node's own transit runs as a separate coroutine and is not waited for; only the
            // path animation and the fixed 0.5 s pause block.
            StartCoroutine(node.Transit());
            if (null != node.path)
            {
                yield return node.path.Transit(0.25f);
            }

            yield return new WaitForSeconds(0.5f);

            UICameraSet.EnableUI(true);

            // The effect object outlives this coroutine and is destroyed two seconds later.
            GameObject.Destroy(eff, 2);
        }

        IEnumerator FirstAwakingTransit(UserCharacterProxy before, UserCharacterProxy after)
        {
            var dialog = AwakeMorfDialogView.Create();

            yield return dialog.PrepareAsset(before, after);

            dialog.Initialize();
            bool awake_done = false;
            // The close callback pops the dialog and sets awake_done, which the loop below polls
            // each frame.
            DialogStack.instance.PushInstance(dialog, (obj) => {
                DialogStack.instance.Pop(1);
                awake_done = true;
            });

            while (!awake_done)
            {
                yield return null;
            }
        }

        void OnSwipe(Engine.Platforms.Unity.NGUI.InteractionView arg1, Engine.Platforms.Unity.NGUI.InteractionView.SwipeDirection arg2)
        {
            var boards = new List<Game.Scene.Chara.AwakingBoardView>()
            {
                _boardRare3, _boardRare4, _boardRare5, _boardAwaking
            };

            // Up moves to the previous board and Down to the next; any other direction leaves
            // _index unchanged but still restarts the scroll tween.
            if (arg2 == Engine.Platforms.Unity.NGUI.InteractionView.SwipeDirection.Up)
            {
                _index = Mathf.Max(0, _index - 1);
            }
            else if (arg2 == Engine.Platforms.Unity.NGUI.InteractionView.SwipeDirection.Down)
            {
                _index = Mathf.Min(3, _index + 1);
            }

            if (null != _tween)
            {
                _tween.Kill();
            }

            // Tweens from the current y, so an interrupted scroll continues smoothly, to minus the
            // target board's y, which brings that board to the content origin; a board at y = -600
            // moves the content to y = 600.
            _tween = DOTween.To(
                (h) =>
                {
                    _content.transform.localPosition = Vector3.up * h;
                },
                _content.transform.localPosition.y, -boards[_index].transform.localPosition.y, Constants.viewTransitDuration
            ).SetEase(Ease.OutQuad);

        }
    }
}

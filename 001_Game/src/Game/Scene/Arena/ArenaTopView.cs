/*
 * Runs the arena top screen. Init reads the current arena model from the user data singleton. Only
 * on its first call does it wire the three buttons, fill the season title and rule text, and
 * rebuild the bonus character icons with a press-and-hold tooltip. Every call refreshes the
 * status, stamina gauge, party display and status view. Update re-checks the status once per
 * second, so the screen switches from announced to running, or reloads /Arena when a start or end
 * time passes. Starting a battle goes through a confirm dialog, or an item or shop dialog when
 * stamina is zero, and then a battle-start request whose proxy is passed to the ArenaLoad scene.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Network;
using Game.Quest;
using Game.Scene.Chara;
using Game.Scene.PartyOrganize;
using Game.Scene.UI;
using Game.Utility;
using SceneTree;
using System.Collections;
using UnityEngine;
using DialogStack = Engine.Platforms.Unity.NGUI.Dialog.DialogStack;

namespace Game.Scene.Arena
{
    /// <summary>
    /// アリーナ・トップ
    /// </summary>
    public class ArenaTopView : ContentsView
    {
        [SerializeField] private UILabel _seasonTitle;
        [SerializeField] private InteractionView _buttonParty;
        [SerializeField] private InteractionView _buttonStartBattle;
        [SerializeField] private InteractionView _buttonShowReward;
        [SerializeField] private GameObject _partyViewContainer;
        [SerializeField] private UILabel _rule;
        [SerializeField] private UIGrid _grid;
        [SerializeField] private CountGaugeView _staminaView;
        [SerializeField] private ArenaStatusView _arenaStatusView;

        [SerializeField] private GameObject _openedView;
        [SerializeField] private UILabel _schedule;

        [SerializeField] private GameObject _startedView;
        [SerializeField] private UILabel _limit;
        private PartyView _partyView;

        [SerializeField] private UILabel _tooltip;

        private UserArenaProxy _model;

        private TaskExecutor _te;
        /// <summary>
        /// Guards the one-time wiring; without it each Init would add another set of tap handlers,
        /// and one tap would run them several times.
        /// </summary>
        private bool _initialized;

        protected override void Awake()
        {
            base.Awake();
            _te = new TaskExecutor();
        }

        /// <summary>
        /// Update adds frame time to _delta and runs the status check once it reaches this span.
        /// </summary>
        const float _span = 1.0f; // 1秒ごとに発動
        float _delta = 0.0f;       // 経過時間

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // The model is read again on every Init so later calls show the current arena, even
            // though the one-time setup below used the earlier model.
            _model = Singleton<UserDataProxy>.instance.currentArena;

            if (!_initialized)
            {
                _buttonStartBattle.tappedAction +=
                    (obj) =>
                    {
                        // With stamina 3 this opens the start dialog. With stamina 0, a yes in the
                        // item dialog sends the battle-start request at once and skips the start
                        // dialog.
                        if (0 < _model.stamina)
                        {
                            OnTapStartBattle();
                        }
                        else
                        {
                            OnTapRecoverStamina(() => {
                                StartCoroutine(StartArenaBattleTask(proxy =>
                                {
                                    SceneProcessor.instance.Goto("./ArenaLoad", proxy);
                                }));
                            });
                        }
                    };
                _buttonParty.tappedAction +=
                    (obj) =>
                    {
                        SceneProcessor.instance.Goto("./ArenaPartyOrganize");
                    };
                _buttonShowReward.tappedAction +=
                    obj =>
                    {
                        SceneProcessor.instance.Goto("./ArenaReward");
                    };

                _seasonTitle.text = _model.arenaSpec.name;
                _rule.text = _model.arenaSpec.flavor;

                // Each old child is detached before it is destroyed because Destroy only takes
                // effect at the end of the frame; detaching keeps the grid from laying it out in
                // the Reposition below.
                foreach (var child in _grid.GetChildList())
                {
                    child.parent = null;
                    GameObject.Destroy(child.gameObject);
                }

                foreach (var bonus in _model.bonusCharaList)
                {
                    var icon = CharacterIconView.Create(_grid.gameObject);
                    icon.UpdateData(bonus);
                    icon.RemoveRarityIcon();
                    // While pressed, the tooltip moves to the icon, is raised 100 units and shows
                    // the character's name. Its child sprite's anchors are refreshed so the sprite
                    // follows the new text.
                    icon.pressedAction += (obj) =>
                    {
                        _tooltip.gameObject.SetActive(true);
                        _tooltip.transform.ResetTo(icon.transform);
                        _tooltip.transform.localPosition += Vector3.up * 100;
                        _tooltip.text = icon.model.name;
                        _tooltip.GetComponentInChildren<UISprite>().UpdateAnchors();
                    };
                    icon.releasedAction += (obj) =>
                    {
                        _tooltip.gameObject.SetActive(false);
                    };
                }
                _grid.Reposition();

                _initialized = true;
            }

            UpdateArenaStatus();
            UpdateStaminaView();

            // パーティUI初期化
            var party = Singleton<UserDataProxy>.instance.GetUserArenaDeckProxy();
            // The party view is rebuilt on every Init, and the old instance is destroyed first so
            // copies do not pile up in the container.
            if (null != _partyView)
            {
                GameObject.Destroy(_partyView.gameObject);
            }
            _partyView = PartyView.Create(party, _partyViewContainer);
            _partyView.UpdatePartyData(party);

            _arenaStatusView.UpdateData(_model);
        }

        /// <summary>
        /// アリーナの開放状態を更新
        /// </summary>
        /// <param name="onEnd"></param>
        private void UpdateArenaStatus(System.Action onEnd = null)
        {
            // Update can run before Init has set the model, so a null model is ignored.
            if (_model == null) return;
            // In OPENED the season is announced but not running: the battle button is disabled and
            // the start time is shown. If the start time has already passed, the scene reloads
            // instead.
            if (_model.status == global::Network.Api.ArenaStatusType.OPENED)
            {
                if (_model.isStarted)
                {
                    // 開始時間を越えた場合はリロード
                    SceneProcessor.instance.Goto("/Arena");
                }
                else
                {
                    _buttonStartBattle.GetComponent<ButtonTweener>().Disable();
                    _openedView.SetActive(true);
                    _schedule.text = DateUtility.GetDateTimeStringYYYYMDHHmm(_model.arenaSpec.started_at);

                    _startedView.SetActive(false);
                    _limit.text = string.Empty;
                }
            }
            else if (_model.status == global::Network.Api.ArenaStatusType.STARTED)
            {
                if (_model.isEnded)
                {
                    // 終了時間を越えた場合はリロード
                    SceneProcessor.instance.Goto("/Arena");
                }
                else
                {
                    _buttonStartBattle.GetComponent<ButtonTweener>().Enable();
                    _openedView.SetActive(false);
                    _schedule.text = string.Empty;

                    _startedView.SetActive(true);
                    _limit.text = DateUtility.GetRemainingTimeString(_model.arenaSpec.ended_at);
                    // onEnd fires only when a caller passes it and the remaining time is zero or
                    // less; Init and Update both call this without it.
                    if (onEnd != null && 0 >= DateUtility.GetRemainingUnixTime(_model.arenaSpec.ended_at))
                    {
                        onEnd();
                    }
                }
            }
        }

        /// <summary>
        /// [対戦する] ボタンを押した
        /// </summary>
        private void OnTapStartBattle()
        {
            var dialog = ArenaStartBattleDialogView.Create(_model);

            DialogStack.instance.PushInstance(dialog, result => {
                // The result is cast to ConfirmDialogResult. On yes the dialog is popped before
                // the battle-start request is sent.
                if (((ConfirmDialogResult)result).isYes)
                {
                    Engine.Platforms.Unity.SingletonBehaviour<DialogStack>.instance.Pop(1);

                    StartCoroutine(StartArenaBattleTask(proxy =>
                    {
                        SceneProcessor.instance.Goto("./ArenaLoad", proxy);
                    }));

                }
                else
                {
                    DialogStack.instance.Pop(1);
                }
            });
        }

        /// <summary>
        /// [スタミナを回復する] ボタンを押した
        /// </summary>
        private void OnTapRecoverStamina(System.Action onFinish = null)
        {
            // Uses the first master item of the ARENA_COST type, so at least one such item must
            // exist.
            var itemId = Master.Items.GetByType(Master.Entity.ItemType.ARENA_COST)[0].id;
            var itemName = Master.Items.GetByType(Master.Entity.ItemType.ARENA_COST)[0].name;
            // If the user has no proxy for the item, the null-conditional makes the comparison
            // false and the purchase dialog is shown instead.
            if (Singleton<UserDataProxy>.instance.GetUserItemProxy(itemId)?.userItem.num > 0)
            {
                DialogStack.instance.PushGenericConfirm(string.Empty,
                    itemName + "を使用して対戦を開始しますか？", "対戦する", "キャンセル", result => {
                        if (result.isYes)
                        {
                            DialogStack.instance.Pop(1);

                            if (null != onFinish)
                            {
                                onFinish();
                            }
                        }
                        else
                        {
                            DialogStack.instance.Pop(1);
                        }
                    });
            }
            else
            {
                DialogStack.instance.PushGenericConfirm(string.Empty,
                    itemName + "を持っていません。\nショップで購入しますか？", "購入する", "キャンセル", result =>
                    {
                        if (result.isYes)
                        {
                            DialogStack.instance.Pop(1);

                            // Goes to the arena stamina shop entry when one is set in master data,
                            // otherwise to the shop top.
                            Master.Entity.ShopSpec shopSpec = Master.ShopSpecs.arenaStaminaShopSpec;
                            if (shopSpec != null)
                            {
                                SceneProcessor.instance.Goto("/Shop", shopSpec.id);
                            }
                            else
                            {
                                SceneProcessor.instance.Goto("/Shop");
                            }
                        }
                        else
                        {
                            DialogStack.instance.Pop(1);
                        }
                    });
            }
        }


        /// <summary>
        /// アリーナ・バトル開始タスク
        /// </summary>
        /// <param name="onFinish"></param>
        /// <returns></returns>
        IEnumerator StartArenaBattleTask(System.Action<ArenaBattleStartProxy> onFinish)
        {
            // The request takes the arena spec id from the user's arena record, not from _model.
            var request = new global::Network.Api.ArenaBattleStartRequest(Singleton<UserDataProxy>.instance.userArena.arena_spec_id);
            yield return Singleton<RequestProcessor>.instance
                                                    .Request<global::Network.Api.ArenaBattleStartRequest, global::Network.Api.ArenaBattleStartResponse, ArenaBattleStartProxy>(request, proxy =>
                                                    {
                                                        if (null != onFinish)
                                                        {
                                                            onFinish(proxy);
                                                        }
                                                    }, false);
        }


        private void UpdateStaminaView()
        {
            // The gauge shows stamina out of max stamina, and each element it creates is scaled
            // down to 0.3.
            _staminaView.Set(_model.stamina, _model.maxStamina, obj =>
            {
                obj.transform.localScale = UnityEngine.Vector3.one * 0.3f;
            });
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // At 60 frames per second _delta reaches 1.0 after about 60 frames. It is then reset
            // to 0, so any overshoot is dropped rather than carried over.
            _delta += Time.deltaTime;
            // 一定経過時間ごとに発動
            if (_delta >= _span)
            {
                UpdateArenaStatus();
                _delta = 0f;
            }

        }
    } // end class ArenaTopView
} // end namespace Game.Scene.Arena

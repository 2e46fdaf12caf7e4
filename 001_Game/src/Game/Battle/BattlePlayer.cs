/*
 * Runs one battle from setup to teardown and routes every battle action through an RPC request,
 * response and notify cycle. The constructor queues the initialisation coroutines and then a
 * long-running update loop on a main task. The host's `Update` drives that task and the view,
 * event and command queues once per call. Player input sends a request to others and to itself,
 * and only the master client turns it into a response. Every client replays that response on the
 * RPC queue, and the game-end notify runs the win or lose sequence and then `Destroy`, which
 * reports the result through the end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Engine.Common;
using Engine.Utility;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.Debugger;
using Engine.Sound;

using Constants = Game.GlobalConstants;

using Master.Entity;

using UIBattleMenu = Game.Scene.Battle.BattleView;

using Game.Battle;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Game.Battle.Effect;

using Game.Model;
using Game.Model.Proxy;
using Game.Scene;
using Game.Scene.Battle;

using Game.PhotonWrapper;
using Game.PhotonWrapper.RPC;

using Game.Quest;

using Game.Cinema;

namespace Game.Battle
{
    /// <summary>
    /// Owns the battle's serial task queues and the objects built during initialisation. It
    /// implements `IBattleRpcFunction`, so the `BattleRuler` created in `UpdateTask` receives this
    /// instance twice in its constructor and can call back into the RPC send methods.
    /// </summary>
    public class BattlePlayer : IBattleRpcFunction
    {
        /// <summary>
        /// `InitializeScene` reads the play mode from the setup data; `Arena` is the one value this
        /// class checks.
        /// </summary>
        public enum PlayMode
        {
            Default,
            Arena,
            Dungeon,
        };

        /// <summary>
        /// Each value is cast to and from int to act as the method id on the wire, so reordering or
        /// inserting members changes the ids that all clients must agree on. `NOP` at zero is not
        /// dispatched by any of the three routing switches below.
        /// </summary>
        public enum RpcMethod
        {
            NOP,
            GameStart,
            Stay,
            Skill,
            MoveTo,
            RotateTo,
            Stop,
            MoveByPath,
            MoveDirect,
            FitToCell,
            GameEnd,
        };

        private BattleSetupData _setupData;
        /// <summary>
        /// Always built in the constructor as the player team and party A, so `myTeamIndex`,
        /// `myPartyIndex` and `isMyTeam` are fixed for the life of the battle.
        /// </summary>
        BattleInitializeData.PlayerDescription _playerDesc;

        BattleRoom _room;
        BattleRpcFunctionReciever _rpcFunctionReciever;

        /// <summary>
        /// Runs the initialisation coroutines in the order they are queued, then the endless
        /// `UpdateTask` loop; it is advanced only from `Update`.
        /// </summary>
        SerialExecutableTask _mainTask = new SerialExecutableTask();
        /// <summary>
        /// Holds operations run locally without waiting for the network: responses queued by
        /// `RpcSendRequest` with `doEvenLocal` set to true.
        /// </summary>
        SerialExecutableTask _localTask = new SerialExecutableTask();
        /// <summary>
        /// Receives every request, response and notify that arrives through the receiver, and is
        /// drained inside `UpdateTask`.
        /// </summary>
        SerialExecutableTask _rpcTask = new SerialExecutableTask();
        SerialExecutableTask _eventTask = new SerialExecutableTask(true);
        SerialExecutableTask _commandTask = new SerialExecutableTask(true);
        /// <summary>
        /// View coroutines such as the transition-in and status-window refreshes run here,
        /// independent of the battle logic queues.
        /// </summary>
        TaskExecutor _viewTask = new TaskExecutor();

        BattleRuler _battleRuler;
        BattleInstance _battleInstance;
        public BattleInstance battleInstance {  get { return _battleInstance; } }
        BattleDataSerializer _serializer;
        BattlerSelector _selector;
        CinemaPlayer _cinemaPlayer;

        public BattlerSelector selector { get { return _selector; } }
        public BattleDataSerializer serializer { get { return _serializer; } }
        public BattleSetupData setup { get { return _setupData; } }

        public QuestHistoryDescriptor history { get { return _setupData.history; } }

        /// <summary>
        /// True while either the local queue or the RPC queue still holds operations. It counts
        /// queued tasks and does not check the status of the running task.
        /// </summary>
        public bool IsPlayingAction { get { return _localTask.Count > 0 || _rpcTask.Count > 0; } }

        BattleView _battleMenu;
        public BattleView battleMenu { get { return _battleMenu; } }
        public Engine.Platforms.Unity.CrossPlatformInput.IVirtualPad virtualPad { get { return _setupData.virtualPad; } }
        public SerialExecutableTask eventTask { get { return _eventTask; } }
        public SerialExecutableTask commandTask { get { return _commandTask; } }

        /// <summary>
        /// Invoked once by `InitializeDone`, after the scene, map, script and characters are ready
        /// and before the update loop starts.
        /// </summary>
        System.Action _onInitializeDone;
        /// <summary>
        /// Receives the clear flag from `Destroy`. Before the tutorial is finished it is always
        /// given true.
        /// </summary>
        System.Action<bool> _onBattleEnd;

        /// <summary>
        /// Toggled from the debug menu; `OnGUI` draws nothing while it is false.
        /// </summary>
        bool _showDebugGUI;

        public BattleRuler ruler { get { return _battleRuler; } }

        public BattleInitializeData.PlayerDescription playerDesc
        {
            get { return _playerDesc; }
        }
        public int myTeamIndex
        {
            get { return playerDesc.teamIndex; }
        }
        public int myPartyIndex
        {
            get { return playerDesc.partyIndex; }
        }

        /// <summary>
        /// A battler counts as an ally only by team index; party and battler indices are ignored.
        /// </summary>
        public bool isMyTeam(BattlerPointer b)
        {
            return b.teamIndex == myTeamIndex;
        }

        /// <summary>
        /// Registers the "BATTLE" debug group, whose controls mostly flip or overwrite static
        /// tuning values on `BattleRuler` and `BattleCharacterController`. Because those values are
        /// static, they persist beyond this battle. `Destroy` clears the group.
        /// </summary>
        void SetDebugMenu()
        {
            DebugInstance.instance.StartGroup("BATTLE");

            DebugInstance.instance.Button("MP最大", (btn) =>
            {
                _battleInstance.debugMaxMP();
            });

            DebugInstance.instance.TextBox("味方の体力をN%にする", 100, (int val) =>
            {
                _battleInstance.debugSetHPRatio(val, (int)BattlerTeam.Player);
            });
            DebugInstance.instance.TextBox("敵の体力をN%にする", 100, (int val) =>
            {
                _battleInstance.debugSetHPRatio(val, (int)BattlerTeam.Enemy);
            });
            DebugInstance.instance.Button("デバッグ表示:OFF", (btn) =>
            {
                _showDebugGUI = !_showDebugGUI;
                btn._label.text = _showDebugGUI ? "デバッグ表示:ON" : "デバッグ表示:OFF";
            });
            // The initial label comes from the current speed, so it stays correct when the static
            // speed was left fast by an earlier battle. Pressing the button sets the default speed
            // when the current value is at or above the fast speed, and sets the fast speed
            // otherwise.
            DebugInstance.instance.Button(BattleRuler.autoBattleSpeed >= BattleRuler.fastAutoBattleSpeed ? "高速オートバトル:ON" : "高速オートバトル:OFF", (btn) =>
            {
                BattleRuler.autoBattleSpeed = BattleRuler.autoBattleSpeed >= BattleRuler.fastAutoBattleSpeed ? BattleRuler.defaultAutoBattleSpeed : BattleRuler.fastAutoBattleSpeed;
                btn._label.text = BattleRuler.autoBattleSpeed >= BattleRuler.fastAutoBattleSpeed ? "高速オートバトル:ON" : "高速オートバトル:OFF";
            });

            // These two buttons only set the static force-quit value to the win or lose status.
            // Acting on it is left to `BattleRuler`.
            DebugInstance.instance.Button("強制バトル勝利", (btn) =>
            {
                BattleRuler.forceBattleQuit = (int)BattleRuler.GameStatus.Win;
            });
            DebugInstance.instance.Button("強制バトル敗北", (btn) =>
            {
                BattleRuler.forceBattleQuit = (int)BattleRuler.GameStatus.Lose;
            });

            DebugInstance.instance.Button("敵キャラもマニュアル:OFF", (btn) =>
            {
                ruler.isAllCharacterControllable = !ruler.isAllCharacterControllable;
                btn._label.text = ruler.isAllCharacterControllable ? "敵キャラもマニュアル:ON" : "敵キャラもマニュアル:OFF";
            });

            DebugInstance.instance.Button("デバッグ地形表示:OFF", (btn) =>
            {
                // Cycles through the debug cell colouring modes. The value is incremented, and
                // when it reaches `Terminate` it wraps to `None`, so `Terminate` itself is never
                // stored. The switch then relabels the button for the new mode.
                int stat = (int)_setupData.debugUtil.cellColorStatus;
                stat++;

                if (stat >= (int)BattleDebugUtility.CellColorStatus.Terminate)
                {
                    stat = (int)BattleDebugUtility.CellColorStatus.None;
                }

                _setupData.debugUtil.cellColorStatus = (BattleDebugUtility.CellColorStatus)stat;

                switch (_setupData.debugUtil.cellColorStatus)
                {
                    case BattleDebugUtility.CellColorStatus.None:
                        btn._label.text = "デバッグ表示:OFF";
                        break;
                    case BattleDebugUtility.CellColorStatus.Movement:
                        btn._label.text = "デバッグ表示:移動力";
                        break;
                    case BattleDebugUtility.CellColorStatus.ActiveSkillShootableArea:
                        btn._label.text = "デバッグ表示:スキル発動可能";
                        break;
                    case BattleDebugUtility.CellColorStatus.Object:
                        btn._label.text = "デバッグ表示:オブジェクト";
                        break;
                    case BattleDebugUtility.CellColorStatus.BanLeap:
                        btn._label.text = "デバッグ表示:ジャンプ不可";
                        break;
                    case BattleDebugUtility.CellColorStatus.ZoC:
                        btn._label.text = "デバッグ表示:ZoC";
                        break;
                    case BattleDebugUtility.CellColorStatus.Warning:
                        btn._label.text = "デバッグ表示:Warning";
                        break;
                }
            });

            DebugInstance.instance.Button("強制ドロップ演出:OFF", (btn) =>
            {
                BattleRuler.forceDropEffect = !BattleRuler.forceDropEffect;
                btn._label.text = BattleRuler.forceDropEffect ? "強制ドロップ演出:ON" : "強制ドロップ演出:OFF";
            });

            DebugInstance.instance.Button("タップ移動:OFF", (btn) =>
            {
                BattleRuler.inputModeTapMove = !BattleRuler.inputModeTapMove;
                btn._label.text = BattleRuler.inputModeTapMove ? "タップ移動:ON" : "タップ移動:OFF";
            });

            // Typed values here are stored without clamping, unlike the movement and timing boxes
            // further down.
            DebugInstance.instance.TextBox("移動方向分割数", BattleRuler.numMoveDirectionDivision, (int val) =>
            {
                BattleRuler.numMoveDirectionDivision = val;
            });

            DebugInstance.instance.TextBox("ジャンプ前ウェイト", BattleRuler.jumpWaitBefore, (float val) =>
            {
                BattleRuler.jumpWaitBefore = val;
            });
            DebugInstance.instance.TextBox("ジャンプ時間", BattleRuler.jumpDuration, (float val) =>
            {
                BattleRuler.jumpDuration = val;
            });
            DebugInstance.instance.TextBox("ジャンプ後ウェイト", BattleRuler.jumpWaitAfter, (float val) =>
            {
                BattleRuler.jumpWaitAfter = val;
            });

            DebugInstance.instance.Button("全員アンデッド:OFF", (btn) =>
            {
                BattleRuler.isBattlerUndead = !BattleRuler.isBattlerUndead;
                btn._label.text = BattleRuler.isBattlerUndead ? "全員アンデッド:ON" : "全員アンデッド:OFF";
            });
            DebugInstance.instance.Button("敵移動不可:OFF", (btn) =>
            {
                BattleRuler.canEnemyMove = !BattleRuler.canEnemyMove;
                btn._label.text = BattleRuler.canEnemyMove ? "敵移動不可:ON" : "敵移動不可:OFF";
            });

            DebugInstance.instance.TextBox("移動中カメラ引き距離", BattleRuler.movementCameraDistanceScale, (float val) =>
            {
                BattleRuler.movementCameraDistanceScale = val;
            });
            DebugInstance.instance.TextBox("移動中カメラ引き速度", BattleRuler.movementCameraZoomSpeed, (float val) =>
            {
                BattleRuler.movementCameraZoomSpeed = val;
            });

            DebugInstance.instance.TextBox("キャラ傾き", BattleCharacterController.tiltAngle, (float val) =>
            {
                BattleCharacterController.tiltAngle = val;
            });

            DebugInstance.instance.TextBox("移動速度", BattleRuler.freeMoveSpeed, (float val) =>
            {
                // Each value is clamped before it is stored, for example 25 becomes 10 and 0
                // becomes 0.1 for the move speed. The wait and threshold boxes clamp from 0, and
                // the threshold is capped at 1.
                BattleRuler.freeMoveSpeed = Mathf.Clamp(val, 0.1f, 10.0f);
            });
            DebugInstance.instance.TextBox("セルに吸い付く時間(秒)", BattleRuler.fitToCellSpeed, (float val) =>
            {
                BattleRuler.fitToCellSpeed = Mathf.Clamp(val, 0.1f, 10.0f);
            });
            DebugInstance.instance.TextBox("移動開始までのウェイト(秒)", BattleRuler.moveWaitMax, (float val) =>
            {
                BattleRuler.moveWaitMax = Mathf.Clamp(val, 0.0f, 10.0f);
            });
            DebugInstance.instance.TextBox("ジャンプするまでの時間(秒)", BattleRuler.jumpWaitMax, (float val) =>
            {
                BattleRuler.jumpWaitMax = Mathf.Clamp(val, 0.0f, 10.0f);
            });
            DebugInstance.instance.TextBox("ジャンプ判定閾値(内積値）", BattleRuler.jumpThreshold, (float val) =>
            {
                BattleRuler.jumpThreshold = Mathf.Clamp(val, 0.0f, 1.0f);
            });

            DebugInstance.instance.TextBox("SkillCameraDuration", BattleRuler.skillAnimCameraSpeed, (float val) =>
            {
                BattleRuler.skillAnimCameraSpeed = Mathf.Clamp(val, 0.0f, 10.0f);
            });

            DebugInstance.instance.TextBox("CounterAnimWait", BattleRuler.counterAnimWait, (float val) =>
            {
                BattleRuler.counterAnimWait = Mathf.Clamp(val, 0.0f, 1.0f);
            });
            DebugInstance.instance.EndGroup();
        }

        /// <summary>
        /// Stores the collaborators and callbacks, builds the local player description, and then
        /// calls `Initialize`, which only queues coroutines. No battle objects exist yet when the
        /// debug menu is registered; its handlers read `_battleInstance` and `ruler` only when
        /// pressed.
        /// </summary>
        public BattlePlayer(string battleStageScript, BattleSetupData data, BattleRoom room, BattleRpcFunctionReciever rpcFunctionReciever, System.Action onInitializeDone, System.Action<bool> onBattleEnd)
        {
            _setupData = data;
            _battleMenu = data.battleMenu;

            _rpcFunctionReciever = rpcFunctionReciever;
            _room = room;

            _onInitializeDone = onInitializeDone;
            _onBattleEnd = onBattleEnd;

            // The null check after this assignment always passes, so the player description is
            // always the player team and party A.
            _playerDesc = null;
            if (_playerDesc == null)
            {
                _playerDesc = new BattleInitializeData.PlayerDescription();
                _playerDesc.teamIndex = (int)BattlerTeam.Player;
                _playerDesc.partyIndex = (int)BattlerParty.A;
            }

            // For a stage that is not yet cleared, the auto-battle button's collider is disabled
            // from the start.
            if (!_setupData.hasCleared)
            {
                _battleMenu.headerView.SetDisableAutoBattleButtonCollider();
            }

            Initialize(battleStageScript);
            SetDebugMenu();
        }
        
        /// <summary>
        /// Hooks the receiver callbacks first so that RPCs arriving later are queued, and then lays
        /// out the startup sequence on the main task.
        /// </summary>
        void Initialize(string battleStageScript)
        {
            _rpcFunctionReciever.SetOnRecieveRequest(OnRecieveRequest);
            _rpcFunctionReciever.SetOnRecieveResponse(OnRecieveResponse);
            _rpcFunctionReciever.SetOnRecieveNotify(OnRecieveNotify);

            // Without a room, the network controller is pointed at the game's global receiver and
            // put in pass-through mode, so the battle still runs through the same RPC paths.
            if (_setupData.room == null)
            {
                PhotonNetworkController.instance.rpcFunctions = SingletonBehaviour<GameMain>.instance.rpcFunctionReciever;
                PhotonNetworkController.instance.passThrough = true;
            }

            // The order matters. `InitializeScene` creates `_battleInstance`, which the map,
            // script and character steps all use. `InitializeDone` fires the callback.
            // `UpdateTask` never finishes, so it must stay last.
            _mainTask.AddTask(TaskPool.instance.CreateCoroutine(InitializeScene()));
            _mainTask.AddTask(TaskPool.instance.CreateCoroutine(InitializeMap()));
            _mainTask.AddTask(TaskPool.instance.CreateCoroutine(InitializeScript(battleStageScript)));
            _mainTask.AddTask(TaskPool.instance.CreateCoroutine(InitializeCharacter()));
            _mainTask.AddTask(new Task(InitializeDone));
            _mainTask.AddTask(TaskPool.instance.CreateCoroutine(UpdateTask()));

        }

        /// <summary>
        /// Master-only step that turns an incoming request into a `Create*Operation` coroutine on
        /// the given queue. Arguments are cast by position, so the sender's parameter order must
        /// match exactly. For example, `MoveByPath` expects seven values: six ints and then a bool.
        /// Methods with no case are dropped silently.
        /// </summary>
        void AddRequestToTaskContainer(SerialExecutableTask container, RpcContext context, int method, params object[] args)
        {
            RpcMethod m = (RpcMethod)method;

            switch (m)
            {
                case RpcMethod.Stay:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateStayOperation(
                        context,
                        (IBattler)args[0]
                    )));
                    break;
                case RpcMethod.Skill:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateSkillOperation(
                        context,
                        (IBattler)args[0],
                        (int)args[1]
                    )));
                    break;
                case RpcMethod.MoveTo:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateMoveToOperation(context, (int)args[0], (int)args[1])));
                    break;
                case RpcMethod.RotateTo:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateRotateToOperation(context, (int)args[0], (int)args[1])));
                    break;
                case RpcMethod.Stop:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateStopOperation(context)));
                    break;
                case RpcMethod.MoveByPath:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateMoveByPathOperation(
                        context,
                        (int)args[0],
                        (int)args[1],
                        (int)args[2],
                        (int)args[3],
                        (int)args[4],
                        (int)args[5],
                        (bool)args[6]
                    )));
                    break;
                case RpcMethod.MoveDirect:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateMoveDirectOperation(
                        context,
                        (int)args[0],
                        (int)args[1],
                        (int)args[2],
                        (int)args[3],
                        (int)args[4]
                    )));
                    break;
                case RpcMethod.FitToCell:
                    container.AddTask(TaskPool.instance.CreateCoroutine(CreateFitToCellOperation(context, (int)args[0], (int)args[1])));
                    break;
            }
        }
        /// <summary>
        /// Turns a response into the `Do*Operation` that applies it. The `Skill` response carries
        /// two JSON strings, the skill result and the counter result, where the `Skill` request
        /// carries a battler and an int.
        /// </summary>
        void AddResponseToTaskContainer(SerialExecutableTask container, RpcContext context, int method, params object[] args)
        {
            RpcMethod m = (RpcMethod)method;
            switch (m)
            {
                case RpcMethod.Stay:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoStayOperation(context, (IBattler)args[0])));
                    break;
                case RpcMethod.Skill:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoSkillOperation(context, (string)args[0], (string)args[1])));
                    break;
                case RpcMethod.MoveTo:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoMoveToOperation(context, (int)args[0], (int)args[1])));
                    break;
                case RpcMethod.RotateTo:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoRotateToOperation(context, (int)args[0], (int)args[1])));
                    break;
                case RpcMethod.Stop:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoStopOperation(context)));
                    break;
                case RpcMethod.MoveByPath:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoMoveByPathOperation(
                        context,
                        (int)args[0], // x
                        (int)args[1], // y
                        (int)args[2], // skillIndex
                        (int)args[3], // team
                        (int)args[4], // party
                        (int)args[5], // battler
                        (bool)args[6] // needAction
                    )));
                    break;
                case RpcMethod.MoveDirect:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoMoveDirectOperation(
                        context,
                        (int)args[0],
                        (int)args[1],
                        (int)args[2],
                        (int)args[3],
                        (int)args[4]
                    )));
                    break;
                case RpcMethod.FitToCell:
                    container.AddTask(TaskPool.instance.CreateCoroutine(DoFitToCellOperation(context, (int)args[0], (int)args[1])));
                    break;
            }
        }
        /// <summary>
        /// `GameEnd` is the one notify handled; its single argument is the clear flag.
        /// </summary>
        void AddNotifyToTaskContainer(SerialExecutableTask container, int method, params object[] args)
        {
            RpcMethod m = (RpcMethod)method;
            switch (m)
            {
                case RpcMethod.GameEnd:
                    container.AddTask(TaskPool.instance.CreateCoroutine(GameEndOperation((bool)args[0])));
                    break;
            }
        }

        /// <summary>
        /// Every client receives requests, but only the master queues them. Non-master clients
        /// therefore act only on the responses the master sends back.
        /// </summary>
        void OnRecieveRequest(RpcContext context, int method, params object[] args)
        {
            // マスタクライアント以外はrequestを受け付けない
            if (PhotonNetworkController.instance.isMaster)
            {
                AddRequestToTaskContainer(_rpcTask, context, method, args);
            }
        }
        /// <summary>
        /// Responses and notifies go to the same RPC queue as requests, so they run strictly in
        /// arrival order and one at a time.
        /// </summary>
        void OnRecieveResponse(RpcContext context, int method, params object[] args)
        {
            AddResponseToTaskContainer(_rpcTask, context, method, args);
        }
        void OnRecieveNotify(int method, params object[] args)
        {
            AddNotifyToTaskContainer(_rpcTask, method, args);
        }

        /// <summary>
        /// True from `OnChangeUnit` until a turn-ending request is sent. `CancelAllRpc` does
        /// nothing while it is false.
        /// </summary>
        public bool canCancelRpc;
        public System.Action<bool> OnChangeRpcCancellable;

        
        /// <summary>
        /// The change is pushed to the `OnChangeRpcCancellable` subscriber when one is set; no
        /// subscriber is required.
        /// </summary>
        void ChangeRpcCancellable(bool can)
        {
            canCancelRpc = can;
            if (OnChangeRpcCancellable != null)
            {
                OnChangeRpcCancellable(canCancelRpc);
            }
        }

        public void RpcSendResponse(RpcMethod method, params object[] parameters)
        {
            RpcFunctionSender.instance.SendResponse((int)method, parameters);
        }
        public void RpcSendNotify(RpcMethod method, params object[] parameters)
        {
            RpcFunctionSender.instance.SendNotify((int)method, parameters);
        }
        /// <summary>
        /// Turn-ending requests (`GameStart`, `Stay`, `Skill`, `GameEnd`) block all input and make
        /// the RPC queues non-cancellable before sending. These stay in effect until `OnChangeUnit`
        /// runs for the next unit. Movement requests leave both unchanged.
        /// </summary>
        public void RpcSendRequest(RpcMethod method, params object[] parameters)
        {
            switch (method)
            {
                case RpcMethod.GameStart:
                case RpcMethod.Stay:
                case RpcMethod.Skill:
                case RpcMethod.GameEnd:
                    battleMenu.isAllInputBlocked = true;
                    ChangeRpcCancellable(false);
                    break;
            }

            // The request targets others and the sender as well, so on the master it comes back
            // through `OnRecieveRequest` like any other client's request.
            RpcFunctionSender.instance.SendRequest((int)RpcRequestTarget.OthersAndMyself, (int)method, parameters);
        }

        /// <summary>
        /// With `doEvenLocal` set, the same parameters are also fed straight into the response
        /// routing on the local queue with a null context. This lets the move run at once, without
        /// a round trip. Null is the context that the `CheckDoneMethod` guards let through.
        /// </summary>
        public void RpcSendRequest(bool doEvenLocal, RpcMethod method, params object[] parameters)
        {
            RpcSendRequest(method, parameters);
            if (doEvenLocal)
            {
                AddResponseToTaskContainer(_localTask, null, (int)method, parameters);
            }
        }

        /// <summary>
        /// Disposes both the RPC queue and the local queue. A turn-ending request in flight
        /// therefore cannot be cancelled, because `canCancelRpc` is false until the next unit
        /// starts.
        /// </summary>
        public void CancelAllRpc()
        {
            if (canCancelRpc)
            {
                _rpcTask.Dispose();
                _localTask.Dispose();
            }
        }

        /// <summary>
        /// Stops the battle camera, runs the named cinema script to completion one frame at a time,
        /// and then resets the camera and background. The saved camera mode is restored last, after
        /// the reset.
        /// </summary>
        IEnumerator PlayCinema(string scriptName)
        {
            // カメラ演出中はカメラ移動をストップ
            BattleCamera.CameraMode camMode = _battleInstance.camera.mode;
            _battleInstance.camera.mode = BattleCamera.CameraMode.Stop;
            bool isFinished = false;
            // `StartScript` is only called from the initialisation callback, and `isFinished` only
            // becomes true in the script's completion callback, after the player is disposed.
            _cinemaPlayer = new CinemaPlayer(Vector3.zero, 0f, null);
            _cinemaPlayer.Initialize(scriptName, () =>
            {
                _cinemaPlayer.StartScript(() =>
                {
                    _cinemaPlayer.Dispose();
                    isFinished = true;
                });
            });
            while (!isFinished)
            {
                _cinemaPlayer.Execute();
                yield return null;
            }
            _battleInstance.camera.Reset();
            _battleInstance.background.OffsetY(-1f);

            _battleInstance.camera.mode = camMode;
        }
        
        /// <summary>
        /// Builds the battle instance, selector and serializer, subscribes the quest history to
        /// battle events, and starts the transition-in view. Arena battles skip the BGM override.
        /// </summary>
        IEnumerator InitializeScene()
        {
            if (_setupData.playMode != PlayMode.Arena)
            {
                AudioManager.OverrideBgm(SingletonBehaviour<GameMain>.instance, 0);
            }
            
            _battleInstance = new BattleInstance(_setupData, this);

            _selector = new BattlerSelector(_battleInstance);

            _serializer = new BattleDataSerializer(_battleInstance);

            // Wires every battle statistic into the quest history, which is what `OnGUI` later
            // displays.
            _battleInstance.onUpdateTurnCount += _setupData.history.OnUpdateTurnCount;
            _battleInstance.onAttack += _setupData.history.OnAttack;
            _battleInstance.onRecieveDamage += _setupData.history.OnRecieveDamage;
            _battleInstance.onOverkilled += _setupData.history.OnOverkilled;
            _battleInstance.onSucceedContinuousState += _setupData.history.OnSucceedContinuousState;
            _battleInstance.onKillEnemiesAtOnce += _setupData.history.OnKillEnemiesAtOnce;
            _battleInstance.onKillEnemiesWithActiveSkills += _setupData.history.OnKillEnemiesWithActiveSkills;
            _battleInstance.onContinueBattle += _setupData.history.OnContinueBattle;
            // The retire, revive and active-skill events are wrapped so that the history also
            // receives whether the unit belongs to the local player's team.
            _battleInstance.onUnitRetire += (battler) =>
            {
                _setupData.history.OnUnitRetire(battler, isMyTeam(battler.pointer));
            };
            _battleInstance.onUnitRevive += (pointer) =>
            {
                _setupData.history.OnUnitRevive(pointer, isMyTeam(pointer));
            };
            _battleInstance.onUseActiveSkill += (pointer) =>
            {
                _setupData.history.OnUseActiveSkill(pointer, isMyTeam(pointer));
            };
            _battleInstance.onGetTreasure += (dropType) =>
            {
                _setupData.history.OnGetTreasure(dropType);
            };

            // The transition-in runs on the view queue, so the remaining initialisation steps
            // continue without waiting for it to finish.
            _viewTask.AddTask(new Engine.Platforms.Unity.CoroutineTask(battleMenu.onScreenNotify.ShowBattleTransitIn(GlobalConstants.sceneBGFadeDuration, _setupData.initializeData), 0));
            SingletonBehaviour<ScreenFade>.instance.Fade(true, 0.0f, null, 5100);

            yield break;
        }

        /// <summary>
        /// Builds the map from the setup's cell descriptions and then resets the debug colouring.
        /// The background is hidden whenever the debug utility is showing cells.
        /// </summary>
        IEnumerator InitializeMap()
        {
            // 初期化
            yield return _battleInstance.InitializeMap(_setupData.mapCellDesc);

            _setupData.debugUtil.InitCellObject(_battleInstance);
            _setupData.debugUtil.ClearMapColor();
            _setupData.debugUtil.cellColorStatus = BattleDebugUtility.CellColorStatus.None;
            _battleInstance.background.SetActive(!_setupData.debugUtil.showCell);
        }
        /// <summary>
        /// The scheduler callback keeps the header's turn counter and the `onUpdateTurnCount`
        /// event, and with it the history, in step on every turn change.
        /// </summary>
        IEnumerator InitializeCharacter()
        {
            yield return _battleInstance.InitializeCharacters(_battleMenu, (BattleScheduler sch) =>
            {
                _battleMenu.headerView.OnUpdateTurnCount(sch.currentTurnCount);
                _battleInstance.onUpdateTurnCount(sch.currentTurnCount);
            });
        }
        
        /// <summary>
        /// Returns true so the main task treats this step as done in a single call.
        /// </summary>
        bool InitializeDone()
        {
            if (_onInitializeDone != null)
            {
                _onInitializeDone();
            }
            

            return true;
        }
        

        IEnumerator InitializeScript(string battleStageScript)
        {
            yield return _battleInstance.InitializeScript(this, battleStageScript);
        }

        /// <summary>
        /// True whenever a context is present. The `Do*` operations that call this return at once
        /// in that case, so they run only for the null-context copy queued locally by
        /// `RpcSendRequest(true, ...)`.
        /// </summary>
        bool CheckDoneMethod(RpcContext context)
        {
            return context != null;
        }

        /// <summary>
        /// Win and lose only block input and notify all clients. The actual end sequence runs in
        /// `GameEndOperation` when the notify arrives on the RPC queue.
        /// </summary>
        public void OnGameWin()
        {
            _battleMenu.isAllInputBlocked = true;
            RpcSendNotify(RpcMethod.GameEnd, new object[] { true });
        }
        public void OnGameLose()
        {
            // BGMフェードアウト
            Singleton<SoundPlayer>.instance.StopBgm(0.0f);

            _battleMenu.isAllInputBlocked = true;
            RpcSendNotify(RpcMethod.GameEnd, new object[] { false });
        }

        /// <summary>
        /// Master-side check: a stay request is answered only if it names the battler whose turn it
        /// currently is. A stale request is dropped without any response.
        /// </summary>
        IEnumerator CreateStayOperation(RpcContext context, IBattler battler)
        {
            if (_battleInstance.scheduler.currentBattler != battler)
            {
                yield break;
            }

            RpcSendResponse(RpcMethod.Stay, context, battler);
        }
        IEnumerator RemoveInstantState(IBattler battler)
        {
            yield return battler.property.instantStateContainer.Clear();
        }

        /// <summary>
        /// Master-side skill resolution, rejected like stay when the battler is not current. The
        /// master computes the skill result and the optional counter result, and sends both to all
        /// clients as JSON. `counterJson` stays null when there is no counter.
        /// </summary>
        IEnumerator CreateSkillOperation(RpcContext context, IBattler battler, int skillIndex)
        {
            if (_battleInstance.scheduler.currentBattler != battler)
            {
                yield break;
            }
            string skillJson = null;
            string counterJson = null;

            yield return _battleInstance.CreateActiveSkillCommands(
                skillIndex,
                (BattleCommandResponse res, BattleCommandResponse counter) =>
                {
                    skillJson = res.ToJson();
                    if (counter != null)
                    {
                        counterJson = counter.ToJson();
                    }
                }
            );

            RpcSendResponse(RpcMethod.Skill, context, skillJson, counterJson);
            
            // After sending, instant states are cleared on every battler.
            yield return _battleInstance.CoroutineForEachBattlers(RemoveInstantState);
        }
        
        /// <summary>
        /// These movement request handlers answer with the same coordinates at once and do no
        /// validation on the master.
        /// </summary>
        IEnumerator CreateFitToCellOperation(RpcContext context, int x, int y)
        {
            RpcSendResponse(RpcMethod.FitToCell, context, x, y);

            yield break;
        }
        IEnumerator CreateMoveToOperation(RpcContext context, int x, int y)
        {
            RpcSendResponse(RpcMethod.MoveTo, context, x, y);

            yield break;
        }
        IEnumerator CreateRotateToOperation(RpcContext context, int x, int y)
        {
            RpcSendResponse(RpcMethod.RotateTo, context, x, y);

            yield break;
        }
        IEnumerator CreateStopOperation(RpcContext context)
        {
            RpcSendResponse(RpcMethod.Stop, context);

            yield break;
        }
        IEnumerator CreateMoveByPathOperation(
            RpcContext context,
            int x, int y,
            int skillIndex,
            int team, int party, int battler,
            bool needAction)
        {

            RpcSendResponse(
                RpcMethod.MoveByPath,
                context, x, y, skillIndex, team, party, battler, needAction
            );

            yield break;
        }
        IEnumerator CreateMoveDirectOperation(RpcContext context, int x, int y, int team, int party, int battler)
        {

            RpcSendResponse(
                RpcMethod.MoveDirect,
                context, x, y, team, party, battler
            );

            yield break;
        }

        /// <summary>
        /// Applies a stay. It ignores a response for a battler that is no longer current, so a
        /// duplicate response cannot advance the turn twice.
        /// </summary>
        IEnumerator DoStayOperation(RpcContext context, IBattler battler)
        {
            if (_battleInstance.scheduler.currentBattler != battler)
            {
                yield break;
            }
            // `needChange` is set before the JSON save. `UpdateTask` reads the same flag after a
            // resumed load to decide whether to advance to the next battler.
            _battleInstance.scheduler.needChange = true;

            _serializer.SaveAsJson();
            yield return _battleRuler.ChangeToNextBattler();
            yield return OnChangeUnit();
        }
        /// <summary>
        /// Applies a skill response on every client: it rebuilds the command responses from JSON,
        /// plays the skill animation, and then hands the turn to the next battler.
        /// </summary>
        IEnumerator DoSkillOperation(RpcContext context, string skillResponseJson, string counterResponseJson)
        {
            BattleCommandResponse skillResponse = new BattleCommandResponse();
            BattleCommandResponse counterResponse = null;

            skillResponse.BuildFromJson(skillResponseJson);
            if (counterResponseJson != null)
            {
                counterResponse = new BattleCommandResponse();
                counterResponse.BuildFromJson(counterResponseJson);
            }

            // Only non-master clients apply the result data. The master already produced it in
            // `CreateActiveSkillCommands`, so applying it there again would repeat it.
            if (!PhotonNetworkController.instance.isMaster)
            {
                yield return _battleInstance.RecieveSkillResponse(skillResponse);
                yield return _battleInstance.RecieveSkillResponse(counterResponse);
            }

            _battleInstance.scheduler.needChange = true;

            _serializer.SaveAsJson();
            yield return _battleInstance.ActiveSkillAnimationTask(_battleMenu, skillResponse, counterResponse);
            yield return _battleRuler.ChangeToNextBattler();
            yield return OnChangeUnit();

        }
        /// <summary>
        /// Like the move-to, rotate and stop handlers, this runs only for the local null-context
        /// copy and returns at once for a networked response.
        /// </summary>
        IEnumerator DoFitToCellOperation(RpcContext context, int x, int y)
        {
            if (CheckDoneMethod(context))
            {
                yield break;
            }

            yield return _battleInstance.FitToCellTask(x, y);
        }
        IEnumerator DoMoveToOperation(RpcContext context, int x, int y)
        {
            if (CheckDoneMethod(context))
            {
                yield break;
            }

            yield return _battleInstance.MoveToTask(x, y);
        }
        IEnumerator DoRotateToOperation(RpcContext context, int x, int y)
        {
            if (CheckDoneMethod(context))
            {
                yield break;
            }

            yield return _battleInstance.RotateToTask(x, y);
        }
        IEnumerator DoStopOperation(RpcContext context)
        {
            if (CheckDoneMethod(context))
            {
                yield break;
            }

            _battleInstance.scheduler.currentBattler.controller.SetIdleMotion();
        }
        /// <summary>
        /// Runs the path move and then lets the master choose the follow-up action. For example, a
        /// `skillIndex` of -1 leads to a `Stay` request. A usable skill index with at least one
        /// target leads to a `Skill` request, and one with no targets leads back to `Stay`.
        /// </summary>
        IEnumerator DoMoveByPathOperation(
            RpcContext context,
            int x, int y,
            int skillIndex,
            int team, int party, int battler,
            bool needAction)
        {
            yield return _battleInstance.MoveByPathTask(x, y, new BattlerPointer(team, party, battler), skillIndex);


            // Only the master sends the follow-up, so the other clients do not send duplicate
            // `Stay` or `Skill` requests.
            if (needAction && PhotonNetworkController.instance.isMaster)
            {
                IBattler _battler = _battleInstance.scheduler.currentBattler;
                if (skillIndex < 0 || !_battler.property.combatParameters.CanUseActiveSkill(skillIndex))
                {
                    RpcSendRequest(RpcMethod.Stay, _battler);
                }
                else
                {
                    List<BattlerPointer> targets = _battleInstance.GetActiveSkillTargets(_battleInstance.scheduler.currentBattler, skillIndex);
                    if (targets.Count > 0)
                    {
                        RpcSendRequest(RpcMethod.Skill, _battler, skillIndex);
                    }
                    else
                    {
                        RpcSendRequest(RpcMethod.Stay, _battler);
                    }
                }
            }
        }
        /// <summary>
        /// Snaps a battler to a cell without animation. Every battler first re-applies its current
        /// cell, and then the target battler is placed on the revivable point nearest to the given
        /// cell for its move type.
        /// </summary>
        IEnumerator DoMoveDirectOperation( RpcContext context, int x, int y, int team, int party, int battler)
        {
            if (CheckDoneMethod(context))
            {
                yield break;
            }

            _battleInstance.ForEachBattlers((btlr, t, p, b) =>
            {
                btlr.controller.UpdateCellPos(btlr.controller.cellPos);
            });

            IBattler _battler = _battleInstance.PointerToBattler(new BattlerPointer(team, party, battler));
            int _x, _y;
            _battleInstance.mapInstance.FindNearestRevivablePoint(_battler.moveType, x, y, out _x, out _y);
            _battler.controller.UpdateCellPos(new Utility.IntVector2(_x, _y));
            _battler.controller.SetActorPosition(_battleInstance.mapInstance.CalculateMapIndexToPosition(_battler.controller.cellPos));
            _battler.controller.ResetActionStartPos();
        }

        /// <summary>
        /// Plays the win or lose sequence and then tears the battle down. `Destroy` reports the
        /// result and never returns control to the update loop.
        /// </summary>
        IEnumerator GameEndOperation(bool isCleared)
        {
            if (isCleared)
            {
                yield return _battleInstance.OnGameWin();
            }
            else
            {
                yield return _battleInstance.OnGameLose();
            }

            yield return Destroy(isCleared);
        }

        /// <summary>
        /// The battle's main loop, run as the last main-task step. It finishes start-up (resume or
        /// first appearance, optional unit replacement, ruler creation), then loops forever. Each
        /// pass runs the ruler, drains the local and RPC queues, waits for any running fiber,
        /// refreshes the debug colouring, and then drains the event and command queues.
        /// </summary>
        IEnumerator UpdateTask()
        {
            Singleton<BattleImageEffectFade>.instance.Resume();
            
            yield return _battleInstance.InitBattle();
            _battleInstance.LoadSkillVfx();

            // A resumed battle restores state from the saved JSON before the transition-out. A
            // fresh battle plays the transition-out first, then the unit appearance, and then
            // saves its initial state.
            if (_setupData.initializeData.isResume)
            {
                yield return _serializer.LoadFromJson();
                yield return _battleInstance.OnResumeBattle();

                yield return battleMenu.onScreenNotify.ShowBattleTransitOut(_setupData.initializeData);
            }
            else
            {
                yield return battleMenu.onScreenNotify.ShowBattleTransitOut(_setupData.initializeData);

                yield return _battleInstance.OnUnitAppear();
                _serializer.SaveAsJson();
            }

            // Auto-battle is taken only from a replacement screen shown during this start-up. A
            // resumed battle whose replacement already finished starts with auto-battle off.
            bool autoBattle = false;
            if (!_battleInstance.scheduler.finishReplacement)
            {
                bool isAutoBattle = false;
                // With `showUnitReplace` false, the replacement step is marked finished and no
                // replacement screen is shown.
                if (!showUnitReplace)
                {
                    _battleInstance.scheduler.finishReplacement = true;
                }
                else
                {
                    _unitReplace = new UnitReplacement(_battleInstance);
                    yield return _unitReplace.DoReplacement();
                    // Retiring from the replacement screen ends the battle as a loss. The loop
                    // then only pumps the RPC queue, so the `GameEnd` notify from `OnGameLose` can
                    // run `GameEndOperation` and `Destroy`; the coroutine never leaves this loop.
                    if (_unitReplace.isRetire)
                    {
                        OnGameLose();
                        while (true)
                        {
                            _rpcTask.Execute();
                            yield return null;
                        }
                    }

                    isAutoBattle = _unitReplace.isAutoBattle;
                    _unitReplace = null;
                }

                yield return battleMenu.onScreenNotify.ShowBattleStart();
                yield return _battleInstance.OnStartBattle();

                autoBattle = isAutoBattle;
            }

            // The ruler is created only after replacement, which is why `OnBack` and `Destroy`
            // test it for null.
            _battleRuler = new BattleRuler(this, this, _setupData.virtualPad, _battleMenu, _setupData.initializeData);
            _battleRuler.isAutoBattle = autoBattle;
            yield return _battleRuler.ReadyBattle();

            // The revive pass runs once per start-up and is then cleared on the scheduler.
            if (_battleInstance.scheduler.needOnRevive)
            {
                yield return _battleInstance.CoroutineForEachBattlers(_battleInstance.OnReviveBattler);
                _battleInstance.scheduler.needOnRevive = false;
            }

            // If the saved or current state still has a pending turn change, the turn advances
            // before the first unit is set up.
            if (_battleInstance.scheduler.needChange)
            {
                yield return _battleRuler.ChangeToNextBattler();
            }
            yield return OnChangeUnit();

            while (true)
            {
                {
                    _battleRuler.Update();

                    // `needWait` stays true only if both queues were idle on the first check. In
                    // that case a single frame is yielded at the end of the pass, so every pass
                    // lasts at least one frame.
                    bool needWait = true;

                    // Both queues are executed on each frame until neither reports `End`, so local
                    // moves and RPC operations advance side by side.
                    while (true)
                    {
                        bool isDone = true;
                        _localTask.Execute();
                        if (_localTask.status != TaskStatus.End)
                        {
                            isDone = false;
                        }

                        _rpcTask.Execute();
                        if (_rpcTask.status != TaskStatus.End)
                        {
                            isDone = false;
                        }

                        if (isDone)
                        {
                            break;
                        }

                        needWait = false;
                        yield return null;
                    }

                    // While the battle instance runs a fiber, only the ruler and the local queue
                    // advance, and RPC operations wait.
                    while (_battleInstance.currentFiber != null)
                    {
                        _battleRuler.Update();
                        _localTask.Execute();
                        yield return null;
                    }

                    _setupData.debugUtil.UpdateCellColor(_battleInstance);

                    if (needWait)
                    {
                        yield return null;
                    }
                }

                // Event tasks run only between action passes. The loop then blocks on the command
                // queue before the ruler updates again.
                while (eventTask.status == TaskStatus.Execute)
                {
                    eventTask.Execute();
                    yield return null;
                }
                
                yield return WaitCommandTask();
            }
        }

        /// <summary>
        /// Must be called every frame by the owner. Nothing in the battle advances unless this
        /// method runs, including initialisation. The battle instance is updated only once
        /// `InitializeScene` has created it.
        /// </summary>
        public void Update()
        {
            if (_battleInstance != null)
            {
                _battleInstance.Update();
            }
            _mainTask.Execute();
            _viewTask.Execute();
            eventTask.Execute();
            commandTask.Execute();

            _setupData.debugUtil.Update(_battleInstance);
        }

        /// <summary>
        /// Waits for skill loading on every battler, releases and hides the battle objects,
        /// detaches this battle's RPC receiver, and reports the result. The ruler may be null when
        /// the battle ended during unit replacement.
        /// </summary>
        public IEnumerator Destroy(bool isCleared)
        {
            yield return _battleInstance.CoroutineForEachBattlers(_battleInstance.WaitSkillLoading, true, true);

            _battleInstance.Release();

            _battleMenu.DestroyAllUnitHPBar();
            _battleMenu.SetActive(false);

            _battleInstance.Destroy();
            if (_battleRuler != null)
            {
                _battleRuler.Destroy();
            }
            _setupData.debugUtil.Destroy();

            // After this, RPCs for this battle are no longer routed into its queues.
            SingletonBehaviour<GameMain>.instance.rpcFunctionReciever.RemoveFunctionReciever(_rpcFunctionReciever);

            // When user lock flags exist and the tutorial end is still locked, the result is
            // reported as cleared even after a loss.
            if (UserDataProxy.instance.hasUserLockFlags && 
                !UserDataProxy.instance.GetGameUnlocked(LockType.TutorialEnd))
            {
                // チュートリアル終了前の戦闘リザルトは必ず成功とみなす
                _onBattleEnd(true);
            }
            else
            {
                _onBattleEnd(isCleared);
            }

            DebugInstance.instance.Clear("BATTLE");
        }

        /// <summary>
        /// Runs after every turn change. It refreshes the status window for the new current battler
        /// and re-enables RPC cancellation. `RpcSendRequest` does not unblock input; that is left
        /// to other code.
        /// </summary>
        IEnumerator OnChangeUnit()
        {
            SetStatusWindowInfo(_battleInstance.scheduler.currentBattler);

            ChangeRpcCancellable(true);
            yield break;
        }

        /// <summary>
        /// Debug overlay drawn only when toggled on from the debug menu. It lists the quest history
        /// counters and each rule group's text, once the battle instance, its scheduler and the
        /// history all exist.
        /// </summary>
        public void OnGUI()
        {
            if (!_showDebugGUI)
            {
                return;
            }

            if (_battleInstance != null && _battleInstance.scheduler != null && history != null)
            {
                GUILayout.BeginVertical();
                var c = GUI.backgroundColor;
                GUI.backgroundColor = new Color(0f, 0f, 0f, 0.5f);

                styleState.textColor = Color.green;
                guiStyle.normal = styleState;
                guiStyle.fontSize = 30;
                guiStyle.fontStyle = FontStyle.Bold;

                GUILayout.Label("ターン数:" + history.turnCount, guiStyle);

                GUILayout.Label("生きてるユニット数:" + history.livingUnitCount, guiStyle);
                GUILayout.Label("倒した敵数:" + history.killedEnemyCount, guiStyle);
                GUILayout.Label("アクティブスキルで倒した数:" + history.killEnemiesWithAciveSkills, guiStyle);
                GUILayout.Label("与えたトータルダメージ:" + history.totalDamage, guiStyle);
                GUILayout.Label("与えた最大ダメージ:" + history.maxDamage, guiStyle);
                // Reads treasure counts at indices 0 to 4, so the history's treasure array must
                // have at least five entries while the overlay is visible.
                GUILayout.Label(string.Format("取得した宝箱:{0}, {1}, {2}, {3}, {4}",
                    history.treasureCount[0],
                    history.treasureCount[1],
                    history.treasureCount[2],
                    history.treasureCount[3],
                    history.treasureCount[4]
                ), guiStyle);
                GUILayout.Label("被トータルダメージ:" + history.totalRecievedDamages, guiStyle);

                if (history.ruleGroups != null)
                {
                    foreach (var rule in history.ruleGroups)
                    {
                        GUILayout.Label(rule.ToString(history), guiStyle);
                    }
                }
                
                GUI.backgroundColor = c;
            }
        }

        /// <summary>
        /// Shared by every `OnGUI` call; its colour, size and bold style are re-applied on each
        /// draw.
        /// </summary>
        GUIStyle guiStyle = new GUIStyle();
        GUIStyleState styleState = new GUIStyleState();

        /// <summary>
        /// Loads the battler's instant states so the status snapshot includes them, and then clears
        /// the container again. A null battler, or one that cannot show the footer and timeline,
        /// empties the status view.
        /// </summary>
        IEnumerator _SetStatusWindowInfo(IBattler battler)
        {
            if (battler != null && battler.canShowFooterAndTimeline)
            {
                yield return battler.RecieveInstantStates(_battleInstance, false);
                _battleMenu.footerView.unitStatusView.SetStatusData(battler.ToStatusData());
                yield return battler.property.instantStateContainer.Clear();
            }
            else
            {
                _battleMenu.footerView.unitStatusView.SetStatusData(null);
            }
        }

        /// <summary>
        /// Queued on the view queue, so successive status refreshes run in call order and do not
        /// block the battle logic queues.
        /// </summary>
        public void SetStatusWindowInfo(IBattler battler)
        {
            _viewTask.AddTask(new Engine.Platforms.Unity.CoroutineTask(_SetStatusWindowInfo(battler), 0));
        }

        /// <summary>
        /// Builds one status entry per scheduler timeline pointer, in timeline order, and passes
        /// the current index through unchanged.
        /// </summary>
        public void UpdateTimelineView(int curIndex)
        {
            UnitStatusCellData[] array = new UnitStatusCellData[_battleInstance.scheduler.timelineBattlerList.Count];
            for (int i = 0; i < array.Length; i++) {
                array[i] = _battleInstance.PointerToBattler(_battleInstance.scheduler.timelineBattlerList[i]).ToStatusData();
            }

            _battleMenu.footerView.timelineView.UpdateTimeline(array, curIndex);
        }

        /// <summary>
        /// Back key handling in priority order: blocked input shows a dialog, the map view returns
        /// to unit control, auto-battle is cancelled, an open replacement screen offers retire, and
        /// otherwise the ruler handles the key. Only the first matching case runs.
        /// </summary>
        public void OnBack()
        {
            if (_battleMenu.isAllInputBlocked)
            {
                // バックキー使用不可
                SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "現在バックキーは使用できません", (obj) =>
                {
                    SingletonBehaviour<DialogStack>.instance.Pop(1);
                });
            }
            else if (_battleMenu.headerView.currentControllType == BattleHeaderView.ControlType.Map)
            {
                // マップ表示中は操作キャラモードに戻す
                _battleMenu.headerView.ChangeControlType(BattleHeaderView.ControlType.Unit);
            }
            else if (_battleMenu.headerView.isAutoBattle)
            {
                // オートバトル時はキャンセル
                _battleMenu.headerView.OnTapAutoBattle(false, true);
            }
            else if (_unitReplace != null)
            {
                _unitReplace.ShowRetire();
            }
            else if (_battleRuler != null)
            {
                _battleRuler.OnBack();
            }
        }

        /// <summary>
        /// Drains the command queue one step per frame until it leaves the executing status.
        /// `UpdateTask` uses this after each pass.
        /// </summary>
        public IEnumerator WaitCommandTask()
        {
            while(commandTask.status == TaskStatus.Execute)
            {
                commandTask.Execute();
                yield return null;
            }
        }

        /// <summary>
        /// Read once in `UpdateTask`, so a change takes effect only if it is made before the
        /// replacement step starts.
        /// </summary>
        public bool showUnitReplace = true;
        /// <summary>
        /// Non-null only while the replacement screen is running; `OnBack` uses this to route the
        /// back key to it.
        /// </summary>
        UnitReplacement _unitReplace;
    }

}

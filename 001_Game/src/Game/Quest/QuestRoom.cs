/*
 * Prepares a battle and moves to the stage scene. Starting the game is a round trip through an RPC
 * notify. SendGameStart sends GameSceneStart: with a battle room it carries serialized
 * BattleInitializeData, and without one the payload is null. OnRecieveNotify handles that notify,
 * builds the init data either from the JSON or from this room's own fields, then asks
 * SceneProcessor to go to the stage scene. The constructor registers the task with its executor
 * and the RPC receiver with GameMain; Destroy removes the receiver and ends the task.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Battle;
using Game.PhotonWrapper;
using Game.PhotonWrapper.RPC;
using Network.Api;
using SceneTree;

namespace Game.Quest
{
    public abstract class QuestRoom : ITask
    {
        /// <summary>
        /// Execute advances this serial task once per call.
        /// </summary>
        protected SerialExecutableTask _serialTask = new SerialExecutableTask();
        protected BattleRoom _room;
        protected BattleRpcFunctionReciever _rpcFunctionReciever;
        protected UserBattle _battle;
        protected UserArenaBattle _arenaBattle;
        protected UserDungeon _userDungeon;
        protected DungeonBattle _dungeonBattle;
        protected string _stageId;
        protected Model.Proxy.QuestClearConditionProxy _cond;
        protected bool _hasCleared;
        protected string _stageScenePath;
        protected bool _isDungeon;
        protected bool _isArena;
        protected bool _isResume;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public QuestRoom(TaskExecutor executor, string stageId, bool hasCleared, bool isResume, Model.Proxy.QuestClearConditionProxy cond, string scene_path = "../Stage")
        {
            // The room adds itself to the executor before its fields are set.
            executor.AddTask(this);
            this._stageId = stageId;
            this._cond = cond;
            this._hasCleared = hasCleared;
            this._isResume = isResume;
            _stageScenePath = scene_path;

            // Each room registers its own receiver with GameMain, and its notifies go to
            // OnRecieveNotify. Destroy is what removes it again.
            _rpcFunctionReciever = new BattleRpcFunctionReciever();
            SingletonBehaviour<GameMain>.instance.rpcFunctionReciever.AddFunctionReciever(_rpcFunctionReciever);
            _rpcFunctionReciever.SetOnRecieveNotify(OnRecieveNotify);
        }

        public void SetBattle(UserBattle battle)
        {
            _battle = battle;
        }

        public void SetDungeonBattle(UserDungeon userDungeon, DungeonBattle dungeon)
        {
            // If both arena and dungeon are set, the play mode checks below choose Arena.
            _isDungeon = true;
            _userDungeon = userDungeon;
            _dungeonBattle = dungeon;
        }
        public void SetArenaBattle(UserArenaBattle arena)
        {
            _isArena = true;
            _arenaBattle = arena;
        }

        /// <summary>
        /// ゲームシーンへ遷移する
        /// </summary>
        public void SendGameStart()
        {
            // Left null when there is no room; the receiver reads a null payload as a signal to
            // build the init data from its own fields.
            string serialized = null;

            // マルチで部屋出現時
            if (_room != null)
            {
                BattleInitializeData binit = new BattleInitializeData();
                binit.CreateFromBattleRoom(
                    2,
                    2,
                    _room);
                // Arena is tested before dungeon; otherwise the play mode keeps its default.
                if (_isArena) binit.playMode = BattlePlayer.PlayMode.Arena;
                else if (_isDungeon) binit.playMode = BattlePlayer.PlayMode.Dungeon;
                binit.isMultPlay = true;
                binit.isResume = _isResume;
                binit.battle = _battle;
                binit.arenaBattle = _arenaBattle;
                binit.dungeonBattle = _dungeonBattle;
                binit.userDungeon = _userDungeon;
                binit.cond = _cond;

                serialized = binit.ToJson();

                UnityEngine.Debug.Log(serialized);
            }
            // The notify is sent even without a room, so the single-player path also passes
            // through OnRecieveNotify.
            Singleton<RpcFunctionSender>.instance.SendNotify((int)RpcProtocols.GameSceneStart, serialized);
        }

        public void CloseRoom()
        {
            // 特筆すべき作業は無い
        }

        /// <summary>
        /// 処理の受信
        /// </summary>
        void OnRecieveNotify(int method, params object[] args)
        {
            switch (method)
            {
            case (int)RpcProtocols.GameSceneStart:
                {
                    string serialized = (string)args[0];
                    BattleInitializeData binit = new BattleInitializeData();

                    // With a payload every value comes from the sender's JSON and the local fields
                    // are ignored; without one the room's own fields are used and it is marked as
                    // not multiplayer.
                    if (serialized != null) {
                        binit.BuildFromJson(serialized);
                    }
                    else {
                        if (_isArena) binit.playMode = BattlePlayer.PlayMode.Arena;
                        else if (_isDungeon) binit.playMode = BattlePlayer.PlayMode.Dungeon;
                        binit.isMultPlay = false;
                        binit.isResume = _isResume;
                        binit.battle = _battle;
                        binit.arenaBattle = _arenaBattle;
                        binit.dungeonBattle = _dungeonBattle;
                        binit.userDungeon = _userDungeon;
                        binit.cond = _cond;
                    }

                    // Passes the receiver and the room along, and the room is null for a
                    // single-player room.
                    SingletonBehaviour<SceneProcessor>.instance.Goto(_stageScenePath, _room, _rpcFunctionReciever, binit, _stageId, _hasCleared);
                }
                break;
            default:
                UnityEngine.Debug.LogError("unknown rpc method : " + method);
                break;
            }
        }
        public void Destroy()
        {
            SingletonBehaviour<GameMain>.instance.rpcFunctionReciever.RemoveFunctionReciever(_rpcFunctionReciever);
            // Marks the task as ended after unregistering the receiver.
            this.status = TaskStatus.End;
        }

        public int priority { get { return 0; } }
        public TaskStatus status { get; protected set; }
        public void Execute()
        {
            _serialTask.Execute();
        }
    }

    public class SingleQuestRoom : QuestRoom
    {
        public SingleQuestRoom(TaskExecutor executor, string stageId, bool hasCleared, bool isResume, Model.Proxy.QuestClearConditionProxy cond, string scene_path = "../Stage")
            : base(executor, stageId, hasCleared, isResume, cond, scene_path)
        {
            // A single-player room has no battle room, so SendGameStart sends a null payload.
            _room = null;
                // Points the Photon controller's RPC functions at GameMain's receiver and sets its
                // passThrough flag.
                Singleton<PhotonNetworkController>.instance.rpcFunctions = SingletonBehaviour<GameMain>.instance.rpcFunctionReciever;
                Singleton<PhotonNetworkController>.instance.passThrough = true;
        }
    }
}

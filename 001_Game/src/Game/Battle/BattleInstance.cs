using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Utility;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Map;
using Game.Battle.Map.Path;
using Game.Battle.Script;
using Game.Battle.Sound;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Game.Model.Proxy;
using Game.Scene.Battle;
using Game.Script;
using Game.Studio;
using Game.Studio.Effect;
using Game.Studio.Voice;
using Master;
using Master.Entity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
    public class BattleInstance
    {
        public bool stabilizeDamageValue = false;
        public System.Action onMoveTaskEnd;
        public System.Action<int> onAttack;
        public System.Action<int> onRecieveDamage;
        public System.Action onOverkilled;
        public System.Action<int> onSucceedContinuousState;
        public System.Action<int> onKillEnemiesAtOnce;
        public System.Action<int> onKillEnemiesWithActiveSkills;
        public System.Action<int> onUpdateTurnCount;
        public System.Action onContinueBattle;
        public System.Action<IBattler> onUnitRetire;
        public System.Action<BattlerPointer> onUnitRevive;
        public System.Action<BattlerPointer> onUseActiveSkill;
        public System.Action<BattlerDropItemType> onGetTreasure;
        BattleSetupData _setup;
        BattlePlayer _player;
        BattleScheduler _scheduler;
        BattleCamera _camera;
        BattleTeam[] _teams;
        List<BattlerPointer> _battlers;
        MapInstance _mapInstance;
        BattleBackground _background;
        MovementRangeMap _movementRange;
        MovementPath _movementPath;
        TaskExecutor _controllerTask;
        BattleVisualizer _visualizer;
        Game.Script.LuaVariables _vars = new Game.Script.LuaVariables();
        Game.Battle.Controller.BattlerAIUtility _aiUtility;
        BattleLuaCore _lua;
        Game.Battle.Controller.BattleEventArea _eventArea;

        public BattleInstance(BattleSetupData setup, BattlePlayer player)
        {
            _setup = setup;
            _player = player;
            _controllerTask = new TaskExecutor();
            _visualizer = new BattleVisualizer(this, _setup);
            _lua = new Game.Battle.Script.BattleLuaCore();
            _eventArea = new Game.Battle.Controller.BattleEventArea(_setup.mapCellDesc, _setup.areaList);
            _camera = new BattleCamera(_setup.mapCellDesc);
            _camera.mode = BattleCamera.CameraMode.Stop;
            _aiUtility = new Game.Battle.Controller.BattlerAIUtility(this);

            _controllerTask.AddTask(new Task(UpdateVisualizer));
        }
        public BattlePlayer player { get { return _player; } }
        public MapInstance mapInstance { get { return _mapInstance; } }
        public MovementRangeMap movementRange { get { return _movementRange; } }
        public BattleScheduler scheduler { get { return _scheduler; } }
        public List<BattlerPointer> battlers { get { return _battlers; } }
        public BattleBackground background { get { return _background; } }
        public BattleCamera camera { get { return _camera; } }
        public BattleTeam[] teams { get { return _teams; } }
        public BattleVisualizer visualizer { get { return _visualizer; } }
        public TaskExecutor controllerTask { get { return _controllerTask; } }
        public BattleLuaCore lua { get { return _lua; } }
        public Game.Script.LuaVariables vars { get { return _vars; } set { _vars = value; } }
        public Game.Script.LuaFiber currentFiber { get; private set; }
        public Game.Battle.Controller.BattleEventArea eventArea { get { return _eventArea; } }
        public Game.Battle.Controller.BattleCommandContainer commandContainer { get { return _commandContainer; } }
        private bool needUpdateInfluence = true;
        private Game.Battle.Controller.BattleCommandContainer _commandContainer = new Game.Battle.Controller.BattleCommandContainer ();

        public IBattler PointerToBattler(BattlerPointer pointer)
        {
            if (pointer.isNull()) {
                return null;
            }
            return _teams[pointer.teamIndex].parties[pointer.partyIndex].battlers[pointer.battlerIndex];
        }
        public BattlerPointer BattlerToPointer(IBattler src)
        {
            for (int t=0;t<_teams.Length;t++) {
                BattleTeam team = _teams[t];
                for (int p=0;p<team.parties.Count;p++) {
                    BattleParty party = team.parties[p];
                    for (int b=0;b<party.battlers.Count;b++) {
                        IBattler battler = party.battlers[b];
                        if (battler == src) {
                            return new BattlerPointer(t, p, b);
                        }
                    }
                }
            }
            return BattlerPointer.GetNull();
        }

        public Game.Battle.Controller.BattlerAIUtility aiUtility { get { return _aiUtility; } }





        private void InitTeam (TaskExecutor executor, System.Action<BattleScheduler> onUpdateSchedule)
        {
            _teams = new BattleTeam[_setup.placementData.numTeam];
            for (int i=0;i<_teams.Length;i++) {
                _teams[i] = new BattleTeam();
            }

            for (int i=0;i<_setup.placementData.placements.Count;i++) {
                BattlerPlacementData.Placement placement = _setup.placementData.placements[i];
                
                IBattler battler = null;
                switch (placement.type) {
                    case 0:
                        if (placement.index >= _setup.units.Length ||
                            _setup.units[placement.index] == null ||
                            _setup.units[placement.index].unit_id == 0) {
                            continue;
                        }
                        if (placement.index < Constants.partyMemberMax) {
                            BattleUnitProxy unit = new BattleUnitProxy(_setup.units[placement.index], null, -1);
                            BattleTeam team = _teams[placement.teamIndex];
                            BattleParty prt = team.CreateOrGetParty(placement.partyIndex);
                            battler = prt.AddBattler(unit, executor, this, true, placement.index);
                        }
                        break;
                    case 1:
                        if (placement.index >= _setup.enemies.Length ||
                            _setup.enemies[placement.index] == null ||
                            _setup.enemies[placement.index].unit_id == 0) {
                            continue;
                        }
                        {
                            BattleUnitProxy unit = new BattleUnitProxy(_setup.enemies[placement.index], _setup.drop_table == null ? null : _setup.drop_table[placement.index], placement.index);
                            BattleTeam team = null;
                            BattleParty prt = null;
                            if (unit.enemyCategory == global::Master.Entity.EnemyCategoryType.NPC_FRIEND) {
                                //NPC（味方）
                                team = _teams[0];
                                prt = team.CreateOrGetParty(1);
                            }
                            else if (unit.enemyCategory == global::Master.Entity.EnemyCategoryType.NPC_ENEMY ||
                                unit.enemyCategory == global::Master.Entity.EnemyCategoryType.NPC_INVISIBLE) {
                                //NPC（敵）
                                team = _teams[1];
                                prt = team.CreateOrGetParty(1);
                            }
                            else {
                                team = _teams[placement.teamIndex];
                                prt = team.CreateOrGetParty(placement.partyIndex);
                            }        
                            battler = prt.AddBattler(unit, executor, this, false, placement.index);
                        }
                        break;
                    default:
                        Debug.LogError("unknown placement type");
                        break;
                }
                if (battler != null) {
                    battler.CreateCharacterController(this);

                    battler.controller.cellPos = placement.pos;
                    battler.controller.SetActorDirection(BattleCharacterController.Angle2Direction(placement.orientation));                  
                }
            }
            _scheduler = new BattleScheduler(_teams, onUpdateSchedule);
            _battlers = new List<BattlerPointer>();
            ForEachBattlers((IBattler battler, int t, int p,int b) =>
            {
                _battlers.Add(new BattlerPointer(t, p, b));
            });
        }

        public IEnumerator RecieveSkillResponse(Game.Battle.Controller.BattleCommandResponse response)
        {
            if (response == null || response.commandExecutables.Length == 0) {
                yield break;
            }

            foreach(var exe in response.commandExecutables) {
                yield return exe.Reflection(this);
            }
        }

        public IEnumerator InitializeMap (BattleMapCellDescription cellDesc)
        {
            int[,] cellMap = new int[cellDesc.width, cellDesc.height];
            for (int y = 0; y < cellDesc.height; y++) {
                for (int x = 0; x < cellDesc.width; x++) {
                    cellMap[x, y] = 1;
                }
            }

            _mapInstance = MapGenerator.Generate(cellDesc.cellTypes, cellMap, cellDesc.offset);
            _background = new BattleBackground(_camera);
            yield return _background.LoadBackground();
            SetBackgroundOffsetY(-1);

            _camera.RegistBackground(_background);
        }
        public void SetBackgroundOffsetY(float offsetY)
        {
            Vector3 offset = (_camera.cameraResource.root.gameObject.transform.position - _camera.cameraResource.camera.gameObject.transform.position).normalized;
            Vector3 offsetM = new Vector3(0.4f, 0.4f, 0.4f) * offsetY;
            offset.Scale(offsetM / offset.y);
            MapOutlineRenderer.viewOffset = offset;
            _background.OffsetY(offsetY);
        }




        private IEnumerator LoadActor(string modelName, System.Action<Actor> onEnd)
        {
            Actor actor = null;
            bool isDone = false;
            Singleton<ContentsManager>.instance.BuildActor(modelName, (Actor obj) =>
            {
                actor = obj;
                isDone = true;
            });
            while (!isDone) {
                yield return null;
            }
            onEnd(actor);
        }
        private IEnumerator LoadIcon(IBattler battler)
        {
            string fileName = "chara_icon";
            string assetName = "ico_s_" + battler.modelName;
            Texture _tex = null;

            bool complete = false;
            Singleton<AssetPool>.instance.Load(fileName, (IAsset obj) =>
            {
                if (obj.assets.ContainsKey(assetName)) {
                    _tex = obj.assets[assetName] as Texture;
                }
                complete = true;
            });

            while (!complete) {
                yield return null;
            }

            battler.smallIcon = _tex;
        }

        public IEnumerator LoadVFX (int vfx_id, System.Action<UnitSkillVfx, EffectUnit> onFinish)
        {
            if (vfx_id == 0) { yield break; }

            UnitSkillVfx vfx = UnitSkillVfxes.GetById(vfx_id);
            if (vfx == null || string.IsNullOrEmpty(vfx.file)) {
                yield break;
            }

            bool finish = false;
            Singleton<ContentsManager>.instance.BuildEffectUnit(vfx.file, (EffectUnit eff) =>
            {
                onFinish(vfx, eff);
                finish = true;
            });
            while (!finish) {
                yield return null;
            }            
        }

        void LoadActiveSkill (IBattler battler, int i)
        {
            BattleActiveSkill skill = battler.activeSkills[i];
            if (skill.isNull) {
                return;
            }
            skill.LoadVFX(this, i);
        }

        void LoadAutoSkill(IBattler battler, int i)
        {
            BattleAutoSkill autoSkill = battler.initialAutoSkills[i];
            if (autoSkill == null) { return; }
            autoSkill.LoadVFX(this);
        }

        private IEnumerator LoadCharacter(IBattler battler, BattleView battleMenu, List<string> charaImages, bool isSameTeam)
        {
            Actor actor = null;
            yield return LoadActor(battler.modelName, (Actor obj) =>
            {
                actor = obj;
            });
            if (actor == null) {
                Debug.LogWarning(battler.modelName + "は見つからないので、c000_00bで代用します");
                yield return LoadActor("c000_00b", (Actor obj) =>
                {
                    actor = obj;
                });
            }

            actor.timeScale = 1;
            actor.Reset();
            actor.Execute();
            _controllerTask.AddTask(actor);

            battler.controller.actor = actor;
            battler.controller.SetVisible(true);
            battler.controller.cellPos = battler.controller.cellPos;
            battler.controller.SetActorPosition(mapInstance.CalculateMapIndexToPosition(battler.controller.cellPos));
            if (battler.canShowHPBar) {
                battler.SetHPBar(battleMenu.CreateUnitHPBar(battler, camera.cameraResource.camera, isSameTeam, delegate(HPBar hpbar)
                {
                    float dist = camera.currentDistanceScale;
                    dist = Mathf.Clamp(dist, 1.0f, 10.0f);
                    hpbar.gameObject.transform.localScale = (Vector3.one / dist) * battler.hpBarScale;
                }));
            }
            battler.hpBarVisible = false;
            actor.ResetAnimationState();
            battler.controller.SetIdleMotion();

            if (!charaImages.Contains(battler.portraitAssetName)) {
                charaImages.Add(battler.portraitAssetName);
            }

            battler.controller.deathVfxHandler = null;
            if (!string.IsNullOrEmpty(battler.battleUnit.deathEffectName)) {
                bool finish = false;
                Singleton<ContentsManager>.instance.BuildEffectUnit(battler.battleUnit.deathEffectName, delegate(EffectUnit eff) 
                {
                    EffectUnit effNew = UnityEngine.Object.Instantiate<EffectUnit>(eff);
                    battler.controller.deathVfxHandler = new EffectUnitHandler(
                        battler.controller.actor.anchors, battler.controller.actor.timings);
                    battler.controller.deathVfxHandler.SetUnit(effNew);
                    finish = true;
                });
                while (!finish) {
                    yield return null;
                }
            }

            yield return Singleton<BattleSoundPlayer>.instance.AddVoiceUnit(battler.battleUnit.voiceName, !isSameTeam, delegate(VoicePlayer voice) 
            {
                battler.voicePlayer = voice;                
            });
        }

        public void LoadSkillVfx ()
        {
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                _LoadSkillVfx(battler);
            }, true, true);
        }

        private void _LoadSkillVfx(IBattler battler)
        {
            for (int i = 0; i < battler.activeSkills.Length; i++) {
                LoadActiveSkill(battler, i);
            }
            for (int i = 0; i < battler.initialAutoSkills.Length; i++) {
                LoadAutoSkill(battler, i);
            }
        }

        public IEnumerator WaitSkillLoading(IBattler battler)
        {
            for (int i=0;i<battler.activeSkills.Length;i++) {
                if (battler.activeSkills[i].isNull) { continue; }
                while (battler.activeSkills[i].isLoading) {
                    yield return null;
                }
            }
            for(int i=0;i<battler.initialAutoSkills.Length;i++) {
                if (battler.initialAutoSkills[i] == null) { continue; }
                while (battler.initialAutoSkills[i].isLoading) {
                    yield return null;
                }
            }
        }

        public IEnumerator InitializeCharacters (BattleView battleMenu, System.Action<BattleScheduler> onUpdateSchedule)
        {
            yield return Singleton<BattleEffectController>.instance.LoadRegident();

            InitTeam(_controllerTask, onUpdateSchedule);
            List<string> charaImages = new List<string>();
            SerialExecutableTask parallelTask = new SerialExecutableTask();
            for (int i = 0; i < _teams.Length; i++) {
                for (int j = 0; j < _teams[i].parties.Count; j++) {
                    for (int k = 0; k < _teams[i].parties[j].battlers.Count; k++) {
                        IBattler battler = _teams[i].parties[j].battlers[k];
                        parallelTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(LoadCharacter(battler, battleMenu, charaImages, i == _player.myTeamIndex)));
                        parallelTask.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(LoadIcon(battler)));
                    }
                }
            }
            while (parallelTask.status == TaskStatus.Execute) {
                parallelTask.Execute();
                yield return null;
            }
            yield return battleMenu.LoadAssets(charaImages.ToArray());

            // 時々、勝手に残っているキャラがいるので、初期キャラ以外はスクリプトを無効にして非表示のまま起動しないように対策する
            for(int i=0;i<_teams[0].parties[0].battlers.Count;i++) {
                IBattler battler = _teams[0].parties[0].battlers[i];
                if(!_setup.history.isUnitAlive(battler.placementIndex)) {
                    battler.luaInterface.deactivate();
                }
            }

            _scheduler.UpdateSchedule(false);
            _camera.constraintTarget = _scheduler.currentBattler.controller;
            _camera.ConstraintImmediate();
        }

        public IEnumerator AddBattler (int teamIndex, int partyIndex, int placementIndex, BattleUnitProxy bu, System.Action<IBattler> onComplete)
        {
            IBattler battler = null;
            battler = _teams[teamIndex].parties[partyIndex].AddBattler(bu, controllerTask, this, teamIndex == 0, placementIndex);
            battler.CreateCharacterController(this);

            List<string> charaImages = new List<string>();
            bool sameTeam = teamIndex == _player.myTeamIndex;

            yield return LoadCharacter(battler, _player.battleMenu, charaImages, sameTeam);
            _LoadSkillVfx(battler);
            yield return WaitSkillLoading(battler);
            yield return LoadIcon(battler);
            yield return _player.battleMenu.LoadAssets(charaImages.ToArray());

            _scheduler.AddBattler(battler, BattlerToPointer(battler));

            onComplete(battler);
        }

        public IEnumerator CopyBattler (int teamIndex, int partyIndex, IBattler src, System.Action<IBattler> onComplete)
        {
            string json = src.property.Serialize();

            IBattler dest = null;
            yield return AddBattler(teamIndex, partyIndex, src.placementIndex, src.battleUnit, (IBattler ret) => { dest = ret; });

            yield return BattlerProperty.Deserialize(json, _lua, dest);
            dest.property.gambitContainers = src.property.gambitContainers;
            dest.property.isCopied = true;

            dest.controller.cellPos = dest.controller.cellPos;
            dest.controller.SetActorDirection(src.controller.currentDir);
            dest.controller.SetActorPosition(mapInstance.CalculateMapIndexToPosition(dest.controller.cellPos));

            if (onComplete != null) {
                onComplete(dest);
            }
        }

        public IEnumerator InitializeScript (Game.Battle.Controller.IBattleRpcFunction rpc, string battleStageScript)
        {
            string[] require = { "ai_behaviour", "battle", "common", "skill_command", "skill_condition", "state", "think" };
            int loaded = 0;
            foreach(var r in require) {
                Singleton<AssetPool>.instance.Load(r, (IAsset asset) => {
                    loaded++;
                });
            }
            while(loaded < require.Length) {
                yield return null;
            }

            TextAsset scripts = Singleton<AssetPool>.instance.Fetch("battle").assets["scripts"] as TextAsset;
            string[] files = scripts.text.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.None);
            lua.Initialize(new BattleLuaInterface(this, rpc), battleStageScript);
            foreach (string file in files) {
                if (string.IsNullOrEmpty(file)) {
                    continue;
                }
                string[] str = file.Split('/');
                lua.RegistScriptPath(
                    str[0].Replace("\n", string.Empty).Replace("\r", string.Empty),
                    str[1].Replace("\n", string.Empty).Replace("\r", string.Empty));
            }

            yield return lua.LoadScripts();
            lua.SetConstant<BattleAiFindType>();
            lua.SetConstant<BattleRangeCreator.RangeType>();
            lua.SetConstant<BattlerProperty.BattlerStatus>();
            lua.SetConstant<ActorMotion>();
            lua.SetConstant<BattlerType>();
            lua.SetConstant<Game.Battle.Utility.AreaRenderer.AreaType>();
            lua.Call("setup_battle");
        }
        private MovementRangeMap.MovementState MovePlayerPosition(int moveX, int moveY)
        {
            MovementRangeMap.MovementState state = MovementRangeMap.MovementState.Stop;
            if (_movementRange != null) {
                IBattler battler = _scheduler.currentBattler;
                IntVector2 cellPos = battler.controller.cellPos;
                state = _movementRange.CheckMove(battler.moveType, _scheduler.currentTeamIndex, battler.controller.cellPos.x, battler.controller.cellPos.y, moveX, moveY, ref cellPos.x, ref cellPos.y);
                battler.controller.cellPos = cellPos;
            }
            return state;
        }
        public IEnumerator MoveToTask(int x, int y)
        {
            MovementRangeMap.MovementState movement = MovePlayerPosition(x, y);

            System.Action onRotate = delegate ()
            {
            };
            IBattler battler = _scheduler.currentBattler;
            CoroutineTask task = null;
            if (movement == MovementRangeMap.MovementState.Move) {
                task = Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.MovePlayerTask(mapInstance.CalculateMapIndexToPosition(battler.controller.cellPos), onRotate));
            }
            else if (movement == MovementRangeMap.MovementState.Jump) {
                task = Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.JumpPlayerTask(mapInstance.CalculateMapIndexToPosition(battler.controller.cellPos), onRotate));
            }
            else if (movement == MovementRangeMap.MovementState.Stop) {
                task = Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.RotatePlayerTask(new Vector3(x, 0, y), onRotate));
            }
            if (task != null) {
                yield return task;
            }
            if (onMoveTaskEnd != null) {
                onMoveTaskEnd();
            }
        }


        public IEnumerator RotateToTask(int x, int y)
        {
            IBattler battler = _scheduler.currentBattler;
            yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.RotatePlayerTask(new Vector3(x, 0, y), delegate () { }));

            _player.selector.ShowActiveSkillRange();
        }

        public IEnumerator FitToCellTask(int x, int y)
        {
            IBattler battler = _scheduler.currentBattler;
            yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.FitToCellTask(x, y,delegate { }));
        }

        private IEnumerator _MoveByPathTask (IBattler battler, KeyValuePair<int, int> index)
        {
            MovementRangeMap.MovementState movement = MovePlayerPosition(index.Key - scheduler.currentBattler.controller.cellPos.x, index.Value - scheduler.currentBattler.controller.cellPos.y);
            Vector3 to = mapInstance.CalculateMapIndexToPosition(battler.controller.cellPos);
            if (movement == MovementRangeMap.MovementState.Move) {
                yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.MovePlayerTask(to, null));
            }
            else if (movement == MovementRangeMap.MovementState.Jump) {
                yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.JumpPlayerTask(to, null));
            }
            else if (movement == MovementRangeMap.MovementState.Stop) {
                Debug.LogError("stop!?");
            }
        }

        public IEnumerator LookToTarget (IBattler battler,
            BattlerPointer actionTarget, int skillIndex, System.Action onSuccess)
        {
            UnitSkillTargets.Target targetType = battler.activeSkills[skillIndex].targetType;
            global::Master.Entity.UnitSkillAreaCondition areaCond = battler.activeSkills[skillIndex].areaCondition;
            Game.Battle.Controller.IRangeSource range = battler.activeSkills[0].range;
            if (areaCond != global::Master.Entity.UnitSkillAreaCondition.DEFAULT) {
                range = battler.activeSkills[skillIndex].range;
            }

            List<BattlerPointer> targets = this.GetTargetsInRangeSource(battler, range, targetType, null, battler.controller.currentDir);
            if (actionTarget.isNull() ? targets.Count > 0 : targets.Contains(actionTarget)) {
                onSuccess();
                yield break;
            }
            targets = this.GetTargetsInRangeSource(battler, range, targetType, null, BattlerProperty.Direction.Up);
            if (actionTarget.isNull() ? targets.Count > 0 : targets.Contains(actionTarget)) {
                yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.RotatePlayerTask(BattlerProperty.Direction.Up, null));
                onSuccess();
                yield break;
            }
            targets = this.GetTargetsInRangeSource(battler, range, targetType, null, BattlerProperty.Direction.Down);
            if (actionTarget.isNull() ? targets.Count > 0 : targets.Contains(actionTarget)) {
                yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.RotatePlayerTask(BattlerProperty.Direction.Down, null));
                onSuccess();
                yield break;
            }
            targets = this.GetTargetsInRangeSource(battler, range, targetType, null, BattlerProperty.Direction.Left);
            if (actionTarget.isNull() ? targets.Count > 0 : targets.Contains(actionTarget)) {
                yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.RotatePlayerTask(BattlerProperty.Direction.Left, null));
                onSuccess();
                yield break;
            }
            targets = this.GetTargetsInRangeSource(battler, range, targetType, null, BattlerProperty.Direction.Right);
            if (actionTarget.isNull() ? targets.Count > 0 : targets.Contains(actionTarget)) {
                yield return Singleton<TaskPool>.instance.CreateCoroutine(battler.controller.RotatePlayerTask(BattlerProperty.Direction.Right, null));
                onSuccess();
                yield break;
            }
        }

        public IEnumerator LookToTarget (IBattler battler, BattlerPointer targetPointer, System.Action onSuccess)
        {
            if (targetPointer.isNull()) {
                yield break;
            }
            IBattler target = PointerToBattler(targetPointer);
            IntVector2 intDir = target.controller.cellPos - battler.controller.cellPos;
            Vector3 dir = new Vector3(intDir.x, 0, intDir.y);
            float angle = dir.normalized.ConvertNormalizedVector2Angle();
            BattlerProperty.Direction lookDir = BattleCharacterController.Angle2Direction(angle + BattleCharacterController.angleOffset);

            yield return battler.controller.RotatePlayerTask(lookDir, delegate { });
        }

        public IEnumerator MoveByPathTask (int x, int y, BattlerPointer pointer, int skillIndex)
        {
            IBattler currentBattler = _scheduler.currentBattler;
            IBattler target = !pointer.isNull() ? PointerToBattler(pointer) : null;

            IntVector2 to = new IntVector2(x, y);
            MovementPath path = mapInstance.FindMovementPathAtMovementRange(currentBattler.moveType, movementRange, currentBattler.controller.cellPos, to, scheduler.currentBattler.property.combatParameters.movementValue, _scheduler.currentTeamIndex);
            KeyValuePair<int, int> last = path.indices[path.indices.Length - 1];
            if (last.Key != x || last.Value != y) {
                int nx, ny;
                if (target == null) {
                    mapInstance.FindNearestMovablePoint(currentBattler, null, to, movementRange, -1, out nx, out ny);
                }
                else {
                    mapInstance.FindNearestMovablePoint(currentBattler, target, target.controller.cellPos, movementRange, -1, out nx, out ny);
                }
                if (nx >= 0 && ny >= 0 && currentBattler.unitSize <= 1) {
                    path = mapInstance.FindMovementPathByAStar(currentBattler.moveType,
                        currentBattler.controller.cellPos, new IntVector2(nx, ny));
                }
                else {
                    Debug.LogWarning(nx + ", " + ny);
                }
            }

            IBattler battler = scheduler.currentBattler;
            for (int i = 0; i < path.indices.Length; i++) {
                yield return Singleton<TaskPool>.instance.CreateCoroutine(_MoveByPathTask(battler, path.indices[i]));
            }
            battler.controller.cellPos = new IntVector2(path.indices[path.indices.Length - 1].Key, path.indices[path.indices.Length - 1].Value);
            battler.controller.SetIdleMotion();

            if (skillIndex >= 0) {
                bool done = false;
                yield return Singleton<TaskPool>.instance.CreateCoroutine(LookToTarget(battler, pointer, skillIndex, delegate { done = true; }));
                if (!done) {
                    yield return Singleton<TaskPool>.instance.CreateCoroutine(LookToTarget(battler, BattlerPointer.GetNull(), skillIndex, delegate { done = true; }));
                }
                if (!done) {
                    yield return Singleton<TaskPool>.instance.CreateCoroutine(LookToTarget(battler, pointer, delegate { done = true; }));
                }                
            }
            Singleton<BattleSoundPlayer>.instance.PlaySE_StopRun();
            if (onMoveTaskEnd != null) {
                onMoveTaskEnd();
            }
        }

        public void ForEachBattlers(System.Action<IBattler, int, int, int> action, bool containDeadBattler = false, bool containChild = false)
        {
            for (int i = 0; i < _teams.Length; i++) {
                BattleTeam team = _teams[i];
                for (int j = 0; j < team.parties.Count; j++) {
                    BattleParty party = team.parties[j];
                    for (int k = 0; k < party.battlers.Count; k++) {
                        IBattler battler = party.battlers[k];
                        if (!containChild && battler.parent != null) { continue; }
                        if (!containDeadBattler && battler.property.isDead) { continue; }
                        action(battler, i, j, k);
                    }
                }
            }
        }
        public IEnumerator CoroutineForEachBattlers (System.Func<IBattler, IEnumerator> func, bool containDeadBattler = false, bool containChild = false)
        {
            for (int i = 0; i < _teams.Length; i++) {
                BattleTeam team = _teams[i];
                for (int j = 0; j < team.parties.Count; j++) {
                    BattleParty party = team.parties[j];
                    for (int k = 0; k < party.battlers.Count; k++) {
                        IBattler battler = party.battlers[k];
                        if (!containChild && battler.parent != null) { continue; }
                        if (!containDeadBattler && battler.property.isDead) { continue; }
                        yield return func(battler);
                    }
                }
            }
        }

        public void SetVisibleAllBattlers(bool visible)
        {
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (battler.property.isDead) { return; }
                battler.controller.SetVisible(visible);
                battler.hpBarVisible = visible;
            });
        }

        void FillActiveSkillRange (Game.Battle.Controller.IRangeSource range, IBattler battler)
        {
            for (int x = 0; x < mapInstance.cells.GetLength(0); x++) {
                for (int y = 0; y < mapInstance.cells.GetLength(1); y++) {
                    if (range.CheckInRange(battler.controller.cellPos, x, y)) {
                        mapInstance.cells[x, y].isInActiveSkillRange = true;
                    }
                }
            }
        }
        public void FillActiveSkillRange (IBattler battler)
        {
            BattleActiveSkill skill = battler.activeSkills[0];
            Game.Battle.Controller.IRangeSource range = skill.range;

            range.SetDirection(BattlerProperty.Direction.Up);
            FillActiveSkillRange(range, battler);
            range.SetDirection(BattlerProperty.Direction.Down);
            FillActiveSkillRange(range, battler);
            range.SetDirection(BattlerProperty.Direction.Left);
            FillActiveSkillRange(range, battler);
            range.SetDirection(BattlerProperty.Direction.Right);
            FillActiveSkillRange(range, battler);
            range.SetDirection(battler.controller.currentDir);
        }

        void FillActiveSkillShootableArea(int skillIndex, Game.Battle.Controller.IRangeSource range, IBattler caster, List<IBattler> targets)
        {
            IntVector2 pos = IntVector2.zero;
            for (int u = 0; u < mapInstance.cells.GetLength(0); u++) {
                for (int v = 0; v < mapInstance.cells.GetLength(1); v++) {
                    Cell c = mapInstance.cells[u, v];
                    if (!c.IsAllowEntry(caster.moveType, true)) {
                        continue;
                    }

                    pos.x = u;
                    pos.y = v;
                    int targetIndex = 0;
                    foreach (IBattler t in targets) {
                        if (t.parent != null) { continue; }
                        if (!t.property.isDead) {
                            if (range.CheckInRange(pos, t.controller.cellPos.x, t.controller.cellPos.y, t.controller.ownArea)) {
                                mapInstance.cells[u, v].SetActiveSkillShootableArea(skillIndex, targetIndex);
                            }
                        }
                        targetIndex++;
                    }
                }
            }
        }

        public void FillActiveSkillShootableArea(IBattler caster)
        {
            for (int i = 0; i < caster.activeSkills.Length; i ++ ) {
                BattleActiveSkill sk = caster.activeSkills[i];
                if (sk.isNull) { continue; }
                Game.Battle.Controller.IRangeSource range = sk.range;
                BattlerPointer casterPointer = BattlerToPointer(caster);

                List<IBattler> targets = new List<IBattler>();
                ForEachBattlers((IBattler battler, int t, int p, int b) =>
                {
                    if (CheckSkillTargetValid(caster.activeSkills[i].targetType, casterPointer.teamIndex, caster, t, battler)) {
                        targets.Add(battler);
                    }
                });

                range.SetDirection(BattlerProperty.Direction.Up);
                FillActiveSkillShootableArea(i, range, caster, targets);
                range.SetDirection(BattlerProperty.Direction.Down);
                FillActiveSkillShootableArea(i, range, caster, targets);
                range.SetDirection(BattlerProperty.Direction.Left);
                FillActiveSkillShootableArea(i, range, caster, targets);
                range.SetDirection(BattlerProperty.Direction.Right);
                FillActiveSkillShootableArea(i, range, caster, targets);
                range.SetDirection(caster.controller.currentDir);
            }
        }

        public void FillActiveSkillWarningArea(IBattler battler, int battlerIndex, int skillIndex , bool fill)
        {
            Game.Battle.Controller.IRangeSource range = battler.activeSkills[skillIndex].range;
            FillWarningArea(range, battler.controller.cellPos, battlerIndex);
        }

        public void FillWarningArea(Game.Battle.Controller.IRangeSource range, IntVector2 basePos, int battlerIndex)
        {
            for (int x = 0; x < mapInstance.cells.GetLength(0); x++) {
                for (int y = 0; y < mapInstance.cells.GetLength(1); y++) {
                    if (range.CheckInRange(basePos, x, y)) {
                        mapInstance.cells[x, y].SetWarning(battlerIndex, true);
                    }
                }
            }
        }

        public void ClearWarningArea(int battlerIndex)
        {
            for (int x = 0; x < mapInstance.cells.GetLength(0); x++) {
                for (int y = 0; y < mapInstance.cells.GetLength(1); y++) {
                    mapInstance.cells[x, y].SetWarning(battlerIndex, false);
                }
            }
        }

        public MovementRangeMap CreateMovementRangeMap(IBattler battler, IntVector2 pos)
        {
            BattlerPointer battlerPointer = BattlerToPointer(battler);
            _movementRange = _mapInstance.FindMovementRange(battler.moveType, pos.x, pos.y, battler.controller.ownArea, battler.property.combatParameters.movementValue, battlerPointer.teamIndex);
            FillActiveSkillShootableArea(battler);
            return movementRange;
        }

        public IEnumerator ActiveSkillAnimationTask(Game.Scene.Battle.BattleView battleMenu, BattleCommandResponse skillResponse, BattleCommandResponse counterResponse)
        {
            BattleActiveSkillAnimationPlayer player = new BattleActiveSkillAnimationPlayer(this, battleMenu, skillResponse, counterResponse);
            yield return player.Play();
        }

        public IEnumerator AutoSkillAnimationTask(BattleCommandResponse response, BattleAutoSkill autoSkill)
        {
            BattleView battleMenu = player.battleMenu;
            if (response.commandExecutables.Length == 0) { yield break; }
            _visualizer.HideMovementRange();
            _visualizer.HideActiveSkillRange();
            while (autoSkill.isLoading) { yield return null; }

            EffectUnitHandler vfx = autoSkill.effectUnitVfx;
            EffectUnitHandler reciever_vfx = autoSkill.effectUnitRecieverVfx;
            bool needAnimation = vfx != null || reciever_vfx != null;
            float wait = 0;
            IBattler caster = _teams[response.caster.teamIndex].parties[response.caster.partyIndex].battlers[response.caster.battlerIndex];

            BattleCharacterController oldTaret = camera.constraintTarget;
            if (needAnimation) {
                camera.constraintTarget = caster.controller;
                yield return new SleepCoroutine(0.2f);
                wait = caster.controller.SetMotion(ActorMotion.AUTO_SKILL, delegate () {
                    caster.controller.SetIdleMotion();
                }, false);
                if (vfx != null) {
                    vfx.Play(caster.controller.actor.gameObject, caster.effectOffset, caster.modelName, Game.Studio.Actor.residentMotionNameTable[ActorMotion.AUTO_SKILL]);
                }
                yield return new SleepCoroutine(wait * 0.5f);
            }
            List<IBattler> targets = new List<IBattler>();
            foreach (var exe in response.commandExecutables) {
                foreach (var desc in exe.descs) {
                    IBattler target = _teams[desc.target.teamIndex].parties[desc.target.partyIndex].battlers[desc.target.battlerIndex];
                    if (!targets.Contains(target)) {
                        targets.Add(target);
                    }
                    if (desc.showNumber) {
                        if (desc.isHeal) {
                            battleMenu.ShowHPHeal(camera.cameraResource.camera, desc.resultValue, target.controller.actor.transform, target.effectOffset);
                        }
                        else {
                            battleMenu.ShowHPDamage(camera.cameraResource.camera, desc.resultValue, target.controller.actor.transform, target.effectOffset);
                        }
                    }
                    if (reciever_vfx != null) {
                        reciever_vfx.Play(target.controller.actor.gameObject, target.effectOffset, target.modelName, Game.Studio.Actor.residentMotionNameTable[ActorMotion.AUTO_SKILL]);
                    }
                    yield return target.property.continuousStateContainer.Show();
                    target.UpdateHPBar(false);
                }
            }

            if (reciever_vfx != null) {
                yield return new SleepCoroutine(0.2f);
            }
            yield return DeadAnim(caster, targets);
            _camera.constraintTarget = oldTaret;
        }

        public IEnumerator DeadAnim(IBattler caster, List<IBattler> targets)
        {
            List<IBattler> unique_targets = new List<IBattler>();
            foreach (IBattler t in targets) {
                if (!unique_targets.Contains(t)) {
                    unique_targets.Add(t);
                }
            }
            if (!unique_targets.Contains(caster)) {
                unique_targets.Add(caster);
            }
            yield return DeadAnim(unique_targets);
        }
        public IEnumerator DeadAnim(List<IBattler> targets)
        {
            ParallelExecutableTask paraTasks = new ParallelExecutableTask();

            for (int i = 0; i < targets.Count; i++) {
                IBattler target = targets[i];
                if (target.property.isDead) {
                    yield return CallBattleScriptFunction("onBattlerDeadBefore", target.luaInterface);
                    paraTasks.AddTask(Singleton<TaskPool>.instance.CreateCoroutine(target.controller.DeadTask(player.battleMenu)));
                }
            }
            while (paraTasks.status == TaskStatus.Execute) {
                paraTasks.Execute();
                yield return null;
            }
            for (int i = 0; i < targets.Count; i++) {
                IBattler target = targets[i];
                if (target.property.isDead) {
                    yield return CallBattleScriptFunction("onBattlerDeadAfter", target.luaInterface);
                }
            }
        }

        public IEnumerator OnActionEnd ()
        {
            _player.selector.SelectActiveSkill(0);
            OnSelectActiveSkill(_player.selector.currentSelectedActiveSkillIndex, false);

            if (!_scheduler.currentBattler.property.isDead) {
                yield return _scheduler.currentBattler.OnActionEnd(this);
            }
            yield return CallBattleScriptFunction("onActionEnd", _scheduler.currentBattler);
            ClearTargettingState();
        }

        public void ClearTargettingState()
        {
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                battler.isTargeted = false;
            }, true);
        }


        public IEnumerator ChangeBattler (bool init)
        {
            ForEachBattlers((IBattler bt, int t, int p, int b) =>
            {
                if (bt.hpBar != null) {
                    bt.hpBar.ShowRotateArrow(false);
                }
            }, true);

            bool turnChange = false;
            if (init) {
                _scheduler.Initialize(true);
            }
            else {
                yield return _scheduler.ChangeToNextBattler(OnTurnEnd, () => turnChange = true);
            }
            IBattler battler = _scheduler.currentBattler;
            if (battler.pointer.teamIndex == _player.myTeamIndex) {
                battler.hpBar.ShowRotateArrow(true);
            }

            _camera.constraintTarget = battler.controller;
            _visualizer.ShowActiveSkillRange(_scheduler.currentBattler, new object[] { true });
            _player.selector.Select(_scheduler.currentBattler);
 
            if (turnChange) {
                yield return OnTurnStart();
            }
        }

        private IEnumerator _OnChangeTurn(IBattler battler)
        {
            foreach (var state in battler.property.continuousStateContainer.states) {
                yield return state.state.OnChangeTurn(battler);
            }
            yield return battler.property.continuousStateContainer.Reflesh();
            yield return battler.OnTurnChange();
        }

        private IEnumerator OnTurnEnd ()
        {
            yield return CallBattleScriptFunction("onTurnEnd");
        }

        private IEnumerator OnTurnStart ()
        {
            _visualizer.ShowActiveSkillRange(_scheduler.currentBattler, new object[] { true });
            _player.selector.Select(_scheduler.currentBattler);

            yield return CoroutineForEachBattlers(_OnChangeTurn);

            yield return CallBattleScriptFunction("onTurnChange");

            OnChangeUnitCellPos(_scheduler.currentBattler);
        }

        public IEnumerator OnUnitAppear ()
        {
            for (int i = 0; i < _teams.Length; i++) {
                for (int j = 0; j < _teams[i].parties.Count; j++) {
                    for (int k = 0; k < _teams[i].parties[j].battlers.Count; k++) {
                        IBattler battler = _teams[i].parties[j].battlers[k];
                        yield return battler.OnAppear(this);
                    }
                }
            }

            _player.SetStatusWindowInfo(_scheduler.currentBattler);
        }

        public void OnSelectActiveSkill (int index, bool callbackToScript)
        {
            UpdateTargetIcons(GetActiveSkillTargets(_scheduler.currentBattler, _player.selector.currentSelectedActiveSkillIndex));

            if (callbackToScript) {
                if (index == 1) {
                    _scheduler.currentBattler.voicePlayer.OnActiveSkill1();
                }
                else if (index == 2) {
                    _scheduler.currentBattler.voicePlayer.OnActiveSkill2();
                }
                _lua.Call("onBattleSelectActiveSkill", index);
            }
        }

        public IEnumerator CallBattleScriptFunction(string funcName, params object[] args)
        {
            currentFiber = _lua.CallFiber(funcName, args);
            if(currentFiber == null) {
                yield break;
            }
            while(currentFiber.status == Engine.Common.TaskStatus.Execute) {
                yield return null;
            }
            yield return commandContainer.Execute(this, null);
            commandContainer.ClearCommands();
            currentFiber = null;
        }

        public IEnumerator CallBattleScriptFunction(BattleLuaCore.LuaHandle handle, string funcName, params object[] args)
        {
            currentFiber = _lua.CallFiberWithTable(handle.type, handle.scriptName, funcName, args);
            if(currentFiber == null) {
                yield break;
            }
            while(currentFiber.status == Engine.Common.TaskStatus.Execute) {
                yield return null;
            }
            yield return commandContainer.Execute(this, null);
            commandContainer.ClearCommands();
            currentFiber = null;
        }

        public IEnumerator InitBattle ()
        {
            camera.mode = BattleCamera.CameraMode.Constraint;
            ShowHPBarAll(true);

           _scheduler.Initialize(false);
            
            Singleton<BattleSoundPlayer>.instance.GetVoicePlayerRandom(false).OnBattleStart();
            
            yield return CallBattleScriptFunction("onBattleInit");
            
            _scheduler.UpdateLiveBattlerList();
            _player.battleMenu.ShowMenu();
            _player.battleMenu.footerView.unitStatusView.SetActive(true);
            _player.virtualPad.enable = true;
            _player.UpdateTimelineView(0);
            _player.SetStatusWindowInfo(_scheduler.currentBattler);
        }

        public IEnumerator OnStartBattle ()
        {
            player.battleMenu.isAllInputBlocked = true;
            yield return CallBattleScriptFunction("onBattleStart");
            yield return ChangeBattler(true);
        }
        public IEnumerator OnReadyBattle()
        {
            scheduler.UpdateLiveBattlerList();
            yield return OnChangeUnit();
            yield return CallBattleScriptFunction("onBattleReady");
        }

        public IEnumerator OnResumeBattle()
        {
            RefleshCellObject();
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (battler.property.isDead) {
                    battler.luaInterface.deactivate();
                }
            }, true);
            player.battleMenu.headerView.SetTurnCount(scheduler.currentTurnCount);
            yield break;
        }

        public IEnumerator OnChangeUnit ()
        {
            yield return _scheduler.currentBattler.OnActionStart(this);

            _mapInstance.ClearStatus();
            for (int i = 0; i < _teams.Length; i++) {
                for (int j = 0; j < _teams[i].parties.Count; j++) {
                    for (int k = 0; k < _teams[i].parties[j].battlers.Count; k++) {
                        IBattler battler = _teams[i].parties[j].battlers[k];
                        if (!battler.property.isDead) {
                            yield return battler.OnChangeUnit(this);
                        }
                    }
                }
            }

            _movementRange = CreateMovementRangeMap(_scheduler.currentBattler, _scheduler.currentBattler.controller.cellPos);
            FillActiveSkillRange(_scheduler.currentBattler);
            if (movementRange != null) {
                _visualizer.ShowMovementRange(_scheduler.currentBattler, movementRange);
            }

            _visualizer.SetPlayerMarkerVisible(false);
            if (_player.ruler.isMyPartyTurn && scheduler.currentBattler.canShowFooterAndTimeline) {
                _visualizer.SetPlayerMarkerVisible(true);
                yield return _visualizer.PlayerMarkerFadeIn(0.5f);
            }

            if (!_player.ruler.isMyPartyTurn) {
                yield return new SleepCoroutine(0.5f);
                _visualizer.HideMovementRange();
                _visualizer.ClearAutoSkillRange();
            }
            UpdateTargetIcons(GetActiveSkillTargets(_scheduler.currentBattler, _player.selector.currentSelectedActiveSkillIndex));
            yield return CallBattleScriptFunction("onBattlerChange", scheduler.currentBattler.luaInterface);
        }

        public void OnChangeUnitCellPos (IBattler source)
        {
            if (needUpdateInfluence) {
                needUpdateInfluence = false;
                _controllerTask.AddTask(new Task(() =>
                {
                    ForEachBattlers((IBattler battler, int t, int p, int b) =>
                    {
                        battler.UpdateInfluenceIcon();
                    });
                    needUpdateInfluence = true;
                    if (player.selector.selectedBattler != null) {
                        player.SetStatusWindowInfo(player.selector.selectedBattler);
                    }
                    return true;
                }));
            }
            if (_scheduler != null && source == _scheduler.currentBattler) {
                List<BattlerPointer> targets = GetActiveSkillTargets(_scheduler.currentBattler, _player.selector.currentSelectedActiveSkillIndex);
                UpdateTargetIcons(targets);
                UpdateSkillUsable(source, targets);
            }
        }
        public void OnChangeDirection (IBattler source)
        {
            if (_scheduler != null && source == _scheduler.currentBattler) {
                List<BattlerPointer> targets = GetActiveSkillTargets(_scheduler.currentBattler, _player.selector.currentSelectedActiveSkillIndex);
                UpdateTargetIcons(targets);
                UpdateSkillUsable(source, targets);
            }
        }

        public IBattler FindBattler(System.Func<IBattler, IBattler, bool> custonFunc, bool containChild = false)
        {
            IBattler ret = null;
            for (int i = 0; i < _teams.Length; i++) {
                BattleTeam team = _teams[i];
                for (int j = 0; j < team.parties.Count; j++) {
                    BattleParty party = team.parties[j];
                    for (int k = 0; k < party.battlers.Count; k++) {
                        IBattler battler = party.battlers[k];
                        if (!containChild && battler.parent != null) { continue; }
                        if (!battler.canFindFromAI) { continue; }

                        if (custonFunc(ret, battler)) {
                            ret = party.battlers[k];
                        }
                    }
                }
            }
            return ret;
        }
        public IBattler[] GetPartyBattlers (IBattler source, bool containDead = true)
        {
            BattlerPointer pointer = BattlerToPointer(source);
            List<IBattler> battlers = new List<IBattler>();
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (battler.hasParent) { return; }
                if (!containDead && battler.property.isDead) { return; }
                if (pointer.teamIndex == t && pointer.partyIndex == p && pointer.battlerIndex != b) {
                    battlers.Add(battler);
                }
            });
            return battlers.ToArray();
        }
        public IBattler[] GetEnemyBattlers (IBattler source, bool containDead = true)
        {
            BattlerPointer pointer = BattlerToPointer(source);
            List<IBattler> battlers = new List<IBattler>();
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (battler.hasParent) { return; }
                if (!containDead && battler.property.isDead) { return; }
                if (pointer.teamIndex != t) {
                    battlers.Add(battler);
                }
            });
            return battlers.ToArray();
        }
        public int GetEnemyBattlerIndex(IBattler source, IBattler enemy)
        {
            IBattler[] enemies = this.GetEnemyBattlers(source);
            for (int i=0;i<enemies.Length;i++) {
                if (enemies[i] == enemy) { return i; }
            }
            return -1;
        }
        public void ShowHPBarAll(bool show)
        {
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                battler.hpBarVisible = show;
            });
        }

        public bool CheckSkillTargetValid(UnitSkillTargets.Target skillTarget, int casterTeam, Game.Battle.Battler.IBattler caster, int targetTeam, Game.Battle.Battler.IBattler target)
        {
            if (skillTarget == UnitSkillTargets.Target.SameTeam) {
                // 味方
                if (targetTeam != casterTeam) { return false; }
                // 自分以外
                if (target == caster) { return false; }
            }
            else if (skillTarget == UnitSkillTargets.Target.SameTeamIncludedMyself) {
                // 味方
                if (targetTeam != casterTeam) { return false; }
            }
            else if (skillTarget == UnitSkillTargets.Target.OtherTeam) {
                // 敵
                if (targetTeam == casterTeam) { return false; }
                // 自分以外
                if (target == caster) { return false; }
            }
            else if (skillTarget == UnitSkillTargets.Target.BothTeams) {
                // 自分以外
                if (target == caster) { return false; }
            }
            else if (skillTarget == UnitSkillTargets.Target.Myself) {
                // 自分のみ
                if (target != caster) { return false; }
            }
            else {
                Debug.LogError("スキルのターゲットが設定されてない:" + skillTarget);
                // 敵
                if (targetTeam == casterTeam) { return false; }
                // 自分以外
                if (target == caster) { return false; }
            }
            return true;
        }

        public List <BattlerPointer> GetTargetsInSearchRange (IBattler source, bool onlyOtherTeam)
        {
            Game.Battle.Controller.IRangeSource range = source.searchRange;
            if (range == null) { return new List<BattlerPointer>(); }

            BattlerPointer sourceTeamIndex = BattlerToPointer(source);
            List<BattlerPointer> targets = new List<BattlerPointer>();
            range.SetDirection(source.controller.currentDir);

            for (int i = 0; i < _teams.Length; i++) {
                BattleTeam team = _teams[i];
                for (int j = 0; j < team.parties.Count; j++) {
                    BattleParty party = team.parties[j];
                    for (int k = 0; k < party.battlers.Count; k++) {
                        IBattler battler = party.battlers[k];
                        if (battler.property.isDead || battler.hasParent) { continue; }
                        if (onlyOtherTeam && i == sourceTeamIndex.teamIndex) {
                            continue;
                        }
                        if (range.CheckInRange(source.controller.cellPos,
                            battler.controller.cellPos.x,
                            battler.controller.cellPos.y, battler.controller.ownArea)) {
                            targets.Add(new BattlerPointer (i, j, k));
                        }
                    }
                }
            }
            return targets;
        }

        public List<BattlerPointer> GetTargetsInRangeSource(IBattler caster, Game.Battle.Controller.IRangeSource rangeSource,
            global::Master.UnitSkillTargets.Target target = global::Master.UnitSkillTargets.Target.Null, List<BattlerPointer> exclude = null, BattlerProperty.Direction dir = BattlerProperty.Direction.NA,
            System.Func<Game.Battle.Battler.IBattler,bool> custonCheckFunc = null)
        {
            BattlerPointer sourceTeamIndex = BattlerToPointer(caster);
            List<BattlerPointer> targets = new List<BattlerPointer>();
            if (rangeSource != null) {
                if (dir != BattlerProperty.Direction.NA) {
                    rangeSource.SetDirection(dir);
                }
                else {
                    rangeSource.SetDirection(caster.controller.currentDir);
                }
            }

            // find all target
            for (int i = 0; i < _teams.Length; i++) {
                BattleTeam team = _teams[i];
                for (int j = 0; j < team.parties.Count; j++) {
                    BattleParty party = team.parties[j];
                    for (int k = 0; k < party.battlers.Count; k++) {
                        IBattler battler = party.battlers[k];

                        if (battler.property.isDead || battler.hasParent) { continue; }
                        if (target != global::Master.UnitSkillTargets.Target.Null && !CheckSkillTargetValid(target, sourceTeamIndex.teamIndex, caster, i, battler)) {
                            continue;
                        }
                        if (exclude != null) {
                            bool found = false;
                            for (int x = 0; x < exclude.Count; x++) {
                                BattlerPointer p = exclude[x];
                                if (p.teamIndex == i && exclude[x].partyIndex == j && exclude[x].battlerIndex == k) {
                                    found = true;
                                    break;
                                }
                            }
                            if (found) { continue; }
                        }

                        if (custonCheckFunc != null && !custonCheckFunc(battler)) {
                            continue;
                        }

                        if (rangeSource != null) {
                            if (rangeSource.CheckInRange(caster.controller.cellPos,
                                battler.controller.cellPos.x,
                                battler.controller.cellPos.y, battler.controller.ownArea)) {
                                targets.Add(new BattlerPointer(i, j, k));
                            }
                        }
                        else {
                            targets.Add(new BattlerPointer(i, j, k));
                        }
                    }
                }
            }

            if (dir != BattlerProperty.Direction.NA && rangeSource != null) {
                rangeSource.SetDirection(caster.controller.currentDir);
            }

            return targets;
        }

        public IntVector2[] GetPointInRangeSource(IBattler source, Game.Battle.Controller.IRangeSource range, System.Func<Cell, bool> checkFunc)
        {
            List<IntVector2> cells = new List<IntVector2>();
            Cell[,] mapCells = mapInstance.cells;
            for (int x = 0; x < mapCells.GetLength(0); x++) {
                for (int y = 0; y < mapCells.GetLength(1); y++) {
                    Cell cell = mapCells[x, y];
                    if (range.CheckInRange(source.controller.cellPos, x, y) && checkFunc(cell)) {
                        cells.Add(new IntVector2(x, y));
                    }
                }
            }
            return cells.ToArray();
        }

        public class CastedAutoSkillDescription
        {
            public IBattler battler;
            public int autoSkillSlotIndex;
            public int autoSkillIndex;

            public CastedAutoSkillDescription(IBattler b, int slot, int index)
            {
                battler = b;
                autoSkillSlotIndex = slot;
                autoSkillIndex = index;
            }
        }

        public List<CastedAutoSkillDescription> GetInstantStateAutoSkillCasters(Game.Battle.Battler.IBattler target)
        {
            BattlerPointer targetTeamIndex = BattlerToPointer(target);
            List<CastedAutoSkillDescription> casters = new List<CastedAutoSkillDescription>();
            if (target.canRecieveAutoSkill == false) {
                // 自動スキルを受けられない状態の場合には、ここで処理を終わる
                return casters;
            }

            for (int i = 0; i < _teams.Length; i++) {
                BattleTeam team = _teams[i];
                for (int j = 0; j < team.parties.Count; j++) {
                    BattleParty party = team.parties[j];
                    for (int k = 0; k < party.battlers.Count; k++) {
                        IBattler battler = party.battlers[k];
                        if (battler.property.isDead || battler.hasParent) { continue; }

                        for (int s = 0; s < battler.autoSkills.Length; s++) {
                            if (s > 2) { continue; }
                            List<BattleAutoSkill> autoSkills = battler.autoSkills[s];

                            for (int a = 0; a < autoSkills.Count; a++) {
                                BattleAutoSkill autoSkill = autoSkills[a];
                                if (autoSkill == null || autoSkill.isBan) { continue; }
                                int targetType = Singleton<UnitAutoSkillsMasterProxy>.instance.GetTarget(autoSkill.master).id;
                                Game.Battle.Controller.IRangeSource source = autoSkill.range;

                                // 咎人の黒白と同じくバフ妨害の場合バフに対してだけトリガーされるようにする（他バフデバフ対には起きないようにする）
                                if (battler.property.combatParameters.flags[(int)Game.Battle.Battler.BattlerProperty.BattlerStatus.INHIBIT_STATE_POSITIVE] ||
                                    target.property.combatParameters.flags[(int)Game.Battle.Battler.BattlerProperty.BattlerStatus.INHIBIT_STATE_POSITIVE_TO_ME]) {
                                    bool positiveFound = false;
                                    foreach (var script in autoSkill.scripts) {
                                        if (script == null) { continue; }
                                        if(script.influence > 0) {
                                            positiveFound = true;
                                            break;
                                        }
                                    }
                                    if (positiveFound) { continue; }
                                }
                                if (battler.property.combatParameters.flags[(int)Game.Battle.Battler.BattlerProperty.BattlerStatus.INHIBIT_STATE_NEGATIVE] ||
                                    target.property.combatParameters.flags[(int)Game.Battle.Battler.BattlerProperty.BattlerStatus.INHIBIT_STATE_NEGATIVE_TO_ME]) {
                                    bool negativeFound = false;
                                    foreach (var script in autoSkill.scripts) {
                                        if (script == null) { continue; }
                                        if (script.influence < 0) {
                                            negativeFound = true;
                                            break;
                                        }
                                    }
                                    if (negativeFound) { continue; }
                                }

                                if (source.CheckInRange(battler.controller.cellPos,
                                    target.controller.cellPos.x,
                                    target.controller.cellPos.y, target.controller.ownArea)) {

                                    if(!CheckSkillTargetValid((UnitSkillTargets.Target)targetType, i, battler, targetTeamIndex.teamIndex, target)) {
                                        continue;
                                    }

                                    casters.Add(new CastedAutoSkillDescription(battler, s, a));
                                }
                            }
                        }
                    }
                }
            }
            return casters;
        }
        public IBattler GetBattlerAtPoint (IntVector2 point)
        {
            IBattler ret = null;
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (battler.property.isDead) { return; }
                if (!battler.occupyCell) { return; }
                for (int i = 0; i < battler.controller.ownArea.points.Length; i++) {
                    IntVector2 pos = battler.controller.ownArea.points[i] + battler.controller.cellPos;
                    if (pos.x == point.x && pos.y == point.y) {
                        ret = battler;
                        break;
                    }
                }
            });
            return ret;
        }
        public Game.Battle.Battler.IBattler RaycastToBattler(Ray ray)
        {
            IBattler ret = null;
            IntVector2 pos;
            if (RaycastToCell(ray, out pos)) {
                ret = GetBattlerAtPoint(pos);
            }
            return ret;
        }
        public bool RaycastToCell (Ray ray, out IntVector2 pos)
        {
            RaycastHit hit;
            if (background.collider.Raycast(ray, out hit, 10000)) {
                pos = mapInstance.CalculatePositionToMapIndex(hit.point);
                return true;
            }
            pos = IntVector2.zero;
            return false;
        }
        public bool RaycastToPlayerInitPosition(Ray ray, out IntVector2 point)
        {
            RaycastHit hit;
            if (background.collider.Raycast(ray, out hit, 10000)) {
                IntVector2 pos = mapInstance.CalculatePositionToMapIndex(hit.point);
                for (int i = 0; i < _setup.placementData.placements.Count; i++) {
                    BattlerPlacementData.Placement placement = _setup.placementData.placements[i];
                    switch (placement.type) {
                        case 0:
                            if (placement.index < Constants.partyMemberMax && placement.pos == pos) {
                                point = pos;
                                return true;
                            }
                            break;
                    }
                }
            }
            point = IntVector2.zero;
            return false;
        }

        public List<BattlerPointer> GetActiveSkillTargets (IBattler caster, int skillIndex)
        {
            BattleActiveSkill skill = caster.activeSkills[skillIndex];
            if (skill.UsableState(skillIndex) == BattleActiveSkill.ActiveSkillState.CAN_USE) {
                return GetActiveSkillTargets(caster, skill);
            }
            return new List<BattlerPointer>();
        }
        public List<BattlerPointer> GetActiveSkillTargets (IBattler caster, BattleActiveSkill skill)
        {
            List<BattlerPointer> targets = null;

            System.Func<IBattler, bool> custonCheckFunc = (Game.Battle.Battler.IBattler target) =>
            {
                if (target.canRecieveActiveSkill) { return true; }
                return false;
            };

            switch (skill.areaCondition) {
                case UnitSkillAreaCondition.FREE:
                    targets = GetTargetsInRangeSource(caster, skill.range, skill.targetType, null, BattlerProperty.Direction.NA, custonCheckFunc);
                    break;
                case UnitSkillAreaCondition.ANYWHERE:
                    targets = GetTargetsInRangeSource(caster, null, skill.targetType, null, BattlerProperty.Direction.NA, custonCheckFunc);
                    break;
                case UnitSkillAreaCondition.DEFAULT:
                default:
                    targets = GetTargetsInRangeSource(caster, caster.activeSkills[0].range, caster.activeSkills[0].targetType, null, BattlerProperty.Direction.NA, custonCheckFunc);
                    if (targets.Count > 0 && caster.activeSkills[0] != skill) {
                        List<BattlerPointer> area2Targets = GetTargetsInRangeSource(caster, skill.range, skill.targetType, targets, BattlerProperty.Direction.NA, custonCheckFunc);
                        targets.AddRange(area2Targets);
                    }
                    break;
            }
            return targets;
        }

        public List<IBattler> GetActiveSkillTargetCandidates(IBattler caster, int skillIndex)
        {
            List<IBattler> targets = new List<IBattler>();
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (CheckSkillTargetValid(caster.activeSkills[skillIndex].targetType, caster.pointer.teamIndex, caster, t, battler)) {
                    targets.Add(battler);
                }
            });
            return targets;
        }

        public IEnumerator CreateActiveSkillCommands(int skillIndex, System.Action<BattleCommandResponse, BattleCommandResponse> onEnd)
        {
            IBattler caster = scheduler.currentBattler;
            BattlerPointer[] targets = this.GetActiveSkillTargets(caster, skillIndex).ToArray();

            caster.selectedActiveSkillIndex = skillIndex;
            yield return scheduler.currentBattler.RecieveInstantStates(this, true);
            foreach(var t in targets) {
                IBattler target = _teams[t.teamIndex].parties[t.partyIndex].battlers[t.battlerIndex];
                yield return target.RecieveInstantStates(this, true);
            }
            bool penetration = caster.activeSkills[skillIndex].allowPenetration;
            int randomTargetCount = 0;
            if (!penetration) {
                randomTargetCount = caster.activeSkills[skillIndex].randomTargetCount;
            }

            if (targets.Length > 0 && randomTargetCount > 0) {
                List<BattlerPointer> randTargets = new List<BattlerPointer>();
                for (int i = 0; i < randomTargetCount; i++) {
                    randTargets.Add(targets[UnityEngine.Random.Range(0,targets.Length)]);
                }
                targets = randTargets.ToArray();
            }
            if (penetration) {
                // 貫通スキルの場合、距離順に並び替えてから判定する
                System.Array.Sort(targets, (BattlerPointer l, BattlerPointer r) =>
                {
                    BattleCharacterController cl = _teams[l.teamIndex].parties[l.partyIndex].battlers[l.battlerIndex].controller;
                    BattleCharacterController cr = _teams[r.teamIndex].parties[r.partyIndex].battlers[r.battlerIndex].controller;
                    BattleCharacterController bc = caster.controller;
                    int dl = Mathf.Abs(cl.cellPos.x - bc.cellPos.x) + Mathf.Abs(cl.cellPos.y - bc.cellPos.y);
                    int dr = Mathf.Abs(cr.cellPos.x - bc.cellPos.x) + Mathf.Abs(cr.cellPos.y - bc.cellPos.y);
                    if (dl < dr) { return -1; }
                    else if (dl > dr) { return 1; }
                    return 0;
                });
            }
            List<BattlerPointer> targetList = new List<BattlerPointer>();
            List<int> registList = new List<int>();
            
            int index = 0;
            foreach (var t in targets) {
                IBattler target = _teams[t.teamIndex].parties[t.partyIndex].battlers[t.battlerIndex];
                int regist = 0;
                if (index > 0) {
                    if (penetration) {
                        regist = BattlePenetrationChecker.CheckPenetrationRegist(this, PointerToBattler(targets[0]), targets, index);
                    }
                }
                if(regist < 0) {
                    continue;
                }
                targetList.Add(t);
                registList.Add(regist);
                index++;
            }
            targets = targetList.ToArray();

            List<BattleCommandResponse.Executable> commandExecutables = new List<BattleCommandResponse.Executable>();

            BattleCommandResponse.Executable useMP = new BattleCommandResponse.Executable();
            useMP.commands.AddCommand(new BattleCommand(BattleCommandType.UseMP, caster.pointer, BattlerPointer.GetNull(), new object[] { skillIndex }));
            yield return useMP.Reflection(this);
            commandExecutables.Add(useMP);

            BattleCommandResponse.Executable counter = null;
            int targetKillCount = 0;
            index = 0;
            foreach (var t in targets) {
                IBattler target = _teams[t.teamIndex].parties[t.partyIndex].battlers[t.battlerIndex];
                BattleCommandResponse.Executable targetRecieve = new BattleCommandResponse.Executable();

                targetRecieve.CreateActiveSkillCommands(this, caster, skillIndex, target, targets.Length, registList[index]);
                yield return targetRecieve.Reflection(this);
                commandExecutables.Add(targetRecieve);

                //対象がランダムの場合はカウンター無効
                if (randomTargetCount == 0 && index == 0) {
                    bool counterFlag = false;
                    foreach (var desc in targetRecieve.descs) {
                        if (desc.counter) {
                            counterFlag = true;
                            break;
                        }
                    }
                    if (counterFlag) {
                        if (target.canUseActiveSkill) {
                            if (!target.property.isDead) {
                                if (target.parent == null) {
                                    counter = new BattleCommandResponse.Executable();
                                }
                            }
                        }
                    }
                }

                if (target.property.isDead) { targetKillCount++; }
                index++;
            }

            BattleCommandResponse response = new BattleCommandResponse();
            response.usedSkillIndex = skillIndex;
            response.showMultiHitDelay = (randomTargetCount != 0);
            response.caster = new BattlerPointer(scheduler.currentTeamIndex, scheduler.currentPartyIndex, scheduler.currentBattlerIndex);
            response.commandExecutables = commandExecutables.ToArray();

            if (caster.pointer.teamIndex == _player.myTeamIndex && targetKillCount > 0) {
                onKillEnemiesAtOnce(targetKillCount);
                if (skillIndex > 0) {
                    onKillEnemiesWithActiveSkills(targetKillCount);
                }
            }

            BattleCommandResponse counterResponse = null;
            if (counter != null) {
                counter.CreateActiveSkillCommands(this, _teams[targets[0].teamIndex].parties[targets[0].partyIndex].battlers[targets[0].battlerIndex], 0, caster, 1, 0);
                yield return counter.Reflection(this);

                useMP = new BattleCommandResponse.Executable();
                useMP.commands.AddCommand(new BattleCommand(BattleCommandType.UseMP, targets[0], BattlerPointer.GetNull(), new object[] { 0 }));
                yield return useMP.Reflection(this);

                counterResponse = new BattleCommandResponse();
                counterResponse.usedSkillIndex = 0;
                counterResponse.showMultiHitDelay = false;
                counterResponse.caster = targets[0];
                counterResponse.commandExecutables = new BattleCommandResponse.Executable[] { useMP, counter };
            }

            onEnd(response, counterResponse);
        }

        private void UpdateTargetIcon (IBattler currentBattler, BattlerProperty.Direction checkDir, bool isCurrentDir, List<BattlerPointer> targets)
        {
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (battler == currentBattler) { return; }
                BattlerPointer pointer = new BattlerPointer(t, p, b);
                if (targets.Contains(pointer)) {
                    battler.isTargeted = true;
                }
                else {
                    battler.isTargeted = false;
                }
            });
        }

        private bool UpdateTargetIcons (List<BattlerPointer> targets)
        {
            if(_scheduler == null || _scheduler.currentBattler == null) {
                return false;
            }

            IBattler currentBattler = _scheduler.currentBattler;
            UpdateTargetIcon (currentBattler, currentBattler.controller.currentDir, true,targets);

            return false;
        }

        private void UpdateSkillUsable (IBattler battler, List<BattlerPointer> targets)
        {
            int selectedActiveSkillIndex = _player.selector.currentSelectedActiveSkillIndex;

            _player.battleMenu.footerView.SetActionDesc(battler.activeSkills[selectedActiveSkillIndex].master, targets.Count > 0,
                selectedActiveSkillIndex != 0);
        }

        private bool UpdateVisualizer ()
        {
            if (_scheduler != null && _scheduler.currentBattler != null) {
                IBattler battler = _scheduler.currentBattler;
                _visualizer.UpdatePlayerMarker(battler.controller.pos, BattleCharacterController.angleTable[(int)battler.controller.currentDir]);
            }
            return false;
        }

        public IEnumerator OnContinue()
        {
            Debug.Log("OnContinue");
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                battler.controller.UpdateCellPos(battler.controller.cellPos);
            });

            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                var pointer = battler.pointer;
                if (pointer.teamIndex == _player.myTeamIndex) {
                    if (battler.pointer.partyIndex == _player.myPartyIndex) {
                        int x, y;
                        _mapInstance.FindNearestRevivablePoint(battler.moveType, battler.controller.cellPos.x, battler.controller.cellPos.y, out x, out y);

                        battler.Revive(x, y);
                    }
                }
            }, true);
            _scheduler.needOnRevive = true;
            player.serializer.SaveAsJson();
            _scheduler.needOnRevive = false;
            
            yield return CoroutineForEachBattlers(OnReviveBattler);
            onContinueBattle();
        }

        public IEnumerator OnReviveBattler(IBattler battler)
        {
            var pointer = battler.pointer;
            if (pointer.teamIndex == _player.myTeamIndex) {
                if (battler.pointer.partyIndex == _player.myPartyIndex) {
                    if (_scheduler.hasActed(battler.pointer)) {
                        yield return battler.property.continuousStateContainer.Add(battler.pointer, new Game.Battle.Battler.BattlerState(_lua, 138));
                    }
                    else {
                        yield return battler.property.continuousStateContainer.Add(battler.pointer, new Game.Battle.Battler.BattlerState(_lua, 137));
                    }
                    yield return battler.property.continuousStateContainer.Show();
                }
            }
        }

        public void Update ()
        {
            if (_controllerTask.status == TaskStatus.Execute) {
                _controllerTask.Execute();
            }
            _lua.Execute();
            _camera.Update();
            Singleton<BattleEffectController>.instance.Update();
            _visualizer.Update();
        }

        public void Release ()
        {
            _camera.mode = BattleCamera.CameraMode.Stop;
            for (int h = 0; h < _teams.Length; h++) {
                BattleTeam team = _teams[h];
                for (int i = 0; i < team.parties.Count; i++) {
                    BattleParty prt = team.parties[i];
                    for (int j = 0; j < prt.battlers.Count; j++) {
                        prt.battlers[j].Destroy(_controllerTask);
                    }
                }
            }
        }

        public void Destroy ()
        {
            _background.Destroy();

            _camera.Destroy();
            BattleCamera.ResetToDefault();

            _visualizer.Destroy();
            Singleton<BattleEffectController>.instance.Destroy();

            Singleton<BattleSoundPlayer>.instance.UnloadVoices();
        }

        public void RefleshCellObject ()
        {
            var cells = mapInstance.cells;
            for (int i = 0; i < cells.GetLength(0); i++) {
                for (int j = 0; j < cells.GetLength(1); j++) {
                    cells[i, j].SetObjectOn(false);
                }
            }
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                battler.controller.UpdateCellPos(battler.controller.cellPos, scheduler.currentBattler);
            });
        }

        public IEnumerator OnGameWin ()
        {
            Singleton<BattleSoundPlayer>.instance.GetVoicePlayerRandom(_teams[0].parties[0], false).OnWin();
            yield return player.battleMenu.onScreenNotify.ShowWin();
        }
        public IEnumerator OnGameLose ()
        {
            Singleton<BattleSoundPlayer>.instance.GetVoicePlayerRandom(_teams[0].parties[0], false).OnLose();
            yield return player.battleMenu.onScreenNotify.ShowLose();
        }

        public void debugMaxMP ()
        {
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                battler.property.mp = battler.property.maxMP;
            });

        }
        public void debugSetHPRatio (int n, int teamIndex)
        {
            ForEachBattlers((IBattler battler, int t, int p, int b) =>
            {
                if (t == teamIndex) {
                    battler.property.hp = (int)(battler.property.maxHP * (n * 0.01));
                    if (battler.hpBar != null) {
    #if !BATTLE_SERVER
                        battler.hpBar.UpdateStatus(battler.ToStatusData(), true);
    #endif
                    }
                }
            });
            _player.battleMenu.footerView.unitStatusView.UpdateStatus(_scheduler.currentBattler.ToStatusData(), false);
        }
    }
}

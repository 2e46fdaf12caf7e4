/*
 * Runs one stage of a quest as a task. The constructor restores or creates the quest history for
 * an arena, dungeon or normal battle. Goto loads a stage's asset bundle, runs its main Lua script
 * on a fresh VM that can see StageLuaInterface as the global c_sharp, and waits for the background
 * before starting the "onStageEnter" fiber. DoCinema and DoBattle are coroutines that play a
 * cinema or a battle and route back-button and GUI calls through _onBack and _onGUI while they
 * run. Execute drives the internal TaskExecutor, so fibers, queued coroutines and the background
 * advance only while this task is executed.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.CRI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Battle;
using Game.Battle.Effect;
using Game.Cinema;
using Game.Model;
using Game.Scene;
using Game.Stage;
using Game.Studio;
using Master;
using UnityEngine;

namespace Game.Quest
{
	public class StageInstance : ITask
	{
		public enum CinemaTransitType
		{
			None, Battle
		}

        /// <summary>
        /// Owns this stage's subtasks: the Lua fiber conductor, coroutine tasks queued by
        /// ChangeStage, and the loaded background.
        /// </summary>
        private Engine.Common.TaskExecutor _te;
		private string _id;

		private Game.Script.LuaInstance _lua;
		
        private Game.Script.LuaFiberConductor _fiber;

        private NLua.LuaCoroutineFactory _factory;

		private Game.Script.StageLuaInterface _luaInterface;

		private StageDataModel _model;
		
		private Background _bg;

		/// <summary>
		/// Filled by Load with every asset whose name starts with "battle_"; DoBattle looks scripts
		/// up by "battle_" + id + ".lua", so battle 3 reads the key "battle_3.lua".
		/// </summary>
		private Dictionary<string, string> _battleScripts = new Dictionary<string, string>();

		private Game.Battle.BattleRpcFunctionReciever _rpcFunctionReciever;

		private Game.Battle.BattleSetupData _battleSetupData;

		private BattlePlayer _battle_player;

		private System.Action _onClear;

		private System.Action _onRetreat;

		private Game.Stage.CinemaMenuView _cinemaMenu;

		private QuestHistoryDescriptor _questHistory;

		private System.Action _onBack;

		/// <summary>
		/// Created on first registration; the next DoCinema hands its entries to its player and
		/// then empties it.
		/// </summary>
		private Dictionary<int, Game.Studio.Entity> _cinemaProxyDict;

		private System.Action _onGUI;

		/// <summary>
		/// The history source is chosen by which battle is set, checked in order: arena, dungeon,
		/// then normal quest. Saved data is used only when isResume is set and
		/// HasValidLocalSaveData accepts it.
		/// </summary>
		public StageInstance(StageInitializer si)
		{
			_te = new Engine.Common.TaskExecutor();
			_battleSetupData = si.battleSetupData;
			
			_questHistory = null;
			// アリーナ
			if(_battleSetupData.initializeData.arenaBattle != null) {
				// レジューム情報があるなら
				if(_battleSetupData.initializeData.isResume && QuestHistoryDescriptor.HasValidLocalSaveData(_battleSetupData.initializeData.arenaBattle)) {
					_questHistory = QuestHistoryDescriptor.LoadFromJson();
				} else {
					_questHistory = new QuestHistoryDescriptor();
					// Forcing isResume off makes DoBattle call _questHistory.Init instead of
					// keeping restored state.
					_battleSetupData.initializeData.isResume = false;
				}
				_questHistory.Build(_battleSetupData.initializeData.arenaBattle);
			}
			// ダンジョン
			else if(_battleSetupData.initializeData.dungeonBattle != null) {
				// レジューム情報があるなら
				if(_battleSetupData.initializeData.isResume && QuestHistoryDescriptor.HasValidLocalSaveData(_battleSetupData.initializeData.userDungeon)) {
					_questHistory = QuestHistoryDescriptor.LoadFromJson();
				} else {
					_questHistory = new QuestHistoryDescriptor();
					_battleSetupData.initializeData.isResume = false;
				}
				_questHistory.Build(_battleSetupData.initializeData.userDungeon, _battleSetupData.initializeData.dungeonBattle);
			}
			// 通常クエスト
			else {
				// レジューム情報があるなら
				if(_battleSetupData.initializeData.isResume && QuestHistoryDescriptor.HasValidLocalSaveData(_battleSetupData.initializeData.battle)) {
					_questHistory = QuestHistoryDescriptor.LoadFromJson();
				} else {
					_questHistory = new QuestHistoryDescriptor();
					_battleSetupData.initializeData.isResume = false;
				}
				_questHistory.Build(_battleSetupData.initializeData.battle);
			}
			// Reached in every branch, so the built history is stored before any stage is loaded.
			_questHistory.SaveAsJson();

			_rpcFunctionReciever = si.rpcFunctionReciever;

			_luaInterface = new Game.Script.StageLuaInterface(this);
			_cinemaMenu = si.cinemaHUD;
			_onClear = si.onClear;
			_onRetreat = si.onRetreat;
			// The main camera is fetched and activated here and deleted again in Dispose.
			CameraResourceFactory.instance.Get(CameraName.Main);
			CameraResourceFactory.instance.Activate(CameraName.Main);
		}

		public Game.Script.LuaFiberConductor fiber {
			get { return _fiber; }
		}

		public QuestHistoryDescriptor history {
			get { return _questHistory; }
		}

		public void ChangeStage(string stage_id)
		{
            // Queues the stage switch so it runs inside Execute instead of at once.
            _te.AddTask(new Engine.Platforms.Unity.CoroutineTask(Goto(stage_id), 0));
		}

		public IEnumerator Goto(string stage_id)
		{
			
			// _lua is null only before the first Goto, so the first call skips tearing down a
			// previous stage.
			if (_lua != null){
				_te.RemoveTask(_fiber);
				Dispose();
			}
			if(_model != null){
				// _id still holds the previous stage here, so this unloads the old bundle, e.g.
				// "stage_" + old id.
				AssetPool.instance.Unload("stage_" + _id);
				StageAssetDownloader.instance.Unload();
			}
			
			_id = stage_id;

			_lua = new Game.Script.LuaInstance();
			// Bound before Load runs main.lua, so top-level script code can already call c_sharp.
			_lua._vm["c_sharp"] = _luaInterface;
            _factory = new NLua.LuaCoroutineFactory(_lua._vm);

			_fiber = new Game.Script.LuaFiberConductor(_lua, _factory);
			// The fiber is added to _te before Load, so Lua fibers start running as soon as the
			// next Execute comes.
			_te.AddTask(_fiber);

			var load = Load();
			while (load.MoveNext())
			{
				yield return load.Current;
			}

			var bg = SetupBackground();
			while (bg.MoveNext()) {
				yield return bg.Current;
			}

			// Started only after the background is in place, so onStageEnter runs against a fully
			// loaded stage.
			_fiber.AddFiber("onStageEnter", null);
		}

		/// <summary>
		/// Needs _lua to exist, since main.lua is run in its VM under the chunk name "main"; the
		/// stage model comes from the "description" text asset of the same bundle.
		/// </summary>
		private IEnumerator Load(){

			AssetRequester req = new AssetRequester();
			req.Add("stage_" + _id);
			var ie = req.Request();
			while (ie.MoveNext())
			{
				yield return ie.Current;
			}

			_model = new Game.Model.StageDataModel();

			var assets = AssetPool.instance.Fetch("stage_" + _id).assets;
			_model.BuildFromJson((assets["description"] as TextAsset).text);
			_lua._vm.DoString((assets["main.lua"] as TextAsset).text, "main");

			// Emptied first so only the current stage's battle scripts remain.
			_battleScripts.Clear();
			foreach(var bs in assets) {
				if(bs.Key.StartsWith("battle_")) {
					_battleScripts.Add(bs.Key, bs.Value.ToString());
				}
			}
		}

		private IEnumerator SetupBackground() {
			// Background.Load reports completion through the callback, so _bg stays null until it
			// fires. Dispose clears _bg, so a later Goto waits for its own new background.
			Background.Load(_model.mapBundleName, _model.skyboxMaterialName, (float)_model.height, _model.mapList, _model.propsList, (Background obj) => { _bg = obj; });
			while(_bg == null) {
				yield return null;
			}
			// Added to _te only after it exists, so the background is executed together with the
			// stage's other tasks.
			_te.AddTask(_bg);
		}

		/// <summary>
		/// Most steps check their field first, so this can run after a partial Goto; the contents
		/// manager and the main camera are released unconditionally.
		/// </summary>
		public void Dispose()
		{
			ContentsManager.instance.Dispose();
			Debug.Log(ContentsManager.instance.ToString());
			if(_bg != null) {
				Background.Fetch().Destroy();
				Background.Unload();
				_bg = null;
			}
			if (_factory != null)
			{
				_factory.Dispose();
			}
			if (_lua != null)
			{
				_lua.Dispose();
			}
			if (_model != null)
			{
				AssetPool.instance.Unload("stage_" + _id);
				StageAssetDownloader.instance.Unload();
			}
			if(_rpcFunctionReciever != null) {
				GameMain.instance.rpcFunctionReciever.RemoveFunctionReciever(_rpcFunctionReciever);
			}
			CameraResourceFactory.instance.Delete(Studio.CameraName.Main);
		}

		public void StageEnd() {
			_onClear();
		}

		public int priority { get; private set; }
		/// <summary>
		/// Always Execute, so this task never reports completion by itself.
		/// </summary>
		public Engine.Common.TaskStatus status { get { return Engine.Common.TaskStatus.Execute; } }

		public void Execute()
		{
			_te.Execute();
		}

		/// <summary>
		/// Forwards to whichever handler is current: the cinema menu during DoCinema, the battle
		/// player during DoBattle, nothing otherwise.
		/// </summary>
		public void OnBack() {
			if(_onBack != null) {
				_onBack();
			}
		}

		public bool forceSkip { get; set; }

		public void RegistCinemaProxy(int index, Game.Studio.Entity entity) {
			if(_cinemaProxyDict == null) {
				_cinemaProxyDict = new Dictionary<int, Game.Studio.Entity>();
			}
			// Removing first lets a repeated index replace the old entity instead of making Add
			// throw ArgumentException.
			if(_cinemaProxyDict.ContainsKey(index)) {
				_cinemaProxyDict.Remove(index);
			}
			_cinemaProxyDict.Add(index, entity);
		}

		public IEnumerator DoCinema(string cinema_script_name, Vector3 offset) {
			List<string> list = new List<string>();
			list.Add(cinema_script_name);
			// A single name is wrapped in a list and played with no special transit.
			yield return DoCinema(list, offset, CinemaTransitType.None);
		}

		public IEnumerator DoCinema(List<string> cinema_script_name, Vector3 offset, CinemaTransitType transitType = CinemaTransitType.None) {

			// Once the history reads Started or Failed, such as a resumed battle, cinemas are
			// skipped.
			if(CheckBattleStarted() || CheckBattleFailed()) {
				yield break;
			}

			bool isFinished = false;

			CinemaPlayer cinema_player = new CinemaPlayer(offset, 0f);

			//レジストされているプロキシエンティティの分をプレイヤーに渡す
			if(_cinemaProxyDict != null) {
				foreach(int key in _cinemaProxyDict.Keys) {
					cinema_player.RegistProxyEntity(key, _cinemaProxyDict[key]);
				}
				// Proxies are single-use: after this player takes them, a later cinema needs new
				// registrations.
				_cinemaProxyDict.Clear();
			}

			for (int i = 0; i < cinema_script_name.Count; i++) {
				// Changes the caller's list in place, e.g. "intro" becomes "intro.lua".
				cinema_script_name [i] = cinema_script_name [i] + ".lua";
			}
				
			Game.Scene.ScreenLock.ShowLoading();
			CameraExtension.Set16v9HorizontalFoV (CameraResourceFactory.instance.Get (CameraName.Main).camera, 60.0f);

			cinema_player.Initialize(
				cinema_script_name,
				() => {
					// 120630 要求 : シネマ起動時のトランジッションを強制的に変更するための分岐
					if (transitType == CinemaTransitType.None) {
						cinema_player.EndFade ();
					}

					_cinemaMenu.Init(
						cinema_player,
						transitType == CinemaTransitType.None,
						_battleSetupData.hasCleared || forceSkip
					);
						
					_onBack = () => {
						_cinemaMenu.OnBack();
					};

					ScreenFade.instance.Fade (true, 0.0f, null, 5100);

					ImageEffectScreenColor.instance.fadeColor = Color.black;
					ImageEffectScreenColor.instance.StartAnimation(1, 0, null);
					ImageEffectScreenColor.instance.StartAnimation(0, Constants.screenTransitDuration, null);

					Game.Scene.ScreenLock.Hide();

					cinema_player.StartScript(() => {
						// With a Battle transit the battle fade is started at 1.0 and left paused
						// when the script ends.
						if(transitType == CinemaTransitType.Battle) {
							BattleImageEffectFade.instance.StartAnimation(1.0f);
							BattleImageEffectFade.instance.Pause();
						}
							
						_onBack = null;
						DialogStack.instance.Wipe();
						
						cinema_player.Dispose();
						// Ends the wait loop below; _onBack is cleared first so back presses stop
						// reaching the disposed menu.
						isFinished = true;
					});

				}
			);

			// The cinema player is advanced by this loop, not by _te.
			while (!isFinished) {
				cinema_player.Execute();
				yield return null;
			}

			_cinemaMenu.Dispose();

			ContentsManager.instance.Dispose();
			Debug.Log(ContentsManager.instance.ToString());
		}

		public IEnumerator DoBattle(int battle_id) {

			if(CheckBattleFailed()) {
				yield break;
			}

			ScreenLock.ShowLoading();

			// Stays at its default when the master data has no entry, and then no BGM is played.
			Master.Entity.Bgm bgm = default(Master.Entity.Bgm);
			if(_questHistory.isQuest) {
				if(Master.Quests.Dictionary.ContainsKey(_battleSetupData.initializeData.battle.quest_id)) {
					bgm = Master.Quests.Dictionary[_battleSetupData.initializeData.battle.quest_id].bgm_id;
				}
			} else if(_questHistory.isArena) {
				if(Master.ArenaSpecs.Dictionary.ContainsKey(_battleSetupData.initializeData.arenaBattle.arena_spec_id)) {
					bgm = Master.ArenaSpecs.Dictionary[_battleSetupData.initializeData.arenaBattle.arena_spec_id].bgm_id;
				}
			} else if(_questHistory.isDungeon && Master.DungeonFloors.Dictionary.ContainsKey(_battleSetupData.initializeData.dungeonBattle.floor_id)) {
				bgm = Master.DungeonFloors.Dictionary[_battleSetupData.initializeData.dungeonBattle.floor_id].bgm_id;
			}
			if(bgm > 0) {
				Engine.Sound.SoundPlayer.instance.PlayBgm("bgm", bgm.ToString(), 1, 0);
			}

			// バトルSE読み込み
			yield return CriLoader.instance.LoadCueSheet("se_battle");
			// フレームレートを制限
			var prevFrameRate = Application.targetFrameRate;
			// The previous rate is restored at the end of DoBattle.
			Application.targetFrameRate = 30;

			ImageEffectDoF.instance.enable = false;
			ImageEffectBlur.instance.enable = false;

			BattleDescription desc = null;
			foreach(var tmp in _model.battleList){
				if(battle_id == tmp.id){
					desc = tmp;
					break;
				}
			}

			// The map's X comes from rect.x and its Z from rect.y.
			var offset = new Vector3(desc.rect.x, 0, desc.rect.y);
            var mapWidth = desc.rect.w;
            var mapHeight = desc.rect.h;

			_battleSetupData.history = _questHistory;
            _battleSetupData.mapCellDesc = new BattleMapCellDescription(offset, mapWidth, mapHeight);
			// Cell data is used only when it covers the whole map, e.g. 48 entries for an 8 by 6
			// map; otherwise every cell gets type 1.
			if (desc.cells != null && desc.cells.Length == mapWidth * mapHeight) {
				_battleSetupData.mapCellDesc.cellTypes = desc.cells;
			} else {
				Debug.Log("通行設定データは見つからなかったか不正だったので全てID==1で設定します");
				_battleSetupData.mapCellDesc.cellTypes = new int[mapWidth * mapHeight];

				for (int i = 0; i < _battleSetupData.mapCellDesc.cellTypes.Length; ++i) {
					_battleSetupData.mapCellDesc.cellTypes [i] = 1;
				}
			}
			_battleSetupData.placementData = new BattlerPlacementData();

			//カメラ、ライトのセットアップ
			_battleSetupData.SetupRenderer();

			//席順レイアウト
            if (_battleSetupData.room == null) {
				// Players are placed on side 0 in list order, and each layout is made relative to
				// the rect origin: a layout at (12,7) with the rect at (10,5) becomes (2,2).
				int index = 0;
				foreach(var layout in desc.playerPositionList){
					_battleSetupData.placementData.AddPlacement(0, index, 0, 0, (int)(layout.x - desc.rect.x), (int)(layout.y - desc.rect.y), (float)layout.ori._angle);
					++index;
				}

				List<int> registeredEnemy = new List<int>();
				foreach(var layout in desc.enemyList){
					// Several layouts with the same enemy index place that enemy once, at its
					// first layout.
					if(registeredEnemy.Contains(layout.enemy.index)){
						continue;
					}
					_battleSetupData.placementData.AddPlacement(1, layout.enemy.index, 1, 0, (int)(layout.layout.x - desc.rect.x), (int)(layout.layout.y - desc.rect.y), (float)layout.layout.ori._angle);
					registeredEnemy.Add(layout.enemy.index);
				}
			} else {
				Debug.LogError("ぐぬぬ");
			}

			// レジュメじゃない新規バトルの情報初期化
			if(!_battleSetupData.initializeData.isResume) {
				// A resumed battle keeps the history as loaded; only a new battle resets it.
				_questHistory.Init(_battleSetupData);
			}
			if(_questHistory.battleStatus == QuestHistoryDescriptor.QuestBattleStatus.NotFightYet) {
				// Saved at once, and from here CheckBattleStarted makes DoCinema skip.
				_questHistory.battleStatus = QuestHistoryDescriptor.QuestBattleStatus.Started;
				_questHistory.SaveAsJson();
			}

			bool isBattleEnd = false;

			_battleSetupData.areaList = _model.areaList;
			// Throws KeyNotFoundException if the stage has no script for this battle id.
			_battle_player = new BattlePlayer(_battleScripts["battle_" + battle_id + ".lua"],
				_battleSetupData, _battleSetupData.room, _rpcFunctionReciever,() => {
					ImageEffectScreenColor.instance.StartAnimation(0, Constants.screenTransitDuration, null);
					Game.Scene.ScreenLock.Hide();
				}, (isCleared) => {
					// history is the same object as _questHistory, assigned above.
					_battleSetupData.history.battleStatus = isCleared ? QuestHistoryDescriptor.QuestBattleStatus.Cleared : QuestHistoryDescriptor.QuestBattleStatus.Failed;
					isBattleEnd = true;
				});

			_onBack = () => {
				_battle_player.OnBack();
			};
				
			_onGUI = () => {
				_battle_player.OnGUI();
			};

			while(!isBattleEnd) {
				_battle_player.Update();
				yield return null;
			}

			// Cleared on a normal end, so CleanupResource treats a remaining player as an abnormal
			// end.
			_battle_player = null;
			_onBack = null;
				
			// 出現しているダイアログは全て消す
			DialogStack.instance.Wipe();
			// Waits for the fade-out before unloading battle sounds.
			yield return ScreenFade.instance.StartFade(false, Constants.screenTransitDuration, null, 5100);

			// バトルSEアンロード
			CriLoader.instance.UnloadCueSheet("se_battle", false);

			_onGUI = null;

			ContentsManager.instance.Dispose();
			Debug.Log(ContentsManager.instance.ToString());

			// フレームレート解除
			Application.targetFrameRate = prevFrameRate;

			// Cleared so any later battle in this stage starts with fresh history.
			_battleSetupData.initializeData.isResume = false;
		}

		private bool CheckBattleStarted() {
			return _questHistory.battleStatus == QuestHistoryDescriptor.QuestBattleStatus.Started;
		}

		private bool CheckBattleFailed() {
			return _questHistory.battleStatus == QuestHistoryDescriptor.QuestBattleStatus.Failed;
		}

		public IEnumerator CleanupResource(){
			// The player is non-null only when DoBattle never reached its end; the player is
			// destroyed, then the coroutine waits until the error dialog is dismissed.
			if(_battle_player != null) {
				Debug.LogError("バトルが異常終了した");
				yield return _battle_player.Destroy(false);
				_battle_player = null;

				bool ok = false;
				DialogStack.instance.PushGenericNotify (
					"エラー",
					"不明なエラーが発生しました",
					(result) =>
					{
						DialogStack.instance.Pop (1);
						ok = true;
					}
				);
				while (!ok) {
					yield return null;
				}
			}


			ContentsManager.instance.ReleaseAll();
			ContentsManager.instance.Dispose();
		}

		public void OnGUI() {
			// Non-null only while DoBattle runs, so GUI drawing is forwarded just to the battle
			// player.
			if(_onGUI != null) {
				_onGUI();
			}
		}
	}


}

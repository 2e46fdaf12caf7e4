/*
 * Runs a battle stage as one scene in the scene tree. OnLoad reads the battle arguments, builds a
 * StageInstance and steps it into the requested stage. OnArrive hands the stage to a TaskExecutor
 * that Update drives every frame, and OnUnload disposes it. On clear or retreat, the stage
 * callbacks put resource cleanup and then a scene change on a serial queue, also driven from
 * Update. The next scene is chosen from the path this scene was entered from, with a fallback
 * picked by battle kind.
 */
using Game.Battle;
using Game.Model;
using Game.Quest;
using Game.Studio;
using Game.Stage;
using Game.Scene.Battle;
using Engine.Platforms.Unity;
using Engine.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;
using Engine.Platforms.Unity.CrossPlatformInput;
using SceneTree;
using Engine.Common;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace Game.Scene
{
	// クエストシーン
	public class StageScene : SceneObject
	{
		// セルを表示するかどうか
		[SerializeField]
		private bool showCell;
		[SerializeField]
		private Vector3 offset;

		[SerializeField]
		private Material cellMaterial;
		[SerializeField]
		private Material gridMaterial;

		[SerializeField]
		private Material[] skillMaterials;
		[SerializeField]
		private Material[] autoSkillMaterials;
        [SerializeField]
        private Material[] outlineMaterials;
        [SerializeField]
        private Material[] outlineBuffMaterials;
        [SerializeField]
        private Material[] outlineDebuffMaterials;
        [SerializeField]
		private Material[] warningMaterials;
		[SerializeField]
		private Material[] areaMaterials;
		[SerializeField]
		private GameObject playerMarker;
		[SerializeField]
		private AnimationCurve playerMarkerCurve;

		[SerializeField]
		BattleView _battleMenu;
		[SerializeField]
		CinemaMenuView _cinemaMenu;

		IVirtualPad _virtualPad;
		Camera _camera;

		StageInstance _stage;
		string _stageId;

		SceneRequest _scene_request;

		SerialExecutableTask _serialTasks = new SerialExecutableTask();
		TaskExecutor task = new TaskExecutor();

		/// <summary>
		/// Set in OnLoad from the kind of battle, and stays null when none of battle, arenaBattle
		/// or dungeonBattle is set. OnBackScene only reads it when the entry path matched none of
		/// its fixed cases.
		/// </summary>
		string nextScenePath;

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
            // Loading waits for Resources.UnloadUnusedAssets to finish, checking once per frame.
            AsyncOperation ao = Resources.UnloadUnusedAssets();
            while (!ao.isDone) yield return null;

            Singleton<SoundPlayer>.instance.StopBgm(0);

            // If the stage asset download failed, loading stops here with a black background and
            // an error dialog. Closing the dialog wipes every dialog and goes to /BackToTitle.
            // _stage stays null on this path, which OnBack, OnGUI and OnUnload check for.
            if (Singleton<Game.Stage.StageAssetDownloader>.instance.error)
			{
                UICameraSet.EnableUI(true);

                SingletonBehaviour<BgView>.instance.Show("bgBlack");
                SingletonBehaviour<ScreenFade>.instance.Fade(true, Constants.screenTransitDuration);
                SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushGenericNotify("エラー", "ゲームデータのダウンロードに失敗しました", obj =>
                {
                    SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Wipe();
                    SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/BackToTitle");
                });
                Singleton<Game.Stage.StageAssetDownloader>.instance.Unload();
				yield break;
			}
			_scene_request = scene_request;

			// Arguments are read by position in a fixed order: room, RPC receiver, initialize
			// data, stage id, cleared flag. The first three use as and become null on a type
			// mismatch, while the string and bool casts throw instead.
			int argIndex = 0;
			BattleRoom room = scene_request.args[argIndex++] as BattleRoom;
            BattleRpcFunctionReciever rpcFunctionReciever = scene_request.args[argIndex++] as BattleRpcFunctionReciever;
            BattleInitializeData initData = scene_request.args[argIndex++] as BattleInitializeData;
			_stageId = (string)scene_request.args[argIndex++];
			bool hasCleared = (bool)scene_request.args[argIndex++];

			var root = GetComponentInParent<UIRoot>();
			_camera = root.GetComponentInChildren<Camera>();
			_virtualPad = VirtualPad.Create(_camera, gameObject, default(Quaternion));

			BattleSetupData battle_setup_data = new BattleSetupData();

			battle_setup_data.room = room;
			battle_setup_data.virtualPad = _virtualPad;
			battle_setup_data.battleMenu = _battleMenu;

			battle_setup_data.RegistResource(cellMaterial, gridMaterial,
				 skillMaterials, autoSkillMaterials, outlineMaterials, outlineBuffMaterials, outlineDebuffMaterials,
				 warningMaterials, areaMaterials,
				 playerMarker, playerMarkerCurve);

			battle_setup_data.initializeData = initData;
			battle_setup_data.hasCleared = hasCleared;

			// Only the first non-null of battle, arenaBattle and dungeonBattle is used, checked in
			// that order. It supplies units and enemies and sets nextScenePath, and only a quest
			// battle carries a drop table. If all three are null, units and enemies keep whatever
			// BattleSetupData starts with.
			if(initData.battle != null) 
			{
				battle_setup_data.units = initData.battle.units;
				battle_setup_data.enemies = initData.battle.enemies;
				battle_setup_data.drop_table = initData.battle.drop_table;
                nextScenePath = "../QuestResult";
            }
            else if(initData.arenaBattle != null)
			{
				battle_setup_data.units = initData.arenaBattle.units;
				battle_setup_data.enemies = initData.arenaBattle.enemies;
				battle_setup_data.drop_table = null;
                nextScenePath = "/Arena/ArenaResult/";
            }
            else if(initData.dungeonBattle != null)
            {
                battle_setup_data.units = initData.dungeonBattle.units;
                battle_setup_data.enemies = initData.dungeonBattle.enemies;
                battle_setup_data.drop_table = null;
                nextScenePath = "/Battle/DungeonFloorResult/";
            }
            
            Singleton<ContentsManager>.instance.ReleaseAll();
            Singleton<ContentsManager>.instance.Dispose();

            StageInitializer _si = new StageInitializer();

			_si.battleSetupData = battle_setup_data;
			_si.rpcFunctionReciever = rpcFunctionReciever;
			_si.cinemaHUD = _cinemaMenu;
			_si.onClear = OnQuestClear;
			_si.onRetreat = OnQuestRetreat;

			_stage = new StageInstance(_si);
			// The stage's Goto coroutine is stepped by hand and each yielded value is passed up,
			// so the scene loader waits until the stage has finished entering _stageId.
			IEnumerator start = _stage.Goto(_stageId);
			while (start.MoveNext()) yield return start.Current;
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			Debug.Log("Stage ARRIVE");

			SingletonBehaviour<HeaderView>.instance.SetActive(false);
			SingletonBehaviour<FooterView>.instance.SetActive(false);

			// From here the shared executor drives the stage through Update, and OnUnload removes
			// it again.
			task.AddTask(_stage);

			// 演習開始時にスクリーンカラーを回す
			Singleton<ImageEffectScreenColor>.instance.fadeColor = Color.black;
			Singleton<ImageEffectScreenColor>.instance.StartAnimation(1f, 0f, null);

			yield break;
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
            Singleton<SoundPlayer>.instance.StopBgm(0);
            yield break;
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			// The stage is disposed and taken off the executor before the screen fade and color
			// animation are reset.
			if (_stage != null)
				_stage.Dispose();
			task.RemoveTask(_stage);

            SingletonBehaviour<ScreenFade>.instance.Fade(false, 0f);

			Singleton<ImageEffectScreenColor>.instance.fadeColor = Color.black;
			Singleton<ImageEffectScreenColor>.instance.StartAnimation(1f, 0f, null);

			yield break;
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		public override void OnBack()
		{
			if (_stage != null)
				_stage.OnBack();
		}

		// The serial queue is run here, not held in task: an executor drops a queue while it is
		// empty, and clear or retreat callbacks fill it later.
		void Update()
		{
			_serialTasks.Execute();
			if (task != null) task.Execute();
		}

		void OnGUI()
		{
			if (_stage != null)
				_stage.OnGUI();
		}

		/// <summary>
		/// Checks the entry path in this order. Debug quest select goes to /Title without history,
		/// and the root path returns to / with the stage history. Arena load goes to the arena
		/// result, and any path containing /DungeonFloorSelect/ goes to the dungeon floor result.
		/// Anything else uses nextScenePath, or ../QuestResult when that is null. For example,
		/// entering from /Arena/ArenaLoad/ reaches /Arena/ArenaResult/ before nextScenePath is
		/// looked at.
		/// </summary>
		IEnumerator OnBackScene()
		{
			if (_scene_request.fromPath == "/Debug/QuestSelect/")
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Title");
			else if (_scene_request.fromPath == "/") {
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/", _stage.history);
            }
            else if (_scene_request.fromPath == "/Arena/ArenaLoad/")
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Arena/ArenaResult/", _stage.history);
            else if (_scene_request.fromPath.Contains("/DungeonFloorSelect/"))
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Battle/DungeonFloorResult/", _stage.history);
            else if (nextScenePath != null)
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto(nextScenePath, _stage.history);
			else
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("../QuestResult", _stage.history);

            yield break;
		}

		#region 各コールバック

		/// <summary>
		/// The serial queue runs CleanupResource before OnBackScene, so the scene change starts
		/// only after the stage's resources are cleaned up.
		/// </summary>
		void OnQuestClear()
		{
			// クエストクリアした
			_serialTasks.AddTask (
				new CoroutineTask (_stage.CleanupResource())
			);
			_serialTasks.AddTask (
				new CoroutineTask (OnBackScene())
			);
		}

		/// <summary>
		/// A retreat takes the same cleanup-then-leave sequence as a clear; only the stage callback
		/// that triggers it differs.
		/// </summary>
		void OnQuestRetreat()
		{
			_serialTasks.AddTask (
				new CoroutineTask (_stage.CleanupResource())
			);
			_serialTasks.AddTask (
				new CoroutineTask (OnBackScene())
			);
		}

		#endregion

	}
}

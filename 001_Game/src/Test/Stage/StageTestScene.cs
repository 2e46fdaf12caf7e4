/*
 * Test scene that boots just enough of the game to start a single-player battle from inspector
 * data. OnLoad prepares prefs, sound, CSV masters, an enemy master built from the enemyMaster
 * list, the asset bundle manifest, the master tables and the asset groups battles need. OnArrive
 * first shows a stats dialog when a previous battle's QuestHistoryDescriptor comes back as the
 * first scene argument. It then builds an arena, dungeon or normal quest battle and starts it
 * through a SingleQuestRoom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game;
using Game.MasterLegacy;
using Game.Quest;
using Game.Scene;
using Game.Studio.Voice;
using Master.Entity;
using Network.Api;
using SceneTree;
using UnityEngine;

namespace Test.Stage
{
	public class StageTestScene : SceneObject
	{
		TaskExecutor _executor;

		public List<BattleUnit> units;
		public List<BattleUnit> enemies;
		public List<Master.Entity.Enemy> enemyMaster;
		public string stageName;
		public int questId;

		public int dungeonId = 0;
		public int arenaId = 0;

		/// <summary>
		/// Lists the indices of true entries, each followed by a space: {true, false, true} gives
		/// "0 2 ".
		/// </summary>
		private string BoolJoin(bool[] src)
		{
			string retval = string.Empty;

			for (var i = 0; i < src.Length; i++)
			{
				if (src[i])
				retval += $"{i} ";
			}

			return retval;
		}

		/// <summary>
		/// Writes each value followed by a space: {3, 5} gives "3 5 ", and an empty array gives an
		/// empty string.
		/// </summary>
		private string IntJoin(int[] src)
		{
			string retval = string.Empty;

			for (var i = 0; i < src.Length; i++)
			{
				retval += $"{src[i]} ";
			}

			return retval;
		}
		
		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			_executor = new TaskExecutor();
			

			Engine.Platforms.Unity.Prefs.Load();

			yield return Singleton<Engine.Sound.SoundPlayer>.instance.Initialize();

			var loader = new Master.Util.CSVToMasterLoader();
			loader.Load("default");
			
			// Replaces the enemy master with the inspector list; for duplicate ids the first entry
			// wins in the dictionary, while the list keeps all of them.
			Master.Enemies.List = enemyMaster;
			Master.Enemies.Dictionary = new Dictionary<int, Enemy>();
			foreach (var enemy in Master.Enemies.List)
			{
				if (!Master.Enemies.Dictionary.ContainsKey(enemy.id))
					Master.Enemies.Dictionary.Add(enemy.id, enemy);
			}
			
			var loaded = false;
			Singleton<AssetPool>.instance.LoadManifest(Game.Constants.bundleManifestFileName,
				(res) =>
				{
					loaded = true;
				},
				(err) =>
				{
					
				}
			);
			// Polls each frame until the manifest success callback sets loaded.
			while (!loaded)
			{
				yield return null;
			}
			
			
			yield return Singleton<MasterHolder>.instance.LoadMasters();

			var req = new AssetRequester();
			req.Add("ai_behaviour");
			req.Add("battle");
			req.Add("common");
			req.Add("skill_command");
			req.Add("skill_condition");
			req.Add("state");
			req.Add("think");
			req.Add("cutscene");
			req.Add("chara_icon");
			req.Add("common_icon");
			req.Add("equipment_icon");
			req.Add("item_icon");
			req.Add("areas_flag");
			req.Add("effect_unit");
			req.Add("voice_manifest");

			yield return req.Request();

			if(req.assets.ContainsKey("voice_manifest"))
			{
				var voiceManifest = req.assets["voice_manifest"].asset as VoiceManifest;
				// When the asset exists but is not a VoiceManifest, an empty initialised manifest
				// is installed so the holder is still set.
				if(null == voiceManifest)
				{
					Debug.LogWarning("null voice_manifest");
					var manifest = ScriptableObject.CreateInstance<VoiceManifest>();
					manifest.Init();
					VoiceManifestHolder.Set(manifest);
				}
				else
				{
					VoiceManifestHolder.Set(voiceManifest);
				}
			}
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			if (0 < scene_request.args.Count)
			{
				// The first argument is cast directly, so any other type there throws
				// InvalidCastException.
				var result = (QuestHistoryDescriptor) scene_request.args[0];

				var text = string.Empty;
				text += $"ターン数 : {result.turnCount}\n";
				text += $"コンテニュー回数 : {result.continueCount}\n";
				text += $"死亡ユニット : {BoolJoin(result.unitRetires)}\n";
				text += $"スキル使用回数 : {IntJoin(result.useActiveSkillCount)}\n";
				text += $"撃破エネミー : {BoolJoin(result.enemyRetires)}\n";
				text += $"受けたダメージ合計 : {result.totalRecievedDamages}\n";
				text += $"オーバーキル回数 : {result.overkilledCount}\n";
				text += $"アクティブスキルトドメ回数 : {result.killEnemiesWithAciveSkills}\n";

				UICameraSet.EnableUI(true);

				bool done = false;

				SingletonBehaviour<ScreenFade>.instance.Fade(true, 0f, null, 5100);
				SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushGenericNotify("STAT",
					text, (res) =>
					{
						SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop();
						done = true;
					});

				// Holds the arrival coroutine until the dialog's callback pops it, so the battle
				// starts only after the stats are dismissed.
				while (!done)
				{
					yield return null;
				}
			}

			// Arena takes precedence: dungeonId is used only when arenaId is 0 or less, and a
			// plain quest only when both are.
			if (0 < arenaId)
			{
				var arenaResult = new UserArenaBattle();

				arenaResult.arena_battle_id = 0;
				arenaResult.arena_spec_id = arenaId;
				arenaResult.stage_id = stageName;
				arenaResult.units = player_units();
				arenaResult.enemies = enemy_units();

				var room = new SingleQuestRoom(_executor, stageName, true, false, new Game.Model.Proxy.QuestClearConditionProxy(0), "/Stage");
				room.SetArenaBattle(arenaResult);
				room.SendGameStart();
			}
			else if (0 < dungeonId)
			{
				var dungeonResult = new UserDungeon();
				dungeonResult.retires = new bool[5];

				var dungeonBattle = new DungeonBattle();
				dungeonBattle.units = player_units();
				dungeonBattle.enemies = enemy_units();
				dungeonBattle.floor_id = dungeonId;

				// Throws KeyNotFoundException if the dungeon id has no floor in master data; the
				// floor supplies three clear and three defeat conditions.
				var floor = Master.DungeonFloors.Dictionary[dungeonId];
				
				var dungeonCondition = new Game.Model.Proxy.QuestClearConditionProxy(0,
					floor.floor_clear_condition_1_type,
					floor.floor_clear_condition_1_param,
					floor.floor_clear_condition_1_flavor,
					floor.floor_clear_condition_2_type,
					floor.floor_clear_condition_2_param,
					floor.floor_clear_condition_2_flavor,
					floor.floor_clear_condition_3_type,
					floor.floor_clear_condition_3_param,
					floor.floor_clear_condition_3_flavor,
					floor.floor_defeat_condition_1_type,
					floor.floor_defeat_condition_1_param,
					floor.floor_defeat_condition_1_flavor,
					floor.floor_defeat_condition_2_type,
					floor.floor_defeat_condition_2_param,
					floor.floor_defeat_condition_2_flavor,
					floor.floor_defeat_condition_3_type,
					floor.floor_defeat_condition_3_param,
					floor.floor_defeat_condition_3_flavor);
				
				var room = new SingleQuestRoom(_executor, stageName, true, false, dungeonCondition, "/Stage");
				room.SetDungeonBattle(dungeonResult, dungeonBattle);
				room.SendGameStart();
			}
			else
			{
				var results = new UserBattle();

				results.battle_id = 0;
				results.quest_id = questId;
				results.units = player_units();
				results.enemies = enemy_units();
				// Fills all 32 drop slots with new, empty RewardItem objects.
				results.drop_table = new RewardItem[32];
				for (var i = 0; i < 32; i++)
				{
					results.drop_table[i] = new RewardItem();
				}

				var quest = Master.Quests.GetById(questId);
				
				// An unknown quest id falls back to a clear-condition proxy built from 0.
				var room = new SingleQuestRoom(_executor, stageName, true, false, quest != null ? new Game.Model.Proxy.QuestClearConditionProxy(quest) : new Game.Model.Proxy.QuestClearConditionProxy(0), "/Stage");
				room.SetBattle(results);
				room.SendGameStart();
			}
		}

		void Update()
		{
			// Each frame runs the tasks on the executor handed to SingleQuestRoom.
			if (_executor != null)
			{
				_executor.Execute();
			}
		}

		/// <summary>
		/// Copies the first five inspector units, storing null for missing units or unit_id 0;
		/// units must hold at least five entries or the indexing throws.
		/// </summary>
		private BattleUnit[] player_units()
		{
			BattleUnit[] player_units = new BattleUnit[5];

			for (int unit = 0; unit < 5; ++unit)
			{
				if (units[unit] == null || units[unit].unit_id == 0)
				{
					player_units[unit] = null;
				}
				else
				{
					player_units[unit] = units[unit];
				}
			}

			return player_units;
		}

		private BattleUnit[] enemy_units()
		{
			// Applies the same rule to 32 enemy slots, so enemies needs at least 32 entries.
			BattleUnit[] enemy_units = new BattleUnit[32];

			for (int enemy = 0; enemy < 32; ++enemy)
			{
				if (enemies[enemy] == null || enemies[enemy].unit_id == 0)
				{
					enemy_units[enemy] = null;
				}
				else
				{
					enemy_units[enemy] = enemies[enemy];
				}
			}

			return enemy_units;
		}
	}
}

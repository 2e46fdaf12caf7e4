using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Game.Battle;
using Game.Model;
using Game.Stage;
using Game.Studio;

using Network.Api;

namespace Game.Stage
{
	// ステージアセットテーブルを作る
	// 登録リストを元にダウンロードフローに転送、ダウンロード済みアセットをロード
	public class StageAssetDownloader : Singleton<StageAssetDownloader>
	{
		// Elements
		private string							_stageName;

		// References
		private List<string>					_unitAssetNames;
		private List<string>					_stageAssetNames;
		private List<string>					_scriptAssetNames;
		private List<string>					_shadedEffectUnitNames;

		// Status
		private bool							_error;
		private	bool							_ready;		// When caching process is done

		// Asset Entity
		private Engine.Common.IAsset			_stageAsset;
		private StageDataModel					_stage;		


		private StageAssetDownloader() : base()
		{
			_unitAssetNames = new List<string>();
			_stageAssetNames = new List<string>();
			_scriptAssetNames = new List<string>();
			_shadedEffectUnitNames = new List<string>();
		}

		private IEnumerator _LoadStage()
		{
			Engine.Platforms.Unity.Asset.IAssetInstaller installer = AssetInstaller.instance;
			installer.Prepare(new List<string>{_stageName});
			yield return AssetInstaller.instance.Download(Constants.assetBundlePath + Constants.platform);

			_stageAsset = null;
			AssetPool.instance.Load(_stageName, delegate(Engine.Common.IAsset obj){_stageAsset = obj;});

			while (_stageAsset == null)			// ロード完了待ち
				yield return null;

			if (_stageAsset.assets.ContainsKey("description"))
			{
				TextAsset descriptionTextAsset = _stageAsset.assets["description"] as TextAsset;

				_stage = new StageDataModel();
				_stage.BuildFromJson( descriptionTextAsset.text );
			}
		}

		private void _AppendBattleUnitAssets(BattleUnit unit)
		{
			if (unit == null)
				return;

			if (unit.unitMaster == null)
				return; 

			UnitAssetDescripter descripter = new UnitAssetDescripter(unit.unitMaster);

			_unitAssetNames.AddRange(descripter.ReferencedAssetNameList());
		}

		private void _AppendOtherEffectAssets()
		{
			_shadedEffectUnitNames.AddRange( Master.UnitStates.AllRecieverVfxAssetName() );

			_shadedEffectUnitNames.AddRange( Master.Enemies.AllDeathVfxAssetName() );
		}

		private void _AppendSharedAssets()
		{
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_hit_ph_001");
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_hit_mg_001");
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_hit_ph_003");
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_hit_mg_003");
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_hit_blo_ph_001");
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_hit_aus_cu_001");
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_powercharge");
			_shadedEffectUnitNames.Add("effectunit_bt_cmn_sta_dead");
		}

		// Append Stage VfxAssets
		//
		// バンドルロードはAssetPoolに居できるのでごく高速で返る
		// raw アセットは開けるのでテキスト中のアセットひいてとっておく
		//
		private void _AppendStageAssets()
		{
			_stageAssetNames = new List<string>();

			foreach (string key in _stageAsset.assets.Keys)
			{
				if( key.Contains(".lua") == false )
					continue;

				if (key.Contains("main") || key.Contains("battle"))
				{
					TextAsset	rawAsset = _stageAsset.assets[key] as TextAsset;
					LuaRawDescripter		raw = new LuaRawDescripter(_stageName, key, rawAsset.text);

					_stageAssetNames.AddRange( raw.ReferencedAssetNameList() );
				}
			}
		}

		// Append Script Assets
		//
		private void _AppendScriptAssets()
		{
			_scriptAssetNames = new List<string>();

			List<String> bundles = new List<String>
			{
				"ai_behaviour",
				"battle",
				"common",
				"skill_command",
				"skill_condition",
				"state",
				"think"
			};

			foreach (string bundle in bundles)
			{
				AssetPool.instance.Fetch( bundle, delegate(Engine.Common.IAsset iasset){
					foreach (string key in iasset.assets.Keys)
					{
						if( key.Contains(".lua") == false )
							continue;

						TextAsset	rawAsset = iasset.assets[key] as TextAsset;
						LuaRawDescripter		raw = new LuaRawDescripter(bundle, key, rawAsset.text);

						_scriptAssetNames.AddRange( raw.ReferencedAssetNameList() );
					}
				});
			}
		}


		/**
			Cache
		**/

		private IEnumerator _CachingAssets()
		{
			List<string> require_asset_list = new List<string>();

			require_asset_list.AddRange( _stage.RequireAssetNameList() );

			require_asset_list.AddRange( _unitAssetNames);
			require_asset_list.AddRange( _stageAssetNames);
			require_asset_list.AddRange( _scriptAssetNames);

			foreach (string effectUnit in _shadedEffectUnitNames)
			{
				EffectUnitAssetDescripter effectUnitAsset = new EffectUnitAssetDescripter(effectUnit);

				require_asset_list.AddRange( effectUnitAsset.ReferencedAssetNameList() );
			}

			List<String> missing = AssetInstaller.instance.Prepare( require_asset_list );

			#if UNITY_EDITOR
			foreach(string missingAssetName in missing)
			{
				Debug.LogError("Missing asset : " + missingAssetName);
			}
			#endif

			_ready = true;


			yield return AssetInstaller.instance.Download(Constants.assetBundlePath + Constants.platform);
		}

		/**
			Load Start
		**/

		public IEnumerator LoadDungeon(DungeonBattle dungeon)
		{
			string stage_id = Master.DungeonFloors.Dictionary[dungeon.floor_id].stage_id;

			Unload();

			_stageName = "stage_" + stage_id;
			_shadedEffectUnitNames = new List<string>();

			yield return _LoadStage();

			if (_stage == null)
			{
				_error = true;
				Debug.LogError("ステージデータ読み込み失敗");
				yield break;
			}

			_AppendSharedAssets();

			foreach (BattleUnit unit in dungeon.units)
				_AppendBattleUnitAssets(unit);

			foreach (BattleUnit enemy in dungeon.enemies)
				_AppendBattleUnitAssets(enemy);

			_AppendOtherEffectAssets();
			_AppendStageAssets();
			_AppendScriptAssets();

			yield return _CachingAssets();
		}

		public IEnumerator LoadArena(UserArenaBattle arena)
		{
			Unload();

			_stageName = "stage_" + arena.stage_id;
			_shadedEffectUnitNames = new List<string>();

			yield return _LoadStage();

			if (_stage == null)
			{
				_error = true;
				Debug.LogError("ステージデータ読み込み失敗");
				yield break;
			}

			_AppendSharedAssets();

			foreach (BattleUnit unit in arena.units)
				_AppendBattleUnitAssets(unit);

			foreach (BattleUnit enemy in arena.enemies)
				_AppendBattleUnitAssets(enemy);

			_AppendOtherEffectAssets();
			_AppendStageAssets();
			_AppendScriptAssets();

			yield return _CachingAssets();
		}

		public IEnumerator LoadQuest(string _stageId, UserBattle _battle)
		{
			Unload();

			_stageName = "stage_" + _stageId;
			_shadedEffectUnitNames = new List<string>();

			yield return _LoadStage();

			if (_stage == null)
			{
				_error = true;
				Debug.LogError("ステージデータ読み込み失敗");
				yield break;
			}

			_AppendSharedAssets();

			foreach (BattleUnit unit in _battle.units)
				_AppendBattleUnitAssets(unit);

			foreach (BattleUnit enemy in _battle.enemies)
				_AppendBattleUnitAssets(enemy);

			_AppendOtherEffectAssets();
			_AppendStageAssets();
			_AppendScriptAssets();

			yield return _CachingAssets();
		}

		// When error occured in download
		public bool		error
		{
			get { return _error; }
		}

		public bool		completed
		{
			get 
			{ 
				if (!_ready)
					return false;

				return AssetInstaller.instance.completed;
			}
		}

		public float	progress
		{
			get
			{
				if (!_ready)
					return 0f;

				return AssetInstaller.instance.progress;
			}
		}

		public void Unload()
		{
			AssetPool.instance.Unload(_stageName);

			_unitAssetNames.Clear();
			_stageAssetNames.Clear();
			_scriptAssetNames.Clear();
			_shadedEffectUnitNames.Clear();

			_error = false;
			_stage = null;
			_ready = false;
		}	
	}
}

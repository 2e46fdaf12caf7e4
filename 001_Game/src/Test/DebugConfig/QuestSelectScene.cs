/*
 * Debug screen that signs in, loads master data and lists every quest. Tapping a quest builds a
 * fixed test battle and starts a single-quest room on that quest's stage. The battle has five
 * identical player units and ten enemies, each enemy paired with a drop entry at the same index.
 * The room receives this scene's TaskExecutor, which Update advances every frame.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Debugger;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Quest;
using Game.Scene;
using Master;
using Master.Entity;
using Network.Api;
using SceneTree;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Test.DebugConfig
{
	public class QuestSelectScene : SceneObject
	{
		[SerializeField]
		private UISprite _bg;

		private List<QuestSelectLabelView> btns;

		[SerializeField]
		private CachedListScroll _list;

		private TaskExecutor _executor;

		private ICachedListHandler<Quest> _handler;

		public QuestSelectScene() : base()
		{
		}

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			// Sign-in and master data must complete before Quests.List is read below.
			yield return SyokikaManager.instance.SignIn();
			yield return SyokikaManager.instance.GetMaster();

			SingletonBehaviour<DebugInstance>.instance.Clear("Scene");
			SingletonBehaviour<DebugInstance>.instance.display = false;
			this._bg.gameObject.SetActive(true);

			this._executor = new TaskExecutor();

			this._list.gameObject.SetActive(true);
			var list = Quests.List;
			this._handler = this._list.Initialize<Quest>(
					list,
					(v, row) =>
					{
						var view = (QuestSelectLabelView)v;

						view.text = row.id + " " + row.name;
						view.tappedAction += obj =>
						{
							// Battle and quest ids are fixed at 1 regardless of the tapped row;
							// only row.stage_id varies.
							var battle = new UserBattle();
							battle.battle_id = 1;
							battle.quest_id = 1;

							// Five copies of the same unit, told apart only by user_unit_id 0 to
							// 4.
							battle.units = new BattleUnit[5];

							for (int i = 0; i < 5; ++i)
							{
								var unit = new BattleUnit();

								unit.unit_id = 2006001;
								unit.level = 1;

								unit.param_agi = 1;
								unit.param_block_rate = 0;
								unit.param_critical_rate = 50;
								unit.param_def = 1;
								unit.param_evasion_rate = 0;
								unit.param_mdef = 1;
								unit.param_mov = 3;
								unit.param_hp = 1;
								unit.param_mp_max = 50;
								unit.param_mp_initialize = 10;
								unit.param_str = 1;

								unit.user_unit_id = i;

								battle.units[i] = unit;
							}

							// Enemies and drop_table share length 10 and are filled at the same
							// index in the loop below.
							battle.enemies = new BattleUnit[10];
							battle.drop_table = new RewardItem[10];

							for (int i = 0; i < battle.enemies.Length; ++i)
							{
								var enemy = new BattleUnit();

								enemy.unit_id = 1037004;
								enemy.level = 1;

								enemy.param_agi = 1;
								enemy.param_block_rate = 0;
								enemy.param_critical_rate = 50;
								enemy.param_def = 1;
								enemy.param_evasion_rate = 0;
								enemy.param_mdef = 1;
								enemy.param_mov = 3;
								// Enemies get 1000 HP against the players' 1.
								enemy.param_hp = 1000;
								enemy.param_mp_max = 50;
								enemy.param_mp_initialize = 10;
								enemy.param_str = 1;

								enemy.user_unit_id = i;

								battle.enemies[i] = enemy;

								battle.drop_table[i] = new RewardItem(1, 3, 1);
							}

							// The room runs its tasks on this scene's executor, which Update
							// advances each frame.
							var proxy = new SingleQuestRoom(this._executor, row.stage_id, true, false, new QuestClearConditionProxy(0), "/Battle/Stage");
							proxy.SetBattle(battle);

							proxy.SendGameStart();
						};
				},
				string.Empty);

			yield return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			// Runs a 0.1-second screen fade at depth 5100.
			yield return ScreenFade.instance.StartFade(true, 0.1f, null, 5100);
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			this._bg.gameObject.SetActive(false);
			// Releases the list handler set up in OnLoad before the list is hidden.
			this._handler.Dispose();
			this._list.gameObject.SetActive(false);
			return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		private void Update()
		{
			if (this._executor != null)
			{
				this._executor.Execute();
			}
		}
	}
}

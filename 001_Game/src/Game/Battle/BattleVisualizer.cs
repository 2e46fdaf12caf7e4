/*
 * Draws the setup data's range overlays and player marker for one battle instance. Each Show
 * clears its renderer first, so repeated calls replace what is on screen instead of stacking.
 * Destroy tears down every renderer and then the setup's material copies.
 */
using Game.Battle.Battler;
using Game.Battle.Map.Path;
using Game.Battle.Skill;
using Game.Battle.Utility;
using System.Collections;
using UnityEngine;

namespace Game.Battle
{
	// SetupDataで保持しているオブジェクトにインスタンス特有の状態を付加したもの
	// SetupDataは1ステージに付き1つ作成するが、そのステージに入ったプレイヤーの数だけBattleVisualizerは作成する
	public class BattleVisualizer
	{
		private BattleSetupData _setup;
		private BattleInstance _bi;



		public BattleVisualizer(BattleInstance bi, BattleSetupData setup)
		{
			_bi = bi;
			_setup = setup;
		}

		// マップの表示
		public void ShowActiveSkillRange(IBattler battler, params object[] args)
		{
			// Each args entry is a bool that enables the active skill in the same slot.
			HideActiveSkillRange();
			_setup.activeSkillRangeRenderer.Show(_bi, battler, args);
		}

		public void HideActiveSkillRange()
		{
			_setup.activeSkillRangeRenderer.Clear();
		}

		public void ShowMovementRange(IBattler battler, MovementRangeMap range)
		{
			HideMovementRange();
			// Cells come from the instance's own movementRange, read by the setup's delegate.
			_setup.movementRangeRenderer.Show(_bi, battler);
		}

		public void HideMovementRange()
		{
			_setup.movementRangeRenderer.Clear();
		}

		public IEnumerator PlayerMarkerFadeIn(float duration)
		{
			return _setup.playerMarkerController.StartFadeIn(duration);
		}

		public void UpdatePlayerMarker(Vector3 pos, float angle)
		{
			_setup.playerMarkerController.Update(pos, angle);
		}

		public bool isPlayerMarkerVisible { get { return _setup.playerMarkerController.isVisible; }}
		public void SetPlayerMarkerVisible(bool visible) { _setup.playerMarkerController.SetVisible(visible); }

		public void SetMovementRangeVisible(bool visible)
		{
			// Toggles the pooled quads without recomputing which cells are drawn.
			_setup.movementRangeRenderer.pool.SetVisible(visible);
		}
		
		public void SetTargetEffectVisible(bool visible)
		{
			// Only living battlers are touched, and child battlers are excluded.
			_bi.ForEachBattlers(delegate (IBattler battler, int t, int p, int b)
			{
				battler.SetTargetEffectVisible(visible);
			}, containDeadBattler: false, containChild: false);
		}

		public void ShowAutoSkillRange(IBattler battler, int skillIndex)
		{
			// skillIndex selects both the renderer and the skill it draws.
			_setup.autoSkillRangeRenderers[skillIndex].Show(battler, skillIndex, _setup.mapCellDesc.width, _setup.mapCellDesc.height);
		}

		// 所持している全Auto技の攻撃範囲を描画する
		public void ShowAllAutoSkillRange(IBattler battler)
		{
			// スキル
			for (int i=1; i < battler.initialAutoSkills.Length; ++i)
			{
				// The loop starts at 1, so slot 0 is never drawn here. Null and banned skills are
				// skipped.
				BattleAutoSkill autoSkill = battler.initialAutoSkills[i];
				if (autoSkill == null || autoSkill.isBan == true)
					continue;
				ShowAutoSkillRange(battler, i);
			}
		}

		public void ClearAutoSkillRange()
		{
			foreach (var autoSkillRangeRenderer in _setup.autoSkillRangeRenderers)
			{
				autoSkillRangeRenderer.Clear();
			}
		}

		// レイドボスの行動範囲予告の表示
		public void ShowWarning()
		{
			ClearWarning();
			_setup.warningRangeRenderer.Show(_bi);
		}

		private void ClearWarning()
		{
			_setup.warningRangeRenderer.Clear();
		}
		
		public void ShowArea()
		{
			HideArea();
			_setup.areaRenderer.Show(_bi);
		}

		public void HideArea()
		{
			_setup.areaRenderer.Clear();
		}

		public void Destroy()
		{
			// Renderers go first, and the setup's material copies last, after nothing draws with
			// them.
			_setup.activeSkillRangeRenderer.Destroy();
			foreach (var autoSkillRangeRenderer in _setup.autoSkillRangeRenderers)
			{
				autoSkillRangeRenderer.Destroy();
			}
			_setup.gridRenderer.Destroy();
			_setup.movementRangeRenderer.Destroy();
			_setup.playerMarkerController.Destroy();
			_setup.warningRangeRenderer.Destroy();
			_setup.areaRenderer.Destroy();
			_setup.Destroy();
		}

		// マップが発光するタイプの場合アニメーションが変わらなくてもシェーダに毎フレーム渡す必要があるため毎フレーム呼び出す
		public void Update()
		{
			_setup.movementRangeRenderer.Update();
			_setup.areaRenderer.Update();
		}
	}
}

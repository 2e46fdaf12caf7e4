/*
 * Tracks which battler is selected and which of its three active skills is shown, and keeps the
 * range displays, status window, footer and timeline in step with that choice. Select sets the
 * battler and applies the skill index through SelectActiveSkill, then refreshes cell positions,
 * movement range and skill range; ClearSelection undoes this. _activeSkillViewMask is rewritten on
 * every skill change of a selected battler, so exactly one entry is true, and ShowActiveSkillRange
 * hands it to the visualizer.
 */
using Game.Battle.Battler;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Game.Scene.Battle;
using Master;
using UnityEngine;

namespace Game.Battle.Controller
{
    public class BattlerSelector
    {
        private BattleInstance _bi;
        /// <summary>
        /// 現在選択しているユニット
        /// </summary>
        private IBattler _selected;
        /// <summary>
        /// One flag per active skill slot, so selectedActiveSkillIndex must be 0, 1 or 2 when a
        /// skill change runs.
        /// </summary>
        private bool[] _activeSkillViewMask = new bool[3] { true, false, false, };

        public BattlerSelector(BattleInstance bi)
        {
            _bi = bi;
            _selected = null;
        }

        /// <summary>
        /// Falls back to 0 when nothing is selected.
        /// </summary>
        public int currentSelectedActiveSkillIndex => _selected != null ? _selected.selectedActiveSkillIndex : 0;

        public void ToggleActiveSkill(int index)
        {
            var p = _bi.player;
            if (_selected != null)
            {
                // Choosing the skill that is already selected toggles back to 0: with 2 selected,
                // index 2 gives 0 and index 1 gives 1.
                _selected.selectedActiveSkillIndex =
                    currentSelectedActiveSkillIndex != index ? index : 0;
            }
            _OnSelectActiveSkill();
        }

        public void SelectActiveSkill(int index)
        {
            var p = _bi.player;
            if (_selected != null)
            {
                _selected.selectedActiveSkillIndex = index;
            } 
            _OnSelectActiveSkill();
        }

        /// <summary>
        /// Does nothing when no battler is selected. Otherwise it rebuilds the mask and refreshes
        /// the status window and range, and it updates the footer only when the selected battler is
        /// the scheduler's current battler.
        /// </summary>
        private void _OnSelectActiveSkill()
        {
            var p = _bi.player;
            if (_selected != null)
            {
                for (int i = 0; i < _activeSkillViewMask.Length; i++)
                {
                    _activeSkillViewMask[i] = false;
                }
                _activeSkillViewMask[_selected.selectedActiveSkillIndex] = true;
                p.SetStatusWindowInfo(p.selector.selectedBattler);
                ShowActiveSkillRange();

                if (_bi.scheduler.currentBattler == _selected)
                {
                    var activeSkillInfo = selectedBattler.activeSkills[_selected.selectedActiveSkillIndex];
                    // The footer is told whether the skill can be used now and whether a slot
                    // other than 0 is chosen.
                    p.battleMenu.footerView.SetActionDesc(activeSkillInfo.master,
                        activeSkillInfo.UsableState(_selected.selectedActiveSkillIndex) == BattleActiveSkill.ActiveSkillState.CAN_USE,
                        _selected.selectedActiveSkillIndex != 0);
                }
            }
        }

        /// <summary>
        /// カメラの位置からマウスのあるワールド座標を求める
        /// </summary>
        public Ray ray => _bi.camera.cameraResource.camera.ViewportPointToRay(
            new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, 0));

        public IBattler selectedBattler => _selected;

        /// <summary>
        /// 現在マウスのある場所とユニットを比較して、
        /// 選択しているかどうか決める
        /// </summary>
        public void UpdateSelection()
        {
            // A miss gives null, which clears the selection through Select; the camera mode
            // changes only when something is hit.
            IBattler currentSelect = _bi.RaycastToBattler(ray);
            Select(currentSelect);

            if (selectedBattler != null)
            {
                _bi.camera.mode = BattleCamera.CameraMode.Constraint;
                _bi.camera.constraintTarget = selectedBattler.controller;
            }
        }

        public void Select(IBattler battler)
        {
            // Without an explicit cell, the movement range is computed from the battler's
            // actionStartPos.
            Select(battler, battler != null ? battler.controller.actionStartPos : default(IntVector2));
        }

        public void Select(IBattler battler, IntVector2 pos, int skillIndex = 0)
        {
            _selected = battler;
            // Runs before the checks below, so when a battler is selected the skill range is shown
            // here and again further down.
            SelectActiveSkill(skillIndex);

            if (_selected != null)
            {
                // Every battler's cell position is refreshed relative to the new selection.
                _bi.ForEachBattlers((unit, t, p, b) => { unit.controller.UpdateCellPos(unit.controller.cellPos, _selected); });
                if (_bi.player.canCancelRpc)
                {
                    // The movement range is shown only while canCancelRpc is true.
                    _bi.visualizer.ShowMovementRange(_selected, _bi.CreateMovementRangeMap(_selected, pos));
                }
                ShowActiveSkillRange();
            }
            else
            {
                _bi.visualizer.HideActiveSkillRange();
            }

            _bi.player.SetStatusWindowInfo(_selected);
            // The timeline is rebuilt from the scheduler's list on every call, including a null
            // selection.
            var statusDatas = new UnitStatusCellData[_bi.scheduler.timelineBattlerList.Count];
            for (int i = 0; i < statusDatas.Length; i++)
            {
                statusDatas[i] = _bi.PointerToBattler(_bi.scheduler.timelineBattlerList[i]).ToStatusData();
            }
            _bi.player.battleMenu.footerView.timelineView.UpdateUnitData(statusDatas);
        }
        
        /// <summary>
        /// Needs _selected to be set: the facing is read from its controller's y rotation and
        /// turned into skill directions before the three mask flags are passed.
        /// </summary>
        public void ShowActiveSkillRange()
        {
            //現在の向きを方向に直す
            Game.Battle.Battler.BattlerProperty.Direction faceDirection = BattleCharacterController.Angle2Direction(_selected.controller.rot.y);
            _selected.controller.SetSkillDirections(faceDirection);
            _bi.visualizer.ShowActiveSkillRange(_selected, new object[]{
               _activeSkillViewMask[0],
               _activeSkillViewMask[1],
               _activeSkillViewMask[2],
            });

        }

        /// <summary>
        /// 表示されている情報をクリアさせる
        /// </summary>
        public void ClearSelection()
        {
            _bi.visualizer.HideActiveSkillRange();
            _bi.visualizer.HideMovementRange();
            if (_selected != null)
            {
                _bi.visualizer.ClearAutoSkillRange();
                // The slot is reset before the reference is dropped, so this battler is left on
                // slot 0.
                _selected.selectedActiveSkillIndex = 0;
                _selected = null;

            }
            _bi.player.SetStatusWindowInfo(_selected);
            _bi.player.UpdateTimelineView(0);
        }
    }
}

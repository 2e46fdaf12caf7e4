/*
 * Drives the pre-battle phase in which the player swaps units between placement cells. The
 * constructor hooks pad taps and drags, the start button, and header and footer callbacks, frees
 * the camera and highlights the placement cells. DoReplacement is a coroutine that advances queued
 * swap animations each frame until isDone is set by the start button or by confirming the menu
 * dialog. It then calls Destroy, which unhooks those callbacks, restores the camera and markers,
 * flags the scheduler and saves the player data as JSON. OnTapped implements a two-tap swap: the
 * first tap marks a placement cell, and the second moves whatever units stand on the two cells.
 */
using System.Collections;
using Game.Scene.Battle;
using Game.Battle.Utility;
using Game.Scene.Config;
using System.Collections.Generic;
using DG.Tweening;
using Game.Battle.Battler;
using static Game.Battle.Script.BattleLuaCore;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Common;
using Engine.Utility;
using Engine.Platforms.Unity;
using Game.MasterLegacy;
using Game.Studio;
using UnityEngine;
using Engine.Platforms.Unity.CrossPlatformInput;
using Game.Battle.Sound;
namespace Game.Battle.Controller
{
    public class UnitReplacement
    {
		/// <summary>
		/// _selectedPoint and _selected hold the first tap's cell and the battler on it. _selected
		/// is null for an empty cell, and both stay set until a swap or a tap outside the placement
		/// cells.
		/// </summary>
		BattlePlayer _player;
		BattleInstance _bi;
		BattleView _battleMenu;
        /// <summary>
        /// Runs the swap animations as parallel coroutine tasks; OnTapped ignores taps while they
        /// execute.
        /// </summary>
        private Engine.Common.ParallelExecutableTask _tasks = new Engine.Common.ParallelExecutableTask();
        private IntVector2? _selectedPoint;
        private IBattler _selected;
        private bool isDone;
        /// <summary>
        /// Set together with isDone when the menu dialog is confirmed, ending the phase as a
        /// retreat.
        /// </summary>
        public bool isRetire;
		public bool isAutoBattle;

        public UnitReplacement(BattleInstance bi)
		{
			_bi = bi;
			_player = _bi.player;
			_battleMenu = _player.battleMenu;
			{
				// Every handler attached in this constructor is removed again in Destroy, so
				// additions here need a matching removal there.
				var p = _bi.player.virtualPad;
				p.onTappedAction += OnTapped;
			}
			_bi.player.virtualPad.padInputThreshold = 0;
			{
				var p = _bi.player.virtualPad;
				p.onDragAction += OnDragScreen;
			}
            // The header shows a placement-in-progress label, which Destroy clears.
            _battleMenu.headerView.labelTurnInfo.text = "配置変更中";
			var v = _battleMenu;
			v.footerView.ShowEndAction(false);
            v.buttonBattleStart.gameObject.SetActive(true);
			// The start button ends the phase through Done, which only sets isDone.
			v.buttonBattleStart.tappedAction += Done;
			v.headerView.onChangeControlType = OnTappedChangeCameraMode;
			v.headerView.onChangeAutoBattle = null;
			v.headerView.onChangeCameraDistance = OnTappedChangeCameraDistance;
			v.headerView.onPressMenuButton = OnTappedMenu;

            // The two active-skill toggles of the selected unit stay usable during placement.
            v.footerView.unitStatusView.onSelectActiveSkill1 = () => _player.selector.ToggleActiveSkill(1);
			v.footerView.unitStatusView.onSelectActiveSkill2 = () => _player.selector.ToggleActiveSkill(2);


			{
                var timelineView = v.footerView.timelineView;
                //ユニット選択からライブ表示切り替え
                timelineView.onTapped = (item) =>
                {
                    // Tapping a timeline item selects that battler and switches the camera to
                    // follow it in Constraint mode.
                    var battler = _bi.PointerToBattler( item.pointer );
                    battler.controller.ResetActionStartPos();
                    _player.selector.Select(battler);
                    //ユニットにピントをあわせる
                    _bi.camera.constraintTarget = battler.controller;
                    _bi.camera.mode = BattleCamera.CameraMode.Constraint;
                };
			}
			
			// The camera starts in Free mode so that drags pan it.
			_bi.camera.mode = BattleCamera.CameraMode.Free;
            _bi.visualizer.SetPlayerMarkerVisible(false);
            ShowPlacementArea();
        }

        /// <summary>
        /// Reverses the constructor's wiring and hands control back to the battle. The scheduler's
        /// finishReplacement flag is raised and the new placement is saved before the area
        /// highlights are cleared.
        /// </summary>
        private void Destroy()
        {
			_bi.player.battleMenu.headerView.ChangeControlType( BattleHeaderView.ControlType.Unit );
			{
				var p = _bi.player.virtualPad;
				p.onTappedAction -= OnTapped;
			}
			{
				var p = _bi.player.virtualPad;
				p.onDragAction -= OnDragScreen;
			}
			var v = _battleMenu;
            v.buttonBattleStart.gameObject.SetActive(false);
			v.buttonBattleStart.tappedAction -= Done;
            v.headerView.onChangeControlType = null;
            v.headerView.onChangeAutoBattle = null;
            v.headerView.onChangeCameraDistance = null;
            v.headerView.onPressMenuButton = null;
            v.footerView.unitStatusView.onSelectActiveSkill1 = null;
			v.footerView.unitStatusView.onSelectActiveSkill2 = null;
			v.footerView.timelineView.onTapped = null;
            v.headerView.labelTurnInfo.text = string.Empty;
            OnTappedChangeCameraMode( Scene.Battle.BattleHeaderView.ControlType.Unit );
            _bi.visualizer.SetPlayerMarkerVisible(true);
            _bi.camera.mode = BattleCamera.CameraMode.Constraint;
            _bi.scheduler.finishReplacement = true;
            _player.serializer.SaveAsJson();
            _player.setup.areaRenderer.ClearDesc();
            _bi.visualizer.HideArea();
        }

        /// <summary>
        /// Records the cell even when it is empty and highlights it as selected. If a battler
        /// stands there, it is selected in the player selector with its action start reset, and the
        /// select sound plays either way.
        /// </summary>
        private void SelectFirst(IntVector2 point)
        {
            _selectedPoint = point;
            _selected = _bi.GetBattlerAtPoint(_selectedPoint.Value);
            _player.setup.areaRenderer.AddDesc(_selectedPoint.Value, AreaRenderer.AreaType.AreaType_Selected);
            if (_selected != null)
            {
                _selected.controller.ResetActionStartPos();
                _player.selector.Select(_selected);
            }
            Game.Battle.Sound.BattleSoundPlayer.instance.PlaySE_SelectUnit();
        }

        /// <summary>
        /// Once a tap is handled, the camera follows _selected, or is released when nothing is
        /// selected, so it is released after every swap or cancel.
        /// </summary>
        public void OnTapped()
        {
            // Taps during swap animations are ignored, so positions cannot change while a tween is
            // running.
            if (_tasks.status == Engine.Common.TaskStatus.Execute)
            {
                return;
            }
            // A tap counts only when the selector's ray hits one of the player's initial placement
            // cells; point receives that cell.
            if (_bi.RaycastToPlayerInitPosition(_player.selector.ray, out IntVector2 point))
            {
                // With nothing selected, the first tap just marks the cell. Tapping the already
                // selected cell again matches no branch and keeps the selection.
                if (_selectedPoint == null)
                {
                    //マーカー
                    SelectFirst(point);
                }
                else if (_selectedPoint == null || point != _selectedPoint)
                {
                    // The first cell's highlight is reset to the placement colour before deciding
                    // what the second tap does.
                    IBattler otherSelected = _bi.GetBattlerAtPoint(point);
                    if (_selectedPoint != null)
                    {
                        _player.setup.areaRenderer.AddDesc(_selectedPoint.Value, AreaRenderer.AreaType.AreaType_ReplaceArea);
                    }
                    // When both cells are empty, no swap happens and the second cell becomes the
                    // new first selection.
                    if (_selected == null && otherSelected == null)
                    {
                        SelectFirst(point);
                    }
                    else
                    {
                        IntVector2 pos = point;
                        _player.setup.areaRenderer.AddDesc(_selectedPoint.Value, AreaRenderer.AreaType.AreaType_Selected);
                        _player.setup.areaRenderer.AddDesc(point, AreaRenderer.AreaType.AreaType_Selected);
                        _player.battleInstance.visualizer.ShowArea();
                        // Swapping only exchanges cellPos, and ReplaceAnim then moves the actors.
                        // With A at (2,3) and B at (4,3), A ends with cellPos (4,3) and B with
                        // (2,3); with one cell empty, only the other battler moves.
                        if (otherSelected != null)
                        { otherSelected.controller.cellPos = _selectedPoint.Value; }
                        if (_selected != null)
                        { _selected.controller.cellPos = pos; }
                        if (_selected != null || otherSelected != null)
                        {
                            // Input stays blocked until a ReplaceAnim coroutine reaches its end.
                            _battleMenu.isAllInputBlocked = true;
                            IntVector2 posOfSelected = _selectedPoint.Value;
                            // Both animations share this callback, which sets both cells back to
                            // placement highlight; it runs once per battler that actually moves.
                            var callbackByEndAnimation = new System.Action(() =>
                            {
                                _player.setup.areaRenderer.AddDesc(pos, AreaRenderer.AreaType.AreaType_ReplaceArea);
                                _player.setup.areaRenderer.AddDesc(posOfSelected, AreaRenderer.AreaType.AreaType_ReplaceArea);
                                _player.battleInstance.visualizer.ShowArea();
                            });
                            // ReplaceAnim finishes immediately for a null battler, so a swap onto
                            // an empty cell animates only one unit.
                            _tasks.AddTask(new Engine.Platforms.Unity.CoroutineTask(ReplaceAnim(_selected, callbackByEndAnimation)));
                            _tasks.AddTask(new Engine.Platforms.Unity.CoroutineTask(ReplaceAnim(otherSelected, callbackByEndAnimation)));
                            Game.Battle.Sound.BattleSoundPlayer.instance.PlaySE_ReplaceUnit();
                        }
                        // Selection is cleared after every swap, so the next tap starts a new
                        // pair.
                        _selectedPoint = null;
                        _selected = null;
                        _player.selector.ClearSelection();
                    }
                }
            }
            else
            {
                // A tap outside the placement cells cancels any selection and restores the first
                // cell's highlight.
                if (_selectedPoint != null)
                {
                    _player.setup.areaRenderer.AddDesc(_selectedPoint.Value, AreaRenderer.AreaType.AreaType_ReplaceArea);
                }
                _selectedPoint = null;
                _selected = null;
                _player.selector.ClearSelection();
            }
            //ユニットにピントをあわせる
            if (_selected == null)
            { _bi.camera.constraintTarget = null; }
            else
            { _bi.camera.constraintTarget = _selected.controller; }
            _bi.visualizer.ShowArea();
            
        }

        /// <summary>
        /// Tweens the actor from its current world position to the world position of its new
        /// cellPos over 0.25 seconds with InSine easing, waiting one frame per step. Afterwards it
        /// resets the action start position, unblocks input and calls onEnd.
        /// </summary>
        private IEnumerator ReplaceAnim( IBattler b , System.Action onEnd )
        {
            if (b == null)
            {
                yield break;
            }
            var from = b.controller.pos;
            var to = _bi.mapInstance.CalculateMapIndexToPosition(b.controller.cellPos);
            // DOTween drives val from 0 to 1, and Lerp maps it onto the straight line between the
            // two positions.
            var tween = DOTween.To((val) => {b.controller.SetActorPosition( Vector3.Lerp( from, to , val ) );}, 0f, 1f, 0.25f).SetEase(Ease.InSine);
            while(tween.IsPlaying() )
            {
                yield return null;
            }
            b.controller.ResetActionStartPos();            
            _battleMenu.isAllInputBlocked = false;
            onEnd();
        }

        private void OnDragScreen(Vector2 vec)
        {
            // Dragging switches to Free mode, which ends any Constraint focus set by a tap.
            _bi.camera.mode = BattleCamera.CameraMode.Free;
            _bi.camera.OnUpdateFreeMode(vec);
        }

        public void OnTappedMenu()
        {
            OnTappedMenuInternal(false);
        }

        /// <summary>
        /// Blocks input and pushes the config dialog onto the DialogStack. A yes answer marks a
        /// retreat and ends the phase, while any other answer unblocks input, and the dialog is
        /// popped in both cases. showRetireForce opens the retire part of the dialog straight away.
        /// </summary>
        void OnTappedMenuInternal(bool showRetireForce)
        {
            //ユニット配置中でも「画面タップによるカメラ回転」はできるようにしておくべきであると同時に、
            //ボタンによるカメラ回転操作はできるので、メニュー操作がカメラに影響を与えないようにするべきである
            _battleMenu.isAllInputBlocked = true;
            int soldItem, soldArms;
            _player.history.GetDropItemCount(out soldItem, out soldArms);
            var setting = ConfigDialogView.Create();
            setting.Initialize( _player.setup.initializeData , _player.history );
            SingletonBehaviour<DialogStack>.instance.PushInstance(setting, obj =>
            {
                var dialog = obj as Engine.Platforms.Unity.NGUI.Dialog.ConfirmDialogResult;
                if (dialog.isYes)
                {
                    //撤退するわけで、それ以上戦闘を行わないためのフラグをたて、ロード画面へ。
                    _battleMenu.isAllInputBlocked = true;
                    // Input stays blocked here, since the phase is ending and no more placement
                    // should happen.
                    isRetire = true;
                    isDone = true;
                }
                else
                {
                    _battleMenu.isAllInputBlocked = false;
                }
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
            if (showRetireForce)
            {
                setting.ShowRetire();
            }
        }

        public void ShowRetire()
        {
            OnTappedMenuInternal(true);
        }

        void OnTappedChangeCameraMode(BattleHeaderView.ControlType type)
        {
            // Choosing Map changes nothing; any other control type puts the camera in Free mode.
            if( type == Scene.Battle.BattleHeaderView.ControlType.Map )
            {
            }
            else
            {
                _bi.camera.mode = BattleCamera.CameraMode.Free;
                //カメラの自動戻り切り替え設定をしてもよろしくないと判断。ユニット配置しながらカメラも操作できるのが望ましい
            }
        }

        void OnTappedChangeAutoBattleEnable( bool enable )
        {
            isAutoBattle = enable;
        }

        void OnTappedChangeCameraDistance(bool isFar)
        {
            // Far multiplies the default distance by BattleRuler.farCameraDistanceScale, and near
            // uses the default unchanged.
            _bi.camera.targetDistance = !isFar ? BattleCamera.defaultDistance : BattleCamera.defaultDistance * BattleRuler.farCameraDistanceScale;
        }

        void Done(Engine.Platforms.Unity.NGUI.InteractionView obj)
        {
            isDone = true;
        }

        void Update()
        {
            // Advances the parallel swap tasks one step per frame.
            _tasks.Execute();
        }


        /// <summary>
        /// isDone is checked before each frame's Update, so once it is set no further task step
        /// runs here and Destroy follows within the same resume.
        /// </summary>
        public IEnumerator DoReplacement()
        {
            while (true)
            {
                if (isDone)
                {
                    break;
                }
                Update();

                yield return null;
            }
            Destroy();
        }

        /// <summary>
        /// Highlights the placements of type 0 whose index is below Constants.partyMemberMax, that
        /// is indices 0 to partyMemberMax-1; all other entries are skipped.
        /// </summary>
        private void ShowPlacementArea()
        {
            for (int i = 0; i < _player.setup.placementData.placements.Count; i++)
            {
                var p = _player.setup.placementData.placements[i];
                if (p.type != 0)
                {
                    continue;
                }
                if (p.index < Constants.partyMemberMax)
                {
                    _player.setup.areaRenderer.AddDesc(p.pos, AreaRenderer.AreaType.AreaType_ReplaceArea);
                }
            }
            _bi.visualizer.ShowArea();
        }
	}
}

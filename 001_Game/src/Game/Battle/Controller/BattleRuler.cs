/*
 * Runs the local side of a turn-based grid battle. It takes input from the header, footer,
 * timeline and virtual pad and turns it into selection changes, camera changes and RPC requests
 * such as Stay, Skill, Stop, MoveTo, RotateTo and FitToCell. Update runs two task executors each
 * frame. _tasks holds the one coroutine that drives the current turn, either UpdateControl for
 * player input or UpdateAI. _moveTasks queues path-following moves started by taps. ReadyBattle
 * and ChangeToNextBattler both finish through InitUpdateTask, which picks the turn driver and sets
 * _turnStatus. ChangeToNextBattler also checks win and lose conditions and offers continues before
 * moving on to the next battler.
 */
using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.CrossPlatformInput;
using Game.Battle.Map.Path;
using Game.Battle.Sound;
using Game.Battle.Battler;
using Game.Battle.Skill;
using Engine.Utility;
using Game.Battle.Utility;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Battle;
using Game.Scene.Config;
using Game.Studio;
using Master;
using Master.Entity;
using Game.PhotonWrapper;
using Network.Api;
using UnityEngine;

namespace Game.Battle.Controller
{
	public class BattleRuler
	{
		public static class Direction { public const int Front = 0, Side = 1, Back = 2; }

		/// <summary>
		/// None means the battle goes on. ChangeToNextBattler moves to the next battler only while
		/// the status is None; any other value ends the battle through OnGameWin or OnGameLose.
		/// </summary>
		public enum GameStatus : int
		{
			None = 0,
			Win = 1,
			Lose = 2,
			Retire = 3,
		}

		/// <summary>
		/// InitUpdateTask sets Controllable when UpdateControl drives the turn. OnPressedEndAction
		/// and TryAction act only in that state, and they reset it to None before sending their RPC
		/// so that a second tap cannot send a second request.
		/// </summary>
		public enum TurnStatus : int
		{
			None = 0,
			Controllable = 1,
			AI = 2
		}

		/// <summary>
		/// The jump countdown starts at jumpWaitMax and loses Time.deltaTime each frame the battler
		/// pushes into a jumpable wall with a dot product above jumpThreshold. For example, 0.3 s
		/// at 60 fps is about 18 frames of pushing before MoveTo is sent.
		/// </summary>
		public static float 	moveWaitMax					= 0.1f;
		public static float 	jumpWaitMax					= 0.3f;
		public static float 	jumpThreshold				= 0.9f;
		/// <summary>
		/// The speed passed to the movement controller's UpdateMove for each frame of analog pad
		/// movement.
		/// </summary>
		public static float 	freeMoveSpeed				= 3.5f;
		public static float		fitToCellSpeed				= 0.7f;
		public static float 	counterAnimWait				= 0.5f;
		public static float 	skillAnimCameraSpeed		= 0.1f;

		// BattleSceneの負荷チェック用。1:勝利　2:敗北
		public static int 		forceBattleQuit				= 0;
		/// <summary>
		/// The header callback copies this into Time.timeScale while auto battle is on;
		/// Time.timeScale is 1 otherwise.
		/// </summary>
		public static bool		isBattlerUndead				= false;
		public static bool		canEnemyMove				= true;
		
		public static Color 	healColor					= new Color ( 0.5f, 1.0f, 0.5f );
		public static Color 	mpDamageColor				= new Color ( 1.0f, 0.2f, 1.0f );
		public static Color 	mpHealColor					= new Color ( 1.0f, 0.8f, 1.0f );
		public static float 	stateTextWait				= 2f;
		
		/// <summary>
		/// While the pad is dragged, the camera target distance is recomputed each frame as the
		/// current distance times this scale (1.7 by default). Destroy overwrites it with
		/// farCameraDistanceScale, and because it is static the new value outlasts this instance.
		/// </summary>
		public static float		movementCameraDistanceScale	= 1.7f;
		public static float		farCameraDistanceScale		= 1.7f;
		public static float 	movementCameraZoomSpeed 	= 2.5f;
		public static float 	defaultAutoBattleSpeed		= 2f;
		public static float 	fastAutoBattleSpeed			= 5f;
		/// <summary>
		/// Becomes Time.timeScale while auto battle is on and after a continue; it is 2 by default.
		/// </summary>
		public static float 	autoBattleSpeed				= 2.0f;
		public static float		overkillScale				= 1.5f;
		public static float 	defaultDamageScaleGoodRelation = 1.1f;
		public static bool 		inputModeTapMove 			= true;
		public static float 	jumpWaitBefore				= 0.4f;
		public static float 	jumpDuration				= 0.46666666f;
		public static float 	jumpWaitAfter				= 0;
		public static int 		numMoveDirectionDivision	= 8;
		public static bool 		forceDropEffect				= false;
		public static int 		mpBonusAttacker				= 1;
		public static int 		mpBonusHealer				= 1;
		public static int 		mpBonusBuffer				= 1;
		public static int 		mpBonusDebuffer				= 1;
		public static int 		mpBonusTank					= 1;

		private BattlePlayer			_player;
		private BattleInstance			_bi;
		private IBattleRpcFunction		_battleRpc;
		private IVirtualPad				_virtualPad;
		private BattleView				_battleMenu;
		private BattlerMovementController	_movementController;
		private BattleConditionChecker	_condition;

		/// <summary>
		/// InitUpdateTask clears _tasks and refills it with exactly one turn driver.
		/// ChangeToNextBattler also clears it first so the old driver stops before the turn
		/// changes.
		/// </summary>
		private TaskExecutor			_tasks					= new TaskExecutor ();
		/// <summary>
		/// TaskStatus.End on this queue means no path move is pending. Tap handling, the end-action
		/// button and the stick all check or clear it.
		/// </summary>
		private SerialExecutableTask	_moveTasks				= new SerialExecutableTask ();

		private TurnStatus 				_turnStatus;
		private GameStatus				_gameStatus;
		private BattleHeaderView.ControlType	_controlType;

		private BattleInitializeData	_initData;

		public bool						isAutoBattle;
		public bool						isAllCharacterControllable;

		/// <summary>
		/// Seconds left before a held push against a wall turns into a jump request; InitJumpState
		/// resets it to jumpWaitMax.
		/// </summary>
		private float 				_currentJumpWait;

		private bool 				_isMoving;
		/// <summary>
		/// The wall direction hit in the previous drag frame. The jump countdown goes on only while
		/// the same direction persists, or on the first hit after NA.
		/// </summary>
		private BattlerProperty.Direction		_prevCollisionDir		= BattlerProperty.Direction.NA;
		/// <summary>
		/// -1 makes GetNextBattlerIndex start from the current battler's timeline index. Refocusing
		/// by stick drag resets it to -1.
		/// </summary>
		private int 				_currentSelectedBattlerIndex	= -1;
		

		/// <summary>
		/// Binds every view callback to this ruler and resets the static forceBattleQuit to 0. It
		/// ends by applying the header's auto-battle state, so the battle instance's scheduler must
		/// already have a current battler.
		/// </summary>
		public BattleRuler ( BattlePlayer player, IBattleRpcFunction rpc, IVirtualPad virtualPad, BattleView battleMenu, BattleInitializeData initData )
		{
			forceBattleQuit = 0;

			_player 				= player;
			_bi 					= player.battleInstance;
			_bi.onMoveTaskEnd		= OnMoveTaskEnd;
			_movementController		= new BattlerMovementController ( _bi );
			_battleRpc 				= rpc;


			_condition 				= new BattleConditionChecker ( _bi );
			_initData 				= initData;
			_virtualPad				= virtualPad;
			// A threshold of 0 makes any pad displacement count as input in analog mode.
			_virtualPad.padInputThreshold = 0f;

			_virtualPad.mode = VirtualPadMode.Analog;
			_virtualPad.onTappedAction += OnTappedScreen;
			_virtualPad.onDragAction 	+= vec =>
			{
				// Drags move the camera only in Map control type. In unit mode the pad state is
				// polled by CheckStickInput instead.
				if( isFreeCameraMode )
				{
					_bi.camera.mode = BattleCamera.CameraMode.Free;
					_bi.camera.OnUpdateFreeMode ( vec );
				}
			};

			_turnStatus		= TurnStatus.None;

			_battleMenu 	= battleMenu;

			// ステータスヘッダ
			_battleMenu.headerView.onChangeControlType 	= ChangeCameraMode;
			_battleMenu.headerView.onChangeAutoBattle 	= ChangeAutoBattleEnable;
			_battleMenu.headerView.onChangeCameraDistance = ChangeCameraDistance;

			// フッターボタン
			_battleMenu.footerView.onTappedEndAction	= OnPressedEndAction;
			_battleMenu.footerView.onTappedAction		= OnTappedAction;

			// キャラステータスタップ
			_battleMenu.footerView.onBattlerTap = ( data ) =>
			{
				// Shows the tapped battler's auto skills from all four received slots. Each entry
				// is tagged with whether its source battler is on team 0.
				var autoSkillList = new System.Collections.Generic.List<BattleUnitStateCellData> ();
				foreach ( var rAS in data.recievedAutoSkill1 )
				{
					autoSkillList.Add (
						new BattleUnitStateCellData (
							StateType.AutoSkill,
							rAS.autoSkill.name,
							rAS.autoSkill.description,
							rAS.battler.smallIcon,
							rAS.battler.pointer.teamIndex == 0
						) );
				}
				foreach ( var rAS in data.recievedAutoSkill2 )
				{
					autoSkillList.Add (
						new BattleUnitStateCellData (
							StateType.AutoSkill,
							rAS.autoSkill.name,
							rAS.autoSkill.description,
							rAS.battler.smallIcon,
							rAS.battler.pointer.teamIndex == 0
						) );
				}
				foreach ( var rAS in data.recievedAutoSkill3 )
				{
					autoSkillList.Add (
						new BattleUnitStateCellData (
							StateType.AutoSkill,
							rAS.autoSkill.name,
							rAS.autoSkill.description,
							rAS.battler.smallIcon,
							rAS.battler.pointer.teamIndex == 0
						) );
				}
				foreach ( var rAS in data.recievedAutoSkill4 )
				{
					autoSkillList.Add (
						new BattleUnitStateCellData (
							StateType.AutoSkill,
							rAS.autoSkill.name,
							rAS.autoSkill.description,
							rAS.battler.smallIcon,
							rAS.battler.pointer.teamIndex == 0
						) );
				}

				var contiStateList = new System.Collections.Generic.List<BattleUnitStateCellData> ();
				foreach ( var s in data.continuousStateList )
				{
					// States whose master has no Icon are left out, because the cell reads
					// Icon.icon_name.
					if ( s.state.master.Icon == null )
					{
						continue;
					}
					contiStateList.Add (
						new BattleUnitStateCellData (
							StateType.ContinuousState,
							s.state.master.name,
							s.state.master.flavor,
							s.state.master.Icon.icon_name,
							s.pointer.teamIndex == 0
						) );
				}

				var dialog = BattleUnitStateListDialogView.Create ();
				dialog.Init ( autoSkillList, contiStateList );

				// Input stays blocked while the dialog is open; the close callback pops the dialog
				// and unblocks input.
				_battleMenu.isAllInputBlocked = true;
				SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushInstance ( dialog, obj =>
				{
					SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop ();
					_battleMenu.isAllInputBlocked = false;
				} );

				Singleton<BattleSoundPlayer>.instance.PlaySE_ShowDialog ();
			};

			// フッターボタン同期
			_battleMenu.headerView.onPressMenuButton += OnTapMenu;
			_battleMenu.footerView.unitStatusView.onSelectActiveSkill1 += () =>
			{
				// After toggling slot 1 or 2, the battle instance gets the resulting selected
				// index and a flag telling whether the selected battler is the one acting now.
				_player.selector.ToggleActiveSkill ( 1 );
				_bi.OnSelectActiveSkill ( _player.selector.currentSelectedActiveSkillIndex, _player.selector.selectedBattler == _bi.scheduler.currentBattler );
			};
			_battleMenu.footerView.unitStatusView.onSelectActiveSkill2 += () =>
			{
				_player.selector.ToggleActiveSkill ( 2 );
				_bi.OnSelectActiveSkill ( _player.selector.currentSelectedActiveSkillIndex, _player.selector.selectedBattler == _bi.scheduler.currentBattler );
			};

			_battleMenu.footerView.timelineView.onTapped	= ( item ) =>
			{
				// Timeline taps count only on the local party's turn. End Action is shown only
				// when the tapped battler is the one acting.
				if( isMyPartyTurn )
				{
					var b = _bi.PointerToBattler ( item.pointer );

					_player.selector.Select ( b );
					_bi.camera.constraintTarget = b.controller;
					_bi.camera.mode = BattleCamera.CameraMode.Constraint;

					_battleMenu.footerView.ShowEndAction ( _bi.scheduler.currentBattler == b );
				}
			};

			InitJumpState ();

			// Applies the header's initial auto-battle flag, which also sets Time.timeScale and
			// may restart the turn driver.
			ChangeAutoBattleEnable ( _battleMenu.headerView.isAutoBattle );
		}

		public BattleView battleMenu
		{
			get { return _battleMenu; }
		}

		public bool isMyPartyTurn
		{
			get {
				// With isAllCharacterControllable set, every turn counts as the local player's.
				// Otherwise both the team index and the party index must match the local player.
				if ( isAllCharacterControllable )
				{
					return true;
				}
				return isMyTeamTurn && _bi.scheduler.currentPartyIndex == _bi.player.playerDesc.partyIndex;}
		}

		public bool isMyTeamTurn
		{
			get {
				if ( isAllCharacterControllable )
				{
					return true;
				}
				return _bi.scheduler.currentTeamIndex == _bi.player.playerDesc.teamIndex; }
		}

		public bool isFreeCameraMode
		{
			get
			{
				return _controlType == BattleHeaderView.ControlType.Map;
			}
		}

		public BattleConditionChecker condition { get { return _condition; } }

		/// <summary>
		/// Searches the scheduler's timeline list for the current battler's pointer and returns its
		/// position, or -1 if it is absent.
		/// </summary>
		private int GetCurrentBattlerIndex ()
		{
			var battlerIndex = -1;
			var battlerPointer = _bi.BattlerToPointer ( _bi.scheduler.currentBattler );
			for ( var i = 0 ; i < _bi.scheduler.timelineBattlerList.Count ; i++ )
			{
				if ( battlerPointer == _bi.scheduler.timelineBattlerList[i] )
				{
					battlerIndex = i;
					break;
				}
			}

			return battlerIndex;
		}

		/// <summary>
		/// A negative base means "start from the current battler". The result wraps around the
		/// timeline: with 5 entries, base 3 and offset 4 give 7, then 2; base 0 and offset -1 give
		/// -1, then 4.
		/// </summary>
		private int GetNextBattlerIndex ( int baseIndex, int offset )
		{
			if ( baseIndex < 0 )
			{
				baseIndex = GetCurrentBattlerIndex ();
			}

			baseIndex += offset;
			while ( baseIndex >= _bi.scheduler.timelineBattlerList.Count )
			{
				baseIndex -= _bi.scheduler.timelineBattlerList.Count;
			}
			while ( baseIndex < 0 )
			{
				baseIndex += _bi.scheduler.timelineBattlerList.Count;
			}

			return baseIndex;
		}

		private IBattler GetBattler ( int offset )
		{
			var battlerIndex = GetNextBattlerIndex ( _currentSelectedBattlerIndex, offset );

			return _bi.PointerToBattler ( _bi.scheduler.timelineBattlerList[battlerIndex] );
		}

		private void OnTapMenu ()
		{
			OnTapMenuInternal ( false );
		}

		/// <summary>
		/// Opens the config dialog with the battle history. On yes the turn is given up with a Stay
		/// request and input stays blocked. On no, input is unblocked. The dialog is popped in both
		/// cases.
		/// </summary>
		private void OnTapMenuInternal ( bool showRetireForce )
		{
			_battleMenu.isAllInputBlocked = true;
			int numDrop, numItem;
			_player.history.GetDropItemCount ( out numDrop, out numItem );

			var dialog = ConfigDialogView.Create ();
			dialog.Initialize ( _initData, _player.history );
			SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushInstance ( dialog, obj =>
			{
				var d = obj as Engine.Platforms.Unity.NGUI.Dialog.ConfirmDialogResult;
				if ( d.isYes )
				{
					// Setting Retire first makes DecideClear leave the status alone.
					// ChangeToNextBattler then takes its end branch and, because the status is not
					// Win, calls OnGameLose.
					_gameStatus = GameStatus.Retire;
					_battleRpc.RpcSendRequest ( BattlePlayer.RpcMethod.Stay, new object[]
					{
						_bi.scheduler.currentBattler
					} );
				}
				else
				{
					_battleMenu.isAllInputBlocked = false;
				}

				SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop ();
			} );
			// ShowRetire runs after the dialog has been pushed onto the stack.
			if ( showRetireForce )
			{
				dialog.ShowRetire ();
			}
		}

		public void OnBack()
		{
			// Opens the menu with the retire option on the local party's turn; otherwise it only
			// shows a notice that is popped when dismissed.
			if ( isMyPartyTurn )
			{
				//backキーを押しても何もない場合があるのでOnTapMenuは直接開く
				OnTapMenuInternal ( true );
			}
			else
			{
				SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushGenericNotify (
					string.Empty, "現在バックキーは使用できません",
					result =>
					{
						SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop ();
					} );
			}
		}

		private void OnPressedEndAction ()
		{
			// Ending the action is refused while the turn is not controllable, the pad is moving
			// the battler, an action is playing or a path move is still queued.
			if( _turnStatus != TurnStatus.Controllable 	||
				_isMoving ||
				_player.IsPlayingAction ||
				_moveTasks.status != TaskStatus.End )
			{
				return;
			}
			_bi.scheduler.currentBattler.hpBar.ShowRotateArrow ( false );
			// Clearing the status and blocking input stop repeat taps until InitUpdateTask runs
			// for the next battler.
			_turnStatus = TurnStatus.None;
			_battleMenu.isAllInputBlocked = true;

			_battleRpc.RpcSendRequest ( BattlePlayer.RpcMethod.Stay, new object[]
			{
				_bi.scheduler.currentBattler
			} );

			Singleton<BattleSoundPlayer>.instance.PlaySE_EndAction ();
		}

		private void InitJumpState ()
		{
			_currentJumpWait 	= jumpWaitMax;
			_prevCollisionDir 	= BattlerProperty.Direction.NA;
		}

		private void ChangeCameraMode ( BattleHeaderView.ControlType type )
		{
			_controlType = type;
			// Map mode frees the camera and hides the auto-battle button, End Action and the pad.
			// Leaving it re-selects the current battler at its action start position with its
			// chosen skill and brings those controls back.
			if ( type == BattleHeaderView.ControlType.Map )
			{
				_bi.camera.mode = BattleCamera.CameraMode.Free;
				_bi.visualizer.ClearAutoSkillRange ();
				_battleMenu.headerView.SetEnableAutoBattleButton ( false );
				_battleMenu.footerView.ShowEndAction ( false );
				_virtualPad.visible = false;
			}
			else
			{
				_bi.camera.mode = BattleCamera.CameraMode.Constraint;
				var battler = _bi.scheduler.currentBattler;
				_player.selector.Select ( battler, battler.controller.actionStartPos, battler.selectedActiveSkillIndex );
				_battleMenu.footerView.timelineView.SetTimelineOffset ( GetCurrentBattlerIndex () );
				_bi.camera.constraintTarget = battler.controller;
				_battleMenu.headerView.SetEnableAutoBattleButton ( true );
				_battleMenu.footerView.ShowEndAction ( true );
				_battleMenu.footerView.unitStatusView.UpdateStatus ( battler.ToStatusData (), true );
				_virtualPad.visible = true;
			}
		}

		/// <summary>
		/// Time.timeScale follows the auto flag. On the local party's turn, when the RPC can be
		/// cancelled, turning auto on resets the position and restarts the turn driver so the AI
		/// takes over. Turning it off cancels all RPCs, puts the battler back at its move start
		/// position and restarts the driver for manual control.
		/// </summary>
		private void UpdateAutoBattleState()
		{
			// タイムスケール
			if ( isAutoBattle )
			{
				Time.timeScale = autoBattleSpeed;
			}
			else
			{
				Time.timeScale = 1f;
			}

			if ( isMyPartyTurn )
			{
				if ( isAutoBattle )
				{
					if( _bi.player.canCancelRpc )
					{
						_bi.scheduler.currentBattler.controller.ResetPosition ( true );
						// InitUpdateTask picks UpdateAI here because isAutoBattle is already true,
						// and OnMoveTaskEnd refreshes the skill range display.
						InitUpdateTask ();
						OnMoveTaskEnd ();
					}
				}
				else
				{
					// 自動戦闘解除の場合は中断処理
					if( _bi.player.canCancelRpc )
					{
						//Rpcを中断
						_bi.player.CancelAllRpc();
						// 移動開始地点にポジションを戻す
						_bi.scheduler.currentBattler.controller.ResetPosition ( false );
						InitUpdateTask ();
						OnMoveTaskEnd ();
					}
				}
			}
		}

		private void ChangeAutoBattleEnable ( bool enable )
		{
			// Time.timeScale is set here and again in UpdateAutoBattleState, so both paths leave
			// it matching the flag.
			isAutoBattle = enable;

			// タイムスケール
			if ( isAutoBattle )
			{
				Time.timeScale = autoBattleSpeed;
			}
			else
			{
				Time.timeScale = 1f;
			}

			// Camera, selection and timeline are moved back to the acting battler before the
			// auto-battle state is re-evaluated.
			_bi.camera.constraintTarget	= _bi.scheduler.currentBattler.controller;
			_player.selector.Select ( _bi.scheduler.currentBattler );
			_player.UpdateTimelineView ( GetCurrentBattlerIndex () );
			
			// 移動中でなければ現在ターンのキャラを主観にする
			UpdateAutoBattleState();
		}

		private void ChangeCameraDistance ( bool isFar )
		{
			// Far distance is the camera's default distance times farCameraDistanceScale, so 1.7
			// times the default by default.
			_bi.camera.targetDistance = isFar ? BattleCamera.defaultDistance * farCameraDistanceScale : BattleCamera.defaultDistance;
		}

		private void OnTappedScreen ()
		{
			var isActing 	= _player.IsPlayingAction;
			var isEndMove   = _moveTasks.status == TaskStatus.End;
			// In free-camera mode a tap only updates the selection, and only when no action is
			// playing and no path move is queued.
			if( isFreeCameraMode )
			{
				if( !isActing && isEndMove )
				{
					_player.selector.UpdateSelection ();
				}
			}
			else if ( _player.selector.selectedBattler == _bi.scheduler.currentBattler )
			{
				var c  = _bi.scheduler.currentBattler;
				var skill = c.activeSkills[_player.selector.currentSelectedActiveSkillIndex];
				if ( inputModeTapMove )
				{
					var target = _bi.RaycastToBattler ( _player.selector.ray );
					// Tapping the acting battler itself turns it one step. NormalizedDirection
					// wraps currentDir + 1, and directionTable turns it into the x/y vector that
					// is sent.
					if ( target == _bi.scheduler.currentBattler )
					{
						if ( !isActing && isEndMove )
						{
							var nextDir = BattleCharacterController.NormalizedDirection ( (int) (target.controller.currentDir + 1) );
							_battleRpc.RpcSendRequest ( true, BattlePlayer.RpcMethod.RotateTo, new object[]
							{
								BattleCharacterController.directionTable[(int)nextDir].x,
								BattleCharacterController.directionTable[(int)nextDir].y,
							} );
						}
					}
					else if ( target != null )
					{
						// Tapping a valid skill target cancels queued moves, stops the battler and
						// walks it to the first cell from which the selected skill can reach the
						// target. If no such cell exists, the stop still happens but no move is
						// queued.
						if ( _bi.CheckSkillTargetValid ( skill.targetType, c.pointer.teamIndex, c, target.pointer.teamIndex, target ) )
						{
							_moveTasks.Clear ();
							_battleRpc.RpcSendRequest ( true, BattlePlayer.RpcMethod.Stop, new object[]
							{
							} );
							var goalPositions = _bi.mapInstance.FindActiveSkillShootableArea ( _bi.scheduler.currentBattler, _player.selector.currentSelectedActiveSkillIndex, _bi.movementRange, target );
							if ( goalPositions.Length > 0 )
							{
								_moveTasks.AddTask (
									TaskPool.instance.CreateCoroutine (
										_movementController.MoveByPath ( _bi, _bi.scheduler.currentBattler, goalPositions[0].x, goalPositions[0].y, target, _battleRpc ) ) );
								_bi.scheduler.currentBattler.hpBar.ShowRotateArrow ( false );
							}
						}
					}
					else
					{
						IntVector2 moveTarget;
						// Tapping empty ground moves only if the ray hits a map cell.
						if ( _bi.RaycastToCell ( _player.selector.ray, out moveTarget ) )
						{
							_moveTasks.Clear ();
							_battleRpc.RpcSendRequest ( true, BattlePlayer.RpcMethod.Stop, new object[]
							{
							} );
							TapMove ( moveTarget.x, moveTarget.y );
						}
					}
				}
				else if( !isActing )
				{
					// Outside tap-move mode, a tap tries the selected skill while no action is
					// playing and the move queue is not at End.
					if ( !isEndMove )
					{
						TryAction ( _player.selector.currentSelectedActiveSkillIndex );
					}
				}
			}
		}

		/// <summary>
		/// A battler standing on the cell becomes the path target; if several match, the last one
		/// found wins. An enterable cell gets a move with no target. A blocked cell with a battler
		/// on it gets a move that targets that battler. Otherwise nothing is queued and onMoveEnd
		/// is never passed on.
		/// </summary>
		public void TapMove( int x, int y, Action onMoveEnd = null )
		{
			//タッチした先にキャラクターがいたらそのキャラクターを目標地点として設定
			IBattler target = null;
			_bi.ForEachBattlers ( (battler, teamIndex, partyIndex, battlerIndex) =>
			{
				var pos = battler.controller.cellPos;
				if ( pos.x == x && pos.y == y )
				{
					target = battler;
				}
			} );

			//タッチした先にセルがあり、且つ進入可能であれば、目標地点として設定
			Game.Battle.Map.Cell cell = _bi.mapInstance.GetCellSafe( x, y );
			if ( cell != null && cell.IsAllowEntry( _bi.scheduler.currentBattler.moveType, true ) )   
			{
				_moveTasks.AddTask (
					TaskPool.instance.CreateCoroutine (
						_movementController.MoveByPath ( _bi, _bi.scheduler.currentBattler, x, y, null, _battleRpc, onMoveEnd ) ) );
				_bi.scheduler.currentBattler.hpBar.ShowRotateArrow ( false );
			}
			else if( target != null )
			{
				_moveTasks.AddTask(
					TaskPool.instance.CreateCoroutine (
						_movementController.MoveByPath ( _bi, _bi.scheduler.currentBattler, x, y, target, _battleRpc, onMoveEnd ) ) );
				_bi.scheduler.currentBattler.hpBar.ShowRotateArrow ( false );
			}
		}

		private void OnTappedAction ()
		{
			if ( _player.IsPlayingAction || isFreeCameraMode )
			{
				return;
			}

			// The action button only works in tap-move mode and while the acting battler is the
			// one selected.
			if ( inputModeTapMove && _player.selector.selectedBattler == _bi.scheduler.currentBattler )
			{
				TryAction ( _player.selector.currentSelectedActiveSkillIndex );
				Singleton<BattleSoundPlayer>.instance.PlaySE_Action ();
			}
		}

		private void CheckStickInput ()
		{
			if ( isFreeCameraMode )
			{
				return;
			}
			// Stays true unless the jump countdown ran this frame, so any frame without a
			// countdown, including the frame that sends the jump, resets the timer at the end of
			// the method.
			var isJumpStay 	= true; //true: ジャンプしない

			var curBattler = _bi.scheduler.currentBattler;
			if( _virtualPad != null && _virtualPad.state == VirtualPadState.Dragging )
			{
				// バーチャルパッドが有効
				_moveTasks.Clear ();
				_bi.scheduler.currentBattler.hpBar.ShowRotateArrow ( false );

				// 非選択状態からの操作ならキャラにフォーカス
				if( _bi.camera.constraintTarget != _bi.scheduler.currentBattler.controller )
				{
					// If the camera was following another battler, focus goes back to the acting
					// one with skill slot 0 selected.
					_currentSelectedBattlerIndex = -1;
					_bi.camera.constraintTarget = _bi.scheduler.currentBattler.controller;
					_player.selector.Select ( _bi.scheduler.currentBattler, _bi.scheduler.currentBattler.controller.actionStartPos, 0 );
					_battleMenu.footerView.timelineView.SetTimelineOffset ( GetCurrentBattlerIndex () );
				}

				// 目標距離を変更（アニメーションはサーバー処理で行うので、問い合わせだけ行うのでサーバーに送らない）
				_bi.camera.targetDistance = _bi.camera.currentDistance * movementCameraDistanceScale;
				_isMoving = true;

				_bi.visualizer.ClearAutoSkillRange ();
				curBattler.controller.SetMotion ( ActorMotion.RUN );

				// 振り分け比率を算出
				var clpos = _virtualPad.position;
				// The pad position sets the direction and share of the free movement. The
				// collision checks run only when UpdateMove returns true.
				if( _movementController.UpdateMove( curBattler, clpos.x, clpos.y, freeMoveSpeed ) )
				{
					if( _movementController.principalCollisionDirection != BattlerProperty.Direction.NA )
					{
						// 同じ方向に当たっているか
						if( _movementController.principalCollisionDirection == _prevCollisionDir ||
							_prevCollisionDir == BattlerProperty.Direction.NA )
						{
							// mydirに進入可能か判定
							var mpos = IntVector2.zero;
							var myDir = BattleCharacterController.directionTable[(int)_movementController.principalCollisionDirection];
							// CheckMove works out one step from the battler's cell in the
							// direction of the wall hit. Jump means that neighbour can only be
							// reached by jumping.
							var state = _bi.movementRange.CheckMove ( curBattler.moveType, _bi.scheduler.currentTeamIndex, curBattler.controller.cellPos.x, curBattler.controller.cellPos.y, myDir.x, myDir.y, ref mpos.x,
								ref mpos.y );
							if( state == MovementRangeMap.MovementState.Jump )
							{
								// 壁を検出：ジャンプを待機
								{
									if( _currentJumpWait > 0f )
									{
										// キャラクタの正面方向（左下への移動なら045-135度）
										var realdir = curBattler.controller.cellPos - myDir;
										var realvec = new Vector3 ( realdir.x, 0f, realdir.y );

										// キャラクターの壁に対するの最寄りの端の方向を求める
										var prev 	= curBattler.controller.pos - _bi.mapInstance.offset - realvec;
										prev.y		= 0f;
										prev.x 		= Mathf.Min ( 0.5f, Mathf.Abs ( prev.x ) ) * Mathf.Sign ( prev.x );
										prev.z 		= Mathf.Min ( 0.5f, Mathf.Abs ( prev.z ) ) * Mathf.Sign ( prev.z );
										var prevdir = prev.normalized;

										var mydirnm = new Vector3 ( myDir.x, 0f, myDir.y ).normalized;
										var v1 		= Vector3.Dot ( prevdir, mydirnm );

										if( v1 > jumpThreshold )
										{
											// 待機時間を減らす
											_currentJumpWait -= Time.deltaTime;
										}
										else
										{
											// Sliding along the wall at a steep angle restarts the
											// full wait instead of counting down.
											_currentJumpWait = jumpWaitMax;
										}

										isJumpStay = false;
									}
									else
									{
										// ジャンプ
										_battleRpc.RpcSendRequest ( true, BattlePlayer.RpcMethod.MoveTo, new object[]
										{
											myDir.x, myDir.y
										} );
									}
								}
							}
						}
					}

					// Stored on every frame in which UpdateMove returns true, even with no
					// collision, so a direction change restarts the countdown.
					_prevCollisionDir = _movementController.principalCollisionDirection;
				}

				// ステータスウィンドウの配置ずらす
				_battleMenu.SetStatusWindowPosition ( true );
			}
			else
			{
				// タッチしていないときはマスにはめる
				if( _isMoving )
				{
					// On release after dragging, the battler snaps to the cell its world position
					// falls in and the run state is undone: idle motion, sound, movement reset,
					// status window, rotate arrow, auto-skill ranges and camera distance.
					var nextindex = _bi.mapInstance.CalculatePositionToMapIndex ( _bi.scheduler.currentBattler.controller.pos );
					_battleRpc.RpcSendRequest ( true, BattlePlayer.RpcMethod.FitToCell, new object[]
					{
						nextindex.x, nextindex.y
					} );

					// 停止モーションを呼ぶ
					_bi.scheduler.currentBattler.controller.SetIdleMotion();

					_isMoving = false;
					Singleton<BattleSoundPlayer>.instance.PlaySE_StopRun ();
					_movementController.InitMove ();

					// ステータスウィンドウの配置戻す
					_battleMenu.SetStatusWindowPosition ( false );
					_bi.scheduler.currentBattler.hpBar.ShowRotateArrow ( true );

					_bi.visualizer.ShowAllAutoSkillRange ( _bi.scheduler.currentBattler );
					_bi.camera.targetDistance = _bi.camera.currentDistance;
				}
			}

			if ( isJumpStay )
			{
				InitJumpState ();
			}
		}

		private void TryAction ( int activeSkillIndex )
		{
			// A skill is requested only on the local party's controllable turn outside Map mode,
			// and only if the skill reports CAN_USE for that slot.
			if ( _player.IsPlayingAction )
			{
				return;
			}

			if ( isMyPartyTurn &&
			     !isFreeCameraMode &&
			     _turnStatus == TurnStatus.Controllable )
			{
				var curBattler = _bi.scheduler.currentBattler;
				var skill = curBattler.activeSkills[activeSkillIndex];
				var state = skill.UsableState ( activeSkillIndex );

				if ( state == BattleActiveSkill.ActiveSkillState.CAN_USE )
				{
					curBattler.hpBar.ShowRotateArrow ( false );
					// Input stays blocked and End Action hidden until InitUpdateTask runs after
					// the Skill request has been resolved.
					_turnStatus = TurnStatus.None;
					_battleMenu.isAllInputBlocked = true;
					_battleMenu.footerView.ShowEndAction ( false );
					_battleRpc.RpcSendRequest ( BattlePlayer.RpcMethod.Skill, new object[]
					{
						curBattler, activeSkillIndex
					} );
				}
			}
		}

		/// <summary>
		/// Runs once per frame for as long as it is the turn driver, doing nothing while an action
		/// plays. Pressing Return tries skill 0 and ends the coroutine whether or not the skill was
		/// sent.
		/// </summary>
		IEnumerator UpdateControl ()
		{
			while ( true )
			{
				if ( _player.IsPlayingAction )
				{
					yield return null;
				}
				else
				{
					if ( isMyPartyTurn )
					{
						CheckStickInput ();

						if ( !isFreeCameraMode )
						{
							// 移動表示オン
							if ( _isMoving )
							{
								_player.selector.ShowActiveSkillRange ();
							}

							_bi.scheduler.currentBattler.UpdateAction ();

							if ( Input.GetKeyDown ( KeyCode.Return ) )
							{
								TryAction ( 0 );
								break;
							}
						}
					}

					yield return null;
				}
			}
		}

		IEnumerator UpdateAI ()
		{
			while ( true )
			{
				// Waits until the movement range exists, since the AI needs it to plan.
				if ( _bi.movementRange != null )
				{
					break;
				}

				yield return null;
			}
			// Only the network master runs the AI; on other clients the coroutine ends and
			// _turnStatus stays AI.
			if ( !Singleton<PhotonNetworkController>.instance.isMaster )
			{
				//ホストのみの処理
				yield break;
			}
			var c = _bi.scheduler.currentBattler;
			yield return c.DoActionByAI ( _bi, _player );
			// Reached after the master's AI has finished its action.
			_turnStatus = TurnStatus.None;
		}

		private void OnMoveTaskEnd()
		{
			// Registered as the battle instance's move-end callback and also called directly when
			// auto battle is toggled.
			_player.selector.ShowActiveSkillRange ();
		}

		// -----------------------------------------------------------------------

		public IEnumerator StartBattle ()
		{
			yield return _bi.OnStartBattle ();
		}

		public IEnumerator ResumeBattle ()
		{
			yield return _bi.OnResumeBattle ();
		}

		public IEnumerator ReadyBattle ()
		{
			// Input stays blocked through the ready step; InitUpdateTask unblocks it later if the
			// turn is the local party's.
			_bi.player.battleMenu.isAllInputBlocked = true;
			_player.UpdateTimelineView ( GetCurrentBattlerIndex () );

			yield return _bi.OnReadyBattle ();

			if ( isMyPartyTurn )
			{
				// ターンを開始してからボタン表示する
				_bi.player.battleMenu.footerView.ShowEndAction ( true );
			}

			_player.selector.Select ( _bi.scheduler.currentBattler );
			// Reapplying the header's auto state sets the time scale and, on a local turn, may
			// restart the driver before InitUpdateTask sets it up anyway.
			ChangeAutoBattleEnable ( _battleMenu.headerView.isAutoBattle );

			InitUpdateTask ();
		}

		public IEnumerator ChangeToNextBattler ()
		{
			// Stops the old turn driver before anything else so it cannot act during the turn
			// change.
			_tasks.Clear ();

			// 自分にぶら下がって発動してるスキル
			yield return _bi.OnActionEnd ();

			// クリア条件判定等
			DecideClear ();
			// Each accepted continue is followed by a fresh DecideClear, so the loop runs again
			// only if the battle is still lost and continues remain. A declined continue leaves
			// the status at Lose.
			while ( _gameStatus == GameStatus.Lose &&
					GetContinuableCount () > 0 )
			{
				// コンテニューダイアログ整理
				var cancel = false;
				yield return ContinueProcess ( ret => { cancel = !ret; } );

				if ( cancel )
				{
					break;
				}
				DecideClear ();
			}

			// The battle goes on: the turn advances, the camera mode button follows whether the
			// new turn is the local party's, and the timeline and turn driver are rebuilt.
			if ( _gameStatus == GameStatus.None )
			{
				// 行動終了、スピードダウンの判定（同期でサーバーに通知）
				yield return _bi.ChangeBattler ( false );

				_battleMenu.headerView.SetEnableCameraModeButton ( isMyPartyTurn );

				// 次ターンへの移行ステップ（同期でサーバーに通知）
				yield return _bi.OnChangeUnit ();

				// タイムラインの更新
				_player.UpdateTimelineView ( GetCurrentBattlerIndex () );

				InitUpdateTask ();
			}
			else
			{
				if( _battleMenu.headerView.isAutoBattle )
				{
					// At battle end auto battle is switched off through the header, input and the
					// pad are disabled, and normal speed is restored before the win or lose
					// handler runs.
					_battleMenu.headerView.OnTapAutoBattle ( false, false );
				}
				_battleMenu.isAllInputBlocked = true;
				_battleMenu.footerView.ShowEndAction ( false );
				Time.timeScale = 1f;
				_player.virtualPad.enable = false;
				if ( _gameStatus == GameStatus.Win )
				{
					_player.OnGameWin ();
				}
				else
				{
					_player.OnGameLose ();
				}
			}
		}

		private int GetContinuableCount ()
		{
			// Allowed continues minus those already used; for example, 3 allowed and 1 used gives
			// 2. The count is forced to 0 when user lock flags exist and the tutorial is not
			// finished. Callers check > 0 and < 1, so a negative count also means no continue.
			var count = _initData.cond.continuableCount - _bi.player.history.continueCount;
			if ( Singleton<UserDataProxy>.instance.hasUserLockFlags &&
				!Singleton<UserDataProxy>.instance.GetGameUnlocked ( LockType.TutorialEnd ) )
			{
				count = 0;
			}
			return count;
		}

		/// <summary>
		/// yesno is 0 while waiting, 1 for continue and 2 for decline. onEnd gets true only for 1.
		/// </summary>
		IEnumerator ContinueProcess ( Action<bool> onEnd )
		{
			var continuable = GetContinuableCount ();
			if ( continuable < 1 )
			{
				yield break;
			}

			var yesno = 0;

			// タイムスケール
			Time.timeScale = 1f;

			_battleMenu.isAllInputBlocked = true;

			var costContinue = Consts.GetByName ( "QUEST_BATTLE_CONTINUE_COST" ).value_int;
			// If the player has fewer gems than the continue cost, the result is a decline and no
			// dialog is shown.
			if ( Singleton<UserDataProxy>.instance.userData.user.totalGem < costContinue )
			{
				yesno = 2;
			}
			else
			{
				var dialog = ContinueDialogView.Create ();
				dialog.Set ( continuable, _player.history, Singleton<UserDataProxy>.instance.userData.user.totalGem,
				             () =>
				             {
					             SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop ();
					             yesno = 1;
				             }, () =>
				                {
					                SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop ();
					                yesno = 2;
				                } );
				SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushInstance ( dialog, result =>
				{
					SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop ();
					yesno = 2;
				} );
			}

			// 選択待ち
			while ( yesno == 0 )
			{
				yield return null;
			}

			if ( yesno == 1 )
			{
				// 継続
				var api = new QuestBattleContinueRequest ();
				// The continue API request must finish before the local battlers are revived
				// through OnContinue.
				yield return Singleton<RequestProcessor>.instance.Request ( api, () => { } );

				// 自キャラの復活処理
				yield return _bi.OnContinue ();

				// Resetting the status lets the later DecideClear in ChangeToNextBattler judge the
				// revived state afresh.
				_gameStatus = GameStatus.None;
				_battleMenu.isAllInputBlocked = false;
			}

			// タイムスケール
			if ( isAutoBattle )
			{
				Time.timeScale = autoBattleSpeed;
			}

			onEnd ( yesno == 1 );
		}

		private void InitUpdateTask ()
		{
			_tasks.Clear ();

			// In single play, the local party's manual turn gets UpdateControl and every other
			// turn gets UpdateAI. In multiplay, a player slot whose descriptor ID is >= 0 gets
			// UpdateControl and any other slot gets the AI.
			if ( !_initData.isMultPlay )
			{
				if ( isMyPartyTurn &&
					 !isAutoBattle )
				{
					Singleton<BattleSoundPlayer>.instance.PlaySE_PlayerControllable ();
					_tasks.AddTask ( new CoroutineTask ( UpdateControl () ) );
					_turnStatus = TurnStatus.Controllable;
					_bi.player.battleMenu.footerView.ShowEndAction ( true );
					_bi.player.battleMenu.headerView.SetEnableCameraModeButton ( true );
				}
				else
				{
					_tasks.AddTask ( new CoroutineTask ( UpdateAI () ) );
					_turnStatus = TurnStatus.AI;
					_bi.player.battleMenu.footerView.ShowEndAction ( false );
					_bi.player.battleMenu.headerView.SetEnableCameraModeButton ( false );
				}
			}
			else
			{
				var sc = _player.battleInstance.scheduler;
				var pd = _initData.GetPlayer ( sc.currentTeamIndex, sc.currentPartyIndex );
				if ( pd.ID >= 0 )
				{
					Singleton<BattleSoundPlayer>.instance.PlaySE_PlayerControllable ();
					_tasks.AddTask ( new CoroutineTask ( UpdateControl () ) );
					_turnStatus = TurnStatus.Controllable;
					_bi.player.battleMenu.footerView.ShowEndAction ( true );
				}
				else
				{
					_tasks.AddTask ( new CoroutineTask ( UpdateAI () ) );
					_turnStatus = TurnStatus.AI;
				}
			}

			// Whatever driver was chosen, input stays blocked unless the turn is the local
			// party's.
			if ( isMyPartyTurn )
			{
				_battleMenu.isAllInputBlocked = false;
			}
			else
			{
				_battleMenu.isAllInputBlocked = true;
			}
		}

		private void DecideClear ()
		{
			// Retire is kept as it is, so conditions cannot override a player's retirement.
			if ( _gameStatus == GameStatus.Retire )
			{
				return;
			}

			var cond = _initData.cond;

			//敗北判定
			if ( _condition.CheckCondition ( cond.defeatCond1, cond.defeatCondParam1 ) ||
				_condition.CheckCondition ( cond.defeatCond2, cond.defeatCondParam2 ) ||
				_condition.CheckCondition ( cond.defeatCond3, cond.defeatCondParam3 ) )
			{
				_gameStatus = GameStatus.Lose;
				Debug.Log("lose");
			}
			// 勝利判定
			else if ( _condition.CheckCondition ( cond.clearCond1, cond.clearCondParam1 ) ||
				_condition.CheckCondition ( cond.clearCond2, cond.clearCondParam2 ) ||
				_condition.CheckCondition ( cond.clearCond3, cond.clearCondParam3 ) )
			{
				_gameStatus = GameStatus.Win;
				Debug.Log("win");
			}

			// The static forceBattleQuit (1 for win, 2 for lose) overrides the result of the
			// condition checks.
			if( forceBattleQuit == 1 )
			{
				_gameStatus = GameStatus.Win;
			}
			else if( forceBattleQuit == 2 )
			{
				_gameStatus = GameStatus.Lose;
			}
		}

		public void Update ()
		{
			// The turn driver runs before the move queue in each frame.
			_tasks.Execute ();
			_moveTasks.Execute ();
		}

		public void Destroy ()
		{
			_battleMenu.HideMenu ();
			_battleMenu.footerView.unitStatusView.SetActive ( false );
			_battleMenu.isAllInputBlocked = false;
			// Leaves the static movement zoom scale equal to the far-camera scale for later
			// battles.
			movementCameraDistanceScale = farCameraDistanceScale;
		}
	}
}

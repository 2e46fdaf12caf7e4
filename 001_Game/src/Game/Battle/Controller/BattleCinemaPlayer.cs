/*
 * Runs Lua cinema scripts in the middle of a battle: it hides the battle overlays, stops the
 * battle camera, pauses the controller task and hides the menu, then restores all of it
 * afterwards. Each public coroutine sets up which battlers are visible and builds a
 * CinemaDescription with a position offset and the proxy actors. It then waits on _Play, which
 * drives a CinemaPlayer every frame until the script's end callback disposes it. Setup and Dispose
 * work as a pair: Setup saves the menu's input-block flag into _inputBlocked and Dispose writes it
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Game.Studio;
using Game.Cinema;

using Engine.Common;
using Engine.Utility;


using Game.Battle.Skill;
using Game.Battle.Battler;

namespace Game.Battle.Controller
{
	#region cinema

	/// <summary>
	/// Works on the given BattleInstance's visualizer, camera, menu, controller task and battlers
	/// for as long as a cinema plays.
	/// </summary>
	public class BattleCinemaPlayer
	{
		BattleInstance _bi;
		/// <summary>
		/// Copy of the menu's all-input-blocked flag taken by Setup and written back by Dispose. A
		/// second Setup before Dispose would overwrite the saved value.
		/// </summary>
		bool           _inputBlocked;

		public BattleCinemaPlayer(BattleInstance bi)
		{
			_bi = bi;
		}

		/// <summary>使用アクター情報</summary>
		public class CinemaDescription
		{
			/// <summary>
			/// Origin handed to CinemaPlayer. It is zero for event cinemas and the caster's
			/// position for skill cinemas.
			/// </summary>
			public Vector3 offset;
			/// <summary>
			/// Maps the script's proxy slot indices to actors. Skill cinemas put the caster in slot
			/// 0 and the targets in slots 1 and up.
			/// </summary>
			public List<ProxySetting> proxySettings;

			/// <summary>使用アクター</summary>
			public class ProxySetting
			{
				public int proxyIndex;
				public Actor actor;

				public ProxySetting(int index, Actor act)
				{
					proxyIndex = index;
					actor = act;
				}
			}
		}

		/// <summary>
		/// Registers the proxies, then loads the script. The load callback activates the main
		/// camera and starts the script, and the script's end callback disposes the player and sets
		/// cp to null. That null is what ends the per-frame loop below.
		/// </summary>
		private IEnumerator _Play(string fileName, CinemaDescription desc)
		{
			// A null desc gives a zero offset and no proxies. A non-null desc must carry a
			// non-null proxySettings list.
			var cp = new CinemaPlayer(desc == null ? Vector3.zero : desc.offset, 0f);
			if(desc != null)
			{
				for(int i = 0; i < desc.proxySettings.Count; i++)
                {
					cp.RegistProxyEntity(desc.proxySettings[i].proxyIndex, desc.proxySettings[i].actor);
				}
			}
			cp.Initialize(fileName, () =>
			{
				Singleton<Studio.CameraResourceFactory>.instance.Activate(Studio.CameraName.Main);
				cp.StartScript(() =>
				{
					cp.Dispose();
					cp = null;
				});
			});

			// cp is captured by both lambdas, so the end callback clearing it stops this loop.
			// Until then Execute is called once per frame.
			while(cp != null)
			{
				cp.Execute();
				yield return null;
			}
		}

		#region event cinema

		/// <summary>
		/// Hides skill range, area, player marker, movement range and target effects, freezes the
		/// camera and pauses the controller task.
		/// </summary>
		void Setup()
		{
			_bi.visualizer.HideActiveSkillRange();
			_bi.visualizer.HideArea();
			_bi.visualizer.SetPlayerMarkerVisible(false);
			_bi.visualizer.SetMovementRangeVisible(false);
			_bi.visualizer.SetTargetEffectVisible(false);
			_bi.camera.mode = BattleCamera.CameraMode.Stop;
			_bi.camera.SetDefaultCameraClipDistance();
			_bi.controllerTask.status = TaskStatus.Pause;
			// Saved before the flag is cleared, so Dispose can restore the state from before the
			// cinema.
			_inputBlocked = _bi.player.battleMenu.isAllInputBlocked;
			_bi.player.battleMenu.isAllInputBlocked = false;
			_bi.player.battleMenu.SetActive(false);
		}

		/// <summary>
		/// Undoes Setup and also reselects the scheduler's current battler. It resets the screen
		/// color, depth of field, blur and camera, and makes every battler visible again with its
		/// idle motion.
		/// </summary>
		void Dispose()
		{
			_bi.player.selector.Select(_bi.scheduler.currentBattler);
			_bi.player.selector.ShowActiveSkillRange();
			_bi.visualizer.ShowArea();
			_bi.visualizer.SetPlayerMarkerVisible(true);
			_bi.visualizer.SetMovementRangeVisible(true);
			_bi.visualizer.SetTargetEffectVisible(true);
			_bi.player.battleMenu.isAllInputBlocked = _inputBlocked;
			_bi.player.battleMenu.SetActive(true);
			_bi.camera.mode = BattleCamera.CameraMode.Constraint;
			_bi.camera.SetBattleCameraClipDistance();
			_bi.controllerTask.status = TaskStatus.Execute;

			_bi.background.Show();
			Singleton<Studio.ImageEffectScreenColor>.instance.Reset(0.5f);
			Singleton<Studio.ImageEffectDoF>.instance.enable = false;
			Singleton<Studio.ImageEffectBlur>.instance.enable = false;

			_bi.camera.Reset();

			// リザルト表示だけBattlerが何かのタイミングで再描画されるので、可視状態も戻してあげる必要がある（イベントシネマ側でキャラクターを非表示にしてるため）
			System.Action<IBattler, int, int, int> changeVisible = (battler, t, p, b) =>
			{
				battler.controller.SetPosMarkerVisible(true);
				battler.controller.actor.Tilt(BattleCharacterController.tiltAngle, 0.0f);
				battler.controller.SetIdleMotion();
				battler.controller.actor.Execute();
				battler.hpBarVisible = true;
				battler.controller.SetVisible(true);
			};

			// The three int parameters of the callback are not used here.
			_bi.ForEachBattlers(changeVisible);
		}

		/// <summary>
		/// With hideBattler false only Setup takes effect and every battler stays visible.
		/// </summary>
		void SetupEventCinema(bool hideBattler)
		{
			Setup();
			var changeVisible = new System.Action<IBattler, int, int, int>((battler, t, p, b) =>
			{
				if(hideBattler)
				{
					battler.hpBarVisible = false;
					battler.controller.SetVisible(false);
				}
			});
			_bi.ForEachBattlers(changeVisible);
		}

		void DisposeEventCinema()
		{
			Dispose();
		}

		public IEnumerator PlayEventCinema(string cinemaScript,  bool hideBattlers, System.Action onEnd = null)
		{
			// カメラ演出オンオフスイッチ、下記設定のみだと演出がなくなり終了してしまうので、
			// 演出ゲームオブジェクトにオフアニメーションを追加
			Singleton<ImageEffectCrossFade>.instance.enable        = true;
			Singleton<ImageEffectCrossFade>.instance.additive      = false;
			Singleton<ImageEffectCrossFade>.instance.isCrossFade   = true;
			Singleton<ImageEffectCrossFade>.instance.StartAnimation(0.5f);

			// The footer's end-action button is hidden for the cinema and restored to this saved
			// state afterwards.
			bool isShowEndAction = _bi.player.battleMenu.footerView.isShowEndAction;
			_bi.player.battleMenu.footerView.ShowEndAction(false);
			SetupEventCinema(hideBattlers);
			var desc = new CinemaDescription();
			desc.offset = Vector3.zero;
			desc.proxySettings = new List<CinemaDescription.ProxySetting>();

			// In a Unity coroutine this yield runs _Play to completion before the cleanup below.
			// The script name gets ".lua" appended.
			yield return _Play(cinemaScript + ".lua", desc);

			DisposeEventCinema();
			_bi.player.battleMenu.footerView.ShowEndAction(isShowEndAction);
			if (onEnd != null) onEnd();
		}

		#endregion

		#region skill cinema

		/// <summary>
		/// Clears markers, tilt and HP bars on every battler, and hides everyone except the caster
		/// and the listed targets.
		/// </summary>
		void SetupSkillCinema(IBattler caster, List<IBattler> targets)
		{
			Setup();
			var changeVisible = new System.Action<IBattler, int, int, int>((battler, t, p, b) =>
			{
				battler.controller.SetPosMarkerVisible(false);
				battler.controller.actor.Tilt(0, 0.0f);
				battler.controller.actor.Execute();
				battler.hpBarVisible = false;
				if(battler != caster && !targets.Contains(battler))
				{
					battler.controller.SetVisible(false);
				}
			});
			_bi.ForEachBattlers(changeVisible);
		}

		void DisposeSkillCinema()
		{
			Dispose();
		}

		public IEnumerator PlaySkillCinema(IBattler caster, List<IBattler> targets, string cinemaScript)
		{
			// カメラ演出オンオフスイッチ、下記設定のみだと演出がなくなり終了してしまうので、
			// 演出ゲームオブジェクトにオフアニメーションを追加
			Singleton<ImageEffectCrossFade>.instance.enable        = true;
			Singleton<ImageEffectCrossFade>.instance.additive      = false;
			Singleton<ImageEffectCrossFade>.instance.isCrossFade   = true;
			Singleton<ImageEffectCrossFade>.instance.StartAnimation(0.5f);

			// This save and restore is nested around the one in Setup. Setup therefore captures
			// false, and Dispose sets false, before the value saved here is written back.
			var inputBlock = _bi.player.battleMenu.isAllInputBlocked;
			_bi.player.battleMenu.isAllInputBlocked = false;
			_bi.player.battleMenu.SetActive(false);
			SetupSkillCinema(caster, targets);
			var desc = new CinemaDescription();
			// The caster's position becomes the script origin.
			desc.offset = caster.controller.pos;
			desc.proxySettings = new List<CinemaDescription.ProxySetting>();
			// A caster with a parent is represented in slot 0 by the parent's actor instead of its
			// own.
			if (caster.parent != null)
			{
				desc.proxySettings.Add(new CinemaDescription.ProxySetting(0, caster.parent.controller.actor));
			}
			else
			{
				desc.proxySettings.Add(new CinemaDescription.ProxySetting(0, caster.controller.actor));
			}

			// Target i goes to slot i + 1, so two targets fill slots 1 and 2.
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i].parent != null)
				{
					desc.proxySettings.Add(new CinemaDescription.ProxySetting(i + 1, targets[i].parent.controller.actor));
				}
				else
				{
					desc.proxySettings.Add(new CinemaDescription.ProxySetting(i + 1, targets[i].controller.actor));
				}
			}

			yield return _Play(cinemaScript + ".lua", desc);

			// Puts the caster and targets back after the script may have moved them. Parent actors
			// used as proxies are not reset here.
			caster.controller.ResetTransform();
			for (int i = 0; i < targets.Count; i++)
			{
				targets[i].controller.ResetTransform();
			}

			DisposeSkillCinema();
			_bi.player.battleMenu.isAllInputBlocked = inputBlock;
			_bi.player.battleMenu.SetActive(true);
		}
		#endregion
	}

	#endregion
}

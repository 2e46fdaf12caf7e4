/*
 * Plays the on-screen presentation of one active skill use and an optional counter as a chain of
 * Unity coroutines. Play frames the skill's caster and targets first. It then runs the skill
 * response and then the counter response, each as a pre-skill hook, buff and debuff effects for
 * the caster and every target, and the skill animation. Death animations and restoring the field
 * overlays come last. The current camera and its manipulator are shared fields that the setup
 * steps switch between the main camera and sub camera 1, and every popup and shake goes through
 * whichever is current. Work that runs side by side is gathered into ParallelExecutableTask
 * objects that are pumped once per frame until their status reaches End.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine;
using Engine.Platforms;
using Engine.Platforms.Unity;
using Engine.Common;
using Engine.Utility;
using Game;
using Game.Scene;
using Game.Scene.Battle;
using Game.Battle.Utility;
using Game.Battle.Controller;
using Game.Battle.Battler;
using static Game.Battle.Battler.BattlerProperty;
using Game.Battle.Skill;
using Game.Studio;
using Game.Studio.Effect;
using Game.Battle.Sound;
using Game.MasterLegacy;
using DG.Tweening;

namespace Game.Battle.Controller
{
    /// <summary>
    /// Bound to one skill response and one counter response for its whole life. Play must run
    /// SetupCommon first, because popups and shakes read _currentCamera and
    /// _currentCameraManipurator, which start out null.
    /// </summary>
    public class BattleActiveSkillAnimationPlayer
    {
	private BattleInstance _bi;
	private BattleView _battleMenu;
	private BattleCommandResponse _skillResponse;
	private BattleCommandResponse _counterResponse;
	/// <summary>
	/// Built in the constructor and only used for skills whose master data has a cinema_script.
	/// </summary>
	private BattleCinemaPlayer _cinema = null;
	/// <summary>
	/// Set to the main camera by SetupCamera, replaced by sub camera 1 in _SetupSkillCamera, and
	/// put back to the main camera by _SetupAnim(null, ...).
	/// </summary>
	private ICameraResource _currentCamera = null;
	private BattleCameraManipurator _currentCameraManipurator = null;
	/// <summary>
	/// Captured once in SetupCommon so SetupColor can tint the background relative to its starting
	/// colour. Restoring with white brings back exactly this colour, and repeated dimming does not
	/// compound.
	/// </summary>
	private Color _bgColor;

	public BattleActiveSkillAnimationPlayer(BattleInstance bi, BattleView battleMenu, BattleCommandResponse skillResponse, BattleCommandResponse counterResponse)
	{
	    _bi = bi;
	    _battleMenu = battleMenu;
	    _skillResponse = skillResponse;
	    _counterResponse = counterResponse;
	    _cinema = new BattleCinemaPlayer(_bi);
	}

	/// <summary>
	/// Dollies the main camera to the mean position of the caster and all targets. The caster
	/// counts in the divisor, so a caster at (0,0,0) and one target at (2,0,4) give (1,0,2). An
	/// empty target list gives the caster's own position.
	/// </summary>
	IEnumerator SetupCamera(IBattler caster, List<IBattler> targets)
	{
	    Vector3 centerPos = caster.controller.pos;
	    for (int i = 0; i < targets.Count; i++)
	    {
		centerPos += targets[i].controller.pos;
	    }
	    centerPos /= targets.Count + 1;

	    BattleCamera camera = _bi.camera;
	    _currentCamera = camera.cameraResource;
	    _currentCameraManipurator = camera.manipurator;
	    _currentCameraManipurator.Dolly(centerPos, BattleRuler.skillAnimCameraSpeed, Ease.OutSine);
	    // Returns after 0.1 s, not after the dolly's skillAnimCameraSpeed duration.
	    yield return new SleepCoroutine(0.1f);
	}

	/// <summary>
	/// Clears targeting and hides the range and area overlays and the player marker. It then pauses
	/// camera control and frames only the main skill response, not the counter.
	/// </summary>
	private IEnumerator SetupCommon()
	{
	    _bi.ClearTargettingState();
	    _bi.visualizer.HideMovementRange();
	    _bi.visualizer.HideActiveSkillRange();
	    _bi.visualizer.HideArea();
	    _bi.visualizer.SetPlayerMarkerVisible(false);
	    // DisposeCommon switches the camera back to Constraint once the whole sequence ends.
	    _bi.camera.mode = BattleCamera.CameraMode.Pause;
	    // Read before any SetupColor call changes the background.
	    _bgColor = _bi.background.color;

	    IBattler caster;
	    List<IBattler> targets;
	    GetCasterAndTarget(_skillResponse, out caster, out targets);

	    yield return SetupCamera(caster, targets);
	}

	/// <summary>
	/// Caster and targets are rebuilt from _skillResponse only, so the dead check covers that
	/// response's participants.
	/// </summary>
	private IEnumerator DeadAnim()
	{
	    IBattler caster;
	    List<IBattler> targets;
	    GetCasterAndTarget(_skillResponse, out caster, out targets);

	    yield return _bi.DeadAnim(caster, targets);
	}

	/// <summary>
	/// Re-shows only the area and player marker. The movement and skill ranges hidden in
	/// SetupCommon stay hidden.
	/// </summary>
	private void DisposeCommon()
	{
	    _bi.visualizer.ShowArea();
	    _bi.visualizer.SetPlayerMarkerVisible(true);
	    _bi.camera.mode = BattleCamera.CameraMode.Constraint;
	}

	/// <summary>
	/// Plays, in parallel, the effects of the auto skills listed on the battler that pass the
	/// filters. An attackOrDefence of 0 keeps only scripts whose buff_icon is 1, and any other
	/// value keeps the rest. A bufOrDebuf of 0 keeps positive influence, and any other value keeps
	/// negative influence.
	/// </summary>
	private IEnumerator PlayBuffEffects(IBattler caster, int attackOrDefence/* 0 : attack, 1 : defence */, int bufOrDebuf /* 0 : buf, 1 : debuf */)
	{
	    // A null or empty list ends the coroutine without waiting a frame.
	    if (caster.recievedInstantStateAutoSkills == null)
	    {
		yield break;
	    }
	    if (caster.recievedInstantStateAutoSkills.Count == 0)
	    {
		yield break;
	    }

	    // count is the stacking slot for each accepted script's text popup.
	    var tasks = new ParallelExecutableTask();
	    int count = 0;
	    for (int index = 0; index < caster.recievedInstantStateAutoSkills.Count; ++index)
	    {

		var desc = caster.recievedInstantStateAutoSkills[index];
		// Looked up through the owning battler's auto skill table by slot and index. Null or
		// banned entries contribute nothing.
		BattleAutoSkill autoSkill = desc.battler.autoSkills[desc.autoSkillSlotIndex][desc.autoSkillIndex];

		if (autoSkill == null)
		{
		    continue;
		}

		if (autoSkill.isBan)
		{
		    continue;
		}

		for (int scriptIndex = 0; scriptIndex < autoSkill.scripts.Length; ++scriptIndex)
		{
		    global::Master.Entity.UnitSkillScript script = autoSkill.scripts[scriptIndex];
		    if (script == null)
		    {
			continue;
		    }
		    // Zero influence is dropped before the sign tests, so such a script never plays in
		    // either pass.
		    if (script.influence == 0)
		    {
			continue;
		    }
		    if (attackOrDefence == 0)
		    {
			if (script.buff_icon != 1)
			{
			    continue;
			}
		    }
		    else
		    {
			if (script.buff_icon == 1)
			{
			    continue;
			}
		    }
		    // For example, influence -3 is skipped when bufOrDebuf is 0 and kept when it is 1.
		    if (bufOrDebuf == 0)
		    {
			if (script.influence < 0)
			{
			    continue;
			}
		    }
		    else
		    {
			if (script.influence > 0)
			{
			    continue;
			}
		    }
		    // The script condition is evaluated only for scripts that passed every filter above.
		    if (!autoSkill.CheckScriptConditionLog(scriptIndex, desc.battler, caster, script.arg_1, script.arg_2, script.arg_3, script.arg_4))
		    {
			continue;
		    }

		    // The value is passed before incrementing, so the first accepted script gets slot 0
		    // and the second gets slot 1, 55 px higher.
		    tasks.AddTask(new CoroutineTask(PlayBuffEffect(caster, attackOrDefence, desc, script, count)));
		    ++count;
		}
	    }

	    while (tasks.status != TaskStatus.End)
	    {
		tasks.Execute();
		yield return null;
	    }
	}

	/// <summary>
	/// Slot 1 plays the large buff effect and slot 2 the large debuff effect. Other slots play
	/// nothing but still wait the same 0.25 s. After that come the skill text and, for add_state
	/// scripts, the state's own effect.
	/// </summary>
	private IEnumerator PlayBuffEffect(IBattler caster, int attackOrDefence, BattleInstance.CastedAutoSkillDescription desc, global::Master.Entity.UnitSkillScript script, int count)
	{
            // スキルエフェクト
	    float effectDuration = 0.25f;
	    if (1 == desc.autoSkillSlotIndex)
	    {
	      	BattleEffectController.instance.PlayBuffEffectLarge(desc.battler, caster, effectDuration);
	    }
	    else if(2 == desc.autoSkillSlotIndex)
	    {
	      	BattleEffectController.instance.PlayDeBuffEffectLarge(desc.battler, caster, effectDuration);
	    }
	    yield return new SleepCoroutine(effectDuration);

	    if (script.SkillText == null)
	    {
		UnityEngine.Debug.LogError(script.name + "にテキストが設定されてない");
	    }
	    else
	    {
		// テキストサクセス エフェクト
		Color color = Color.black;
		// The outline is red for negative influence and blue for positive. Black would only show
		// for zero influence, which PlayBuffEffects filters out.
		if (script.influence < 0)
		    color = Color.red;
		if (script.influence > 0)
		    color = Color.blue;
		// The vertical offset stacks parallel popups, so slot 2 sits at 110 px.
		_battleMenu.ShowText(_currentCamera.camera, caster.controller.actor.transform, Vector3.zero, new Vector3(0.0f, 55 * count, 0.0f), script.SkillText.name, Color.white, color, 1.5f, 100f);
	    }

	    // ステートによるバフ演出
	    if (script.script == "add_state")
	    {
	      	// arg_1 names the state to build against the battle's Lua instance. Its effect is
	      	// loaded before being shown on the battler.
	      	var state = new BattlerState(_bi.lua, script.arg_1);
	      	yield return state.LoadEffect(caster);
	      	yield return state.ShowEffect(caster);
	    }
	}

	/// <summary>
	/// Shows the hit reaction for every description in one executable, one after another, after an
	/// optional delay and after the skill finishes loading. Hit type is physical or magical, with
	/// plain variants for index 0 and Skill variants otherwise. A critical hit forces HitPhysical,
	/// a block applies only when not critical, and healing overrides both. For example, a critical
	/// weak magical hit from skill 2 becomes HitPhysical, with CRITICAL text at 80 px and WEAK text
	/// at 160 px.
	/// </summary>
	private IEnumerator _PlayRecieveAnim(BattleCommandResponse.Executable exe, IBattler caster, float delay, BattleActiveSkill usedSkill, int usedSkillIndex)
	{
	    if (delay > 0.0f)
	    {
		yield return new SleepCoroutine(delay);
	    }
	    while (usedSkill.isLoading)
	    {
		yield return null;
	    }

	    foreach (BattleCommandResponse.ResponseDescription desc in exe.descs)
	    {
		IBattler target = _bi.PointerToBattler(desc.target);

		float fontOffset = 0.0f;
		// An avoided or missed description skips damage, effects and the HP bar, and shows a Miss
		// popup with its avoid voice.
		if (!desc.avoid && !desc.miss)
		{
		    if (!desc.isHeal)
		    {
			// Healing neither shakes the camera nor plays the damage motion. The damage motion's
			// callback returns the target to idle.
			_currentCameraManipurator.InstantShake(new Vector3(0.1f, 0.2f, 0.1f), new Vector3(150, 150, 150), 0.25f);
			target.controller.SetDamageMotion(new System.Action(() => { target.controller.SetIdleMotion(null); }));
		    }

		    var hitType = BattleEffectController.EffectType.HitPhysical;
		    if (desc.isPhysical)
		    {
			if (usedSkillIndex == 0)
			{
			    hitType = BattleEffectController.EffectType.HitPhysical;
			}
			else
			{
			    hitType = BattleEffectController.EffectType.SkillHitPhysical;
			}
		    }
		    else
		    {
			if (usedSkillIndex == 0)
			{
			    hitType = BattleEffectController.EffectType.HitMagical;
			}
			else
			{
			    hitType = BattleEffectController.EffectType.SkillHitMagical;
			}
		    }
		    if (desc.critical)
		    {
			fontOffset += 80;
			_battleMenu.ShowCritical(_currentCamera.camera, target.controller.actor.transform, target.effectOffset, new Vector3(0, fontOffset, 0));
			hitType = BattleEffectController.EffectType.HitPhysical;
		    }
		    else
		    {
			if (desc.block)
			{
			    hitType = BattleEffectController.EffectType.Block;
			}
		    }
		    if (desc.isWeak)
		    {
			fontOffset += 80;
			_battleMenu.ShowWeak(_currentCamera.camera, target.controller.actor.transform, target.effectOffset, new Vector3(0, fontOffset, 0));
		    }
		    if (desc.isHeal)
		    {
			hitType = BattleEffectController.EffectType.Heal;
		    }

		    if (desc.isHeal)
		    {
			if (desc.valueForMP)
			{
			    _battleMenu.ShowMPHeal(_currentCamera.camera, desc.resultValue, target.controller.actor.transform, target.effectOffset);
			}
			else
			{
			    _battleMenu.ShowHPHeal(_currentCamera.camera, desc.resultValue, target.controller.actor.transform, target.effectOffset);
			}
		    }
		    else
		    {
			if (desc.valueForMP)
			{
			    _battleMenu.ShowMPDamage(_currentCamera.camera, desc.resultValue, target.controller.actor.transform, target.effectOffset);
			}
			else
			{
			    _battleMenu.ShowHPDamage(_currentCamera.camera, desc.resultValue, target.controller.actor.transform, target.effectOffset);
			}

			// Only HitPhysical, HitMagical and Block have voices, so a non-critical SkillHit type
			// damages silently. A critical hit was forced to HitPhysical, so it still plays the
			// critical voice.
			switch (hitType)
			{
			    case BattleEffectController.EffectType.HitPhysical:
			    case BattleEffectController.EffectType.HitMagical:
				if (desc.critical)
				{
				    target.voicePlayer.OnDamageCritical();
				}
				else
				{
				    target.voicePlayer.OnDamage();
				}
				break;

			    case BattleEffectController.EffectType.Block:
				target.voicePlayer.OnBlock();
				break;
			}
		    }

		    // The default hit effect plays when the skill has no vfx data or its flag allows it.
		    // The receiver vfx plays in addition whenever one exists.
		    var showDefaultHit = usedSkill.vfx == null || usedSkill.vfx.show_default_hit == true;
		    if (showDefaultHit)
		    {
			BattleEffectController.instance.Play(hitType, target.controller.actor, target.effectOffset, EffectMotionTimings.GetEmpty());
		    }
		    if (usedSkill.effectUnitRecieverVfx != null)
		    {
			usedSkill.effectUnitRecieverVfx.SetChara(target.controller.actor.gameObject, true);
			usedSkill.effectUnitRecieverVfx.Play(target.controller.actor.gameObject, target.effectOffset, EffectMotionTimings.GetEmpty());
		    }

		    target.UpdateHPBar(false);

		    // Awaited inside the loop, so each later description in the same executable starts
		    // only after the previous target's OnDamage finishes.
		    yield return target.OnDamage();
		}
		else
		{
		    _battleMenu.ShowMiss(_currentCamera.camera, target.controller.actor.transform, target.effectOffset, new Vector3(0, fontOffset, 0));
		    target.voicePlayer.OnAvoid();
		}
	    }
	}

	/// <summary>
	/// Sums drain values per receiving battler, counting only hits with a positive value and a
	/// non-null receiver. Two hits draining 30 and 20 into the same battler leave one entry of 50,
	/// which _PlayDrainAnim shows as a single heal.
	/// </summary>
	private void _RegistDrain(BattleCommandResponse.Executable exe, Dictionary<BattlerPointer, int> drains)
	{
	    foreach (BattleCommandResponse.ResponseDescription desc in exe.descs)
	    {
		if (!desc.avoid && !desc.miss)
		{
		    if (desc.drainValue > 0)
		    {
			if (!desc.drainReciever.isNull())
			{
			    if (!drains.ContainsKey(desc.drainReciever))
			    {
				drains.Add(desc.drainReciever, 0);
			    }
			    drains[desc.drainReciever] += desc.drainValue;
			}
		    }
		}
	    }
	}

	/// <summary>
	/// Shows the summed drain as one HP heal popup on the receiver and refreshes its HP bar.
	/// </summary>
	private IEnumerator _PlayDrainAnim(BattlerPointer reciever, int value, float delay)
	{
	    if (delay > 0.0f)
	    {
		yield return new SleepCoroutine(delay);
	    }
	    IBattler drainReciever = _bi.PointerToBattler(reciever);
	    _battleMenu.ShowHPHeal(_currentCamera.camera, value, drainReciever.controller.actor.transform, drainReciever.effectOffset);
	    drainReciever.UpdateHPBar(false);
	}

	/// <summary>
	/// Finishes on the first frame where accumulated deltaTime reaches wait. Zero or a negative
	/// value returns without yielding.
	/// </summary>
	private IEnumerator _Wait(float wait)
	{
	    float t = 0.0f;
	    while (t < wait)
	    {
		t += Time.deltaTime;
		yield return null;
	    }
	}

	/// <summary>
	/// Pumps the task itself each frame, because a task added to a ParallelExecutableTask only
	/// advances when Execute is called.
	/// </summary>
	private IEnumerator _Wait(ITask task)
	{
	    while (task.status != TaskStatus.End)
	    {
		task.Execute();
		yield return null;
	    }
	}

	/// <summary>
	/// Moves the view to sub camera 1 and frames the caster from a distance that grows with the
	/// farthest target, measured in cells. A target offset of (3,4) gives 5, so the camera sits at
	/// z = (-6 - 10) * cameraDistance. With no targets it sits at -6 * cameraDistance.
	/// </summary>
	private void _SetupSkillCamera(int type, IBattler caster, float cameraDistance, float cameraFov, List<IBattler> targets)
	{
	    // 倍率計算する（ターゲットまでの距離の最大を求めます）
	    float mltValue = 0.0f;
	    foreach (var battler in targets)
	    {
		IntVector2 centerDistance = battler.controller.cellPos - caster.controller.cellPos;

		var vec = new Vector3(centerDistance.x, centerDistance.y);
		float magnitude = vec.magnitude;
		if (mltValue < magnitude)
		{
		    mltValue = magnitude;
		}
	    }

	    _bi.background.SetExtraMapPosition(caster.controller.actor.transform.position);
	    _bi.background.ShowExtra();

	    // Mainカメラの座標をSub1カメラの真正面に持ってくる
	    CameraResourceFactory.instance.Activate(CameraName.Sub1);
	    _currentCamera = _bi.camera.subCamera1;
	    _currentCameraManipurator = _bi.camera.subCamera1Manipurator;
	    // Root position and rotation are copied from the main camera so the sub camera starts from
	    // the same framing.
	    _currentCameraManipurator.RootPos(_bi.camera.cameraResource.root.transform.localPosition);
	    _currentCameraManipurator.CameraPos(new Vector3(0, 0.5f, (-6 - mltValue * 2f) * cameraDistance));
	    _currentCameraManipurator.CameraRot(_bi.camera.cameraResource.camera.transform.localRotation);
	    // cameraFov is the percentage from _SetupAnim divided by 100, so camera_fov 500 gives 35.
	    _currentCameraManipurator.FOV(30 + cameraFov, 0, Ease.Linear);

	    _currentCamera.camera.clearFlags = CameraClearFlags.SolidColor;
	    _currentCamera.camera.backgroundColor = Color.black;

	    _bi.camera.manipurator.RootRotate(Vector3.zero, 0, Ease.Linear);

	    // Types 1 and 2 swing the yaw from ±70 to ±140 degrees over 0.5 s, and type 3 lowers the
	    // pitch from 80 to 40 degrees. All three are relative to the caster's facing. Type 4 only
	    // logs, and any other value keeps the start angle.
	    switch (type) {
	    case 1:
		// カメラ左　背景らしく
		_currentCameraManipurator.RootRotate(new Vector3(20, -70 + caster.controller.actor.transform.localRotation.eulerAngles.y, 0), 0, Ease.Linear);
		// DOTween drives a 0 to 1 value, and the caster's yaw is re-read on each update.
		DOTween.To(pNewValue => {
		    _currentCameraManipurator.RootRotate(new Vector3(20, Mathf.Lerp(-70, -140, pNewValue) + caster.controller.actor.transform.localRotation.eulerAngles.y, 0), 0, Ease.Linear);
		}
		, 0, 1, 0.5f);
		break;
	    case 2:
		// カメラ右　背景らしく
		_currentCameraManipurator.RootRotate(new Vector3(20, 70 + caster.controller.actor.transform.localRotation.eulerAngles.y, 0), 0, Ease.Linear);
		DOTween.To(pNewValue => {
		    _currentCameraManipurator.RootRotate(new Vector3(20, Mathf.Lerp(70, 140, pNewValue) + caster.controller.actor.transform.localRotation.eulerAngles.y, 0), 0, Ease.Linear);
		}
		, 0, 1, 0.5f);
		break;
	    case 3:
		// 背景らしく、真上から地面のほうへカメラが下がる
		_currentCameraManipurator.RootRotate(new Vector3(80, caster.controller.actor.transform.localRotation.eulerAngles.y, 0), 0, Ease.Linear);
		DOTween.To(pNewValue => {
		    _currentCameraManipurator.RootRotate(new Vector3(Mathf.Lerp(80, 40, pNewValue), caster.controller.actor.transform.localRotation.eulerAngles.y, 0), 0, Ease.Linear);
		}
		, 0, 1, 0.5f);
		break;
	    case 4:
		Debug.LogError(type + "タイプのスキルカメラはありません");
		break;
	    default:
		break;
	    }
	}

	/// <summary>
	/// With a caster, every battler except the caster and targets is tinted. With a null caster,
	/// every battler is tinted and targets is never read. The background gets color times the
	/// captured colour, so an intensity of 0.3 leaves it at 30% of its original RGB.
	/// </summary>
	private void SetupColor(IBattler caster, List<IBattler> targets, Color color)
	{
	    _bi.ForEachBattlers(
		    (battler, teamIndex, partyIndex, battlerIndex) =>
		    {
			if (caster != null)
			{
			    // The object casts force a reference comparison between the two battlers.
			    if ((object)battler != (object)caster && !targets.Contains(battler))
			    {
				battler.controller.actor.SetColor(color, 0.5f);
			    }
			}
			else
			{
			    battler.controller.actor.SetColor(color, 0.5f);
			}
		    }
		    , false);
	    _bi.background.SetColor(color * _bgColor, 0.5f);
	}

	/// <summary>
	/// A non-null skill enters the skill presentation: visibility, camera, power-charge effect and
	/// start sound. A null skill leaves it by restoring the main camera, background and all
	/// battlers.
	/// </summary>
	private IEnumerator _SetupAnim(BattleActiveSkill usedSkill, IBattler caster, List<IBattler> targets, bool skipCameraAnim)
	{
	    if (usedSkill != null)
	    {
		if (!usedSkill.animation.bg_visible)
		{
		    _bi.background.Hide();
		}
		if (!usedSkill.animation.other_unit_visible)
		{
		    _bi.SetVisibleAllBattlers(false);
		    caster.controller.SetVisible(true);
		    caster.hpBarVisible = true;
		    caster.controller.SetPosMarkerVisible(false);
		    for (int i = 0; i < targets.Count; ++i)
		    {
			targets[i].controller.SetVisible(true);
			targets[i].hpBarVisible = true;
			targets[i].controller.SetPosMarkerVisible(false);
		    }
		}
		// ５ｍ基準、数値が大きいほど遠くに引く
		float cameraDistanceRatio = usedSkill.animation.camera_distance * 0.01f * SkillCameraDistanceScale(targets);
		// 標準30フレ追加、数値が大きいほど広角、数値が小さいほど望遠
		float cameraFovRatio = usedSkill.animation.camera_fov * 0.01f;
		// カメラアニメーションType
		if (usedSkill.animation.skillcamera_type > 0 && skipCameraAnim == false)
		{
		    ImageEffectBlur.instance.enable = true;
		    ImageEffectBlur.instance.additive = false;
		    ImageEffectBlur.instance.usePrevScreen = true;
		    ImageEffectBlur.instance.intensity = 0.9f;
		    // Translate to (-0.5,-0.5), scale by 0.995, then translate back. This scales the
		    // previous frame about the screen centre for a zoom-blur trail.
		    ImageEffectBlur.instance.uvTransform =
			UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(0.5f, 0.5f, 0), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one * 0.995f) *
			UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(-0.5f, -0.5f, 0), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
		    // The main camera zooms to half the default distance during the 0.25 s blur. Then a
		    // 0.5 s crossfade covers the switch to the sub camera.
		    _bi.camera.manipurator.ZoomAbsolute(BattleCamera.defaultDistance * 0.5f, 0.25f, DG.Tweening.Ease.InSine);
		    yield return new SleepCoroutine(0.25f);
		    ImageEffectBlur.instance.enable = false;
		    ImageEffectCrossFade.instance.isCrossFade = true;
		    ImageEffectCrossFade.instance.StartAnimation(0.5f);

		    _bi.background.OffsetY(0.0f);
		    _SetupSkillCamera(usedSkill.animation.skillcamera_type, caster, cameraDistanceRatio, cameraFovRatio, targets);
		}
		else
		{
		    // Here the ratios scale the defaults, so camera_fov 100 keeps the default FOV.
		    _bi.camera.manipurator.ZoomAbsolute(BattleCamera.defaultDistance * cameraDistanceRatio, 0.5f, DG.Tweening.Ease.InOutSine);
		    _bi.camera.manipurator.FOV(BattleCamera.defaultFov * cameraFovRatio, 0.5f, DG.Tweening.Ease.InOutSine);
		}
		// The power-charge effect and sound start 0.5 s after setup, followed by another 1.5 s
		// hold.
		yield return new SleepCoroutine(0.5f);
		BattleEffectController.instance.Play(BattleEffectController.EffectType.PowerCharge, caster.controller.actor, caster.effectOffset, EffectMotionTimings.GetEmpty());
		BattleSoundPlayer.instance.PlaySE_ActiveSkillStart();
		yield return new SleepCoroutine(1.5f);
	    }
	    else
	    {
		yield return new SleepCoroutine(0.5f);
		CameraResourceFactory.instance.Activate(CameraName.Main);
		_currentCamera = _bi.camera.cameraResource;
		_currentCameraManipurator = _bi.camera.manipurator;

		_bi.background.HideExtra();
		// The background is offset to -1 on exit, where entering the sub-camera path set it to 0.
		_bi.background.OffsetY(-1.0f);
		_currentCameraManipurator.RootRotate(_bi.camera.currentRotation, 0, Ease.Linear);
		_currentCameraManipurator.ZoomAbsolute(_bi.camera.currentDistance, 0.5f, DG.Tweening.Ease.InOutSine);
		_currentCameraManipurator.FOV(BattleCamera.defaultFov, 0.5f, DG.Tweening.Ease.InOutSine);
		_bi.background.Show();
		_bi.SetVisibleAllBattlers(true);
	    }
	}

	/// <summary>
	/// Steps through the attack motion one frame at a time. Each timing row crossed in (prev, cur]
	/// starts a receive animation for every executable and adds its drains. With timings at 0.2 and
	/// 0.5 and two executables, four tasks start. With showMultiHitDelay their delays are 0, 0.3,
	/// 0.6 and 0.9 s. After the loop, drain popups run, and then continuous-state effects run, each
	/// phase waiting for the one before.
	/// </summary>
	private IEnumerator PlayDamage(BattleCommandResponse res, IBattler caster, BattleActiveSkill usedSkill, int usedSkillIndex, List<IBattler> targets, ActorMotion motionType, float motionDuration)
	{
	    var paraTasks = new ParallelExecutableTask();
	    var timings = caster.controller.actor.timings.GetRowsByMotionName(caster.modelName, Actor.residentMotionNameTable[motionType], true);
	    var drainValues = new Dictionary<BattlerPointer, int>();

	    // Starting at -1 lets a timing at time 0 fire on the first frame, where cur is 0.
	    float prev = -1;
	    int index = 0;
	    for (float cur = 0; cur <= motionDuration; cur += Time.deltaTime)
	    {
		// モーションフレームデータを調べる
		for (int i = 0; i < timings.Count; ++i)
		{
		    var time = timings[i].time;
		    // The loop bound is raised to the latest timing, so a row at 1.0 s still fires when
		    // the motion lasts only 0.8 s.
		    if (motionDuration < time)
		    {
			motionDuration = time;
		    }
		    if (prev < time && time <= cur)
		    {
			for (int j = 0; j < res.commandExecutables.Length; ++j)
			{
			    float delay = res.showMultiHitDelay ? 0.3f * index : 0.0f;
			    paraTasks.AddTask(new CoroutineTask(_PlayRecieveAnim(res.commandExecutables[j], caster, delay, usedSkill, usedSkillIndex)));
			    _RegistDrain(res.commandExecutables[j], drainValues);
			    index++;
			}
		    }
		}

		paraTasks.Execute();
		yield return null;
		prev = cur;
	    }

	    // HP吸収演出が終わるまで
	    while (paraTasks.status != TaskStatus.End)
	    {
		paraTasks.Execute();
		yield return null;
	    }

	    foreach (BattlerPointer reciever in drainValues.Keys)
	    {
		paraTasks.AddTask(new CoroutineTask(_PlayDrainAnim(reciever, drainValues[reciever], 0)));
	    }
	    while (paraTasks.status != TaskStatus.End)
	    {
		paraTasks.Execute();
		yield return null;
	    }

	    // 継続ステート演出が終わるまで
	    for (int i = 0; i < targets.Count; ++i)
	    {
		paraTasks.AddTask(new CoroutineTask(targets[i].property.continuousStateContainer.Show()));
	    }
	    while (paraTasks.status != TaskStatus.End)
	    {
		paraTasks.Execute();
		yield return null;
	    }
	}

	/// <summary>
	/// Acts only on "ravish_success" and "ravish_fail", using the first target. Any other name does
	/// nothing. The impact time in both branches comes from the SKILL2 timing rows.
	/// </summary>
	private IEnumerator PlayCustomAnimation(BattleCommandResponse.ResponseDescription desc, IBattler caster, BattleActiveSkill usedSkill, List<IBattler> targets)
	{
	    var timings = caster.controller.actor.timings.GetRowsByMotionName(caster.modelName, Actor.residentMotionNameTable[ActorMotion.SKILL2], true);
	    IBattler target = targets[0];
	    float wait;

	    switch (desc.customSkillAnimationName)
	    {
		case "ravish_success":

		    // テイク
		    wait = caster.controller.SetMotion(ActorMotion.SKILL2, (() =>
				{
				caster.controller.SetIdleMotion(null);
				}));
		    if (timings.Count > 0)
		    {
			yield return new SleepCoroutine(timings[0].time);
		    }
		    _currentCameraManipurator.InstantShake(new Vector3(0.1f, 0.2f, 0.1f), new Vector3(150, 150, 150), 0.25f);
		    // ターゲットの死亡エフェクトを殺す
		    target.controller.showDeathVfx = false;

		    // ターゲットを引っ張っていく
		    var targetTransform = target.controller.actor.gameObject.transform;
		    // 28/60 s, about 0.47 s, is used for the lift, the drop and the bounce.
		    float duration = 28 / 60f;
		    var targetPos = targetTransform.position;
		    var newPos = new Vector3(targetPos.x, 5.0f, targetPos.z);
		    targetTransform.DOMove(newPos, duration).SetEase(Ease.OutSine);
		    if (usedSkill.effectUnitRecieverVfx != null)
		    {
			usedSkill.effectUnitRecieverVfx.Play(null, target.controller.actor.gameObject.transform.position + target.effectOffset, target.controller.actor.gameObject.transform.rotation, EffectMotionTimings.GetEmpty());
		    }

		    {
			float t = 0.0f;
			while (t < duration)
			{
			    // Adds deltaTime * 5000 degrees of yaw each frame, which is 5000 degrees per
			    // second while the target rises.
			    target.controller.SetActorRotation(target.controller.rot + new Vector3(0, Time.deltaTime * 5000f, 0));
			    t += Time.deltaTime;
			    yield return null;
			}
		    }

		    // ターゲットの残りHPをコピーしたオブジェクトを再生成して、オリジナルは非表示にする
		    var casterPointer = _bi.BattlerToPointer(caster);
		    IBattler copied = null;
		    // The copy joins the caster's team and party. copied is set by the callback before
		    // this yield returns.
		    yield return _bi.CopyBattler(casterPointer.teamIndex, casterPointer.partyIndex, target, (b) =>
			copied = (b));

		    target.controller.SetVisible(false);
		    target.UpdateHPBar(true);
		    // The copy's HP is set from the description's drainValue.
		    copied.property.hp = desc.drainValue;
		    copied.controller.SetVisible(true);
		    copied.hpBarVisible = true;
		    copied.UpdateHPBar(true);
		    // Y座標を目立つくらいまで飛ばす
		    targetTransform = copied.controller.actor.gameObject.transform;
		    // The copy starts at the lifted height and falls back to the original spot while
		    // squashed. A stronger shake lands at 90% of the fall, then the scale bounces back.
		    targetTransform.position = newPos;
		    targetTransform.DOScale(new Vector3(1, 0.5f, 1), duration);
		    targetTransform.DOMove(targetPos, duration).SetEase(Ease.InSine);
		    yield return new SleepCoroutine(duration * 0.9f);
		    _currentCameraManipurator.InstantShake(new Vector3(0.1f, 0.2f, 0.1f) * 1.5f, new Vector3(150, 150, 150), 0.25f);

		    // コピーしたオブジェクトをターゲット位置に戻して縮小させる
		    targetTransform.DOScale(Vector3.one, duration).SetEase(Ease.OutBounce);
		    yield return new SleepCoroutine(duration);

		    // 吸収（仮）
		    wait = caster.controller.SetMotion(ActorMotion.EXT1, (() =>
				{
				caster.controller.SetIdleMotion(null);
				}));
		    yield return new SleepCoroutine(wait);
		    break;


		case "ravish_fail":
		    // テイク
		    wait = caster.controller.SetMotion(ActorMotion.EXT2, (() =>
				{
				caster.controller.SetIdleMotion(null);
				}));
		    if (timings.Count > 0)
		    {
			yield return new SleepCoroutine(timings[0].time);
		    }
		    // A failed ravish shows Miss at the impact time, then holds 0.5 s.
		    _battleMenu.ShowMiss(_currentCamera.camera, target.controller.actor.transform, target.effectOffset, new Vector3(0, 0, 0));
		    yield return new SleepCoroutine(0.5f);
		    break;
	    }
	}

	/// <summary>
	/// True when any target has the skip-camera status. An empty list gives false.
	/// </summary>
	private bool IsSkipCameraAnim(List<IBattler> targets)
	{
	    foreach (IBattler battler in targets)
	    {
		if (battler.property.isStatusOn(BattlerStatus.Battler_SkipSkillCameraAnim))
		{
		    return true;
		}
	    }

	    return false;
	}

	/// <summary>
	/// Returns 2 when any target has unitSize 2 or more, otherwise 1.
	/// </summary>
	private float SkillCameraDistanceScale(List<IBattler> targets)
	{
	    foreach (IBattler battler in targets)
	    {
		if (battler.unitSize >= 2)
		{
		    return 2.0f;
		}
	    }

	    return 1.0f;
	}

	private IEnumerator PlayAnim(BattleCommandResponse res, IBattler caster, List<IBattler> targets, bool isCounter)
	{
	    var oldCameraPos = _currentCamera.root.transform.localPosition;

	    int usedSkillIndex = res.usedSkillIndex;
	    // Index 0 is handled as the plain attack: no skill-name banner, and attack voices and
	    // plain hit types.
	    BattleActiveSkill usedSkill = caster.activeSkills[usedSkillIndex];

	    while (usedSkill.isLoading)
	    {
		yield return null;
	    }

	    var paraTasks = new ParallelExecutableTask();
	    var skipCameraAnim = IsSkipCameraAnim(targets);

	    // A counter turns the caster toward the first target, in parallel with the setup
	    // animation.
	    if (isCounter && targets.Count > 0)
	    {
		var dir = BattleCharacterController.Vector2Direction(targets[0].controller.cellPos - caster.controller.cellPos, BattleCharacterController.angleOffset);
		paraTasks.AddTask(TaskPool.instance.CreateCoroutine(caster.controller.RotatePlayerTask(dir, null)));
	    }

	    float intensity = 0.3f;
	    SetupColor(caster, targets, new Color(intensity, intensity, intensity, 1.0f));

	    if (usedSkill.animation != null)
	    {
		paraTasks.AddTask(TaskPool.instance.CreateCoroutine(_SetupAnim(usedSkill, caster, targets, skipCameraAnim)));
	    }

	    // Index 1 and any higher index play different name voices. The banner's second argument is
	    // true when the skill's target color is 2.
	    if (usedSkillIndex > 0)
	    {
		paraTasks.AddTask(TaskPool.instance.CreateCoroutine(_bi.player.battleMenu.onScreenNotify.ShowSkillName(usedSkill.master.name, usedSkill.target.color == 2)));

		if (usedSkillIndex == 1)
		{
		    caster.voicePlayer.OnActiveSkill1Name();
		}
		else
		{
		    caster.voicePlayer.OnActiveSkill2Name();
		}
	    }
	    else if (isCounter)
	    {
		caster.voicePlayer.OnCounterAttack();
	    }
	    else
	    {
		// The finishing attack voice plays if any target's property already reads dead at this
		// point.
		bool anyDead = false;
		foreach (IBattler target in targets)
		{
		    if (target.property.isDead)
		    {
			anyDead = true;
			break;
		    }
		}
		if (anyDead)
		{
		    caster.voicePlayer.OnAttackFinish();
		}
		else
		{
		    caster.voicePlayer.OnAttack();
		}
	    }

	    // バフ演出の終わりを待つ
	    yield return _Wait(paraTasks);

	    var attackMotionType = usedSkill.motion;
	    float wait = 0;
	    // A cinema script plays the cinema, then PlayDamage over the ATTACK motion's length. A
	    // custom animation name on the second executable's first description goes to
	    // PlayCustomAnimation, with no PlayDamage. Anything else plays vfx and motion and then
	    // PlayDamage.
	    if (!string.IsNullOrEmpty(usedSkill.master.cinema_script))
	    {
		wait = caster.controller.actor.GetMotionDuration(ActorMotion.ATTACK);
		yield return _cinema.PlaySkillCinema(caster, targets, usedSkill.master.cinema_script);
		yield return PlayDamage(res, caster, usedSkill, usedSkillIndex, targets, attackMotionType, wait);
	    }
	    else if (res.commandExecutables.Length > 1 && res.commandExecutables[1].descs.Count > 0 && !string.IsNullOrEmpty(res.commandExecutables[1].descs[0].customSkillAnimationName))
	    {
		yield return PlayCustomAnimation(res.commandExecutables[1].descs[0], caster, usedSkill, targets);
	    }
	    else
	    {
		float motionPlayWait = 0;
		var vfx = usedSkill.effectUnitVfx;
		if (vfx != null)
		{
		    vfx.Play(caster.controller.actor.gameObject, caster.effectOffset, caster.modelName, Actor.residentMotionNameTable[attackMotionType]);
		    if (vfx.startTime < 0)
		    {
			// A negative vfx startTime delays the motion, so -0.4 starts the motion 0.4 s after
			// the vfx.
			motionPlayWait = vfx.startTime * -1;
		    }
		}
		yield return new SleepCoroutine(motionPlayWait);

		float motionEndTime = caster.controller.SetMotion(attackMotionType, (() =>
			    {
			    caster.controller.SetIdleMotion(null);
			    }));

		// Damage timing runs to the later of the vfx end and the motion end. A vfx ending at 1.2 s
		// with a 0.9 s motion gives 1.2.
		float endTime = vfx == null ? 0 : vfx.endTime;
		if (endTime < motionEndTime)
		{
		    endTime = motionEndTime;
		}

		yield return PlayDamage(res, caster, usedSkill, usedSkillIndex, targets, attackMotionType, endTime);
	    }

	    yield return caster.OnUseSkill(usedSkillIndex);

	    // 演出終了
	    if (usedSkill.animation != null)
	    {
		yield return _SetupAnim(null, caster, targets, skipCameraAnim);
	    }
	    // White tints every battler back to full and returns the background to the captured
	    // colour.
	    SetupColor(null, null, Color.white);

	    // バフ演出の終わりを待つ
	    yield return _Wait(paraTasks);

	    // Holds for the camera speed before the next response or the death animations.
	    yield return new SleepCoroutine(BattleRuler.skillAnimCameraSpeed);
	}

	/// <summary>
	/// The caster comes from the response's team, party and battler indices. Targets are every
	/// description's target, in order of first appearance with duplicates removed. No executables
	/// give an empty list.
	/// </summary>
	private void GetCasterAndTarget(BattleCommandResponse res, out IBattler caster, out List<IBattler> targets)
	{
	    caster = _bi.teams[res.caster.teamIndex].parties[res.caster.partyIndex].battlers[res.caster.battlerIndex];
	    targets = new List<IBattler>();
	    if (res.commandExecutables.Length > 0)
	    {
		foreach (var e in res.commandExecutables)
		{
		    // ターゲット（重複しない）リスト作る
		    foreach (var d in e.descs)
		    {
			var t = _bi.PointerToBattler(d.target);
			if (!targets.Contains(t))
			{
			    targets.Add(t);
			}
		    }
		}
	    }
	}

	/// <summary>
	/// A null response, such as a missing counter, plays nothing. Each stage is awaited in turn:
	/// caster hook, caster passes, per-target passes, then the skill animation.
	/// </summary>
	private IEnumerator _Play(BattleCommandResponse res, bool isCounter)
	{
	    if (res == null)
	    {
		yield break;
	    }
	    IBattler caster;
	    List<IBattler> targets;
	    GetCasterAndTarget(res, out caster, out targets);

	    // ターンスタートバフ（効いていないようでいて、演出だけ行う）
	    yield return caster.OnBeforeUseSkill(_bi);

	    // 術者バフステート演出 攻撃系
	    yield return PlayBuffEffects(caster, 0, 0);
	    // 術者バフステート演出 防御系
	    yield return PlayBuffEffects(caster, 0, 1);
	    // 受け手バフステート演出 攻撃系
	    for (int i = 0; i < targets.Count; ++i)
	    {
		yield return PlayBuffEffects(targets[i], 1, 0);
		yield return PlayBuffEffects(targets[i], 1, 1);
	    }

	    // スキルアニメーション演出
	    yield return PlayAnim(res, caster, targets, isCounter);
	}

	/// <summary>
	/// The skill response always plays before the counter, and death animations wait for both.
	/// DisposeCommon runs last so the overlays and camera control return only when everything has
	/// finished.
	/// </summary>
	public IEnumerator Play()
	{
	    yield return SetupCommon();
	    yield return _Play(_skillResponse, false);
	    yield return _Play(_counterResponse, true);
	    yield return DeadAnim();
	    DisposeCommon();
	}
    }
}

/*
 * A skill preview scene for Unity. Start runs the game and asset bootstrap, then SetupStage builds
 * the main camera, a fixed target actor and the stage. After that, OnGUI lists every unit, loads
 * the chosen one's model through LoadActor and shows a button for each of its skills.
 * PlayActiveSkill and PlayAutoSkill choose a motion, an attack effect and a hit effect. PlayVfx
 * builds the attack effect, and PlayRecieverVfx fires the hit effect on the target at each timing
 * row. _camAct holds the current camera preset, which is reapplied after actor loads, cinema
 * playback and the skill camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Battle.Controller;
using Game.Cinema;
using Game.MasterLegacy;
using Game.Studio;
using Game.Studio.Effect;
using Master;
using Master.Entity;
using UnityEngine;

namespace TORREZO.Viewer.SkillViewer
{
    public class SkillViewer : MonoBehaviour
    {
        /// <summary>
        /// Runs the actors registered with AddTask each frame from Update; actors are taken out of
        /// it while a cinema script drives them.
        /// </summary>
        private TaskExecutor _taskExecutor;

        private CameraManipulator _cam;
        private CameraManipulator _subCam;
        /// <summary>
        /// The camera preset last chosen (NormalCam or BattleCam), kept so the same view can be
        /// rebuilt once an actor loads or a cutscene ends.
        /// </summary>
        private Action _camAct;
        private Unit _player;
        private Actor _playerActor;
        private Unit _target;
        private Actor _targetActor;
        private Background _bg;

        /// <summary>
        /// Scroll offset of the unit list, carried between OnGUI calls so the list keeps its
        /// position.
        /// </summary>
        private Vector2 _scrollPos;

        /// <summary>
        /// Set only after the stage has loaded; until then OnGUI draws no controls.
        /// </summary>
        private bool _ready;
        private string _info = "";

        private EffectUnitHandler _attackEffectUnitHandler;
        /// <summary>
        /// This getter and setter pair lets PlayVfx store the attack handler through delegates, so
        /// one method can serve both the attack field and the hit field.
        /// </summary>
        private EffectUnitHandler AttackEffectUnitHandlerGetter() { return _attackEffectUnitHandler; }
        private void AttackEffectUnitHandlerSetter(EffectUnitHandler val) { _attackEffectUnitHandler = val; }



        /// <summary>
        /// Holds the target's hit effect; PlayRecieverVfx fills it through the delegate pair below,
        /// and each new hit destroys the previous one.
        /// </summary>
        private EffectUnitHandler _recieverEffectUnitHandler;
        private EffectUnitHandler RecieveEffectUnitHandlerGetter() { return _recieverEffectUnitHandler; }
        private void RecieveEffectUnitHandlerSetter(EffectUnitHandler val) { _recieverEffectUnitHandler = val; }


        private IEnumerator Start()
        {
            // The steps run in order: preferences and the executor must exist before
            // GameInitialize, and SetupStage waits for BuiltLoad to finish.
            Prefs.Load();
            _taskExecutor = new TaskExecutor();
            Actor.LoadShadow();
            ViewerBootstrap.GameInitialize(_taskExecutor);
            yield return ViewerBootstrap.BuiltLoad(_taskExecutor);
            yield return SetupStage();
        }

        private IEnumerator SetupStage()
        {
            // The camera must exist before _camAct runs, because BattleCam works on _cam; no actor
            // is loaded yet, so the tilt step is skipped.
            _cam = new CameraManipulator(Singleton<CameraResourceFactory>.instance.Get(CameraName.Main));
            _camAct = BattleCam;
            _camAct();
            // The target actor loads asynchronously. Its unit data is the first entry of
            // Units.List, and it stands 2 units along -z, which is the spot the rotate button
            // computes for angle 180.
            Singleton<ContentsManager>.instance.BuildActor("c000_00b", delegate(Actor obj)
            {
                _targetActor = obj;
                _target = Units.List[0];
                _targetActor.transform.position = Vector3.back * 2f;
                _taskExecutor.AddTask(_targetActor);
            });
            yield return ViewerBootstrap.LoadStage("3");
            _bg = Background.Fetch();
            _ready = true;
        }

        /// <summary>
        /// Per-frame order: actors update first, then both effect handlers are stepped with the
        /// main camera, then the main camera and the skill sub camera (if any) are stepped.
        /// </summary>
        private void Update()
        {
            // The executor runs while its own status is Execute, i.e. not paused or ended.
            if (_taskExecutor != null && _taskExecutor.status == Engine.Common.TaskStatus.Execute)
                _taskExecutor.Execute();

            if (_attackEffectUnitHandler != null)
                _attackEffectUnitHandler.Execute(_cam.instance.camera);
            
            if (_recieverEffectUnitHandler != null)
                _recieverEffectUnitHandler.Execute(_cam.instance.camera);
            
            if (_cam != null)
                _cam.Execute();
            
            if (_subCam != null)
                _subCam.Execute();
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Draws nothing but the bootstrap status until loading ends. It then shows any info text,
        /// and once the stage is ready it shows the camera and rotation buttons, then either the
        /// unit list or the chosen unit's skill buttons.
        /// </summary>
        private void OnGUI()
        {
            if (!ViewerBootstrap.loaded)
            {
                GUILayout.Label(ViewerBootstrap.status);
                return;
            }
            if (!string.IsNullOrEmpty(_info))
                GUILayout.Label(_info);
            if (!_ready)
                return;
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("正面カメラ"))
            {
                _camAct = NormalCam;
                _camAct();
            }
            if (GUILayout.Button("戦闘カメラ"))
            {
                _camAct = BattleCam;
                _camAct();
            }
            if (GUILayout.Button("東西南北！") && _playerActor != null && _targetActor != null)
            {
                // Rounds the angle down to a quarter turn and steps one quarter further, wrapping
                // at 360: 95 gives 1, 2, 180; 270 gives 3, 4, 360, 0. The target is then moved 2
                // units out along the new facing, so 90 puts it at about (2, 0, 0).
                int a = (int)_playerActor.angle;
                a /= 90;
                a++;
                a *= 90;
                a %= 360;
                _playerActor.Rotate(a, 0, 0, 0, false, Ease.Linear);
                _targetActor.transform.position = Quaternion.Euler(0,a,0) * Vector3.forward * 2;
            }
            GUILayout.EndHorizontal();
            if (_player == null)
            {
                _scrollPos = GUILayout.BeginScrollView(_scrollPos);
                foreach (Unit u in Units.List)
                {
                    if (GUILayout.Button(u.id + " " + u.name + " Rare" + u.rarity))
                    {
                        // _player is set at once, but the model arrives later through the
                        // LoadActor callback.
                        _player = u;
                        LoadActor(u.model_name);
                    }
                }
                GUILayout.EndScrollView();
            }
            else
            {
                // Removes the player actor from the executor, releases and disposes its contents
                // and clears the selection, so the next frame shows the unit list again. The early
                // return skips the skill buttons on this frame.
                if (GUILayout.Button("x"))
                {
                    _taskExecutor.RemoveTask(_playerActor);
                    Singleton<ContentsManager>.instance.Release(_playerActor);
                    Singleton<ContentsManager>.instance.Dispose();
                    _playerActor = null;
                    _player = null;
                    return;
                }

                if (_player.NormalSkill != null && GUILayout.Button("通常攻撃 " + _player.NormalSkill.name))
                {
                    // Only the normal attack passes an effect override, and that is what makes the
                    // hit effect fallback pick the _001 file names instead of _003.
                    PlayActiveSkill(_player.NormalSkill, ActorMotion.ATTACK, _player.NormalSkillVfx);
                }
                if (_player.ActiveSkill1 != null && GUILayout.Button("スキル１ " + _player.ActiveSkill1.name))
                {
                    PlayActiveSkill(_player.ActiveSkill1, ActorMotion.ATTACK);
                }
                if (_player.ActiveSkill2 != null && GUILayout.Button("スキル２ " + _player.ActiveSkill2.name))
                {
                    PlayActiveSkill(_player.ActiveSkill2, ActorMotion.ATTACK);
                }

                if (_player.AutoSkill1 != null && GUILayout.Button("オートスキル１ " + _player.AutoSkill1.name))
                {
                    PlayAutoSkill(_player.AutoSkill1, ActorMotion.AUTO_SKILL);
                }
                if (_player.AutoSkill2 != null && GUILayout.Button("オートスキル２ " + _player.AutoSkill2.name))
                {
                    PlayAutoSkill(_player.AutoSkill2, ActorMotion.AUTO_SKILL);
                }
                if (_player.AutoSkill3 != null && GUILayout.Button("オートスキル３ " + _player.AutoSkill3.name))
                {
                    PlayAutoSkill(_player.AutoSkill3, ActorMotion.AUTO_SKILL);
                }
                if (_player.AutoSkill4 != null && GUILayout.Button("オートスキル４ " + _player.AutoSkill4.name))
                {
                    PlayAutoSkill(_player.AutoSkill4, ActorMotion.AUTO_SKILL);
                }


                if (_player.EnhancedAutoSkill1 != null && GUILayout.Button("強化オートスキル１ " + _player.EnhancedAutoSkill1.name))
                {
                    PlayAutoSkill(_player.EnhancedAutoSkill1, ActorMotion.AUTO_SKILL);
                }
                if (_player.EnhancedAutoSkill2 != null && GUILayout.Button("強化オートスキル２ " + _player.EnhancedAutoSkill2.name))
                {
                    PlayAutoSkill(_player.EnhancedAutoSkill2, ActorMotion.AUTO_SKILL);
                }
                if (_player.EnhancedAutoSkill3 != null && GUILayout.Button("強化オートスキル３ " + _player.EnhancedAutoSkill3.name))
                {
                    PlayAutoSkill(_player.EnhancedAutoSkill3, ActorMotion.AUTO_SKILL);
                }
                if (_player.EnhancedAutoSkill4 != null && GUILayout.Button("強化オートスキル４ " + _player.EnhancedAutoSkill4.name))
                {
                    PlayAutoSkill(_player.EnhancedAutoSkill4, ActorMotion.AUTO_SKILL);
                }
            }
        }

        /// <summary>
        /// Releases any current player actor before building the new one. The build callback
        /// removes again whatever actor is set by then, so overlapping loads leave just the latest
        /// model in the executor. It turns the model 180 degrees and reapplies the current camera
        /// preset so tilt and framing include it.
        /// </summary>
        private void LoadActor(string actor_name)
        {
            if (_playerActor != null)
            {
                _taskExecutor.RemoveTask(_playerActor);
                Singleton<ContentsManager>.instance.Release(_playerActor);
                Singleton<ContentsManager>.instance.Dispose();
                _playerActor = null;
            }
            Singleton<ContentsManager>.instance.BuildActor(actor_name, delegate(Actor obj)
            {
                if (_playerActor != null)
                    _taskExecutor.RemoveTask(_playerActor);
                _playerActor = obj;
                _playerActor.Rotate(180, 0, 0);
                _taskExecutor.AddTask(_playerActor);
                if (_camAct != null)
                    _camAct();
                
            });
        }

        /// <summary>
        /// When the skill's hit effect is missing or has no file, one is chosen by the first of
        /// "heal", "physical" or "magical" found in Script1's script. If none of them matches, the
        /// skill's own value stays. A skill motion replaces the default motion. The override
        /// effect, or else the skill's effect, is played through PlayVfx; with neither, the bare
        /// motion runs and hits are timed against its duration.
        /// </summary>
        private void PlayAutoSkill(UnitAutoSkill skill, ActorMotion default_motion, UnitSkillVfx override_vfx = null)
        {
            UnitSkillVfx reciever_vfx = skill.RecieverVfx;
            if (reciever_vfx == null || string.IsNullOrEmpty(reciever_vfx.file))
            {
                if (skill.Script1.script.Contains("heal"))
                {
                    reciever_vfx = new UnitSkillVfx {file = "effectunit_bt_cmn_hit_aus_cu_001"};
                }
                else if (skill.Script1.script.Contains("physical"))
                {
                    // This checks the caller's override before skill.Vfx replaces it below; auto
                    // skill callers here pass none, so they get the _003 file.
                    if (override_vfx != null)
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_ph_001" };
                    else
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_ph_003" };
                }
                else if (skill.Script1.script.Contains("magical"))
                {
                    if (override_vfx != null)
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_mg_001" };
                    else
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_mg_003" };
                }
            }

            if (override_vfx == null)
                override_vfx = skill.Vfx;
            
            if (skill.Motion != null)
                default_motion = Actor.UnitMotion2ActorMotion(skill.Motion);
            
            if (override_vfx != null)
                PlayVfx(AttackEffectUnitHandlerSetter, AttackEffectUnitHandlerGetter, _player, _playerActor, override_vfx, default_motion, reciever_vfx);
            else
            {
                _playerActor.Motion(default_motion);
                if (reciever_vfx != null)
                    StartCoroutine(PlayRecieverVfx(reciever_vfx, _player.model_name, default_motion, _playerActor.GetMotionDuration(default_motion)));
            }
        }

        /// <summary>
        /// Works like PlayAutoSkill, but a skill with a cinema script plays that script and skips
        /// all effect handling. The motion override is applied before that check, although the
        /// cinema path does not use it.
        /// </summary>
        private void PlayActiveSkill(UnitActiveSkill skill, ActorMotion default_motion, UnitSkillVfx override_vfx = null)
        {
            if (skill.Motion != null)
                default_motion = Actor.UnitMotion2ActorMotion(skill.Motion);
            
            if (!string.IsNullOrEmpty(skill.cinema_script))
            {
                StartCoroutine(PlayCinema(skill.cinema_script));
                return;
            }
            
            UnitSkillVfx reciever_vfx = skill.RecieverVfx;
            if (reciever_vfx == null || string.IsNullOrEmpty(reciever_vfx.file))
            {
                if (skill.Script1.script.Contains("heal"))
                {
                    reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_aus_cu_001" };
                }
                else if (skill.Script1.script.Contains("physical"))
                {
                    if (override_vfx != null)
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_ph_001" };
                    else
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_ph_003" };
                }
                else if (skill.Script1.script.Contains("magical"))
                {
                    if (override_vfx != null)
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_mg_001" };
                    else
                        reciever_vfx = new UnitSkillVfx { file = "effectunit_bt_cmn_hit_mg_003" };
                }
            }
            
            if (override_vfx == null)
                override_vfx = skill.Vfx;
            
            if (override_vfx != null)
                PlayVfx(AttackEffectUnitHandlerSetter, AttackEffectUnitHandlerGetter, _player, _playerActor, override_vfx, default_motion, reciever_vfx);
            else
            {
                _playerActor.Motion(default_motion);
                if (reciever_vfx != null)
                    StartCoroutine(PlayRecieverVfx(reciever_vfx, _player.model_name, default_motion, _playerActor.GetMotionDuration(default_motion)));
            }
        }

        /// <summary>
        /// Destroys any effect still held in the given slot before loading the new one. After the
        /// load it copies the effect, wraps it in a handler tied to the actor's anchors and
        /// timings, starts it with the motion's name and starts the motion. Hit timing runs over
        /// the longer of the motion's duration and the effect's end time: a 1.2 s motion with a 1.8
        /// s effect gives 1.8.
        /// </summary>
        private void PlayVfx(Action<EffectUnitHandler> handlerSetter, Func<EffectUnitHandler> handlerGetter, Unit unit, Actor actor, UnitSkillVfx vfx, ActorMotion motion, UnitSkillVfx recieverVfx)
        {
            if (handlerGetter() != null)
            {
                handlerGetter().DestroyEffect();
                handlerSetter(null);
            }
            
            Singleton<ContentsManager>.instance.BuildEffectUnit(vfx.file, delegate(EffectUnit obj)
            {
                EffectUnit effectUnit = Instantiate(obj);
                handlerSetter(new EffectUnitHandler(actor.anchors, actor.timings));
                handlerGetter().SetChara(actor.gameObject);
                handlerGetter().SetUnit(effectUnit);
                handlerGetter().Play(actor.gameObject, Vector3.zero, unit.model_name, Actor.residentMotionNameTable[motion]);
                actor.Motion(motion);
                
                if (recieverVfx != null)
                    StartCoroutine(PlayRecieverVfx(recieverVfx, unit.model_name, motion, Mathf.Max(actor.GetMotionDuration(motion), handlerGetter().endTime)));
            });
        }

        /// <summary>
        /// Plays the hit effect on the target once for each timing row of the attacker's model and
        /// motion (once at the start if it has none, as in battle), as the elapsed time passes that
        /// row's time.
        /// </summary>
        private IEnumerator PlayRecieverVfx(UnitSkillVfx reciever_vfx, string attackModelName, ActorMotion attackMotionType, float attack_motion_duration)
        {
            // Rows come from the player actor's timing table even though the effect lands on the
            // target, because the hit times follow the attacker's motion.
            List<EffectMotionTimingsRow> timings = _playerActor.timings.GetRowsByMotionName(attackModelName, Actor.residentMotionNameTable[attackMotionType], true);
            // Each row fires on the first frame where its time falls in the window (prev, cur].
            // With rows at 0.3 and 0.6 it fires once at each of those marks; a row at 0 fires on
            // the first frame, because prev starts at -1.
            float prev = -1f;
            float cur = 0f;
            while (cur <= attack_motion_duration)
            {
                for (int i = 0; i < timings.Count; i++)
                {
                    EffectMotionTimingsRow row = timings[i];
                    float time = row.time;
                    // A row later than the duration stretches the loop: a row at 1.5 with a 1.0
                    // duration keeps it running until cur passes 1.5.
                    if (attack_motion_duration < time)
                        attack_motion_duration = time;
                    if (prev < time && time <= cur)
                        PlayVfx(RecieveEffectUnitHandlerSetter, RecieveEffectUnitHandlerGetter, _target, _targetActor, reciever_vfx, ActorMotion.DAMAGE, null);
                }
                yield return null;
                prev = cur;
                cur += Time.deltaTime;
            }
        }

        /// <summary>
        /// Hides both actors and takes them out of the executor so that only the cinema player
        /// moves them, as proxies 0 and 1. The script file is the name plus ".lua". When the script
        /// ends, the callback sets cp to null, which stops the loop below, and then restores the
        /// actors, the background and the camera preset.
        /// </summary>
        private IEnumerator PlayCinema(string script)
        {
            _playerActor.Hide();
            _targetActor.Hide();
            _taskExecutor.RemoveTask(_playerActor);
            _taskExecutor.RemoveTask(_targetActor);
            _playerActor.Tilt(0, 0);
            _targetActor.Tilt(0, 0);
            CinemaPlayer cp = new CinemaPlayer(Vector3.zero, 0, delegate(string arg1, float arg2)
            {
                // ignored
            });
            cp.RegistProxyEntity(0, _playerActor);
            cp.RegistProxyEntity(1, _targetActor);
            cp.Initialize(script + ".lua",delegate()
            {
                cp.StartScript(delegate
                {
                    cp.Dispose();
                    cp = null;
                    Singleton<ImageEffectScreenColor>.instance.Reset(0.5f);
                    _bg.Show();
                    _taskExecutor.AddTask(_playerActor);
                    _taskExecutor.AddTask(_targetActor);
                    _playerActor.Show();
                    _targetActor.Show();
                    _playerActor.Motion(ActorMotion.IDLE);
                    _targetActor.Motion(ActorMotion.IDLE);
                    _camAct();
                });
            });
            // The coroutine steps the cinema player once per frame; it is not added to the task
            // executor.
            while (cp != null)
            {
                cp.Execute();
                yield return null;
            }
        }

        private Vector3 normalCameraLookAt { get {
                // The scaled vector is zero, so the look-at point is the player actor's position,
                // or the origin when no player is loaded.
                Vector3 vector = new Vector3(0, 1, 0) * 0;
                if (_playerActor != null)
                    vector += _playerActor.transform.position;
                return vector;
            }
        }

        private Vector3 battleCameraLookAt
        {
            get
            {
                Vector3 vector = new Vector3(0, 0, 2) * 0;
                if (_playerActor != null)
                    vector += _playerActor.transform.position;
                return vector;
            }}

        /// <summary>
        /// A front view: actors upright, floor drawn together with the scene, and the second focus
        /// point 3 units along -z from the first, with a 60 degree field of view.
        /// </summary>
        private void NormalCam()
        {
            if (_playerActor != null)
            {
                _playerActor.Tilt(0, 0);
                _targetActor.Tilt(0, 0);
            }

            _cam.instance.SetFloorDrawSeparated(false);
            _cam.Focus(normalCameraLookAt, normalCameraLookAt + new Vector3(0, 0, -3));
            _cam.FOV(60);
        }

        /// <summary>
        /// Tilts both actors by the battle tilt angle and sets the camera to battle tilt, sliding
        /// it to the player's position.
        /// </summary>
        private void BattleCam()
        {
            if (_playerActor != null)
            {
                _playerActor.Tilt(BattleCharacterController.tiltAngle,0);
                _targetActor.Tilt(BattleCharacterController.tiltAngle,0);
            }
            _cam.instance.SetFloorDrawSeparated(true);
            _cam.BattleTilt(0f);
            _cam.Slide(battleCameraLookAt);
        }

        /// <summary>
        /// A two-stage camera cut. It first zooms the main camera for 0.25 s under a blur that
        /// keeps the previous frame and scales UVs by 0.995 about the screen centre, then
        /// cross-fades to the Sub1 camera for 0.5 s. Afterwards Sub1 is deleted, Main is activated
        /// and the current preset is reapplied.
        /// </summary>
        private IEnumerator SkillCameraAnimation(UnitSkillAnimation anim, GameObject actor)
        {
            Singleton<ImageEffectBlur>.instance.enable = true;
			Singleton<ImageEffectBlur>.instance.additive = false;
			Singleton<ImageEffectBlur>.instance.usePrevScreen = true;
			Singleton<ImageEffectBlur>.instance.intensity = 0.9f;
			Singleton<ImageEffectBlur>.instance.uvTransform = Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0f), Quaternion.identity, Vector3.one * 0.995f) * Matrix4x4.TRS(new Vector3(-0.5f, -0.5f, 0f), Quaternion.identity, Vector3.one);
            _cam.Zoom(21, 0.25f, Ease.InSine);
            _playerActor.Tilt(0, 0.25f);
            _targetActor.Tilt(0, 0.25f);
            yield return new WaitForSeconds(0.25f);
			Singleton<ImageEffectBlur>.instance.enable = false;
			Singleton<ImageEffectCrossFade>.instance.isCrossFade = true;
			Singleton<ImageEffectCrossFade>.instance.StartAnimation(0.5f);
			ICameraResource sub_cam = Singleton<CameraResourceFactory>.instance.Get(CameraName.Sub1);
            _subCam = new CameraManipulator(sub_cam);
            Singleton<CameraResourceFactory>.instance.Activate(CameraName.Sub1);
            // camera_fov and camera_distance are percentages: a camera_fov of 50 gives a 30 degree
            // FOV, and a camera_distance of 200 puts the camera 6 units back.
            _subCam.FOV(60 * (float)anim.camera_fov * 0.01f);
            _subCam.Focus(_cam.instance.rootPosition, new Vector3(0, 0.5f, (-3 * (float)anim.camera_distance * 0.01f)));
            // Types 1 and 2 both start at 70 degrees and move toward 140 degrees to the side of
            // the actor's yaw; type 3 goes from 80 to 40 degrees of pitch. The second call passes
            // 0.5, the same as the wait that follows. Any other type keeps the focus framing with
            // no rotation.
            switch (anim.skillcamera_type)
            {
                case 1:
                    _subCam.ObjectiveRotation(-70 + actor.transform.localRotation.eulerAngles.y, 20, 0);
                    _subCam.ObjectiveRotation(-140 + actor.transform.localRotation.eulerAngles.y, 20, 0, 0.5f);
                    break;
                case 2:
                    _subCam.ObjectiveRotation(-70 + actor.transform.localRotation.eulerAngles.y, 20, 0);
                    _subCam.ObjectiveRotation(-140 + actor.transform.localRotation.eulerAngles.y, 20, 0, 0.5f);
                    break;
                case 3:
                    _subCam.ObjectiveRotation(actor.transform.localRotation.eulerAngles.y, 80, 0);
                    _subCam.ObjectiveRotation(actor.transform.localRotation.eulerAngles.y, 40, 0, 0.5f);
                    break;
            }
            yield return new WaitForSeconds(0.5f);
            // Clearing _subCam stops Update from stepping it before the Sub1 resource is deleted.
            _subCam = null;
            Singleton<CameraResourceFactory>.instance.Delete(CameraName.Sub1);
			Singleton<CameraResourceFactory>.instance.Activate(CameraName.Main);
			_camAct();
        }
    }
}

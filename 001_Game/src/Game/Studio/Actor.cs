/*
 * Drives one character GameObject for staged scenes: it plays animation clips, turns and tweens
 * the body, sets neck look layers and the face, attaches extra weapons, and tints every material.
 * The full constructor caches the prefab's default child transforms, weapon scales, renderers and
 * their material counts, and a face task. It also installs an AnimatorOverrideController, so that
 * motions can be swapped into rotating state slots instead of needing one state per clip. Rotation
 * calls and tweens only write the _tilt/_angle/_elev/_twist fields in most cases, and Execute
 * rebuilds localRotation from them each call. Execute also places the shadow plane and re-applies
 * _color. LoadShadow has to run before construction for an actor to get a shadow plane.
 */
using System;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Cinema;
using Game.MasterLegacy;
using Master.Entity;

using DG.Tweening;
using UnityEngine;

/// <summary>
/// 演出用キャラクター
/// </summary>
namespace Game.Studio
{

    public class Actor : CommonEntity
    {

        /// <summary>
        /// Shared by every Actor and set only by LoadShadow; while it is null, newly constructed
        /// actors get no shadow object.
        /// </summary>
        private static GameObject _shadowPlaneSource;

        //　角度
        protected float _angle = 0f;
        /// <summary>
        /// The composed rotation is always tilt * angle * elev * twist, so tilt is the outermost
        /// turn and twist the innermost.
        /// </summary>
        protected float _tilt = 0f;
        protected float _elev = 0f;
        protected float _twist = 0f;
        public Game.MasterLegacy.EffectAnchors anchors;
        public Game.MasterLegacy.EffectMotionTimings timings;

        // モーション⇔アセット名変換テーブル
        public static Dictionary<ActorMotion, string> residentMotionNameTable = new Dictionary<ActorMotion, string>(){
		{ActorMotion.STAND   , "tk1"},
		{ActorMotion.IDLE    , "tk2"},
		{ActorMotion.IDLE2   , "tk3"},
		{ActorMotion.IDLE3   , "tk4"},
		{ActorMotion.JUMP   , "jp"},
		{ActorMotion.ATTACK  , "at"},
		{ActorMotion.SKILL1  , "sk1"},
		{ActorMotion.SKILL2  , "sk2"},
		{ActorMotion.DIED    , "dd"},
		{ActorMotion.WALK    , "mv1"},
		{ActorMotion.RUN     , "mv2"},
		{ActorMotion.DAMAGE  , "dm"},
		{ActorMotion.DAMAGE2 , "dm1"},
		{ActorMotion.DAMAGE3 , "dm2"},
        {ActorMotion.AUTO_SKILL , "as"},
        {ActorMotion.EXT1 , "ext1"},
        {ActorMotion.EXT2 , "ext2"},
        {ActorMotion.EXT3 , "ext3"},
        {ActorMotion.EXT4 , "ext4"},
    };
        // モーションが切り替えられたときに、武器を非表示にする
        private static ActorMotion[] weaponHidingMotion = new ActorMotion[] { ActorMotion.STAND, ActorMotion.WALK };

        // デフォルト状態の時の武器などのスケールキャッシュ
        private Dictionary<Transform, Vector3> _defaultWeaponNodeScaleDict;

        /// <summary>
        /// Shader property ids shared by all actors; 0 marks "not fetched yet" for
        /// InitShaderPropertyIds.
        /// </summary>
        private static int _intensityPropertyId = 0;
        private static int _rimIntensityBaseId = 0;

        /// <summary>
        /// These three caches are filled only by the full constructor and hold only the root's
        /// direct children, not deeper descendants.
        /// </summary>
        private Dictionary<Transform, Vector3> _defaultPositionCacheDict;//初期のプレハブ（agyモーションを適用する前のキャラ）のローカルposition位置をキャッシュしておく
        private Dictionary<Transform, Quaternion> _defaultRotationCacheDict;//初期のプレハブ（agyモーションを適用する前のキャラ）のローカルrotation回転値をキャッシュしておく
        private Dictionary<Transform, Vector3> _defaultScaleCacheDict;//初期のプレハブ（agyモーションを適用する前のキャラ）のローカルScale拡縮値をキャッシュしておく
        /// <summary>
        /// Keyed by ActorMotion.ToString() (for example "ATTACK"), not by the short asset names in
        /// residentMotionNameTable.
        /// </summary>
        private Dictionary<string, AnimationClip> _clips;

        // レンダラーつき
        private Dictionary<Renderer, List<int>> _rendererDict;

        private ActorFaceAnimationTask _faceTask;
        private GameObject _shadow;
        private float _shadowHeight;

        private AnimatorOverrideController _ov;
        private AnimationCompleteObserveTask _animCompleteObserveTask;

        private int _animSpeed;
        /// <summary>
        /// Slot counter for override states: -1 means nothing has played yet; it then runs
        /// 0,1,2,3,1,2,3,…, so slot 0 is used only by the first motion after a reset.
        /// </summary>
        private int _animStateSwap = -1;
        private AnimationClip _recentAnimClip;
        private string _recentState;
        /// <summary>
        /// State names have the form speed + "_" + slot, e.g. "1_2"; _recentState holds the
        /// previous one so its clip can be reused.
        /// </summary>
        private string _currentState;
        /// <summary>
        /// Maps each appended weapon to the weapon node it follows; the key check stops the same
        /// weapon from being appended twice.
        /// </summary>
        private Dictionary<Transform, Transform> _subWeaponDict;

        /// <summary>
        /// Light constructor: it sets no override controller, face task, prefab caches or shadow,
        /// and leaves the clip table empty.
        /// </summary>
        public Actor(GameObject _go) : base(_go)
        {
            InitShaderPropertyIds();
            _clips = new Dictionary<string, AnimationClip>();

            _rendererDict = new Dictionary<Renderer, List<int>>();

            _defaultWeaponNodeScaleDict = new Dictionary<Transform, Vector3>();
        }

        /// <summary>
        /// Full constructor: motion_clips becomes the clip table looked up by Motion, HasMotion and
        /// GetMotionDuration.
        /// </summary>
        public Actor(GameObject _go, Dictionary<string, AnimationClip> motion_clips, ActorFaceAnimationDescription face_desc, Game.MasterLegacy.EffectAnchors anchors, Game.MasterLegacy.EffectMotionTimings timings) : base(_go)
        {
            InitShaderPropertyIds();
            this.anchors = anchors;
            this.timings = timings;
            // アニメータにオーバーライドコントローラをセット
            AnimatorOverrideController _ov = new AnimatorOverrideController();
            // The existing controller must be copied into the override before the animator is
            // switched to it; otherwise the override has no states to replace.
            _ov.runtimeAnimatorController = rootAnimTask.animator.runtimeAnimatorController;
            rootAnimTask.animator.runtimeAnimatorController = _ov;

            this._ov = _ov;

            // アニメ用ターゲットを見つける
            foreach (Transform t in _go.transform)
            {
                // Only direct children are searched, and the first whose name contains "face" gets
                // the face task; break stops at that one.
                if (t.gameObject.name.Contains("face"))
                {
                    // SkinnedMeshRendererは継承元のRendererでないと取れないことが判明しました
                    Renderer renderer = t.gameObject.GetComponent<Renderer>();
                    _faceTask = new ActorFaceAnimationTask(face_desc, renderer);
                    break;
                }
            }

            // 初期形状を記憶
            _defaultScaleCacheDict = new Dictionary<Transform, Vector3>();//ローカルscale位置キャッシュ
            _defaultRotationCacheDict = new Dictionary<Transform, Quaternion>();//ローカルrotation回転キャッシュ
            _defaultPositionCacheDict = new Dictionary<Transform, Vector3>();//ローカルposition位置キャッシュ

            // Records each direct child's local pose so that ResetPrefabTransform can undo
            // whatever motions have moved.
            foreach (Transform tr in _go.transform)
            {
                _defaultScaleCacheDict.Add(tr, tr.transform.localScale);
                _defaultRotationCacheDict.Add(tr, tr.transform.localRotation);
                _defaultPositionCacheDict.Add(tr, tr.transform.localPosition);
            }

            _defaultWeaponNodeScaleDict = new Dictionary<Transform, Vector3>();
            // 武器を初期位置にする
            foreach (var r in _go.GetComponentsInChildren<Renderer>(true))
            {
                // Weapon nodes are found by the renderer's transform name containing "weapon",
                // inactive ones included; their scales are restored when most motions start.
                if (!r.transform.name.Contains("weapon")) continue;
                _defaultWeaponNodeScaleDict.Add(r.transform, r.transform.localScale);
            }

            _subWeaponDict = new Dictionary<Transform, Transform>();

            _clips = motion_clips;

            // レンダラー収集
            {
                // Inactive renderers are included, so tinting also reaches parts hidden at that
                // moment.
                var rends = _go.GetComponentsInChildren<Renderer>(true);

                _rendererDict = new Dictionary<Renderer, List<int>>();
                for (int i = 0; i < rends.Length; i++)
                {
                    _rendererDict.Add(rends[i], new List<int>());
                    // Reading Renderer.materials gives this renderer its own material instances,
                    // so tints set later do not reach other actors that share the source
                    // materials.
                    for (int j = 0; j < rends[i].materials.Length; j++)
                    {
                        _rendererDict[rends[i]].Add(0);
                    }
                }

                if (_shadowPlaneSource != null)
                {
                    // The shadow is a child at the root's origin with double scale; Execute later
                    // pins its height and keeps it flat.
                    _shadow = GameObject.Instantiate(_shadowPlaneSource);
                    _shadow.transform.parent = _go.transform;
                    _shadow.transform.localPosition = Vector3.zero;
                    _shadow.transform.localScale = Vector3.one * 2;
                }
            }
        }

        /// <summary>
        /// The setters only store the value; the transform changes on the next Execute.
        /// </summary>
        public override float angle { get { return _angle; } set { _angle = value; } }
        public override float elev { get { return _elev; } set { _elev = value; } }
        public override float twist { get { return _twist; } set { _twist = value; } }

        // メカニムタスクゲッター　rootAnimTaskはプロパティになってるので
        public MechanimTask anim { get { return rootAnimTask; } }

        // シャドウプレーンはプレハブが無いので
        public static void LoadShadow()
        {
            // Loads from Resources; if the asset is missing, the cast gives null and later actors
            // get no shadow.
            _shadowPlaneSource = Resources.Load("Shadow/ShadowPlane") as GameObject;
        }

        /// <summary>
        /// アセット名を対応するモーションタイプに変換
        /// </summary>
        public static ActorMotion UnitMotion2ActorMotion(UnitMotion motion)
        {
            // Linear reverse lookup by asset name: a UnitMotion named "at" gives ATTACK; a name
            // not in the table gives INVALID.
            foreach (var pair in residentMotionNameTable)
            {
                if (pair.Value == motion.name) return pair.Key;
            }
            return ActorMotion.INVALID;
        }

        public Dictionary<string, AnimationClip> clipDict
        {
            get { return _clips; }    //moveModeComboBoxなど実行時にクリップがあるかどうか知りたい時等に使用
        }

        /// <summary> 表情タスクを返す </summary>
        public ActorFaceAnimationTask faceTask { get { return _faceTask; } }

        // 武器ノードのリストを返す
        public List<Transform> weaponNodesList { get { return new List<Transform>(_defaultWeaponNodeScaleDict.Keys); } }

        //! シェーダのプロパティ名からIDを取得する、2回目以降は取得済のキャッシュから返す
        private void InitShaderPropertyIds()
        {
            // Runs once per process in effect; later constructors reuse the cached ids.
            if (_intensityPropertyId == 0)
            {
                _intensityPropertyId = Shader.PropertyToID("_Intensity");
            }

            if (_rimIntensityBaseId == 0)
            {
                _rimIntensityBaseId = Shader.PropertyToID("_RimIntensityBase");
            }
        }

        public override float timeScale
        {
            get
            {
                return base.timeScale;
            }
            set
            {
                base.timeScale = value;
            }
        }

        /// <summary>
        /// Puts the actor back to a neutral state: it detaches it from its parent, zeroes pose and
        /// rotation, resets the face, shows the shadow at height 0, tints white and shows weapons,
        /// then restores the cached child poses and drops appended weapons.
        /// </summary>
        public void Reset()
        {
            // 親を剥す
            _go.transform.parent = null;
            _go.transform.localScale = Vector3.one;

            Position(0f, 0f, 0f, true, Ease.Linear);
            Rotate(0f, 0f, 0f);
            Tilt(0f, 0f);
            Scale(1f, 1f, 1f, Ease.Linear, 0f);
            NeckVertical(0f, 0f);
            NeckHorizontal(0f, 0f);
            Face();
            Shadow(true, 0f);
            SetColor(Color.white);

            Weapon(true);

            ResetPrefabTransform();
            // AppendWeaponされたものを完全に除去する
            RemoveWeapon();
        }

        //ローカルscale,位置,回転をprefabの初期値に戻す
        public void ResetPrefabTransform()
        {
            // Only transforms captured by the full constructor are restored; all three caches hold
            // the same keys.
            foreach (Transform tr in _defaultScaleCacheDict.Keys)
            {
                tr.transform.localScale = _defaultScaleCacheDict[tr];
            }
            foreach (Transform tr in _defaultRotationCacheDict.Keys)
            {
                tr.transform.localRotation = _defaultRotationCacheDict[tr];
            }
            foreach (Transform tr in _defaultPositionCacheDict.Keys)
            {
                tr.transform.localPosition = _defaultPositionCacheDict[tr];
            }
        }

        /// <summary>
        /// After this, the next motion uses slot 0, skips replaying a previous state, and is
        /// treated as the first motion, so the root task's Execute is called again.
        /// </summary>
        public void ResetAnimationState()
        {
            _animStateSwap = -1;
            _recentAnimClip = null;
        }

        public void Face(string anim_name = "", float normalized_time = 0f, float duration = 0f)
        {
            // No face child was found, so face calls do nothing.
            if (_faceTask == null) return;

            if (string.IsNullOrEmpty(anim_name))
            {
                // An empty name returns the face to its default.
                _faceTask.Default();
            }
            else if (0 < timeScale)
            {
                _faceTask.Play(anim_name, normalized_time, duration / timeScale);
            }
        }

        public bool HasMotion(ActorMotion motion)
        {
            // Looks up by the enum's name, the same key Motion uses.
            return _clips.ContainsKey(motion.ToString());
        }

        public void Motion(ActorMotion motion, bool apply_root_motion = true, float normalized_time = 0f, float duration = 0f,
            System.Action on_complete = null, int speed = 1, bool force = false)
        {
            // With no root task, on_complete is never called; a missing clip instead calls it at
            // once so that callers' chains keep going.
            if (rootAnimTask == null) return;

            if (!_clips.ContainsKey(motion.ToString()))
            {
                UnityEngine.Debug.LogWarning("Actor:Motion : " + _go.name + " has no anim clip " + motion.ToString());
                if (on_complete != null) on_complete();
                return;
            }

            var clip = _clips[motion.ToString()];

            foreach (var task in _animTaskDict.Values)
            {
                // Root motion is set on every animator task in _animTaskDict, not only the root
                // one.
                task.animator.applyRootMotion = apply_root_motion;

            }
            // Clearing the recent clip stops _Motion from skipping a looping clip that is already
            // playing, so it restarts.
            if (force) _recentAnimClip = null;

            // 武器
            bool hide = false;
            // For STAND and WALK the weapon scales are left as they are; every other motion
            // restores the scales cached at construction.
            for (int i = 0; i < weaponHidingMotion.Length; i++)
            {
                if (motion == weaponHidingMotion[i])
                {
                    hide = true;
                }
            }
            if (hide == false)
            {
                // 武器を初期位置にする
                foreach (Transform tr in _defaultWeaponNodeScaleDict.Keys)
                {
                    tr.localScale = _defaultWeaponNodeScaleDict[tr];
                }
            }
            _Motion(clip, normalized_time, duration, on_complete, speed);
        }

        /// <summary>
        /// Plays a clip given directly rather than by motion type, always restores weapon scales,
        /// and has no force flag, so a looping clip that is already playing is skipped.
        /// </summary>
        public void AssetMotion(AnimationClip clip, bool apply_root_motion, float normalized_time = 0f, float duration = 0f, System.Action on_complete = null, int speed = 1)
        {
            if (null == clip)
            {
                UnityEngine.Debug.LogWarning("Actor:AssetMotion : null clip");
                if (on_complete != null) on_complete();
                return;
            }

            foreach (var task in _animTaskDict.Values)
            {
                task.animator.applyRootMotion = apply_root_motion;
            }

            // 武器を初期位置にする
            foreach (Transform tr in _defaultWeaponNodeScaleDict.Keys)
            {
                tr.localScale = _defaultWeaponNodeScaleDict[tr];
            }

            _Motion(clip, normalized_time, duration, on_complete, speed);
        }

        // 執着・振り向き
        public void NeckHorizontal(float angle, float duration = 0.2f, Ease ease = Ease.Linear)
        {
            // The angle is used directly as a layer weight: 0.5 gives layer 1 = 0.5 and layer 2 =
            // 0, and -0.3 gives layer 1 = 0 and layer 2 = 0.3. These tweens are not registered
            // through AddTween.
            if (null == rootAnimTask.animator) return;

            float pos = 0f, neg = 0f;

            if (0f < angle) pos = angle;
            else if (angle < 0f) neg = -angle;

            if (duration <= 0f)
            {
                rootAnimTask.animator.SetLayerWeight(1, pos);
                rootAnimTask.animator.SetLayerWeight(2, neg);
            }
            else
            {
                DOTween.To((pNewValue) => rootAnimTask.animator.SetLayerWeight(1, pNewValue),
                           rootAnimTask.animator.GetLayerWeight(1), pos, duration).SetEase(ease);

                DOTween.To((pNewValue) => rootAnimTask.animator.SetLayerWeight(2, pNewValue),
                           rootAnimTask.animator.GetLayerWeight(2), neg, duration).SetEase(ease);
            }
        }
        // うつむき・見上げ
        public void NeckVertical(float angle, float duration = 0.2f, Ease ease = Ease.Linear)
        {
            // Same scheme as NeckHorizontal, on layers 3 (positive) and 4 (negative).
            if (null == rootAnimTask.animator) return;

            float pos = 0f, neg = 0f;

            if (0f < angle) pos = angle;
            else if (angle < 0f) neg = -angle;

            if (duration <= 0f)
            {
                rootAnimTask.animator.SetLayerWeight(3, pos);
                rootAnimTask.animator.SetLayerWeight(4, neg);
            }
            else
            {
                DOTween.To((pNewValue) => rootAnimTask.animator.SetLayerWeight(3, pNewValue), rootAnimTask.animator.GetLayerWeight(3), pos, duration).SetEase(ease);
                DOTween.To((pNewValue) => rootAnimTask.animator.SetLayerWeight(4, pNewValue), rootAnimTask.animator.GetLayerWeight(4), neg, duration).SetEase(ease);
            }
        }

        /// <summary>
        /// Returns the clip length in seconds at normal speed; a missing motion gives 0 after a
        /// warning.
        /// </summary>
        public float GetMotionDuration(ActorMotion motion)
        {
            string name = motion.ToString();
            if (_clips.ContainsKey(name))
            {
                return _clips[name].length;
            }
            else
            {
                UnityEngine.Debug.LogWarning("モーションが見つからなかったので長さ０で扱う");
                return 0f;
            }
        }

        /// <summary>
        /// シーン演出向けの直近モーションクリップ差し替え
        /// </summary>
        public void ReviseRecentMotion()
        {
            // Copies the current slot's clip into the previous slot, then Update(0) applies the
            // override change at once.
            if (null != _ov[_currentState])
            {
                _ov[_recentState] = _ov[_currentState];
            }
            rootAnimTask.animator.Update(0);
        }

        /// <summary>
        /// Core playback: it picks the next state slot, assigns the clip to it in the override
        /// controller, and fires the slot's trigger, with an optional completion observer.
        /// </summary>
        private void _Motion(AnimationClip clip, float normalized_time = 0f, float duration = 0f, Action on_complete = null, int speed = 1)
        {

            // A duration of 0 or less means native length; otherwise speed = length / duration, so
            // a 2 s clip asked to last 1 s plays at speed 2.
            if (duration <= 0f)
            {
                duration = clip.length;
            }

            rootAnimTask.speed = clip.length / duration;

            // True after a reset, a release or a hide, when no clip is remembered; only then is
            // the root task's Execute called at the end.
            bool first = false || (null == _recentAnimClip);

            // The same looping clip keeps playing: on_complete fires at once and no state swap
            // happens, but the speed set above still applies.
            if (clip == _recentAnimClip && clip.isLooping)
            {
                if (on_complete != null) on_complete();
                return;
            }

            _recentAnimClip = clip;

            // Drops the previous motion's observer so that its completion callback cannot fire
            // once a new motion takes over.
            if (_animCompleteObserveTask != null)
            {
                _te.RemoveTask(_animCompleteObserveTask);
                _animCompleteObserveTask = null;
            }

            int remain = 1;

            int preS = _animStateSwap;
            // Trace: -1→0, 0→1, 1→2, 2→3, and 3→4, which wraps to 1; slot 0 is never reused until
            // ResetAnimationState.
            _animStateSwap++;
            if (3 < _animStateSwap)
            {
                _animStateSwap = 1;
            }

            _recentState = _currentState;

            _currentState = speed + "_" + _animStateSwap.ToString();

            Animator animator = rootAnimTask.animator;
            AnimatorStateInfo stateInfo = new AnimatorStateInfo();
            // Captures the playback position before the override changes, for replaying the
            // previous state below.
            stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            // Puts the clip into the new slot's override entry; Update(0) makes the animator pick
            // up the new clip before it is triggered.
            _ov[_currentState] = clip;
            animator.Update(0);

            // Only non-looping clips with a callback are observed; a looping clip's on_complete is
            // never called here.
            if (on_complete != null && clip.isLooping == false)
            {
                // Completion is counted down from one, matching the single observer registered
                // on the root task; looping clips never register an observer.
                _animCompleteObserveTask = new AnimationCompleteObserveTask(rootAnimTask.animator, _currentState, delegate ()
                {
                    remain--;
                    if (remain == 0) on_complete();
                    _animCompleteObserveTask = null;
                });

                _te.AddTask(_animCompleteObserveTask);
            }

            // Skipped for the first motion after a reset (preS is -1); otherwise the previous slot
            // is played again at its captured normalized time.
            if (0 <= preS)
            {
                animator.Play(_recentState, 0, stateInfo.normalizedTime);
            }

            _animSpeed = speed;

            //LoopOffsetもらう
            float loopOffset = 0f;
            // The loop offset comes from master data keyed by clip name and stays 0 when the table
            // or the row is missing.
            if (MasterHolder.instance.motionLoopOffset != null)
            {
                MotionLoopOffsetMasterRow row = MasterHolder.instance.motionLoopOffset.GetRow(clip.name);
                if (row != null)
                {
                    loopOffset = row.offset;
                }
            }

            animator.Update(0);

            // The "speed" integer and the trigger named after the slot number select which state
            // the animator enters; normalized_time gives the start position.
            rootAnimTask.animator.SetInteger("speed", speed);
            rootAnimTask.Trigger(_animStateSwap.ToString(), normalized_time);
            rootAnimTask.LoopOffset(loopOffset);
            if (first) rootAnimTask.Execute();
        }

        public void Jump(float x, float y, float height, float duration)
        {
            // X moves along Vector3.right and y along Vector3.forward in parent space; the height
            // follows a sine arc, e.g. height 2 peaks at +2 when t = 0.5 and returns to the start
            // y.
            Vector3 from_pos = transform.localPosition;
            Vector3 to_pos = from_pos + Vector3.right * x + Vector3.forward * y;

            AddTween(
                DOTween.To((pNewValue) =>
                {
                    var p = Vector3.Lerp(from_pos, to_pos, pNewValue);
                    p.y = from_pos.y + Mathf.Sin(pNewValue * Mathf.PI) * height;
                    transform.localPosition = p;
                },
                0f, 1f, duration)
                .SetEase(Ease.Linear));
        }

        // 角度処理だけ別に行うため
        public void Tilt(float tilt, float duration)
        {
            // With no duration the rotation is built and applied now; with a duration the tween
            // only changes _tilt, and Execute applies it each frame.
            if (duration <= 0f)
            {
                _tilt = tilt;
                Quaternion tilt_rot = Quaternion.Euler(_tilt, 0f, 0f);
                Quaternion angle_rot = Quaternion.Euler(0f, _angle, 0f);
                Quaternion elev_rot = Quaternion.Euler(_elev, 0f, 0f);
                Quaternion twist_rot = Quaternion.Euler(0f, 0f, _twist);
                _go.transform.localRotation = tilt_rot * angle_rot * elev_rot * twist_rot;
            }
            else
            {
                float default_tilt = _tilt;

                AddTween(
                    DOTween.To((pNewValue) =>
                    {
                        _tilt = Mathf.Lerp(default_tilt, tilt, pNewValue);
                    },
                    0f, 1f, duration)
                    .SetEase(Ease.Linear));
            }
        }

        public override void Rotate(float angle, float elevation, float twist, float duration = 0f, bool nearest = false, Ease ease = Ease.Linear)
        {
            // The current top of _offsetRotation is added to the yaw before it is stored, so later
            // reads of angle include that offset.
            angle += _offsetRotation.Peek();

            if (duration <= 0f)
            {
                _angle = angle;
                _elev = elevation;
                _twist = twist;

                Quaternion tilt_rot = Quaternion.Euler(_tilt, 0f, 0f);
                Quaternion angle_rot = Quaternion.Euler(0f, _angle, 0f);
                Quaternion elev_rot = Quaternion.Euler(_elev, 0f, 0f);
                Quaternion twist_rot = Quaternion.Euler(0f, 0f, _twist);
                _go.transform.localRotation = tilt_rot * angle_rot * elev_rot * twist_rot;
            }
            else
            {
                float default_angle = _angle;
                float default_elev = _elev;
                float default_twist = _twist;

                AddTween(
                    DOTween.To((pNewValue) =>
                    {
                        // nearest takes the shortest arc: from 350 to 10 it turns 20 degrees
                        // through 360, while Lerp would sweep back 340 degrees.
                        if (nearest)
                        {
                            _angle = Mathf.LerpAngle(default_angle, angle, pNewValue);
                            _elev = Mathf.LerpAngle(default_elev, elevation, pNewValue);
                            _twist = Mathf.LerpAngle(default_twist, twist, pNewValue);
                        }
                        else
                        {
                            _angle = Mathf.Lerp(default_angle, angle, pNewValue);
                            _elev = Mathf.Lerp(default_elev, elevation, pNewValue);
                            _twist = Mathf.Lerp(default_twist, twist, pNewValue);
                        }
                    },
                    0f, 1f, duration)
                    .SetEase(ease));
            }
        }

        public void Weapon(bool show)
        {
            // GetComponentsInChildren includes the node itself, so the weapon node and all its
            // descendants, inactive ones too, are switched.
            foreach (Transform wt in _defaultWeaponNodeScaleDict.Keys)
            {
                foreach (Transform t in wt.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.SetActive(show);
                }
            }
        }
        public void ShowNode(string name, bool show)
        {
            var node = gameObject.transform.FindChildRecursive(name);
            node.gameObject.SetActive(show);
        }

        // 武器ノードに追従する武器を追加する
        public void AppendWeapon(Transform add_weapon, string weapon_node_name)
        {
            // A weapon that is already appended is ignored, so its container is not created twice.
            if (_subWeaponDict.ContainsKey(add_weapon)) return;

            // Only weapon nodes found at construction can be targets, matched by exact name; an
            // unknown name does nothing.
            Transform weapon_node = new List<Transform>(_defaultWeaponNodeScaleDict.Keys).Find(obj => obj.name == weapon_node_name);
            if (null == weapon_node) return;

            // The weapon's local pose is saved first and put back under the container, so it keeps
            // the same offset from the followed node.
            Vector3 local_pos = add_weapon.transform.localPosition;
            Quaternion local_rot = add_weapon.transform.localRotation;

            // Each weapon gets its own container, set up against the actor's transform, with a
            // TransformFollow component given the weapon node.
            var container = new GameObject(add_weapon.name + "_container");
            container.transform.ResetTo(transform);
            container.AddComponent<TransformFollow>().Set(weapon_node);

            add_weapon.transform.parent = container.transform;
            add_weapon.transform.localPosition = local_pos;
            add_weapon.transform.localRotation = local_rot;

            _subWeaponDict.Add(add_weapon, weapon_node);
        }

        public void RemoveWeapon(Transform remove_weapon = null)
        {
            if (null == remove_weapon)
            {
                // The keys are copied first because each removal changes _subWeaponDict during the
                // loop.
                List<Transform> keys = new List<Transform>(_subWeaponDict.Keys);
                foreach (Transform key in keys)
                {
                    // Entries whose weapon was destroyed compare equal to null under Unity and are
                    // skipped.
                    if (null == key) continue;
                    RemoveWeapon(key);
                }
                return;
            }

            if (!_subWeaponDict.ContainsKey(remove_weapon)) return;
            {
                // The weapon is moved to the scene root before its container is destroyed, so the
                // weapon object itself survives.
                var container = remove_weapon.transform.parent.gameObject;
                remove_weapon.transform.parent = null;
                _subWeaponDict.Remove(remove_weapon);
                GameObject.Destroy(container);
            }
        }

        /// <summary>
        /// The height is only stored here; Execute uses it as the shadow's world y.
        /// </summary>
        public void Shadow(bool show, float height)
        {
            _shadow.SetActive(show);
            _shadowHeight = height;
        }

        public override void SetColor(Color color, float duration = 0f)
        {
            // With no duration, every material gets the color now; with a duration, a linear tween
            // goes from the current _color and updates it at each step.
            if (duration <= 0f)
            {
                _color = color;

                // レンダラにあてていく
                foreach (var r in _rendererDict.Keys)
                {
                    foreach (var mat in r.materials)
                    {
                        if (null == mat) continue;
                        mat.SetColor(_intensityPropertyId, color);
                    }
                }
            }
            else
            {
                Color init_color = _color;
                AddTween(
                    DOTween.To((pNewValue) =>
                    {
                        var lerp_color = Color.Lerp(init_color, color, pNewValue);

                        // レンダラにあてていく
                        foreach (var r in _rendererDict.Keys)
                        {
                            foreach (var mat in r.materials)
                            {
                                if (null == mat) continue;
                                mat.SetColor(_intensityPropertyId, lerp_color);
                            }
                        }
                        _color = lerp_color;
                    },
                    0f, 1f, duration)
                    .SetEase(Ease.Linear));
            }
        }

        /// <summary>
        /// リムライト輝度「単体」を設定する（アームド形態でのみ有効、通常形態では明るさ増減には不使用）
        /// </summary>
        public void SetRimIntensity(float intensity)
        {
            // レンダラにあてていく
            foreach (var r in _rendererDict.Keys)
            {
                foreach (var mat in r.materials)
                {
                    if (null == mat) continue;
                    mat.SetFloat(_rimIntensityBaseId, intensity);
                }
            }
        }

        /// <summary>
        /// Forgets the recent clip, so the next motion counts as the first and is not skipped.
        /// </summary>
        public override void OnRelease()
        {
            _recentAnimClip = null;
        }

        public override void Execute()
        {
            base.Execute();

            // モーション中にキャラを非表示にしたあと、再度表示するとモーションが戻ってしまう問題の暫定対応
            // おそらく非表示にした時点でAnimatorコンポーネントが停止しているのが一因だと思われます
            // 非表示になった場合はそのときのモーション記憶を消す
            if ((null != _recentAnimClip) && !gameObject.activeInHierarchy)
            {
                _recentAnimClip = null;
            }

            // 角度処理だけ別に行うため
            Quaternion tilt_rot = Quaternion.Euler(_tilt, 0f, 0f);
            Quaternion angle_rot = Quaternion.Euler(0f, _angle, 0f);
            Quaternion elev_rot = Quaternion.Euler(_elev, 0f, 0f);
            Quaternion twist_rot = Quaternion.Euler(0f, 0f, _twist);
            _go.transform.localRotation = tilt_rot * angle_rot * elev_rot * twist_rot;

            if (_faceTask != null) _faceTask.Execute();

            if (_shadow != null)
            {
                _shadow.transform.localPosition = Vector3.zero;
                // The shadow's world y is fixed at _shadowHeight + 0.01 and it is turned flat with
                // a world rotation of 90 degrees about X, whatever the actor's pose.
                _shadow.transform.position = new Vector3(_shadow.transform.position.x, _shadowHeight + 0.01f, _shadow.transform.position.z);
                _shadow.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            }

            foreach (var r in _rendererDict.Keys)
            {
                // The tint is applied again each call to each material slot, with the count per
                // renderer taken from construction time.
                for (int i = 0; i < _rendererDict[r].Count; i++)
                {
                    if (null != r.materials[i])
                    {
                        r.materials[i].SetColor(_intensityPropertyId, _color);
                    }
                }
            }
        }
    }
}

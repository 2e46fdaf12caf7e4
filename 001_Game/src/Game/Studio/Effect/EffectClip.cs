/*
 * Defines timed effect clips: IEffectClip supplies do-nothing virtual defaults, and EffectClip
 * implements them for particle, blur, sound and prop clips, chosen by its type field. A clip is
 * driven in order: Play, then Execute once per update with the elapsed time, then Destroy. Play
 * records the parent, position, rotation and X-rotation flag that Execute reuses, and it stores
 * the spawned instance or prop that Destroy tears down. Glow goes through the shared
 * ImageEffectGlow singleton and forced front drawing through a layer change. Blur drives the
 * shared ImageEffectBlur singleton, so blur clips running at once overwrite each other's settings.
 */
using UnityEngine;
using Engine.Common;

namespace Game.Studio.Effect
{
    /// <summary>
    /// クリップ制御の基本クラス
    /// </summary>
    [System.Serializable]
    public class IEffectClip : ScriptableObject
    {
        /// <summary>
        /// クリップの再生時間
        /// </summary>
        public virtual float length { get { return 0f; } set { } }
        /// <summary>
        /// クリップで、意図しているタイミングとの差
        /// </summary>
        public virtual float offsetTime { get { return 0f; } set { } }

        /// <summary>
        /// Base defaults: no asset or sound name, no prefab, and setters that discard their values;
        /// EffectClip overrides them with serialized fields.
        /// </summary>
        public virtual string assetName { get { return null; } }

        public virtual string seName { get { return null; } }

        public virtual GameObject effPrefab { get { return null; } set { } }

        public virtual bool glow { get { return false; } set { } }

        public virtual bool forceFront { get { return false; } set { } }

        public virtual void Play(Transform parent, Vector3 pos, Vector3 euler, bool ignoreXRotation)
        {

        }

        public virtual void Destroy()
        {

        }

        public virtual void Execute(Camera camera, float t)
        {

        }

        /// <summary>
        /// The base returns null, so only clips that override this can be duplicated.
        /// </summary>
        public virtual IEffectClip Clone()
        {
            return null;
        }

        /// <summary>
        /// Creates a plain base clip whose members all do nothing; EffectClip hides this method
        /// with its own CreateInstance that returns the derived type.
        /// </summary>
        public static IEffectClip CreateInstance()
        {
            return ScriptableObject.CreateInstance<IEffectClip>();
        }
    }
    /// <summary>
    /// パーティクルなどのクリップ制御
    /// </summary>
    public class EffectClip : IEffectClip
    {
        /// <summary>
        /// Selects which branch Play, Execute and Destroy take; SE clips do work only in Play.
        /// </summary>
        [SerializeField]
        public EffectClipType type;

        /// <summary>
        /// エフェクトのプレハブのアセット
        /// </summary>
        [SerializeField]
        GameObject _effPrefab = null;

        /// <summary>
        /// 長さ
        /// </summary>
        [SerializeField]
        float _length;

        /// <summary>
        /// 時間オフセット
        /// </summary>
        [SerializeField]
        float _offsetTime;

        /// <summary>
        /// グロー描画の必要あり
        /// </summary>
        [SerializeField]
        bool _glow;

        /// <summary>
        /// 前面描画を強制する
        /// </summary>
        [SerializeField]
        bool _forceFront;


        /// <summary>
        /// When empty, a prop clip plays its motion on the node named after the spawned object.
        /// </summary>
        [SerializeField]
        public string animatorNodeName = null;
        [SerializeField]
        public string animationStateName = null;

        /// <summary>
        /// Kept in step with the prefab by the effPrefab setter; assigning this field directly
        /// bypasses that.
        /// </summary>
        public string _assetName;

        /// <summary>
        /// 効果音名
        /// </summary>
        public string _seName;
        /// <summary>
        /// 再生時のトランスフォーム
        /// </summary>
        Transform _parentTransform;
        /// <summary>
        /// These three, together with _parentTransform, are captured by Play and read by Execute on
        /// each update.
        /// </summary>
        Vector3 _pos;
        Quaternion _rot;
        bool _ignoreXRotation;
        /// <summary>
        /// Blur settings read by UpdateBlur: [0] and [1] shift the center, [2] shrinks the scale,
        /// [3] rotates around Z in degrees, and [4] is the starting intensity.
        /// </summary>
        [SerializeField]
        public float[] parameter = new float[8];

        public static new EffectClip CreateInstance()
        {
            return ScriptableObject.CreateInstance<EffectClip>();
        }

        /// <summary>
        /// エフェクトのプレハブのアセット
        /// </summary>
        public override GameObject effPrefab
        {
            get
            {
                return _effPrefab;
            }
            set
            {
                _effPrefab = value;
                // A null prefab leaves the asset name empty rather than null.
                if (null != _effPrefab)
                {
                    _assetName = _effPrefab.name;
                }
                else
                {
                    _assetName = string.Empty;
                }
            }
        }
        /// <summary>
        /// 長さ
        /// </summary>
        public override float length
        {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// 時間オフセット
        /// </summary>
        public override float offsetTime
        {
            get { return _offsetTime; }
            set { _offsetTime = value; }
        }

        /// <summary>
        /// グロー描画の必要あり
        /// </summary>
        public override bool glow
        {
            get { return _glow; }
            set { _glow = value; }
        }

        /// <summary>
        /// 前面描画を強制する
        /// </summary>
        public override bool forceFront
        {
            get { return _forceFront; }
            set { _forceFront = value; }
        }

        public override string assetName
        {
            get { return _assetName; }
        }

        public override string seName
        {
            get { return _seName; }
        }

        /// <summary>
        /// Walks the whole hierarchy because each child renders on its own layer;
        /// GetComponentsInChildren also returns the root's own Transform.
        /// </summary>
        private void ChangeLayer(GameObject go, int layer)
        {
            go.layer = layer;
            foreach (var tr in go.GetComponentsInChildren<Transform>())
            {
                tr.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// クリップの再生の開始
        /// </summary>
        public override void Play(Transform parent, Vector3 pos, Vector3 euler, bool ignoreXRotation)
        {
            _parentTransform = parent;
            _pos = pos;
            // Converted once here so that Execute can compose it without recomputing it.
            _rot = Quaternion.Euler(euler);
            _ignoreXRotation = ignoreXRotation;
            switch (type)
            {
                case EffectClipType.Particle:
                    if (null != _effPrefab)
                    {
                        _effInstance = Object.Instantiate(_effPrefab, parent);
                        _effInstance.transform.localPosition = pos;
                        // The clip rotation is applied on top of the prefab's own local rotation.
                        _effInstance.transform.localRotation = _effInstance.transform.localRotation * _rot;
                        var particle = _effInstance.GetComponent<ParticleSystem>();
                        if (particle != null)
                        {
                            particle.Play();
                        }
                        foreach (var p in _effInstance.GetComponentsInChildren<ParticleSystem>())
                        {
                            p.Play();
                        }

                        if (glow)
                        {
                            // Glow takes precedence: a glowing instance is registered with the
                            // glow effect and is not moved to layer 18.
                            Singleton<ImageEffectGlow>.instance.AddGlowObj(_effInstance);
                        }
                        else if (forceFront)
                        {
                            ChangeLayer(_effInstance, 18);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("empty particle");
                    }
                    break;
                case EffectClipType.Blur:
                    {
                        Singleton<ImageEffectBlur>.instance.enable = true;
                        // Blur stays on until Destroy; Execute sets its intensity and UV transform
                        // on each update.
                        Singleton<ImageEffectBlur>.instance.usePrevScreen = true;

                    }
                    break;
                case EffectClipType.SE:
                    {
                        if (!string.IsNullOrEmpty(this.seName))
                        {
                            Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe("se_battle", this.seName, 1f);
                        }
                    }
                    break;
                case EffectClipType.Prop:
                    {
                        if (null != _effPrefab)
                        {
                            var go = Object.Instantiate(_effPrefab, parent);
                            // Unity appends "(Clone)" to instantiated names; removing it makes the
                            // default animator node name below match the prefab's name.
                            go.name = go.name.Replace("(Clone)", string.Empty);
                            _prop = new Prop(go);
                            _prop.gameObject.transform.localPosition = pos;
                            _prop.gameObject.transform.localRotation = _prop.transform.localRotation * _rot;

                            if (glow)
                            {
                                Singleton<ImageEffectGlow>.instance.AddGlowObj(_prop.gameObject);
                            }
                            else if (forceFront)
                            {
                                ChangeLayer(_prop.gameObject, 18);
                            }

                            var nodeName = string.IsNullOrEmpty(this.animatorNodeName) ? _prop.gameObject.name : this.animatorNodeName;

                            _prop.Motion(nodeName, this.animationStateName, 0.0f, 0.0f, false);
                        }
                        else
                        {
                            Debug.LogWarning("empty particle");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps a world point to viewport coordinates inside the camera's rect, e.g. viewport x 0.5
        /// with rect x 0.5 and width 0.5 gives 0.5 * 0.5 + 0.5 = 0.75; z is set to zero.
        /// </summary>
        Vector3 WorldToScreenPosition(Camera camera, Vector3 world)
        {
            Vector3 viewPos = camera.WorldToViewportPoint(world);
            viewPos.x = viewPos.x * camera.rect.width + camera.rect.x;
            viewPos.y = viewPos.y * camera.rect.height + camera.rect.y;
            viewPos.z = 0f;
            return viewPos;
        }

        void UpdateBlur(Camera camera, float t)
        {
            // Intensity falls linearly from parameter[4] at t = 0 to zero at t = length, e.g. 2 *
            // (1 - 0.25 / 1) = 1.5 at t 0.25 with length 1.
            Singleton<ImageEffectBlur>.instance.intensity = (parameter[4]) * (1f - t / length);
            // Without a camera, the blur centers on the middle of the screen.
            Vector3 pos = Vector3.one * 0.5f;
            if (camera != null)
            {
                // With no parent, _pos is treated as a world position; otherwise it is local to
                // the parent and is converted to world space first.
                if (_parentTransform == null)
                {
                    pos = WorldToScreenPosition(camera, _pos);
                }
                else
                {
                    Vector3 tmp = _parentTransform.localToWorldMatrix.MultiplyPoint(_pos);
                    pos = WorldToScreenPosition(camera, tmp);
                }
            }

            // The right matrix moves the center pos to the origin. The left one scales by 1 -
            // parameter[2], rotates by parameter[3] and moves back to pos shifted by parameter[0]
            // and parameter[1]. With all parameters zero, the product is the identity.
            Singleton<ImageEffectBlur>.instance.uvTransform =
                Matrix4x4.TRS(new Vector3(pos.x - parameter[0], pos.y - parameter[1], 0.0f), Quaternion.Euler(0, 0, parameter[3]), Vector3.one * (1.0f - parameter[2]))
                * Matrix4x4.TRS(new Vector3(-pos.x, -pos.y, 0.0f), Quaternion.identity, Vector3.one);
        }

        /// <summary>
        /// クリップ制御の実行
        /// </summary>
        /// <param name="t">再生開始からの経過時間。範囲外を指定してはいけない</param>
        public override void Execute(Camera camera, float t)
        {
            switch (type)
            {
                case EffectClipType.Particle:
                    {
                        // Keeps the effect turned with the root's heading only. The root's forward
                        // is flattened onto the horizontal plane and expressed in the parent's
                        // space, and the alignment to it is combined with the clip rotation. The
                        // root's pitch is therefore ignored, and the whole local rotation is
                        // rewritten on each update.
                        if (_effInstance != null && _ignoreXRotation && _parentTransform != null)
                        {
                            var forward = _parentTransform.root.rotation * Vector3.forward;
                            forward.y = 0.0f;
                            forward = _parentTransform.InverseTransformVector(forward.normalized);
                            var c = Vector3.forward;
                            _effInstance.transform.localRotation = _rot * Quaternion.FromToRotation(c, forward);
                        }
                        break;
                    }
                case EffectClipType.Blur:
                    {
                        UpdateBlur(camera, t);
                    }
                    break;
                case EffectClipType.Prop:
                    {
                        if (_prop != null)
                        {
                            if (_ignoreXRotation && _parentTransform != null)
                            {
                                var forward = _parentTransform.root.rotation * Vector3.forward;
                                forward.y = 0.0f;
                                forward = _parentTransform.InverseTransformVector(forward.normalized);
                                var c = Vector3.forward;
                                _prop.gameObject.transform.localRotation = _rot * Quaternion.FromToRotation(c, forward);
                            }
                            // The prop is advanced on every update, after any heading correction.
                            _prop.Execute();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// クリップ制御の終了
        /// </summary>
        public override void Destroy()
        {
            switch (type)
            {
                case EffectClipType.Particle:
                    // Cleanup mirrors Play: the glow registration is removed and a forced layer is
                    // reset to 0 before the instance is destroyed.
                    if (null != _effInstance)
                    {
                        if (glow)
                        {
                            // グローから削除
                            Singleton<ImageEffectGlow>.instance.RemoveGlowObj(_effInstance);
                        }
                        if (forceFront)
                        {
                            ChangeLayer(_effInstance.gameObject, 0);
                        }
                        // DestroyImmediate removes the object at once; Unity then compares the
                        // field as equal to null, so a repeated Destroy skips this block.
                        UnityEngine.Object.DestroyImmediate(_effInstance);
                    }
                    break;
                case EffectClipType.Blur:
                    {
                        Singleton<ImageEffectBlur>.instance.enable = false;
                    }
                    break;
                case EffectClipType.SE:
                    {

                    }
                    break;
                case EffectClipType.Prop:
                    {
                        if (_prop != null)
                        {
                            // The prop's object may already be gone, for instance destroyed along
                            // with its parent; in that case only the reference is dropped.
                            if (null != _prop.gameObject)
                            {
                                if (glow)
                                {
                                    // グローから削除
                                    Singleton<ImageEffectGlow>.instance.RemoveGlowObj(_prop.gameObject);
                                }
                                if (forceFront)
                                {
                                    ChangeLayer(_prop.gameObject, 0);
                                }
                                _prop.Destroy();

                            }
                            // Clearing the reference stops Execute from driving the prop and makes
                            // a repeated Destroy do nothing.
                            _prop = null;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The copy starts with no spawned instance, prop or captured transform, so it can be
        /// played independently of this clip; setting effPrefab through the property also refreshes
        /// the copy's asset name.
        /// </summary>
        public override IEffectClip Clone()
        {
            var t = EffectClip.CreateInstance();

            t.type = type;
            t.effPrefab = this.effPrefab;
            t._seName = this._seName;
            t.length = this.length;
            t.parameter = this.parameter;
            t.glow = this.glow;
            t.forceFront = this.forceFront;
            t.animatorNodeName = this.animatorNodeName;
            t.animationStateName = this.animationStateName;
            return t;
        }

        GameObject _effInstance;
        Prop _prop;
    }
}

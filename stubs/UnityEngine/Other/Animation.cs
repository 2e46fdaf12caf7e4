// Stands in for Unity's Mecanim animation types (Animator, AnimatorStateInfo, controllers, AnimationClip): no poses, but states advance in time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public bool isLooping { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips => new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        internal readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        internal string lastKey;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var c) ? c : null;
            set { overrides[name] = value; lastKey = name; }
        }
        public override AnimationClip[] animationClips
        {
            get
            {
                var l = new List<AnimationClip>(runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]);
                foreach (var c in overrides.Values) if (c != null && !l.Contains(c)) l.Add(c);
                return l.ToArray();
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int fullPathHash => Animator.StringToHash(name ?? "");
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => this.name == name;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        AnimatorStateInfo state;
        float seen = -1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }

        /// <summary>
        /// Unity's hash is fixed, but string.GetHashCode can change between runs on .NET Core; the
        /// name is kept so Play(int) can find it.
        /// </summary>
        public static int StringToHash(string name) { int h = name.GetHashCode(); hashes[h] = name; return h; }

        void Advance()
        {
            if (seen >= 0f && enabled) Update(Time.time - seen);
            seen = Time.time;
        }
        void Enter(string name, float normalizedTime)
        {
            var clip = (runtimeAnimatorController as AnimatorOverrideController)?[name];
            state = new AnimatorStateInfo { name = name, normalizedTime = normalizedTime, length = clip != null ? clip.length : 1f };
            seen = Time.time;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Advance(); return state; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { if (layer <= 0) Enter(stateName, normalizedTime < 0f ? 0f : normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { if (hashes.TryGetValue(stateNameHash, out var n)) Play(n, layer, normalizedTime); }
        /// <summary>
        /// Unlike Unity, a trigger here enters a state at once, named by the last override set.
        /// </summary>
        public void SetTrigger(string name)
        {
            var ov = runtimeAnimatorController as AnimatorOverrideController;
            Enter(ov?.lastKey ?? name, 0f);
            if (ov != null) ov.lastKey = null;
        }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) => weights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f);
        public void Rebind() { state = default; ints.Clear(); }
        public void Update(float deltaTime)
        {
            state.normalizedTime += deltaTime * speed / (state.length > 0f ? state.length : 1f);
        }
    }
}

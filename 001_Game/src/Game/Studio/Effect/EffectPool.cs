/*
 * Loads effect prefabs by path and serves their instances from per-path object pools, alongside
 * the data types that describe multi-clip effects. LoadEffect registers an EffectSource for a path
 * and waits for its asset. Generate then takes an instance from that source's GameObjectPool,
 * places it and sets its lifetime. The EffectAutoRelease attached to each instance calls Release
 * with the same path when that lifetime ends. EffectUnit is a ScriptableObject that holds clip
 * descriptions and exposes their positions and rotations through ITransformParameter.
 */
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Game.Battle.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Studio.Effect
{
    public class EffectPool : Singleton<EffectPool>, ITask
    {
        private EffectPool()
        {

        }

        public IEnumerator LoadEffect(string path)
        {
            // A path that is already registered waits until its load has finished, so Generate
            // does not run before the asset is ready.
            if (_pool.ContainsKey(path))
            {
                yield return _pool[path].LoadResource(path);
                yield break;
            }
            // Registered before loading starts, so a second LoadEffect for the same path during
            // the load takes the branch above and waits on the same source; 10 is the capacity
            // handed to its GameObjectPool.
            var src = new EffectSource(10);
            _pool.Add(path, src);

            yield return src.LoadResource(path);

        }

        /// <summary>
        /// The path must have gone through LoadEffect first; an unknown path throws
        /// KeyNotFoundException from the dictionary.
        /// </summary>
        public GameObject Generate(string path, Vector3 pos, float duration,float angle)
        {
            return _pool[path].Generate(pos, duration, angle);
        }

        public void Release(string path, GameObject go)
        {
            _pool[path].Release(go);
        }

        private class EffectSource
        {
            private string _path;
            private IAsset _asset;
            private bool _loading;
            private bool _loaded;
            private GameObjectPool _pool;

            public EffectSource(int maxEffect)
            {
                // The factory reads _asset when an instance is created, so instances can only be
                // made after LoadResource has stored the asset; each one gets an EffectAutoRelease
                // carrying this source's path.
                _pool=new GameObjectPool(
                    maxEffect,
                    ()=>{
                        var instance = GameObject.Instantiate(_asset.asset as GameObject);
                        var releaser = instance.AddComponent<EffectAutoRelease>();
                        releaser.path=this._path;
                        return instance;
                    },
                    (instance, args)=>{
                        var pos = (Vector3)args[0];
                        var duration = (float)args[1];
                        var angle = (float)args[2];
                        instance.transform.position=pos;

                        var releaser = instance.GetComponent<EffectAutoRelease>();
                        // Writing the duration restarts the countdown for a reused instance.
                        releaser.duration = duration;

                        instance.transform.localRotation = Quaternion.Euler(0, 0, angle);
                    }
                );
                
            }
            public System.Collections.IEnumerator LoadResource(string path)
            {
                // A source that already holds its asset returns at once.
                if (_asset != null)
                {
                    yield break;
                }
                // A second caller during a load waits until the first load's callback sets
                // _loaded.
                if (_loading)
                {
                    while (!_loaded)
                    {
                        yield return null;
                    }
                    yield break;
                }
                _loading = true;
                _path = path;

                bool isend = false;
                // The asset path is the base prefix plus the given path, e.g. "spark" becomes
                // "Effect/spark".
                Singleton<AssetPool>.instance.Load(EffectPool.basePath + path,
                    (asset) =>
                    {
                        _asset = asset;
                        _loaded = true;
                        isend = true;
                    }
                );
                while (!isend)
                {
                    yield return null;
                }
                yield break;
            }
            public GameObject Generate(Vector3 pos, float duration,float angle)
            {
                return _pool.Create(pos, duration, angle);
            }
            public void Release(GameObject go)
            {
                _pool.Release(go);
            }
        }

        static string basePath = "Effect/";

        /// <summary>
        /// As an ITask, the pool reports priority 0 and the Execute status, and its Execute does
        /// nothing.
        /// </summary>
        public int priority { get { return 0; } }
        public TaskStatus status { get { return TaskStatus.Execute; } }

        public void Execute()
        {

        }

        private Dictionary<string, EffectSource> _pool = new Dictionary<string, EffectSource>();
    }


    /// <summary>
    /// Adds nothing to EffectUnit.
    /// </summary>
    public class NullEffectUnit : EffectUnit
    {

    }

    /// <summary>
    /// 複数のクリップで構成されるエフェクト
    /// </summary>
    public class EffectUnit : ScriptableObject, ITransformParameter, IEntity, ITask
    {
        /// <summary>
        /// One clip placed in the unit: local position and Euler angles stored as separate floats,
        /// plus start time, anchor name and visibility flags; pos and euler pack and unpack those
        /// floats.
        /// </summary>
        [System.Serializable]
        public class EffectDescription
        {
            public IEffectClip clip;
            public float posX;
            public float posY;
            public float posZ;
            public float eulerX;
            public float eulerY;
            public float eulerZ;
            public float startTime;
            public string anchorName;
            public string clipName;
            public string assetName;

            public bool hide;

            public bool ignoreGlobalXRotation;

            public EffectDescription(IEffectClip c)
            {
                clip = c;
            }

            public Vector3 pos
            {
                get
                {
                    return new Vector3(posX, posY, posZ);
                }
                set
                {
                    posX = value.x;
                    posY = value.y;
                    posZ = value.z;
                }
            }
            public Vector3 euler
            {
                get
                {
                    return new Vector3(eulerX, eulerY, eulerZ);
                }
                set
                {
                    eulerX = value.x;
                    eulerY = value.y;
                    eulerZ = value.z;
                }
            }
        }
        public List<EffectDescription> clips = new List<EffectDescription>();


        public int clipCount;

        public bool inweaponVisible;

        public void Destroy()
        {

        }

        public int Count
        {
            get
            {
                return this.clips.Count;
            }
        }
        /// <summary>
        /// Names are zero-padded to two digits, e.g. index 3 gives "effect_clip03" and 12 gives
        /// "effect_clip12".
        /// </summary>
        public string GetNodeName(int index)
        {
            return "effect_clip" + (index).ToString("00");
        }
        public string GetLabel(int index)
        {
            return string.Empty;
        }
        public void SetLabel(int index, string label)
        {

        }
        public bool hasParent(int index)
        {
            return false;
        }
        public string GetParent(int index)
        {
            return null;
        }
        public void SetParent(int index, string parentName)
        {
        }
        public Vector3 GetPos(int index)
        {
            return this.clips[index].pos;
        }
        public void SetPos(int index, Vector3 pos)
        {
            this.clips[index].posX = pos.x;
            this.clips[index].posY = pos.y;
            this.clips[index].posZ = pos.z;
        }
        public Quaternion GetRot(int index)
        {
            return Quaternion.Euler(this.clips[index].euler);
        }
        /// <summary>
        /// Stores Unity's eulerAngles, which fall in 0 to 360, so a rotation built from -90 degrees
        /// is stored as 270.
        /// </summary>
        public void SetRot(int index, Quaternion pos)
        {
            var euler = pos.eulerAngles;
            this.clips[index].eulerX = euler.x;
            this.clips[index].eulerY = euler.y;
            this.clips[index].eulerZ = euler.z;
        }
        /// <summary>
        /// Scale is fixed at one and SetScale keeps nothing, so scale edits through this interface
        /// do not persist.
        /// </summary>
        public Vector3 GetScale(int index)
        {
            return Vector3.one;
        }
        public void SetScale(int index, Vector3 scl)
        {

        }
        public System.Action<int> OnSelected { get; set; }
        public void OnRelease()
        {

        }

        /// <summary>
        /// Execute and transform both throw NotSupportedException, so this unit must not be run as
        /// a task or asked for a transform.
        /// </summary>
        public void Execute()
        {
            throw new System.NotSupportedException();
        }

        public Transform transform { get { throw new System.NotSupportedException(); } }
        public int priority { get { return 0; } }
        public TaskStatus status { get { return TaskStatus.Execute; } }
    };

    /// <summary>
    /// Couples a GUI rectangle with one row of effect anchor master data.
    /// </summary>
    public class AnchorDescription
    {
        public Rect guiRect;
        public Game.MasterLegacy.EffectAnchorsRow master;

        public AnchorDescription(Game.MasterLegacy.EffectAnchorsRow m)
        {
            master = m;
        }
    }
}

/*
 * Turns studio content ids into scene entities, with one builder per content kind: actors, props,
 * particle effects, effect units and pictures. Each builder has the same Load, Build and Unload
 * steps, and all of them work against the shared AssetPool singleton. Load requests the bundles an
 * id needs and reports the id back through on_load. Build fetches the already loaded asset and
 * hands a new entity to on_build, usually null when data is missing. Unload releases bundle names
 * from the pool. Because of this, Build depends on Load having finished first. Actor and
 * effect-unit builds are queued as coroutines on the TaskExecutor, while the other builds finish
 * inside the call.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.MasterLegacy;
using Game.Studio.Effect;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Studio.Internal
{
    /// <summary>
    /// Base for every builder; it holds the task executor that coroutine builds are queued on and
    /// the shared prefab check.
    /// </summary>
    public abstract class BaseBuilder : IContentBuilder
    {
        protected readonly TaskExecutor _te;

        protected BaseBuilder(TaskExecutor te)
        {
            _te = te;
        }
        
        public abstract IAssetLoadState Load(string id, Action<string> on_load);
        public abstract void Build(string id, Action<IEntity> on_build);
        public abstract void Unload(string id);

        /// <summary>
        /// Checks in order that the pooled asset exists and is not a NullAsset, has an asset table,
        /// contains the key id, holds a non-null entry under it, and that the entry is a
        /// GameObject. The first failing check logs an error naming type_name and id and returns
        /// false, so a caller that gets true can Instantiate the entry directly.
        /// </summary>
        protected bool CheckPrefab( string type_name, IAsset asset, string id)
        {
            if( null == asset || asset is NullAsset )
            {
                Debug.LogError( type_name+"アセット " +id+ " が有りません");
                return false;
            }
            
            if( null == asset.assets )
            {
                Debug.LogError( type_name+"アセット " +id+ " にファイルが含まれていません" );
                return false;
            }
            
            if( false == asset.assets.ContainsKey(id) )
            {
                Debug.LogError( type_name+"アセット " +id+ " のキーが見つかりません\n"+ asset );
                return false;
            }
            
            if( null == asset.assets[id] )
            {
                Debug.LogError( type_name+"アセット " +id+ " にプレハブが含まれていません\n"+ asset );
                return false;
            }
            
            if( false == (asset.assets[id] is GameObject) )
            {
                Debug.LogError( type_name+"アセット " +id+ " はプレハブではありません\n"+ asset );
                return false;
            }
            
            return true;
        }
    }
    
    public class ActorBuilder : BaseBuilder
    {
        public ActorBuilder(TaskExecutor te) : base(te)
        {
        }

        /// <summary>
        /// Queues the actor's own bundle plus the shared animator controller and face animator
        /// bundles on one requester. The Request callback reports the actor id, and the requester
        /// is returned so callers can track load state. Unload releases the same three names.
        /// </summary>
        public override IAssetLoadState Load(string id, Action<string> on_load)
        {
            var state = new AssetRequester();

            state.Add(id);
            state.Add("Character/ActorAnimator");
            state.Add("Character/ActorFaceAnimator");
            
            state.Request( obj =>
            {
                on_load.Invoke(id);
            });

            return state;
        }

        public override void Build(string id, Action<IEntity> on_build)
        {
            // The build is queued as a coroutine task on the executor rather than run inside this
            // call.
            var task = new CoroutineTask(BuildTask(id, on_build));
            _te.AddTask(task);
        }

        /// <summary>
        /// Returns the entry stored under key as a clip, or null when the key is absent or the
        /// entry is not an AnimationClip.
        /// </summary>
        private AnimationClip FetchAnimClip(IAsset asset, string key)
        {
            if (asset.assets.ContainsKey(key))
            {
                var clip = asset.assets[key] as AnimationClip;
                return clip;
            }

            return null;
        }

        private System.Collections.IEnumerator BuildTask(string id, Action<IEntity> on_build)
        {
            // 全アセットが揃っていないと即死します。

            var asset = Singleton<AssetPool>.instance.Fetch(id);
            // A failed prefab check reports null to the caller and ends the coroutine before
            // anything is instantiated.
            if ( false == CheckPrefab( "アクター", asset, id) )
            {
                on_build.Invoke(null);
                yield break;
            }

            var go = Object.Instantiate(asset.assets[id] as GameObject);
            var animator = go.GetComponent<Animator>();
            // The shared controller is instantiated, so each actor works on its own copy instead
            // of the pooled asset.
            animator.runtimeAnimatorController = Object.Instantiate(Singleton<AssetPool>.instance.Fetch("Character/ActorAnimator").asset as RuntimeAnimatorController);
            var animationTable = new Dictionary<string, AnimationClip>();
            
            // Resident motions are looked up by a name built per actor: for id "a01" and table
            // value "idle" the key is "mot_a01_idle". The clip is stored under the string form of
            // the table key, and motions the bundle lacks are skipped.
            foreach( var it in Actor.residentMotionNameTable )
            {
                var clip = FetchAnimClip( asset, "mot_"+id+"_"+it.Value );
                
                if( null == clip )
                {
                    continue;
                }

                animationTable.Add( it.Key.ToString(), FetchAnimClip( asset, "mot_"+id+"_"+it.Value ) );
            }

            // Every other AnimationClip in the bundle is added under its own key, while "mot_"
            // keys are skipped because they belong to the resident pass above. Dictionary.Add
            // throws if one of these keys equals a resident motion key that is already in the
            // table.
            foreach( var key in asset.assets.Keys )
            {
                if( false == (asset.assets[key] is AnimationClip ) )
                {
                    continue;
                }
                
                if( key.StartsWith( "mot_", StringComparison.CurrentCulture ) )
                {
                    continue;
                }
                
                animationTable.Add( key, asset.assets[key] as AnimationClip );
            }

            // The face description is optional and stays null when the bundle has no "face" entry.
            ActorFaceAnimationDescription faceAnimationDescription = null;
            if (asset.assets.ContainsKey("face")) {
                faceAnimationDescription = asset.assets["face"] as ActorFaceAnimationDescription;
            }
            
            var anchorAssetPath = id + "_anchor";
            var timingAssetPath = id + "_timing";
            
            var anchors = new EffectAnchors();
            var timings = new EffectMotionTimings();

            // Anchor and timing text assets are named after the id plus a suffix. When either is
            // missing, an error is logged and the actor is still built, using the freshly
            // constructed object that was never parsed.
            if( asset.assets.ContainsKey(anchorAssetPath ))
            {
                anchors.Parse( (asset.assets[anchorAssetPath] as TextAsset).text );
            }
            else
            {
                Debug.LogError( anchorAssetPath+" is not found" );
            }
            
            if( asset.assets.ContainsKey(timingAssetPath ))
            {
                timings.Parse( (asset.assets[timingAssetPath] as TextAsset).text );
            }
            else
            {
                Debug.LogError( timingAssetPath+" is not found" );
            }

            var entity = new Actor(go, animationTable, faceAnimationDescription, anchors, timings);
            
            on_build.Invoke(entity);
        }

        public override void Unload(string id)
        {
            Singleton<AssetPool>.instance.Unload("Character/ActorAnimator");
            Singleton<AssetPool>.instance.Unload("Character/ActorFaceAnimator");
            Singleton<AssetPool>.instance.Unload(id);
        }
    }

    public class PropBuilder : BaseBuilder
    {
        public PropBuilder(TaskExecutor te) : base(te)
        {
        }

        public override IAssetLoadState Load(string id, Action<string> on_load)
        {
            // A prop needs only its own bundle, and the pool's callback reports the prop id.
            return Singleton<AssetPool>.instance.Load(id, obj => { on_load.Invoke(id); });
        }

        /// <summary>
        /// Builds synchronously, so the prop bundle must already be loaded for Fetch to find it.
        /// </summary>
        public override void Build(string id, Action<IEntity> on_build)
        {
            var asset = Singleton<AssetPool>.instance.Fetch(id);

            if ( false == CheckPrefab( "置物", asset, id) )
            {
                on_build.Invoke(null);
                return;
            }

            var go = Object.Instantiate(asset.assets[id] as GameObject);
            var entity = new Prop(go);

            on_build.Invoke(entity);
        }

        public override void Unload(string id)
        {
            Singleton<AssetPool>.instance.Unload(id);
        }
    }

    public class EffectBuilder : BaseBuilder
    {
        public EffectBuilder(TaskExecutor te) : base(te)
        {
        }

        /// <summary>
        /// Ids take the form "bundle/prefab". For "fx_common/spark", Load and Unload work on bundle
        /// "fx_common", and Build instantiates its "spark" prefab. An id without a slash leaves
        /// names[1] out of range in Build.
        /// </summary>
        public override IAssetLoadState Load(string id, Action<string> on_load)
        {
            var names = id.Split('/');
            return Singleton<AssetPool>.instance.Load(names[0], obj => { on_load.Invoke(id); });
        }

        public override void Build(string id, Action<IEntity> on_build)
        {
            var names = id.Split('/');
            var asset = Singleton<AssetPool>.instance.Fetch(names[0]);

            // The prefab check looks up the part after the slash, not the whole id.
            if ( false == CheckPrefab( "エフェクト", asset, names[1]) )
            {
                on_build.Invoke(null);
                return;
            }

            var go = Object.Instantiate(asset.assets[names[1]] as GameObject);
            var entity = new ParticleEffect(go);

            on_build.Invoke(entity);
        }

        public override void Unload(string id)
        {
            var names = id.Split('/');
            Singleton<AssetPool>.instance.Unload(names[0]);
        }
    }
    
    /// <summary>
    /// Builds effect units, which are descriptors stored in the shared "effect_unit" bundle. Each
    /// clip a unit lists, and the prefab that clip needs, is loaded in turn before the unit is
    /// handed over.
    /// </summary>
    public class EffectUnitBuilder : BaseBuilder
    {
        public EffectUnitBuilder(TaskExecutor te) : base(te)
        {
        }
        
        public override IAssetLoadState Load(string id, Action<string> on_load)
        {
            // Every unit id loads the same "effect_unit" bundle; loading for each clip happens
            // later in BuildTask.
            return Singleton<AssetPool>.instance.Load("effect_unit", obj => { on_load.Invoke(id); });
        }

        public override void Build(string id, Action<IEntity> on_build)
        {
            var task = new CoroutineTask(BuildTask(id, on_build));
            _te.AddTask(task);
        }

        private System.Collections.IEnumerator BuildTask(string id, Action<IEntity> on_build)
        {
            var eu_asset = Singleton<AssetPool>.instance.Fetch("effect_unit");
            // An unknown id yields a NullEffectUnit rather than null, so on this path callers
            // still receive a unit object.
            if (!eu_asset.assets.ContainsKey(id))
            {
                Debug.LogError("エフェクトユニットが存在しない : " + id);
                var entity_na = new Effect.NullEffectUnit();
                on_build.Invoke(entity_na);
                yield break;
            }

            var unit = eu_asset.assets[id] as EffectUnit;

            // hasFinished is shared by every load callback below. It is reset before each request
            // and polled once per frame, so clips and their prefabs load strictly one after
            // another.
            var hasFinished = false;
            if (null != unit)
            {
                for (var i = 0; i < unit.clips.Count; i++)
                {
                    var desc = unit.clips[i];
                    IEffectClip clip = null;
                    
                    hasFinished = false;
                    // On success the loaded clip is also written into its descriptor, where Unload
                    // later finds it. A missing clip leaves clip null, and the prefab steps are
                    // skipped.
                    Singleton<AssetPool>.instance.Load( desc.clipName, obj =>
                    {
                        if( false == obj.assets.ContainsKey(desc.clipName) )
                        {
                            Debug.LogError("エフェクトクリップが存在しない : " + desc.clipName);
                        }
                        else
                        {
                            clip = obj.assets[desc.clipName] as IEffectClip;
                            desc.clip = clip;
                        }
                        hasFinished = true;
                    });

                    while (!hasFinished)
                    {
                        yield return null;
                    }

                    // The cast makes this comparison use Unity's null check, which also treats
                    // destroyed objects as null.
                    if (null != (Object) clip)
                    {
                        // A particle clip with no prefab yet gets it from a bundle whose name has
                        // an "effect_" prefix. Names that already start with "effect_" are kept as
                        // they are.
                        if (((EffectClip) clip).type == EffectClipType.Particle && clip.effPrefab == null)
                        {
                            hasFinished = false;
                            var assetName = clip.assetName;
                            if (assetName.StartsWith("eff_", StringComparison.CurrentCulture))
                            {
                                // eff_animsearch_0017_eff_min_01 -> effect_animsearch_0017_eff_min_01
                                assetName = "effect_" + assetName.Substring("eff_".Length);
                            }
                            else if (!assetName.StartsWith("effect_", StringComparison.CurrentCulture))
                            {
                                // animsearch_0017_eff_min_01 -> effect_animsearch_0017_eff_min_01
                                assetName = "effect_" + assetName;
                            }
                            
                            // The loaded prefab is cached on the clip, so later builds that share
                            // this clip skip this load because effPrefab is no longer null.
                            Singleton<AssetPool>.instance.Load( assetName, obj =>
                            {
                                if( false == obj.assets.ContainsKey(assetName) )
                                {
                                    Debug.LogError( "null effect unit : "+ assetName+" of "+id );
                                }
                                else
                                {
                                    var go = obj.assets[assetName] as GameObject;

                                    clip.effPrefab = go;
                                }
                                hasFinished = true;
                            });
                            
                            while (!hasFinished)
                            {
                                yield return null;
                            }
                        }
                        else if (((EffectClip) clip).type == EffectClipType.Prop && null == clip.effPrefab)
                        {
                            hasFinished = false;
                            IAsset asset = null;
                            Singleton<AssetPool>.instance.Load(clip.assetName, obj =>
                            {
                                asset = obj;
                                hasFinished = true;
                            });
                            
                            while (!hasFinished )
                            {
                                yield return null;
                            }
                            
                            if( CheckPrefab("置物", asset, clip.assetName) )
                            {
                                var go = asset.assets[clip.assetName] as GameObject;

                                clip.effPrefab = go;
                            }
                        }
                    }
                }
            }


            // A key whose entry is not an EffectUnit logs an error and reports null.
            if (null == unit)
            {
                Debug.LogError("エフェクトユニットが存在しない : " + id);
            }

            on_build.Invoke(unit);
        }

        /// <summary>
        /// For each clip of the unit, releases the clip bundle and, when the clip was resolved, the
        /// bundle named by its assetName. An unknown id or an entry that is not a unit releases
        /// nothing.
        /// </summary>
        public override void Unload(string id)
        {
            var eu_asset = Singleton<AssetPool>.instance.Fetch("effect_unit");
            if (!eu_asset.assets.ContainsKey(id))
            {
                return;
            }

            var unit = eu_asset.assets[id] as EffectUnit;

            if (null != unit)
            {
                for (var i = 0; i < unit.clipCount; i++)
                {
                    var desc = unit.clips[i];

                    // Build's loaded prefab renamed the clip's asset name to the bundle it came
                    // from ("effect_" prefixed for particle clips), so that name is released.
                    if (null != desc.clip && false == string.IsNullOrEmpty(desc.clip.assetName))
                    {
                        Singleton<AssetPool>.instance.Unload(desc.clip.assetName);
                    }

                    Singleton<AssetPool>.instance.Unload(desc.clipName);
                }
            }
        }
    }

    public class PictureBuilder : BaseBuilder
    {
        public PictureBuilder(TaskExecutor te) : base(te)
        {
        }

        /// <summary>
        /// The bundle name is everything before the last underscore, so "pic_event_003" gives
        /// "pic_event". An id with no underscore makes LastIndexOf return -1, and Substring then
        /// throws.
        /// </summary>
        private string ParseBundleName(string id)
        {
            var lastIdx = id.LastIndexOf('_');
            return id.Substring(0, lastIdx);
        }

        private string ParseAssetName(string id)
        {
            var lastIdx = id.LastIndexOf('_');
            return id.Substring(lastIdx + 1);
        }

        public override IAssetLoadState Load(string id, Action<string> on_load)
        {
            var bundle_name = ParseBundleName(id);
            return Singleton<AssetPool>.instance.Load(bundle_name, obj => { on_load.Invoke(id); });
        }

        public override void Build(string id, Action<IEntity> on_build)
        {
            var bundle_name = ParseBundleName(id);
            var asset = Singleton<AssetPool>.instance.Fetch(bundle_name);
            // A missing bundle and a missing entry both log an error and report null. The entry is
            // looked up by the full id.
            if (asset is NullAsset)
            {
                Debug.LogError("null Picture bundle loaded : " + id);
                on_build.Invoke(null);
                return;
            }

            if (!asset.assets.ContainsKey(id))
            {
                Debug.LogError("null Picture asset loaded : " + id);
                on_build.Invoke(null);
                return;
            }

            var go = new GameObject(id);
            var posZ = 10.0f; // 10.0f is study. 現在は固定
            var fov = 60f; // 60f is study. 現在は固定

            //　カメラリソースが在ればそれに沿った座標と回転
            var pos = new Vector3(0, 0, posZ);
            var rot = Quaternion.identity;
            // With an active camera resource, the quad is placed 10 units along that camera's
            // forward axis, turned to match it, and sized with its 16:9 vertical field of view.
            // Without one, it sits at z = 10 with a 60-degree field of view.
            var cam_res = Singleton<CameraResourceFactory>.instance.FetchActiveCamera();
            if (null != cam_res)
            {
                pos = cam_res.cameraPosition + cam_res.cameraRotation * pos;
                fov = cam_res.camera.Get16v9VerticalFoV();
                rot = cam_res.cameraRotation;
            }

            var mf = go.AddComponent<MeshFilter>();
            var mr = go.AddComponent<MeshRenderer>();
            var pic = asset.assets[id] as Texture;
            var picWidth = (float) pic.width;
            var picHeight = (float) pic.height;
            
            // A picture size master row, keyed by texture name, overrides the texture's pixel
            // size.
            if (Singleton<MasterHolder>.instance.pictureSizeMaster != null)
            {
                var prow = Singleton<MasterHolder>.instance.pictureSizeMaster.GetRow(pic.name);
                if (prow != null)
                {
                    picWidth = prow.w;
                    picHeight = prow.h;
                }
            }
            // range is the half-height the camera sees at distance posZ; for a 60-degree view it
            // is 10 × tan 30° ≈ 5.77. Sizes are scaled against a 1334-pixel reference, so a 1334
            // by 750 picture gets half extents of about 5.77 by 3.24.
            var range = posZ * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
            var modelWidth = range * picWidth / 1334f;
            var modelHeight = range * picHeight / 1334f;
            var mesh = new Mesh();
            
            // モデルサイズに依らず同じ範囲を見ているとして横幅に基づく相対比で計算
            mesh.vertices = new[]
            {
                new Vector3(-modelWidth, -modelHeight),
                new Vector3(modelWidth, -modelHeight),
                new Vector3(-modelWidth, modelHeight),
                new Vector3(modelWidth, modelHeight)
            };

            // Triangles 0-2-3 and 0-3-1 wind clockwise when seen from the camera side, which Unity
            // renders as front faces. The UVs put texture (0,0) at the bottom-left vertex, so the
            // picture is upright.
            mesh.triangles = new[] {0, 2, 3, 0, 3, 1};
            mesh.uv = new[] {new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)};
            mesh.RecalculateNormals();

            mf.mesh = mesh;
            mr.material = new Material(Shader.Find("Unlit/Transparent Alpha"));
            mr.material.mainTexture = pic;

            var entity = new Picture(go);
            entity.Position(pos.x, pos.y, pos.z, 0, false, Ease.Linear);
            entity.Rotate(rot, 0, false, Ease.Linear);
            on_build.Invoke(entity);
        }

        /// <summary>
        /// Releases the same bundle name that Load derived from the id.
        /// </summary>
        public override void Unload(string id)
        {
            Singleton<AssetPool>.instance.Unload(ParseBundleName(id));
        }
    }
}

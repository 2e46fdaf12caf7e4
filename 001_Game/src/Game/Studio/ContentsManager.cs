/*
 * Hands out pooled game content (actors, props, particle effects, effect units and pictures) by
 * id, with one builder per content type. Each Build method checks the shared ContentsPool first. A
 * reservable id is fetched and handed to the callback at once, with a completed load state.
 * Otherwise the builder loads the asset asynchronously and the pool then produces the entity for
 * the callback. Initialize must run before any fetch or build, because the builder table starts
 * empty. Actor requests fall back to a fixed placeholder id, and release, protection and disposal
 * are passed on to the pool.
 */
using Engine.Common;
using Game.Studio.Effect;
using Game.Studio.Internal;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Game.Studio
{
    public class ContentsManager : Singleton<ContentsManager>
    {
        /// <summary>
        /// Clears and refills the builder table, so a second call replaces every builder and binds
        /// them all to the new executor; looking up a type before this runs throws
        /// KeyNotFoundException from the dictionary.
        /// </summary>
        public void Initialize(TaskExecutor te)
        {
            _te = te;

            _builder.Clear();
            _builder.Add(ContentType.Actor, new ActorBuilder(_te));
            _builder.Add(ContentType.Prop, new PropBuilder(_te));
            _builder.Add(ContentType.Effect, new EffectBuilder(_te));
            _builder.Add(ContentType.EffectUnit, new EffectUnitBuilder(_te));
            _builder.Add(ContentType.Picture, new PictureBuilder(_te));
        }

        public bool Reservable(string id)
        {
            return _pool.Reservable(id);
        }

        public Actor FetchActor(string id)
        {
            // When the pool gives null for the requested id, the placeholder actor id is fetched
            // instead, so the caller gets null only if that fetch also yields null.
            Actor actor = (Actor)_pool.Fetch(id, _builder[ContentType.Actor]);
            if(actor == null)
            {
                actor = (Actor)_pool.Fetch(dymmy_actor_id, _builder[ContentType.Actor]);
            }

            return actor;
        }

        public IAssetLoadState BuildActor(string id, Action<Actor> on_fetch)
        {
            // A reservable id skips loading entirely: the callback runs before this method returns
            // and the returned state is already complete.
            if (_pool.Reservable(id))
            {
                on_fetch((Actor)_pool.Fetch(id, _builder[ContentType.Actor]));
                return new Engine.Platforms.Unity.Asset.CompletedLoadState();
            }
            return _Build<Actor>(id, _builder[ContentType.Actor], on_fetch);
        }

        /// <summary>
        /// Turns the callback-based BuildActor into a coroutine step; if the callback fires
        /// synchronously, isDone is already true and the loop never yields.
        /// </summary>
        IEnumerator LoadActor(string modelName, Action<Actor> on_fetch)
        {
            Actor actor = null;
            var isDone = false;
            var state = Singleton<ContentsManager>.instance.BuildActor(modelName, (obj) =>
            {
                actor = obj;
                isDone = true;
            });
            while (!isDone)
            {
                yield return null;
            }
            on_fetch(actor);
        }

        public IEnumerator BuildActorSafe(string id, Action<Actor> on_fetch)
        {
            Actor actor = null;
            // Yielding the nested enumerator lets the coroutine runner step through LoadActor
            // before the null check below reads its result.
            yield return LoadActor(id, (obj) => { actor = obj; });


            // Only a null result triggers the fallback, and the placeholder goes through the same
            // loading path, so on_fetch can still receive null if that load also gives null.
            if (actor == null)
            {
                Debug.LogWarning(id + "は見つからないので、" + dymmy_actor_id +"で代用します");

                yield return LoadActor(dymmy_actor_id, (obj) => { actor = obj; });
            }
            on_fetch(actor);
        }

        public Prop FetchProp(string asset_name)
        {
            return (Prop)_pool.Fetch(asset_name, _builder[ContentType.Prop]);
        }

        public IAssetLoadState BuildProp(string asset_name, Action<Prop> on_fetch)
        {
            if (_pool.Reservable(asset_name))
            {
                on_fetch((Prop)_pool.Fetch(asset_name, _builder[ContentType.Prop]));
                return new Engine.Platforms.Unity.Asset.CompletedLoadState();
            }
            return _Build<Prop>(asset_name, _builder[ContentType.Prop], on_fetch);
        }

        public ParticleEffect FetchEffect(string asset_name, string bundle_name)
        {
            // Effects are keyed as bundle name, "/", asset name, e.g. bundle "fx" and asset "hit"
            // give "fx/hit"; BuildEffect builds the same key, so both reach the same pool entry.
            return (ParticleEffect)_pool.Fetch(bundle_name + "/" + asset_name, _builder[ContentType.Effect]);
        }

        public IAssetLoadState BuildEffect(string asset_name, string bundle_name, Action<ParticleEffect> on_fetch)
        {
            if (_pool.Reservable(bundle_name + "/" + asset_name))
            {
                on_fetch((ParticleEffect)_pool.Fetch(bundle_name + "/" + asset_name, _builder[ContentType.Effect]));
                return new Engine.Platforms.Unity.Asset.CompletedLoadState();
            }
            return _Build<ParticleEffect>(bundle_name + "/" + asset_name, _builder[ContentType.Effect], on_fetch);
        }

        public EffectUnit FetchEffectUnit(string asset_name)
        {
            return (EffectUnit)_pool.Fetch(asset_name, _builder[ContentType.EffectUnit]);
        }

        public IAssetLoadState BuildEffectUnit(string asset_name, Action<EffectUnit> on_fetch)
        {
            if (_pool.Reservable(asset_name))
            {
                on_fetch((EffectUnit)_pool.Fetch(asset_name, _builder[ContentType.EffectUnit]));
                return new Engine.Platforms.Unity.Asset.CompletedLoadState();
            }
            return _Build<EffectUnit>(asset_name, _builder[ContentType.EffectUnit], on_fetch);
        }

        public Picture FetchPicture(string asset_name)
        {
            return (Picture)_pool.Fetch(asset_name, _builder[ContentType.Picture]);
        }

        public IAssetLoadState BuildPicture(string asset_name, Action<Picture> on_fetch)
        {
            if (_pool.Reservable(asset_name))
            {
                on_fetch((Picture)_pool.Fetch(asset_name, _builder[ContentType.Picture]));
                return new Engine.Platforms.Unity.Asset.CompletedLoadState();
            }
            return _Build<Picture>(asset_name, _builder[ContentType.Picture], on_fetch);
        }

        public void Release(IEntity entity)
        {
            _pool.Release(entity);
        }

        public void ReleaseAll()
        {
            _pool.ReleaseAll();
        }

        public void Dispose()
        {
            _pool.Dispose();
        }

        /// <summary>
        /// Protection levels nest: each BeginProtect pushes one level and EndProtect pops depth
        /// levels, so two BeginProtect calls are matched by EndProtect(2) or by two EndProtect
        /// calls.
        /// </summary>
        public void BeginProtect()
        {
            _pool.PushProtect();
        }

        public void EndProtect(int depth = 1)
        {
            _pool.PopProtect(depth);
        }

        /// <summary>
        /// Chains the asynchronous steps: the builder loads the asset under id, then _OnAssetLoad
        /// asks the pool for the entity, then _OnBuild forwards that entity to on_fetch.
        /// </summary>
        private IAssetLoadState _Build<ENTITY>(string id, IContentBuilder builder, Action<ENTITY> on_fetch)
            where ENTITY : IEntity
        {
            return builder.Load(id, _OnAssetLoad<ENTITY>(id, builder, on_fetch));
        }

        private Action<string> _OnAssetLoad<ENTITY>(string id, IContentBuilder builder, Action<ENTITY> on_fetch)
            where ENTITY : IEntity
        {
            return (obj) =>
            {
                // The pool entry is keyed by the captured id, not by the string passed to this
                // callback.
                _pool.Get<ENTITY>(id, builder, _OnBuild<ENTITY>(id, builder, on_fetch));
            };
        }

        private Action<ENTITY> _OnBuild<ENTITY>(string id, IContentBuilder builder, Action<ENTITY> on_fetch)
            where ENTITY : IEntity
        {
            return (ENTITY obj) =>
            {
                on_fetch(obj);
            };
        }

        public override string ToString()
        {
            return string.Format("[ContentsManager: id = reserved(protected)/instance\n{0}]", _pool);
        }

        /// <summary>
        /// The private constructor only creates the empty pool and builder table; the builders
        /// themselves come from Initialize.
        /// </summary>
        ContentsManager()
        {
            _pool = new ContentsPool();
            _builder = new Dictionary<ContentType, IContentBuilder>();
        }

        private ContentsPool _pool = null;
        private Dictionary<ContentType, IContentBuilder> _builder = null;
        private TaskExecutor _te;
        /// <summary>
        /// Id used in place of an actor that cannot be found, by both FetchActor and
        /// BuildActorSafe.
        /// </summary>
        private string dymmy_actor_id = "c000_00b";
    }
}

// The game's own batch asset request: loads several bundles through AssetPool and waits for all of them.
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;

namespace Engine.Platforms.Unity.Asset
{
    public class AssetRequester : IAssetLoadState
    {
        private readonly List<string> _names = new List<string>();
        private readonly List<IAssetLoadState> _states = new List<IAssetLoadState>();
        private int _loaded;

        public readonly Dictionary<string, IAsset> assets = new Dictionary<string, IAsset>();

        public event Action<float> OnProgress;

        /// <summary>
        /// Progress is the average of the bundles' progress. It is exactly 1 once every callback
        /// has run, and also when nothing was added.
        /// </summary>
        public float progress
        {
            get
            {
                if (0 == _names.Count)
                {
                    return 1f;
                }
                float sum = 0f;
                foreach (var state in _states)
                {
                    sum += state.progress;
                }
                return _loaded == _names.Count ? 1f : sum / _names.Count;
            }
        }

        public void Add(string name)
        {
            // Duplicates are dropped, so the number of callbacks matches _names.Count.
            if (!_names.Contains(name))
            {
                _names.Add(name);
            }
        }

        /// <summary>
        /// Starts loading every added bundle at once; the returned coroutine ends when all have
        /// arrived, and on_load gets them too.
        /// </summary>
        public IEnumerator Request(Action<Dictionary<string, IAsset>> on_load = null)
        {
            _loaded = 0;
            _states.Clear();
            // With nothing to load, on_load runs at once and Wait ends at once.
            if (0 == _names.Count && null != on_load)
            {
                on_load(assets);
            }
            foreach (var name in _names.ToArray())
            {
                var key = name;
                var state = Singleton<AssetPool>.instance.Load(key, asset =>
                {
                    assets[key] = asset;
                    _loaded++;
                    Notify();
                    // on_load runs once, after the last bundle arrives. A failed bundle counts as
                    // arrived, as a NullAsset. An already loaded bundle calls back inside Load, so
                    // this can run before Request returns.
                    if (_loaded == _names.Count && null != on_load)
                    {
                        on_load(assets);
                    }
                });
                state.OnProgress += value => Notify();
                _states.Add(state);
            }
            return Wait();
        }

        private void Notify()
        {
            if (null != OnProgress)
            {
                OnProgress(progress);
            }
        }

        private IEnumerator Wait()
        {
            while (_loaded < _names.Count)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Gives back to AssetPool every bundle this request loaded.
        /// </summary>
        public void Unload()
        {
            // Bundles are released by name, so ones shared with other users are unloaded for them
            // too; permanent ones stay.
            foreach (var name in _names)
            {
                Singleton<AssetPool>.instance.Unload(name);
            }
            assets.Clear();
        }
    }
}

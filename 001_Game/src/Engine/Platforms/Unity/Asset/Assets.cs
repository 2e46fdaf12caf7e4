// The game's own IAsset kinds (failed load, loaded bundle, permanent bundle) and a finished load state.
using System;
using System.Collections.Generic;
using Engine.Common;
using UnityEngine;

namespace Engine.Platforms.Unity.Asset
{
    /// <summary>
    /// Stands for a failed or missing load. asset is null, assets is empty and Unload does nothing,
    /// so callers test error rather than null.
    /// </summary>
    public class NullAsset : IAsset
    {
        private readonly string _path;
        private readonly string _error;
        private readonly Dictionary<string, object> _assets = new Dictionary<string, object>();

        public NullAsset(string path, string error)
        {
            _path = path;
            _error = error;
        }

        public string path { get { return _path; } }
        public string assetName { get { return _path; } }
        public string error { get { return _error; } }
        public object asset { get { return null; } }
        public Dictionary<string, object> assets { get { return _assets; } }

        public void Unload() { }
    }

    /// <summary>
    /// A loaded bundle; asset is the object named like the bundle, else the first one.
    /// </summary>
    public class BundledAsset : IAsset
    {
        private readonly string _path;
        private readonly Dictionary<string, object> _assets;
        private AssetBundle _bundle;

        public BundledAsset(string path, AssetBundle bundle, Dictionary<string, object> assets)
        {
            _path = path;
            _bundle = bundle;
            _assets = assets;
        }

        public string path { get { return _path; } }
        public string assetName { get { return _path; } }
        public string error { get { return null; } }
        public Dictionary<string, object> assets { get { return _assets; } }

        public object asset
        {
            get
            {
                object main;
                // Objects are keyed by object name, so this finds an object named like the bundle
                // path.
                if (_assets.TryGetValue(_path, out main))
                {
                    return main;
                }
                foreach (var value in _assets.Values)
                {
                    return value;
                }
                return null;
            }
        }

        public virtual void Unload()
        {
            if (null != _bundle)
            {
                // Unload(false) frees the bundle but leaves objects already taken from it in use.
                // A second call does nothing.
                _bundle.Unload(false);
                _bundle = null;
            }
        }
    }

    /// <summary>
    /// A bundle kept for the whole run; the WWW that holds it is released on Unload.
    /// </summary>
    public class PermanentAsset : BundledAsset
    {
        private WWW _www;

        /// <summary>
        /// It has no bundle of its own, so the base Unload is never called; only the WWW is
        /// released.
        /// </summary>
        public PermanentAsset(string path, Dictionary<string, object> assets, WWW www)
            : base(path, null, assets)
        {
            _www = www;
        }

        public override void Unload()
        {
            if (null != _www)
            {
                _www.Dispose();
                _www = null;
            }
        }
    }

    /// <summary>
    /// For a load that has already finished. Subscribers are never called, since the progress never
    /// changes.
    /// </summary>
    public class CompletedLoadState : IAssetLoadState
    {
        public event Action<float> OnProgress { add { } remove { } }

        public float progress { get { return 1f; } }
    }
}

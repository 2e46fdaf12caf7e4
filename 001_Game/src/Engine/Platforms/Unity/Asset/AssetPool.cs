// The game's own asset bundle pool: loads each bundle once (installed file or asset server), shares it until unloaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Engine.Common;
using UnityEngine;

namespace Engine.Platforms.Unity.Asset
{
    /// <summary>
    /// A bundle listed by SetLocalBundleList is read through AssetInstaller (downloaded file,
    /// decrypted); any other is fetched from the bundle URL. Loads run as tasks on the executor
    /// given to RegistExecutor.
    /// </summary>
    public class AssetPool : Singleton<AssetPool>, IAssetPool, ITask, IDisposable
    {
        /// <summary>
        /// Progress runs from 0 to 1; a load reports up to 0.9 while fetching and 1 when it has
        /// finished.
        /// </summary>
        private class LoadState : IAssetLoadState
        {
            public event Action<float> OnProgress;
            public float progress { get; private set; }

            public void Set(float value)
            {
                progress = value;
                if (null != OnProgress)
                {
                    OnProgress(value);
                }
            }
        }

        /// <summary>
        /// One per bundle name while loading or loaded. asset stays null until the load succeeds,
        /// and waiters holds the callbacks queued meanwhile.
        /// </summary>
        private class Entry
        {
            public IAsset asset;
            public bool permanent;
            public readonly LoadState state = new LoadState();
            public readonly List<Action<IAsset>> waiters = new List<Action<IAsset>>();
        }

        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();
        private TaskExecutor _executor;
        /// <summary>
        /// Set only when Run found no executor; this pool's Execute drives it.
        /// </summary>
        private TaskExecutor _own;
        private string _bundleUrl = string.Empty;
        private string _versionKey = string.Empty;
        private Dictionary<string, uint> _localBundles;

        private AssetPool() { }

        public void RegistExecutor(TaskExecutor executor)
        {
            _executor = executor;
        }

        public void SetBundleUrl(string url)
        {
            _bundleUrl = url ?? string.Empty;
        }

        public void SetVersionKey(string key)
        {
            _versionKey = key;
        }

        public void SetLocalBundleList(Dictionary<string, uint> bundles)
        {
            _localBundles = bundles;
        }

        private void Run(IEnumerator task)
        {
            if (null == _executor)
            {
                // Without a registered executor no load would run, so a private one is made and
                // run from Execute.
                _executor = _own = new TaskExecutor();
                Debug.LogWarning("AssetPool : no executor registered");
            }
            _executor.AddTask(new CoroutineTask(task));
        }

        public int priority { get; set; }

        /// <summary>
        /// Always Execute, so the pool stays with the executor that runs it.
        /// </summary>
        public TaskStatus status { get { return TaskStatus.Execute; } }

        public void Execute()
        {
            if (null != _own)
            {
                _own.Execute();
            }
        }

        private string BundleUrl(string filename)
        {
            return _bundleUrl + filename + (_bundleUrl.Contains("file://") ? string.Empty : "?version=" + _versionKey);
        }

        public IAssetLoadState Load(string filename, Action<IAsset> onfinish = null)
        {
            return Load(filename, onfinish, false);
        }

        public IAssetLoadState LoadPermanent(string filename, Action<IAsset> onfinish)
        {
            return Load(filename, onfinish, true);
        }

        public IAssetLoadState InterruptLoad(string filename, Action<IAsset> onfinish)
        {
            return Load(filename, onfinish, false);
        }

        public IAssetLoadState Fetch(string bundleName, Action<IAsset> loaded)
        {
            return Load(bundleName, loaded, false);
        }

        private IAssetLoadState Load(string filename, Action<IAsset> onfinish, bool permanent)
        {
            Entry entry;
            // A name already loading or loaded is never fetched again. The callback runs now if
            // the asset is there, else when the load ends.
            if (_entries.TryGetValue(filename, out entry))
            {
                // Once any caller asks for permanent, it stays; a later plain Load never clears
                // it.
                entry.permanent |= permanent;
                if (null != entry.asset)
                {
                    if (null != onfinish)
                    {
                        onfinish(entry.asset);
                    }
                }
                else if (null != onfinish)
                {
                    entry.waiters.Add(onfinish);
                }
                return entry.state;
            }
            entry = new Entry { permanent = permanent };
            if (null != onfinish)
            {
                entry.waiters.Add(onfinish);
            }
            // The entry is added before the task starts, so a second Load of the same name during
            // the fetch joins the waiters.
            _entries.Add(filename, entry);
            Run(LoadBundle(filename, entry));
            return entry.state;
        }

        private IEnumerator LoadBundle(string filename, Entry entry)
        {
            byte[] data = null;
            string error = null;
            if (null != _localBundles && _localBundles.ContainsKey(filename) && null != AssetInstaller.instance)
            {
                // Download and decryption fill 0 to 0.9 of the progress; the last tenth is left
                // for opening the bundle.
                yield return AssetInstaller.instance.Fetch(filename, p => entry.state.Set(p * 0.9f), bytes => data = bytes);
                // This text is used only if no data came back.
                error = "fetch failed : " + filename;
            }
            else
            {
                var www = new WWW(BundleUrl(filename));
                while (!www.isDone)
                {
                    entry.state.Set(www.progress * 0.9f);
                    yield return null;
                }
                error = string.IsNullOrEmpty(www.error) ? null : www.url + " : " + www.error;
                data = null == error ? www.bytes : null;
                www.Dispose();
            }
            IAsset asset = new NullAsset(filename, error);
            if (null != data)
            {
                var bundle = AssetBundle.LoadFromMemory(data);
                if (null == bundle)
                {
                    asset = new NullAsset(filename, "null AssetBundle : " + filename);
                }
                else
                {
                    var objects = new Dictionary<string, object>();
                    foreach (var obj in bundle.LoadAllAssets())
                    {
                        // An object whose name is already taken is stored under a new GUID key, so
                        // none is lost, but only the first keeps its name.
                        objects[objects.ContainsKey(obj.name) ? Guid.NewGuid().ToString() : obj.name] = obj;
                    }
                    asset = new BundledAsset(filename, bundle, objects);
                }
            }
            Finish(filename, entry, asset);
        }

        private void Finish(string filename, Entry entry, IAsset asset)
        {
            Entry current;
            // kept is false when the entry was unloaded or replaced during the load. Waiters still
            // get the asset, but it is unloaded right after, so they must not keep it.
            bool kept = _entries.TryGetValue(filename, out current) && current == entry;
            if (asset is NullAsset)
            {
                Debug.LogWarning("AssetPool : " + asset.error);
                if (kept)
                {
                    // A failed load is dropped, so the next Load of that name tries again.
                    _entries.Remove(filename);
                }
            }
            else if (kept)
            {
                entry.asset = asset;
            }
            // Progress reaches 1 on failure too.
            entry.state.Set(1f);
            // Copied and cleared before the calls, so callbacks may change the list.
            var waiters = entry.waiters.ToArray();
            entry.waiters.Clear();
            foreach (var waiter in waiters)
            {
                waiter(asset);
            }
            if (!kept)
            {
                asset.Unload();
            }
        }

        /// <summary>
        /// The loaded asset, or a NullAsset when it is not loaded (yet).
        /// </summary>
        public IAsset Fetch(string filename)
        {
            Entry entry;
            if (_entries.TryGetValue(filename, out entry) && null != entry.asset)
            {
                return entry.asset;
            }
            return new NullAsset(filename, "not loaded : " + filename);
        }

        public bool isCached(string filename)
        {
            Entry entry;
            return _entries.TryGetValue(filename, out entry) && null != entry.asset;
        }

        private static string RawPath(string filename)
        {
            return Path.Combine(Application.temporaryCachePath, filename);
        }

        public IAssetLoadState RawFetch(string filename, Action<IAsset> onfinish)
        {
            var loader = new RawCacheLoader(_executor, _bundleUrl, filename, _versionKey);
            loader.OnFinish += onfinish;
            loader.Load();
            return loader;
        }

        public IAssetLoadState InterruptRawFetch(string filename, Action<IAsset> onfinish)
        {
            return RawFetch(filename, onfinish);
        }

        public IAsset RawFetch(string filename)
        {
            // Only looks in the temporary cache folder; nothing is downloaded here.
            return File.Exists(RawPath(filename)) ? (IAsset)new ResourceAsset(RawPath(filename), null) : new NullAsset(filename, "not cached : " + filename);
        }

        public void RawDelete(string filename)
        {
            if (File.Exists(RawPath(filename)))
            {
                File.Delete(RawPath(filename));
            }
        }

        /// <summary>
        /// Unloads a loaded bundle; permanent ones stay.
        /// </summary>
        public void Unload(string filename)
        {
            Entry entry;
            // Unknown names and permanent bundles are ignored. A bundle still loading leaves the
            // pool now and is unloaded when it arrives.
            if (null == filename || !_entries.TryGetValue(filename, out entry) || entry.permanent)
            {
                return;
            }
            _entries.Remove(filename);
            if (null != entry.asset)
            {
                entry.asset.Unload();
            }
        }

        public void Unload(IAsset asset)
        {
            if (null != asset)
            {
                // asset.path is the name given to Load.
                Unload(asset.path);
            }
        }

        public void UnloadAll()
        {
            // Keys are copied because Unload removes entries during the loop.
            foreach (var name in new List<string>(_entries.Keys))
            {
                Unload(name);
            }
        }

        public void Dispose()
        {
            // Unlike UnloadAll, this also unloads permanent bundles.
            foreach (var entry in _entries.Values)
            {
                if (null != entry.asset)
                {
                    entry.asset.Unload();
                }
            }
            _entries.Clear();
        }

        /// <summary>
        /// Reads the asset server's JSON manifest (an AssetBundleInfoList) at the bundle URL and
        /// hands over its bundle names.
        /// </summary>
        public void LoadManifest(string filename, Action<string[]> onupdate, Action<string> onerro = null)
        {
            Run(LoadManifestTask(filename, onupdate, onerro));
        }

        private IEnumerator LoadManifestTask(string filename, Action<string[]> onupdate, Action<string> onerror)
        {
            var www = new WWW(BundleUrl(filename));
            while (!www.isDone)
            {
                yield return null;
            }
            string error = www.error;
            // The text is read before the WWW is disposed.
            string text = string.IsNullOrEmpty(error) ? www.text : null;
            www.Dispose();
            AssetBundleInfoList list = null;
            if (null != text)
            {
                try
                {
                    list = JsonUtility.FromJson<AssetBundleInfoList>(text);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }
            // A download error, a parse error or a manifest without resources all go to onerror.
            // With no error text the message is "empty manifest".
            if (null == list || null == list.resources)
            {
                if (null != onerror)
                {
                    onerror(error ?? "empty manifest : " + filename);
                }
                yield break;
            }
            if (null != onupdate)
            {
                onupdate(list.resources.ConvertAll(info => info.name).ToArray());
            }
        }

        public override string ToString()
        {
            return "[AssetPool: " + string.Join(",", new List<string>(_entries.Keys)) + "]";
        }
    }
}

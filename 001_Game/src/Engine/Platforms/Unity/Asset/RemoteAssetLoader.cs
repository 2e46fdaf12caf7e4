/*
 * Downloads a versioned asset bundle through Unity's cache, then loads every asset in it and
 * delivers them as a BundledAsset. Load starts the WWW request and registers with a TaskExecutor,
 * which calls Execute until status becomes End. Execute polls the WWW until it is done, then
 * switches to polling the asynchronous asset request kept in _req. A download error, a missing or
 * empty bundle, or a five-second stall ends the task with a NullAsset. The progress property
 * blends both phases into one value from 0 to 1.
 */
using Engine.Common;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Engine.Platforms.Unity.Asset
{
    public class RemoteAssetLoader : IAssetAsyncLoader
    {
        private TaskExecutor _executor;

        private string _basepath;

        private string _path;
        private string _version;
        private Hash128 _hash;

        private float _timeout = 5f;

        private WWW _www;
        private AssetBundleRequest _req;
        private bool _finished;
        private float _recentProgress;
        /// <summary>
        /// Whether this URL and hash are already in Unity's cache, checked once at construction
        /// against the URL without the version query; it decides how progress is split.
        /// </summary>
        private bool _cached;

        public RemoteAssetLoader(TaskExecutor executor, string basepath, string filename, string version_key, Hash128 hash)
        {
            _executor = executor;

            _basepath = basepath;
            _path = filename;
            _version = version_key;
            _hash = hash;

            _cached = Caching.IsVersionCached(_basepath + _path, hash);
        }

        private void LoadWWWExecute()
        {
            if (null != OnProgress)
            {
                OnProgress(progress);
            }

            if (_www.isDone)
            {
                if (null != _www.error)
                {
                    OnFinish(new NullAsset(_path, _www.url + " : " + _www.error));
                    _finished = true;
                    _www.Dispose();
                }
                else if (null == _www.assetBundle)
                {
                    OnFinish(new NullAsset(_path, "null AssetBundle : " + _path));
                    _finished = true;
                    _www.Dispose();
                }
                else if (0 == _www.assetBundle.GetAllAssetNames().Length)
                {
                    OnFinish(new NullAsset(_path, "null AssetBundle included : " + _path));
                    _finished = true;
                    _www.Dispose();
                }
                else
                {
                    // The bundle is valid and non-empty, so all of its assets are loaded
                    // asynchronously; from here on Execute polls _req instead of the WWW, and the
                    // stall timeout no longer applies.
                    _req = _www.assetBundle.LoadAllAssetsAsync();
                    LoadBundleExecute();
                }

                return;
            }

            // The deadline moves five seconds ahead whenever progress rises by more than Epsilon,
            // so a download times out only after five seconds without progress; for example,
            // progress stuck at 0.4 from t=20 ends the task at t=25.
            if (Mathf.Epsilon < _www.progress - _recentProgress)
            {
                _timeout = Time.realtimeSinceStartup + 5f;
            }
            _recentProgress = _www.progress;

            if (_timeout <= Time.realtimeSinceStartup)
            {
                _www.Dispose();
                _finished = true;
                OnFinish(new NullAsset(_path, "timed out : " + _path));
                return;
            }
        }

        private void LoadBundleExecute()
        {
            if (null == _req)
            {
                return;
            }

            if(null != OnProgress)
            {
                OnProgress(progress);
            }

            // Completion is taken as progress reaching 1; until then each poll only reports
            // progress.
            if(1f <= _req.progress)
            {
                OnLoadAssets(_req.allAssets);
            }
        }

        private void OnLoadAssets(UnityEngine.Object[] allAssets)
        {
            Dictionary<string, object> objects = new Dictionary<string, object>();
            foreach(UnityEngine.Object obj in allAssets)
            {
                // An asset whose name is already a key is stored under a fresh Guid string, so
                // none is dropped; two objects named icon give the keys icon and a random Guid.
                if (objects.ContainsKey(obj.name))
                {
                    objects.Add(Guid.NewGuid().ToString(), obj);
                    continue;
                }

                objects.Add(obj.name, obj);
            }

            _finished = true;
            // The bundle is handed over still loaded inside the BundledAsset; only the WWW is
            // disposed, after OnFinish returns.
            OnFinish(new BundledAsset(_path, _www.assetBundle, objects));
            _www.Dispose();
        }

        public event Action<IAsset> OnFinish;

        //
        // ITask 멤버
        //
        public int priority { get; private set; }
        public TaskStatus status
        {
            get
            {
                if (_finished)
                {
                    return TaskStatus.End;
                }

                return TaskStatus.Execute;
            }
        }

        public void Execute()
        {
            if (_finished)
            {
                return;
            }

            // _req is checked first because the WWW stays done: polling it again would start a
            // second LoadAllAssetsAsync.
            if (null != _req)
            {
                LoadBundleExecute();
            }
            else if (null != _www)
            {
                LoadWWWExecute();
            }
        }

        public void Finish(IAsset asset_container)
        {
            OnFinish(asset_container);
        }

        public void Load()
        {
            string ext = "?version=" + _version;
            if (_basepath.Contains("file://"))
            {
                ext = string.Empty;
            }

            _www = WWW.LoadFromCacheOrDownload(_basepath + _path + ext, _hash);
            _executor.AddTask(this);

            // The stall deadline starts from the moment the request is created.
            _timeout = Time.realtimeSinceStartup + 5f;

            Execute();
        }

        public string path
        {
            get { return _path; }
        }

        public string error
        {
            // Reads the live request, so it only has a value after Load.
            get { return _www.error; }
        }

        public event Action<float> OnProgress;
        public float progress
        {
            get
            {
                if (_finished)
                {
                    return 1f;
                }

                // For a cached bundle only the asset-loading phase is reported, and progress stays
                // 0 until _req exists.
                if (_cached)
                {
                    if (null==_req)
                    {
                        return 0f;
                    }

                    return _req.progress;
                }

                // For a bundle not yet cached, the download maps to 0–0.5 and asset loading to
                // 0.5–1; a WWW at 0.6 gives 0.3, and _req at 0.4 gives 0.7.
                if (null != _req)
                {
                    return 0.5f + _req.progress / 2f;
                }
                else if (null != _www)
                {
                    return _www.progress / 2f;
                }

                return 0f;
            }
        }
    }
}

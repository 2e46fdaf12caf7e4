/*
 * Downloads a versioned asset bundle into Unity's cache without keeping its contents. Load starts
 * a WWW request and registers the object with a TaskExecutor, which keeps calling Execute while
 * status reports Execute. Each poll reports progress and restarts a five-second stall timer
 * whenever progress moves. When the request is done, the task either sends a NullAsset describing
 * the failure or unloads the bundle and sends null through OnFinish. Setting _finished turns
 * status to End so the executor stops polling.
 */
using Engine.Common;
using System;

using UnityEngine;

namespace Engine.Platforms.Unity.Asset
{
    public class RemoteAssetDownloader : IAssetAsyncLoader
    {
        private TaskExecutor _executor;

        private string _basepath;

        private string _path;
        private string _version;
        private Hash128 _hash;

        /// <summary>
        /// Stall deadline in realtimeSinceStartup seconds; Load replaces this starting value before
        /// any poll reads it.
        /// </summary>
        private float _timeout = 5f;

        private WWW _www;
        private bool _finished;
        private float _recentProgress;

        public RemoteAssetDownloader(TaskExecutor executor, string basepath, string filename, string version_key, Hash128 hash)
        {
            _executor = executor;

            _basepath = basepath;
            _path = filename;
            _version = version_key;
            _hash = hash;
        }

        private void LoadWWWExecute()
        {
            if (null != OnProgress)
            {
                OnProgress(progress);
            }

            if (_www.isDone)
            {
                // Each failure branch sends a NullAsset that carries the path and a message, then
                // marks the task finished and releases the request.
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
                    OnLoadAssets();
                }

                return;
            }

            // Any forward movement pushes the deadline five seconds ahead, so only a stall times
            // out, not a long download. Example: progress 0.30 at t=10 sets the deadline to 15; if
            // it is still 0.30 at t=15, the task ends with "timed out".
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

        /// <summary>
        /// On success the bundle is unloaded with true, so any objects loaded from it go too, and
        /// OnFinish receives null rather than an asset; what remains is the data Unity stored in
        /// its cache under the hash.
        /// </summary>
        private void OnLoadAssets()
        {
            _finished = true;
            _www.assetBundle.Unload(true);
            _www.Dispose();

            OnFinish(null);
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

            if (null != _www)
            {
                LoadWWWExecute();
            }
        }

        /// <summary>
        /// Lets a caller raise OnFinish with an asset of its choosing; it does not set _finished,
        /// so polling goes on.
        /// </summary>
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
            // Registering before the first poll means the executor keeps calling Execute after
            // Load returns.
            _executor.AddTask(this);

            _timeout = Time.realtimeSinceStartup + 5f;

            // One immediate poll, which also fires OnProgress once at the start.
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
                // Returns 1 once finished, otherwise the request's own progress, and 0 before
                // Load.
                if (_finished)
                {
                    return 1f;
                }

                if (null != _www)
                {
                    return _www.progress;
                }

                return 0f;
            }
        }
    }
}

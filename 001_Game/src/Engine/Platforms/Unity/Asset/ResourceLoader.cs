/*
 * Loads one asset asynchronously from Unity's Resources. Load starts Resources.LoadAsync and
 * registers with a TaskExecutor, whose calls to Execute report progress. Once the request reaches
 * 1, Execute wraps the result in a ResourceAsset and raises OnFinish.
 */
using Engine.Common;
using System;

using UnityEngine;

namespace Engine.Platforms.Unity.Asset
{
    public class ResourceLoader : IAssetAsyncLoader
    {
        private TaskExecutor _executor;

        private string _path;
        private bool _finished;
        private ResourceRequest _asyncOp;

        public ResourceLoader(TaskExecutor executor, string assetPath)
        {
            _executor = executor;

            this._path = assetPath;
        }

        public void Execute()
        {
            // Polls before Load do nothing; unlike the remote loaders, Load does not poll right
            // away, so the first poll comes from the executor.
            if(null==_asyncOp)
            {
                return;
            }

            if (null != OnProgress)
            {
                OnProgress(progress);
            }

            if (1f <= progress)
            {
                // _finished is set before OnFinish, so status already reports End inside the
                // handler.
                _finished = true;
                // A resource that is not found gives a null asset, which becomes a ResourceAsset
                // holding null under the path.
                OnFinish(new ResourceAsset(_path, _asyncOp.asset));
            }
        }

        public int priority { get; private set; }
        public TaskStatus status { get { if (_finished){ return TaskStatus.End; } return TaskStatus.Execute; } }

        public event Action<IAsset> OnFinish;
        public void Finish(IAsset asset)
        {
            OnFinish(asset);
        }

        public void Load()
        {
            // Reads the path through the property, which returns the same field set in the
            // constructor.
            _asyncOp = Resources.LoadAsync(this.path);
            _executor.AddTask(this);
        }

        public string path { get { return _path; } }

        public string error { get { return null; } }

        public event Action<float> OnProgress;

        public float progress
        {
            get
            {
                if (null == _asyncOp)
                {
                    return 0f;
                }

                // Before Load this is 0; afterwards it is the request's own progress, which
                // Execute compares against 1.
                return _asyncOp.progress;
            }
        }
    }
}

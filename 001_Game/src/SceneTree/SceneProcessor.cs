// The game's own scene tree processor: Goto walks from the current scene path to the target one.
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using UnityEngine;

namespace SceneTree
{
    /// <summary>
    /// The scene for "/" is the SceneObject on this GameObject; the scene for "/A/B/" is the
    /// SceneObject on the child GameObject path "A/B" below it. Entered scenes are activated and
    /// unloaded ones deactivated. A Goto runs OnLeave on the current scene, OnUnload on each scene
    /// left (deepest first), OnPrepare and OnLoad on each scene entered (root first), then OnArrive
    /// on the target. A Goto made while processing runs after the current one.
    /// </summary>
    public class SceneProcessor : SingletonBehaviour<SceneProcessor>
    {
        /// <summary>
        /// history is false for entries re-queued by HistoryBack, so arriving there does not add
        /// them to history again.
        /// </summary>
        private class Entry
        {
            public string path;
            public object[] args;
            public bool history;
        }

        private readonly List<SceneObject> _loaded = new List<SceneObject>();
        private readonly Queue<Entry> _queue = new Queue<Entry>();
        private readonly List<Entry> _history = new List<Entry>();
        /// <summary>
        /// Empty until the first scene is loaded. CurrentOrRoot reads this empty value as "/".
        /// </summary>
        private string _currentPath = string.Empty;
        /// <summary>
        /// This is the path the last queued Goto will end at. Relative paths given while processing
        /// resolve against it, not against the scene shown now.
        /// </summary>
        private string _targetPath = "/";
        private Exception _error;
        private SceneObject _errorScene;

        public event Action onBeforeProcess;
        public event Action onAfterProcess;

        public string currentScenePath { get { return _currentPath; } }

        public bool isProcessing { get; private set; }

        public void Goto(string path, params object[] args)
        {
            Enqueue(new Entry { path = path, args = args, history = true });
        }

        private void Enqueue(Entry entry)
        {
            var from = isProcessing ? _targetPath : CurrentOrRoot();
            entry.path = SceneRequest.Overwrite(from, Resolve(from, entry.path));
            _targetPath = entry.path;
            _queue.Enqueue(entry);
            // Only one Process coroutine runs at a time. Later Gotos only join the queue.
            if (!isProcessing)
            {
                isProcessing = true;
                StartCoroutine(Process());
            }
        }

        private string CurrentOrRoot()
        {
            return string.IsNullOrEmpty(_currentPath) ? "/" : _currentPath;
        }

        public T GetScene<T>(string path) where T : SceneObject
        {
            string abs = Resolve(CurrentOrRoot(), path);
            return _loaded.Find(s => s.scenePath == abs) as T;
        }

        public bool CanHistoryBack()
        {
            // Going back needs two entries: the last one is the current scene and the one before
            // it is the destination.
            return 1 < _history.Count;
        }

        public void HistoryBack()
        {
            if (!CanHistoryBack())
            {
                return;
            }
            // The current entry is removed. The previous one stays as the last entry, and because
            // the re-queued entry has history false, arriving does not add it a second time.
            _history.RemoveAt(_history.Count - 1);
            var back = _history[_history.Count - 1];
            Enqueue(new Entry { path = back.path, args = back.args, history = false });
        }

        public void HistoryClear()
        {
            _history.Clear();
        }

        public void Back()
        {
            if (0 < _loaded.Count)
            {
                _loaded[_loaded.Count - 1].OnBack();
            }
        }

        public void Pause(bool pause)
        {
            // Iterates over a copy, so a handler that changes the loaded list cannot break the
            // loop.
            foreach (var scene in _loaded.ToArray())
            {
                scene.OnPause(pause);
            }
        }

        /// <summary>
        /// Stops the running Goto and drops the queued ones; loaded scenes stay as they are.
        /// </summary>
        public void Kill()
        {
            // A Run stopped mid-way leaves _loaded and _currentPath wherever it reached.
            // isProcessing is reset so that the next Goto starts Process again.
            StopAllCoroutines();
            _queue.Clear();
            _error = null;
            isProcessing = false;
            _targetPath = CurrentOrRoot();
        }

        private IEnumerator Process()
        {
            while (0 < _queue.Count)
            {
                var entry = _queue.Dequeue();
                if (null != onBeforeProcess)
                {
                    onBeforeProcess();
                }
                yield return Run(entry);
                if (null != onAfterProcess)
                {
                    onAfterProcess();
                }
            }
            isProcessing = false;
        }

        private IEnumerator Run(Entry entry)
        {
            var request = new SceneRequest(_currentPath, entry.path, entry.args);
            var to = Split(entry.path);
            // keep counts the loaded scenes shared with the target, root included; _loaded[i] sits
            // at depth i. For example, going from "/Home/Mission/" to "/Home/News/", the root and
            // Home match and keep ends at 2.
            int keep = 0;
            if (0 < _loaded.Count)
            {
                var from = Split(_currentPath);
                keep = 1;
                while (keep <= from.Length && keep <= to.Length && from[keep - 1] == to[keep - 1])
                {
                    keep++;
                }
            }
            for (int i = _loaded.Count - 1; i >= keep; i--)
            {
                request.routings.Add(new SceneRequest.Routing(_loaded[i - 1].scenePath, true));
            }
            // Routings for the scenes to enter, root first. Depth d corresponds to the path
            // Join(to, d).
            for (int d = keep; d <= to.Length; d++)
            {
                request.routings.Add(new SceneRequest.Routing(Join(to, d), false));
            }

            // OnLeave runs only on the deepest loaded scene, before anything is unloaded.
            if (0 < _loaded.Count)
            {
                var focus = _loaded[_loaded.Count - 1];
                yield return Step(focus, () => focus.OnLeave(request));
                if (null != _error) { yield return Abort(); yield break; }
            }
            // keep is at least 1 whenever scenes are loaded, so the root is never unloaded and
            // _loaded never becomes empty here.
            while (keep < _loaded.Count)
            {
                var scene = _loaded[_loaded.Count - 1];
                yield return Step(scene, () => scene.OnUnload(request));
                if (null != _error) { yield return Abort(); yield break; }
                _loaded.RemoveAt(_loaded.Count - 1);
                scene.gameObject.SetActive(false);
                // _currentPath follows the deepest scene still loaded, so an abort leaves the path
                // and the list in agreement.
                _currentPath = _loaded[_loaded.Count - 1].scenePath;
            }
            for (int d = keep; d <= to.Length; d++)
            {
                var scene = Find(to, d);
                // A missing node aborts the Goto. Scenes entered before it stay loaded, and
                // _currentPath names the last of them.
                if (null == scene)
                {
                    _error = new Exception("SceneProcessor : no scene for " + Join(to, d));
                    yield return Abort();
                    yield break;
                }
                // The path is set here, so GetScene can find this scene by it.
                scene.scenePath = Join(to, d);
                _loaded.Add(scene);
                _currentPath = scene.scenePath;
                // Waiting one frame after activation lets the object's Start run before OnPrepare.
                if (!scene.gameObject.activeSelf)
                {
                    scene.gameObject.SetActive(true);
                    yield return null;
                }
                yield return Step(scene, () => scene.OnPrepare(request));
                if (null != _error) { yield return Abort(); yield break; }
                yield return Step(scene, () => scene.OnLoad(request));
                if (null != _error) { yield return Abort(); yield break; }
            }
            // History is recorded only after every load succeeds, so a Goto aborted earlier never
            // enters it. Going to the same path twice replaces the last entry instead of stacking
            // it.
            if (entry.history)
            {
                if (0 < _history.Count && _history[_history.Count - 1].path == entry.path)
                {
                    _history.RemoveAt(_history.Count - 1);
                }
                _history.Add(entry);
            }
            var target = _loaded[_loaded.Count - 1];
            yield return Step(target, () => target.OnArrive(request));
            // If OnArrive fails, the Goto is aborted, but it already stays in history.
            if (null != _error) { yield return Abort(); }
        }

        private SceneObject Find(string[] segments, int depth)
        {
            // Depth 0 is this object. If it has no SceneObject, a blank one is added, so "/"
            // always resolves.
            if (0 == depth)
            {
                var root = GetComponent<SceneObject>();
                return null != root ? root : gameObject.AddComponent<SceneObject>();
            }
            // The child path is relative to this transform. For example, depth 2 of [Home, News]
            // looks up "Home/News".
            var child = transform.Find(string.Join("/", segments, 0, depth));
            return null == child ? null : child.GetComponent<SceneObject>();
        }

        /// <summary>
        /// Runs one scene step like a coroutine (nested enumerators included); an exception ends
        /// it and is kept in _error.
        /// </summary>
        private IEnumerator Step(SceneObject scene, Func<IEnumerator> step)
        {
            // A yielded IEnumerator is run to its end inside the same step, as nested coroutines
            // would be. Any other yielded value is passed up to Unity.
            var stack = new Stack<IEnumerator>();
            try
            {
                var e = step();
                if (null != e)
                {
                    stack.Push(e);
                }
            }
            catch (Exception e)
            {
                _error = e;
            }
            while (null == _error && 0 < stack.Count)
            {
                object current = null;
                bool next = false;
                try
                {
                    // MoveNext and Current are called inside a try, and their values are yielded
                    // outside it. A yield return cannot sit in a try that has a catch.
                    next = stack.Peek().MoveNext();
                    if (next)
                    {
                        current = stack.Peek().Current;
                    }
                }
                catch (Exception e)
                {
                    _error = e;
                    break;
                }
                if (!next)
                {
                    stack.Pop();
                }
                else if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                }
                else
                {
                    yield return current;
                }
            }
            // The first scene that fails is kept. A later error, such as one thrown from OnAbort,
            // does not replace it.
            if (null != _error && null == _errorScene)
            {
                _errorScene = scene;
            }
        }

        /// <summary>
        /// Logs the error, lets the failing scene handle it in OnAbort, and ends this Goto.
        /// </summary>
        private IEnumerator Abort()
        {
            // The error and its scene are taken and cleared before OnAbort runs, so Step can
            // record a fresh error thrown by the handler.
            var error = _error;
            var scene = _errorScene;
            _error = null;
            _errorScene = null;
            Debug.LogException(error);
            if (null != scene)
            {
                yield return Step(scene, () => scene.OnAbort(error));
                if (null != _error)
                {
                    Debug.LogException(_error);
                }
            }
            _error = null;
            _errorScene = null;
            // The target is reset only when nothing is queued. Gotos already queued were resolved
            // against the old target.
            if (0 == _queue.Count)
            {
                _targetPath = CurrentOrRoot();
            }
        }

        private static string[] Split(string path)
        {
            // Empty entries are dropped, so "/A//B/" splits like "/A/B/" and "/" gives an empty
            // array.
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Join(string[] segments, int depth)
        {
            // For example, depth 2 of [Home, News] gives "/Home/News/", and depth 0 gives "/".
            return 0 == depth ? "/" : "/" + string.Join("/", segments, 0, depth) + "/";
        }

        /// <summary>
        /// Absolute paths start with '/'; otherwise each segment applies to base_path: ".." is the
        /// parent, "." stays, a name is a child. The result ends in '/'.
        /// </summary>
        internal static string Resolve(string base_path, string path)
        {
            var segments = new List<string>();
            if (!path.StartsWith("/"))
            {
                segments.AddRange(Split(base_path));
            }
            foreach (var part in Split(path))
            {
                // ".." at the root stays at the root. For example, resolving "../News" from
                // "/Home/Mission/" gives "/Home/News/".
                if (".." == part)
                {
                    if (0 < segments.Count)
                    {
                        segments.RemoveAt(segments.Count - 1);
                    }
                }
                else if ("." != part)
                {
                    segments.Add(part);
                }
            }
            return Join(segments.ToArray(), segments.Count);
        }
    }
}

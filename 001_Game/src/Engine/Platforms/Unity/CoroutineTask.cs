// The game's own coroutine task (drives an IEnumerator, nested ones included, one step per Execute; yielded, it runs in the coroutine that yields it) and a sleep.
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using UnityEngine;

namespace Engine.Platforms.Unity
{
    public class CoroutineTask : ITask, IPoolable, IEnumerator
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private AsyncOperation _wait;

        public CoroutineTask(IEnumerator coroutine, int priority = 0)
        {
            this.priority = priority;
            Construction(coroutine);
        }

        public void Construction(params object[] args)
        {
            _stack.Clear();
            _wait = null;
            var coroutine = 0 < args.Length ? args[0] as IEnumerator : null;
            if (null != coroutine)
            {
                _stack.Push(coroutine);
            }
        }

        public bool locked { get; set; }

        public int priority { get; set; }

        public TaskStatus status
        {
            get { return 0 == _stack.Count ? TaskStatus.End : TaskStatus.Execute; }
        }

        /// <summary>
        /// Advances to the next yield; null, unknown instructions and finished nested enumerators
        /// each cost one tick, an AsyncOperation waits until it is done.
        /// </summary>
        public void Execute()
        {
            if (null != _wait)
            {
                if (!_wait.isDone)
                {
                    return;
                }
                _wait = null;
            }
            while (0 < _stack.Count)
            {
                var top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                _wait = current as AsyncOperation;
                return;
            }
        }

        // Yielded from a coroutine (Unity's or another task's), the task runs there to its end.
        public object Current { get { return null; } }

        public bool MoveNext()
        {
            Execute();
            return TaskStatus.Execute == status;
        }

        public void Reset() { }
    }

    /// <summary>
    /// Waits the given seconds of game time, in a Unity coroutine or a CoroutineTask alike.
    /// </summary>
    public class SleepCoroutine : IEnumerator
    {
        private readonly float _duration;
        private float _start = -1f;

        public SleepCoroutine(float duration)
        {
            _duration = duration;
        }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            if (_start < 0f)
            {
                _start = Time.time;
            }
            return Time.time - _start < _duration;
        }

        public void Reset()
        {
            _start = -1f;
        }
    }
}

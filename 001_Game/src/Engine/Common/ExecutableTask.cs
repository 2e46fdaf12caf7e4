// The game's own composite tasks on ITask: an action task, and serial and parallel task lists.
using System;
using System.Collections.Generic;

namespace Engine.Common
{
    public class Task : ITask
    {
        protected Func<bool> _onExecute;

        public Task() { }

        /// <summary>
        /// on_execute runs every tick; returning true ends the task.
        /// </summary>
        public Task(Func<bool> on_execute, int priority = 0)
        {
            _onExecute = on_execute;
            this.priority = priority;
        }

        public int priority { get; set; }

        public TaskStatus status { get; set; }

        public virtual void Execute()
        {
            if (null != _onExecute && _onExecute())
            {
                status = TaskStatus.End;
            }
        }
    }

    /// <summary>
    /// Runs its tasks one after another; it is End while empty. With chain, a task that ends
    /// lets the next one start in the same tick.
    /// </summary>
    public class SerialExecutableTask : ITask, IDisposable
    {
        private readonly List<ITask> _tasks = new List<ITask>();
        private readonly bool _chain;

        public SerialExecutableTask(bool chain = false) { _chain = chain; }

        public int priority { get; set; }

        public int Count { get { return _tasks.Count; } }

        public TaskStatus status
        {
            get { return 0 == _tasks.Count ? TaskStatus.End : TaskStatus.Execute; }
        }

        public void AddTask(ITask task)
        {
            _tasks.Add(task);
        }

        public void Execute()
        {
            RemoveEnded();
            while (0 < _tasks.Count && _tasks[0].status == TaskStatus.Execute)
            {
                _tasks[0].Execute();
                if (!RemoveEnded() || !_chain) break;
            }
        }

        private bool RemoveEnded()
        {
            var removed = false;
            while (0 < _tasks.Count && _tasks[0].status == TaskStatus.End)
            {
                Unlock(_tasks[0]);
                _tasks.RemoveAt(0);
                removed = true;
            }
            return removed;
        }

        internal static void Unlock(ITask task)
        {
            var poolable = task as IPoolable;
            if (null != poolable)
            {
                poolable.locked = false;
            }
        }

        public void Clear()
        {
            Dispose();
        }

        public void Dispose()
        {
            foreach (var task in _tasks)
            {
                Unlock(task);
            }
            _tasks.Clear();
        }
    }

    /// <summary>
    /// Runs all its tasks each tick; it is End once every task has ended.
    /// </summary>
    public class ParallelExecutableTask : ITask
    {
        private readonly List<ITask> _tasks = new List<ITask>();

        public int priority { get; set; }

        public TaskStatus status
        {
            get { return 0 == _tasks.Count ? TaskStatus.End : TaskStatus.Execute; }
        }

        public void AddTask(ITask task)
        {
            _tasks.Add(task);
        }

        public void Execute()
        {
            for (int i = 0; i < _tasks.Count; i++)
            {
                if (_tasks[i].status == TaskStatus.Execute)
                {
                    _tasks[i].Execute();
                }
            }
            for (int i = _tasks.Count - 1; i >= 0; i--)
            {
                if (_tasks[i].status == TaskStatus.End)
                {
                    SerialExecutableTask.Unlock(_tasks[i]);
                    _tasks.RemoveAt(i);
                }
            }
        }
    }
}

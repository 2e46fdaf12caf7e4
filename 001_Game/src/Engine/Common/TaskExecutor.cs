/*
 * Keeps a list of tasks ordered by descending priority and, on each Execute call, runs every task
 * whose status is Execute and then drops the ones that have ended. Removal through RemoveTask,
 * Cleanup or Dispose clears the locked flag on tasks that are IPoolable, while Clear empties the
 * list without touching that flag. Because the executor itself implements ITask, it can be added
 * to another executor and run as one of its tasks.
 */
using System;
using System.Collections.Generic;

namespace Engine.Common
{
    public class TaskExecutor : ITask, ITaskExecutor, IDisposable
    {
        private TaskStatus _status;

        /// <summary>
        /// Sorted from highest to lowest priority by AddTask, and Execute runs the tasks in that
        /// order.
        /// </summary>
        private List<ITask> _taskContainer = new List<ITask>();

        public TaskExecutor() { }

        public void AddTask(ITask task)
        {
            int i = 0;
            for (; i < _taskContainer.Count; i++)
            {
                // Inserts before the first task of equal or lower priority, so a newer task runs
                // ahead of older ones with the same priority: adding priority 5 to [10, 5] gives
                // [10, 5new, 5].
                if (task.priority >= _taskContainer[i].priority)
                {
                    break;
                }
            }

            _taskContainer.Insert(i, task);
        }

        public void RemoveTask(ITask task)
        {
            _taskContainer.Remove(task);
            TryUnlockPoolable(task);
        }

        public void Dispose()
        {
            foreach (var it in _taskContainer)
            {
                TryUnlockPoolable(it);
            }

            _taskContainer.Clear();
        }

        public void TryUnlockPoolable(ITask task)
        {
            var poolable = task as IPoolable;
            if (poolable != null)
            {
                poolable.locked = false;
            }
        }

        public void Clear()
        {
            _taskContainer.Clear();
        }

        private void Cleanup()
        {
            // Walks backwards so that removing an ended task does not shift the indices still to
            // be visited.
            for (int index = _taskContainer.Count - 1; index >= 0; index--)
            {
                var task = _taskContainer[index];
                if (task.status == TaskStatus.End)
                {
                    _taskContainer.Remove(task);
                    TryUnlockPoolable(task);
                }
            }
        }

        public int priority
        {
            get;
            set;
        }

        public string filter
        {
            get;
            set;
        }

        public TaskStatus status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        public void Execute()
        {
            for (int i = 0; i < _taskContainer.Count; i++)
            {
                var task = _taskContainer[i];

                switch (task.status)
                {
                    case TaskStatus.Execute:
                        task.Execute();
                        break;
                    case TaskStatus.Pause:
                        break;
                    case TaskStatus.End:
                        break;
                }
            }
            // Tasks that reach End during this pass are removed now rather than on the next call.
            Cleanup();
        }


        public override string ToString()
        {
            string result = string.Empty;
            result += string.Format("[TaskExecutor: task_count={0}]", _taskContainer.Count) + "\n";
            for (int i = 0; i < _taskContainer.Count; i++)
            {
                result += _taskContainer[i].ToString() + "\n";
            }
            return result;
        }
    }
}

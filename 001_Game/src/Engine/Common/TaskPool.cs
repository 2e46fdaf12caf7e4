// The game's own pool of coroutine tasks.
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;

namespace Engine.Common
{
    /// <summary>
    /// Hands out coroutine tasks, reusing those that are no longer locked.
    /// </summary>
    public class TaskPool : Singleton<TaskPool>
    {
        private readonly List<CoroutineTask> _coroutines = new List<CoroutineTask>();

        public CoroutineTask CreateCoroutine(IEnumerator coroutine)
        {
            var task = _coroutines.Find(t => !t.locked);
            if (null == task)
            {
                task = new CoroutineTask(null);
                _coroutines.Add(task);
            }
            task.Construction(coroutine);
            task.locked = true;
            return task;
        }
    }
}

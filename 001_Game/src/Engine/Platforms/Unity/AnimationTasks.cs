/*
 * Two ITask types that follow layer 0 of a Unity Animator until a named state has played through
 * once, that is, until its normalized time reaches 1. AnimationTask starts the clip itself, while
 * AnimationCompleteObserveTask only watches and then calls a callback. Both report End once done
 * or once the animator is gone, so a TaskExecutor removes them in its Cleanup.
 */
using Engine.Common;
using UnityEngine;

namespace Engine.Platforms.Unity
{
    public class AnimationCompleteObserveTask : ITask
    {
        private Animator _anim;

        private string _stateName;

        private bool _completed;

        private System.Action _onComplete;

        public AnimationCompleteObserveTask(Animator anim, string stateName, System.Action on_comlete)
        {
            _anim = anim;
            _stateName = stateName;
            _onComplete = on_comlete;
        }

        public void Execute()
        {
            // Unity's == reports destroyed objects as null, so a destroyed animator ends the task
            // without calling the callback.
            if (null == _anim || null == _anim.gameObject)
            {
                _completed = true;
                return;
            }

            if (!_completed)
            {
                var state = _anim.GetCurrentAnimatorStateInfo(0);
                // If the named state never becomes current on layer 0, the task stays in Execute
                // indefinitely.
                if (state.IsName(_stateName))
                {
                    var status = _anim.GetCurrentAnimatorStateInfo(0);
                    if (1.0f <= status.normalizedTime)
                    {
                        _onComplete();
                        _completed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Never assigned, so it stays 0, and in a TaskExecutor this task runs after
        /// higher-priority tasks such as AnimationTask.
        /// </summary>
        public int priority
        {
            get;
            private set;
        }

        public TaskStatus status
        {
            get
            {
                if (_completed)
                {
                    return TaskStatus.End;
                }

                return TaskStatus.Execute;
            }
        }
    }

    public class AnimationTask : ITask
    {
        private Animator _anim;

        private string _clipName;

        private bool _started;

        private bool _completed;

        public AnimationTask(Animator anim, string clip_name)
        {
            _anim = anim;
            _clipName = clip_name;
        }

        public void Execute()
        {
            if (null == _anim || null == _anim.gameObject)
            {
                _completed = true;
                return;
            }

            if (!_started)
            {
                // Starts from time 0 and returns, so the state is only checked from the next call,
                // after the Animator has switched to it.
                _anim.Play(_clipName, 0, 0f);
                _started = true;
                return;
            }

            if (!_completed)
            {
                var state = _anim.GetCurrentAnimatorStateInfo(0);
                if (state.IsName(_clipName))
                {
                    var status = _anim.GetCurrentAnimatorStateInfo(0);
                    if (1.0f <= status.normalizedTime)
                    {
                        _completed = true;
                    }
                }
            }
        }

        public int priority
        {
            get { return 100; }
        }

        public TaskStatus status
        {

            get
            {
                if (_completed)
                {
                    return TaskStatus.End;
                }

                return TaskStatus.Execute;
            }
        }
    }

}

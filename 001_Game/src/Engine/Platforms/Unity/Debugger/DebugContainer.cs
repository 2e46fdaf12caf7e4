/*
 * DebugContainer shows or hides a debug panel by setting its UIPanel alpha to 1 or 0 without
 * deactivating the object. DebugInputController wires show and exit buttons to a visibility getter
 * and setter supplied by its owner. It also registers a serial task with the shared executor.
 */
using System.Collections;
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
    using Engine.Common;
    using System;

    [RequireComponent(typeof(UIPanel))]
    public class DebugContainer : BaseBehaviour
    {
        private UIPanel _panel;

        void Awake()
        {
            _panel = gameObject.GetComponent<UIPanel>();
        }

        public bool display
        {
            get
            {
                // True only when alpha is 1 within float epsilon; a partial alpha such as 0.5
                // reads as hidden.
                if (Math.Abs(1f - _panel.alpha) < float.Epsilon)
                {
                    return true;
                }

                return false;
            }
            set
            {
                if (value)
                {
                    _panel.alpha = 1f;
                }
                else
                {
                    _panel.alpha = 0f;
                }
            }
        }
    }

    public class DebugInputController
    {
        /// <summary>
        /// Each call adds another exit handler, and it needs _buttonExit assigned first.
        /// </summary>
        public void Init()
        {
            _buttonExit.tappedAction += obj =>
            {
                Hide();
            };
        }

        private const int _touchCount = 3;
        private TaskExecutor _tasks;
        private NGUI.InteractionView _buttonShow;
        private NGUI.InteractionView _buttonExit;
        private SerialExecutableTask _serialTask;

        private Action<bool> _setterActivate;
        private Func<bool> _getterActivate;

        /// <summary>
        /// Fields are assigned before Init, because Init subscribes to _buttonExit.
        /// </summary>
        public DebugInputController(TaskExecutor tasks, NGUI.InteractionView buttonShow, NGUI.InteractionView buttonExit, Func<bool> getterActivate, Action<bool> setterActivate)
        {
            _tasks = tasks;
            _buttonShow = buttonShow;
            _buttonExit = buttonExit;
            _setterActivate = setterActivate;
            _getterActivate = getterActivate;

            _serialTask = new SerialExecutableTask();

            _tasks.AddTask(_serialTask);

            Init();
        }

        /// <summary>
        /// Writes true only when the getter reports inactive; Hide always writes false.
        /// </summary>
        public void Show()
        {
            var isActive = _getterActivate();
            if (!isActive)
            {
                _setterActivate(true);
            }
        }
        public void Hide()
        {
            _setterActivate(false);
        }

        // 表示非表示のタスク
        private IEnumerator CheckShowTask()
        {
            while (true)
            {
                if (Input.GetKey(KeyCode.Space))
                {
                    var enable = _getterActivate();

                    _setterActivate(!enable);

                    yield return new SleepCoroutine(0.2f);
                }
                yield return null;
            }
        }
    }
}

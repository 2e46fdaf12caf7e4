// The game's own dialog stack: pushes dialog views over the scene, top one first for input and back key.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI.Dialog
{
    public partial class DialogStack : SingletonBehaviour<DialogStack>
    {
        /// <summary>
        /// Panel depth between two stacked dialogs.
        /// </summary>
        public const int depthSegmentUnit = 100;

        /// <summary>
        /// Extra panel depth for the next push only.
        /// </summary>
        public static int nextDepthOffset;

        /// <summary>
        /// The next push shows no dimming fade; reset after that push.
        /// </summary>
        public static bool nextFadeDisable;

        private readonly List<DialogView> _stack = new List<DialogView>();

        public bool isActive
        {
            get { return 0 < _stack.Count; }
        }

        public DialogView Peek()
        {
            return 0 < _stack.Count ? _stack[_stack.Count - 1] : null;
        }

        public void PushPrefab(DialogView prefab, Action<DialogResult> on_result)
        {
            PushInstance(Instantiate(prefab), on_result);
        }

        public void PushInstance(DialogView view, Action<DialogResult> on_result)
        {
            var under = Peek();
            // For example, pushing onto two dialogs gives 100 * 3 + offset = 300 + offset, added
            // to every panel's depth so the new dialog draws above the others.
            int depth = depthSegmentUnit * (_stack.Count + 1) + nextDepthOffset;
            // Both one-shot settings are cleared on every push.
            nextDepthOffset = 0;
            nextFadeDisable = false;
            _stack.Add(view);
            view.onResult = on_result;
            view.gameObject.SetActive(true);
            // true includes inactive panels, so panels turned on later are lifted as well.
            foreach (var panel in view.GetComponentsInChildren<UIPanel>(true))
            {
                panel.depth += depth;
            }
            // The dialog underneath gets OnUnder before the new one's OnInit and OnPush.
            if (null != under)
            {
                StartCoroutine(under.OnUnder());
            }
            view.OnInit();
            StartCoroutine(view.OnPush());
        }

        public void Pop()
        {
            Pop(1);
        }

        public void Pop(int count)
        {
            // A count larger than the stack stops when it is empty. Only the dialog left on top
            // gets OnPeek, and only once.
            for (int i = 0; i < count && 0 < _stack.Count; i++)
            {
                Close(_stack[_stack.Count - 1]);
            }
            var top = Peek();
            if (null != top)
            {
                StartCoroutine(top.OnPeek());
            }
        }

        internal void Pop(DialogView view)
        {
            if (view == Peek())
            {
                Pop(1);
            }
            else if (_stack.Contains(view))
            {
                // A dialog below the top is closed without notifying the top one.
                Close(view);
            }
        }

        /// <summary>
        /// Closes every dialog at once.
        /// </summary>
        public void Wipe()
        {
            // No OnPeek is sent, since no dialog remains.
            while (0 < _stack.Count)
            {
                Close(_stack[_stack.Count - 1]);
            }
        }

        private void Close(DialogView view)
        {
            _stack.Remove(view);
            // The callback is detached as soon as the dialog leaves the stack, before its OnPop
            // runs.
            view.onResult = null;
            StartCoroutine(CloseTask(view));
        }

        private IEnumerator CloseTask(DialogView view)
        {
            if (null != view)
            {
                yield return view.OnPop();
            }
            // Checked again because the view may have been destroyed while OnPop ran.
            if (null != view)
            {
                Destroy(view.gameObject);
            }
        }
    }
}

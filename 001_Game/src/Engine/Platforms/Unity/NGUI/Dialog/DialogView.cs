// The game's own dialog base: a view that DialogStack pushes, and that reports its result through Submit.
using System;
using System.Collections;
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI.Dialog
{
    public class DialogView : MonoBehaviour
    {
        internal Action<DialogResult> onResult;

        /// <summary>
        /// Called once by DialogStack before OnPush.
        /// </summary>
        public virtual void OnInit() { }

        public virtual IEnumerator OnPush() { yield break; }

        public virtual IEnumerator OnPop() { yield break; }

        /// <summary>
        /// This dialog is on top again after the one above it was popped.
        /// </summary>
        public virtual IEnumerator OnPeek() { yield break; }

        /// <summary>
        /// Another dialog was pushed over this one.
        /// </summary>
        public virtual IEnumerator OnUnder() { yield break; }

        public virtual void OnBack() { }

        /// <summary>
        /// Hands the result to the callback given at push; with no callback the dialog is popped.
        /// </summary>
        protected void Submit(DialogResult result)
        {
            if (null != onResult)
            {
                onResult(result);
            }
            else
            {
                SingletonBehaviour<DialogStack>.instance.Pop(this);
            }
        }
    }
}

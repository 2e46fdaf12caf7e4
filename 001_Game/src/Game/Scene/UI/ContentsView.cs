/*
 * Base for content panels that hands showing and hiding to an IUITransitioner on the same
 * GameObject, found in Awake or looked up lazily by the property. With no transitioner, the
 * transition coroutines call onfinish at once and end, while Show, Hide and Wait do nothing.
 */
using System;
using UnityEngine;
using Engine.Common;
using System.Collections;
using Engine.Platforms.Unity.NGUI;

namespace Game.Scene.UI
{
	public class ContentsView : InteractionView {
		private IUITransitioner _transitioner;

		public IUITransitioner transitioner
		{
			get{
				if(_transitioner == null)
				{
					_transitioner = GetComponent<IUITransitioner>();
				}
				return _transitioner;
			}
		}

		protected virtual void Awake()
		{
			_transitioner = GetComponent<IUITransitioner>();
		}

		public virtual void PrepareTransition()
		{
			if (transitioner != null)
			{
				transitioner.PrepareTransition();
			}
		}

		public virtual void Show()
		{
			if (transitioner != null)
			{
				transitioner.Show();
			}
		}

		public virtual IEnumerator ShowTransition( Action onfinish = null )
		{
			if (transitioner == null)
			{
				if (onfinish != null) onfinish();
				yield break;
			}
			// Prepares first so the fade starts from the hidden state; with AlphaTransitioner this
			// has an effect only on the first call ever.
			PrepareTransition();
			yield return transitioner.ShowTransition(onfinish);
		}

		public virtual void Hide( bool walkthrough = false )
		{
			if (transitioner != null)
			{
				transitioner.Hide(walkthrough);
			}
		}


		public virtual IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
		{
			if (transitioner == null)
			{
				if (onfinish != null) onfinish();
				yield break;
			}
			yield return transitioner.HideTransition(onfinish, walkthrough);
		}

		public IEnumerator Wait(float duration)
		{
			if (transitioner != null)
			{
				yield return transitioner.Wait(duration);
			}
		}
	}
}

/*
 * Steps through ContentsView panels in the order they were added. Each ShowNext hides the current
 * panel, then shows the next one and advances the index, or calls the end action once past the
 * last panel. A processing flag makes overlapping ShowNext calls return at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Scene.UI;
using Game.Scene;

namespace Game.Scene.UI
{
	public class ContentsViewSequencer
	{
		public class ContentsViewSequence
		{
			public ContentsView view;
			public bool walkthrough;
			/// <summary>
			/// The walkthrough flag is passed to HideTransition when this view is hidden.
			/// </summary>
			public ContentsViewSequence(ContentsView view, bool walkthrough)
			{
				this.view = view;
				this.walkthrough = walkthrough;
			}
			public IEnumerator ShowTransition(Action onFinish = null)
			{
				yield return view.ShowTransition(onFinish);
			}
			public IEnumerator HideTransition()
			{
				yield return view.HideTransition(null, walkthrough);
			}
		}

		private int _index;
		private List<ContentsViewSequence> _viewList = new List<ContentsViewSequence>();
		private ContentsViewSequence _currentSequence;
		private Action _endAction;
		private bool _isProcessing;

		public ContentsViewSequencer(Action endAction)
		{
			_endAction = endAction;
		}

		/// <summary>
		/// Valid only after the first ShowNext has finished.
		/// </summary>
		public ContentsView currentView { get { return _currentSequence.view; } }
		public int viewCount { get { return _viewList.Count; } }

		public void Add(ContentsView view, bool walkthrough = true)
		{
			if (view == null)
			{
				return;
			}
			_viewList.Add(new ContentsViewSequence(view, walkthrough));
		}

		public IEnumerator ShowNext()
		{
			if (_isProcessing) { yield break; }
			_isProcessing = true;

			if (null != _currentSequence)
			{
				yield return _currentSequence.HideTransition();
			}

			// Past the last view, this call hides it, calls the end action and leaves
			// _isProcessing set, so any further ShowNext returns at once.
			if (_index >= _viewList.Count)
			{
				if (_endAction != null) _endAction();
				yield break;
			}

			var sequence = _viewList[_index];
			if(null != sequence)
			{
				yield return sequence.ShowTransition();
			}
			_currentSequence = sequence;
			_index += 1;
			_isProcessing = false;
		}
		/// <summary>
		/// For example, with 3 views IsFirstSequence is true until the first ShowNext. After the
		/// third ShowNext, _index is 3 and IsLastSequence is true while that last view is showing.
		/// </summary>
		public bool IsFirstSequence() { return _index == 0; }
		public bool IsLastSequence() { return _index == _viewList.Count; }

		public bool isProcessing { get { return _isProcessing; } }
	}
}

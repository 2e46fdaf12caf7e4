/*
 * Pages through a list of lines on a label that uses a typewriter effect. Set installs the list
 * and start index and builds a dot indicator when there is more than one page. A left swipe moves
 * forward and a right swipe moves back, both wrapping around. A tap finishes the effect and then
 * rewrites the same page and resets the effect, so the current line types out again.
 */
using Engine.Platforms.Unity.NGUI;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Game.Scene.UI
{
    public class PagingSerifView : MonoBehaviour
    {
        [SerializeField] private UILabel _serif;
        [SerializeField] private InteractionView _interaction;
        [SerializeField] private Transform _dotsContainer;

        private TypewriterEffect _typing;
        private Dots _dots;

        private List<string> _serifSrc;
        /// <summary>
        /// Index into _serifSrc, kept within 0 to Count-1 by Next and Prev.
        /// </summary>
        private int _serifItr;


        void Awake()
        {
            _typing = _serif.GetComponent<TypewriterEffect>();
            _interaction.tappedAction += OnTapped;
            _interaction.swipeAction += OnSwiped;
        }

        /// <summary>
        /// src must be non-empty and itr must be a valid index, because UpdateSerif reads the list
        /// directly. Old dots are destroyed before new ones are built.
        /// </summary>
        public void Set(List<string> src, int itr = 0)
        {
            _serifSrc = src;
            _serifItr = itr;

            if (null != _dots)
            {
                GameObject.Destroy(_dots.gameObject);
            }
            if (1 < src.Count)
            {
                _dots = Dots.Create(_dotsContainer.gameObject, src.Count, _serif.depth);
            }

            UpdateSerif();
        }

        private void Next()
        {
            // With only one page, swipes do nothing.
            if (_serifSrc.Count == 1)
            {
                return;
            }
            _serifItr++;
            // Wraps forward, so with 3 pages an index of 2 goes to 0.
            if (_serifSrc.Count <= _serifItr)
            {
                _serifItr = 0;
            }

            _typing.Finish();
            this.UpdateSerif();
        }

        private void Prev()
        {
            if (_serifSrc.Count == 1)
            {
                return;
            }
            _serifItr--;
            if (_serifItr < 0)
            {
                // Wraps backward, so index 0 goes to the last page.
                _serifItr = _serifSrc.Count - 1;
            }

            _typing.Finish();
            this.UpdateSerif();
        }

        void OnTapped(InteractionView obj)
        {
            _typing.Finish();
            this.UpdateSerif();
        }

        private void OnSwiped(InteractionView arg1, InteractionView.SwipeDirection arg2)
        {
            if (arg2 == InteractionView.SwipeDirection.Left)
            {
                this.Next();
            }
            else if (arg2 == InteractionView.SwipeDirection.Right)
            {
                this.Prev();
            }
        }

        /// <summary>
        /// Every page change goes through here, restarting the typewriter effect and moving the dot
        /// highlight.
        /// </summary>
        private void UpdateSerif()
        {
            _serif.text = _serifSrc[_serifItr];
            _typing.ResetToBeginning();

            if (null != _dots)
            {
                _dots.SetOn(_serifItr);
            }
        }
    }
}

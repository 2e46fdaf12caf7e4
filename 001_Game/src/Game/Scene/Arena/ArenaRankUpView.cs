/*
 * Overlay shown when the player's tier rises, with the old and new tier names. It fades in a black
 * backdrop, shows the inner content, then fires particles and pops the new tier label into place;
 * hiding fades both the backdrop and the content.
 */
using DG.Tweening;
using Engine.Platforms;
using Engine.Platforms.Unity;
using Game.Scene.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaRankUpView : ContentsView
    {
        [SerializeField]
        private UIWidget _black;

        [SerializeField]
        private ContentsView _content;

        [SerializeField]
        private UILabel _before;

        [SerializeField]
        private UILabel _after;

        void Start()
        {
            
        }

        /// <summary>
        /// Either label may be absent; a missing one is skipped.
        /// </summary>
        public void Init(string before, string after)
        {
            if (_before != null)
            {
                _before.text = before;
            }


            if(_after != null)
            {
                _after.text = after;
            }
        }

        /// <summary>
        /// The backdrop is set fully transparent before the object is activated, so the fade in
        /// ShowTransition always starts from 0.
        /// </summary>
        public override void PrepareTransition()
        {
            _black.alpha = 0;

            gameObject.SetActive(true);

            _content.PrepareTransition();
        }

        /// <summary>
        /// The 0.25 s backdrop fade runs alongside the content's show; the method waits for both
        /// before particles and the 0.3 s OutBack scale of _after. onfinish goes to the content's
        /// transition, so it fires before those last effects.
        /// </summary>
        public override IEnumerator ShowTransition(Action onfinish = null)
        {
            _after.transform.localScale = Vector3.zero;

            var complete = false;

            DOTween.ToAlpha(() => _black.color, value => _black.color = value, 1, 0.25f).OnComplete(() =>
            {
                complete = true;
            });

            yield return _content.ShowTransition(onfinish);

            yield return new WaitUntil(() => {return complete; });

            _content.GetComponent<WidgetParticleEmitter>().Set();

            _after.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// Both fades are started without waiting; only the content's hide is yielded on.
        /// </summary>
        public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
        {
            DOTween.ToAlpha(() => _black.color, value => _black.color = value, 0, 0.25f);

            DOTween.ToAlpha(() => _content.widget.color, value => _content.widget.color = value, 0, 0.25f);

            yield return _content.HideTransition(onfinish, walkthrough);
        }
    }
}

/*
 * Shows the arena tier promotion popup. Init writes the old and new tier names and loads the new
 * tier's icon, which fades in once its texture arrives. ShowTransition fades a black backdrop in
 * while the inner content view runs its own transition, and waits for both. It then fires the
 * particle emitter on the content and pops the new tier label in from zero scale. HideTransition
 * fades the backdrop and content out together, and PrepareTransition must run first because it
 * zeroes the backdrop alpha and activates the object.
 */
using DG.Tweening;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using Master.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Arena
{
    /// <summary>
    /// アリーナの昇格情報ポップアップ
    /// </summary>
    public class ArenaTierUpView : ContentsView
    {
        [SerializeField] private UIWidget _black;
        [SerializeField] private ContentsView _content;

        [SerializeField] private UILabel _before;
        [SerializeField] private UILabel _after;

        [SerializeField] private AssetImage _icon;

        private void Start()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="before">以前のランク情報</param>
        /// <param name="after">以後のランク情報</param>
        public void Init(global::Master.Entity.ArenaDatum before,
                         global::Master.Entity.ArenaDatum after
                         )
        {
            // The labels and the icon are null-checked so the popup works with any of them left
            // unassigned, but before and after themselves are not checked.
            if (null != _before)
            {
                _before.text = before.tierName;
            }

            if (null != _after)
            {
                _after.text = after.tierName;
            }

            // 画像初期化
            if (null != _icon)
            {
                // The icon starts fully transparent so nothing shows before loading ends; the
                // callback then tweens alpha from 0 to 1 over 0.1 seconds at a constant rate.
                _icon.texture.alpha = 0.0f;
                _icon.Initialize(after.iconAssetBundleName, after.iconAssetName, string.Empty, string.Empty,
                                 (Texture texture) => {
                                     DOTween.To(() => {
                                         return _icon.texture.alpha;
                                     }, (a) => {
                                         _icon.texture.alpha = a;
                                     }, 1.0f, 0.1f)
                                      .SetEase(Ease.Linear);
                                 }, null);
                // The load runs as a coroutine on this behaviour, so Unity stops it if this object
                // is deactivated before the texture arrives.
                StartCoroutine(_icon.Load());
            }
        }

        public override void PrepareTransition()
        {
            _black.alpha = 0;
            this.gameObject.SetActive(true);
            _content.PrepareTransition();
        }

        public override IEnumerator ShowTransition(Action onfinish = null)
        {
            // The new tier label is hidden at zero scale here so the final step can pop it in.
            _after.transform.localScale = Vector3.zero;

            var complete = false;
            // The backdrop fade runs alongside the content transition, and the complete flag
            // records when it ends so the coroutine can wait for whichever finishes later.
            DOTween.ToAlpha(() => { return _black.color; }, (color) => { _black.color = color; }, 1.0f, 0.25f)
                   .OnComplete(() => { complete = true; });

            yield return _content.ShowTransition(onfinish);

            // If the content transition ends first, this waits for the rest of the 0.25 second
            // backdrop fade.
            yield return new WaitUntil(() => { return complete; });

            // Particle
            _content.GetComponent<Engine.Platforms.Unity.WidgetParticleEmitter>().Set();

            // OutBack overshoots past scale 1 before settling; the coroutine returns without
            // waiting for this 0.3 second tween.
            _after.transform.DOScale(Vector3.one, 0.3f)
                  .SetEase(Ease.OutBack);
        }

        public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
        {
            // Both fades are started without waiting, so the length of the hide is set only by the
            // content's HideTransition.
            DOTween.ToAlpha(() => { return _black.color; }, (color) => { _black.color = color; }, 0.0f, 0.25f);
            DOTween.ToAlpha(() => { return _content.widget.color; }, (color) => { _content.widget.color = color; }, 0.0f, 0.25f);

            yield return _content.HideTransition(onfinish, walkthrough);
        }
    }
} // end namespace Game.Scene.Arena

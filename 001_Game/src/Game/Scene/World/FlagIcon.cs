/*
 * Map flag for one area. UpdateData stores the area, sets the next marker, the unplayed-quest
 * badge, the hunter-task marker and the name, and starts loading the flag image. SetFocus enlarges
 * the flag. Show, Hide and Open animate scale with DOTween.
 */
using DG.Tweening;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;

namespace Game.Scene.World
{
    public class FlagIcon : ContentsView
    {
        [SerializeField] private UISprite _frame;
        [SerializeField] private UISprite _focus;
        [SerializeField] private UISprite _new;
        [SerializeField] private UISprite _next;
        [SerializeField] private UISprite _badge;
        [SerializeField] private UISprite _hunterTask;
        [SerializeField] private UILabel _count;
        [SerializeField] private UILabel _name;

        [SerializeField] private AssetImage _flag;

        private UserAreaProxy _areaProxy;
        public UserAreaProxy areaProxy
        {
            get
            {
                return _areaProxy;
            }
        }

        // Use this for initialization
        void Start ()
        {
        }

        public void UpdateData(UserAreaProxy areaProxy)
        {
            _areaProxy = areaProxy;
            SetNext(areaProxy.isNext);

            _badge.SetActive(areaProxy.HasNotPlayQuest());
            _hunterTask.SetActive(areaProxy.activeHunterTask != null);
            _name.text = areaProxy.area.name;
            _flag.Initialize(areaProxy.area.flagAssetBundleName, areaProxy.area.flagAssetName, string.Empty, string.Empty);

            // StartCoroutine needs this GameObject to be active when UpdateData is called.
            StartCoroutine(_flag.Load());
        }

        public void SetFocus(bool flag)
        {
            _focus.SetActive(flag);
            if (flag)
            {
                // This multiplies the current scale, so two SetFocus(true) calls give 1.69x.
                // SetFocus(false) resets to one rather than to the earlier scale.
                _flag.transform.localScale *= 1.3f;
            }
            else
            {
                _flag.transform.localScale = Vector3.one;
            }
        }
        public void SetNew(bool flag)
        {
            _new.SetActive(flag);
        }
        public void SetNext(bool flag)
        {
            _next.SetActive(flag);
        }

        public override void Show()
        {
            // Starts at half size and eases to full size over 0.2s with OutBack, which overshoots
            // slightly.
            transform.localScale = Vector3.one * 0.5f;
            transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
              {});
        }

        /// <summary>
        /// Shrinks to zero scale; the object stays active, and walkthrough is not used.
        /// </summary>
        public override void Hide(bool walkthrough = false)
        {
            transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
              {});
        }
        
        /// <summary>
        /// Plays the same pop-in as Show and adds a focus ring. The ring starts at 3x scale and
        /// shrinks to 1x over 0.25s after a 0.15s delay. It fades from alpha 1 to 0 over 0.1s after
        /// a 0.2s delay, so it vanishes at 0.3s, before the shrink ends at 0.4s.
        /// </summary>
        public void Open()
        {
            transform.localScale = Vector3.one * 0.5f;
            transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
              {});

            _focus.alpha = 1f;
            _focus.SetActive(true);
            _focus.transform.localScale = Vector3.one * 3f;
            _focus.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutQuad).SetDelay(.15f);
            DOTween.ToAlpha(() => _focus.color, (color) => _focus.color = color, 0f ,.1f).SetDelay(.2f);
        }
    }
}

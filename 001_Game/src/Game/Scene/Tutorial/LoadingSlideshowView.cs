/*
 * Runs a looping slideshow of serialized slides with dot indicators, advancing on tap or
 * automatically. Awake builds one dot per slide and shows the first slide. Update counts down
 * _autoPaging while no transition runs and calls OnTapped when it passes zero. OnTapped restarts
 * the ShowItem coroutine for the next slide, which fades out, swaps the content, fades in and then
 * resets the timer. Dispose fades the widget out and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using DG.Tweening;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Tutorial
{
  public class LoadingSlideshowView : InteractionView
  {
    [Serializable] public class Desc
    {
      public string name;
      public string text;
      public Texture tex;
    }

    [SerializeField] List<Desc> _slideItem;
    [SerializeField] UIWidget _dotsContainer;

    Dots _dots;
    int _itr;


    [SerializeField] UILabel _nameLabel;
    [SerializeField] UILabel _textLabel;
    [SerializeField] UITexture _tex;
    [SerializeField] TweenAlpha _nameAlpha;
    [SerializeField] TweenAlpha _textAlpha;
    [SerializeField] TweenAlpha _texAlpha;

    /// <summary>
    /// Seconds left before the next automatic page; counted down only while _transit is null.
    /// </summary>
    float _autoPaging = 6.0f;

    /// <summary>
    /// Running ShowItem coroutine, or null when idle; while it is set, the auto-paging countdown is
    /// paused.
    /// </summary>
    Coroutine _transit;

    public static LoadingSlideshowView Create()
    {
      return PrefabInstantiate.Create<LoadingSlideshowView>("Scene/Tutorial/LoadingSlideshow");
    }

    void Awake()
    {
      _dots = Dots.Create(_dotsContainer.gameObject, _slideItem.Count, _dotsContainer.depth);

      SetItem(0);
    }


    protected override void OnTapped()
    {
      if (_transit != null)
      {
        // A tap during a transition stops it and starts another from _itr, which ShowItem has
        // already advanced.
        StopCoroutine(_transit);
      }
      _transit = StartCoroutine(ShowItem(_itr + 1));
    }

    void SetItem(int itr)
    {
      _nameLabel.text = _slideItem[itr].name;
      // Turns literal backslash-n sequences in the serialized text into real line breaks.
      _textLabel.text = _slideItem[itr].text.Replace(@"\n", "\n");
      _tex.mainTexture = _slideItem[itr].tex;

      // Uses the _itr field, not the argument; ShowItem assigns _itr before calling, and Awake
      // calls with 0 while _itr is still 0.
      _dots.SetOn(_itr);
    }

    void Update()
    {
      if (_transit == null)
      {
        _autoPaging -= Time.deltaTime;

        if (_autoPaging < 0)
        {
          OnTapped();
        }
      }
    }

    IEnumerator ShowItem(int itr)
    {
      // Wraps past the end: with three slides, moving on from index 2 asks for 3 and lands on 0.
      if (_slideItem.Count <= itr)
      {
        itr = 0;
      }

      _itr = itr;
      _nameAlpha.PlayReverse();
      _textAlpha.PlayReverse();
      _texAlpha.PlayReverse();

      // Both waits use the name fade's duration, which also times the text and texture fades.
      yield return new WaitForSeconds(_nameAlpha.duration);

      SetItem(_itr);

      _nameAlpha.PlayForward();
      _textAlpha.PlayForward();
      _texAlpha.PlayForward();

      yield return new WaitForSeconds(_nameAlpha.duration);

      _autoPaging = 6.0f;
      _transit = null;
    }

    public void Dispose()
    {
      // Tweens the widget alpha from 1 to 0 over Constants.viewTransitDuration and destroys the
      // GameObject when done.
      DOTween.To(
        (float pNewValue) =>
        {
          widget.alpha = pNewValue;
        }
        , 1, 0, Constants.viewTransitDuration).OnComplete(() =>
        {
          Destroy(gameObject);
        });
    }
  }
}

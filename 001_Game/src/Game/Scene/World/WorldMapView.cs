/*
 * Builds the world map screen: one flag per area is cloned from a hidden template icon, placed at
 * the area's world coordinates, and its taps are passed to callbacks set by the owning scene. Call
 * Init once, then UpdateData, then ShowTransition. UpdateData destroys and rebuilds the flags and
 * sets the quest title and world image. ShowTransition loads the image, fades the background and
 * map in, runs the child transitions, then reveals the flags one at a time. A flag whose area is
 * still new plays its open animation and is marked as shown. HideTransition hides the flags, then
 * fades and zooms the map out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.Quest;
using Engine.Common;
using DG.Tweening;

namespace Game.Scene.World
{
  public class WorldMapView : ContentsView
  {
    [SerializeField]
    ContentsView _buttonContainer;
    
    [SerializeField]
    InteractionView _currentButton;
    
    [SerializeField]
    InteractionView _archiveButton;

    [SerializeField]
    InteractionView _worldSelectButton;

    [SerializeField]
    ContentsView _container;

    [SerializeField]
    AssetImage _worldImage;

    [SerializeField]
    UITexture _bg;

    [SerializeField]
    UITexture _map;

    [SerializeField]
    FlagIcon _flagIcon;

    [SerializeField]
    UIToggle _flagToggle;

    [SerializeField]
    UILabel _flagToggleLabel;

    [SerializeField]
    GameObject _flagContainer;

    [SerializeField]
    QuestTitleView _questTitle;

    /// <summary>
    /// Each callback is checked for null before it is called, so a tap with no callback set does
    /// nothing.
    /// </summary>
    public Action<UserAreaProxy> onTapArea;
    public Action onTapCurrentQuest;
    public Action onTapArchive;

    /// <summary>
    /// Flags created by this view; they are destroyed and the list emptied at the start of each
    /// UpdateData.
    /// </summary>
    List<FlagIcon> _flags = new List<FlagIcon>();

    void Start()
    {
    }

    public void Init()
    {
      // Handlers are added with +=, so calling Init twice would make each tap fire its callback
      // twice.
      _currentButton.tappedAction += OnGotoCurrent;
      _archiveButton.tappedAction += OnGotoArchive;

      // The world select button is disabled here and nothing in this view enables it again.
      _worldSelectButton.GetComponent<ButtonTweener>().Disable();

      _flagToggle.startsActive = true;
      _flagToggle.onChange.Add(new EventDelegate(OnToggleFlag));
      _flagToggle.value = true;
    
      // The template stays hidden and unfocused, and clones start from these settings.
      _flagIcon.SetActive(false);
      _flagIcon.SetFocus(false);
      _flagIcon.SetNew(false);
      _flagIcon.SetNext(false);
    }

    FlagIcon CreateFlag(UserAreaProxy area_proxy)
    {
      // Each clone is made active separately, because the template itself was left inactive in
      // Init.
      var flag = Instantiate(_flagIcon);
      flag.transform.ResetTo(_flagContainer.transform);
      flag.SetActive(true);
      flag.UpdateData(area_proxy);

      flag.name = _flagIcon.gameObject.name + "_" + area_proxy.areaId;

      flag.tappedAction += OnTapFlag;
      // Alpha 0 keeps a new flag invisible until ShowTransition sets it to 1.
      flag.alpha = 0;

      // The area's world_x and world_y become the local position under the flag container, with z
      // left at 0.
      flag.transform.localPosition = new Vector3((float)area_proxy.area.world_x, (float)area_proxy.area.world_y);
      return flag;
    }

    void ClearFlags()
    {
      for(int i = 0; i < _flags.Count; i++)
      {
        Destroy(_flags[i].gameObject);
      }
      _flags.Clear();
    }

    public void UpdateData(WorldMapScene.WorldMapModel worldMapModel)
    {
      if(worldMapModel == null)
      {
        Debug.LogWarning("ワールドマップを表現する情報が不足しています");
        return;
      }

      // Clearing first keeps flags from piling up when UpdateData is called more than once.
      ClearFlags();

      for(int i = 0; i < worldMapModel.userAreaProxyList.Count; i++)
      {
        UserAreaProxy areaProxy = worldMapModel.userAreaProxyList[i];
        FlagIcon flag = CreateFlag(areaProxy);
        _flags.Add(flag);

        // This only logs; the new state is used and cleared later, in ShowTransition.
        if(Singleton<UserDataProxy>.instance.userUnlock.IsNew(areaProxy.userArea))
        {
          Debug.Log("Area " + areaProxy.userArea.area_id + " is New");
        }
      }

      _questTitle.UpdateData(worldMapModel.nextQuest);

      // The current quest button is disabled when there is no next quest, and this method never
      // enables it again.
      if(worldMapModel.nextQuest == null)
      {
        _currentButton.GetComponent<ButtonTweener>().Disable();
      }

      // Only sets the asset key, for example world id 3 gives "world_3" in "worlds". The load is
      // awaited in ShowTransition.
      _worldImage.Initialize("worlds", "world_" + worldMapModel.currentWorld.world.id.ToString());
    }

    void OnToggleFlag()
    {
      for(int i = 0; i < _flags.Count; i++)
      {
        FlagIcon flag = _flags[i];
        flag.SetActive(_flagToggle.value);
      }

      // The label names the action the toggle would take: it reads "OFF" while the flags are
      // shown.
      _flagToggleLabel.text = _flagToggle.value == false ? "ON" : "OFF";
    }

    void OnTapFlag(InteractionView flag)
    {
      // The cast holds because OnTapFlag is only subscribed on FlagIcon clones in CreateFlag.
      FlagIcon flagIcon = flag as FlagIcon;
      var area_proxy = flagIcon.areaProxy;

      if(onTapArea != null)
      {
        onTapArea(area_proxy);
      }
    }

    void OnGotoCurrent(InteractionView btn)
    {
      if(onTapCurrentQuest != null)
      {
        onTapCurrentQuest();
      }
    }

    void OnGotoArchive(InteractionView btn)
    {
      if(onTapArchive != null)
      {
        onTapArchive();
      }
    }

    public override void PrepareTransition()
    {
      _bg.alpha = 0f;
      _map.alpha = 0f;
      _map.transform.localScale = Vector3.one;
      _buttonContainer.PrepareTransition();
      _container.PrepareTransition();
    }

    public override IEnumerator ShowTransition(Action onfinish = null)
    {
      // Waiting for the image load keeps the map from fading in before its texture is ready.
      yield return _worldImage.Load();
      _bg.alpha = 0f;
      _map.alpha = 0f;
      _map.transform.localScale = Vector3.one;
      // These tweens are not awaited: after a 0.15 s delay each fades to full over 0.2 s while the
      // coroutine goes on.
      DOTween.ToAlpha(() => _bg.color, color => _bg.color = color, 1f, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f);
      DOTween.ToAlpha(() => _map.color, color => _map.color = color, 1f, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f);
        
      // The button container animates in parallel; only the main container is awaited before the
      // flags appear.
      StartCoroutine(_buttonContainer.ShowTransition());
      yield return _container.ShowTransition();

      for(int i = 0; i < _flags.Count; i++)
      {
        FlagIcon flag = _flags[i];
        flag.alpha = 1.0f;

        if(Singleton<UserDataProxy>.instance.userUnlock.IsNew(flag.areaProxy.userArea))
        {
          // The area is marked as shown before it opens, so the open animation plays only on the
          // first reveal.
          Singleton<UserDataProxy>.instance.userUnlock.MarkAsShow(flag.areaProxy.userArea);
          flag.Open();
        }
        else
        {
          flag.Show();
        }

        // A 0.01 s wait between flags staggers them; each wait lasts at least one frame, so 60
        // flags take at least 60 frames.
        yield return (new WaitForSeconds(0.01f));
      }
    }

    public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
    {
      for(int i = 0; i < _flags.Count; i++)
      {
        FlagIcon flag = _flags[i];
        flag.Hide();
      }
      // Flags get 0.15 s to hide before the map fades; the coroutine then ends without waiting for
      // the tweens or the child hides.
      yield return (new WaitForSeconds(0.15f));
      DOTween.ToAlpha(() => _bg.color, color => _bg.color = color, 0, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f);
      DOTween.ToAlpha(() => _map.color, color => _map.color = color, 0, 0.4f).SetEase(Ease.Linear).SetDelay(0.15f);
      // The map grows to 2.5x over 0.5 s while it fades out over 0.4 s, which gives a zoom-out
      // effect.
      _map.transform.DOScale(Vector3.one * 2.5f, 0.5f).SetEase(Ease.InQuad).SetDelay(0.15f);
      StartCoroutine(_buttonContainer.HideTransition());
      StartCoroutine(_container.HideTransition());
    }
  }
}

/*
 * Links WorldMapView to the scene lifecycle. OnPrepare copies the current world, area and quest
 * state from UserWorldsProxy into a fresh WorldMapModel and fills in any missing values. OnLoad
 * starts the BGM, initialises the view, sets its callbacks and loads the home background. OnArrive
 * applies the arrival argument and shows the header. If the archive flag is set, it reopens the
 * archive dialog before updating the view and playing its show transition. Taps go to QuestService
 * for navigation, and the archive dialog's result decides whether the archive reopens on the next
 * arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;

using SceneTree;
using Game.Scene.World;
using Game.Scene.UI;
using Game.Scene.Quest;
using Game.Model.Proxy;

namespace Game.Scene
{
  public class WorldMapScene : SceneObject
  {
    [SerializeField]
    WorldMapView _wolrdMapView;

    /// <summary>
    /// Built fresh in OnPrepare and then read and changed by OnArrive and OnTapArea.
    /// </summary>
    WorldMapModel _worldMapModel;
        
    /// <summary>
    /// Set by an Archive arrival argument or by the dialog's isYes. OnArrive never clears it, so it
    /// stays true until a dialog result sets it to false.
    /// </summary>
    bool _showQuestArchive;

    void Start()
    {
      // Resets the view to its hidden starting state before any transition runs.
      _wolrdMapView.PrepareTransition();
    }

    public override IEnumerator OnPrepare(SceneRequest scene_request)
    {
      _worldMapModel = new WorldMapModel();
      _worldMapModel.currentWorld = UserWorldsProxy.currentWorld;
      _worldMapModel.currentArea = UserWorldsProxy.currentArea;
      _worldMapModel.nextArea = UserWorldsProxy.nextArea;
      _worldMapModel.currentQuest = UserWorldsProxy.currentQuest;
      _worldMapModel.nextQuest = UserWorldsProxy.nextQuest;
      _worldMapModel.userAreaProxyList = UserWorldsProxy.userAreaProxyList;

      // Missing values fall back in order. With no current area and no next area, both end up as
      // the first area in the list, or null if the list is empty.
      if(_worldMapModel.currentWorld == null)
      {
        _worldMapModel.currentWorld = UserWorldsProxy.userWorldProxyList.FirstOrDefault();
      }
      
      if(_worldMapModel.currentArea == null)
      {
        _worldMapModel.currentArea = _worldMapModel.userAreaProxyList.FirstOrDefault();
      }
      
      if(_worldMapModel.nextArea == null)
      {
        _worldMapModel.nextArea = _worldMapModel.currentArea;
      }
      
      yield return base.OnPrepare(scene_request);
    }

    public override IEnumerator OnLoad(SceneRequest scene_request)
    {
      Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut01_areamap", 1f, 0f);

      _wolrdMapView.Init();
      // Plain assignment replaces any earlier callbacks, unlike the += subscriptions inside Init.
      _wolrdMapView.onTapArea = OnTapArea;
      _wolrdMapView.onTapCurrentQuest = OnTapCurrentQuest;
      _wolrdMapView.onTapArchive = OnTapQuestArchive;

      yield return Singleton<HomeBackground>.instance.Load(Singleton<UserDataProxy>.instance.currentDeck);
    }

    public override IEnumerator OnArrive(SceneRequest scene_request)
    {
	    // The first argument is optional; if it is not TargetMapData or has no area, the model
	    // keeps the area from OnPrepare.
	    TargetMapData mapData = scene_request.GetArg(0) as TargetMapData;
	    
	    if(mapData != null && mapData.area != null)
	    {
	      _worldMapModel.currentArea = mapData.area;
	      
	      if(mapData.questViewType == QuestViewType.Archive)
	      {
	        _showQuestArchive = true;
	      }
	    }

	    SceneTitleView.Show("ワールドマップ");
	    SceneBackButtonView.Hide();
	    
	    SingletonBehaviour<HeaderView>.instance.SetActive(true);
	    SingletonBehaviour<FooterView>.instance.SetActive(true);
	      
	    // The dialog is pushed before UpdateData and ShowTransition, so the map builds and
	    // animates underneath it.
	    if(_showQuestArchive)
	    {
	      OnTapQuestArchive();
	    }
	    
	    _wolrdMapView.UpdateData(_worldMapModel);
	    yield return (_wolrdMapView.ShowTransition());
    }

    public override IEnumerator OnLeave(SceneRequest scene_request)
    {
      // Leaving for any path that contains "/AreaMap/" skips the hide here; ToAreaMapTransition
      // runs that hide instead.
      if(!(scene_request.toPath.Contains("/AreaMap/")))
      {
        yield return (_wolrdMapView.HideTransition());
      }
    }

    public override IEnumerator OnUnload(SceneRequest scene_request)
    {
      return (base.OnUnload(scene_request));
    }

    public override IEnumerator OnAbort(Exception e)
    {
      return (base.OnAbort(e));
    }

    public override void OnBack()
    {
      SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
    }

    public IEnumerator ToAreaMapTransition()
    {
      yield return (_wolrdMapView.HideTransition());
    }

    void OnTapArea(UserAreaProxy userAreaProxy)
    {
      // The model is updated before navigation, so it points at the tapped area.
      _worldMapModel.currentArea = userAreaProxy;
      QuestService.GotoAreaMap(userAreaProxy);
    }

    void OnTapCurrentQuest()
    {
      QuestService.GotoNextMainQuest();
    }

    void OnTapQuestArchive()
    {
      // A stored id of 0 means no selection, so the next quest is used instead. The stored id is
      // then reset to 0, so a saved selection is used only once.
      Prefs.Load();
      int selectedQuestId = Prefs.Get("SelectQuestId", 0);
      if(selectedQuestId == 0 && UserWorldsProxy.nextQuest != null)
      {
        selectedQuestId = UserWorldsProxy.nextQuest.questId;
      }
      Prefs.Set("SelectQuestId", 0);
      Prefs.Save();

      var questArchiveDialogView = QuestArchiveDialogView.Create();
      questArchiveDialogView.Init(selectedQuestId);
      SingletonBehaviour<DialogStack>.instance.PushInstance(questArchiveDialogView, result =>
      {
        // isYes decides whether the archive reopens when the scene is reached again.
        _showQuestArchive = (result as QuestArchiveDialogResult).isYes;
        var userQuestProxy = (result as QuestArchiveDialogResult).userQuestProxy;
        if(userQuestProxy != null)
        {
          // The chosen quest is saved so that the reopened dialog preselects it.
          Prefs.Set("SelectQuestId", userQuestProxy.questId);
          Prefs.Save();
          QuestService.GotoQuest((result as QuestArchiveDialogResult).userQuestProxy, QuestViewType.Archive);
        }
        // The dialog is popped whether or not a quest was chosen.
        SingletonBehaviour<DialogStack>.instance.Pop(1);
      });
    }

    public class WorldMapModel
    {
      public UserWorldProxy currentWorld;
      public UserAreaProxy currentArea;
      public UserAreaProxy nextArea;
      public UserQuestProxy currentQuest;
      public UserQuestProxy nextQuest;
      public List<UserAreaProxy> userAreaProxyList;
    }
  }
}

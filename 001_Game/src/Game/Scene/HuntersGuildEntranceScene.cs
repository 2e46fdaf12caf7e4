/*
 * Shows the hunter tasks of one area at the guild entrance. The player can swipe between areas,
 * open task details, and receive, complete or stop tasks. Two entrance views take turns: the
 * visible one slides out while the other is filled with the next area and slides in, and
 * _entranceView tracks the one on screen. OnLoad sets _hunterTasksProxyList and _currentAreaIndex
 * from the guild data, and these drive swiping and the area map jump. Each task action sends a
 * request, and its callback shows a dialog whose close refreshes the visible view and any loaded
 * area map scene from the guild data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.HuntersGuild;
using Game.Scene.Quest;
using Game.Scene.UI;
using Network.Api;
using SceneTree;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Scene
{
    public class HuntersGuildEntranceScene : SceneObject
    {
        [SerializeField]
        private UIWidget _bg = null;
        
        [SerializeField]
        private ContentsView _container = null;

        [SerializeField]
        private HuntersGuildEntranceView _entranceView1 = null;

        [SerializeField]
        private HuntersGuildEntranceView _entranceView2 = null;

        [SerializeField]
        private InteractionView _areaMapButton = null;

        /// <summary>
        /// Points at whichever of the two entrance views is currently on screen.
        /// </summary>
        private HuntersGuildEntranceView _entranceView;

        private HunterRankView _hunterRankView;

        /// <summary>
        /// Position of the shown area within _hunterTasksProxyList.
        /// </summary>
        private int _currentAreaIndex = 0;

        /// <summary>
        /// The task collection for each area in the guild data, in the order that swiping walks
        /// through them. OnLoad and UpdateData reload it.
        /// </summary>
        List<UserHunterTasksProxy> _hunterTasksProxyList;

        private void Start()
        {
            // The background starts transparent, and OnArrive fades it in only when no
            // HuntersGuild scene is loaded.
            _bg.alpha = 0.0f;

            _entranceView1.PrepareTransition();
            _entranceView2.PrepareTransition();

            if (_areaMapButton!= null)
            {
                _areaMapButton.tappedAction += view =>
                {
                    GotoAreaMap();
                };
            }
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            // Argument 0 must be a TargetMapData, and both OnPrepare and OnLoad read it.
            var args = scene_request.GetArg(0) as TargetMapData;

            // A rank view from the caller is reused. When it is null, OnArrive finds and
            // initializes one among this scene's children.
            _hunterRankView = args.hunterRankView;
            // The scene always enters on the first view, and the second view is used only after a
            // swipe.
            _entranceView = _entranceView1;
            _entranceView.PrepareTransition();
            
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            var targetMapData = scene_request.GetArg(0) as TargetMapData;
            var hunterGuildProxy = Singleton<UserDataProxy>.instance.hunterGuildProxy;

            _hunterTasksProxyList = hunterGuildProxy.GetUserHunterTasksProxyList();

            var areaId = targetMapData.area.areaId;
            // Can be -1 if the area has no task entry. GotoAreaMap then uses the view's proxy,
            // and a swipe left from -1 goes to 0.
            _currentAreaIndex = _hunterTasksProxyList.FindIndex(obj => obj.areaId == areaId);
            var userHunterTasksProxy = hunterGuildProxy.GetUserHunterTasksProxyByAreaId(areaId);
            // An area with no entry in the guild data still gets an empty collection, so the view
            // holds an area id for UpdateData and the map jump.
            if (userHunterTasksProxy == null)
            {
                userHunterTasksProxy = new UserHunterTasksProxy(areaId, null);
            }
            // Arrows appear only when there are at least two areas to swipe between.
            var showArrow = _hunterTasksProxyList.Count > 1;
            InitEntranceView( _entranceView1, userHunterTasksProxy, showArrow);


            // The second view starts empty but gets every callback, so it works once a swipe makes
            // it the visible one.
            InitEntranceView( _entranceView2, null, showArrow);

            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.SetBack(OnBack, false);
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);

            if (_hunterRankView == null)
            {
                _hunterRankView = GetComponentInChildren<HunterRankView>(true);
                _hunterRankView.SetActive(true);
                _hunterRankView.Init(Singleton<UserDataProxy>.instance.user.hunter_rank);
            }
            
            // The background fade is skipped while a HuntersGuild scene is loaded at
            // /HuntersGuild/.
            if (SingletonBehaviour<SceneProcessor>.instance.GetScene<HuntersGuildScene>("/HuntersGuild/") == null)
            {
                DOTween.ToAlpha(() => _bg.color, color => _bg.color = color, 1.0f, 0.25f);
            }
            
            // The container transition runs as a separate coroutine alongside the entrance view,
            // and arrival waits only on the entrance view.
            StartCoroutine(_container.ShowTransition());
            yield return _entranceView.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            if (SingletonBehaviour<SceneProcessor>.instance.GetScene<HuntersGuildScene>("/HuntersGuild/") == null)
            {
                DOTween.ToAlpha(() => _bg.color, color => _bg.color = color, 0.0f, 0.25f);
            }
            
            // Leaving, like arriving, waits only on the entrance view's transition.
            StartCoroutine(_container.HideTransition());
            yield return _entranceView.HideTransition();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }
        
        public override void OnBack()
        {
            SingletonBehaviour<SceneProcessor>.instance.HistoryBack();
        }

        private void InitEntranceView(HuntersGuildEntranceView entranceView, UserHunterTasksProxy hunterTasksProxy, bool showArrow)
        {
            entranceView.Init(hunterTasksProxy, showArrow);
            // Every callback refers to this scene, so both views act on whichever area is current.
            entranceView.onChange = direction =>
            {
                StartCoroutine(ChangeArea(direction));
            };
            entranceView.onGotoAreaMap = proxy =>
            {
                GotoAreaMap();
            };
            
            entranceView.onShowDetail = ShowHunterTaskDetail;
            entranceView.onReceive = proxy =>
            {
                StartCoroutine(ReceiveHunterTask(proxy));
	        };
            entranceView.onComplete = proxy =>
            {
                StartCoroutine(CompleteHunterTask(proxy));
            };
            entranceView.onStop = proxy =>
            {
                StartCoroutine(StopHunterTask(proxy));
            };
        }

        private void UpdateData()
        {
            var hunterGuildProxy = Singleton<UserDataProxy>.instance.hunterGuildProxy;
            _hunterTasksProxyList = hunterGuildProxy.GetUserHunterTasksProxyList();
            // The area id comes from the visible view rather than from _currentAreaIndex, so the
            // refresh targets what is on screen, including an area without an entry.
            var areaId = _entranceView.userHunterTasksProxy.areaId;
            var userHunterTasksProxy = hunterGuildProxy.GetUserHunterTasksProxyByAreaId(areaId);
            if (userHunterTasksProxy == null)
            {
                userHunterTasksProxy = new UserHunterTasksProxy(areaId, null);
            }
            _entranceView.UpdateData(userHunterTasksProxy);

            // A loaded area map scene is also refreshed so that it matches the new task state.
            var areaMap = SingletonBehaviour<SceneProcessor>.instance.GetScene<AreaMapScene>("/WorldMap/AreaMap/");
            if (areaMap != null)
            {
                areaMap.UpdateAreaMap();
            }
        }

        private IEnumerator ChangeArea(InteractionView.SwipeDirection direction)
        {
            UserHunterTasksProxy hunterTasksProxy;
	        
            if (direction == InteractionView.SwipeDirection.Left)
            {
                // A left swipe moves forward and wraps around. With 3 areas, index 2 goes to 0,
                // and index -1 also goes to 0.
                _currentAreaIndex = (_currentAreaIndex + 1) % _hunterTasksProxyList.Count;
                hunterTasksProxy = _hunterTasksProxyList[_currentAreaIndex];
            }
            else
            {
                _currentAreaIndex--;
                // A right swipe moves back and wraps around. With 3 areas, index 0 becomes -1 and
                // then 2, and index -1 becomes -2 and then 2.
                _currentAreaIndex = _currentAreaIndex >= 0 ? _currentAreaIndex : _hunterTasksProxyList.Count - 1;
                hunterTasksProxy = _hunterTasksProxyList[_currentAreaIndex];
            }
            
            var areaMap = SingletonBehaviour<SceneProcessor>.instance.GetScene<AreaMapScene>("/WorldMap/AreaMap/");
            if (areaMap != null)
            {
                // The area map change runs in its own coroutine and is not awaited.
                StartCoroutine(areaMap.ChangeAreaMap(hunterTasksProxy.userAreaProxy, direction));
            }
            
            // UI input stays off for the whole slide, and it is turned back on after both
            // transitions finish.
            UICameraSet.EnableUI(false);

            var pe = new ParallelExecutableTask();
            // The outgoing and incoming views get opposite transit types, so one leaves on one
            // side while the other enters from the other side.
            _entranceView.SetTransitType(direction == InteractionView.SwipeDirection.Left ? TransitType.Left : TransitType.Right);
            pe.AddTask(new CoroutineTask(_entranceView.HideTransition(), 0));
            // The views are swapped before the new one is filled, so later UpdateData, hide and
            // show calls act on the incoming view.
            _entranceView = _entranceView == _entranceView1 ? _entranceView2 : _entranceView1;
            _entranceView.SetTransitType(direction == InteractionView.SwipeDirection.Left ? TransitType.Right : TransitType.Left);
            _entranceView.Hide(false);
            _entranceView.UpdateData(hunterTasksProxy);
            pe.AddTask(new CoroutineTask(_entranceView.ShowTransition(), 0));

            // Both transitions are stepped by hand, once per frame, until the parallel task leaves
            // the Execute status.
            while (pe.status == TaskStatus.Execute)
            {
                pe.Execute();
                yield return null;
            }
            
            UICameraSet.EnableUI(true);
            yield break;
        }

        private void ShowHunterTaskDetail(UserHunterTaskProxy userHunterTaskProxy)
        {
            // A done task opens neither dialog.
            if (userHunterTaskProxy.done)
            {
                return;
            }
            
            if (userHunterTaskProxy.status == UserHunterTaskStatusType.DISABLE)
            {
                // A locked task gets a confirm dialog that states the required hunter rank and
                // offers to go to the rank-up scene. The dialog is popped after either answer.
                var premiseRank = userHunterTaskProxy.hunterTask.premise_hunter_rank;
                var message = $"ハンターランク{premiseRank}以上で請負可能です\nランクアップ画面に移動しますか？";
                SingletonBehaviour<DialogStack>.instance.PushGenericConfirm(string.Empty, message, result =>
                {
                    if (result.isYes)
                    {
                        SingletonBehaviour<SceneProcessor>.instance.Goto("/HuntersGuild/HuntersGuildRankUp");
                    }
                    SingletonBehaviour<DialogStack>.instance.Pop();
                });
            }
            else
            {
                var dialog = HunterTaskDetailDialogView.Create();
                dialog.Init(userHunterTaskProxy);

                SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, result =>
                {
                    SingletonBehaviour<DialogStack>.instance.Pop();
                    // The dialog is popped first. Yes then receives the task, and any other answer
                    // stops it.
                    if (((ConfirmDialogResult)result).isYes)
                    {
                        StartCoroutine(ReceiveHunterTask(userHunterTaskProxy));
                    }
                    else
                    {
                        StartCoroutine(StopHunterTask(userHunterTaskProxy));
                    }
                });
            }
        }
        
        private IEnumerator ReceiveHunterTask(UserHunterTaskProxy userHunterTaskProxy)
        {
	        var request = new HunterTaskReceiveRequest(userHunterTaskProxy.hunterTaskId);
	        
	        yield return Singleton<RequestProcessor>.instance.Request(request, () =>
	        {
                // Runs in the callback passed to Request. Closing the notice refreshes the view,
                // pops the notice and then jumps to the area map.
                SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty,
                    $"「{userHunterTaskProxy.name}」を\n請け負いました。",
                    _ =>
                    {
                        UpdateData();
	                    SingletonBehaviour<DialogStack>.instance.Pop();
                        GotoAreaMap();
                    });
	        });
        }
        
        private IEnumerator CompleteHunterTask(UserHunterTaskProxy userHunterTaskProxy)
        {
	        var request = new HunterTaskCompleteRequest(userHunterTaskProxy.hunterTaskId);
	        
	        yield return Singleton<RequestProcessor>.instance.Request(request, () =>
	        {
                var dialogView = HunterTaskCompleteDialogView.Create();
                dialogView.Init(userHunterTaskProxy);
                // Closing the completion dialog refreshes the view before the dialog is popped.
                SingletonBehaviour<DialogStack>.instance.PushInstance(dialogView, result =>
                {
                    UpdateData();
                    SingletonBehaviour<DialogStack>.instance.Pop();
                });
	        });
        }
        
        private IEnumerator StopHunterTask(UserHunterTaskProxy userHunterTaskProxy)
        {
	        var request = new HunterTaskStopRequest(userHunterTaskProxy.hunterTaskId);
	        
	        yield return Singleton<RequestProcessor>.instance.Request(request, () =>
	        {
                // Closing the stop notice refreshes the view and pops the notice, without the map
                // jump that receiving does.
                SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty,
                    $"「{userHunterTaskProxy.name}」を\n中断しました。",
                    _ =>
                    {
                        UpdateData();
                        SingletonBehaviour<DialogStack>.instance.Pop();
                    });
	        });
        }

        private void GotoAreaMap()
        {
	        // Falls back to the view's proxy when _currentAreaIndex is -1. See OnLoad for that case.
	        var proxy = _currentAreaIndex >= 0 ? _hunterTasksProxyList[_currentAreaIndex] : _entranceView.userHunterTasksProxy;
	        QuestService.GotoAreaMap(proxy.userAreaProxy);
        }
    }
}

/*
 * Runs the area map scene. It shows one area's map with its spots, lets the player swipe between
 * all user areas, cycles a quest-type filter that decides which spots are enabled, and routes spot
 * taps to other scenes. Two AreaMapView instances alternate, so the outgoing map can slide out
 * while the next slides in; _areaMapView points at the current one. The TargetMapData received in
 * OnPrepare is shared state: this scene updates its area, spot and quest fields and passes it
 * along when navigating.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene;
using Game.Scene.Area;
using Game.Scene.UI;
using Master;
using Master.Entity;
using SceneTree;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene
{
	public static class QuestTypeFilterExtension
	{
		/// <summary>
		/// Maps each filter to its on-screen label; unlisted values yield an empty string.
		/// </summary>
		public static string GetLabel(this QuestTypeFilter filter)
		{
			switch (filter)
			{
				case QuestTypeFilter.MAIN:
					return "メイン";
				case QuestTypeFilter.SP:
					return "遺跡";
				case QuestTypeFilter.CHARA:
					return "キャラ";
				case QuestTypeFilter.HUNTER_TASK:
					return "依頼";
				case QuestTypeFilter.EVENT:
					return "イベント";
				case QuestTypeFilter.ALL:
					return "すべて";
				default:
					return string.Empty;
			}
		}
	}

	public class AreaMapScene : SceneObject
	{
		[SerializeField]
		private ContentsView _filterContainer = null;
		[SerializeField]
		private InteractionView _filterButton = null;
		[SerializeField]
		private UILabel _filterName = null;

		[SerializeField]
		private AreaMapView _areaMapView1 = null;
		[SerializeField]
		private AreaMapView _areaMapView2 = null;

		/// <summary>
		/// Starts at the enum's zero value and advances one step per filter-button tap.
		/// </summary>
		private QuestTypeFilter _filter;

		private AreaMapView _areaMapView = null;
		private TargetMapData _targetMapData = null;
		private int _currentAreaIndex = 0;
		private List<UserAreaProxy> _areaProxyList = null;

		private SceneRequest _prevSceneRequest = null;

		/// <summary>
		/// Quest types each filter asks the spot icons for; ALL takes every QuestType value.
		/// OnFilterChanged cycles through every QuestTypeFilter value and indexes both this table
		/// and _spotActivateFilter, so each value needs an entry in both or the lookup throws.
		/// </summary>
		private static Dictionary<QuestTypeFilter, QuestType[]> _areaMapFilter = new Dictionary<QuestTypeFilter, QuestType[]>()
		{
			{ QuestTypeFilter.MAIN, new [] { QuestType.MAIN_STORY, QuestType.MAIN_BATTLE, }},
			{ QuestTypeFilter.SP, new [] { QuestType.ENHANCE, QuestType.EVOLVE, QuestType.SPIRIT, QuestType.GODS, QuestType.MATERIAL, }},
			{ QuestTypeFilter.CHARA, new [] { QuestType.CHARA_STORY, QuestType.CHARA_BATTLE, }},
			{ QuestTypeFilter.HUNTER_TASK, new [] { QuestType.HUNTER_TASK_STORY, QuestType.HUNTER_TASK_BATTLE }},
			{ QuestTypeFilter.EVENT, new [] { QuestType.ADVENT, QuestType.EVENT, QuestType.FREE, }},
			{ QuestTypeFilter.ALL, Enum.GetValues(typeof(QuestType)) as QuestType[] }
		};

		/// <summary>
		/// Spots enabled by a filter even without matching quests: dungeons for SP, guilds for
		/// HUNTER_TASK, any non-quest spot for ALL, and none for MAIN and CHARA. The EVENT entry
		/// ignores the spot and enables every spot while the current arena has a positive ranking
		/// reward id.
		/// </summary>
		private static Dictionary<QuestTypeFilter, Predicate<UserAreaSpotProxy>> _spotActivateFilter = new Dictionary<QuestTypeFilter, Predicate<UserAreaSpotProxy>>()
		{
			{ QuestTypeFilter.MAIN, _ => false },
			{ QuestTypeFilter.SP, _ =>_.type == AreaSpotType.DUNGEON },
			{ QuestTypeFilter.CHARA, _ => false },
			{ QuestTypeFilter.HUNTER_TASK, _ =>_.type == AreaSpotType.GUILD },
			{ QuestTypeFilter.EVENT, _ =>
				{
					var current_arena = ArenaSpecs.currentArena;
					if (0 < current_arena.ranking_reward_id) return true;
					return false;
				}
			},
			{ QuestTypeFilter.ALL, _ =>_.type != AreaSpotType.QUEST }
		};

		private void Start()
		{
			// Both maps stay invisible until a transition shows one.
			_areaMapView1.alpha = 0f;
			_areaMapView2.alpha = 0f;
			_filterContainer.PrepareTransition();
		}

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			// Arg 0 must be a TargetMapData, because every later step dereferences it.
			_targetMapData = scene_request.GetArg(0) as TargetMapData;
			_targetMapData.filterContainer = _filterContainer;

			// View 1 is shown first. Both views share the same tap and swipe handlers, so
			// whichever view is current reacts.
			_areaMapView = _areaMapView1;
			_areaMapView1.Init();
			_areaMapView1.onTapAreaSpot = OnTapAreaSpot;
			_areaMapView1.onSwipe = OnChangeAreaMap;

			_areaMapView2.Init();
			_areaMapView2.onTapAreaSpot = OnTapAreaSpot;
			_areaMapView2.onSwipe = OnChangeAreaMap;

			_filterButton.tappedAction += OnFilterChanged;

			_filterName.text = _filter.GetLabel();

			yield break;
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			_areaProxyList = UserWorldsProxy.userAreaProxyList;
			// FindIndex gives -1 when the target area is not in the list. A later swipe then lands
			// on index 0 for a left swipe, or on the last area for a right swipe.
			_currentAreaIndex = _areaProxyList.FindIndex(area => area.areaId == _targetMapData.area.areaId);

			var assets = new List<string> {
				"area_" + _targetMapData.area.areaId,
			};
			// The area's asset bundle must be downloaded before LoadImage. On failure the
			// installer's error handling takes over, and no map or transition is shown.
			yield return DownloadView.Download(assets);

			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
				yield break;
			}


			yield return _areaMapView.LoadImage(_targetMapData.area.areaId);
			UpdateAreaMap();

			// When coming from the world map, its transition to this map finishes first, followed
			// by a 0.1 s pause, before this map arrives.
			if (scene_request.fromPath.Contains("/WorldMap/"))
			{
				var worldMap = SingletonBehaviour<SceneProcessor>.instance.GetScene<WorldMapScene>("/WorldMap/");
				if (worldMap != null)
				{
					yield return worldMap.ToAreaMapTransition();
					yield return new WaitForSeconds(0.1f);
				}
			}

			// The map and filter transitions run concurrently and are not awaited, so OnLoad
			// returns as soon as they start.
			StartCoroutine(_areaMapView.ArriveTransition());
			StartCoroutine(_filterContainer.ShowTransition());
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			SceneTitleView.Show(_targetMapData.area.area.name);
			SceneBackButtonView.SetBack(OnBack);
			SingletonBehaviour<HeaderView>.instance.SetActive(true);
			SingletonBehaviour<FooterView>.instance.SetActive(true);
			// Kept so OnBack can tell whether the scene was entered from the Hunters Guild.
			_prevSceneRequest = scene_request;
			yield break;
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			// Slides the map out to the right when moving up the tree or to any path other than
			// the world map; otherwise the map is left in place.
			if (scene_request.firstRouting.isUp || !scene_request.toPath.Contains("/WorldMap/"))
			{
				StartCoroutine(_filterContainer.HideTransition(null));
				_areaMapView.SetTransitType(TransitType.Right);
				yield return _areaMapView.LeaveTransition();
			}
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			// Destinations containing Stage leave the map untouched; other destinations that are
			// not the world map play the leave transition.
			if (scene_request.toPath.Contains("Stage")) yield break;
			if (!scene_request.toPath.Contains("/WorldMap/"))
			{
				StartCoroutine(_filterContainer.HideTransition(null, false));
				yield return _areaMapView.LeaveTransition();
			}
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		public override void OnBack()
		{
			// Returns to the guild entrance when the scene was entered from the Hunters Guild, and
			// otherwise to the parent path, passing the shared data either way.
			if (_prevSceneRequest != null && _prevSceneRequest.fromPath.Contains("/HuntersGuild/"))
			{
				SingletonBehaviour<SceneProcessor>.instance.Goto("/HuntersGuild/HuntersGuildSelect/HuntersGuildEntrance", _targetMapData);
			}
			else
			{
				SingletonBehaviour<SceneProcessor>.instance.Goto("..", _targetMapData);
			}
		}

		public void UpdateAreaMap()
		{
			_areaMapView.UpdateData(_targetMapData.area);
			// Applies the current filter's quest types and spot predicate to the visible map.
			_areaMapView.UpdateAreaSpots(_areaMapFilter[_filter], _spotActivateFilter[_filter]);
		}

		private void OnFilterChanged(InteractionView obj)
		{
			// Steps to the next enum value and wraps around, which assumes the values run from 0
			// to N-1. For example, with six values, value 5 becomes (5 + 1) % 6 = 0.
			_filter = (QuestTypeFilter)(((int)_filter + 1) % Enum.GetValues(typeof(QuestTypeFilter)).Length);
			_filterName.text = _filter.GetLabel();
			_areaMapView.UpdateAreaSpots(_areaMapFilter[_filter], _spotActivateFilter[_filter]);
			// Listeners registered on the shared data receive the new quest types; a null callback
			// is skipped.
			_targetMapData.onChangeQuestTypeFilter?.Invoke(_areaMapFilter[_filter]);
		}

		private void OnTapAreaSpot(UserAreaSpotProxy areaSpotProxy)
		{
			// The previous quest choice is cleared and the tapped spot recorded before navigating.
			// Dungeon navigation carries no data, and spot types not listed here do not navigate.
			_targetMapData.quest = null;
			_targetMapData.areaSpot = areaSpotProxy;
			if (areaSpotProxy.type == AreaSpotType.GUILD)
			{
				SingletonBehaviour<SceneProcessor>.instance.Goto("./HuntersGuildEntrance", _targetMapData);
			}
			else if (areaSpotProxy.type == AreaSpotType.ARENA)
			{
				SingletonBehaviour<SceneProcessor>.instance.Goto("/Arena", _targetMapData);
			}
			else if (areaSpotProxy.type == AreaSpotType.DUNGEON)
			{
				SingletonBehaviour<SceneProcessor>.instance.Goto("/Dungeon");
			}
			else if (areaSpotProxy.type == AreaSpotType.QUEST)
			{
				SingletonBehaviour<SceneProcessor>.instance.Goto("./QuestSelect", _targetMapData);
			}
		}

		private void OnChangeAreaMap(InteractionView.SwipeDirection direction)
		{
			// With zero or one area there is nothing to swipe to.
			if (_areaProxyList.Count <= 1) return;
			UserAreaProxy nextAreaProxy;
			if (direction == InteractionView.SwipeDirection.Left)
			{
				// A left swipe advances and wraps: with 3 areas, index 2 goes to 0. A right swipe
				// from 0 goes to -1 and wraps to 2.
				_currentAreaIndex = (_currentAreaIndex + 1) % _areaProxyList.Count;
				nextAreaProxy = _areaProxyList[_currentAreaIndex];
			}
			else
			{
				_currentAreaIndex -= 1;
				_currentAreaIndex = _currentAreaIndex >= 0 ? _currentAreaIndex : _areaProxyList.Count - 1;
				nextAreaProxy = _areaProxyList[_currentAreaIndex];
			}
			StartCoroutine(ChangeAreaMap(nextAreaProxy, direction));
		}

		public IEnumerator ChangeAreaMap(UserAreaProxy areaProxy, InteractionView.SwipeDirection direction)
		{
			// The target area and title change before the download, so they already show the new
			// area while it loads.
			_targetMapData.area = areaProxy;

			SceneTitleView.Show(_targetMapData.area.area.name);

			// Input stays off for the whole swap and is re-enabled on both the error exit and the
			// normal exit.
			UICameraSet.EnableUI(false);

			var pe = new Engine.Common.ParallelExecutableTask();
			// A left swipe sends the old map out to the left and brings the new one in from the
			// right; a right swipe mirrors this.
			_areaMapView.SetTransitType(direction == InteractionView.SwipeDirection.Left ? TransitType.Left : TransitType.Right);
			pe.AddTask(new Engine.Platforms.Unity.CoroutineTask(_areaMapView.HideTransition(null, false)));

			// Switches the current view to the idle one and hides it at once, so it can slide in
			// from its start side.
			_areaMapView = _areaMapView != _areaMapView1 ? _areaMapView1 : _areaMapView2;
			_areaMapView.SetTransitType(direction == InteractionView.SwipeDirection.Left ? TransitType.Right : TransitType.Left);
			_areaMapView.Hide(false);

			var assets = new List<string> {
				"area_" + _targetMapData.area.areaId,
			};
			yield return DownloadView.Download(assets);

			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
				UICameraSet.EnableUI(true);
				yield break;
			}

			// UpdateAreaMap now targets the swapped-in view.
			yield return _areaMapView.LoadImage(_targetMapData.area.areaId);
			UpdateAreaMap();
			pe.AddTask(new Engine.Platforms.Unity.CoroutineTask(_areaMapView.ShowTransition()));

			// Drives the hide and show coroutines one step per frame until the parallel task
			// leaves the Execute state.
			while (pe.status == TaskStatus.Execute)
			{
				pe.Execute();
				yield return null;
			}

			UICameraSet.EnableUI(true);
		}
	}
}

/*
 * Fills a cached scroll list with treasure cells and plays their reveal animations in a staggered
 * sequence. Init binds each TreasureProxy to a DungeonClearTresureListCell. Play merges every
 * instantiated cell's ShowTween into one DOTween sequence, and Stop kills that sequence after
 * completing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;

namespace Game.Scene.Dungeon{
	public class DungeonClearTresureListView : BaseBehaviour {

		[SerializeField] CachedListScroll _scroll;
		 
		ICachedListHandler<TreasureProxy> _scrollHandler;
		Sequence _showSequesce;

		public void Init(List<TreasureProxy> tresureList){
			_scrollHandler = _scroll.Initialize(
				tresureList,
				(InteractionView view, TreasureProxy drop) => {
					var tresureView = view as DungeonClearTresureListCell;
					tresureView.Init(drop);
				},
				string.Empty
			).OnTapAction(
				(InteractionView view, TreasureProxy drop) => {
				}
			);
		}

		public IEnumerator Play(){
			var seq = DOTween.Sequence();
			foreach(DungeonClearTresureListCell view in _scroll.itemInstanceList.Values){
				// Each tween starts 0.05s after the previous one, based on its position in the
				// instance list; the cell at index 3 starts at 0.15s.
				seq.Insert(0.05f * new List<InteractionView>(_scroll.itemInstanceList.Values).IndexOf(view), view.ShowTween());
			}
			_showSequesce = seq;
			_showSequesce.Play();
			// The coroutine ends at once while the sequence keeps playing on its own.
			yield break;
		}

		public void Stop(){
			if(_showSequesce != null){
				// Kill(true) completes the tweens before killing them, so the cells are left in
				// their final revealed state.
				_showSequesce.Kill(true);
			}
		}
	}
}

/*
 * A result page that hosts the treasure list. Init passes the treasure list on to it.
 * ShowTransition runs the base transition, waits half a second, then starts the list's staggered
 * reveal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using Game.Model.Proxy;
using Network.Api;

namespace Game.Scene.Dungeon{
	public class DungeonClearTresureResultView : ContentsView {

		[SerializeField] DungeonClearTresureListView _tresureListView;

		public void Init(List<TreasureProxy> tresureList)
		{
			//宝箱
			if (_tresureListView != null){
				_tresureListView.Init(tresureList);
			}
		}

        public override IEnumerator ShowTransition(Action onfinish = null)
        {
            yield return base.ShowTransition(onfinish);

			yield return new WaitForSeconds(0.5f);
			// Play returns immediately, so this transition finishes while the cells are still
			// animating.
			yield return _tresureListView.Play();
        }
	}
}

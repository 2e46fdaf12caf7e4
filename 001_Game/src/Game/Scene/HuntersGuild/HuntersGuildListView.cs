/*
 * Scrolling list of per-area task sets, built on a CachedListScroll. Init hands the list and a
 * cell setup delegate to the scroll and keeps the handler it returns. UpdateData reuses that
 * handler, so it only refreshes rows after Init has run. A null list is replaced by an empty one
 * on both paths.
 */
using System;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HuntersGuildListView : ContentsView
	{
		[SerializeField]
		private CachedListScroll _scroll;
		private ICachedListHandler<UserHunterTasksProxy> _scrollHandler;
		private List<UserHunterTasksProxy> _userHunterTasksProxyList;
		
		public void Init(List<UserHunterTasksProxy> userHunterTasksProxyList, System.Action<InteractionView, UserHunterTasksProxy> onTapCell)
		{
			this._userHunterTasksProxyList = userHunterTasksProxyList;
			if (this._userHunterTasksProxyList == null)
			{
				this._userHunterTasksProxyList = new List<UserHunterTasksProxy>();
			}

			this._scrollHandler = this._scroll.Initialize(this._userHunterTasksProxyList,
				(InteractionView view, UserHunterTasksProxy userQuestProxy) =>
				{
					// Cells arrive as InteractionView and are cast here; the same tap callback is
					// given to each cell and to the handler.
					var cell = view as HuntersGuildListCell;
					cell.Init(userQuestProxy, onTapCell);
					cell.Active();
				}, string.Empty);
			this._scrollHandler.OnTapAction(onTapCell);
		}

		public void UpdateData(List<UserHunterTasksProxy> userHunterTasksProxyList)
		{
			this._userHunterTasksProxyList = userHunterTasksProxyList;
			if (this._userHunterTasksProxyList == null)
			{
				this._userHunterTasksProxyList = new List<UserHunterTasksProxy>();
			}
			if (this._scrollHandler != null)
			{
				// Resets the scroll position to ratio 0 before the rows are reordered to the new
				// list.
				this._scrollHandler.ScrollByRatio(0f);
				this._scrollHandler.Reorder(this._userHunterTasksProxyList);
			}
		}
	}
}

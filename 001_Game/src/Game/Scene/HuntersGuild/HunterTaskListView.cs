/*
 * Binds one area's hunter task collection to a cached list scroll. Each recycled cell receives its
 * task and the detail and complete callbacks that were passed to Init. UpdateData swaps in a new
 * collection, scrolls to the top and reorders the cells. A null collection makes either method
 * return early. If the first Init gets null, no handler is created, and later UpdateData calls
 * have no scroll to update.
 */
using System;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Quest;
using Network.Api;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
    public class HunterTaskListView : InteractionView
    {
        [SerializeField]
        private CachedListScroll _scroll = null;

	    private ICachedListHandler<UserHunterTaskProxy> _scrollHandler;

        private UserHunterTasksProxy _userHunterTasksProxy;

        public void Init(UserHunterTasksProxy userHunterTasksProxy, Action<InteractionView, UserHunterTaskProxy> onTapCell, 
            Action<InteractionView, UserHunterTaskProxy> onTapDetail, Action<InteractionView, UserHunterTaskProxy> onTapComplete)
        {
            _userHunterTasksProxy = userHunterTasksProxy;

            if (_userHunterTasksProxy == null)
            {
                return;
            }
            
            _scrollHandler = _scroll.Initialize(_userHunterTasksProxy.userHunterTaskList, (view, userHunterTaskProxy) =>
            {
                // The scroll's cell prefab must be a HunterTaskListCell, because the as-cast gives
                // null for any other view type.
                var cell = view as HunterTaskListCell;
                cell.Init(userHunterTaskProxy);
                // The callbacks are set on every bind because the same cell is reused for
                // different tasks.
                cell.onTapDetail = onTapDetail;
                cell.onTapComplete = onTapComplete;

                cell.Active();

                // Each cell gets the same inputTransfer as this list view.
                cell.inputTransfer = inputTransfer;

            }, string.Empty);

            _scrollHandler.OnTapAction(onTapCell);
        }

        public void UpdateData(UserHunterTasksProxy userHunterTasksProxy)
        {
            _userHunterTasksProxy = userHunterTasksProxy;
            
            if (_userHunterTasksProxy == null)
            {
                return;
            }
            
            if (_scrollHandler != null)
            {
                _scrollHandler.ScrollByRatio(0);
                _scrollHandler.Reorder(_userHunterTasksProxy.userHunterTaskList);
            }
        }
    }
}

/*
 * Shows a scrolling list of quest entries through a cached list scroll. Init binds the list once,
 * fills each recycled cell as it comes into view and registers the tap callback. UpdateData later
 * swaps in a new list, moves the scroll to the top and reorders the cells. Both paths replace a
 * null list with an empty one, and UpdateData leaves the scroll untouched until Init has created
 * the handler.
 */
using System;
using System.Collections.Generic;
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
    public class HunterTaskHistoryView : InteractionView
    {
        [SerializeField]
        private CachedListScroll _scroll = null;
        
        private ICachedListHandler<UserQuestProxy> _scrollHandler;

        private List<UserQuestProxy> _userQuestProxyList;

        public void Init(List<UserQuestProxy> questProxyList, Action<InteractionView, UserQuestProxy> onTapCell)
        {
            _userQuestProxyList = questProxyList;
            
            if (_userQuestProxyList == null)
            {
                _userQuestProxyList = new List<UserQuestProxy>();
            }
            
            _scrollHandler = _scroll.Initialize(_userQuestProxyList, (view, userQuestProxy) =>
            {
                // The scroll's cell prefab must be a HunterTaskHistoryCell, because the as-cast
                // gives null for any other view type.
                var cell = view as HunterTaskHistoryCell;
                cell.Init(userQuestProxy);
                cell.Active();
            }, string.Empty);

            _scrollHandler.OnTapAction(onTapCell);
        }

        public void UpdateData(List<UserQuestProxy> questProxyList)
        {
            _userQuestProxyList = questProxyList;
            
            if (_userQuestProxyList == null)
            {
                _userQuestProxyList = new List<UserQuestProxy>();
            }
            
            if (_scrollHandler != null)
            {
                // The scroll returns to the top before the reorder, so the new list is shown from
                // its first entry.
                _scrollHandler.ScrollByRatio(0);
                _scrollHandler.Reorder(_userQuestProxyList);
            }
        }
    }
}

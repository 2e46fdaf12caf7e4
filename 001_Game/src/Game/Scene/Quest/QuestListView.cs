/*
 * Hosts a cached scrolling list of quest rows and routes their taps. Init binds the proxy list to
 * CachedListScroll with a callback that fills each QuestListCell as a group header or a quest row,
 * wires its detail button, starts its banner-driven fade-in and returns the scroll handler. Cell
 * taps go either to the group handler or, once QuestService.CheckCondition passes, to the quest
 * handler. UpdateData swaps in a new list on the same scroll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Quest
{
    public class QuestListView : ContentsView
    {
        [SerializeField]
        CachedListScroll _scroll;
        ICachedListHandler<UserQuestProxy> _scrollHandler;
        List<UserQuestProxy> _userQuestProxyList;
        Action<InteractionView, UserQuestProxy> _onTapCell;
        Action<InteractionView, UserQuestProxy> _onTapGroupCell;

        /// <summary>
        /// A null list becomes an empty one, so the scroll always gets a list. Both group rendering
        /// and group taps depend on onTapGroupCell being passed.
        /// </summary>
        public ICachedListHandler<UserQuestProxy> Init(List<UserQuestProxy> questProxyList, Action<InteractionView, UserQuestProxy> onTapCell, Action<InteractionView, UserQuestProxy> onTapGroupCell = null)
        {
            _userQuestProxyList = questProxyList;
            _onTapCell = onTapCell;
            _onTapGroupCell = onTapGroupCell;

            if (_userQuestProxyList == null)
            {
                _userQuestProxyList = new List<UserQuestProxy>();
            }

            _scrollHandler = _scroll.Initialize(_userQuestProxyList,
                (view, userQuestProxy) => {
                    var cell = view as QuestListCell;
                    // A group parent is drawn as a group only when a group tap handler exists;
                    // otherwise it is drawn as an ordinary quest row.
                    if (userQuestProxy.isGroupParent && _onTapGroupCell != null)
                    {
                        cell.InitAsGroup(userQuestProxy);
                    }
                    else
                    {
                        cell.Init(userQuestProxy);
                    }
                    cell.onTapDetail = OnTapQuestDetail;
                    cell.Active();

                    // Joins the view name, the scroll source name and the quest id; for example,
                    // view List, source Cell and quest 1001 give List_Cell_1001.
                    cell.name = this.name + "_" + _scroll.src.name + "_" + userQuestProxy.questId;

                    // A newly unlocked quest is marked as shown before its slide-in Play, so that
                    // animation runs once; other quests only fade in. Either way the cell stays at
                    // alpha 0 until its banner has loaded or failed.
                    if (UserDataProxy.instance.userUnlock.IsNew(userQuestProxy.userQuest))
                    {
                        UserDataProxy.instance.userUnlock.MarkAsShow(userQuestProxy.userQuest);
                        cell.alpha = 0f;
                        cell.LoadBanner(() => { cell.Play(); });
                    }
                    else
                    {
                        cell.alpha = 0f;
                        cell.LoadBanner(() => { cell.Show(); });
                    }
                }).OnPressAction((arg1, arg2) => {
                    Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch);
                });
            _scrollHandler.OnTapAction(OnTapQuestCell);

            return _scrollHandler;
        }

        public void UpdateData(List<UserQuestProxy> questProxyList)
        {
            _userQuestProxyList = questProxyList;

            if (_userQuestProxyList == null)
            {
                _userQuestProxyList = new List<UserQuestProxy>();
            }

            // Before Init the handler is null, so only the stored list changes. Otherwise the
            // scroll goes back to the top before the rows are rebuilt from the new list.
            if (_scrollHandler != null)
            {
                _scrollHandler.ScrollByRatio(0);
                _scrollHandler.Reorder(_userQuestProxyList);
            }
        }

        void OnTapQuestCell(InteractionView btn, UserQuestProxy userQuestProxy)
        {
            // Chooses the group path by hasGroupUserQuest, not isGroupParent. Quest taps pass
            // through an asynchronous condition check and reach onTapCell only when it reports
            // true.
            if (_onTapGroupCell != null && userQuestProxy.hasGroupUserQuest)
            {
                _onTapGroupCell(btn, userQuestProxy);
            }
            else
            {
                QuestService.CheckCondition(userQuestProxy, (bool result) => {
                    if (result && _onTapCell != null)
                    {
                        _onTapCell(btn, userQuestProxy);
                    }
                });
            }
        }

        /// <summary>
        /// Pushes the detail dialog onto the dialog stack and ignores its result.
        /// </summary>
        void OnTapQuestDetail(InteractionView btn, UserQuestProxy userQuestProxy)
        {
            var dialog = QuestDetailDialogView.Create(userQuestProxy);
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, result => {
            });
        }

        public void ScrollByRatio(float ratio)
        {
            _scrollHandler.ScrollByRatio(ratio);
        }

        public void ScrollByItemIndex(int index)
        {
            _scrollHandler.ScrollByItemIndex(index);
        }

        /// <summary>
        /// Plays the entrance for each new quest among the created cells in sorted order, marking
        /// each one as shown. It yields one frame per cell, so the animations start one after
        /// another.
        /// </summary>
        public IEnumerator Play()
        {
            foreach(InteractionView item in _scrollHandler.SortedItemList())
            {
                var cell = item as QuestListCell;
                if (UserDataProxy.instance.userUnlock.IsNew(cell.userQuestProxy.userQuest))
                {
                    UserDataProxy.instance.userUnlock.MarkAsShow(cell.userQuestProxy.userQuest);
                    cell.Play();
                }

                yield return null;
            }
        }
    }
}

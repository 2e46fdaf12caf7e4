/*
 * Tier reward screen: the player's status panel above a list of every tier's rewards, scrolled to
 * the player's tier with that cell highlighted.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaTierRewardView : ContentsView
    {
        [SerializeField]
        private GameObject _statusViewContainer;

        [SerializeField]
        private ArenaTierRewardListView _tierRewardListView;

        private ICachedListHandler<ArenaDatumProxy> _handler;

        private ArenaStatusView _statusView;

        void Start()
        {
            
        }

        public void Init(UserArenaProxy userArenaProxy)
        {
            _statusView = ArenaStatusView.Create(_statusViewContainer.gameObject);

            _statusView.UpdateData(userArenaProxy);

            var items = new List<ArenaDatumProxy>();

            // The list runs on its own new TaskExecutor; the first callback highlights a cell when
            // its tier equals the player's.
            _handler = _tierRewardListView.Init(new TaskExecutor(), userArenaProxy.arenaDatumProxyList, (cell) => {

                cell.SetFocus(cell.model.tier == userArenaProxy.tier);

            }, (cell) => {



            }, string.Empty);

            // The player's tier's index in the same list is used to scroll that item into view.
            var position = userArenaProxy.arenaDatumProxyList.FindIndex(obj => obj.tier == userArenaProxy.tier);

            _handler.ScrollByPosition(_handler.ItemBottom(position));
        }
    }
}

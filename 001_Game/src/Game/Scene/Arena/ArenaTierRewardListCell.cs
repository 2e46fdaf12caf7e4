/*
 * List cell for one arena tier, showing its name, point threshold, icon and up to three rewards,
 * with a highlight that can be toggled. Initialize stores the proxy, fades the icon in once its
 * texture loads, and hands the rewards to UpdateReward. UpdateReward makes three copies of the
 * template reward view once, then shows or hides them according to the reward list.
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaTierRewardListCell : InteractionView, IInventoryIconView<ArenaDatumProxy>
    {
        /// <summary>
        /// Number of reward slots cloned; rewards past this count are not shown.
        /// </summary>
        private const int _rewardCount = 3;

        [SerializeField]
        private UILabel _tier;

        [SerializeField]
        private UILabel _point;

        [SerializeField]
        private UIWidget _focus;

        [SerializeField]
        private AssetImage _icon;

        [SerializeField]
        private UIGrid _grid;

        /// <summary>
        /// Template only: it is hidden in Start and cloned for the real slots.
        /// </summary>
        [SerializeField]
        private ArenaRewardView _rewardView;

        private List<ArenaRewardView> _rewardViewList = new List<ArenaRewardView>();

        public ArenaDatumProxy model { get; set; }

        void Start()
        {
            _rewardView.SetActive(false);
        }

        /// <summary>
        /// te is not used by this method.
        /// </summary>
        public void Initialize(ArenaDatumProxy proxy, TaskExecutor te = null)
        {
            model = proxy;

            if (_tier != null)
            {
                _tier.text = proxy.tierName;
            }

            if (_point != null)
            {
                _point.text = proxy.arenaDatum.points.ToString() + "以上";
            }

            // The icon starts invisible and fades to full alpha over 0.1 s when the texture
            // arrives, hiding the load.
            _icon.texture.alpha = 0;

            _icon.Initialize(proxy.iconAssetBundleName, proxy.iconAssetName, string.Empty, string.Empty, (texture) => {

                DOTween.To(() => _icon.texture.alpha, a => _icon.texture.alpha = a, 1, 0.1f)
                .SetEase(Ease.Linear);
            },
            null);

            // Loading runs as a coroutine on this cell, so it stops if the cell is disabled.
            StartCoroutine(_icon.Load());

            UpdateReward(proxy.inventoriesProxy.inventoryList);
        }

        private void UpdateReward(List<InventoryProxy> inventoryList)
        {
            // With a missing template or grid, or a null or empty list, any existing slots are
            // hidden and nothing is created.
            if (_rewardView == null || _grid == null || inventoryList.IsNullOrEmpty())
            {
                foreach(var view in _rewardViewList)
                {
                    view.SetActive(false);
                }
                return;
            }

            // On the first call the list is empty, so three clones are made under the grid; later
            // calls reuse them.
            if (_rewardViewList.Count != _rewardCount)
            {
                for (int i = 0; i < _rewardCount; i++)
                {
                    var rewardView = Instantiate(_rewardView);

                    rewardView.transform.ResetTo(_grid);

                    rewardView.SetActive(true);

                    _rewardViewList.Add(rewardView);
                }
            }

            // Slots past the reward count are hidden: 2 rewards show slots 0 and 1 and hide slot
            // 2.
            for(int i = 0; i < _rewardViewList.Count; i++)
            {
                var view = _rewardViewList[i];

                if(i >= inventoryList.Count)
                {
                    view.SetActive(false);
                    continue;
                }

                var inventory = inventoryList[i];

                view.SetActive(true);

                view.UpdateData(inventory);
            }

            // Re-laid out after visibility changes so the visible slots sit together.
            _grid.Reposition();
        }

        public void SetFocus(bool focus)
        {
            _focus.SetActive(focus);
        }
    }
}

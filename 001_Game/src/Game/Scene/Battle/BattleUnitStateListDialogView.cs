/*
 * Shows a battle dialog with two tabs of unit state cells and rebuilds one scrolling list whenever
 * the tab changes. Create loads the prefab from Resources and instantiates it. Init must run next:
 * it stores both lists and wires the tab group and the close button. OnTab picks a list by tab
 * index, rebinds the scroll to it and shows the empty-state label when that list has no entries.
 * The close button and the back action both end in Submit with a true confirm result.
 */
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Battle
{
    /// <summary>
    /// バトル中のユニット状態一覧ダイアログ
    /// </summary>
	public class BattleUnitStateListDialogView : DialogView
	{
        [SerializeField] private TabButtonGroup _tab = default;
        [SerializeField] private CachedListScroll _scroll = default;
        [SerializeField] private InteractionView _closeButton = default;
        [SerializeField] private UILabel _empty = default;

        private ICachedListHandler<BattleUnitStateCellData> _scrollHandler;
        private List<BattleUnitStateCellData> _list1;
        private List<BattleUnitStateCellData> _list2;
        /// <summary>
        /// Index of the tab last chosen; reset to 0 by Init.
        /// </summary>
        private int _recentTab;

        public static BattleUnitStateListDialogView Create()
        {
            var prefab = Resources.Load<BattleUnitStateListDialogView>("Scene/Battle/BattleUnitStateListDialogView");
            var instance = Instantiate(prefab);
            return instance;
        }

        /// <summary>
        /// Call after Create and before any tab callback, because OnTab reads _list1 and _list2 and
        /// neither is set anywhere else.
        /// </summary>
        public void Init(List<BattleUnitStateCellData> instantStates, List<BattleUnitStateCellData> continuousStates)
        {
            _recentTab = 0;
            // The lists are stored as given, and both must be non-null because OnTab reads
            // list.Count.
            _list1 = instantStates;
            _list2 = continuousStates;

            _tab.Initialize(OnTab, _recentTab);
            _closeButton.tappedAction += OnYes;
        }

        private void OnTab(int index)
        {
            _recentTab = index;
            List<BattleUnitStateCellData> list = null;
            // Only indexes 0 and 1 select a list; any other index leaves list null, so the tab
            // group must offer exactly these two tabs.
            switch (index)
            {
                case 0:
                    list = _list1;
                    _empty.text = "強化/弱体　なし"; //※長さ調整のためあえて全角
                    break;


                case 1:
                    list = _list2;
                    _empty.text = "状態変化/異常　なし";
                    break;
            }

            // Each tab switch builds the scroll again from the chosen list and keeps the new
            // handler. The cell callback casts each view to BattleUnitStateCell and passes it its
            // row data.
            _scrollHandler = _scroll.Initialize(list, (view, arg) =>
            {
                var cell = view as BattleUnitStateCell;
                cell.Init(arg);
            }, string.Empty)
            .OnTapAction(OnTapCell);

            _empty.enabled = list.Count == 0;
        }

        private void OnTapCell(InteractionView btn, BattleUnitStateCellData item)
        {
        }

        /// <summary>
        /// 「はい」ボタンのコールバック
        /// </summary>
        private void OnYes(InteractionView obj)
        {
            Submit(new ConfirmDialogResult(true));
        }

        /// <summary>
        /// 閉じるものの指定が無い場合に背面ボタン、又は閉じる枠外タップで閉じることになる。
        /// </summary>
        public override void OnBack()
        {
            // Goes through the close button's Tap instead of calling Submit here.
            _closeButton.Tap();
        }
    }
}

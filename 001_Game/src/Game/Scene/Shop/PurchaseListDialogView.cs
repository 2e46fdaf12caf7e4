/*
 * Dialog listing inventory entries for a purchase. Create loads the prefab from Resources,
 * instantiates it and calls Init. Init fills the list view from the given entries and attaches the
 * OK handler, and the OK button or the back action submits an empty DialogResult.
 */
using System;
using Game.Scene.UI;
using Game.Model.Proxy;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;
using System.Collections.Generic;
namespace Game.Scene.Shop
{
    public class PurchaseListDialogView : DialogView
    {
        [SerializeField]
        private PurchaseListView _inventoryListView;
        
        [SerializeField]
        private UILabel _title;
        
        [SerializeField]
        private InteractionView _okButton;
        
        public static PurchaseListDialogView Create(List<InventoryProxy> inventoryList)
        {
            string path = "Scene/Shop/PurchaseListDialog";
            PurchaseListDialogView res = Resources.Load<PurchaseListDialogView>(path);
            PurchaseListDialogView ret = UnityEngine.Object.Instantiate<PurchaseListDialogView>(res);
            ret.Init(inventoryList);
            return ret;
        }
        
        public void Init(List<InventoryProxy> inventoryList)
        {
            // Each call creates a new TaskExecutor for the list. The first cell callback does
            // nothing, the second only logs that a cell was tapped, and the last argument is an
            // empty string.
            _inventoryListView.Init(new TaskExecutor(), inventoryList, (cell)=> {
            }, (cell)=> {
                Debug.Log("タップされた");
            }, string.Empty);
            // Closing is only wired through the OK button; OnBack taps it, so both paths submit
            // the same result.
            _okButton.tappedAction += OnClose;
        }
        
        void OnClose(InteractionView obj)
        {
            Submit(new DialogResult());
        }

        public override void OnBack()
        {
            _okButton.Tap();
        }
    }
}

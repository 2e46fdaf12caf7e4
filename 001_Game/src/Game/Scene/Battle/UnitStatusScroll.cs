/*
 * Loop scroll of unit status cells whose arrow presses fill the neighbouring cell before the base
 * class scrolls to it. The next or previous data comes from getStatusNext or getStatusPrev, or
 * stays null when no provider is set. updateItem then writes it into the cell at currentIndex ± 1.
 * updateItem is called without a null check, so it must be assigned before any arrow press.
 */
using System;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Game.Scene.Battle
{
    public class UnitStatusScroll : LoopScroll
    {
        public Func<UnitStatusCellData> getStatusPrev;
        public Func<UnitStatusCellData> getStatusNext;
        public Action<UnitStatusCell, UnitStatusCellData> updateItem;

        public override void RightArrowPress(InteractionView arrow)
        {
            UnitStatusCellData statusNext = null;
            if (this.getStatusNext != null)
            {
                statusNext = this.getStatusNext();
            }

            int num = base.currentIndex;
            InteractionView item = base.GetItem(num + 1);
            if (null != item)
            {
                UnitStatusCell arg = item as UnitStatusCell;
                this.updateItem(arg, statusNext);
            }

            base.RightArrowPress(arrow);
        }

        public override void LeftArrowPress(InteractionView arrow)
        {
            UnitStatusCellData statusPrev = null;
            if (this.getStatusPrev != null)
            {
                statusPrev = this.getStatusPrev();
            }

            int num = base.currentIndex;
            InteractionView item = base.GetItem(num - 1);
            if (null != item)
            {
                UnitStatusCell arg = item as UnitStatusCell;
                this.updateItem(arg, statusPrev);
            }

            base.LeftArrowPress(arrow);
        }

        /// <summary>
        /// Does not call the base handler, so starting a drag has no effect on this scroll.
        /// </summary>
        protected override void OnBeginDrag(Vector2 delta)
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}

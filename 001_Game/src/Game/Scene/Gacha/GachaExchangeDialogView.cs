/*
 * Lists the items obtained from unit conversion in a scrolling list, merging results with the same
 * resulting item id into one row with a summed count. Create instantiates the prefab, and
 * Initialize builds the rows and passes them to the scroll, which fills each row view.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master.Entity;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Gacha
{
    public class GachaExchangeDialogView : CommonNotifyDialogView
    {
        [SerializeField]
        GachaExchangeItemView _src;

        [SerializeField]
        CachedListScroll _scroll;

        class Description
        {
            /// <summary>
            /// Alternates per new row so that the backgrounds are striped.
            /// </summary>
            public bool even;
            public int item_id;
            public int item_num;

            public Description(bool even, int item_id, int item_num)
            {
                this.even = even;
                this.item_id = item_id;
                this.item_num = item_num;
            }
        }

        public static GachaExchangeDialogView Create()
        {
            return PrefabInstantiate.Create<GachaExchangeDialogView>("Scene/Gacha/GachaExchangeDialog");
        }

        public void Initialize(List<UnitConversionResultProxy> conversionResultList)
        {
            List<Description> list = new List<Description>();
            bool even = false;
            foreach (UnitConversionResultProxy item in conversionResultList)
            {
                // Merging does not flip the even flag. For example, A×1, B×2, A×3 gives the rows
                // A×4 (even false) and B×2 (even true).
                Description data = list.Find((obj) => obj.item_id == item.afterItemId);
                if (data != null)
                {
                    data.item_num += item.num;
                    continue;
                }
                list.Add(new Description(even, item.afterItemId, (int)item.num));
                even = !even;
            }

            //=====================================

            this._src.SetActive(false);

            // Each row view is set up from its description's stripe flag, item id and count.
            this._scroll.Initialize<Description>(list, (view, description) =>
            {
                (view as GachaExchangeItemView).Initialize(description.even, description.item_id, description.item_num);
            }, string.Empty);
        }
    }
}

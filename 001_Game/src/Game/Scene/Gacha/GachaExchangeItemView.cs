/*
 * Fills one exchange row. The background swaps between its "01" and "02" sprite variants by the
 * even flag, and the inventory icon is created under _anchor on the first Initialize call and
 * reused on later calls. The name label shows the item name and the count label shows "x" plus the
 * amount.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Gacha
{
    public class GachaExchangeItemView : Engine.Platforms.Unity.NGUI.InteractionView
    {
        [SerializeField]
        UILabel _name;

        [SerializeField]
        UILabel _count;

        [SerializeField]
        UIWidget _anchor;

        [SerializeField]
        UISprite _bg;

        InventoryIconView iv;

        public void Initialize(bool even, int item_id, int item_num)
        {
            if (even)
            {
                // Using Replace in both directions gives the right variant whichever one the row
                // showed before.
                _bg.spriteName = _bg.spriteName.Replace("01", "02");
            }
            else
            {
                _bg.spriteName = _bg.spriteName.Replace("02", "01");
            }

            Item item = Master.Items.GetById(item_id);

            InventoryProxy proxy = new InventoryProxy(item, item_num);

            //============================================

            if (null == iv)
            {
                iv = InventoryIconView.Create(_anchor);
            }
            iv.Initialize(proxy, null);

            this._name.text = item.name;
            this._count.text = "x" + item_num;
        }
    }
}

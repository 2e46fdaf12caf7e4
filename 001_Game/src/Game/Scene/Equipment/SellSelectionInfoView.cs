/*
 * Shows the number of equipment ids selected for sale as two rows of ten dots, together with their
 * total sell price. Each id is looked up in the user's data, so every id must belong to an owned
 * equipment.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using Game.Model.Proxy;
using Network.Api;

namespace Game.Scene.Equipment
{
    public class SellSelectionInfoView : MonoBehaviour
    {
        [SerializeField]
        UILabel _totalPriceLabel;

        [SerializeField]
        TenDotsView _dots1;

        [SerializeField]
        TenDotsView _dots2;

        public void UpdateView(List<long> list)
        {
            _dots1.UpdateView(list.Count);
            // For 13 ids this row shows three dots. At ten or fewer the count is zero or negative,
            // which TenDotsView clamps to none.
            _dots2.UpdateView(list.Count - 10);

            var total = 0;
            foreach (var id in list)
            {
                total += Singleton<UserDataProxy>.instance.GetUserEquipment(id).Equipment.sell_price;
            }

            _totalPriceLabel.text = total.ToString("#,0");
        }
    }
}

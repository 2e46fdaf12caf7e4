/*
 * Builds a one-line item summary label from the Resources prefab, placed under the given parent.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ItemSummaryTextView : BaseBehaviour
    {
        [SerializeField] private UILabel _text;

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static ItemSummaryTextView Create(GameObject parent, InventoryProxy model)
        {
            // Loads the prefab from Resources on every call, clones it under the parent and resets
            // its transform to the parent's.
            var prefab = (Resources.Load("Scene/UI/ItemSummaryTextView") as GameObject).GetComponent<ItemSummaryTextView>();
            var text = prefab.Clone<ItemSummaryTextView>(parent);
            text.transform.ResetTo(parent);
            text.Init(model);

            return text;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init(InventoryProxy model)
        {
            _text.text = model.name;
            // GOLD uses "N0" grouping, so 12345 shows as "12,345" in an English culture. GEM,
            // ITEM, UNIT and EQUIPMENT show, for example, "x5". Any other type shows only the
            // name.
            switch(model.type)
            {
                case InventoryProxy.InventoryType.GOLD:
                    _text.text += "   " + model.quantity.ToString("N0");
                    break;
                case InventoryProxy.InventoryType.GEM:
                case InventoryProxy.InventoryType.ITEM:
                case InventoryProxy.InventoryType.UNIT:
                case InventoryProxy.InventoryType.EQUIPMENT:
                    _text.text += "   x" + model.quantity.ToString();
                    break;
            }
        }
    }
} // end namespace Game.Scene.Arena

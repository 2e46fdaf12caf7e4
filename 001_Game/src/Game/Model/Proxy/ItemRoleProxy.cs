/*
 * Works out which role icon an item shows and whether an enhancer item gives a role bonus. Both
 * constructors pass a role-id pair to SetRoleIds, which finds the matching row of _roleIdTables
 * and stores that row's index as an ItemRoleIconType. icon_name and HasRoleBonus read only that
 * stored value, so the enum's integer values act as row indexes and the table rows must stay in
 * enum order.
 */
using System;

using System.Linq;
using Network.Api;
using Master.Entity;

namespace Game.Model.Proxy
{
    public class ItemRoleProxy : IRoleProxy
    {
        private int[] _role_ids;
        private ItemType _type;
        private ItemRoleIconType _itemRoleIconType;
        /// <summary>
        /// Each row is the exact, ordered role-id pair for the icon type whose integer value equals
        /// the row index; row 0 is empty.
        /// </summary>
        private int[][] _roleIdTables = new int[][]
        {
            new int[] {},//何もしない
            new int[] { 1, 2 },
            new int[] { 3, 4 },
            new int[] { 5, 6 },
            new int[] { 7, 8 },
            new int[] { 9, 10 },
            new int[] { 99, 0 },
        };

        public ItemRoleProxy(int[] role_ids)
        {
            SetRoleIds(role_ids);
        }
        /// <summary>
        /// With no item, every field keeps its default and SetRoleIds is never called. Only
        /// enhancer and evolve materials carry a role pair, read from param_1 and param_2; every
        /// other type gets an empty array, which matches the empty row 0.
        /// </summary>
        public ItemRoleProxy(Master.Entity.Item item = null)
        { 
            if(item == null) { return; }

            _type = item.type;

            int[] role_ids;
            switch (item.type)
            {
                case ItemType.ENHANCER_MATERIAL:
                case ItemType.EVOLVE_MATERIAL:
                    role_ids = new int[] { item.param_1, item.param_2 }; break;

                default:
                    role_ids = new int[0] {}; break;
            }

            SetRoleIds(role_ids);
        }

        private void SetRoleIds(int[] role_ids)
        {
            _role_ids = role_ids;

            // The match is exact and order-sensitive: {3, 4} matches row 2 and yields the icon
            // type of value 2, while {4, 3} matches no row and leaves the earlier value. The first
            // matching row wins.
            for (int i = 0; i < Enum.GetValues(typeof(ItemRoleIconType)).Length; i++)
            {
                int[] roleIdTable = _roleIdTables[i];

                var isSame = roleIdTable.ToArray().SequenceEqual(_role_ids);

                if (isSame)
                {
                    _itemRoleIconType = (ItemRoleIconType)Enum.ToObject(typeof(ItemRoleIconType), i);
                    break;
                }
            }
        }

        /// <summary>強化アイテムはロールによって特殊効果がある強化アイテム</summary>
        private bool IsEnhancerItem()
        {
            if (_type == ItemType.ENHANCER_MATERIAL) { return true; }

            return false;
        }

        /// <summary>そのユーザーCharaへの育成材料の場合（この育成材料はロールボーナス対象）か</summary>
        public bool HasRoleBonus(int unit_role_id)
        {
            // Only enhancer materials can give a bonus. Versatile grants it to every role, and any
            // other valid type grants it when the unit's role id is in that type's row, e.g. row 1
            // {1, 2} for role 2.
            if(!IsEnhancerItem()) { return false; }

            bool isRoleBonus = false;
            if (_itemRoleIconType == ItemRoleIconType.Versatile)
            {
                isRoleBonus = true;
            }
            else if (_itemRoleIconType != ItemRoleIconType.INVALID)
            {
                int[] roleIdTable = _roleIdTables[(int)_itemRoleIconType];
                if (roleIdTable.Contains(unit_role_id))
                {
                    isRoleBonus = true;
                }
            }

            return isRoleBonus;
        }

        public virtual string icon_name
        {
            get
            {
                string icon_name = string.Empty;
                // Types without a case, such as INVALID, give an empty string.
                switch (_itemRoleIconType)
                {
                    case ItemRoleIconType.Attacker:
                        icon_name = "icn_job_l_01itm";
                        break;
                    case ItemRoleIconType.Tank:
                        icon_name = "icn_job_l_02itm";
                        break;
                    case ItemRoleIconType.Healer:
                        icon_name = "icn_job_l_03itm";
                        break;
                    case ItemRoleIconType.Buffer:
                        icon_name = "icn_job_l_04itm";
                        break;
                    case ItemRoleIconType.Debuffer:
                        icon_name = "icn_job_l_05itm";
                        break;
                    case ItemRoleIconType.Versatile:
                        icon_name = "icn_job_l_06itm";
                        break;
                }

                return icon_name;
            }
        }

        public ItemRoleIconType itemRoleIconType
        {
            get
            {
                return _itemRoleIconType;
            }
        }
    }
}

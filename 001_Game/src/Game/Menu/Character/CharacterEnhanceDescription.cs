/*
 * Tracks the material items chosen to enhance one character and derives what the enhancement would
 * give and cost. Each ItemSelectionInfo pairs an owned item with a quantity and works out its
 * experience, including a role-match bonus. CharacterEnhanceDescription sums those values into a
 * preview character with the added experience, per-item and total gold costs, and an ItemSet array
 * in selection order. Quantities change through Increase and Decrease on the entries, and TrimZero
 * removes entries that have dropped to zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Menu.Character
{
    public class CharacterEnhanceDescription
    {
        private Model.Proxy.UserCharacterProxy  _character;
        private List<ItemSelectionInfo>         _selectionList;

        /// <summary>
        /// Starts with an empty selection, so every cost and experience total is 0 until items are
        /// added.
        /// </summary>
        public CharacterEnhanceDescription(Model.Proxy.UserCharacterProxy _character)
        {
            this._character     = _character;
            _selectionList      = new List<ItemSelectionInfo>();
        }

        //  コピーコンストラクタ
        public CharacterEnhanceDescription(CharacterEnhanceDescription src)
        {
            // The character proxy is shared with the source, but each selection entry is rebuilt,
            // so later quantity changes on the copy do not touch the source's entries.
            _character      = src._character;

            _selectionList  = new List<ItemSelectionInfo>();
            foreach (var info in src.selectionList)
            {
                _selectionList.Add(new ItemSelectionInfo(_character.master, info.userItem, info.quantity));
            }
        }

        /// <summary>
        /// 現在の強化対象キャラクター
        /// </summary>
        public Model.Proxy.UserCharacterProxy character { get { return _character; } }

        /// <summary>
        /// 強化後のキャラクター
        /// </summary>
        public Model.Proxy.UserCharacterProxy updatedCharacter
        {
            get
            {
                int exp = 0;

                foreach (var info in _selectionList)
                {
                    exp += info.exp;
                }

                // Upgrade is called on a new proxy built from _character, with the unchanged level
                // and the summed experience. For example, entries worth 100 and 50 exp on a
                // character with 300 exp give Upgrade(level, 450).
                Model.Proxy.UserCharacterProxy result = new Model.Proxy.UserCharacterProxy(_character);
                result.Upgrade(_character.level, _character.exp + exp);
                return result;
            }
        }

        /// <summary>
        /// 要素ごとの必要な通貨
        /// </summary>
        public List<int> needCurrentyArray
        {
            get
            {
                List<int> currentyList = new List<int>();
                // Holds one entry per selection, in the same order as selectionList. For example,
                // a cost of 10 gold and a quantity of 3 gives 30.
                for (int i = 0; i < _selectionList.Count; i++)
                    currentyList.Add(_character.master.enhancement_cost_golds * _selectionList[i].quantity);

                return currentyList;
            }
        }

        /// <summary>
        /// 必要な通貨
        /// </summary>
        public int needCurrency
        {
            get
            {
                // Gives the same products as needCurrentyArray, summed into one value.
                int result = 0;

                foreach (var info in _selectionList)
                {
                    result += _character.master.enhancement_cost_golds * info.quantity;
                }

                return result;
            }
        }

        public List<ItemSelectionInfo> selectionList
        {
            get { return _selectionList; }
            // The setter stores the caller's list itself, so later changes made through either
            // reference are seen by both.
            set { _selectionList = value; }
        }

        public bool Contains(global::Network.Api.UserItem item)
        {
            foreach (var info in _selectionList)
            {
                // Matches on item_id only, so an entry with quantity 0 still counts until TrimZero
                // removes it.
                if (info.userItem.item_id == item.item_id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 数量0の要素を削除
        /// </summary>
        public void TrimZero()
        {
            // Drops every entry whose quantity is 0, so those items leave itemSetArray and the
            // cost totals.
            _selectionList.RemoveAll((obj) =>
            {
                return obj.IsMinCount();
            });
        }


        public void AddItem(ItemSelectionInfo selection_info)
        {
            // Looks for an entry with the same item_id, and the existing entry keeps its quantity
            // while the new info is discarded.
            var   result   = _selectionList.Find((obj) => {
                return obj.userItem.item_id == selection_info.userItem.item_id;
            });

            if (result != null)
            {
                //  見つかった場合、上書きはしない
                return;
            }

            //  追加
            _selectionList.Add(selection_info);
        }

        public global::Network.Api.ItemSet[] itemSetArray
        {
            get
            {
                // The array has the same length and order as selectionList, and each ItemSet is
                // newly built from the entry's item_id and quantity.
                global::Network.Api.ItemSet[] array = new global::Network.Api.ItemSet[_selectionList.Count];

                for (int i = 0; i < _selectionList.Count; i++)
                {
                    array[i] = _selectionList[i].itemSetObject;
                }

                return array;
            }
        }


        public void ClearItem()
        {
            _selectionList.Clear();
        }
    }


    public class ItemSelectionInfo
    {
        private global::Network.Api.UserItem    _userItem;
        private int                     _quantity;
        private float                   _bonus = 1.0f;

        /// <summary>
        /// The bonus starts at 1.0 and is replaced by the named constant only when the role
        /// condition below holds. The constant is looked up again for every new instance.
        /// </summary>
        public ItemSelectionInfo(Master.Entity.Unit unit, global::Network.Api.UserItem _userItem, int _quantity)
        {
            this._userItem  = _userItem;
            this._quantity  = _quantity;

            //  特効の判定
            //  param_1が99、またはparam_1かparam_2がキャラのロールと合致する場合にボーナスを適用
            if (_userItem.Item.param_1 == 99 || _userItem.Item.param_1 == unit.role_id || _userItem.Item.param_2 == unit.role_id)
            {
                _bonus = Master.Consts.GetByName("CHARACTER_ENHANCE_ROLL_MATCH_BONUS").value_float;
            }
        }

        /// <summary>
        /// ボーナス値
        /// </summary>
        public float bonus { get { return _bonus; } }

        /// <summary>
        /// 所持アイテム
        /// </summary>
        public global::Network.Api.UserItem userItem { get { return _userItem; } }

        /// <summary>
        /// 選択されている数量
        /// </summary>
        public int quantity { get { return _quantity; } }

        /// <summary>
        /// 選択している数量１つ当たりの経験値
        /// </summary>
        public int singleExp
        {
            // Integer division of the already truncated total. For example, param_3 30, quantity 3
            // and bonus 1.5 give exp 135 and singleExp 45, and a quantity of 0 throws
            // DivideByZeroException.
            get { return exp / _quantity;}
        }

        /// <summary>
        /// 要素全体の経験値
        /// </summary>
        public int exp
        {
            get
            {
                // Any item type other than ENHANCER_MATERIAL gives no experience, whatever its
                // quantity.
                if (_userItem.Item.type != Master.Entity.ItemType.ENHANCER_MATERIAL)
                    return 0;

                // The product is truncated toward zero by the int cast, so 10 × 1 × 1.25 gives 12.
                return (int)(_userItem.Item.param_3 * _quantity * _bonus);
            }
        }

        /// <summary>
        /// ItemSetオブジェクトを返却する
        /// </summary>
        public global::Network.Api.ItemSet itemSetObject
        {
            get
            {
                return new global::Network.Api.ItemSet(_userItem.item_id, _quantity);
            }
        }

        /// <summary>
        /// 最大個数選択している
        /// </summary>
        public bool IsMaxCount()
        {
            // The quantity counts as full when it equals the number owned or the cap of 99.
            if (_quantity == _userItem.num)
                return true;

            if (_quantity == 99)
                return true;

            return false;
        }

        /// <summary>
        /// 未選択になっている
        /// </summary>
        public bool IsMinCount()
        {
            return _quantity == 0 ? true : false;
        }

        public void Increase()
        {
            // Stops at the number owned, so at most Increase leaves the quantity unchanged.
            _quantity = Mathf.Min(_quantity + 1, _userItem.num);
        }

        public void Decrease()
        {
            // Stops at 0, so the quantity never goes negative.
            _quantity = Mathf.Max(_quantity - 1, 0);
        }
    }
}

/*
 * Builds one collection-list cell for a group of unit masters. UnitCollectionDesc pairs each unit
 * with the user's collection record, sorts the pairs by rarity and takes the first as the
 * representative. Initialize then creates a character icon for that representative and tints it
 * black, dark grey or white by the group's unknown, encountered or owned state. Reusing a cell is
 * supported because Initialize destroys the previous icon first.
 */
using System;
using System.Collections.Generic;
using Game.Scene.Chara;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;

namespace Game.Scene.UI
{
	public class UnitCollectionCellView : InteractionView, IInventoryIconView<UnitCollectionCellView.UnitCollectionDesc>
	{
        /// <summary>
        /// Groups units under one variation id and derives group-level collection state from the
        /// per-unit records.
        /// </summary>
        public class UnitCollectionDesc
        {
            private int _variationId;
            private int _representUnitId;
            public List<UnitCollectionDescItem> collectionList;

            /// <summary>
            /// containUnitList must be non-empty, since the representative is read from
            /// collectionList[0] after sorting.
            /// </summary>
            public UnitCollectionDesc(int variationId, List<Master.Entity.Unit> containUnitList)
            {
                _variationId = variationId;

                collectionList = new List<UnitCollectionDescItem>();
                foreach (var unitMaster in containUnitList)
                {
                    // The record may be null when the user has no entry for this library, which
                    // makes that item unknown.
                    var unitCollection = Singleton<UserDataProxy>.instance.GetUserUnitCollection(unitMaster.library);
                    collectionList.Add(new UnitCollectionDescItem(unitCollection, unitMaster));
                }

                collectionList = collectionList.Sort(true, _=>_.unit.rarity);
                // Only the id is kept; representUnit looks the master entity up through
                // Master.Units.GetById on every access.
                _representUnitId = collectionList[0].unit.id;
            }

            /// <summary>
            /// Debug text: "variationId representId count", followed by one indented line per unit
            /// with its name and library.
            /// </summary>
            public override string ToString()
            {
                string output = String.Empty;
                output += _variationId + " " + _representUnitId + " " + collectionList.Count;

                foreach(var collect in collectionList)
                    output += "\n    " + collect.unit.name + " " + collect.unit.library;

                return output;
            }


            public Master.Entity.Unit representUnit
            {
                get
                {
                    return Master.Units.GetById(_representUnitId);
                }
            }

            /// <summary>
            /// True only when no item in the group is owned or encountered.
            /// </summary>
            public bool isUnknown
            {
                get
                {
                    if (isEncounted)
                        return false;
                    if (isOwned)
                        return false;
                    return true;
                }
            }

            /// <summary>
            /// Ownership takes precedence: a group with one owned item and one encountered item
            /// reports isEncounted false and isOwned true.
            /// </summary>
            public bool isEncounted
            {
                get
                {
                    if (isOwned)
                        return false;

                    foreach (var desc in collectionList)
                    {
                        if (desc.isEncounted)
                            return true;
                    }

                    return false;
                }
            }

            public bool isOwned
            {
                get
                {
                    foreach (var desc in collectionList)
                    {
                        if (desc.isOwned)
                            return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Wraps one unit master with the user's collection record for it, which may be null.
        /// </summary>
        public class UnitCollectionDescItem
        {
            private global::Network.Api.UserUnitCollection _uuc;
            private Master.Entity.Unit _unit;

            public UnitCollectionDescItem(global::Network.Api.UserUnitCollection _uuc, Master.Entity.Unit _unit)
            {
                this._uuc = _uuc;
                this._unit = _unit;
            }

            public Master.Entity.Unit unit
            {
                get
                {
                    return _unit;
                }
            }

            /// <summary>
            /// Only checks for a missing record. A record whose status is neither Encounted nor
            /// Owned makes all three of this item's flags false.
            /// </summary>
            public bool isUnknown
            {
                get
                {
                    return _uuc == null;
                }
            }

            public bool isEncounted
            {
                get
                {
                    return _uuc != null && _uuc.status == global::Network.Api.CollectionStatusType.Encounted;
                }
            }

            public bool isOwned
            {
                get
                {
                    return _uuc != null && _uuc.status == global::Network.Api.CollectionStatusType.Owned;
                }
            }
        }

		private CharacterIconView _icon;

		[UnityEngine.SerializeField] private UnityEngine.Transform _anchor;
        private UnitCollectionDesc _collection;
        public UnitCollectionDesc model
        {
            get
            {
                return _collection;
            }
        }

        /// <summary>
        /// The old icon is destroyed before a new one is created, so re-initialising a recycled
        /// cell does not stack icons under the anchor. The rarity icon is removed because the cell
        /// shows collection state instead.
        /// </summary>
        public void Initialize(UnitCollectionDesc model, TaskExecutor te = null)
        {
            _collection = model;
            if (null != _icon)
            {
                UnityEngine.Object.Destroy(_icon.gameObject);
            }

            _icon = CharacterIconView.Create(_anchor.gameObject);
            _icon.inputTransfer = this;

            var userCharacterProxy = new UserCharacterProxy(model.representUnit, 1);
            _icon.Initialize(userCharacterProxy, te);
            _icon.RemoveRarityIcon();

            // Tint order follows the group flags: unknown is black, encountered is grey at 0.3 per
            // channel, and anything else (owned) is white.
            if (model.isUnknown)
            {
                _icon.IconColor(UnityEngine.Color.black);
            }
            else if (model.isEncounted)
            {
                _icon.IconColor(new UnityEngine.Color(0.3f, 0.3f, 0.3f, 1f));
            }
            else
            {
                _icon.IconColor(UnityEngine.Color.white);
            }
        }
    }
}

/*
 * Shows the player's characters in a selectable list and supplies the sort and filter commands
 * that list offers. CharacterSelectView wraps a SelectListView in a SelectListViewHandler during
 * Awake. Init then turns network unit records into UserCharacterProxy entries, sets the title,
 * cell template, counter and sort dialog, and hands the entries and the caller's cell callbacks to
 * the handler. SetHighlightTarget can be called afterwards to mark chosen units, and the show and
 * hide overrides forward to the inner list. CharacterSortDialogView maps dialog indices to
 * SortCommand objects whose method returns a comparable key for each proxy, with a fixed key for
 * null entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Chara
{
    public class CharacterSelectView : ContentsView
    {
        /// <summary>
        /// Can be left unassigned in the inspector; Awake then creates one under this transform,
        /// passing an empty string.
        /// </summary>
        [SerializeField] private SelectListView _list;

        /// <summary>
        /// Built in Awake, so Init, cellList and SetHighlightTarget all rely on Awake having run
        /// first.
        /// </summary>
        SelectListViewHandler<UserCharacterProxy, OrganizeCharacterIconCell> _listHandler;

        /// <summary>
        /// Parallel to the unit list passed to Init, null slots included, so positions in both
        /// lists match.
        /// </summary>
        List<UserCharacterProxy> _sourceList;

        /// <summary>
        /// user_unit_id values of the units to highlight; the add action registered in
        /// SetHighlightTarget reads it each time the handler adds a cell.
        /// </summary>
        List<long> _highlightTargets;

        /// <summary>
        /// Creating the handler here, before any Init call, lets Init assume the list exists;
        /// PrepareTransition readies the list for its first show.
        /// </summary>
        protected override void Awake()
        {
            if (null == _list)
            {
                _list = SelectListView.Create(transform, string.Empty);
            }

            _listHandler = new SelectListViewHandler<UserCharacterProxy, OrganizeCharacterIconCell>(_list);

            _list.PrepareTransition();
        }

        /// <summary>
        /// Array overload that copies into a List and delegates; a null array throws from the List
        /// constructor.
        /// </summary>
        public void Init(TaskExecutor te, global::Network.Api.UserUnit[] src, Action<OrganizeCharacterIconCell> onCellInitialize, Action<OrganizeCharacterIconCell> onTapCharaSelect, string title)
        {
            Init(te, new List<global::Network.Api.UserUnit>(src), onCellInitialize, onTapCharaSelect, title);
        }

        public void Init(TaskExecutor te, List<global::Network.Api.UserUnit> src, Action<OrganizeCharacterIconCell> onCellInitialize, Action<OrganizeCharacterIconCell> onTapCharaSelect, string title)
        {
            // cnt starts at the full length and loses one per null entry, so the list's counter
            // reports only real units; for example, 5 entries with 2 nulls show 3.
            int cnt = src.Count;
            _sourceList = new List<UserCharacterProxy>();

            foreach (var s in src)
            {
                if (s == null)
                {
                    // Null units are kept as null proxies rather than skipped, so the list still
                    // has a slot for each; the sort commands give null a fixed key.
                    _sourceList.Add(null);
                    --cnt;
                    continue;
                }

                // Proxies are looked up from the shared UserDataProxy by unit id, not built from
                // the network record.
                _sourceList.Add(Singleton<UserDataProxy>.instance.GetUserCharacterProxy(s.user_unit_id));
            }

            _listHandler.SetTitle(title);

            _listHandler.SetCellSourceInstance(OrganizeCharacterIconCell.Create());
            // The lambda captures cnt, so the counter returns the non-null count computed above
            // each time it is asked.
            _listHandler.SetCounterFunc(() => cnt, null);
            // Sorting uses the prefab from CharacterSortDialogView.GetPrefab, so the indices in
            // its SortFactory and FilterFactory decide which options exist.
            _listHandler.SetSort(CharacterSortDialogView.GetPrefab(), "organize");
            _listHandler.Init(te, _sourceList, (OrganizeCharacterIconCell obj) =>
            {
                // Each cell is initialized with its own model and the task executor before the
                // caller's hook runs, so the hook sees a ready cell.
                obj.Initialize(obj.model, te);

                if (onCellInitialize != null)
                {
                    onCellInitialize(obj);
                }
            }, (OrganizeCharacterIconCell obj) =>
            {
                // Tap handling is left entirely to the caller; without a callback, a tap does
                // nothing here beyond the press sound below.
                if (onTapCharaSelect != null)
                {
                    onTapCharaSelect(obj);
                }
            })
            .OnPressAction((Engine.Platforms.Unity.NGUI.InteractionView view, UserCharacterProxy model) =>
            {
                // A press plays the touch sound effect on every cell, whatever callbacks were
                // given.
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch);
            });
        }

        /// <summary>
        /// Asks the handler on each read, so the result reflects the cells it holds at that moment.
        /// </summary>
        public List<OrganizeCharacterIconCell> cellList { get { return _listHandler.Items(); } }

        /// <summary> ハイライトするcellをキャラリストから指定. </summary>
        public void SetHighlightTarget(List<global::Network.Api.UserUnit> list)
        {
            // list must not be null; an empty list leaves every cell unhighlighted.
            _highlightTargets = list.ConvertAll(input => input.user_unit_id);

            // Covers cells the handler adds after this call, with arg2 as the bound proxy. A cell
            // whose model is null is always unhighlighted, and otherwise the cell is highlighted
            // only if its unit id is in _highlightTargets.
            _listHandler.handler.OnAddAction((arg1, arg2) =>
            {
                if (((OrganizeCharacterIconCell)arg1).model == null)
                {
                    ((OrganizeCharacterIconCell)arg1).Highlighting(false);
                    return;
                }
                else if (_highlightTargets.Contains(arg2.userUnitId))
                {
                    ((OrganizeCharacterIconCell)arg1).Highlighting(true);
                    return;
                }
                else
                {
                    ((OrganizeCharacterIconCell)arg1).Highlighting(false);
                    return;
                }
            });

            // Cells are unhighlighted when removed, so none keeps the mark after leaving the list.
            _listHandler.handler.OnRemoveAction((arg1, arg2) =>
            {
                ((OrganizeCharacterIconCell)arg1).Highlighting(false);
            });

            // Cells that already exist never pass through the add action, so the same rule is
            // applied to them here straight away.
            foreach (var cell in _listHandler.Items())
            {
                if (cell.model == null)
                {
                    cell.Highlighting(false);
                    continue;
                }

                if (_highlightTargets.Contains(cell.model.userUnitId))
                {
                    cell.Highlighting(true);
                    continue;
                }
                else
                {
                    cell.Highlighting(false);
                    continue;
                }
            }
        }

        /// <summary>
        /// Activates this object before preparing the list, so a deactivated view can still be
        /// transitioned in.
        /// </summary>
        public override void PrepareTransition()
        {
            gameObject.SetActive(true);

            if (null != _list)
            {
                _list.PrepareTransition();
            }
        }

        /// <summary>
        /// Show and hide, with or without a transition, are forwarded to the inner list unchanged.
        /// </summary>
        public override void Show()
        {
            _list.Show();
        }

        public override IEnumerator ShowTransition(Action onfinish = null)
        {
            // Yielding the list's enumerator runs its transition as a nested coroutine step;
            // onfinish is passed through to the list.
            yield return _list.ShowTransition(onfinish);
        }

        public override void Hide(bool walkthrough = false)
        {
            _list.Hide(walkthrough);
        }

        public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
        {
            yield return _list.HideTransition(onfinish, walkthrough);
        }
    }

    /// <summary>
    /// Sort dialog for character lists. SortFactory and FilterFactory turn dialog indices into
    /// commands, and each command's method returns a key per proxy. Null proxies get
    /// float.NegativeInfinity, or string.Empty in WordSort, so they all share one key and stay
    /// grouped apart from real characters.
    /// </summary>
    public class CharacterSortDialogView : SortDialog<UserCharacterProxy>
    {
        public CharacterSortDialogView()
        {
        }

        /// <summary>
        /// Loads the dialog prefab from Resources on every call; Resources.Load returns null if
        /// nothing of that type is at the path.
        /// </summary>
        public static CharacterSortDialogView GetPrefab()
        {
            return Resources.Load<CharacterSortDialogView>("Scene/Character/CharacterSortDialog");
        }

        /// <summary> ソート用コマンド. </summary>
        public class DefaultSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "デフォルト"; } }

            public override string shortName { get { return string.Empty; } }

            /// <summary>
            /// Keys by the master record's library value; SortFactory uses this order when it gets
            /// an index outside 0 to 5.
            /// </summary>
            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        return arg == null ? float.NegativeInfinity : (((CharacterProxy)arg).master.library);
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class NullSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return string.Empty; } }

            public override string shortName { get { return string.Empty; } }

            /// <summary>
            /// Every proxy, null included, gets the same key 0, so this command imposes no order;
            /// FilterFactory returns it for indices outside 0 to 5.
            /// </summary>
            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        return 0;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class LevelHighSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "レベル高"; } }

            public override string shortName { get { return "レベル高"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    // The negated level is the only difference from LevelLowSort, so for real
                    // characters the two orders are reverses: levels 10 and 40 give keys -10 and
                    // -40. The conditional mixes float and int, so the key is a float.
                    return (arg =>
                    {
                        return arg == null ? float.NegativeInfinity : -((CharacterProxy)arg).level;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class LevelLowSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "レベル低"; } }

            public override string shortName { get { return "レベル低"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        // Null proxies keep float.NegativeInfinity here as in LevelHighSort, so
                        // nulls fall at the same end under both orders.
                        return arg == null ? float.NegativeInfinity : ((CharacterProxy)arg).level;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class RareHighSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "レア高"; } }

            public override string shortName { get { return "レア高"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        // Combined rarity key, negated: rarity plus sub_rarity times 100. Rarity 3
                        // with sub_rarity 1 gives -103, and rarity 5 with sub_rarity 0 gives -5,
                        // so sub_rarity outweighs rarity while rarity stays below 100.
                        return arg == null ? float.NegativeInfinity : -((CharacterProxy)arg).rarity - ((CharacterProxy)arg).master.sub_rarity * 100;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class RareLowSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "レア低"; } }

            public override string shortName { get { return "レア低"; } }
            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        // Same combined key as RareHighSort without the negation; the values above
                        // give 103 and 5.
                        return arg == null ? float.NegativeInfinity : ((CharacterProxy)arg).rarity + ((CharacterProxy)arg).master.sub_rarity * 100;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class WordSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "50音"; } }

            public override string shortName { get { return "50音"; } }
            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        // Keys by the master syllabary string. Nulls use string.Empty, which is
                        // also a string, so they compare with the other string keys rather than
                        // against a float.
                        return arg == null ? string.Empty : ((CharacterProxy)arg).master.syllabary;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class GetSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "入手"; } }

            public override string shortName { get { return "入手"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        // Keys by userUnitId, which the conditional converts to float alongside
                        // the null key.
                        return arg == null ? float.NegativeInfinity : arg.userUnitId;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class AttackerSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "アタッカー"; } }

            public override string shortName { get { return "アタッカー"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        // Filter key: -1 when role_id is 1 or 2, otherwise 0, and
                        // float.NegativeInfinity for null proxies. TankSort, HealerSort,
                        // BufferSort and DebufferSort follow the same shape with role_id pairs 3
                        // and 4, 5 and 6, 7 and 8, and 9 and 10.
                        return arg == null ? float.NegativeInfinity : (((CharacterProxy)arg).master.role_id == 1 || ((CharacterProxy)arg).master.role_id == 2) ? -1 : 0;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class TankSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "タンク"; } }

            public override string shortName { get { return "タンク"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        return arg == null ? float.NegativeInfinity : (((CharacterProxy)arg).master.role_id == 3 || ((CharacterProxy)arg).master.role_id == 4) ? -1 : 0;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class HealerSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "ヒーラー"; } }

            public override string shortName { get { return "ヒーラー"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        return arg == null ? float.NegativeInfinity : (((CharacterProxy)arg).master.role_id == 5 || ((CharacterProxy)arg).master.role_id == 6) ? -1 : 0;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class BufferSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "バファー"; } }

            public override string shortName { get { return "バファー"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        return arg == null ? float.NegativeInfinity : (((CharacterProxy)arg).master.role_id == 7 || ((CharacterProxy)arg).master.role_id == 8) ? -1 : 0;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class DebufferSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "デバファー"; } }

            public override string shortName { get { return "デバファー"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        return arg == null ? float.NegativeInfinity : (((CharacterProxy)arg).master.role_id == 9 || ((CharacterProxy)arg).master.role_id == 10) ? -1 : 0;
                    });
                }
            }
        }

        /// <summary> ソート用コマンド. </summary>
        public class DungeonSort : SortCommand<UserCharacterProxy>
        {
            public override string name { get { return "遺跡踏破"; } }

            public override string shortName { get { return "遺跡踏破"; } }

            public override System.Func<UserCharacterProxy, object> method
            {
                get
                {
                    return (arg =>
                    {
                        // -1 when dungeonCompleteCount is above 0, and 0 when it is zero or
                        // negative.
                        return arg == null ? float.NegativeInfinity : 0 >= arg.dungeonCompleteCount ? 0 : -1;
                    });
                }
            }
        }

        /// <summary>
        /// Maps the dialog's sort index: 0 and 1 to level, 2 to syllabary, 3 and 4 to rarity, and 5
        /// to unit id. Any other index, negative ones included, falls back to DefaultSort.
        /// </summary>
        protected override SortCommand<UserCharacterProxy> SortFactory(int index)
        {
            switch (index)
            {
                case 0:
                    return new LevelHighSort();
                case 1:
                    return new LevelLowSort();
                case 2:
                    return new WordSort();
                case 3:
                    return new RareHighSort();
                case 4:
                    return new RareLowSort();
                case 5:
                    return new GetSort();
            }

            return new DefaultSort();
        }

        /// <summary>
        /// Maps filter indices 0 to 4 to the role-pair commands and 5 to DungeonSort; any other
        /// index gives NullSort, whose key is constant.
        /// </summary>
        protected override SortCommand<UserCharacterProxy> FilterFactory(int index)
        {
            switch (index)
            {
                case 0:
                    return new AttackerSort();
                case 1:
                    return new TankSort();
                case 2:
                    return new HealerSort();
                case 3:
                    return new BufferSort();
                case 4:
                    return new DebufferSort();
                case 5:
                    return new DungeonSort();
            }

            return new NullSort();
        }

        /// <summary>
        /// Prefixes handed to the SortDialog base, one for the chosen sort and one for the chosen
        /// filter.
        /// </summary>
        protected override string sortKey { get { return "character_sort_"; } }

        protected override string filterKey { get { return "character_filter_"; } }
    }
}

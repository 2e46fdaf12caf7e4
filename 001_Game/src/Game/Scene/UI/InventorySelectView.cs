/*
 * Generic list of inventory icons on a CachedListScroll. Init hands the source list to the scroll,
 * whose cell callback casts each cell to ICON, routes its input to the scroll, initializes it with
 * its data and the TaskExecutor, and then calls the caller's hook. Taps are forwarded to onTap.
 * The empty label is shown only when the source list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Common;
using Engine.Platforms;

namespace Game.Scene.UI
{
	public class InventorySelectView<TYPE, ICON> : MonoBehaviour where ICON : InteractionView, IInventoryIconView<TYPE>
	{
		[SerializeField] CachedListScroll _scroll;
		[SerializeField] InteractionView _sortButton;
		[SerializeField] UILabel _emptyLabel;

		ICachedListHandler<TYPE> _handler;

		public ICachedListHandler<TYPE> Init(TaskExecutor te, List<TYPE> src, Action<ICON> onCellInitialize, Action<ICON> onTap, string empty_text = "")
		{
			_handler = _scroll.Initialize<TYPE> (src, (arg1, arg2) =>
				{
					ICON icon = (arg1 as ICON);
					// The cell hands its input to the scroll view, so touches on a cell reach the
					// list.
					icon.inputTransfer = _scroll;
					icon.Initialize(arg2, te);
					if(onCellInitialize != null)
					{
						onCellInitialize(icon);
					}
				}, string.Empty)
				.OnTapAction((arg1, arg2) =>
				{
					ICON icon = arg1 as ICON;
					if(onTap != null)
					{
						onTap(icon);
					}
				});

			if (null != _emptyLabel) {
				_emptyLabel.text = empty_text;
				_emptyLabel.enabled = (0 == src.Count);
			}

			return _handler;
		}

		/// <summary>
		/// Valid only after Init has set _handler. It returns the scroll's sorted items, each cast
		/// to ICON.
		/// </summary>
		public List<ICON> cellList{
			get{
				return _handler.SortedItemList().ConvertAll<ICON>((InteractionView input) => {
					return (ICON)input;
				});
			}
		}
	}
}

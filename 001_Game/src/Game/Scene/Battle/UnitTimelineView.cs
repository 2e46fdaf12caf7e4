/*
 * Battle timeline strip that shows five consecutive entries of a UnitStatusCellData array,
 * starting at _offset. Awake clones the template cell five times and hooks the arrow buttons,
 * which move the offset by one and play a sound. UpdateTimeline and UpdateUnitData supply the
 * array, and each cell tap is forwarded to onTapped with a select sound. _data must be supplied
 * before any arrow tap, because the offset clamp reads its length.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Game.Scene.UI;
using System;
using DG.Tweening;
using Game.Battle;
using Game.Battle.Sound;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;

namespace Game.Scene.Battle
{
	public class UnitTimelineView : MonoBehaviour
	{
		[SerializeField]
		InteractionView _arrowR = null;

		[SerializeField]
		InteractionView _arrowL = null;

		[SerializeField]
		UnitTimelineCell _baseCellItem = null;

		public Action<UnitTimelineCell> onTapped;

		[SerializeField]
		UnitTimelineCell[] _cellItems = null;

		int _offset = 0;

		UnitStatusCellData[] _data;

		private void Awake()
		{
			_baseCellItem.gameObject.SetActive(false);
			// Replaces the serialized cell array with five clones of the template placed 76 units
			// apart in x, so clone 4 sits 304 units to the right of the template.
			_cellItems = new UnitTimelineCell[5];

			for (int i = 0; i < _cellItems.Length; i++)
			{
				_cellItems[i] = GameObject
					.Instantiate(_baseCellItem, _baseCellItem.gameObject.transform.parent)
					.GetComponent<UnitTimelineCell>();

				_cellItems[i].gameObject.SetActive(true);
				_cellItems[i].gameObject.transform.localPosition = _baseCellItem.gameObject.transform.localPosition +
				                                                  new Vector3(76 * i, 0, 0);

				_cellItems[i].onTapped = item =>
				{
					if(onTapped != null)
					{
						onTapped(item);
					}
					Singleton<BattleSoundPlayer>.instance.PlaySE_TimelineSelect();
				};
			}

			this._arrowR.tappedAction += new Action<InteractionView>((InteractionView obj) =>
			{
				this.SetTimelineOffset(_offset + 1);
				Singleton<BattleSoundPlayer>.instance.PlaySE_TimelineArrow();
			});

			this._arrowL.tappedAction += new Action<InteractionView>((InteractionView obj) =>
			{
				this.SetTimelineOffset(_offset - 1);
				Singleton<BattleSoundPlayer>.instance.PlaySE_TimelineArrow();
			});
		}

		public void UpdateTimeline(UnitStatusCellData[] data, int cur)
		{
			_offset = 0;
			_data = data;

			SetTimelineOffset(cur);
		}

		public void UpdateUnitData(UnitStatusCellData[] data)
		{
			_data = data;

			_UpdateTimeline();
		}

		/// <summary>
		/// Clamps the value to 0..Length − 1. With seven entries, a request of 9 becomes 6, which
		/// shows entry 6 followed by four blank cells.
		/// </summary>
		public void SetTimelineOffset(int val)
		{
			_offset = val;
			if(_offset < 0)
			{
				_offset = 0;
			}

			if(_offset >= _data.Length)
			{
				_offset = _data.Length - 1;
			}

			_UpdateTimeline();
		}

		private void _UpdateTimeline()
		{
			for(int i=0; i<_cellItems.Length; i++)
			{
				int idx = i + _offset;
				// Positions past the end of the array get a null pointer, which blanks and
				// disables that cell.
				if(idx < _data.Length)
				{
					_cellItems[i].Initialize(_data[idx].battler.pointer, _data[idx].smallIcon, _data[idx].isPlayer, _data[idx].isSelected);
				}
				else
				{
					_cellItems[i].Initialize(BattlerPointer.GetNull(), null, false, false);
				}
			}
		}
	}
}

/*
 * Hosts a cached scrolling list of PlayerListCell rows and its own task executor, which Update
 * ticks once per frame after Init has created it. Dragging the list or its slider, and tapping a
 * row, all call SetFocus. A tap then passes the row on to _onSelect when one is set.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.PartyOrganize
{
	using SystemAction = System.Action;
	using SystemObject = System.Object;

	public class SelectListScrollContainer : ContentsView
	{
		[SerializeField]
		private CachedListScroll _scroll;

		TaskExecutor			_executor;
		SerialExecutableTask	_task;

		System.Action<InteractionView> _onSelect;

		public void Init()
		{
			_executor = new TaskExecutor();
			_task = new SerialExecutableTask();
			_executor.AddTask(_task);
            // Handlers are added on each call, so calling Init twice runs SetFocus twice per drag.
            _scroll.dragAction += (arg1, arg2) => { SetFocus(); };
            _scroll._sliderInteraction.dragAction += (arg1, arg2) => { SetFocus(); };
        }

		private void OnTapCell(InteractionView btn)
        {
            SetFocus();

            if (null != _onSelect)
			{
				_onSelect(btn);
			}
		}

        public void SetFocus()
        {
            foreach (var it in _scroll.itemInstanceList)
            {
                // Every item must be a PlayerListCell or this cast throws InvalidCastException.
                var cell = (PlayerListCell)it.Value;
            }
        }

        /// <summary>
        /// Init must have run first, since both fields are created there.
        /// </summary>
        public void Destroy()
		{
			_task.Clear();
			_executor.Clear();
		}

		#region UnityFunc
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			if (null != _executor) { _executor.Execute(); }
		}
		#endregion
	}
}

/*
 * Shows the one hunter task the user is working on, by filling a cell that is already placed and a
 * history list of that task's cleared quests. Awake hooks the cell's tap to OnTapCell once. Init
 * then stores the proxy and the tap callback that OnTapCell passes on. The detail and complete
 * callbacks are handed straight to the cell.
 */
using System;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class CurrentHunterTaskView : InteractionView
	{
		[SerializeField]
		private Transform _currentHunterTaskCellContainer;
		[SerializeField]
		private HunterTaskListCell _currentHunterTaskCell;
		[SerializeField]
		private HunterTaskHistoryView _hunterTaskHistoryView;
		private UserHunterTaskProxy _userHunterTaskProxy;
		private Action<InteractionView, UserHunterTaskProxy> _onTap;
		private void Awake()
		{
			if (this._currentHunterTaskCell != null)
			{
				this._currentHunterTaskCell.tappedAction += new Action<InteractionView>(this.OnTapCell);
			}
		}
		
		/// <summary>
		/// A null proxy returns before the cell and history are touched, but the tap callback has
		/// already been stored.
		/// </summary>
		public void Init(UserHunterTaskProxy userHunterTaskProxy, Action<InteractionView, UserHunterTaskProxy> onTapCell, Action<InteractionView, UserHunterTaskProxy> onTapDetail, Action<InteractionView, UserHunterTaskProxy> onTapComplete)
		{
			this._userHunterTaskProxy = userHunterTaskProxy;
			this._onTap = onTapCell;
			if (this._userHunterTaskProxy == null)
			{
				return;
			}
			this._currentHunterTaskCell.Init(this._userHunterTaskProxy);
			this._currentHunterTaskCell.onTapDetail = onTapDetail;
			this._currentHunterTaskCell.onTapComplete = onTapComplete;
			this._currentHunterTaskCell.transform.ResetTo(this._currentHunterTaskCellContainer);
			this._currentHunterTaskCell.SetActive(true);
			this._currentHunterTaskCell.inputTransfer = base.inputTransfer;
			// Taps on history cells get an empty handler, so tapping a cleared quest does nothing
			// here.
			this._hunterTaskHistoryView.Init(this._userHunterTaskProxy.GetClearUserQuestProxyList(), delegate(InteractionView arg1, UserQuestProxy arg2)
			{
			});
		}
		
		private void OnTapCell(InteractionView view)
		{
			if (this._onTap != null)
			{
				this._onTap(view, this._userHunterTaskProxy);
			}
		}
	}
}

/*
 * A dialog that lists the player's parties in a cached scroll list and reports which one the
 * player wants to edit. Init takes the deck list and an edit callback. Each scroll cell is set up
 * as a PartyListCell for one deck and routed to OnEdit, which passes this dialog and that deck on.
 * The back button and the back action close the dialog with a plain DialogResult.
 */
using System;
using UnityEngine;
using Game.Scene.UI;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using System.Collections.Generic;

namespace Game.Scene.PartyOrganize
{
	/// <summary>
	/// パーティ一覧ダイアログ
	/// </summary>
	public class PartyListDialogView : DialogView
	{
		#region Embedded field

		[SerializeField]
		private CachedListScroll _partyListScroll;
		
		[SerializeField]
		private InteractionView _backButton;

		private List<UserDeckProxy> _partyList;
		private Action<PartyListDialogView, UserDeckProxy> _onEdit;

		#endregion

		#region Public methods

		public static PartyListDialogView Create()
		{
			PartyListDialogView prefab = UnityEngine.Resources.Load<PartyListDialogView>("Scene/UI/PartyListDialog");
			PartyListDialogView instance = UnityEngine.Object.Instantiate<PartyListDialogView>(prefab);
			return instance;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="partyList">Party list.</param>
		/// <param name="onEdit">On edit.</param>
		public void Init(List<UserDeckProxy> partyList, Action<PartyListDialogView, UserDeckProxy> onEdit)
		{
			_partyList = partyList;
			_onEdit = onEdit;

			// A null list becomes an empty one, so the scroll list gets zero cells instead of a
			// null source.
			if( null == _partyList )
			{
				_partyList = new List<UserDeckProxy>();
			}
			
			if (null != _backButton)
			{
				_backButton.tappedAction += view => {
					OnBack();
				};
			}
			
			_partyListScroll.Initialize<UserDeckProxy>(
				_partyList, 
				(view, userPartyProxy) => {
					(view as PartyListCell).Init(userPartyProxy, OnEdit);
					(view as PartyListCell).Active();
				}, 
				string.Empty);
		}
		#endregion
		
		#region DialogView

		public override void OnBack()
		{
			// Back closes the dialog by submitting a bare DialogResult, while OnEdit only calls
			// the callback and leaves the dialog open.
			Submit (new DialogResult ());
		}
		#endregion

		#region Local

		void OnEdit( InteractionView view, UserDeckProxy userPartyProxy )
		{
			if( null!=_onEdit )
			{
				_onEdit( this, userPartyProxy );
			}
		}
		#endregion
	}
}

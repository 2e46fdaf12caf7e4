/*
 * A list cell for one saved party. Init stores the deck and an edit callback and shows the party
 * members and name. A tap on the edit button, wired in Awake, calls the callback from the latest
 * Init with this cell and that deck.
 */
using System;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using Game.Scene.Chara;
using Game.Model.Proxy;

namespace Game.Scene.PartyOrganize
{
	/// <summary>
	/// パーティ一覧セル
	/// </summary>
	public class PartyListCell : InteractionView
	{
		#region Embedded field

		[SerializeField]
		private PartyView _partyView;
		
		[SerializeField]
		private UILabel _partyName;

		[SerializeField]
		private InteractionView _editButton;

		private UserDeckProxy _party;
		private Action<InteractionView, UserDeckProxy> _onEdit;

		#endregion
		
		#region MonoBehaviour 

		private void Awake()
		{
			if( null!=_editButton )
			{
				_editButton.tappedAction += OnEdit;
			}
		}
		#endregion // MonoBehaviour
		
		#region Public methods
		
		public void Init(UserDeckProxy party, Action<InteractionView, UserDeckProxy> onEdit)
		{
			this._party = party;
			this._onEdit = onEdit;
			
			if (null != this._partyName)
			{
				this._partyView.Init(party, null);
			}

			if (null != this._partyName)
			{
				this._partyName.text = party.name;
			}
		}

		#endregion
		
		#region Private methods

		/// <summary>
		/// Does nothing until Init has supplied a callback.
		/// </summary>
		private void OnEdit(InteractionView btn)
		{
			if (null != this._onEdit)
			{
				this._onEdit(this, _party);
			}
		}
		#endregion
	}
}

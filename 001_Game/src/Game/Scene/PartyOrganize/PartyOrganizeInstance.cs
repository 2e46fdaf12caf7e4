/*
 * Edits the party shown in a PartySelectView using units picked from a CharacterSelectView. Two
 * focus references are kept, one party slot and one list cell, and tapping either one sets or
 * toggles its focus. Once both are set, Modify rewrites the deck's user_unit_ids, rebuilds the
 * proxy, refreshes the list's in-party marks and clears both focuses. Switching parties drops the
 * focuses, saves the new deck index as current and calls the change callback. Dispose removes the
 * handlers the constructor added and turns off the tap icons and the friend frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Engine.Sound;
using Network.Api;

namespace Game.Scene.PartyOrganize
{
	/// <summary>
	/// パーティ表示
	/// </summary>
	public class PartyOrganizeInstance
	{
		public PartyOrganizeInstance(
			PartySelectView _partySelectView, CharacterSelectView _characterSelectView, Action<UserDeckProxy> _onPartyChanged, TaskExecutor _te, List<UserUnit> _userUnitList)
		{
			this._partySelectView = _partySelectView;
			this._characterSelectView = _characterSelectView;
			this._onPartyChanged = _onPartyChanged;
			// List cells get their in-party mark when they are set up in OnInitListCharacterCell,
			// and their taps go to OnTapListCharacterCell.
			this._characterSelectView.Init(_te, _userUnitList, OnInitListCharacterCell, OnTapListCharacterCell, "編成キャラクター選択");
			this._partySelectView.onPressed += OnPressPartyCharacterCell;
			this._partySelectView.onTapped  += OnTapPartyCharacterCell;
			this._partySelectView.onChanged += OnPartySelectViewChanged;
			this._partySelectView.UpdateTapIcon(true);
			// The friend frame shows only for the deck at index 0, and RefreshList applies this
			// again after every change.
			this._partySelectView.SetFriendWakuActive(_partySelectView.currentDeckProxy.index==0);
		}

		private PartySelectView _partySelectView;
		private CharacterSelectView _characterSelectView;
		private Action<UserDeckProxy> _onPartyChanged;
		
	    public void Dispose()
		{
			if (null != _currentFocusPartyCharacter)
			{
				_currentFocusPartyCharacter.thumbnail.Focus(false);
			}
			if( null!= _currentFocusListCharacter)
			{
				_currentFocusListCharacter.Blur();
			}
			_partySelectView.onPressed -= OnPressPartyCharacterCell;
			_partySelectView.onTapped  -= OnTapPartyCharacterCell;
			_partySelectView.onChanged -= OnPartySelectViewChanged;
			_partySelectView.UpdateTapIcon(false);
			_partySelectView.SetFriendWakuActive(false);
		}
		
		void OnTapListCharacterCell(OrganizeCharacterIconCell cell)
		{
			Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
			// An empty cell is ignored unless a party slot is focused, because all it can do is
			// clear that slot.
			if (null == cell.model && null == _currentFocusPartyCharacter)
			{
				//編成していないキャラクターを編成していない場所で選択した
				return;
			}
			if (null != _currentFocusListCharacter)
			{
				//新たに違うキャラクターを選択したら一応現在フォーカスのブラーをしておく
				_currentFocusListCharacter.Blur();
			}
			// Tapping the focused cell again clears its focus. A different cell takes the focus
			// and Modify runs, which acts only when a party slot is also focused.
			if (_currentFocusListCharacter != cell)
			{
				cell.Focus();
				_currentFocusListCharacter = cell;
				Modify();
			}
			else
			{
				_currentFocusListCharacter = null;
			}
		}
		
		void OnInitListCharacterCell(OrganizeCharacterIconCell cell)
		{
			UserDeck userDeck = _partySelectView.currentDeckProxy.model;
			if (cell.model != null)
			{
				cell.gameObject.name = "party_organize_cell_" + cell.model.userUnitId;

				// Any matching id marks the cell as in the deck, and a cell with no match is left
				// as it is here.
				for (int i = 0; i < userDeck.user_unit_ids.Length; i++)
				{
					if (cell.model.userUnitId != userDeck.user_unit_ids[i])
					{
						continue;
					}
					cell.Embedded(true);
				}
			}
			else
			{
				cell.gameObject.name = "party_organize_cell_0";
			}
		}
		
		void OnPressPartyCharacterCell(PartyCharacterView cell)
		{
			Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch);
		}
		
		void OnTapPartyCharacterCell(PartyCharacterView cell)
		{
			Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
			if (null != _currentFocusPartyCharacter)
			{
				_currentFocusPartyCharacter.thumbnail.Focus(false);
			}
			// The same toggle as on the list side: tapping the focused slot again clears its
			// focus.
			if (cell != _currentFocusPartyCharacter)
			{
				cell.thumbnail.Focus(true);
				_currentFocusPartyCharacter = cell;
				Modify();
			}
			else
			{
				_currentFocusPartyCharacter = null;
			}
		}

		/// <summary>
		/// パーティ変更
		/// </summary>
		void OnPartySelectViewChanged(UserDeckProxy user_party_proxy)
		{
			if (null != _currentFocusListCharacter)
			{
				_currentFocusListCharacter.Blur();
			}
			if (null != _currentFocusPartyCharacter)
			{
				_currentFocusPartyCharacter.thumbnail.Focus(false);
			}
			_currentFocusPartyCharacter = null;
			_currentFocusListCharacter = null;
			
			// The shared user data saves the selected deck as current before the callback runs.
			Singleton<UserDataProxy>.instance.currentDeckIndex = user_party_proxy.index;
			
			if (null != _onPartyChanged)
			{
				_onPartyChanged(user_party_proxy);
			}
			
			RefreshList();
		}

		/// <summary>
		/// With the slot occupied, an empty cell clears the slot, a unit already in the deck trades
		/// places with it, and any other unit replaces it. With the slot empty, a unit already in
		/// the deck moves there and leaves 0 behind, and a new unit is placed there.
		/// </summary>
		void Modify()
		{
			if (null == _currentFocusListCharacter || null == _currentFocusPartyCharacter)
			{
				return;
			}

			UserDeckProxy userDeckProxy = _partySelectView.currentDeckProxy;
			if (_currentFocusPartyCharacter.userCharacterProxy != null)
			{
				if (_currentFocusListCharacter.model == null)
				{
					int num = userDeckProxy.GetAvailableMemberList().Count;
					// When GetAvailableMemberList has one entry or none, the slot keeps its unit,
					// but the focuses are still cleared below.
					if (1<num)
					{
						userDeckProxy.model.user_unit_ids[_currentFocusPartyCharacter.index] = 0L;
					}
				}
				else if (userDeckProxy.IsContainUserUnitId(_currentFocusListCharacter.model.userUnitId))
				{
					// For a swap with ids [10,20,0], slot 0 focused and unit 20 picked, partyIndex
					// 0 and listIndex 1 give [20,10,0].
					int partyIndex = userDeckProxy.FindUserUnitIdIndex(_currentFocusPartyCharacter.userCharacterProxy.userUnitId);
					int listIndex = userDeckProxy.FindUserUnitIdIndex(_currentFocusListCharacter.model.userUnitId);
					long partyUnitId = userDeckProxy.model.user_unit_ids[partyIndex];
					userDeckProxy.model.user_unit_ids[partyIndex] = userDeckProxy.model.user_unit_ids[listIndex];
					userDeckProxy.model.user_unit_ids[listIndex] = partyUnitId;
				}
				else
				{
					int partyIndex = userDeckProxy.FindUserUnitIdIndex(_currentFocusPartyCharacter.userCharacterProxy.userUnitId);
					userDeckProxy.model.user_unit_ids[partyIndex] = _currentFocusListCharacter.model.userUnitId;
				}
			}
			else if (_currentFocusListCharacter.model != null)
			{
				if (userDeckProxy.IsContainUserUnitId(this._currentFocusListCharacter.model.userUnitId))
				{
					int listIndex = userDeckProxy.FindUserUnitIdIndex(_currentFocusListCharacter.model.userUnitId);
					userDeckProxy.model.user_unit_ids[listIndex] = 0L;
					userDeckProxy.model.user_unit_ids[_currentFocusPartyCharacter.index] = _currentFocusListCharacter.model.userUnitId;
				}
				else
				{
					userDeckProxy.model.user_unit_ids[_currentFocusPartyCharacter.index] = _currentFocusListCharacter.model.userUnitId;
				}
			}
			
			// Rebuild comes after the id edits and before RefreshList and UpdatePartyData read the
			// deck.
			userDeckProxy.Rebuild();
			RefreshList();
			_currentFocusListCharacter.Blur();
			_currentFocusListCharacter = null;
			_currentFocusPartyCharacter.thumbnail.Focus(false);
			_currentFocusPartyCharacter = null;
			_partySelectView.UpdatePartyData();
		}
		
		/// <summary>
		/// Sets each list cell's in-party mark from the current deck, skipping cells that have no
		/// model.
		/// </summary>
		void RefreshList()
		{
			UserDeckProxy userDeckProxy = _partySelectView.currentDeckProxy;
			List<OrganizeCharacterIconCell> cellList = _characterSelectView.cellList;
			for (int i = 0; i < cellList.Count; i++)
			{
				if (cellList[i].model != null)
				{
					if (userDeckProxy.IsContainUserUnitId(cellList[i].model.userUnitId))
					{
						cellList[i].Embedded(true);
					}
					else
					{
						cellList[i].Embedded(false);
					}
				}
			}
			_partySelectView.SetFriendWakuActive(0==userDeckProxy.index);
		}

		private PartyCharacterView _currentFocusPartyCharacter;
		private OrganizeCharacterIconCell _currentFocusListCharacter;
	}
}

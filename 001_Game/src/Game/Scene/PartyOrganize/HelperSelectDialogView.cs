/*
 * A confirm dialog that lets the player put a helper's unit into one slot of a deck. Initialize
 * fills the banner, stamina label and party view and starts with submit off. Tapping a slot with a
 * non-negative index turns submit on, moves the cursor there and redraws the party from a copy of
 * the deck list with the helper's unit in that slot. Submit returns the chosen slot through
 * HelperSelectDialogResult, and cancel returns -1.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Common;
using Engine.Sound;
using Network.Api;

namespace Game.Scene.PartyOrganize
{
	public class HelperSelectDialogView : CommonConfirmDialogView
	{
		/// <summary>
		/// 結果
		/// </summary>
		public class HelperSelectDialogResult : ConfirmDialogResult
		{
			/// <summary>
			/// The slot picked in the deck, or -1 when cancelled.
			/// </summary>
			public int helperIndex;
			
			public HelperSelectDialogResult(bool isYes, int helperIndex) : base(isYes)
			{
				this.helperIndex = helperIndex;
			}
		}

		[SerializeField]
		private PartyView _party;

		[SerializeField]
		private HelperBannerView _helperBanner;

		[SerializeField]
		private UISprite _cursor;
		
		[SerializeField]
		private UILabel _staminaCostLabel;

		/// <summary>
		/// 生成
		/// </summary>
		static public HelperSelectDialogView Create()
		{
			return PrefabInstantiate.Create<HelperSelectDialogView>("Scene/PartyOrganize/HelperSelectDialog");
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize( int stamina_cost, UserDeckProxy deck, UserProfile helper )
		{
			_staminaCostLabel.text = stamina_cost.ToString();
			
			_helperBanner.Initialize(helper, true);
			_helper = helper;
			
			_deckIndex = deck.index;
			_list = deck.characterList;
			
			_party.Init(deck, null);
			
			// Handlers are added with +=, so each Initialize call adds another pair to the party
			// view.
			_party.onPressed += obj => {
				Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch);
			};
			
			_party.onTapped += OnCellSelect;

			// The cursor and submit stay off until a slot is tapped, so submitResult reports a
			// tapped slot instead of the default 0.
			_cursor.enabled = false;
			
			// 送信ボタン無効化
			submitEnable = false;
		}
		
		void OnCellSelect( InteractionView obj )
		{
			Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
			
			PartyCharacterView view = (PartyCharacterView)obj;
			// A cell with a negative index is ignored, and submit state, cursor and preview stay
			// as they were.
			if( 0 <= view.index )
			{
				// 送信ボタン有効化
				submitEnable = true;
			}
			else
			{
				return;
			}
			
			_cursor.enabled = true;
			_cursor.transform.position = view.transform.position;

			_index = view.index;
			
			// The deck's list is copied, so replacing one entry leaves the deck's own list
			// unchanged. Each tap rebuilds from that original, so only one slot shows the helper
			// at a time.
			List<UserCharacterProxy> helperList = new List<UserCharacterProxy>(_list);
			helperList[_index] = new UserCharacterProxy( _helper.unit.unitMaster, _helper.unit.level );
			
			UserDeckProxy helperDeck = new UserDeckProxy( helperList, _deckIndex );
			_party.UpdatePartyData( helperDeck );
		}

		#region OverrideMethods

		protected override ConfirmDialogResult submitResult
		{
			get
			{
				return new HelperSelectDialogResult( true, _index );
			}
		}
		
		protected override ConfirmDialogResult cancelResult
		{
			get
			{
				return new HelperSelectDialogResult( false, -1 );
			}
		}
		#endregion // OverrideMethods
		#region Local
		private List<UserCharacterProxy> _list;
		
		private int _deckIndex;
		
		private UserProfile _helper;
		
		private int _index;
		#endregion
	}
}

/*
 * Wraps either one saved UserDeck or a plain list of characters as an ordered list of character
 * proxies, together with the deck's position among the player's decks. The UserDeck constructor
 * calls Rebuild, which resolves each stored user unit id through the UserDataProxy singleton. A
 * slot with id 0 or an unowned unit becomes null, which keeps list positions aligned with the
 * deck's slots. The lookup methods skip those null slots.
 */
using System.Collections.Generic;
using Network.Api;
using Engine.Common;

namespace Game.Model.Proxy
{
	/// <summary>
	/// ユーザー部隊プロキシ
	/// ※UserDeckは、サーバーレスポンス用のクラスのため、使いやすい形式に返還したものがUserDeckProxyとなる
	/// </summary>
	public class UserDeckProxy
	{
		private UserDeck _deck;
		private List<UserCharacterProxy> _characterList;

		private int _deckIndex;

		// 仮部隊名
		public UserDeckProxy (List<UserCharacterProxy> characterList, int deck_index)
		{
			// The list-only form has no UserDeck, so name returns an empty string, id returns 0
			// and Rebuild does nothing. The caller's list is kept as given rather than copied.
			_deck = null;
			_deckIndex = deck_index;

			_characterList = characterList;
		}

		public UserDeckProxy (UserDeck party, int deck_index)
		{
			_deck = party;
			_deckIndex = deck_index;

			Rebuild ();
		}

		public List<UserCharacterProxy> characterList {
			get {
				return _characterList;
			}
		}

		/// <summary>
		/// プレイヤーの部隊名を取得
		/// </summary>
		/// <returns>部隊名</returns>
		public string name {
			get {
				if (_deck == null) {
					return string.Empty;
				}

				if (string.IsNullOrEmpty (_deck.name)) {
					// An empty name is filled in from the deck id and written back into the
					// UserDeck, so deck_id 3 becomes 部隊3.
					_deck.name = string.Format ("部隊{0}", id);
				}

				return _deck.name;
			}
			set { _deck.name = value; }
		}

		public int id {
			get {
				if (_deck == null)
					return 0;
				return _deck.deck_id;
			}
		}

		public int index {
			get { 
				return _deckIndex; 
			}
		}

		public UserDeck model {
			get {
				return _deck;
			}
		}

		/// <summary>
		/// 部隊更新を適用
		/// ※データ形式を変換する
		/// </summary>
		public void Rebuild ()
		{
			if (_deck == null) {
				return;
			}

			// Rebuild should be called again after the deck's unit ids change. It builds a fresh
			// list, so earlier references to characterList are not updated.
			_characterList = new List<UserCharacterProxy> ();
			foreach (var userUnitId in _deck.user_unit_ids) {
				if (userUnitId == 0) {
					_characterList.Add (null);
				} else {
					var userUnit = UserDataProxy.instance.GetUserUnit (userUnitId);
					if (userUnit == null) {	// 部隊の編成中に、実際に持っているものでないユニットを入れて送信するとここが通るが、ゲーム起動時に新規に部隊を作ったタイミングでもユーザーキャラがないのでNutもしない
						_characterList.Add (null);	
					} else {
						_characterList.Add (new UserCharacterProxy (userUnit));	
					}
				}
			}
		}

		/// <summary>
		/// 引数のユニットが何番目に編成されているか
		/// の判定だがすでに持っているユニットの
		/// IDで判定してるのでいらないかも
		/// </summary>
		/// <returns>The user unit identifier index.</returns>
		/// <param name="user_unit_id">User unit identifier.</param>
		public int FindUserUnitIdIndex (long user_unit_id)
		{
			for (int i = 0; i < _characterList.Count; i++) {
				if (_characterList [i] == null) {
					continue;
				}
				
				if (_characterList [i].userUnitId == user_unit_id) {
					return i;
				}

			}

			// The method returns -1 when the unit is in no slot. Otherwise the value is the slot
			// position, with empty slots counted.
			return -1;
		}

		public bool IsContainUserUnitId (long user_unit_id)
		{
			for (int i = 0; i < _characterList.Count; i++) {
				if (_characterList [i] == null) {
					continue;
				}
				
				if (_characterList [i].userUnitId == user_unit_id) {
					return true;
				}

			}

			return false;
		}

		public List<UserCharacterProxy> GetAvailableMemberList ()
		{
			var list = new List<UserCharacterProxy>(this._characterList);

			// Empty slots are dropped here, so positions in this list no longer match the deck's
			// slot numbers.
			list.RemoveAll (obj => obj == null);

			return list;
		}
	}
}

/*
 * Shows one party at a time from a list of decks and lets the user page through them with next and
 * previous buttons or left and right swipes, wrapping at both ends. Init stores the list and
 * builds the page dots and a single PartyView on first use. It shows the paging controls only when
 * there is more than one deck. Every page change goes through UpdatePartyData, which redraws the
 * PartyView, moves the dot marker and raises onChanged with the new deck. Character press, tap and
 * long-tap events from the PartyView are passed up through the public actions of the same names.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.PartyOrganize
{
	/// <summary>
	/// デッキ選択
	/// </summary>
	public class PartySelectView : ContentsView
	{
        [SerializeField]
        InteractionView _nextButton;                // 次へボタン

        [SerializeField]
        InteractionView _prevButton;                // 前へボタン

		[SerializeField]
		GameObject _partyViewContainer;             // PartyView格納Obj

		[SerializeField]
		GameObject _dotsContainer;                  // Dots格納Obj

        [SerializeField]
        GameObject _friendWaku;                     // フレンド枠

		/// <summary>
		/// Raised from UpdatePartyData on every Init and every page change with the deck now shown,
		/// which is null when the list is empty.
		/// </summary>
		public event Action<Game.Model.Proxy.UserDeckProxy> onChanged;
		private PartyView _partyView;
		private Dots _dots;
        public Action<PartyCharacterView> onPressed;
        public Action<PartyCharacterView> onTapped;
        public Action<PartyCharacterView> onLongTapped;

        /// <summary>
        /// Read by position in CurrentDeck; Init and outside callers set it directly, as
        /// PartyOrganizeScene does from a deck's index value.
        /// </summary>
        public int currentDeckIndex { get; set; }
		private List<Game.Model.Proxy.UserDeckProxy> _deckList;

        // 現在の部隊情報
        public Game.Model.Proxy.UserDeckProxy currentDeckProxy
		{
			get
			{
				// Matches each deck's own index value rather than its list position as CurrentDeck
				// does, and gives the element type's default when no deck matches.
				return _deckList.Find(obj => obj.index == currentDeckIndex);
            }
        }

        // デッキリスト
        public List<Game.Model.Proxy.UserDeckProxy> deckProxyList
		{
			get
			{
				return _deckList;
			}
		}

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="deck">表示するパーティ</param>
        public void Init(Game.Model.Proxy.UserDeckProxy deck)
		{
			// Wraps the single deck so it goes through the list path, where a one-item list hides
			// the paging controls.
			var tmpList = new List<Game.Model.Proxy.UserDeckProxy>();
			tmpList.Add(deck);
			Init(tmpList);
		}

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <param name="deckList">表示する部隊リスト</param>
		/// <param name="deckIndex">最初に表示する部隊の索引</param>
		public void Init(List<Game.Model.Proxy.UserDeckProxy> deckList, int deckIndex = 0)
		{
			_deckList = deckList;
			currentDeckIndex = deckIndex;

			// A null list is replaced by an empty one so the Count checks below never see null.
			if (null == _deckList)
			{
				_deckList = new List<Game.Model.Proxy.UserDeckProxy>();
			}

            if (null == _dots)
            {
                // Built only on the first Init, so the number of dots comes from the first list's
                // size even if later calls pass a different list.
                _dots = Dots.Create(_dotsContainer, _deckList.Count, 34);
            }

            if (null == _partyView)
			{
				// Also built once; later Init calls reuse it and only redraw it through
				// UpdatePartyData. Assigning the handlers after Create works because the PartyView
				// reads them only when an event fires.
				_partyView = PartyView.Create(CurrentDeck(), _partyViewContainer);
                _partyView.onPressed = OnPressedCharacter;
                _partyView.onTapped = OnTappedCharacter;
                _partyView.onLongTapped = OnLongTappedCharacter;
            }

            if (1 < _deckList.Count)
            {
                _nextButton.gameObject.SetActive(true);
                _prevButton.gameObject.SetActive(true);
                _dots.gameObject.SetActive(true);
                // Handlers are removed before being added, so calling Init again does not
                // stack them.
                _nextButton.tappedAction -= OnNextParty;
                _prevButton.tappedAction -= OnPrevParty;
                _nextButton.tappedAction += OnNextParty;
                _prevButton.tappedAction += OnPrevParty;
                _dots.SetOn(currentDeckIndex);
            }
            else
            {
                _nextButton.gameObject.SetActive(false);
                _prevButton.gameObject.SetActive(false);
                _dots.gameObject.SetActive(false);
            }

            // Cells forward their input to this view, which is how a swipe over a character
            // reaches OnSwipe.
            _partyView.SetInputTransfer(this);

            SetFriendWakuActive(false);

			UpdatePartyData();
		}

        public void UpdateTapIcon(bool enable)
        {
            _partyView.UpdateTapIcon(enable);
        }

        /// <summary>
        /// デッキリスト情報を更新する
        /// サーバーとの通信時に差し替えるために利用
        /// (DECKの数、位置は同一なので単純な差し替えだけ実施)
        /// </summary>
        /// <param name="deckList"></param>
        public void UpdateData(List<Game.Model.Proxy.UserDeckProxy> deckList)
        {
            // Keeps the old list when the new one is null, empty or of another length, so
            // currentDeckIndex still points at the same slot in the replacement.
            if (deckList.IsNullOrEmpty() || _deckList.Count != deckList.Count)
            {
                return;
            }

            _deckList = deckList;
        }

		/// <summary>
		/// PartyViewの表示を更新する
		/// </summary>
		public void UpdatePartyData()
		{
			Game.Model.Proxy.UserDeckProxy deck = CurrentDeck();
			_partyView.UpdatePartyData(deck);
			_dots.SetOn(currentDeckIndex);

			if (null != onChanged)
			{
				onChanged(deck);
			}
		}

        public void SetFriendWakuActive(bool active)
        {
            if (null != _friendWaku)
            {
                _friendWaku.SetActive(active);
            }
        }

		/// <summary>
		/// 現在表示している部隊を返す
		/// </summary>
		/// <returns>現在表示している部隊</returns>
		private Game.Model.Proxy.UserDeckProxy CurrentDeck()
		{
			if (_deckList.IsNullOrEmpty())
			{
				return null;
			}
			// There is no range check here, so currentDeckIndex must lie inside the list.
			return _deckList[currentDeckIndex];
		}

		/// <summary>
		/// 部隊数を返す
		/// </summary>
		/// <returns>部隊数</returns>
		private int DeckCount()
		{
			if (null == _deckList)
			{
				return 0;
			}
			return _deckList.Count;
		}

        #region UI Event
        private void OnNextParty(InteractionView btn)
        {
            if (_deckList.Count == 1)
            {
                return;
            }

            // With 3 decks, index 2 becomes (2 + 1) % 3 = 0, wrapping to the first deck.
            currentDeckIndex = (currentDeckIndex + 1) % DeckCount();
            UpdatePartyData();
        }

        private void OnPrevParty(InteractionView btn)
        {
			if(_deckList.Count == 1) {
				return;
			}

            currentDeckIndex -= 1;
            // With 3 decks, index 0 becomes -1 and is wrapped to 3 - 1 = 2.
            currentDeckIndex = (currentDeckIndex >= 0) ? currentDeckIndex : DeckCount() - 1;
            UpdatePartyData();
        }

        private void OnPressedCharacter(PartyCharacterView partyCharacterView)
        {
            if (null != onPressed)
            {
                onPressed(partyCharacterView);
            }
        }

        private void OnTappedCharacter(PartyCharacterView partyCharacterView)
        {
            if (null != onTapped)
            {
                onTapped(partyCharacterView);
            }
        }

        private void OnLongTappedCharacter(PartyCharacterView partyCharacterView)
        {
            if (null != onLongTapped)
            {
                onLongTapped(partyCharacterView);
            }
        }

        protected override void OnSwipe(SwipeDirection direction)
        {
            // A left swipe pages forward and a right swipe pages back; other directions are
            // ignored.
            switch (direction)
            {
                case SwipeDirection.Left:
                    OnNextParty(this);
                    break;
                case SwipeDirection.Right:
                    OnPrevParty(this);
                    break;
            }
        }
        #endregion
    }
}

/*
 * Draws one party as a fixed row of character cells and relays the cells' press, tap and long-tap
 * events to whoever owns it. Create loads the prefab from Resources, instantiates it under the
 * given parent and calls Init. Init gives each cell its slot number and this view's forwarding
 * handlers before filling the cells from the party. Later calls to UpdatePartyData swap the shown
 * party without rebuilding the cells.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;
using Game.Model.Proxy;
using System.Collections.Generic;
using System;

namespace Game.Scene.PartyOrganize
{
    /// <summary>
    /// 部隊情報視覚化
    /// </summary>
    public class PartyView : BaseBehaviour
    {
        /// <summary>
        /// Cell slots in display order; a cell's position in this list is the slot number it
        /// receives in Init.
        /// </summary>
        [SerializeField]
        List<PartyCharacterView> _characterViewList;
        public System.Action<PartyCharacterView> onPressed { get; set; }
        public System.Action<PartyCharacterView> onTapped { get; set; }
        public System.Action<PartyCharacterView> onLongTapped { get; set; }
        private Game.Model.Proxy.UserDeckProxy _party;

        #region Initialize
        public static PartyView Create(Game.Model.Proxy.UserDeckProxy party, GameObject parent)
        {
            // ロード
            var instance = Resources.Load<PartyView>("Scene/PartyOrganize/PartyView");

            // 生成
            var material = GameObject.Instantiate<PartyView>(instance);
            material.transform.ResetTo(parent);

            // 初期化
            material.Init(party);
            return material;
        }

        public void Init(Game.Model.Proxy.UserDeckProxy party, System.Action<PartyCharacterView> onCellInitialize = null)
        {
            for (int i = 0; i < _characterViewList.Count; i++)
            {
                // The cells hold these private methods rather than the public actions, so the
                // actions can be assigned or replaced after Init and still be reached.
                _characterViewList[i].Init(i, OnPressedCharacter, OnTappedCharacter, OnLongTappedCharacter);
            }

            UpdatePartyData(party);

            // Runs after the cells are filled with data, so the callback sees each cell's current
            // contents.
            if (null != onCellInitialize)
            {
                for (int i = 0; i < _characterViewList.Count; ++i)
                {
                    onCellInitialize(_characterViewList[i]);
                }
            }
        }

        /// <summary>
        /// タップアイコンを更新する
        /// </summary>
        /// <param name="enable"></param>
        public void UpdateTapIcon(bool enable)
        {
            foreach (var characterView in _characterViewList)
            {
                characterView.SetTapIcon(enable);
            }
        }

        /// <summary>
        /// 情報を更新する
        /// </summary>
        /// <param name="party"></param>
        public void UpdatePartyData(Game.Model.Proxy.UserDeckProxy party)
        {
            // Stored before the null check, so after a null party GetUserPartyProxy also returns
            // null while the cells keep their old contents.
            _party = party;

            if (null == _party)
            {
                Debug.LogWarning("Party is null.");
                return;
            }

            // Both the cell list and the party's characterList need at least
            // Constants.partyMemberMax entries, unless a null cell ends the loop first.
            for (int i = 0; i < Constants.partyMemberMax; ++i)
            {
                var cell = _characterViewList[i];

                if (null == cell)
                {
                    break;
                }

                cell.UpdateData(_party.characterList[i]);
            }
        }

        public UserDeckProxy GetUserPartyProxy()
        {
            return _party;
        }

        public void SetInputTransfer(InteractionView target)
        {
            // Input on any cell is handed to the target; PartySelectView passes itself here.
            foreach (var cell in _characterViewList)
            {
                cell.inputTransfer = target;
            }
        }
        #endregion

        #region UI Event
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
        #endregion
    }
}

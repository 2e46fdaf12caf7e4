/*
 * Shows one side of an arena matchup: the tier name and user name labels, and a party panel built
 * from the given battle units.
 */
using Game.Scene.UI;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Arena
{
    /// <summary>
    /// アリーナのユーザ情報表示View
    /// </summary>
    public class ArenaUserPartyView : ContentsView
    {
        [SerializeField] private UILabel _tierName;
        [SerializeField] private UILabel _userName;
        [SerializeField] private ArenaPartyView _arenaPartyView;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="user_name"></param>
        /// <param name="tier_name"></param>
        /// <param name="battle_unit_arr"></param>
        public void Init(string user_name,
                         string tier_name,
                         BattleUnit[] battle_unit_arr
                         )
        {
            _tierName.text = tier_name;
            _userName.text = user_name;

            // The battle unit array goes straight to the party panel, which builds the unit
            // display from it.
            _arenaPartyView.Init(battle_unit_arr);
        }
    }
} // end namespace Game.Scene.Arena

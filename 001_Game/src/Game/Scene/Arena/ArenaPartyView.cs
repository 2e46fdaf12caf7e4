/*
 * Fills a row of character slots from a battle unit array, one unit per slot at the same index.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.PartyOrganize;
using Network.Api;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaPartyView : MonoBehaviour
    {
        [SerializeField]
        private List<PartyCharacterView> _characterViewList;

        /// <summary>
        /// A null array leaves every slot untouched.
        /// </summary>
        public void Init(BattleUnit[] battle_unit_arr)
        {
            if (battle_unit_arr == null)
            {
                return;
            }

            // Slots are walked by the slot list, not the array: with 5 slots and 3 units, slots 3
            // and 4 are skipped and keep their earlier content.
            for (int i = 0; i < _characterViewList.Count; i++)
            {
                var characterView = _characterViewList[i];

                if (characterView == null)
                {
                    continue;
                }

                if (battle_unit_arr.Length <= i)
                {
                    continue;
                }

                if (battle_unit_arr[i] == null)
                {
                    continue; 
                }

                // A unit_id of 0 is treated as an empty position and skipped, as are null slot
                // views and null units.
                if (battle_unit_arr[i].unit_id == 0)
                {
                    continue;
                }

                var model = new UserCharacterProxy(battle_unit_arr[i].unitMaster, battle_unit_arr[i].level);

                // The slot's index is i; tapping the slot opens the character detail view through
                // its thumbnail.
                characterView.Init(i, null, (obj) =>
                {
                    obj.thumbnail.ShowCharacterDetailView();
                }, null);

                characterView.UpdateData(model);
            }
        }
    }
}

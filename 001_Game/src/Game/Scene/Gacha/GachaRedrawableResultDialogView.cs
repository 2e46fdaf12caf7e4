/*
 * Fills the grid with one small icon per reward in the draw response. Type 1 becomes a character
 * icon, type 2 an equipment icon and type 3 an item icon with its count, and any other type adds
 * nothing. The grid is laid out once after all icons are added, so Initialize should run once on a
 * fresh dialog to avoid stacking icons from an earlier draw.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.Chara;
using Game.Scene.Equipment;
using Game.Scene.UI;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Gacha
{
    public class GachaRedrawableResultDialogView : CommonConfirmDialogView
    {
        [SerializeField]
        UIGrid _grid;

        public void Initialize(GachaDrawProxy gacha_draw)
        {
            foreach (RewardItem reward in gacha_draw.response.rewards)
            {
                if (reward.type == 1)
                {
                    CharacterIconView view = CharacterIconView.Create(_grid.gameObject);
                    view.Initialize(new UserCharacterProxy(Master.Units.GetById(reward.id), 1), null);
                    view.transform.ResetTo(_grid);
                }
                else if (reward.type == 3)
                {
                    UserItemIconSmallView item = UserItemIconSmallView.Create();
                    item.Initialize(new UserItem(reward.id, reward.num), null);
                    item.transform.ResetTo(_grid);
                }
                else if (reward.type == 2)
                {
                    UserEquipmentIconView equip = UserEquipmentIconView.CreateSmall();
                    equip.Initialize(new UserEquipment(0L, reward.id, false, 0, 1, 0L, false, 0), null);
                    equip.transform.ResetTo(_grid);
                }
            }

            this._grid.Reposition();
        }
    }
}

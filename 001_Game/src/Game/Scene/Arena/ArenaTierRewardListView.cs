/*
 * Specialises the generic select list for tier data and ArenaTierRewardListCell, adding nothing of
 * its own.
 */
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaTierRewardListView : InventorySelectView<ArenaDatumProxy, ArenaTierRewardListCell>
    {

    }
}

/*
 * Declares an empty BattleRoom class whose only member is a parameterless constructor.
 */
using Game.Studio;
using Game.MasterLegacy;
using Game.Battle.Controller;
using Game.Battle.Utility;


namespace Game.Battle
{
    public class BattleRoom
    {
        public BattleRoom()
        {
        }
    }
}

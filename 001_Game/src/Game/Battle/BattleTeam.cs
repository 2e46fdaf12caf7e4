/*
 * Holds a team's parties. CreateOrGetParty pads the list with empty parties up to the index; for
 * example, index 2 on an empty team adds three.
 */
using System.Collections.Generic;

namespace Game.Battle
{
  public class BattleTeam
	{
    private List<BattleParty> _parties = new List<BattleParty>();

    public List<BattleParty> parties { get { return _parties; } } 

    public BattleParty CreateOrGetParty(int partyIndex)
		{
			while (_parties.Count <= partyIndex)
			{
				_parties.Add(new BattleParty());
			}
			return _parties[partyIndex];
		}
	}
}

/*
 * Records where each battler starts: type, index, team, party, cell and facing.
 */
using Game.Battle.Utility;
using System.Collections.Generic;

using IntVector2 = Game.Battle.Utility.IntVector2;

namespace Game.Battle
{
	// Battler配置情報
	public class BattlerPlacementData
	{
		public struct Placement
		{
			public int type;
			public int index;
			public int teamIndex;
			public int partyIndex;
			public IntVector2 pos;
			public float orientation;

			public Placement(int tp, int i, int team, int party, IntVector2 p, float o)
			{
				type = tp;
				index = i;
				teamIndex = team;
				partyIndex = party;
				pos = p;
				orientation = o;
			}
		}

	  public List<Placement> placements = new List<Placement>();
		
		public void AddPlacement(int type, int index, int team, int party, int posX, int posY, float orientation)
		{
			placements.Add(new Placement(type, index, team, party, new IntVector2(posX, posY), orientation));
		}

		/// <summary>
		/// Returns the highest team index plus one. Teams 0 and 2 give 3, and an empty list gives
		/// 0.
		/// </summary>
		public int numTeam { get {
			int n = 0;
			for (int i=0; i < placements.Count; ++i)
			{
				var ps = placements[i];
				if (ps.teamIndex + 1 > n)
				{
					n = placements[i].teamIndex + 1;
				}
			}
			return n;
		}}
	}
}

/*
 * Finds a spec's tier row: the first ArenaData.Array entry with this arena_data_id and the given
 * tier, or null.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	public partial class ArenaSpec
	{
		public ArenaDatum GetTier(int tier)
		{
			foreach (var arena in ArenaData.Array) {
				if(arena.arena_data_id == arena_data_id && arena.tier == tier)
				{
					return arena;
				}
			}
			return null;
		}
	}
}

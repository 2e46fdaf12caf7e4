/*
 * Adds tier-name, icon-name and next-tier helpers to ArenaDatum.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	public partial class ArenaDatum
	{
		public string tierName{ get { return name; } }

		/// <summary>
		/// Scans ArenaData.Array and returns the first row in the same group with tier+1. For
		/// example, tier 2 of group 5 finds group 5 tier 3; the top tier gets null.
		/// </summary>
		public ArenaDatum GetNextTier()
		{
			foreach (var arena in ArenaData.Array) {
				if(arena.arena_data_id == arena_data_id && arena.tier == tier+1)
				{
					return arena;
				}
			}
			return null;
		}

		public string iconAssetBundleName { get{ return "arena_icon"; } }
		public string iconAssetName { get{ return "arena_icon_" + graphic_id.ToString(); } }
	}
}

/*
 * Holds one rarity row with its name and level cap, packed as indices 0 to 2, plus the in-memory
 * Units_by_rarity list.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class UnitRarity
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // レアリティ名
		public string name;

		[MessagePackMember(2)] // レベル上限
		public int level_max;


		[NonSerialized]
		public List<Unit> Units_by_rarity;

		static UnitRarity()
		{
			MsgPackManager.PrepareType<UnitRarity>();
		}

	}
}

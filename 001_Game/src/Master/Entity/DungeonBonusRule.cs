/*
 * Master-data row pairing a DungeonBonusRuleType with one integer parameter, read by MessagePack
 * index; rule groups refer to it by id.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class DungeonBonusRule
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public DungeonBonusRuleType type;

		[MessagePackMember(2)]
		public int param;

		static DungeonBonusRule()
		{
			Network.Util.MsgPackManager.PrepareType<DungeonBonusRule>();
		}
	}
}

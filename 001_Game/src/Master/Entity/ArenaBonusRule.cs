/*
 * Master-data row pairing an ArenaBonusRuleType with one integer parameter, read by MessagePack
 * index; rule groups refer to it by id.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class ArenaBonusRule
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public ArenaBonusRuleType type;

		[MessagePackMember(2)]
		public int param;

		static ArenaBonusRule()
		{
			Network.Util.MsgPackManager.PrepareType<ArenaBonusRule>();
		}
	}
}

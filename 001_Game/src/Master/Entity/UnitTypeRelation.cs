/*
 * Relates a unit type id to a better_type_id as a three-field MessagePack record; neither id is
 * linked to a UnitType object here.
 */
using System;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class UnitTypeRelation
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // type_id
		public int type_id;

		[MessagePackMember(2)] // better_type_id
		public int better_type_id;


		static UnitTypeRelation()
		{
			MsgPackManager.PrepareType<UnitTypeRelation>();
		}

	}
}

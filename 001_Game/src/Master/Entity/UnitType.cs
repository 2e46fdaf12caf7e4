/*
 * Holds one unit type with its name, packed as indices 0 and 1. It also keeps four in-memory unit
 * lists, one per type slot of Unit, type_id to type_4_id.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class UnitType
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // ユニットタイプ名
		public string name;

		[NonSerialized]
		public List<Unit> Units_by_type_id;

		[NonSerialized]
		public List<Unit> Units_by_type_2_id;

		[NonSerialized]
		public List<Unit> Units_by_type_3_id;

		[NonSerialized]
		public List<Unit> Units_by_type_4_id;

		static UnitType()
		{
			MsgPackManager.PrepareType<UnitType>();
		}

	}
}

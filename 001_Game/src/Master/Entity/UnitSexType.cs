/*
 * Holds one sex type row, an id and a name packed as indices 0 and 1, with an in-memory
 * Units_by_sex_id list.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class UnitSexType
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // 名前
		public string name;


		[NonSerialized]
		public List<Unit> Units_by_sex_id;

		static UnitSexType()
		{
			MsgPackManager.PrepareType<UnitSexType>();
		}

	}
}

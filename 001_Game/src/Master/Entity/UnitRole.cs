/*
 * Holds one unit role with its icon file name, packed as indices 0 and 1, and an in-memory
 * Units_by_role_id list.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class UnitRole
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // アイコンファイル名
		public string icon_name;


		[NonSerialized] // アーティスト仕様書参照	
		public List<Unit> Units_by_role_id;

		static UnitRole()
		{
			MsgPackManager.PrepareType<UnitRole>();
		}

	}
}

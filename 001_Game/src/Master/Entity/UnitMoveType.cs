/*
 * Names a unit's movement type: GetLabel returns "歩行" (walking) for id 1, "飛行" (flying) for id 2,
 * and an empty string for any other id, such as 3.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class UnitMoveType
	{
		[MessagePackMember(0)] // id
		public int id;

		[NonSerialized]
		public List<Unit> Units_by_move_type_id;		// 移動タイプ

		static UnitMoveType()
		{
			MsgPackManager.PrepareType<UnitMoveType>();
		}

		public string GetLabel()
		{
			if ( id == 1 )
			{
				return "歩行";
			}
			else if ( id == 2 )
			{
				return "飛行";
			}
			return string.Empty;
		}
	}
}

/*
 * Master-data constant keyed by name, with one slot per value kind: string, int, float and a uint
 * date. Nothing here marks which slot a given row uses.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class Const
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public string name;

		[MessagePackMember(2)]
		public string value_str;

		[MessagePackMember(3)]
		public int value_int;

		[MessagePackMember(4)]
		public float value_float;

		[MessagePackMember(5)]
		public uint value_date;

		static Const()
		{
			Network.Util.MsgPackManager.PrepareType<Const>();
		}
	}
}

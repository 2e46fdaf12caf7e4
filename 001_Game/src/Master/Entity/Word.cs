/*
 * Master-data text row: a WordType and a ref_id identify what the flavor string belongs to, read
 * by MessagePack index.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class Word
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public WordType type;

		[MessagePackMember(2)]
		public int ref_id;

		[MessagePackMember(3)]
		public string flavor;

		static Word()
		{
			Network.Util.MsgPackManager.PrepareType<Word>();
		}
	}
}

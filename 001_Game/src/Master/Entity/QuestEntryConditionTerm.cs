/*
 * Holds one quest entry date range as start and end dates packed as unsigned ints, plus the
 * in-memory list of quests that use it.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class QuestEntryConditionTerm
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // 開催開始日
		public uint start_date;

		[MessagePackMember(2)] // 開催終了日
		public uint end_date;


		[NonSerialized]
		public List<Quest> Quests_by_quest_entry_condition_term_id;


		static QuestEntryConditionTerm()
		{
			MsgPackManager.PrepareType<QuestEntryConditionTerm>();
		}

	}
}

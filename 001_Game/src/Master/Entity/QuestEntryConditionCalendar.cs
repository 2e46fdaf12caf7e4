/*
 * Holds one quest entry schedule row as plain ints: a start hour, a duration in hours and a day of
 * week. It also carries the in-memory list of quests that use it.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class QuestEntryConditionCalendar
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // 開催開始時刻
		public int start_hour;

		[MessagePackMember(2)] // 開催時間
		public int duration_hour;

		[MessagePackMember(3)] // 開催曜日
		public int day_of_week;


		[NonSerialized]
		public List<Quest> Quests_by_quest_entry_condition_calendar_id;


		static QuestEntryConditionCalendar()
		{
			MsgPackManager.PrepareType<QuestEntryConditionCalendar>();
		}

	}
}

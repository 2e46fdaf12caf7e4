/*
 * Describes a quest reward as a MessagePack record: gem and gold amounts plus one item, one unit
 * and one equipment slot, each an id with a value. The matching Item1, Unit1 and Equipment1 links
 * are kept only in memory. So are two quest lists, one for first-time and one for every-time
 * rewards.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class QuestRewardSet
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // Reward名
		public string name;

		[MessagePackMember(2)] // ジェム付与数
		public int gem;

		[MessagePackMember(3)] // ゴールド付与数
		public int gold;

		[MessagePackMember(4)] // 景品アイテムID #1
		public int item_1_id;

		[MessagePackMember(5)] // 付与アイテム数 #1
		public int item_1_value;

		[MessagePackMember(6)] // 景品ユニットID #1
		public int unit_1_id;

		[MessagePackMember(7)] // 景品ユニットレベル #1
		public int unit_1_value;

		[MessagePackMember(8)] // 景品装備ID #1
		public int equipment_1_id;

		[MessagePackMember(9)] // 景品装備レベル #1
		public int equipment_1_value;


		[NonSerialized] // 景品アイテム #1
		public Item Item1;

		[NonSerialized] // 景品ユニット #1
		public Unit Unit1;

		[NonSerialized] // 景品装備 #1
		public Equipment Equipment1;

		[NonSerialized]
		public List<Quest> Quests_by_first_time_reward_set_id;

		[NonSerialized]
		public List<Quest> Quests_by_every_time_reward_set_id;


		static QuestRewardSet()
		{
			MsgPackManager.PrepareType<QuestRewardSet>();
		}

	}
}

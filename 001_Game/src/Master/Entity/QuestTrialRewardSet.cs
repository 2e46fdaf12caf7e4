/*
 * Serializable master-data record for a quest trial reward: gem and gold amounts plus one item,
 * unit and equipment, each given as an id and value. Its non-serialized fields hold the related
 * objects and quest lists, and the static constructor prepares the type with the MessagePack
 * manager.
 */
using MsgPack.Serialization;
using System.Collections.Generic;
using System;

namespace Master.Entity
{
	[Serializable]
	public class QuestTrialRewardSet
	{
		/// <summary>
		/// Member indexes fix each field's position in packed data, so renumbering them changes the
		/// format.
		/// </summary>
		[MessagePackMember(0)]
		public int id;
		[MessagePackMember(1)]
		public string name;
		[MessagePackMember(2)]
		public int gem;
		[MessagePackMember(3)]
		public int gold;
		[MessagePackMember(4)]
		public int item_1_id;
		[MessagePackMember(5)]
		public int item_1_value;
		[MessagePackMember(6)]
		public int unit_1_id;
		[MessagePackMember(7)]
		public int unit_1_value;
		[MessagePackMember(8)]
		public int equipment_1_id;
		[MessagePackMember(9)]
		public int equipment_1_value;
		/// <summary>
		/// These fields have no member index, so they stay outside the packed layout.
		/// </summary>
		[NonSerialized]
		public Item Item1;
		[NonSerialized]
		public Unit Unit1;
		[NonSerialized]
		public Equipment Equipment1;
		[NonSerialized]
		public List<Quest> Quests_by_trial_1_reward_set_id;
		[NonSerialized]
		public List<Quest> Quests_by_trial_2_reward_set_id;
		[NonSerialized]
		public List<Quest> Quests_by_trial_3_reward_set_id;
		[NonSerialized]
		public List<Quest> Quests_by_trial_all_reward_set_id;


		/// <summary>
		/// Runs once, before the type is first instantiated or its static members are used.
		/// </summary>
		static QuestTrialRewardSet()
		{
			Network.Util.MsgPackManager.PrepareType<QuestTrialRewardSet>();
		}
	}
}

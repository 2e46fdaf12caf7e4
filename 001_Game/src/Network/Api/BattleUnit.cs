// Stands in for the unit of a battle as the server sends it, with its parameters already computed.
using System;
using MsgPack.Serialization;

namespace Network.Api
{
	[Serializable]
	public class BattleUnit
	{
		/// <summary>
		/// The MessagePackMember indices, not the field names or their order, fix each field's
		/// slot. Renumbering or reusing an index breaks reading data written with the old layout.
		/// </summary>
		[MessagePackMember(0)] public long user_unit_id;
		[MessagePackMember(1)] public int unit_id;
		[MessagePackMember(2)] public int enemy_id;
		[MessagePackMember(3)] public int enemy_category_type;
		[MessagePackMember(4)] public string name;
		[MessagePackMember(5)] public int level;
		[MessagePackMember(6)] public int param_hp;
		[MessagePackMember(7)] public int param_mp_max;
		[MessagePackMember(8)] public int param_mp_initialize;
		[MessagePackMember(9)] public int param_str;
		[MessagePackMember(10)] public int param_def;
		[MessagePackMember(11)] public int param_mdef;
		[MessagePackMember(12)] public int param_agi;
		[MessagePackMember(13)] public int param_mov;
		[MessagePackMember(14)] public int param_critical_rate;
		[MessagePackMember(15)] public int param_block_rate;
		[MessagePackMember(16)] public int param_evasion_rate;
		/// <summary>
		/// The skill id arrays default to empty, so a unit created in code can be iterated without
		/// null checks.
		/// </summary>
		[MessagePackMember(17)] public int[] unit_auto_skill_1_ids = new int[0];
		[MessagePackMember(18)] public int[] unit_auto_skill_2_ids = new int[0];
		[MessagePackMember(19)] public int[] unit_auto_skill_3_ids = new int[0];
		[MessagePackMember(20)] public int[] unit_auto_skill_4_ids = new int[0];
		[MessagePackMember(21)] public int[] other_auto_skill_1_ids = new int[0];
		[MessagePackMember(22)] public int[] other_auto_skill_2_ids = new int[0];
		[MessagePackMember(23)] public int[] other_auto_skill_3_ids = new int[0];
		[MessagePackMember(24)] public int[] other_auto_skill_4_ids = new int[0];
		[MessagePackMember(25)] public string ai_script;
		[MessagePackMember(26)] public string behaviour_script;
		[MessagePackMember(27)] public int argument1;
		[MessagePackMember(28)] public int argument2;
		[MessagePackMember(29)] public int argument3;
		[MessagePackMember(30)] public int argument4;

		/// <summary>
		/// The master is looked up on every access. Nothing is cached here.
		/// </summary>
		public Master.Entity.Unit unitMaster { get { return Master.Units.GetById(unit_id); } }
	}

	[Serializable]
	public class BattleEquipment
	{
		[MessagePackMember(0)] public int equipment_id;
	}
}

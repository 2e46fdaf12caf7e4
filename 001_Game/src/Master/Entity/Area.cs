/*
 * Describes one area of a world map as a MessagePack record whose fields 0 to 11 are packed by
 * index. The World link and the three lists are left out of the packed data. Two getters derive
 * the flag icon names.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class Area
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)]
		public string name;

		[MessagePackMember(2)] // マップを識別するID
		public int world_id;

		[MessagePackMember(3)] // エリア種類
		public AreaType type;

		[MessagePackMember(4)] // ワールド座標
		public int world_x;

		[MessagePackMember(5)] // ワールド座標
		public int world_y;

		[MessagePackMember(6)] // エリアXサイズ
		public int size_x;

		[MessagePackMember(7)] // エリアYサイズ
		public int size_y;

		[MessagePackMember(8)] // エリア初期表示位置
		public int screen_default_x;

		[MessagePackMember(9)] // エリア初期表示位置
		public int screen_default_y;

		[MessagePackMember(10)]
		public string flavor;

		[MessagePackMember(11)]
		public int graphic_id;


		[NonSerialized]
		public World World;
		[NonSerialized]
		public List<GuildMasterSpeech> GuildMasterSpeechs_by_area_id;
		[NonSerialized]
		public List<HunterTask> HunterTasks_by_area_id;
		[NonSerialized]
		public List<AreaSpot> AreaSpots_by_area_id;


		static Area()
		{
			MsgPackManager.PrepareType<Area>();
		}

		public string flagAssetBundleName
		{
			get { return "areas_flag"; }
		}

		public string flagAssetName
		{
			// Casting the enum gives its number, so a type valued 3 yields "ico_flag_3", always
			// under the shared "areas_flag" bundle.
			get { return "ico_flag_" + ((int)this.type).ToString(); }
		}
	}
}

/*
 * Describes one spot inside an area as a MessagePack record with a position, icon, type and up to
 * four connected spot ids. The World and Area links and the dungeon and quest lists are held only
 * in memory.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class AreaSpot
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // エリア紹介文
		public string flavor;

		[MessagePackMember(2)] // エリアマップを識別するID
		public int world_id;

		[MessagePackMember(3)] // エリアスポットを識別するID
		public int area_id;

		[MessagePackMember(4)] // アイコン画像ID
		public int icon_id;

		[MessagePackMember(5)] // 種類
		public AreaSpotType type;

		[MessagePackMember(6)] // エリア内のX座標
		public int area_x;

		[MessagePackMember(7)] // エリア内のY座標
		public int area_y;

		/// <summary>
		/// Slots 1 to 4 hold connected spot ids only; no link fields in this class turn them into
		/// AreaSpot objects.
		/// </summary>
		[MessagePackMember(8)] // 繋がるエリアスポットID #1
		public int route_spot1_id;

		[MessagePackMember(9)] // 繋がるエリアスポットID #2
		public int route_spot2_id;

		[MessagePackMember(10)] // 繋がるエリアスポットID #3
		public int route_spot3_id;

		[MessagePackMember(11)] // 繋がるエリアスポットID #4
		public int route_spot4_id;


		[NonSerialized]
		public World World;
		[NonSerialized]
		public Area Area;
		[NonSerialized]
		public List<Dungeon> Dungeons_by_area_spot_id;
		[NonSerialized]
		public List<Quest> Quests_by_area_spot_id;


		static AreaSpot()
		{
			MsgPackManager.PrepareType<AreaSpot>();
		}

		// Asset名算出用プロパティ：アイコン用アセットバンドル名
		public string iconAssetBundleName
		{
			// Reads the linked Area object, not area_id, so Area must be set first; Area.id 5 and
			// icon_id 12 give "area_5" and "area_spots_12".
			get { return "area_" + this.Area.id.ToString(); }
		}

		// Asset名算出用プロパティ：アイコン用アセット名
		public string iconAssetName
		{
			get { return "area_spots_" + this.icon_id.ToString(); }
		}
	}
}

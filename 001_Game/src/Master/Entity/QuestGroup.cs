/*
 * Names a quest group and its banner; the banner asset name is "que_banner_" plus banner_id, so
 * banner_id 7 gives "que_banner_7".
 */
using System;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class QuestGroup
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // quest_group名
		public string group_name;

		[MessagePackMember(2)] // バナー画像指定
		public int banner_id;


		static QuestGroup()
		{
			MsgPackManager.PrepareType<QuestGroup>();
		}

		// バナー画像アセット名取得
		public string bannerAssetName
		{
			get{ return "que_banner_" + this.banner_id; }
		}

	}
}

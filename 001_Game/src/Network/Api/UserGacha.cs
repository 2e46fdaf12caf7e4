/*
 * Records a purchase_count for one pair of gacha_course_id and gacha_spec_id at indices 0 to 2.
 * The constructor copies the three values as given.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserGacha
	{
		[MessagePackMember(0)]
		public int gacha_course_id;
		
		[MessagePackMember(1)]
		public int gacha_spec_id;
		
		[MessagePackMember(2)]
		public int purchase_count;

		static UserGacha()
		{
			Network.Util.MsgPackManager.PrepareType<UserGacha>();
		}
		
		public UserGacha()
		{
		}
		
		public UserGacha(int gacha_course_id, int gacha_spec_id, int purchase_count) {
			this.gacha_course_id = gacha_course_id;
			this.gacha_spec_id = gacha_spec_id;
			this.purchase_count = purchase_count;
		}
	}
}

/*
 * Holds a user's progress on one mission: a current value against a condition_value, a status and
 * a removed flag. The master Mission is found by mission_id and cached.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;


namespace Network.Api
{
	[System.Serializable]
	public class UserMission
	{
		[MessagePackMember(0)]
		public int mission_id;
		
		/// <summary>
		/// Both counters are long. status is stored separately and is not derived from them here.
		/// </summary>
		[MessagePackMember(1)]
		public long value;
		
		[MessagePackMember(2)]
		public long condition_value;
		
		[MessagePackMember(3)]
		public UserMissionStatusType status;
		
		[MessagePackMember(4)]
		public bool removed;

		static UserMission()
		{
			Network.Util.MsgPackManager.PrepareType<UserMission>();
		}
		
		public UserMission()
		{
		}
		
		public UserMission(int mission_id, long value, long condition_value, UserMissionStatusType status, bool removed) {
			this.mission_id = mission_id;
			this.value = value;
			this.condition_value = condition_value;
			this.status = status;
			this.removed = removed;
		}

		Mission _master;
		/// <summary> 対応するマスタ取得 </summary>
		public Mission mission
		{
			get
			{
				if(_master != null)
				{
					return _master;
				}
				// Only a non-null result is kept. A later change to mission_id does not refresh a
				// cached record.
				_master = Master.Missions.GetById(mission_id);
				return _master;
			}
		}
	}
}

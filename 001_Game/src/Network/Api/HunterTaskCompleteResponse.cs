/*
 * Decoded hunter_task_complete reply: the updated UserData at member 0 and an array of RewardItem,
 * overflow_reward_items, at member 1.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class HunterTaskCompleteResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		[MessagePackMember(1)]
		public RewardItem[] overflow_reward_items;

		static HunterTaskCompleteResponse()
		{
			MsgPackManager.PrepareType<HunterTaskCompleteResponse>();
		}

		public HunterTaskCompleteResponse() {}

		public static HunterTaskCompleteResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Null bytes give a null response rather than an unpack attempt.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<HunterTaskCompleteResponse>(bytes, serializeType);
		}
	}
}

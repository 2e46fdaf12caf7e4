/*
 * Decoded mission_reward_receive reply holding the updated UserData at message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class MissionRewardReceiveResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static MissionRewardReceiveResponse()
		{
			MsgPackManager.PrepareType<MissionRewardReceiveResponse>();
		}

		public MissionRewardReceiveResponse() {}

		public static MissionRewardReceiveResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// A null payload returns null, so callers must check GetResponse before using
			// user_data.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<MissionRewardReceiveResponse>(bytes, serializeType);
		}
	}
}

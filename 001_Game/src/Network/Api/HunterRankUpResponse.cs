/*
 * Holds the UserData returned by hunter_rank_up, read from message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class HunterRankUpResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static HunterRankUpResponse()
		{
			MsgPackManager.PrepareType<HunterRankUpResponse>();
		}

		public HunterRankUpResponse() {}

		public static HunterRankUpResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// A null payload yields null, so the request's GetResponse can be null after a call.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<HunterRankUpResponse>(bytes, serializeType);
		}
	}
}

/*
 * Holds the UserData returned after a follow removal, read from message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class FollowRemoveResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static FollowRemoveResponse()
		{
			MsgPackManager.PrepareType<FollowRemoveResponse>();
		}

		public FollowRemoveResponse() {}

		public static FollowRemoveResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Returns null for a null payload, and the request's GetResponse passes that null
			// through.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<FollowRemoveResponse>(bytes, serializeType);
		}
	}
}

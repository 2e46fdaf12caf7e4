/*
 * Carries the UserData that the follow_add endpoint returns, decoded from message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class FollowAddResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static FollowAddResponse()
		{
			MsgPackManager.PrepareType<FollowAddResponse>();
		}

		public FollowAddResponse() {}

		public static FollowAddResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Null bytes give a null response instead of being unpacked.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<FollowAddResponse>(bytes, serializeType);
		}
	}
}

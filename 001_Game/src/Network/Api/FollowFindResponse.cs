/*
 * Decoded reply of follow_find: the matched user's UserData at member 0 and UserProfile at member
 * 1.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class FollowFindResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		[MessagePackMember(1)]
		public UserProfile user_profile;

		static FollowFindResponse()
		{
			MsgPackManager.PrepareType<FollowFindResponse>();
		}

		public FollowFindResponse() {}

		public static FollowFindResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// A null payload returns null, so callers get no response object at all rather than an
			// empty one.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<FollowFindResponse>(bytes, serializeType);
		}
	}
}

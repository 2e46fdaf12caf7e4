/*
 * Holds the UserData returned by hunter_task_stop, read from message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class HunterTaskStopResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static HunterTaskStopResponse()
		{
			MsgPackManager.PrepareType<HunterTaskStopResponse>();
		}

		public HunterTaskStopResponse() {}

		public static HunterTaskStopResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Returns null when bytes is null, without calling SerializationUtil.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<HunterTaskStopResponse>(bytes, serializeType);
		}
	}
}

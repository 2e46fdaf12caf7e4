/*
 * Decoded game_unlock reply holding the updated UserData at message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class GameUnlockResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static GameUnlockResponse()
		{
			MsgPackManager.PrepareType<GameUnlockResponse>();
		}

		public GameUnlockResponse() {}

		public static GameUnlockResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Null bytes short-circuit to a null response instead of being deserialized.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<GameUnlockResponse>(bytes, serializeType);
		}
	}
}

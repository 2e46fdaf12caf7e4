/*
 * Decoded player_name_update reply carrying the updated UserData at message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class PlayerNameUpdateResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static PlayerNameUpdateResponse()
		{
			MsgPackManager.PrepareType<PlayerNameUpdateResponse>();
		}

		public PlayerNameUpdateResponse() {}

		public static PlayerNameUpdateResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Null bytes give a null response rather than being passed to SerializationUtil.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<PlayerNameUpdateResponse>(bytes, serializeType);
		}
	}
}

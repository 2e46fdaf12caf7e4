/*
 * Decoded login_bonus_receive reply carrying the updated UserData at message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class LoginBonusReceiveResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static LoginBonusReceiveResponse()
		{
			MsgPackManager.PrepareType<LoginBonusReceiveResponse>();
		}

		public LoginBonusReceiveResponse() {}

		public static LoginBonusReceiveResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Null bytes produce a null response instead of an unpack call.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<LoginBonusReceiveResponse>(bytes, serializeType);
		}
	}
}

/*
 * Decoded quest_battle_continue reply holding the updated UserData at message member 0.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class QuestBattleContinueResponse : MessageBase
	{
		[MessagePackMember(0)]
		public UserData user_data;

		static QuestBattleContinueResponse()
		{
			MsgPackManager.PrepareType<QuestBattleContinueResponse>();
		}

		public QuestBattleContinueResponse() {}

		public static QuestBattleContinueResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Null bytes short-circuit to a null response, which the request's GetResponse then
			// returns as is.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<QuestBattleContinueResponse>(bytes, serializeType);
		}
	}
}

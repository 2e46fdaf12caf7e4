/*
 * Holds the decoded reply of the assets URL endpoint: a version string at message member 0 and a
 * manifest URL at member 1.
 */
using Network.Util;
using MsgPack.Serialization;

namespace Network.Api
{
	[System.Serializable]
	public class AssetsUrlGetResponse : MessageBase
	{
		[MessagePackMember(0)]
		public string version;

		[MessagePackMember(1)]
		public string manifest_url;

		static AssetsUrlGetResponse()
		{
			MsgPackManager.PrepareType<AssetsUrlGetResponse>();
		}

		public AssetsUrlGetResponse() {}

		public static AssetsUrlGetResponse UnPack(byte[] bytes, SerializeType serializeType)
		{
			// Null bytes yield a null response rather than an unpack attempt.
			if (bytes == null) return null;
			return SerializationUtil.Unpack<AssetsUrlGetResponse>(bytes, serializeType);
		}
	}
}

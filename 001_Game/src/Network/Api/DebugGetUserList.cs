/*
 * Asks /api/debug_get_user_list for users and decodes the reply into a User array. The request has
 * no fields, and Pack returns an empty byte array rather than serializing the object. As in the
 * other request classes, the reply handler stores the API error, the header and the unpacked
 * response on the instance. GetResponse returns the stored response, which is null before a reply
 * arrives or when the reply had no bytes.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// ユーザーリストを取得
/// 2015/06/03
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugGetUserListRequest : RequestBase<DebugGetUserListRequest, DebugGetUserListResponse>
    {

        private DebugGetUserListResponse _response;

        public DebugGetUserListRequest(){}

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_get_user_list";
        }

        /**
        * 多分使われないコルーチン
        */
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugGetUserListResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugGetUserListRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugGetUserListRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugGetUserListResponse.UnPack(bytes, GetSerializeType());
                    // Invoked after the three fields are set, so the callback can read the list
                    // through GetResponse.
                    callback(this);
                    return;
                },
                progressCallback
            );
        }

        public override Byte[] Pack()
        {
            // A zero-length body is sent instead of a serialized empty object, so
            // SerializationUtil and GetSerializeType are not used on the request side.
            return new byte[0];
        }

        public override DebugGetUserListResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugGetUserListResponse : MessageBase
    {
        [MessagePackMember(0)]
        public User[] user_list;

		static DebugGetUserListResponse()
		{
			MsgPackManager.PrepareType<DebugGetUserListResponse>();
		}

        public DebugGetUserListResponse(){}

        public static DebugGetUserListResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null byte array yields a null response rather than an exception, so callers must
            // check GetResponse for null; a response with an empty user_list is a different
            // outcome.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugGetUserListResponse>(bytes, serializeType);
        }
    }
}

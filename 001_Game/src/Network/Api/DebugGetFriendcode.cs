/*
 * Sends a user_id to debug_get_friendcode and reads a single friend_code string from the reply.
 * The request serializes itself for RpcHttpClient. The completion lambda unpacks the reply bytes
 * with the same serialize type and caches the result on the request, where GetResponse reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network.Util;
using MsgPack.Serialization;
using ApiError = Network.ApiError;
using Network.Http;

namespace Network.Api
{
    [Serializable]
    public class DebugGetFriendcodeRequest : RequestBase<DebugGetFriendcodeRequest, DebugGetFriendcodeResponse>
    {
        /// <summary>
        /// A long rather than an int, so a 64-bit user id is packed without narrowing; member index
        /// 0.
        /// </summary>
        [MessagePackMember(0)]
        public long user_id;

        /// <summary>
        /// Runs once before first use of the type, so PrepareType precedes any packing of this
        /// request.
        /// </summary>
        static DebugGetFriendcodeRequest()
        {
            MsgPackManager.PrepareType<DebugGetFriendcodeRequest>();
        }

        public DebugGetFriendcodeRequest() {}
        public DebugGetFriendcodeRequest(long user_id)
        {
            this.user_id = user_id;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/debug_get_friendcode";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // _response stays null when the reply bytes were null, even if no error was
                // recorded.
                _response = DebugGetFriendcodeResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<DebugGetFriendcodeRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugGetFriendcodeRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugGetFriendcodeResponse.UnPack(bytes, GetSerializeType());
                    // The callback receives this same request object, so results are read through
                    // GetResponse rather than through a separate argument.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private DebugGetFriendcodeResponse _response;
        public override DebugGetFriendcodeResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugGetFriendcodeResponse : MessageBase
    {
        /// <summary>
        /// The only field the reply carries, at member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public string friend_code;

        static DebugGetFriendcodeResponse()
        {
            MsgPackManager.PrepareType<DebugGetFriendcodeResponse>();
        }

        public DebugGetFriendcodeResponse(){}
        public static DebugGetFriendcodeResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null byte array short-circuits to null before the serializer is reached.
            if (bytes == null)
                return null;
            return bytes.Unpack<DebugGetFriendcodeResponse>(serializeType);
        }
    }
}

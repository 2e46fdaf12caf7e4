/*
 * Sends a target_quest_id to debug_target_quest_open and reads back UserData. The request
 * serializes itself with GetSerializeType, and RpcHttpClient delivers it. A completion lambda
 * stores the error, the header and the unpacked reply on the request for later reading. Both types
 * call PrepareType in static constructors, so it runs before either type is first used.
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
    public class DebugTargetQuestOpenRequest : RequestBase<DebugTargetQuestOpenRequest, DebugTargetQuestOpenResponse>
    {
        /// <summary>
        /// The only serialized request field, at member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public int target_quest_id;

        static DebugTargetQuestOpenRequest()
        {
            MsgPackManager.PrepareType<DebugTargetQuestOpenRequest>();
        }

        public DebugTargetQuestOpenRequest() {}
        public DebugTargetQuestOpenRequest(int target_quest_id)
        {
            this.target_quest_id = target_quest_id;
        }

        public override string GetUrl()
        {
            // Appends a fixed path to Network.Config.ApiEndPoint; the base comes from config, and
            // only the path is fixed here.
            return Network.Config.ApiEndPoint + "/api/debug_target_quest_open";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // UnPack returns null for null bytes, so a failed send can leave _response null
                // while _apiError holds the failure.
                _response = DebugTargetQuestOpenResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<DebugTargetQuestOpenRequest> callback)
        {
            // Passes null for the progress callback to the full overload.
            Call(callback, null);
        }

        public override void Call(Action<DebugTargetQuestOpenRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugTargetQuestOpenResponse.UnPack(bytes, GetSerializeType());
                    // The callback runs after the fields are assigned, so GetResponse is current
                    // inside it.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private DebugTargetQuestOpenResponse _response;
        public override DebugTargetQuestOpenResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugTargetQuestOpenResponse : MessageBase
    {
        /// <summary>
        /// Member index 0 in the reply.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;

        static DebugTargetQuestOpenResponse()
        {
            MsgPackManager.PrepareType<DebugTargetQuestOpenResponse>();
        }

        public DebugTargetQuestOpenResponse(){}
        public static DebugTargetQuestOpenResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null byte array yields null without touching the serializer.
            if (bytes == null)
                return null;
            return bytes.Unpack<DebugTargetQuestOpenResponse>(serializeType);
        }
    }
}

/*
 * Sends the push-notice refusal flag to the server and keeps the user data it returns. The request
 * packs one bool and posts it to the push-receive-setting-change path. The completion lambda
 * records the error, the header and the decoded response on the instance. Callers either drive the
 * enumerator from the parameterless Call and then read GetResponse, or pass a callback that
 * receives the finished request.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class PushReceiveSettingChangeRequest : RequestBase<PushReceiveSettingChangeRequest, PushReceiveSettingChangeResponse>
    {
        /// <summary>
        /// Index 0 carries the flag; a new instance leaves it false.
        /// </summary>
        [MessagePackMember(0)]
        public bool notice_refused;

        /// <summary>
        /// Null until a send completes with a body.
        /// </summary>
        private PushReceiveSettingChangeResponse _response;

        static PushReceiveSettingChangeRequest()
        {
            MsgPackManager.PrepareType<PushReceiveSettingChangeRequest>();
        }

        public PushReceiveSettingChangeRequest()
        {
        }

        /// <summary>
        /// Sets the flag that Pack will write.
        /// </summary>
        public PushReceiveSettingChangeRequest(bool notice_refused)
        {
            this.notice_refused = notice_refused;
        }

        /// <summary>
        /// Appends the fixed path to Config.ApiEndPoint with no separator check.
        /// </summary>
        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/push_receive_setting_change";
        }

        /// <summary>
        /// Returns SendMessage's enumerator; its lambda fills the result fields when the send calls
        /// it.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<PushReceiveSettingChangeRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PushReceiveSettingChangeResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        /// <summary>
        /// Uses a null progress callback.
        /// </summary>
        public override void Call(System.Action<PushReceiveSettingChangeRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        public override void Call(System.Action<PushReceiveSettingChangeRequest> callback, System.Action<float> progressCallback)
        {
            // The coroutine send applies results through the lambda below after the call has
            // returned.
            RpcHttpClient.Instance.SendMessageCoroutine<PushReceiveSettingChangeRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PushReceiveSettingChangeResponse.UnPack(bytes, this.GetSerializeType());

                    // Invoked after the fields are set, so the callback sees this request's own
                    // result.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Packs the single flag in the GetSerializeType format.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<PushReceiveSettingChangeRequest>(this, this.GetSerializeType());
        }

        /// <summary>
        /// Null until the send finishes; after that it reflects the last reply.
        /// </summary>
        public override PushReceiveSettingChangeResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class PushReceiveSettingChangeResponse : MessageBase
    {

        /// <summary>
        /// User state as the server sent it back after applying the change.
        /// </summary>
        [MessagePackMember(0)]
		public UserData user_data;

        static PushReceiveSettingChangeResponse()
        {
            MsgPackManager.PrepareType<PushReceiveSettingChangeResponse>();
        }

        public PushReceiveSettingChangeResponse()
        {
        }

        /// <summary>
        /// Null bytes give null; otherwise the body is decoded in the given format.
        /// </summary>
        public static PushReceiveSettingChangeResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<PushReceiveSettingChangeResponse>(bytes, serializeType);
        }
    }

}

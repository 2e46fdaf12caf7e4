/*
 * Sends the tutorial-quest-skip request with an empty body and keeps the user data it returns. The
 * request has no members, so Pack returns a zero-length array instead of calling the serializer.
 * The completion lambda still decodes the reply with GetSerializeType and stores it along with the
 * error and the header. GetResponse exposes that stored reply once a send has finished.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    /// <summary>
    /// Has no static constructor, since it has no fields to pack.
    /// </summary>
    [System.Serializable]
    public class TutorialQuestSkipRequest : RequestBase<TutorialQuestSkipRequest, TutorialQuestSkipResponse>
    {
        /// <summary>
        /// The only state; null until a send completes with a body.
        /// </summary>
        private TutorialQuestSkipResponse _response;

        /// <summary>
        /// The sole constructor, since the request carries no parameters.
        /// </summary>
        public TutorialQuestSkipRequest()
        {
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/tutorial_quest_skip";
        }

        /// <summary>
        /// Result fields are written only when SendMessage calls the lambda.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<TutorialQuestSkipRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = TutorialQuestSkipResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<TutorialQuestSkipRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        /// <summary>
        /// Starts the coroutine send and applies the result later in the lambda.
        /// </summary>
        public override void Call(System.Action<TutorialQuestSkipRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<TutorialQuestSkipRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = TutorialQuestSkipResponse.UnPack(bytes, this.GetSerializeType());

                    // Runs after the decoded reply is stored, so GetResponse is ready inside the
                    // callback.
                    callback(this);
                },
                progressCallback
                );
        }

        public override byte[] Pack()
        {
            // Returns a new zero-length array on every call, so the request body is always empty.
            return new byte[0];
        }

        public override TutorialQuestSkipResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class TutorialQuestSkipResponse : MessageBase
    {

        /// <summary>
        /// The user state the server returns after the skip.
        /// </summary>
        [MessagePackMember(0)]
		public UserData user_data;

        static TutorialQuestSkipResponse()
        {
            MsgPackManager.PrepareType<TutorialQuestSkipResponse>();
        }

        public TutorialQuestSkipResponse()
        {
        }

        /// <summary>
        /// Null bytes map to null; a body is decoded in the caller's format even though the request
        /// itself was not serialized.
        /// </summary>
        public static TutorialQuestSkipResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<TutorialQuestSkipResponse>(bytes, serializeType);
        }
    }

}

/*
 * Registers a password with the server for device change and gets back a code. The request packs
 * the password and posts it to the device-change-register path. The reply is decoded into a
 * response whose single field holds the code. Both Call overloads store the error, the header and
 * that response on the request, so GetResponse returns the code holder once a send has finished.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class DeviceChangeRegisterRequest : RequestBase<DeviceChangeRegisterRequest, DeviceChangeRegisterResponse>
    {
        /// <summary>
        /// The only packed member, written at index 0.
        /// </summary>
        [MessagePackMember(0)]
        public string password;

        /// <summary>
        /// Null until a send completes with a body, and overwritten by each later send.
        /// </summary>
        private DeviceChangeRegisterResponse _response;

        static DeviceChangeRegisterRequest()
        {
            MsgPackManager.PrepareType<DeviceChangeRegisterRequest>();
        }

        public DeviceChangeRegisterRequest()
        {
        }

        /// <summary>
        /// Stores the password as passed; an empty or null value is not rejected here.
        /// </summary>
        public DeviceChangeRegisterRequest(string password)
        {
            this.password = password;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/device_change_register";
        }

        /// <summary>
        /// The lambda, and so every field update, waits until the caller drives this enumerator.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<DeviceChangeRegisterRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DeviceChangeRegisterResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<DeviceChangeRegisterRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        /// <summary>
        /// Starts the send and returns; the result is applied later inside the lambda.
        /// </summary>
        public override void Call(System.Action<DeviceChangeRegisterRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<DeviceChangeRegisterRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DeviceChangeRegisterResponse.UnPack(bytes, this.GetSerializeType());

                    // Fires once the code-bearing response is stored, so the callback can read it
                    // through GetResponse.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Serializes the request in the format GetSerializeType gives, and the reply is decoded
        /// with the same value.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DeviceChangeRegisterRequest>(this, this.GetSerializeType());
        }

        public override DeviceChangeRegisterResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class DeviceChangeRegisterResponse : MessageBase
    {

        /// <summary>
        /// The code the server returns for this registration.
        /// </summary>
        [MessagePackMember(0)]
		public string code;

        /// <summary>
        /// Prepares the response type before it is first used.
        /// </summary>
        static DeviceChangeRegisterResponse()
        {
            MsgPackManager.PrepareType<DeviceChangeRegisterResponse>();
        }

        public DeviceChangeRegisterResponse()
        {
        }

        /// <summary>
        /// A null body gives a null response, so callers must check it before reading code.
        /// </summary>
        public static DeviceChangeRegisterResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DeviceChangeRegisterResponse>(bytes, serializeType);
        }
    }

}

/*
 * Sends an auth code, a code and a password to the device-change path and records only whether the
 * call succeeded. The request packs its three strings by member index and sends them through
 * RpcHttpClient. Its response type has no members, so UnPack never decodes the body and just
 * returns an empty instance or null. Callers judge the outcome through the stored error, and
 * GetResponse tells them only whether any body arrived.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class DeviceChangeRequest : RequestBase<DeviceChangeRequest, DeviceChangeResponse>
    {
        /// <summary>
        /// Slots 0 to 2 hold auth_code, code and password in that order.
        /// </summary>
        [MessagePackMember(0)]
        public string auth_code;

        [MessagePackMember(1)]
        public string code;

        [MessagePackMember(2)]
        public string password;

        /// <summary>
        /// Null until a send finishes; after that it is null exactly when the reply had no body.
        /// </summary>
        private DeviceChangeResponse _response;

        static DeviceChangeRequest()
        {
            MsgPackManager.PrepareType<DeviceChangeRequest>();
        }

        public DeviceChangeRequest()
        {
        }

        /// <summary>
        /// Stores the three strings as given; none is checked for null or empty here.
        /// </summary>
        public DeviceChangeRequest(string auth_code, string code, string password)
        {
            this.auth_code = auth_code;
            this.code = code;
            this.password = password;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/device_change";
        }

        /// <summary>
        /// The completion lambda runs only once the returned enumerator has been driven.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage<DeviceChangeRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DeviceChangeResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<DeviceChangeRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        /// <summary>
        /// The callback overload gives results to the caller; the enumerator overload above only
        /// stores them.
        /// </summary>
        public override void Call(System.Action<DeviceChangeRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<DeviceChangeRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DeviceChangeResponse.UnPack(bytes, this.GetSerializeType());

                    // Runs after the stored fields are updated, so the error can be checked inside
                    // the callback.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Packs all three strings in the format GetSerializeType selects.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DeviceChangeRequest>(this, this.GetSerializeType());
        }

        public override DeviceChangeResponse GetResponse()
        {
            return _response;
        }
    }

    /// <summary>
    /// Has no members and no static constructor, so MsgPackManager never prepares this type.
    /// </summary>
    [System.Serializable]
    public class DeviceChangeResponse : MessageBase
    {

        public DeviceChangeResponse()
        {
        }

        public static DeviceChangeResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Any non-null body, even an empty array, gives a new empty response; the bytes and
            // serializeType are never read.
            if (bytes == null) return null;
            return new DeviceChangeResponse();
        }
    }

}

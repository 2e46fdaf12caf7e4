/*
 * Calls hc_spend_log_get with no parameters. Pack returns an empty array, so no request fields are
 * serialized. The completion lambdas unpack the reply into HcSpendLogGetResponse and store it for
 * GetResponse. The request declares no fields and no static constructor, so PrepareType is not
 * called for it.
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
    public class HcSpendLogGetRequest : RequestBase<HcSpendLogGetRequest, HcSpendLogGetResponse>
    {

        public HcSpendLogGetRequest() {}

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/hc_spend_log_get";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // Stores the error and the header, then the response unpacked in the serialize
                // type from GetSerializeType.
                _response = HcSpendLogGetResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<HcSpendLogGetRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<HcSpendLogGetRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = HcSpendLogGetResponse.UnPack(bytes, GetSerializeType());
                    // Called after all three fields are set.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            // The request has no fields to send, so it returns a zero-length body without calling
            // the serializer.
            return new byte[0];
        }

        private HcSpendLogGetResponse _response;
        public override HcSpendLogGetResponse GetResponse()
        {
            return _response;
        }
    }
}

/*
 * Defines the request and response for the hc_add_log_get endpoint. The request sends an empty
 * body, and the HTTP client hands the reply bytes to a callback. That callback stores the error,
 * the header and the unpacked log list on the request, where GetResponse and the base-class
 * getters read them.
 */
using System;
using System.Collections;
using MsgPack.Serialization;
using Network;
using Network.Http;


namespace Network.Api
{
    [Serializable]
    public class HcAddLogGetRequest:RequestBase<HcAddLogGetRequest,HcAddLogGetResponse>
    {
        HcAddLogGetResponse _response;

        public HcAddLogGetRequest()
        {
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/hc_add_log_get";
        }

        /// <summary>
        /// Returns the client's enumerator; the fields are filled only when the callback runs, so
        /// GetResponse stays null until then.
        /// </summary>
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage( this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = HcAddLogGetResponse.UnPack( bytes, GetSerializeType() );
            } );
        }
        public override void Call( Action<HcAddLogGetRequest> callback )
        {
            Call( callback, null );
        }
        public override void Call( Action<HcAddLogGetRequest> callback, Action<float> progressCallback )
        {
            RpcHttpClient.Instance.SendMessageCoroutine( this, (apiError, responseHeader, bytes) =>  {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = HcAddLogGetResponse.UnPack( bytes, GetSerializeType() );
                // The caller's callback runs after the fields are set, so it can read GetResponse
                // and GetError directly.
                callback( this );
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            return new byte[] {};
        }

        public override HcAddLogGetResponse GetResponse()
        {
            return _response;
        }


    }

    [Serializable]
    public class HcAddLogGetResponse:MessageBase
    {
        [MessagePackMember(0)]
        public HcAddLog[] list;
        static HcAddLogGetResponse(){
        Util.MsgPackManager.PrepareType< HcAddLogGetResponse >();
        }
        public static HcAddLogGetResponse UnPack( byte[] bytes, Util.SerializeType serializeType ) {
            // Null bytes give a null response instead of an unpack attempt.
            if ( bytes == null ) {
                return null;
            }
            return Util.SerializationUtil.Unpack < HcAddLogGetResponse >( bytes, serializeType );
        }
    }



}

/*
 * Reports a failed purchase to the server. The request carries the item id, store-specific
 * purchase data and an error code, and it is packed with the request's serialize type. The
 * response carries no data, so success is judged by the request's error state after the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network;
using Network.Http;
using Network.Util;

namespace Network.Api
{
    [Serializable]
    public class PurchaseFailReportRequest:RequestBase<PurchaseFailReportRequest,PurchaseFailReportResponse>
    {
        /// <summary>
        /// MessagePackMember indices fix each field's position in the packed payload, so reordering
        /// or renumbering them changes what the server receives.
        /// </summary>
        [MessagePackMember(0)]
        public int item_id;
        [MessagePackMember(1)]
        public PurchaseAppleData apple_data;
        [MessagePackMember(2)]
        public PurchaseGoogleData google_data;
        [MessagePackMember(3)]
        public string error_code;

        PurchaseFailReportResponse _response;

        static PurchaseFailReportRequest() {
            Util.MsgPackManager.PrepareType< PurchaseFailReportRequest >();
        }
        public PurchaseFailReportRequest()
        {

        }

        /// <summary>
        /// Either store's purchase data may be passed; the constructor stores the arguments as
        /// given without checking them.
        /// </summary>
        public PurchaseFailReportRequest( int item_id , PurchaseAppleData apple_data , PurchaseGoogleData google_data , string error_code )
        {
            this.item_id = item_id;
            this.apple_data = apple_data;
            this.google_data = google_data;
            this.error_code = error_code;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/purchase_fail_report";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage( this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = PurchaseFailReportResponse.UnPack( bytes, GetSerializeType() );
            } );
        }
        public override void Call( Action<PurchaseFailReportRequest> callback )
        {
            Call( callback, null );
        }
        /// <summary>
        /// The response is unpacked before the caller's callback, so the callback can check IsError
        /// on the request it receives.
        /// </summary>
        public override void Call( Action<PurchaseFailReportRequest> callback, Action<float> progressCallback )
        {
            RpcHttpClient.Instance.SendMessageCoroutine( this, (apiError, responseHeader, bytes) =>  {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = PurchaseFailReportResponse.UnPack( bytes, GetSerializeType() );
                callback( this );
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack( this, GetSerializeType() );
        }

        public override PurchaseFailReportResponse GetResponse()
        {
            return _response;
        }

		
    }

    [Serializable]
    public class PurchaseFailReportResponse:MessageBase
    {
        


        /// <summary>
        /// The payload is never read: any non-null byte array yields a new empty response and null
        /// bytes yield null, so a null GetResponse only means that no bytes arrived.
        /// </summary>
        public static PurchaseFailReportResponse UnPack( byte[] bytes , SerializeType serializeType ) {
            if ( bytes == null ) {
                return null;
            }
            return new PurchaseFailReportResponse();
        }
    }



}

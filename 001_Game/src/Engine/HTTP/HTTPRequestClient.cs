/*
 * Declares the HTTP request contract. A pluggable codec encodes request bodies and decodes
 * response bodies with access to the URL and headers. A request runs as a coroutine with a retry
 * count and a millisecond timeout, and it reports through finish and error callbacks or an
 * optional receive callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;//UNITY_5_3以降はこっち
using System;

namespace Engine.HTTP
{
    //
    // バイナリコーデックのインターフェイス
    //

    public interface IBodyCodec
    {
        byte[] Encode ( byte[] payload , string url , Dictionary< string , object > headers );
        byte[] Decode ( byte[] payload , string url , Dictionary< string , object > headers );
    }

    public delegate void OnRecieveCallback ( ResponseObject response );

    public interface IHTTPRequest
    {
        void SetEventCallback( Action<string, int> onFinish , Action< int , HTTPRequestError > onError );
        void SetCodec ( IBodyCodec codec );

        IEnumerator StartRequest ( 
            string              url , 
            bool                isGET , 
            RequestDescription  request , 
            ResponseObject      response = null , 
            OnRecieveCallback   onRecieve = null,
            int retryCount = 1, 
            int timeoutMSec = 100000 );
    }
}

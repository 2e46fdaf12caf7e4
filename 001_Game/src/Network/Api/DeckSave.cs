/*
 * Sends an array of UserDeck objects to the deck_save endpoint and reads back a UserData payload.
 * Pack serializes the decks field with SerializationUtil under the request's serialize type. The
 * RPC client sends the request, and its reply callback stores the API error, the response header
 * and the unpacked DeckSaveResponse on the request, where GetResponse reads them. The callback
 * overloads hand the request back only after all three are stored.
 */
using System;
using System.Collections.Generic;

using Network.Util;
using MsgPack;
using MsgPack.Serialization;
using LZ4;

namespace Network.Api
{
    [Serializable]
    public class DeckSaveRequest : RequestBase<DeckSaveRequest, DeckSaveResponse>
    {
        /// <summary>
        /// Index 0 fixes this field's slot in the packed message. Each class has its own index
        /// layout, so the response's index 0 is a different field.
        /// </summary>
        [MessagePackMember(0)]
        public UserDeck[] decks;

        /// <summary>
        /// Only the reply callbacks below set this field. Until one runs it is null, and it stays
        /// null if the reply had no bytes.
        /// </summary>
        private DeckSaveResponse _response;


        /// <summary>
        /// A static constructor runs once, before the type is first used, so
        /// MsgPackManager.PrepareType has run before any Pack call on this class.
        /// </summary>
        static DeckSaveRequest()
        {
            MsgPackManager.PrepareType<DeckSaveRequest>();
        }

        public DeckSaveRequest()
        {
        }

        public DeckSaveRequest(UserDeck[] decks)
        {
            this.decks = decks;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/deck_save";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                // Results are stored on this instance rather than returned. Calling twice on one
                // instance leaves whichever reply was stored last.
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = DeckSaveResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<DeckSaveRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DeckSaveRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = DeckSaveResponse.UnPack(bytes, this.GetSerializeType());
                // The user callback runs last, so it can read GetResponse and the error directly.
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DeckSaveRequest>(this, this.GetSerializeType());
        }

        public override DeckSaveResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DeckSaveResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        static DeckSaveResponse()
        {
            MsgPackManager.PrepareType<DeckSaveResponse>();
        }

        public DeckSaveResponse()
        {

        }

        public static DeckSaveResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null payload yields a null response instead of reaching the deserializer.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<DeckSaveResponse>(bytes, serializeType);
        }
    }

}

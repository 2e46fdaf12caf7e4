/*
 * Sends a debug request to /api/debug_add_present that asks the server to add a present built from
 * flavor, life, item_type, item_id and item_value, then decodes a reply carrying user_data. The
 * request object packs its own fields and is handed to RpcHttpClient.Instance. The reply handler
 * stores the error, the header and the unpacked response on that same instance, and GetResponse
 * returns the stored response. Callers either pass a callback, which fires after those fields are
 * set, or run the IEnumerator from the parameterless Call and read the result afterwards.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// プレゼント付与
/// 2015/04/12
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugAddPresentRequest : RequestBase<DebugAddPresentRequest, DebugAddPresentResponse>
    {
        /// <summary>
        /// Member ids 0 to 4 fix each field's position under MsgPack-CLI, so renumbering or reusing
        /// an id changes what the server decodes.
        /// </summary>
        [MessagePackMember(0)]
        public string flavor;

        [MessagePackMember(1)]
        public int life;

        [MessagePackMember(2)]
        public int item_type;

        [MessagePackMember(3)]
        public int item_id;

        [MessagePackMember(4)]
        public int item_value;

        /// <summary>
        /// Null until a reply handler runs, and null again when that reply carried no bytes.
        /// </summary>
        private DebugAddPresentResponse _response;

		/// <summary>
		/// C# runs this once, before the first instance is made or a static member is used, so the
		/// type is prepared with MsgPackManager before Pack serializes it.
		/// </summary>
		static DebugAddPresentRequest()
		{
			MsgPackManager.PrepareType<DebugAddPresentRequest>();
		}

        public DebugAddPresentRequest(){}

        public DebugAddPresentRequest(string flavor, int life, int item_type, int item_id, int item_value)
        {
            this.flavor = flavor;
            this.life = life;
            this.item_type = item_type;
            this.item_id = item_id;
            this.item_value = item_value;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_add_present";
        }

        /**
        * 多分使われないコルーチン
        */
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugAddPresentResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugAddPresentRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugAddPresentRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugAddPresentResponse.UnPack(bytes, GetSerializeType());
                    // The fields are assigned first, so a callback that reads GetResponse or the
                    // error sees this reply and not an earlier one.
                    callback(this);
                    return;
                },
                progressCallback
            );
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override DebugAddPresentResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugAddPresentResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

		static DebugAddPresentResponse()
		{
			MsgPackManager.PrepareType<DebugAddPresentResponse>();
		}

        public DebugAddPresentResponse(){}

        public static DebugAddPresentResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugAddPresentResponse>(bytes, serializeType);
        }
    }
}

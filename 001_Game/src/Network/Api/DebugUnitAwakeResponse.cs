/*
 * Holds UserData at member index 0 and unpacks it from bytes in a given serialize type, returning
 * null for null input. Its static constructor calls PrepareType before first use.
 */
using System;
using Network.Util;
using MsgPack.Serialization;
using ApiError = Network.ApiError;
using Network.Http;

namespace Network.Api
{
    [Serializable]
    public class DebugUnitAwakeResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        static DebugUnitAwakeResponse()
        {
            MsgPackManager.PrepareType<DebugUnitAwakeResponse>();
        }

        public DebugUnitAwakeResponse(){}
        public static DebugUnitAwakeResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null)
                return null;
            return bytes.Unpack<DebugUnitAwakeResponse>(serializeType);
        }
    }
}

/*
 * Turns an object into bytes and back using the chosen SerializeType: the MsgPack map or array
 * layout through serializers from MsgPackManager, or Unity JsonUtility text encoded as UTF-8. Data
 * must be unpacked with the same type it was packed with, since each layout reads only its own
 * format.
 */
using System;
using System.Text;
using MsgPack.Serialization;
using UnityEngine;
using MsgPack;

namespace Network.Util
{
    public static class SerializationUtil
    {
        public static byte[] Pack<T>(T instance, SerializeType s)
        {
            switch (s)
            {
                case SerializeType.MsgPackCliMap:
                    
                    return MsgPackManager.Get<T>().PackSingleObject(instance);
                    
                case SerializeType.MsgPackCliArray:
                    return MsgPackManager.GetArray<T>().PackSingleObject(instance);
                case SerializeType.JsonUtility:
				    return UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(instance));
                // Any other SerializeType value throws an exception whose message is just the enum
                // name.
                default:

                    throw new System.Exception(s.ToString());
                   
            }
           
        }
        
        public static T Unpack<T>(this byte[] data, SerializeType s)
        {
            switch (s)
            {
                case SerializeType.JsonUtility:
				    return JsonUtility.FromJson<T>(UTF8Encoding.UTF8.GetString(data));
                case SerializeType.MsgPackCliMap:
                    return MsgPackManager.Get<T>().UnpackSingleObject(data);
                case SerializeType.MsgPackCliArray:
                    return MsgPackManager.GetArray<T>().UnpackSingleObject(data);
                default: throw new System.Exception(s.ToString());
            }
        }
    }
}

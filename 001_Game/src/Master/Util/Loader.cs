/*
 * Turns a downloaded master-data byte buffer into a TransferData and hands it to Initializer,
 * logging the buffer size and how long each stage takes. Load always decodes with the
 * MsgPackCliArray format, stores the data with SetData, and only then calls SetEntityRelation.
 */
using System;
using Network;
using Network.Util;
using UnityEngine;
using UnityEngine.Networking;
using Master.Util;

namespace Master.Util
{
    public static class Loader
    {
        public static void Load(byte[] bytes)
        {
            Debug.Log("[MasterData] download " + (bytes.Length) + "byte");

            // Ticks are 100-nanosecond units, so a 25,000-tick gap becomes a TimeSpan of 2.5 ms
            // and is logged as 2ms after truncation.
            long ticksBefore = System.DateTime.Now.Ticks;
            // The format is fixed here, so decode's other cases are never reached from Load.
            var t = decode(bytes, SerializeType.MsgPackCliArray);
            System.TimeSpan unPackSpan = new System.TimeSpan(System.DateTime.Now.Ticks - ticksBefore);
            Debug.Log("[MasterData] Unpack time: " + (long)unPackSpan.TotalMilliseconds + "ms");

            ticksBefore = System.DateTime.Now.Ticks;
            Initializer.SetData(t);
            System.TimeSpan setPackSpan = new System.TimeSpan(System.DateTime.Now.Ticks - ticksBefore);
            Debug.Log("[MasterData] SetData time:" + (long)setPackSpan.TotalMilliseconds + "ms");

            ticksBefore = System.DateTime.Now.Ticks;
            Initializer.SetEntityRelation();
            System.TimeSpan setEntityRelSpan = new System.TimeSpan(System.DateTime.Now.Ticks - ticksBefore);
            Debug.Log("[MasterData] SetEntityRelation time:" + (long)setEntityRelSpan.TotalMilliseconds + "ms");
        }

        public static TransferData decode(byte[] bytes, SerializeType serializeType)
        {
            // Every listed case passes the same type on to SerializationUtil.Unpack.
            switch (serializeType)
            {
                case SerializeType.JsonUtility:
                    // Unity内蔵のJsonバックエンドで処理したパターン.
                    return SerializationUtil.Unpack<TransferData>(bytes, SerializeType.JsonUtility);
                case SerializeType.MsgPackCliMap:
                    // バイナリとして扱って処理したパターン.
                    return SerializationUtil.Unpack<TransferData>(bytes, SerializeType.MsgPackCliMap);
                case SerializeType.MsgPackCliArray:
                    // バイナリとして扱って処理したパターン.
                    return SerializationUtil.Unpack<TransferData>(bytes, SerializeType.MsgPackCliArray);
            }
            // Reached only for a SerializeType that is not listed above.
            return null;
        }
    }
}

/*
 * Holds two shared MessagePack serialization contexts, one writing objects as maps and one as
 * arrays, both writing enums as their numeric values. The static constructor builds both contexts
 * and prepares common primitive, array and Unity types before any other member is used. Get
 * returns serializers from the map context and GetArray from the array context. The nested
 * serializers, registered in each context, write Unity vectors and quaternions as fixed-length
 * float arrays and DateTime as whole UTC seconds from the Unix epoch.
 */
using MsgPack;
using MsgPack.Serialization;
using UnityEngine;
using System;
using Network.Api;

namespace Network.Util
{
    public static class MsgPackManager
    {

        /// <summary>
        /// Used by both Get overloads, while arrayContext serves both GetArray overloads.
        /// Serializers obtained from a context keep that context's settings.
        /// </summary>
        public static SerializationContext mapContext;
        public static SerializationContext arrayContext;


        /// <summary>
        /// C# runs this before the first access to any static member, so the contexts are never
        /// null when Get or GetArray is called.
        /// </summary>
        static MsgPackManager()
        {
            arrayContext = NewArraySerializationContext();
            mapContext = NewMapSerializationContext();
            // PrepareType is the library's global call and is not tied to either context.
            PrepareType<string>();
            PrepareType<float>();
            PrepareType<double>();
            PrepareType<ulong>();
            PrepareType<Int64>();
            PrepareType<uint>();
            PrepareType<Int32>();
            PrepareType<UInt16>();
            PrepareType<Int16>();
            PrepareType<byte>();
            PrepareType<bool>();
            PrepareType<object>();
            PrepareType<string[]>();
            PrepareType<float[]>();
            PrepareType<double[]>();
            PrepareType<ulong[]>();
            PrepareType<Int64[]>();
            PrepareType<uint[]>();
            PrepareType<Int32[]>();
            PrepareType<UInt16[]>();
            PrepareType<Int16[]>();
            PrepareType<byte[]>();
            PrepareType<bool[]>();
            PrepareType<object[]>();
            PrepareType<Vector2>();
            PrepareType<Vector3>();
            PrepareType<Vector4>();
            PrepareType<Quaternion>();
            PrepareType<DateTime>();
        }


        //カスタムルールのシリアライザ
        public static SerializationContext NewMapSerializationContext()
        {
            // The two factory methods differ only in SerializationMethod. Each creates its own
            // serializer instances bound to the new context.
            SerializationContext context = new SerializationContext();
            context.EnumSerializationMethod = EnumSerializationMethod.ByUnderlyingValue;
            context.SerializationMethod = SerializationMethod.Map;
            // RegisterOverride replaces the library's serializer for the type within this context
            // only.
            context.Serializers.RegisterOverride<Vector2>(new Vector2Serializer(context));
            context.Serializers.RegisterOverride<Vector3>(new Vector3Serializer(context));
            context.Serializers.RegisterOverride<Vector4>(new Vector4Serializer(context));
            context.Serializers.RegisterOverride<Quaternion>(new QuaternionSerializer(context));
            context.Serializers.RegisterOverride<DateTime>(new DateTimeSerializer(context));
            return context;
        }

        //カスタムルールのシリアライザ
        public static SerializationContext NewArraySerializationContext()
        {
            SerializationContext context = new SerializationContext();
            context.EnumSerializationMethod = EnumSerializationMethod.ByUnderlyingValue;
            context.SerializationMethod = SerializationMethod.Array;
            context.Serializers.RegisterOverride<Vector2>(new Vector2Serializer(context));
            context.Serializers.RegisterOverride<Vector3>(new Vector3Serializer(context));
            context.Serializers.RegisterOverride<Vector4>(new Vector4Serializer(context));
            context.Serializers.RegisterOverride<Quaternion>(new QuaternionSerializer(context));
            context.Serializers.RegisterOverride<DateTime>(new DateTimeSerializer(context));
            return context;
        }

        /// <summary>
        /// The map and array forms are not interchangeable, so the getter used must match the form
        /// the other side writes or expects.
        /// </summary>
        public static MessagePackSerializer<T> Get<T>()
        {
            return MessagePackSerializer.Get<T>(mapContext);
        }

        public static MessagePackSerializer<T> GetArray<T>()
        {
            return MessagePackSerializer.Get<T>(arrayContext);
        }

        public static MessagePackSerializer Get(Type t)
        {
            return MessagePackSerializer.Get(t, mapContext);
        }

        public static MessagePackSerializer GetArray(Type t)
        {
            return MessagePackSerializer.Get(t, arrayContext);
        }

        public static void PrepareType<T>()
        {
            MessagePackSerializer.PrepareType<T>();
        }


        //この辺からShareで共通定義したものをシリアライズのための定義

        /**
         * Vector2
         */
        class Vector2Serializer : MessagePackSerializer<Vector2>
        {
            public Vector2Serializer(SerializationContext ownerContext) : base(ownerContext)
            {
            }

            /// <summary>
            /// Writes a two-element array of floats, x then y. UnpackFromCore reads them back in
            /// the same order, so the two methods must change together.
            /// </summary>
            protected override void PackToCore(Packer packer, Vector2 objectTree)
            {
                packer.PackArrayHeader(2);
                packer.Pack(objectTree.x);
                packer.Pack(objectTree.y);
            }

            protected override Vector2 UnpackFromCore(Unpacker unpacker)
            {
                float x, y;
                // Reads successive elements of the array the unpacker is positioned on.
                unpacker.ReadSingle(out x);
                unpacker.ReadSingle(out y);
                return new Vector2(x, y);
            }
        }
        /**
         * Vector3
         */
        class Vector3Serializer : MessagePackSerializer<Vector3>
        {
            public Vector3Serializer(SerializationContext ownerContext) : base(ownerContext)
            {
            }

            /// <summary>
            /// Same layout as Vector2 with z appended; the reader below must keep x, y, z order.
            /// </summary>
            protected override void PackToCore(Packer packer, Vector3 objectTree)
            {
                packer.PackArrayHeader(3);
                packer.Pack(objectTree.x);
                packer.Pack(objectTree.y);
                packer.Pack(objectTree.z);
            }

            protected override Vector3 UnpackFromCore(Unpacker unpacker)
            {
                float x, y, z;
                unpacker.ReadSingle(out x);
                unpacker.ReadSingle(out y);
                unpacker.ReadSingle(out z);
                return new Vector3(x, y, z);
            }
        }
        /**
         * Vector4
         */
        class Vector4Serializer : MessagePackSerializer<Vector4>
        {
            public Vector4Serializer(SerializationContext ownerContext) : base(ownerContext)
            {
            }

            protected override void PackToCore(Packer packer, Vector4 objectTree)
            {
                // Four floats in x, y, z, w order, matched by the four reads in UnpackFromCore.
                packer.PackArrayHeader(4);
                packer.Pack(objectTree.x);
                packer.Pack(objectTree.y);
                packer.Pack(objectTree.z);
                packer.Pack(objectTree.w);
            }

            protected override Vector4 UnpackFromCore(Unpacker unpacker)
            {
                float x, y, z, w;
                unpacker.ReadSingle(out x);
                unpacker.ReadSingle(out y);
                unpacker.ReadSingle(out z);
                unpacker.ReadSingle(out w);
                return new Vector4(x, y, z, w);
            }
        }

        /**
         * Quaternion
         */
        class QuaternionSerializer : MessagePackSerializer<Quaternion>
        {
            public QuaternionSerializer(SerializationContext ownerContext) : base(ownerContext)
            {
            }

            protected override void PackToCore(Packer packer, Quaternion objectTree)
            {
                // Uses the same four-float layout as Vector4, so a Quaternion and a Vector4 with
                // equal components encode identically.
                packer.PackArrayHeader(4);
                packer.Pack(objectTree.x);
                packer.Pack(objectTree.y);
                packer.Pack(objectTree.z);
                packer.Pack(objectTree.w);
            }

            protected override Quaternion UnpackFromCore(Unpacker unpacker)
            {
                float x, y, z, w;
                unpacker.ReadSingle(out x);
                unpacker.ReadSingle(out y);
                unpacker.ReadSingle(out z);
                unpacker.ReadSingle(out w);
                return new Quaternion(x, y, z, w);
            }
        }

        /**
         * DateTime
         */
        class DateTimeSerializer : MessagePackSerializer<DateTime>
        {
            private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            public DateTimeSerializer(SerializationContext ownerContext) : base(ownerContext)
            {
            }

            protected override void PackToCore(Packer packer, DateTime objectTree)
            {
                // Writes one uint of seconds. A Local DateTime is converted to UTC first, an
                // Unspecified one is taken as UTC, and fractions are dropped, so 90.7 seconds
                // after the epoch is written as 90.
                packer.Pack(DateTimeUtil.ToUtcUnixTime(objectTree));
            }

            protected override DateTime UnpackFromCore(Unpacker unpacker)
            {
                // Takes the current item from LastReadData as a UInt32 and returns it as local
                // time. A round trip keeps the instant to the second but not the original Kind.
                return DateTimeUtil.ToDateTime(unpacker.LastReadData.AsUInt32());
            }
        }
    }
}

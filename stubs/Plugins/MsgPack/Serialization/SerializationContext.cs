// Stands in for MsgPack.Cli's SerializationContext, its layout enums and its serializer repository.
using System;
using System.Collections.Concurrent;

namespace MsgPack.Serialization
{
    public enum SerializationMethod
    {
        Array,
        Map
    }

    public enum EnumSerializationMethod
    {
        ByName,
        ByUnderlyingValue
    }

    public sealed class SerializerRepository
    {
        internal readonly ConcurrentDictionary<Type, MessagePackSerializer> Map = new ConcurrentDictionary<Type, MessagePackSerializer>();

        public void RegisterOverride<T>(MessagePackSerializer<T> serializer)
        {
            Map[typeof(T)] = serializer;
        }
    }

    public sealed class SerializationContext
    {
        /// <summary>
        /// MsgPack.Cli's Default is a public settable property; this one is fixed.
        /// </summary>
        internal static readonly SerializationContext Default = new SerializationContext();

        public SerializationMethod SerializationMethod { get; set; }
        public EnumSerializationMethod EnumSerializationMethod { get; set; }

        public SerializerRepository Serializers { get; } = new SerializerRepository();
    }
}

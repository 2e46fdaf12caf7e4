// Stands in for MsgPack.Cli's MessagePackSerializer and MessagePackSerializer<T>.
using System;

namespace MsgPack.Serialization
{
    public abstract class MessagePackSerializer
    {
        protected MessagePackSerializer(SerializationContext ownerContext)
        {
            OwnerContext = ownerContext ?? SerializationContext.Default;
        }

        internal SerializationContext OwnerContext { get; private set; }

        internal abstract void PackObject(Packer packer, object value);

        // The unpacker has read the item (its value, or its array or map header).
        internal abstract object UnpackObject(Unpacker unpacker);

        public static MessagePackSerializer<T> Get<T>(SerializationContext context)
        {
            return (MessagePackSerializer<T>)Get(typeof(T), context);
        }

        public static MessagePackSerializer Get(Type targetType, SerializationContext context)
        {
            context = context ?? SerializationContext.Default;
            return context.Serializers.Map.GetOrAdd(targetType, t => (MessagePackSerializer)Activator.CreateInstance(typeof(ReflectionSerializer<>).MakeGenericType(t), context));
        }

        /// <summary>
        /// This does nothing here; in MsgPack.Cli it prepares the type for AOT platforms.
        /// </summary>
        public static void PrepareType<T>()
        {
        }
    }

    public abstract class MessagePackSerializer<T> : MessagePackSerializer
    {
        protected MessagePackSerializer(SerializationContext ownerContext) : base(ownerContext)
        {
        }

        protected abstract void PackToCore(Packer packer, T objectTree);

        protected abstract T UnpackFromCore(Unpacker unpacker);

        internal override void PackObject(Packer packer, object value)
        {
            if (value == null)
            {
                packer.Write(null);
            }
            else
            {
                PackToCore(packer, (T)value);
            }
        }

        internal override object UnpackObject(Unpacker unpacker)
        {
            return unpacker.LastReadData.IsNil ? default(T) : UnpackFromCore(unpacker);
        }

        public byte[] PackSingleObject(T objectTree)
        {
            var packer = new Packer();
            PackObject(packer, objectTree);
            return packer.ToArray();
        }

        public T UnpackSingleObject(byte[] buffer)
        {
            var unpacker = new Unpacker(buffer);
            if (!unpacker.Read())
            {
                throw new System.Runtime.Serialization.SerializationException("No data to unpack as " + typeof(T));
            }
            return (T)UnpackObject(unpacker);
        }
    }
}

// Stands in for MsgPack.Cli's Unpacker, reading through MessagePack-CSharp's MessagePackReader.
using System;
using System.Buffers;
using MessagePack;

namespace MsgPack
{
    public sealed class Unpacker
    {
        private readonly ReadOnlyMemory<byte> data;
        private int position;

        internal Unpacker(byte[] data)
        {
            this.data = data;
        }

        // After Read: the value, or the item count when IsArrayHeader or IsMapHeader is set.
        public MessagePackObject LastReadData { get; private set; }
        internal bool IsArrayHeader { get; private set; }
        internal bool IsMapHeader { get; private set; }

        internal bool Read()
        {
            IsArrayHeader = IsMapHeader = false;
            if (position >= data.Length)
            {
                return false;
            }
            var r = new MessagePackReader(data.Slice(position));
            object v;
            switch (r.NextMessagePackType)
            {
                case MessagePackType.Nil: r.ReadNil(); v = null; break;
                case MessagePackType.Boolean: v = r.ReadBoolean(); break;
                case MessagePackType.Integer: v = r.NextCode == MessagePackCode.UInt64 ? r.ReadUInt64() : (object)r.ReadInt64(); break;
                case MessagePackType.Float: v = r.NextCode == MessagePackCode.Float32 ? r.ReadSingle() : (object)r.ReadDouble(); break;
                case MessagePackType.String: v = r.ReadString(); break;
                case MessagePackType.Binary: v = r.ReadBytes().Value.ToArray(); break;
                case MessagePackType.Array: v = (long)r.ReadArrayHeader(); IsArrayHeader = true; break;
                case MessagePackType.Map: v = (long)r.ReadMapHeader(); IsMapHeader = true; break;
                default: v = r.ReadExtensionFormat().Data.ToArray(); break;
            }
            position += (int)r.Consumed;
            LastReadData = new MessagePackObject(v);
            return true;
        }

        public bool ReadSingle(out float result)
        {
            var ok = Read();
            // Nil, booleans and numeric strings convert here through Convert.ToSingle; MsgPack.Cli
            // throws for a value that is not a number.
            result = ok ? Convert.ToSingle(LastReadData.Value) : 0f;
            return ok;
        }

        // Skips what belongs to the item read last (the elements of an array or map).
        internal void SkipChildren()
        {
            long n = IsArrayHeader ? (long)LastReadData.Value : IsMapHeader ? 2 * (long)LastReadData.Value : 0;
            var r = new MessagePackReader(data.Slice(position));
            for (long i = 0; i < n; i++)
            {
                r.Skip();
            }
            position += (int)r.Consumed;
        }
    }
}

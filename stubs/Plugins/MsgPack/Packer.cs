// Stands in for MsgPack.Cli's Packer, writing through MessagePack-CSharp's MessagePackWriter.
using System;
using System.Buffers;
using MessagePack;

namespace MsgPack
{
    public sealed class Packer
    {
        private readonly ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();

        internal Packer()
        {
        }

        internal byte[] ToArray()
        {
            return buffer.WrittenSpan.ToArray();
        }

        public Packer Pack(float value)
        {
            return Write(value);
        }

        public Packer Pack(uint value)
        {
            return Write(value);
        }

        public Packer PackArrayHeader(int count)
        {
            var w = new MessagePackWriter(buffer);
            w.WriteArrayHeader(count);
            w.Flush();
            return this;
        }

        internal void PackMapHeader(int count)
        {
            var w = new MessagePackWriter(buffer);
            w.WriteMapHeader(count);
            w.Flush();
        }

        // null, bool, integers, float, double, string or byte[]
        internal Packer Write(object value)
        {
            var w = new MessagePackWriter(buffer);
            switch (value)
            {
                case null: w.WriteNil(); break;
                case bool b: w.Write(b); break;
                case float f: w.Write(f); break;
                case double d: w.Write(d); break;
                case string s: w.Write(s); break;
                case byte[] a: w.Write(a); break;
                case ulong u: w.Write(u); break;
                default: w.Write(Convert.ToInt64(value)); break;
            }
            w.Flush();
            return this;
        }
    }
}

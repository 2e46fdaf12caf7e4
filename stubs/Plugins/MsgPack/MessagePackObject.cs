// Stands in for MsgPack.Cli's MessagePackObject: one unpacked value.
using System;

namespace MsgPack
{
    public struct MessagePackObject
    {
        internal readonly object Value;

        internal MessagePackObject(object value)
        {
            Value = value;
        }

        internal bool IsNil
        {
            get { return Value == null; }
        }

        /// <summary>
        /// Nil gives 0 here; MsgPack.Cli throws.
        /// </summary>
        public uint AsUInt32()
        {
            return Convert.ToUInt32(Value);
        }
    }
}

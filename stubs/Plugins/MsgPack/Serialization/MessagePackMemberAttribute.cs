// Stands in for MsgPack.Cli's MessagePackMemberAttribute: the member's id (array position).
using System;

namespace MsgPack.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class MessagePackMemberAttribute : Attribute
    {
        public MessagePackMemberAttribute(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}

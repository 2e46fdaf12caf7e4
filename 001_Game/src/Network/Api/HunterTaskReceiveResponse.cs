/*
 * The hunter_task_receive reply carries only updated user data, decoded by UnPack.
 */
using System;
using MsgPack.Serialization;
using Network.Util;



namespace Network.Api
{
    [Serializable]
    public class HunterTaskReceiveResponse : MessageBase
    {
        static HunterTaskReceiveResponse()
        {
            MsgPackManager.PrepareType<HunterTaskReceiveResponse>();
        }


        [MessagePackMember(0)]
        public UserData user_data;
        public HunterTaskReceiveResponse() {
        }


		public static HunterTaskReceiveResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null, so GetResponse can be null after a call.
            if (bytes == null)
            {
                return null;
            }

            return SerializationUtil.Unpack<HunterTaskReceiveResponse>(bytes, serializeType);
        }
    }
}

/*
 * Holds a decoded reply with user data, the reward items given and a separate overflow reward
 * list, all read by member index 0 to 2. UnPack returns null for a null body.
 */
using UnityEngine;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class LuckyBoxReceiveResponse : MessageBase
    {

        [MessagePackMember(0)]
		public UserData user_data;

        [MessagePackMember(1)]
		public RewardItem[] rewards;

        /// <summary>
        /// Decoded at index 2, separate from rewards, so the two lists never share entries in the
        /// message.
        /// </summary>
        [MessagePackMember(2)]
		public RewardItem[] overflow_reward_items;

        static LuckyBoxReceiveResponse()
        {
            MsgPackManager.PrepareType<LuckyBoxReceiveResponse>();
        }

        public LuckyBoxReceiveResponse()
        {
        }

        public static LuckyBoxReceiveResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<LuckyBoxReceiveResponse>(bytes, serializeType);
        }
    }
}

/*
 * Reports the outcome of a quest to the quest_end endpoint and unpacks a large result covering
 * user data, rewards, experience, evolution, conversion and mastery results. The request carries a
 * clear flag, continue and turn counts, and three arrays, all packed under the request's serialize
 * type. Both Call paths pass the reply bytes to QuestEndResponse.UnPack and store the outcome on
 * the request for GetResponse. The response's member indices run from 0 to 14 with no gaps, and
 * each index is the slot its field is read from.
 */
using System;
using System.Collections.Generic;

using Network.Util;
using MsgPack;
using MsgPack.Serialization;
using LZ4;

namespace Network.Api
{
    [Serializable]
    public class QuestEndRequest : RequestBase<QuestEndRequest, QuestEndResponse>
    {
        [MessagePackMember(0)]
        public bool clear;

        [MessagePackMember(1)]
        public int continue_num;

        [MessagePackMember(2)]
        public int turn_num;

        /// <summary>
        /// The three arrays are packed as given. This class checks neither their lengths against
        /// each other nor whether they are null.
        /// </summary>
        [MessagePackMember(3)]
        public bool[] retires;

        [MessagePackMember(4)]
        public int[] active_skill_counts;

        [MessagePackMember(5)]
        public bool[] enemy_retires;

        /// <summary>
        /// Only the reply callbacks assign this field, so it is null before a reply and when the
        /// reply had no bytes.
        /// </summary>
        private QuestEndResponse _response;


        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before the first instance or static member is
        /// used.
        /// </summary>
        static QuestEndRequest()
        {
            MsgPackManager.PrepareType<QuestEndRequest>();
        }

        public QuestEndRequest()
        {
        }

        /// <summary>
        /// Assigns all six packed members, so an instance built here is ready for Pack. The
        /// parameterless constructor leaves the bools false, the ints 0 and the arrays null.
        /// </summary>
        public QuestEndRequest(bool clear, int continue_num, int turn_num, bool[] retires, int[] active_skill_counts, bool[] enemy_retires)
        {
            this.clear = clear;
            this.continue_num = continue_num;
            this.turn_num = turn_num;
            this.retires = retires;
            this.active_skill_counts = active_skill_counts;
            this.enemy_retires = enemy_retires;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/quest_end";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = QuestEndResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<QuestEndRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<QuestEndRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = QuestEndResponse.UnPack(bytes, this.GetSerializeType());
                // Called only after _response is set, so the callback sees either the parsed
                // result or null.
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // Serializes the six members at indices 0 to 5, using the same serialize type that
            // later unpacks the reply.
            return SerializationUtil.Pack<QuestEndRequest>(this, this.GetSerializeType());
        }

        public override QuestEndResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class QuestEndResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        /// <summary>
        /// trials and trial_rewards are separate arrays, as are drop_rewards and drop_rare_flags.
        /// Nothing in this class ties their lengths together.
        /// </summary>
        [MessagePackMember(1)]
        public bool[] trials;

        [MessagePackMember(2)]
        public RewardItem[] clear_rewards;

        [MessagePackMember(3)]
        public RewardItems[] trial_rewards;

        [MessagePackMember(4)]
        public RewardItem[] drop_rewards;

        [MessagePackMember(5)]
        public bool[] drop_rare_flags;

        /// <summary>
        /// quest_id at 11 and deck_id here come back in the response, although QuestEndRequest
        /// sends neither.
        /// </summary>
        [MessagePackMember(6)]
        public int deck_id;

        [MessagePackMember(7)]
        public ExpResult[] unit_exp_results;

        [MessagePackMember(8)]
        public ExpResult player_exp_result;

        [MessagePackMember(9)]
        public UnitEvolutionResult[] unit_evolution_results;

        [MessagePackMember(10)]
        public UnitConversionResult[] unit_conversion_results;

        [MessagePackMember(11)]
        public int quest_id;

        [MessagePackMember(12)]
        public EquipmentMasteryResult[] equipment_mastery_results;

        [MessagePackMember(13)]
        public UserProfile helper_profile;

        [MessagePackMember(14)]
        public RewardItem[] overflow_reward_items;

        static QuestEndResponse()
        {
            MsgPackManager.PrepareType<QuestEndResponse>();
        }

        public QuestEndResponse()
        {

        }

        public static QuestEndResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes give a null response, so check GetResponse before reading any of the
            // fifteen fields.
            if (bytes == null)
            {
                return null;
            }
            return SerializationUtil.Unpack<QuestEndResponse>(bytes, serializeType);
        }
    }

}

/*
 * Holds one arena battle as a MessagePack-serializable record: battle and spec ids, stage, both
 * sides' units, and the opponent's id, name, follow flag and arena info. Instances are built empty
 * or from all nine values, and the type is prepared with MsgPackManager before first use.
 */
using System;
using MsgPack;
using MsgPack.Serialization;
using Network.Util;

namespace Network.Api {

    [Serializable]
    public class UserArenaBattle {

        /// <summary>
        /// The MessagePackMember numbers fix each field's key in the packed data, so renumbering
        /// one changes what is read and written.
        /// </summary>
        [MessagePackMember(0)] public long      arena_battle_id;
        [MessagePackMember(1)] public int       arena_spec_id;
        [MessagePackMember(2)] public string    stage_id;
        [MessagePackMember(3)] public BattleUnit[] units;
        [MessagePackMember(4)] public BattleUnit[] enemies;
        [MessagePackMember(5)] public long      opponents_user_id;
        [MessagePackMember(6)] public string    opponents_name;
        [MessagePackMember(7)] public bool      opponents_follow;
        [MessagePackMember(8)] public UserArena opponents_arena_info;

        static UserArenaBattle(){
            MsgPackManager.PrepareType<UserArenaBattle>();
        }

        public UserArenaBattle(){
        }

        public UserArenaBattle(
            long arena_battle_id,
            int  arena_spec_id,
            string stage_id,
            BattleUnit[] units,
            BattleUnit[] enemies,
            long opponents_user_id,
            string opponents_name,
            bool opponents_follow,
            UserArena opponents_arena_info
        ){
            // The arrays and the UserArena object are kept as passed, not copied, so the caller
            // and this instance share them.
            this.arena_battle_id = arena_battle_id;
            this.arena_spec_id   = arena_spec_id;
            this.stage_id        = stage_id;
            this.units           = units;
            this.enemies         = enemies;
            this.opponents_user_id = opponents_user_id;
            this.opponents_name    = opponents_name;
            this.opponents_follow  = opponents_follow;
            this.opponents_arena_info = opponents_arena_info;
        }
    }
}

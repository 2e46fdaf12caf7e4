/*
 * Defines the MessagePack layout of a world row: id, name and flavor at member indices 0 to 2,
 * plus relation lists that are marked NonSerialized and are not filled in by this class.
 */
namespace Master.Entity
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using MsgPack.Serialization;

    /// <summary>
    /// The MessagePackMember indices fix each field's position in the packed data, so reordering or
    /// renumbering them changes what gets read.
    /// </summary>
    [System.Serializable]
    public class World
    {
        /// <summary>
        /// C# runs this once, just before the first World is created or a static member is first
        /// used.
        /// </summary>
        static World()
        {
            // 起動時に確実に静的メソッドを実行させるために必要
            Network.Util.MsgPackManager.PrepareType<World>();
        }

        #region Java Packer
        /// <summary>
        /// ワールドID
        /// </summary>
        [MessagePackMember(0)]
        public int id;

        /// <summary>
        /// ワールド名称
        /// </summary>
        [MessagePackMember(1)]
        public string name;

        /// <summary>
        /// フレーバーテキスト
        /// </summary>
        [MessagePackMember(2)]
        public string flavor;
        #endregion
        
        #region Relations
        /// <summary>
        /// ワールド
        /// </summary>
		[System.NonSerialized]
        public List<AreaSpot> AreaSpots_by_world_id;
        
        /// <summary>
        /// ワールド
        /// </summary>
		[System.NonSerialized]
        public List<Area> Areas_by_world_id;
        #endregion
    }
}

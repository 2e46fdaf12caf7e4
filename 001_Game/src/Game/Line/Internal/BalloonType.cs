namespace Game.Line.Internal
{
    /// <summary>
    /// 吹き出しタイプ
    /// </summary>
    internal enum BalloonType
    {
        /// <summary>
        /// 台詞
        /// </summary>
        SERIF = 0,

        /// <summary>
        /// 大きな声
        /// </summary>
        SHOUT,

        /// <summary>
        /// 思考
        /// </summary>
        THINK
    }
}

namespace Game.Line.Internal
{
    /// <summary>
    /// 吹き出しの吐き出す向き
    /// </summary>
    internal enum Side
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        NULL = 0,

        /// <summary>
        /// 左
        /// </summary>
        LEFT,

        /// <summary>
        /// 右
        /// </summary>
        RIGHT
    }
}

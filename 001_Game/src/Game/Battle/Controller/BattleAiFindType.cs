namespace Game.Battle.Controller
{
	/// <summary>
	/// レーダー検知にて見つかったときのタイプ
	/// </summary>
	public enum BattleAiFindType
	{
		/// <summary>
		/// Values start at 0 in list order. Adding a value in the middle would shift every later
		/// one.
		/// </summary>
		Find_Nearest = 0,	// 近いキャラ
		Find_Strongest,		// 強いキャラ
		Find_LowestHP,		// HP少ないキャラ
		Find_NoState,		// 特定のステートがかかってないキャラ
		Find_LowestHPRatio,	// HP割合が一番少ないキャラ
		Find_MostDamaged,	// 被ダメージが多いキャラ
	}
}

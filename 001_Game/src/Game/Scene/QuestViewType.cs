using UnityEngine;



namespace Game.Scene
{
	public enum QuestViewType
	{
		/// <summary>
		/// None is 0, the default when no view is set.
		/// </summary>
		None = 0,
		Archive,			// アーカイブ 
		HuntersGuildTresure, // ハンターズギルド
		HuntersGuildEvent,	// ハンターズギルド イベント
	}
}

/*
 * Fills one label with a fixed prefix followed by the rank number, so Init(3) shows the prefix and
 * then "3".
 */
using Game.Scene.UI;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HunterRankView : ContentsView
	{
		[SerializeField]
		private UILabel _hunterRank;
		public void Init(int rank)
		{
			this._hunterRank.text = "ハンターランク " + rank.ToString();
		}
	}
}

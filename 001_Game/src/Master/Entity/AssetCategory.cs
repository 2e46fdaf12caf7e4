/*
 * Master-data row pairing an asset name with an integer timing code.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class AssetCategory
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public string asset_name;

		[MessagePackMember(2)]
		public int timing;

		/// <summary>
		/// Prefetch is 0, the int default, so a row whose timing was never set also compares equal
		/// to it.
		/// </summary>
		public static class Timing { public const int Prefetch = 0; }

		static AssetCategory()
		{
			Network.Util.MsgPackManager.PrepareType<AssetCategory>();
		}
	}
}

/*
 * Wraps a dungeon start response but keeps none of its fields.
 */
using Network.Api;

namespace Game.Model.Proxy {
	/// <summary>
	/// ダンジョン開始レスポンスのProxyクラス
	/// </summary>
	public class DungeonStartProxy {

		public DungeonStartProxy(DungeonStartResponse res) { }
	}
}

/**
 * デバイスチェンジのデータ登録レスポンスのProxyクラスを定義するファイル
 */
using Network.Api;

namespace Game.Model.Proxy {
	/// <summary>
	/// デバイスチェンジのデータ登録レスポンスのProxyクラス
	/// </summary>
	public class DeviceChangeRegisterProxy {

		/// <summary>
		/// コード
		/// </summary>
		public string code;

		public DeviceChangeRegisterProxy(DeviceChangeRegisterResponse response) {
			code = response.code;
		}
	}
}

/*
 * Keeps a unit enhance response and reads its user data, bonus flag and experience result straight
 * from it on each access.
 */
using Network.Api;

namespace Game.Model.Proxy {
	/// <summary>
	/// キャラクター強化のレスポンスのProxyクラス
	/// </summary>
	public class EnhanceUnitProxy {

		UnitEnhanceResponse response;
		public EnhanceUnitProxy(UnitEnhanceResponse response) {
			this.response = response;
		}

		public UserData user_data {
			get { return this.response.user_data; }
		}

		public bool bonus {
			get { return this.response.bonus; }
		}

		public ExpResult exp_result {
			get { return this.response.exp_result; }
		}
	}
}

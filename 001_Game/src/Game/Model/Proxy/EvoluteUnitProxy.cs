/*
 * Holds a unit evolution response and exposes only the user data inside it.
 */
namespace Game.Model.Proxy {
	public class EvoluteUnitProxy {

		global::Network.Api.UnitEvoluteResponse response;
		public EvoluteUnitProxy(global::Network.Api.UnitEvoluteResponse response) {
			this.response = response;
		}

		public global::Network.Api.UserData user_data {
			get {
				return response.user_data;
			}
		}

	}
}

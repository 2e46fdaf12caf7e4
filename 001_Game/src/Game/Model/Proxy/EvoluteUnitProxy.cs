namespace Game.Model.Proxy {
	/// <summary>
	/// Wraps the unit evolution response and exposes only its user data.
	/// </summary>
	public class EvoluteUnitProxy {

		Network.Api.UnitEvoluteResponse response;
		public EvoluteUnitProxy(Network.Api.UnitEvoluteResponse response) {
			this.response = response;
		}

		public Network.Api.UserData user_data {
			get {
				return response.user_data;
			}
		}

	}
}

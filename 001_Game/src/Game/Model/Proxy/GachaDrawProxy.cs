namespace Game.Model.Proxy {

	/// <summary>
	/// Keeps the raw draw response for later screens.
	/// </summary>
	public class GachaDrawProxy {
		Network.Api.GachaDrawResponse _response;

		public GachaDrawProxy(Network.Api.GachaDrawResponse response) {
			_response = response;
		}

		public Network.Api.GachaDrawResponse response {
			get {
				return _response;
			}
		}
	}
}

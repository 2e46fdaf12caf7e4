/*
 * Holds a gacha draw response and hands it back unchanged through a read-only property.
 */
namespace Game.Model.Proxy {

	public class GachaDrawProxy {
		global::Network.Api.GachaDrawResponse _response;

		public GachaDrawProxy(global::Network.Api.GachaDrawResponse response) {
			_response = response;
		}

		public global::Network.Api.GachaDrawResponse response {
			get {
				return _response;
			}
		}
	}
}

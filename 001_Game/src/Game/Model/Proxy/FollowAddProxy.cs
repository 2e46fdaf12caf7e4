/*
 * Accepts a follow-add response but keeps nothing from it.
 */
using Master.Entity;

namespace Game.Model.Proxy {

	public class FollowAddProxy {
		public FollowAddProxy(global::Network.Api.FollowAddResponse response) {
		}
	}
}

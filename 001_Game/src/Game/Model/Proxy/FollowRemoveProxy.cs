/*
 * Accepts a follow-remove response but keeps nothing from it.
 */
using Master.Entity;

namespace Game.Model.Proxy {

	public class FollowRemoveProxy {
		public FollowRemoveProxy(global::Network.Api.FollowRemoveResponse response) {
		}
	}
}

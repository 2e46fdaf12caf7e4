/*
 * Copies the found user's profile from a follow-find response into a public field.
 */
using Master.Entity;

namespace Game.Model.Proxy {

	public class FollowFindProxy {
		public global::Network.Api.UserProfile follow;

		public FollowFindProxy(global::Network.Api.FollowFindResponse response) {
			follow = response.user_profile;
		}
	}
}

/*
 * Copies the user data from a user-data-get response into a public field.
 */
namespace Game.Model.Proxy {
	public class GetUserDataProxy {
		public global::Network.Api.UserData userData;

		public GetUserDataProxy(global::Network.Api.UserDataGetResponse response) {
			userData = response.user_data;
		}
	}
}

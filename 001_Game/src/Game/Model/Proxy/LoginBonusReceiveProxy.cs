/*
 * Copies a login-bonus response's user data into a private field that has no accessor.
 */
namespace Game.Model.Proxy {

	public class LoginBonusReceiveProxy {
		global::Network.Api.UserData userData;

		public LoginBonusReceiveProxy(global::Network.Api.LoginBonusReceiveResponse response) {
			userData = response.user_data;
		}
	}
}

namespace Game.Model.Proxy {
	/// <summary>
	/// Keeps only the user data from the response.
	/// </summary>
	public class GetUserDataProxy {
		public Network.Api.UserData userData;

		public GetUserDataProxy(Network.Api.UserDataGetResponse response) {
			userData = response.user_data;
		}
	}
}
